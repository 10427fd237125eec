/*
 * Validates an uploaded examination spreadsheet and answers the POST with a single JSON string.
 * The handler finds the file through a path stored in session, reads the file into a DataSet and
 * deletes it. It applies size caps, then loads the import template and several reference lists
 * from the database. Each problem found is appended to one message string, with a "<br/>"
 * separator and a sheet line number, while nested loops walk sheet rows against template rows.
 * Only if that string is still empty does it call meargeDataTable, whose return value becomes the
 * response. Two near-identical validation paths exist, and the path is chosen by whether
 * ImportExaminationMAXLimit is positive.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportExamination
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages POST handler. The body arrives as an untyped object and is turned back into
        /// text so that JObject can read its "maintypeid" property. Any exception that escapes the
        /// body is logged and answered with the generic "Something went wrong" text in place of any
        /// collected messages. This includes a missing or non-numeric maintypeid, a bad template
        /// value or a failed database call.
        /// </summary>
        public async Task<JsonResult> OnPostValidateExaminationDetails([FromBody] object _str)
        {
            // Single accumulator for the outcome. Most failed checks append a message ending in
            // "<br/>", while the size checks and the catch blocks replace the whole text. An empty
            // string at the end is the only signal that the sheet passed and may be merged.
            string strres = "";
            try
            {
                // The upload step is expected to have left the file's relative path under the
                // "ImagePath" session key. Without it there is nothing to read, so the handler
                // returns at once, before any parsing or database work.
                if (string.IsNullOrEmpty(HttpContext.Session.GetString("ImagePath")))
                {
                    strres = "File not exists, Please import file again";
                    return new JsonResult(strres);
                }
                // data is dynamic, so a missing property only fails at runtime, inside the outer
                // try. maintypeid.Value is read as text and then parsed, so a JSON number 3 and a
                // JSON string "3" both give 3, while "abc" throws and produces the generic error.
                dynamic data = JObject.Parse(_str.ToString());
                // ExaminationTypeId is a member of the page model, not a local. It is later passed
                // to GetSetup and meargeDataTable, and it decides how rounds are matched to
                // locations: types 1, 6 and 7 match per location, while other types match under
                // LocationId 0.
                ExaminationTypeId = int.Parse(data.maintypeid.Value.ToString());
                // All the lookup sets start empty and are filled only inside the validation
                // branches. Declaring them here keeps them in scope and definitely assigned for
                // the meargeDataTable call that follows all the branching.
                DataSet TableDs = new DataSet();
                DataSet ListDs = new DataSet();
                DataSet CodeDs = new DataSet();
                DataSet LocationDs = new DataSet();
                DataSet SetupDs = new DataSet();
                DataSet NatureDs = new DataSet();
                // Holds the parsed workbook. Only Tables[0] is read, and its column names, taken
                // from the header line, are compared by name against the template's ParameterName
                // values.
                DataSet dtExcelData = new DataSet();
                DataSet MedicalDs = new DataSet();
                DataSet ProcessDs = new DataSet();
                DataSet TargetGroupDs = new DataSet();
                DataSet ColorVisionDs = new DataSet();
                DataSet RemarkDs = new DataSet();

                Examid = ExaminationTypeId;
                if (HttpContext.Session.GetString("ImagePath") != null)
                {
                    var ImgPath = HttpContext.Session.GetString("ImagePath");
                    // The stored relative path is joined to the web root with a slash.
                    string filePath = Env.WebRootPath + '/' + HttpContext.Session.GetString("ImagePath");
                    // Checking existence first turns a stale session path into the "File not
                    // exists" answer at the end of the handler instead of an exception. Such a
                    // path is left behind, for example, after an earlier validation call has
                    // already deleted the file.
                    bool exists = System.IO.File.Exists(filePath);
                    if (exists)
                    {
                        if (filePath != null)
                        {

                            DataTable dtexcel = new DataTable();
                            // ExportToExcelCommon.ReadExcelDataSet turns the file into a DataSet.
                            // Everything below works on its first table, so any further sheets in
                            // the workbook are ignored.
                            dtExcelData = ExportToExcelCommon.ReadExcelDataSet(filePath);
                            // The uploaded file is deleted straight after reading, whatever the
                            // later outcome. The session still holds the path, so a repeated
                            // validation call finds no file and answers "File not exists": the
                            // user has to upload again to retry, even after a failed validation.
                            System.IO.File.Delete(filePath);

                            // A null result, a workbook with no tables, or a first table with no
                            // data rows all end here with one message. Every later step can
                            // therefore assume at least one data row in Tables[0].
                            if (dtExcelData == null || dtExcelData.Tables.Count <= 0 || dtExcelData.Tables[0].Rows.Count <= 0)
                            {
                                strres = "File data not exists, Please import valid file";
                                return new JsonResult(strres);
                            }

                            // The same column collection is used by the banded row caps in the
                            // else-if chain further down. Those caps only apply when no positive
                            // import limit is configured.
                            DataColumnCollection ColumnsCollectionCheck = dtExcelData.Tables[0].Columns;
                            // This check and the next one only set the message; they do not
                            // return. On the positive-limit path the text is returned together
                            // with any ValidateImportFile output, unless the row limit replaces
                            // it. On the other path it survives only if no banded cap below
                            // replaces it: for example, 130 columns fall in no band, so the text
                            // is kept and later messages are appended to it.
                            if (ColumnsCollectionCheck.Count >= 127)
                            {
                                strres = "You can not import more then 126 columns";
                            }
                            // 500 or more rows set this text, replacing the column message if both
                            // apply. A configured limit or a banded cap below can overwrite it in
                            // turn; otherwise it stays at the front of the final message and
                            // blocks the merge.
                            if (dtExcelData.Tables[0].Rows.Count >= 500)
                            {
                                strres = "You can not import more then 500 examination data";
                            }

                            // These three comma-joined lists feed the database lookups, so that
                            // codes, locations and rounds are fetched only for values the sheet
                            // actually contains. Each value has its quotes doubled and is followed
                            // by a comma, e.g. codes E1 and A'B give "E1,A''B,".
                            string EmpCodeStr = "";
                            string SetupStr = "";
                            string LocationStr = "";

                            // A positive ImportExaminationMAXLimit selects this path, where that
                            // single limit replaces the column-banded caps of the else-if chain
                            // further down. A value of zero or below falls through to that chain.
                            if (this.ImportExaminationMAXLimit != 0 && this.ImportExaminationMAXLimit > 0)
                            {
                                // Going over the configured limit replaces any earlier text with
                                // this one message, and no row is checked. The handler then ends
                                // with this message, because merging needs an empty result. For
                                // example, with a limit of 200, a 250-row sheet stops here.
                                if (dtExcelData.Tables[0].Rows.Count > this.ImportExaminationMAXLimit)
                                {
                                    strres = "You can not import more than " + this.ImportExaminationMAXLimit.ToString() + " examination data";
                                }
                                else
                                {
                                    // Structural problems reported by ValidateImportFile end the
                                    // request here, before any database lookup. A size message set
                                    // above is returned along with them, because both live in the
                                    // same string. With nothing reported, strres is still empty at
                                    // this point.
                                    strres += ValidateImportFile(dtExcelData.Tables[0]);
                                    if (!string.IsNullOrEmpty(strres))
                                    {
                                        return new JsonResult(strres);
                                    }

                                    // These lists are loaded only after the structural check
                                    // passes. TableDs is the import template: one row per
                                    // importable parameter, with ParameterName, NRange,
                                    // RequiredFlag, Flag, Id, ListValueTypeId and Area. The other
                                    // sets are reference lists that sheet cells are matched
                                    // against by Title.
                                    TableDs = await this.objExam.GetExaminationImportTemplate();
                                    ListDs = await this.objExam.GetExaminationParameterList();
                                    // MedicalDs and TargetGroupDs are requested with the signed-in
                                    // user's organisation id. ProcessDs and ColorVisionDs are
                                    // fetched with no parameter at all, and the objExam list calls
                                    // here take no organisation argument.
                                    MedicalDs = await this.objExam.GetMedicalDataList(SecuritySession.UserProfile.OrgId);
                                    ProcessDs = await this.clConnObj.getDataSetAsync("[sCommon].[pProcessTypeGet]",
                                             CommandType.StoredProcedure);
                                    TargetGroupDs = await this.clConnObj.getDataSetAsync("[sHrm].[pTargetGroupGet]", CommandType.StoredProcedure,
                                            this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()));
                                    NatureDs = await this.objExam.GetNatures();
                                    ColorVisionDs = await this.clConnObj.getDataSetAsync("[sExamination].[pColorVisionGet]",
                                             CommandType.StoredProcedure);
                                    RemarkDs = await this.objExam.GetExaminationRemarks();

                                    // ColumnsCollection and ColumnsCollectionCheck refer to the
                                    // same collection of the first table. Every Contains test
                                    // below decides whether a block of checks runs at all, so a
                                    // column absent from the sheet is silently skipped unless the
                                    // template marks it required.
                                    DataColumnCollection ColumnsCollection = dtExcelData.Tables[0].Columns;
                                    // Column-level pass over the template. A parameter with
                                    // RequiredFlag 1 must exist as a sheet column, and any present
                                    // column whose template Area is 9 must also be accepted by
                                    // ValidateTest. Both kinds of message are produced once per
                                    // parameter, not once per row.
                                    for (int i = 0; i < TableDs.Tables[0].Rows.Count; i++)
                                    {
                                        string ImportParameter = TableDs.Tables[0].Rows[i]["ParameterName"].ToString();
                                        string Range = TableDs.Tables[0].Rows[i]["NRange"].ToString();
                                        // Every numeric template column is read with int.Parse. A
                                        // blank or non-numeric value in RequiredFlag, Flag, Id,
                                        // ListValueTypeId or Area makes the whole request fail
                                        // with the generic error, however good the sheet is.
                                        int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[i]["RequiredFlag"].ToString());
                                        int Flag = int.Parse(TableDs.Tables[0].Rows[i]["Flag"].ToString());
                                        int ParameterId = int.Parse(TableDs.Tables[0].Rows[i]["Id"].ToString());
                                        int ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[i]["ListValueTypeId"].ToString());
                                        // A missing required column is only recorded, not
                                        // returned. Processing continues and every row is still
                                        // checked, so one response can carry this message together
                                        // with many per-row messages.
                                        if (RequiredFlag == 1 && !ColumnsCollection.Contains(ImportParameter))
                                        {
                                            strres += ImportParameter + " Column must be required !<br/>";
                                        }
                                        int Area = int.Parse(TableDs.Tables[0].Rows[i]["Area"].ToString());
                                        if (Area == 9 && ColumnsCollection.Contains(ImportParameter))
                                        {
                                            // ValidateTest returns a count for the column name and
                                            // organisation, and zero is treated as an unknown
                                            // test. The message names the column, so it identifies
                                            // which test has to be imported before the sheet can
                                            // pass.
                                            int testcnt = await this.objExam.ValidateTest(ImportParameter, SecuritySession.UserProfile.OrgId);
                                            if (testcnt == 0)
                                            {
                                                strres += " Invalid Test is " + ImportParameter + ", please import test !<br/>";
                                            }
                                        }
                                    }

                                    if (dtExcelData.Tables[0].Rows.Count == 0)
                                    {
                                        strres += "There is no data";
                                    }

                                    // First row pass. It gathers the lookup keys and runs the
                                    // checks that need no database result: duplicate Code/Round
                                    // pairs and the pulmonary column rules. The code, location and
                                    // round sets can only be fetched after this pass has built the
                                    // lists.
                                    for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                    {
                                        if (ColumnsCollection.Contains("Code") && ColumnsCollection.Contains("Round"))
                                        {
                                            try
                                            {
                                                string eid = dtExcelData.Tables[0].Rows[i]["Code"].ToString();
                                                string round = dtExcelData.Tables[0].Rows[i]["Round"].ToString();
                                                // Quotes are doubled because the values are placed
                                                // inside single-quoted literals of a
                                                // DataTable.Select filter expression, where two
                                                // quotes stand for one. Without this, a code such as
                                                // A'B would break the filter and land in the catch
                                                // below.
                                                eid = eid.Replace("'", "''");
                                                round = round.Replace("'", "''");
                                                DataRow[] dr1 = dtExcelData.Tables[0].Select("Code = '" + eid + "' and Round='" + round + "'");
                                                if (dr1.Length > 1)
                                                {
                                                    strres += " Duplicate Code exists on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // A filter error replaces every message gathered so
                                                // far with the generic text and logs the exception.
                                                // The loop then goes on, and later checks keep
                                                // appending after that text.
                                                strres = "Something went wrong";
                                                Serilog.Log.Error(ex, ex.Message);
                                            }
                                        }
                                        if (ColumnsCollection.Contains("Code"))
                                        {
                                            // Codes are added with only quote doubling applied.
                                            // Duplicates and blanks stay in the list, so two blank
                                            // codes add ",," to it, and GetEmployeeCode receives
                                            // the list exactly as built.
                                            EmpCodeStr = EmpCodeStr + dtExcelData.Tables[0].Rows[i]["Code"].ToString().Replace("'", "''") + ",";
                                        }
                                        if (ColumnsCollection.Contains("SubLocation"))
                                        {
                                            // Sublocations are gathered for GetLocations in the
                                            // same raw form, untrimmed. A value with surrounding
                                            // spaces is therefore sent with those spaces.
                                            LocationStr = LocationStr + dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString().Replace("'", "''") + ",";
                                        }
                                        if (ColumnsCollection.Contains("SubLocation") && ColumnsCollection.Contains("Round"))
                                        {
                                            // Round and SubLocation are trimmed and joined with
                                            // "&&", so GetSetup receives round/location pairs. For
                                            // example, Round " R1 " at SubLocation "Plant A" adds
                                            // "R1&&Plant A," to the list. The pair list is built
                                            // only when both columns exist.
                                            SetupStr = SetupStr + dtExcelData.Tables[0].Rows[i]["Round"].ToString().Trim().Replace("'", "''") + "&&" + dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString().Trim().Replace("'", "''") + ",";
                                        }

                                        // Pulmonary rule on this path: if any one of FVC, FEV1 or
                                        // PEFR is a column, all three must be. The missing-column
                                        // message is appended once for every data row, so a 10-row
                                        // sheet repeats it 10 times.
                                        if (ColumnsCollection.Contains("FVC") || ColumnsCollection.Contains("FEV1") || ColumnsCollection.Contains("PEFR"))
                                        {
                                            if (!(ColumnsCollection.Contains("FVC") && ColumnsCollection.Contains("FEV1") && ColumnsCollection.Contains("PEFR")))
                                            {
                                                strres += " FVC,FEV1,PEFR Column must be required, if you are doing pulmonary examination !<br/>";
                                            }
                                            else if (dtExcelData.Tables[0].Rows[i]["FVC"].ToString() != string.Empty || dtExcelData.Tables[0].Rows[i]["FEV1"].ToString() != string.Empty || dtExcelData.Tables[0].Rows[i]["PEFR"].ToString() != string.Empty)
                                            {
                                                // Once all three columns exist, a row with a value
                                                // in any of them also needs a Height column and a
                                                // non-blank Height on that row. A row that leaves
                                                // all three blank skips the Height check.
                                                if (!ColumnsCollection.Contains("Height"))
                                                {
                                                    strres += " Height Column must be required, if you are doing pulmonary examination !<br/>";
                                                }
                                                else if (dtExcelData.Tables[0].Rows[i]["Height"].ToString() == string.Empty)
                                                {
                                                    strres += " Height is blank on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                    }

                                    // These three calls use the lists built in the pass above.
                                    // Their results are what the Code, SubLocation and Round
                                    // checks in the next pass search, so those checks can only
                                    // match values that appeared in the lists. GetSetup is also
                                    // given the examination type.
                                    CodeDs = await this.objExam.GetEmployeeCode(SecuritySession.UserProfile.OrgId, EmpCodeStr);
                                    LocationDs = await this.objExam.GetLocations(SecuritySession.UserProfile.OrgId, LocationStr);
                                    SetupDs = await this.objExam.GetSetup(SecuritySession.UserProfile.OrgId, SetupStr, ExaminationTypeId);

                                    // Second row pass, checking each cell against formats and
                                    // reference lists. Each failure appends a line-numbered
                                    // message and checking continues, so one row can produce many
                                    // messages, and the first bad cell never stops the pass.
                                    for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                    {
                                        // By_Rule accepts yes/no forms in any letter case: YES, Y,
                                        // 1, NO, N and 0. A blank cell is allowed. Values such as
                                        // "True" or "2" are reported, and so is " Y " with spaces,
                                        // since the value is not trimmed.
                                        if (ColumnsCollection.Contains("By_Rule"))
                                        {
                                            string rule = dtExcelData.Tables[0].Rows[i]["By_Rule"].ToString().Replace("'", "''");
                                            if (rule != string.Empty)
                                            {
                                                rule = rule.ToUpper();
                                                if (rule != "YES" && rule != "Y" && rule != "1" && rule != "N" && rule != "NO" && rule != "0")
                                                {
                                                    strres += "By_Rule is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Audiometry columns all follow this pattern. An absent
                                        // column skips the block, a blank cell is skipped, and a
                                        // non-blank cell goes to ValidateAudiometryDatas. Only the
                                        // exact returned string "false" counts as a failure; any
                                        // other return value, including an empty string, counts as
                                        // valid.
                                        if (ColumnsCollection.Contains("Left_ac250"))
                                        {
                                            // An empty cell comes back as DBNull, whose ToString
                                            // is "", so it is treated as blank. A cell holding
                                            // only spaces is not blank and is still passed to the
                                            // validator.
                                            string Left_ac250 = dtExcelData.Tables[0].Rows[i]["Left_ac250"].ToString().Replace("'", "''");
                                            if (Left_ac250 != string.Empty)
                                            {
                                                // The validator receives the quote-doubled text, so
                                                // a stray quote in the cell reaches it as two
                                                // quotes. No comparison is made with other
                                                // frequencies or with the other ear.
                                                string resac250 = ValidateAudiometryDatas(Left_ac250);
                                                if (resac250 == "false")
                                                {
                                                    // These audiometry messages carry no leading space,
                                                    // unlike most other messages, so they follow
                                                    // straight after the previous "<br/>".
                                                    strres += "Left_ac250 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // The 500 column follows the same pattern. Each frequency
                                        // is checked on its own, so a row with all eight left-side
                                        // ac values invalid collects eight separate messages.
                                        if (ColumnsCollection.Contains("Left_ac500"))
                                        {
                                            string Left_ac500 = dtExcelData.Tables[0].Rows[i]["Left_ac500"].ToString().Replace("'", "''");
                                            if (Left_ac500 != string.Empty)
                                            {
                                                string resac500 = ValidateAudiometryDatas(Left_ac500);
                                                if (resac500 == "false")
                                                {
                                                    strres += "Left_ac500 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // The 1000 column is likewise optional. The column name in
                                        // the message is the literal header text, so two bad rows
                                        // produce messages that differ only in their sheet line.
                                        if (ColumnsCollection.Contains("Left_ac1000"))
                                        {
                                            string Left_ac1000 = dtExcelData.Tables[0].Rows[i]["Left_ac1000"].ToString().Replace("'", "''");
                                            if (Left_ac1000 != string.Empty)
                                            {
                                                string resac1000 = ValidateAudiometryDatas(Left_ac1000);
                                                if (resac1000 == "false")
                                                {
                                                    strres += "Left_ac1000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // The 2000 column follows the same flow. The result
                                        // variable is local to this block and is re-read for each
                                        // row by the same blank-then-validate steps.
                                        if (ColumnsCollection.Contains("Left_ac2000"))
                                        {
                                            string Left_ac2000 = dtExcelData.Tables[0].Rows[i]["Left_ac2000"].ToString().Replace("'", "''");
                                            if (Left_ac2000 != string.Empty)
                                            {
                                                string resac2000 = ValidateAudiometryDatas(Left_ac2000);
                                                if (resac2000 == "false")
                                                {
                                                    strres += "Left_ac2000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // The 3000 column: a value that ValidateAudiometryDatas
                                        // accepts is not stored or converted here. Conversion is
                                        // left to the merge that runs after validation.
                                        if (ColumnsCollection.Contains("Left_ac3000"))
                                        {
                                            string Left_ac3000 = dtExcelData.Tables[0].Rows[i]["Left_ac3000"].ToString().Replace("'", "''");
                                            if (Left_ac3000 != string.Empty)
                                            {
                                                string resac3000 = ValidateAudiometryDatas(Left_ac3000);
                                                if (resac3000 == "false")
                                                {
                                                    strres += "Left_ac3000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // The 4000 column is checked by the same shared validator,
                                        // so any rule change inside ValidateAudiometryDatas
                                        // applies to every audiometry column at once.
                                        if (ColumnsCollection.Contains("Left_ac4000"))
                                        {
                                            string Left_ac4000 = dtExcelData.Tables[0].Rows[i]["Left_ac4000"].ToString().Replace("'", "''");
                                            if (Left_ac4000 != string.Empty)
                                            {
                                                string resac4000 = ValidateAudiometryDatas(Left_ac4000);
                                                if (resac4000 == "false")
                                                {
                                                    strres += "Left_ac4000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // The 6000 column: leaving the whole column out of the
                                        // sheet is accepted, since no audiometry column is
                                        // required by this pass.
                                        if (ColumnsCollection.Contains("Left_ac6000"))
                                        {
                                            string Left_ac6000 = dtExcelData.Tables[0].Rows[i]["Left_ac6000"].ToString().Replace("'", "''");
                                            if (Left_ac6000 != string.Empty)
                                            {
                                                string resac6000 = ValidateAudiometryDatas(Left_ac6000);
                                                if (resac6000 == "false")
                                                {
                                                    strres += "Left_ac6000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // The 8000 column, the last left-side ac value. The eight
                                        // checks run in fixed frequency order, which sets the
                                        // order of their messages.
                                        if (ColumnsCollection.Contains("Left_ac8000"))
                                        {
                                            string Left_ac8000 = dtExcelData.Tables[0].Rows[i]["Left_ac8000"].ToString().Replace("'", "''");
                                            if (Left_ac8000 != string.Empty)
                                            {
                                                string resac8000 = ValidateAudiometryDatas(Left_ac8000);
                                                if (resac8000 == "false")
                                                {
                                                    strres += "Left_ac8000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // The right-side ac columns repeat the same eight checks.
                                        // The two ears are validated independently and never
                                        // compared with each other.
                                        if (ColumnsCollection.Contains("Right_ac250"))
                                        {
                                            string Right_ac250 = dtExcelData.Tables[0].Rows[i]["Right_ac250"].ToString().Replace("'", "''");
                                            if (Right_ac250 != string.Empty)
                                            {
                                                string resrac250 = ValidateAudiometryDatas(Right_ac250);
                                                if (resrac250 == "false")
                                                {
                                                    strres += "Right_ac250 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac500 is validated like the left one. Its blank
                                        // check runs on the quote-doubled text, which is empty
                                        // only when the cell itself was empty.
                                        if (ColumnsCollection.Contains("Right_ac500"))
                                        {
                                            string Right_ac500 = dtExcelData.Tables[0].Rows[i]["Right_ac500"].ToString().Replace("'", "''");
                                            if (Right_ac500 != string.Empty)
                                            {
                                                string resrac500 = ValidateAudiometryDatas(Right_ac500);
                                                if (resrac500 == "false")
                                                {
                                                    strres += "Right_ac500 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac1000: a failure here adds its own line-numbered
                                        // message and does not skip the remaining audiometry
                                        // checks for the row.
                                        if (ColumnsCollection.Contains("Right_ac1000"))
                                        {
                                            string Right_ac1000 = dtExcelData.Tables[0].Rows[i]["Right_ac1000"].ToString().Replace("'", "''");
                                            if (Right_ac1000 != string.Empty)
                                            {
                                                string resrac1000 = ValidateAudiometryDatas(Right_ac1000);
                                                if (resrac1000 == "false")
                                                {
                                                    strres += "Right_ac1000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac2000 uses the same "false" string test. The
                                        // validator's result is a string, not a bool, so the
                                        // comparison must match that exact lower-case text.
                                        if (ColumnsCollection.Contains("Right_ac2000"))
                                        {
                                            string Right_ac2000 = dtExcelData.Tables[0].Rows[i]["Right_ac2000"].ToString().Replace("'", "''");
                                            if (Right_ac2000 != string.Empty)
                                            {
                                                string resrac2000 = ValidateAudiometryDatas(Right_ac2000);
                                                if (resrac2000 == "false")
                                                {
                                                    strres += "Right_ac2000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac3000 follows the same flow; the column may be
                                        // absent or partly blank without any message.
                                        if (ColumnsCollection.Contains("Right_ac3000"))
                                        {
                                            string Right_ac3000 = dtExcelData.Tables[0].Rows[i]["Right_ac3000"].ToString().Replace("'", "''");
                                            if (Right_ac3000 != string.Empty)
                                            {
                                                string resrac3000 = ValidateAudiometryDatas(Right_ac3000);
                                                if (resrac3000 == "false")
                                                {
                                                    strres += "Right_ac3000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac4000: as elsewhere, only non-blank cells cost a
                                        // validator call.
                                        if (ColumnsCollection.Contains("Right_ac4000"))
                                        {
                                            string Right_ac4000 = dtExcelData.Tables[0].Rows[i]["Right_ac4000"].ToString().Replace("'", "''");
                                            if (Right_ac4000 != string.Empty)
                                            {
                                                string resrac4000 = ValidateAudiometryDatas(Right_ac4000);
                                                if (resrac4000 == "false")
                                                {
                                                    strres += "Right_ac4000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac6000: the message names the column and sheet
                                        // line so the failing cell can be found directly.
                                        if (ColumnsCollection.Contains("Right_ac6000"))
                                        {
                                            string Right_ac6000 = dtExcelData.Tables[0].Rows[i]["Right_ac6000"].ToString().Replace("'", "''");
                                            if (Right_ac6000 != string.Empty)
                                            {
                                                string resrac6000 = ValidateAudiometryDatas(Right_ac6000);
                                                if (resrac6000 == "false")
                                                {
                                                    strres += "Right_ac6000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac8000 closes the right-side ac group. Any
                                        // row-level problem from earlier checks is already in
                                        // strres and is not cleared here.
                                        if (ColumnsCollection.Contains("Right_ac8000"))
                                        {
                                            string Right_ac8000 = dtExcelData.Tables[0].Rows[i]["Right_ac8000"].ToString().Replace("'", "''");
                                            if (Right_ac8000 != string.Empty)
                                            {
                                                string resrac8000 = ValidateAudiometryDatas(Right_ac8000);
                                                if (resrac8000 == "false")
                                                {
                                                    strres += "Right_ac8000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }


                                        // The BC columns repeat the same pattern with separate
                                        // column names. The same validator is used for them, so
                                        // they share its accepted format with the ac columns.
                                        if (ColumnsCollection.Contains("Left_BC250"))
                                        {
                                            string Left_BC250 = dtExcelData.Tables[0].Rows[i]["Left_BC250"].ToString().Replace("'", "''");
                                            if (Left_BC250 != string.Empty)
                                            {
                                                string resBC250 = ValidateAudiometryDatas(Left_BC250);
                                                if (resBC250 == "false")
                                                {
                                                    strres += "Left_BC250 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC500 is optional and skipped when blank, exactly
                                        // like the ac values.
                                        if (ColumnsCollection.Contains("Left_BC500"))
                                        {
                                            string Left_BC500 = dtExcelData.Tables[0].Rows[i]["Left_BC500"].ToString().Replace("'", "''");
                                            if (Left_BC500 != string.Empty)
                                            {
                                                string resBC500 = ValidateAudiometryDatas(Left_BC500);
                                                if (resBC500 == "false")
                                                {
                                                    strres += "Left_BC500 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC1000: its validation result is independent of the
                                        // ac value for the same frequency.
                                        if (ColumnsCollection.Contains("Left_BC1000"))
                                        {
                                            string Left_BC1000 = dtExcelData.Tables[0].Rows[i]["Left_BC1000"].ToString().Replace("'", "''");
                                            if (Left_BC1000 != string.Empty)
                                            {
                                                string resBC1000 = ValidateAudiometryDatas(Left_BC1000);
                                                if (resBC1000 == "false")
                                                {
                                                    strres += "Left_BC1000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC2000 is checked through the quote-doubled text
                                        // passed to ValidateAudiometryDatas.
                                        if (ColumnsCollection.Contains("Left_BC2000"))
                                        {
                                            string Left_BC2000 = dtExcelData.Tables[0].Rows[i]["Left_BC2000"].ToString().Replace("'", "''");
                                            if (Left_BC2000 != string.Empty)
                                            {
                                                string resBC2000 = ValidateAudiometryDatas(Left_BC2000);
                                                if (resBC2000 == "false")
                                                {
                                                    strres += "Left_BC2000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC3000 adds at most one message per row.
                                        if (ColumnsCollection.Contains("Left_BC3000"))
                                        {
                                            string Left_BC3000 = dtExcelData.Tables[0].Rows[i]["Left_BC3000"].ToString().Replace("'", "''");
                                            if (Left_BC3000 != string.Empty)
                                            {
                                                string resBC3000 = ValidateAudiometryDatas(Left_BC3000);
                                                if (resBC3000 == "false")
                                                {
                                                    strres += "Left_BC3000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC4000 uses the same exact "false" comparison as
                                        // all the other audiometry columns.
                                        if (ColumnsCollection.Contains("Left_BC4000"))
                                        {
                                            string Left_BC4000 = dtExcelData.Tables[0].Rows[i]["Left_BC4000"].ToString().Replace("'", "''");
                                            if (Left_BC4000 != string.Empty)
                                            {
                                                string resBC4000 = ValidateAudiometryDatas(Left_BC4000);
                                                if (resBC4000 == "false")
                                                {
                                                    strres += "Left_BC4000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC6000: a whitespace-only cell is still sent to the
                                        // validator.
                                        if (ColumnsCollection.Contains("Left_BC6000"))
                                        {
                                            string Left_BC6000 = dtExcelData.Tables[0].Rows[i]["Left_BC6000"].ToString().Replace("'", "''");
                                            if (Left_BC6000 != string.Empty)
                                            {
                                                string resBC6000 = ValidateAudiometryDatas(Left_BC6000);
                                                if (resBC6000 == "false")
                                                {
                                                    strres += "Left_BC6000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC8000 ends the left-side BC group.
                                        if (ColumnsCollection.Contains("Left_BC8000"))
                                        {
                                            string Left_BC8000 = dtExcelData.Tables[0].Rows[i]["Left_BC8000"].ToString().Replace("'", "''");
                                            if (Left_BC8000 != string.Empty)
                                            {
                                                string resBC8000 = ValidateAudiometryDatas(Left_BC8000);
                                                if (resBC8000 == "false")
                                                {
                                                    strres += "Left_BC8000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // The right-side BC columns are validated the same way,
                                        // one message per failing cell.
                                        if (ColumnsCollection.Contains("Right_BC250"))
                                        {
                                            string Right_BC250 = dtExcelData.Tables[0].Rows[i]["Right_BC250"].ToString().Replace("'", "''");
                                            if (Right_BC250 != string.Empty)
                                            {
                                                string resRBC250 = ValidateAudiometryDatas(Right_BC250);
                                                if (resRBC250 == "false")
                                                {
                                                    strres += "Right_BC250 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC500: an absent column produces no message at
                                        // all.
                                        if (ColumnsCollection.Contains("Right_BC500"))
                                        {
                                            string Right_BC500 = dtExcelData.Tables[0].Rows[i]["Right_BC500"].ToString().Replace("'", "''");
                                            if (Right_BC500 != string.Empty)
                                            {
                                                string resRBC500 = ValidateAudiometryDatas(Right_BC500);
                                                if (resRBC500 == "false")
                                                {
                                                    strres += "Right_BC500 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC1000 follows the same blank-then-validate flow.
                                        if (ColumnsCollection.Contains("Right_BC1000"))
                                        {
                                            string Right_BC1000 = dtExcelData.Tables[0].Rows[i]["Right_BC1000"].ToString().Replace("'", "''");
                                            if (Right_BC1000 != string.Empty)
                                            {
                                                string resRBC1000 = ValidateAudiometryDatas(Right_BC1000);
                                                if (resRBC1000 == "false")
                                                {
                                                    strres += "Right_BC1000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC2000 is checked independently of every other
                                        // frequency.
                                        if (ColumnsCollection.Contains("Right_BC2000"))
                                        {
                                            string Right_BC2000 = dtExcelData.Tables[0].Rows[i]["Right_BC2000"].ToString().Replace("'", "''");
                                            if (Right_BC2000 != string.Empty)
                                            {
                                                string resRBC2000 = ValidateAudiometryDatas(Right_BC2000);
                                                if (resRBC2000 == "false")
                                                {
                                                    strres += "Right_BC2000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC3000 goes through the same shared validator.
                                        if (ColumnsCollection.Contains("Right_BC3000"))
                                        {
                                            string Right_BC3000 = dtExcelData.Tables[0].Rows[i]["Right_BC3000"].ToString().Replace("'", "''");
                                            if (Right_BC3000 != string.Empty)
                                            {
                                                string resRBC3000 = ValidateAudiometryDatas(Right_BC3000);
                                                if (resRBC3000 == "false")
                                                {
                                                    strres += "Right_BC3000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC4000 likewise.
                                        if (ColumnsCollection.Contains("Right_BC4000"))
                                        {
                                            string Right_BC4000 = dtExcelData.Tables[0].Rows[i]["Right_BC4000"].ToString().Replace("'", "''");
                                            if (Right_BC4000 != string.Empty)
                                            {
                                                string resRBC4000 = ValidateAudiometryDatas(Right_BC4000);
                                                if (resRBC4000 == "false")
                                                {
                                                    strres += "Right_BC4000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC6000: a failure is reported with its sheet line,
                                        // computed as i + 2.
                                        if (ColumnsCollection.Contains("Right_BC6000"))
                                        {
                                            string Right_BC6000 = dtExcelData.Tables[0].Rows[i]["Right_BC6000"].ToString().Replace("'", "''");
                                            if (Right_BC6000 != string.Empty)
                                            {
                                                string resRBC6000 = ValidateAudiometryDatas(Right_BC6000);
                                                if (resRBC6000 == "false")
                                                {
                                                    strres += "Right_BC6000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC8000 is the last audiometry value; the remark
                                        // columns follow.
                                        if (ColumnsCollection.Contains("Right_BC8000"))
                                        {
                                            string Right_BC8000 = dtExcelData.Tables[0].Rows[i]["Right_BC8000"].ToString().Replace("'", "''");
                                            if (Right_BC8000 != string.Empty)
                                            {
                                                string resRBC8000 = ValidateAudiometryDatas(Right_BC8000);
                                                if (resRBC8000 == "false")
                                                {
                                                    strres += "Right_BC8000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }

                                        // Two free-text forms are first rewritten to the titles
                                        // the remark list uses, ignoring case: "normal HEARING"
                                        // becomes "Normal" and "Conductive hearing loss" becomes
                                        // "Conduction hearing loss". Any other text is looked up
                                        // unchanged.
                                        if (ColumnsCollection.Contains("Left_acRemark"))
                                        {
                                            string Rremark = dtExcelData.Tables[0].Rows[i]["Left_acRemark"].ToString().Replace("'", "''");
                                            if (Rremark != string.Empty)
                                            {
                                                if (Rremark.ToUpper() == "Normal hearing".ToUpper())
                                                {
                                                    Rremark = "Normal";
                                                }
                                                else if (Rremark.ToUpper() == "Conductive hearing loss".ToUpper())
                                                {
                                                    Rremark = "Conduction hearing loss";
                                                }
                                                // The Title filter uses the DataTable's string
                                                // comparison, which ignores case unless the table
                                                // sets CaseSensitive. The first match's second
                                                // column, trimmed and upper-cased, must then equal
                                                // the remark upper-cased. A cell with no matching
                                                // title is reported by the else branch.
                                                DataRow[] dr2 = RemarkDs.Tables[0].Select("Title = '" + Rremark + "'");
                                                if (dr2.Length != 0)
                                                {
                                                    if (Rremark.ToUpper() != dr2[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres += "Left_acRemark is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                    }
                                                }
                                                else
                                                {
                                                    strres += "Left_acRemark is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }

                                            }
                                        }
                                        // Same mapping and remark-list lookup as for
                                        // Left_acRemark, applied to the Right_acRemark cell. A
                                        // blank cell is allowed, and the two remarks are not
                                        // compared with each other.
                                        if (ColumnsCollection.Contains("Right_acRemark"))
                                        {
                                            string Lremark = dtExcelData.Tables[0].Rows[i]["Right_acRemark"].ToString().Replace("'", "''");
                                            if (Lremark != string.Empty)
                                            {
                                                if (Lremark.ToUpper() == "Normal hearing".ToUpper())
                                                {
                                                    Lremark = "Normal";
                                                }
                                                else if (Lremark.ToUpper() == "Conductive hearing loss".ToUpper())
                                                {
                                                    Lremark = "Conduction hearing loss";
                                                }
                                                DataRow[] dr21 = RemarkDs.Tables[0].Select("Title = '" + Lremark + "'");
                                                if (dr21.Length != 0)
                                                {
                                                    if (Lremark.ToUpper() != dr21[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres += "Right_acRemark is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                    }
                                                }
                                                else
                                                {
                                                    strres += "Right_acRemark is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                        }



                                        // Inner pass over the template rows for the current sheet
                                        // row. Template rows at index 6 and above take the first
                                        // branch (measurements, lists, habits, history). The first
                                        // six rows take the else branch, whose checks fire only
                                        // when the template row's name is Round, SubLocation,
                                        // Code, Examination_Date, Nature_Of_Work or Doctor, so the
                                        // template's row order decides which checks a parameter
                                        // gets.
                                        for (int j = 0; j < TableDs.Tables[0].Rows.Count; j++)
                                        {
                                            // Every template value is parsed again for every sheet
                                            // row. For 300 rows and 120 template rows that is
                                            // 36,000 iterations, each repeating these parses and
                                            // several column lookups.
                                            string ImportParameter = TableDs.Tables[0].Rows[j]["ParameterName"].ToString();
                                            int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[j]["RequiredFlag"].ToString());
                                            int Flag = int.Parse(TableDs.Tables[0].Rows[j]["Flag"].ToString());
                                            string Range = TableDs.Tables[0].Rows[j]["NRange"].ToString();
                                            int ParameterId = int.Parse(TableDs.Tables[0].Rows[j]["Id"].ToString());
                                            int ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[j]["ListValueTypeId"].ToString());
                                            int Area = int.Parse(TableDs.Tables[0].Rows[j]["Area"].ToString());
                                            // parsed receives the success flag from
                                            // ParseFloatWithoutComma and starts false again for
                                            // each template row.
                                            bool parsed = false;

                                            if (j >= 6)
                                            {
                                                {
                                                    // The FVC, FEV1, PEFR, ProcessType, TargetGroup,
                                                    // AgencyName and ColorVision blocks run on every
                                                    // template row but report only when ImportParameter
                                                    // equals their own name. Each of them therefore
                                                    // fires on the template row that carries that name,
                                                    // and on no other.
                                                    if (ColumnsCollection.Contains("FVC"))
                                                    {
                                                        string FVC = dtExcelData.Tables[0].Rows[i]["FVC"].ToString();
                                                        FVC = FVC.Replace("'", "''");
                                                        if (FVC != string.Empty)
                                                        {
                                                            if (ImportParameter == "FVC")
                                                            {
                                                                // CheckSpecialChar signals rejection by returning
                                                                // the string "true". The character check and the
                                                                // number parse below are independent, so one bad
                                                                // value can produce both messages.
                                                                string rs = CheckSpecialChar(FVC);
                                                                if (rs == "true")
                                                                {
                                                                    strres += " " + ImportParameter + " contains special character on " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                                float pd;
                                                                // ParseFloatWithoutComma reports success through
                                                                // parsed, and only that flag is read here. FVC is
                                                                // checked for format only, with no range.
                                                                LordeFen.Core.Common.Common.ParseFloatWithoutComma(FVC, out parsed, out pd);
                                                                if (!parsed)
                                                                {
                                                                    strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // FEV1 gets the same character and number checks as
                                                    // FVC, on the template row named FEV1.
                                                    if (ColumnsCollection.Contains("FEV1"))
                                                    {
                                                        string FEV1 = dtExcelData.Tables[0].Rows[i]["FEV1"].ToString();
                                                        FEV1 = FEV1.Replace("'", "''");
                                                        if (FEV1 != string.Empty)
                                                        {
                                                            if (ImportParameter == "FEV1")
                                                            {
                                                                // A value can pass the character check yet still
                                                                // fail the parse, and each failure adds its own
                                                                // message.
                                                                string rs = CheckSpecialChar(FEV1);
                                                                if (rs == "true")
                                                                {
                                                                    strres += " " + ImportParameter + " contains special character on " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                                float pd;
                                                                LordeFen.Core.Common.Common.ParseFloatWithoutComma(FEV1, out parsed, out pd);
                                                                if (!parsed)
                                                                {
                                                                    strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // PEFR completes the three pulmonary values. Its
                                                    // check is format-only, like the other two; the
                                                    // Height requirement was handled in the first row
                                                    // pass.
                                                    if (ColumnsCollection.Contains("PEFR"))
                                                    {
                                                        string PEFR = dtExcelData.Tables[0].Rows[i]["PEFR"].ToString();
                                                        PEFR = PEFR.Replace("'", "''");
                                                        if (PEFR != string.Empty)
                                                        {
                                                            if (ImportParameter == "PEFR")
                                                            {
                                                                string rs = CheckSpecialChar(PEFR);
                                                                if (rs == "true")
                                                                {
                                                                    strres += " " + ImportParameter + " contains special character on " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                                float pd;
                                                                LordeFen.Core.Common.Common.ParseFloatWithoutComma(PEFR, out parsed, out pd);
                                                                if (!parsed)
                                                                {
                                                                    strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // ProcessType must match a Title in ProcessDs, and
                                                    // the first match's second column must equal it
                                                    // ignoring case. Here the name test sits in the
                                                    // outer condition, so a blank cell or another
                                                    // template row skips the lookup entirely.
                                                    if (ColumnsCollection.Contains("ProcessType"))
                                                    {
                                                        string ProcessType = dtExcelData.Tables[0].Rows[i]["ProcessType"].ToString();
                                                        ProcessType = ProcessType.Replace("'", "''");
                                                        if (ProcessType != string.Empty && ImportParameter == "ProcessType")
                                                        {
                                                            // The doubled quotes keep the single-quoted filter
                                                            // literal intact; for example, a cell "Welding"
                                                            // builds the filter Title = 'Welding'.
                                                            DataRow[] dr1 = ProcessDs.Tables[0].Select("Title = '" + ProcessType + "'");
                                                            if (dr1.Length != 0)
                                                            {
                                                                if (ProcessType.ToUpper() != dr1[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                {
                                                                    if (ImportParameter == "ProcessType")
                                                                    {
                                                                        strres += " ProcessType is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                strres += " ProcessType is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    // TargetGroup is matched against the organisation's
                                                    // TargetGroupDs. ReplaceReverseSpecialChar1 is
                                                    // applied to the cell before the lookup and to both
                                                    // sides of the comparison, so the sheet value and
                                                    // the stored title go through the same conversion.
                                                    if (ColumnsCollection.Contains("TargetGroup"))
                                                    {
                                                        string TargetGroup = dtExcelData.Tables[0].Rows[i]["TargetGroup"].ToString();
                                                        TargetGroup = TargetGroup.Replace("'", "''");
                                                        if (TargetGroup != string.Empty)
                                                        {
                                                            if (ImportParameter == "TargetGroup")
                                                            {
                                                                DataRow[] dr1 = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(TargetGroup) + "'");
                                                                if (dr1.Length != 0)
                                                                {
                                                                    if (ReplaceReverseSpecialChar1(TargetGroup).ToUpper() != ReplaceReverseSpecialChar1(dr1[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                                    {
                                                                        if (ImportParameter == "TargetGroup")
                                                                        {
                                                                            strres += " TargetGroup is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    strres += " TargetGroup is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // AgencyName is matched against MedicalDs, which was
                                                    // loaded for the user's organisation. On this path
                                                    // the quote-doubled text is used as it is; the other
                                                    // path passes it through ReplaceReverseSpecialChar1
                                                    // first.
                                                    if (ColumnsCollection.Contains("AgencyName"))
                                                    {
                                                        string AgencyName = dtExcelData.Tables[0].Rows[i]["AgencyName"].ToString();
                                                        AgencyName = AgencyName.Replace("'", "''");
                                                        if (AgencyName != string.Empty)
                                                        {
                                                            if (ImportParameter == "AgencyName")
                                                            {
                                                                DataRow[] dr1 = MedicalDs.Tables[0].Select("Title = '" + AgencyName + "'");
                                                                if (dr1.Length != 0)
                                                                {
                                                                    if (AgencyName.ToUpper() != dr1[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                    {
                                                                        if (ImportParameter == "AgencyName")
                                                                        {
                                                                            strres += " AgencyName is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    strres += " AgencyName is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // ColorVision is matched against its own list,
                                                    // ColorVisionDs. This is why the Area 10 list check
                                                    // further down leaves ColorVision out.
                                                    if (ColumnsCollection.Contains("ColorVision"))
                                                    {
                                                        string ColorVision = dtExcelData.Tables[0].Rows[i]["ColorVision"].ToString();
                                                        ColorVision = ColorVision.Replace("'", "''");
                                                        if (ColorVision != string.Empty)
                                                        {
                                                            if (ImportParameter == "ColorVision")
                                                            {
                                                                DataRow[] dr1 = ColorVisionDs.Tables[0].Select("Title = '" + ColorVision + "'");
                                                                if (dr1.Length != 0)
                                                                {
                                                                    if (ColorVision.ToUpper() != dr1[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                    {
                                                                        if (ImportParameter == "ColorVision")
                                                                        {
                                                                            strres += " ColorVision is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    strres += " ColorVision is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // Generic check for any template parameter present
                                                    // as a column; the template's Flag and NRange pick
                                                    // the rule. Flag 0 or 1 with a range means a numeric
                                                    // range. Flag 0 without a range means habit or
                                                    // history text, Flag 1 without a range means any
                                                    // number, and Flag 2 means a list value chosen by
                                                    // Area.
                                                    if (ColumnsCollection.Contains(ImportParameter))
                                                    {
                                                        // The cell is quote-doubled once here, and this copy
                                                        // feeds the range, habit and list checks below. The
                                                        // disease lookup re-reads the original cell.
                                                        string currentUserImport = dtExcelData.Tables[0].Rows[i][ImportParameter].ToString();
                                                        currentUserImport = currentUserImport.Replace("'", "''");
                                                        // Height, Weight, Pulse, BPSys and BPDia are kept
                                                        // out of this float-range branch so that they go to
                                                        // the integer-bound branch below.
                                                        if (Flag <= 1 && Range != string.Empty && ImportParameter != "Height" && ImportParameter != "Weight" && ImportParameter != "Pulse" && ImportParameter != "BPSys" && ImportParameter != "BPDia")
                                                        {
                                                            float f1 = 0;
                                                            float f2 = 0;
                                                            // NRange must read "low-high", and the lower bound
                                                            // cannot be negative because the split is on '-'.
                                                            // Example: "3.5-5.5" gives f1 = 3.5 and f2 = 5.5, and
                                                            // both 3.5 and 5.5 themselves pass. An empty part
                                                            // before the dash means 0, so "-120" gives 0 to 120.
                                                            // A range without '-' throws here and the whole
                                                            // request returns the generic error.
                                                            f1 = string.IsNullOrEmpty(Range.Split('-')[0]) ? 0 : float.Parse(Range.Split('-')[0]);
                                                            f2 = float.Parse(Range.Split('-')[1]);
                                                            // A blank cell is not range-checked and passes. Only
                                                            // a non-blank value is parsed and compared.
                                                            if (currentUserImport != "")
                                                            {
                                                                float pd;
                                                                // Format is checked before range. "12a" reports "is
                                                                // not proper" and never reaches the range test,
                                                                // while "7" against range "3.5-5.5" parses and then
                                                                // fails the inclusive range test with the range
                                                                // message.
                                                                LordeFen.Core.Common.Common.ParseFloatWithoutComma(currentUserImport, out parsed, out pd);
                                                                if (!parsed)
                                                                {
                                                                    strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";

                                                                }
                                                                else if (!(float.Parse(currentUserImport) >= f1 && float.Parse(currentUserImport) <= f2))
                                                                {
                                                                    strres += " " + ImportParameter + " is not match with in Noraml Range on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Vitals branch: reached only for the five vital
                                                            // names when the template gives them Flag 0 or 1 and
                                                            // a range.
                                                            if (Flag <= 1 && Range != string.Empty)
                                                            {
                                                                if (ImportParameter == "Height" || ImportParameter == "Weight" || ImportParameter == "Pulse" || ImportParameter == "BPSys" || ImportParameter == "BPDia")
                                                                {
                                                                    int i1 = 0;
                                                                    int f2 = 0;
                                                                    // Bounds for vitals are read with int.Parse, so the
                                                                    // template range must be two whole numbers such as
                                                                    // "40-200". A decimal bound, or a leading dash such
                                                                    // as "-120" (which leaves an empty first part),
                                                                    // throws and ends the request with the generic
                                                                    // error.
                                                                    i1 = int.Parse(Range.Split('-')[0]);
                                                                    f2 = int.Parse(Range.Split('-')[1]);
                                                                    if (currentUserImport != "")
                                                                    {
                                                                        // Weight alone may be fractional. It goes through
                                                                        // ParseFloatWithoutComma and is then compared as a
                                                                        // float against the whole-number bounds, so with
                                                                        // range "30-150", "72.5" passes and "160" is
                                                                        // reported as outside the range.
                                                                        if (ImportParameter == "Weight")
                                                                        {
                                                                            float ival;
                                                                            LordeFen.Core.Common.Common.ParseFloatWithoutComma(currentUserImport, out parsed, out ival);

                                                                            if (!parsed)
                                                                            {
                                                                                strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";

                                                                            }
                                                                            else if (!(float.Parse(currentUserImport) >= i1 && float.Parse(currentUserImport) <= f2))
                                                                            {
                                                                                strres += " " + ImportParameter + " is not match with in Noraml Range on line " + (i + 2).ToString() + " !<br/>";
                                                                            }

                                                                        }
                                                                        else
                                                                        {
                                                                            // Height, Pulse, BPSys and BPDia must be whole
                                                                            // numbers. int.TryParse rejects "72.5" as "not
                                                                            // proper" even when it lies inside the range.
                                                                            // Accepted values are compared inclusively, so range
                                                                            // "60-100" accepts both 60 and 100.
                                                                            int i2;
                                                                            if (!int.TryParse(currentUserImport, out i2))
                                                                            {
                                                                                strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                            }
                                                                            else if (!(float.Parse(currentUserImport) >= i1 && float.Parse(currentUserImport) <= f2))
                                                                            {
                                                                                strres += " " + ImportParameter + " is not match with in Noraml Range on line " + (i + 2).ToString() + " !<br/>";
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            // Flag 0 without a range covers the two groups
                                                            // below: habits and history text. Each block tests
                                                            // the same condition on its own, and a parameter
                                                            // name outside both name lists gets no check here.
                                                            if (Flag == 0 && Range == string.Empty)
                                                            {
                                                                // Habit columns accept only affirmative answers:
                                                                // YES, Y or 1 in any case. A blank cell is allowed,
                                                                // while "No" or "0" is reported as not proper, so in
                                                                // an accepted sheet anything other than yes is
                                                                // expressed by leaving the cell empty.
                                                                if (ImportParameter == "Alcohol" || ImportParameter == "Smoker" || ImportParameter == "Chewer" || ImportParameter == "AlcoholSocial" || ImportParameter == "Drug")
                                                                {
                                                                    if (currentUserImport != "")
                                                                    {
                                                                        currentUserImport = currentUserImport.ToUpper();
                                                                        if (currentUserImport != "YES" && currentUserImport != "Y" && currentUserImport != "1")
                                                                        {
                                                                            strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            if (Flag == 0 && Range == string.Empty)
                                                            {
                                                                // History columns take free text. First the
                                                                // characters are checked, then, except for
                                                                // OtherDiseaseSelf, every listed item must be known
                                                                // to the organisation's disease lookup.
                                                                if (ImportParameter == "DiseaseSelf" || ImportParameter == "PastHistorySelf" || ImportParameter == "PastHistoryMother" || ImportParameter == "PastHistoryFather" || ImportParameter == "PastHistoryBrother" || ImportParameter == "PastHistorySister" || ImportParameter == "OtherDiseaseSelf")
                                                                {
                                                                    if (currentUserImport != "")
                                                                    {
                                                                        // CheckSpecialChar runs on the quote-doubled copy. A
                                                                        // failure here does not stop the database lookup
                                                                        // that follows, so one cell can produce both kinds
                                                                        // of message.
                                                                        string rs = CheckSpecialChar(currentUserImport);
                                                                        if (rs == "true")
                                                                        {
                                                                            strres += " " + ImportParameter + " contains special character on " + (i + 2).ToString() + " !<br/>";
                                                                        }

                                                                        // OtherDiseaseSelf is free text. After the character
                                                                        // check, continue moves to the next template row, so
                                                                        // no lookup runs for it. The same continue skips the
                                                                        // Flag 1 and Flag 2 checks for this template row,
                                                                        // which need a different Flag and would not match
                                                                        // anyway.
                                                                        if (ImportParameter == "OtherDiseaseSelf") continue;
                                                                        // The lookup re-reads the original cell, trimmed,
                                                                        // instead of the quote-doubled copy, because the
                                                                        // value goes to the database as a parameter rather
                                                                        // than into a filter expression.
                                                                        var diseaseData = dtExcelData.Tables[0].Rows[i][ImportParameter].ToString().Trim();
                                                                        if (string.IsNullOrEmpty(diseaseData)) continue;
                                                                        string[] diseaseListFromSplit = null;
                                                                        // Splitting prefers "+". "Asthma+Diabetes" gives two
                                                                        // items; "Asthma, Diabetes" is split on the comma
                                                                        // and each item is trimmed before lookup; "A+B,C" is
                                                                        // split only on "+", giving "A" and "B,C". Text with
                                                                        // neither separator is looked up whole in the else
                                                                        // branch.
                                                                        if (diseaseData.Contains("+"))
                                                                        {
                                                                            diseaseListFromSplit = diseaseData.Split("+");
                                                                        }
                                                                        else if (diseaseData.Contains(","))
                                                                        {
                                                                            diseaseListFromSplit = diseaseData.Split(",");
                                                                        }
                                                                        // Examination.GetQuery("104") supplies the SQL text
                                                                        // for the disease lookup. It runs as
                                                                        // CommandType.Text with @rOrgId and @rDiseaseSelf,
                                                                        // and a null result, no table or no rows marks the
                                                                        // item as unknown.
                                                                        var query = Examination.GetQuery("104");
                                                                        if (diseaseListFromSplit != null && diseaseListFromSplit.Length > 0)
                                                                        {
                                                                            foreach (var item in diseaseListFromSplit)
                                                                            {
                                                                                // Each item costs one database round trip per row,
                                                                                // each awaited in turn: 200 rows with three items
                                                                                // each means 600 queries. An empty item, as left by
                                                                                // "A++B", is also sent and looked up.
                                                                                var dt = await this.clConnObj.getDataSetAsync(query, CommandType.Text, this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()), this.clConnObj.GetSqlParam("@rDiseaseSelf", SqlDbType.NVarChar, item.Trim() ?? ""));
                                                                                if (dt == null || dt.Tables.Count == 0 || dt.Tables[0].Rows.Count == 0)
                                                                                {
                                                                                    strres += " " + ImportParameter + " - " + item + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                                }
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // With no separator, the whole trimmed cell is
                                                                            // looked up once, and a failure is reported without
                                                                            // naming an item.
                                                                            var dt = await this.clConnObj.getDataSetAsync(query, CommandType.Text,
                                                                                this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()),
                                                                                this.clConnObj.GetSqlParam("@rDiseaseSelf", SqlDbType.NVarChar, diseaseData ?? ""));
                                                                            if (dt == null || dt.Tables.Count == 0 || dt.Tables[0].Rows.Count == 0)
                                                                            {
                                                                                strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            // Flag 1 without a range accepts any value that
                                                            // ParseFloatWithoutComma can read, with no bounds; a
                                                            // blank cell passes.
                                                            if (Flag == 1 && Range == string.Empty)
                                                            {
                                                                if (currentUserImport != "")
                                                                {
                                                                    float pd;
                                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(currentUserImport, out parsed, out pd);
                                                                    if (!parsed)
                                                                    {
                                                                        strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else if (Flag == 2)
                                                            {
                                                                // Flag 2 values are list choices, and the template
                                                                // Area decides how the list is searched: Area 9 uses
                                                                // the list type, Area 10 does not.
                                                                if (Area == 9)
                                                                {
                                                                    if (currentUserImport != "")
                                                                    {
                                                                        DataRow[] dr2 = null;
                                                                        try
                                                                        {
                                                                            // Area 9 values must match a ListDs row by Title,
                                                                            // ParameterId, StaticListValueTypeId and flg 1.
                                                                            // ParameterId and ListValueTypeId come from the
                                                                            // template row, so a value that is valid in one
                                                                            // parameter's list still fails for another
                                                                            // parameter.
                                                                            dr2 = ListDs.Tables[0].Select("Title = '" + currentUserImport + "' and ParameterId = '" + ParameterId.ToString() + "' and StaticListValueTypeId = '" + ListValueTypeId.ToString() + "' and flg = 1");
                                                                            if (dr2.Length != 0)
                                                                            {
                                                                                // After Select finds a row, the first match's second
                                                                                // column is compared in upper case against the cell,
                                                                                // the same double check used by the other list
                                                                                // lookups.
                                                                                if (currentUserImport.ToUpper() != dr2[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                                {
                                                                                    strres += " " + ImportParameter + " is not match with List Values on line " + (i + 2).ToString() + " !<br/>";
                                                                                }

                                                                            }
                                                                            else
                                                                            {
                                                                                strres += " " + ImportParameter + " is not match with List Values on line " + (i + 2).ToString() + " !<br/>";
                                                                            }
                                                                        }
                                                                        catch
                                                                        {
                                                                            // Any exception raised while building or running
                                                                            // this filter is reported as a list mismatch for
                                                                            // this one cell instead of reaching the outer catch,
                                                                            // so the rest of the sheet is still validated.
                                                                            strres += " " + ImportParameter + " is not match with List Values on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                                else if (Area == 10)
                                                                {
                                                                    // ColorVision is skipped because it was already
                                                                    // matched against ColorVisionDs above; without this
                                                                    // skip it would also be searched in ListDs.
                                                                    if (ImportParameter != "ColorVision")
                                                                    {
                                                                        if (currentUserImport != "")
                                                                        {
                                                                            // Area 10 lists are matched by Title, ParameterId
                                                                            // and flg 2, without the list type id used for Area
                                                                            // 9.
                                                                            DataRow[] dr1 = ListDs.Tables[0].Select("Title = '" + currentUserImport + "' and ParameterId = '" + ParameterId.ToString() + "' and flg = 2");
                                                                            if (dr1.Length != 0)
                                                                            {
                                                                                if (currentUserImport.ToUpper() != dr1[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                                {
                                                                                    strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // The Round check needs both the Round and
                                                // SubLocation columns. The location is resolved
                                                // first because, for some examination types, a round
                                                // is valid only together with its location.
                                                if (ColumnsCollection.Contains("Round") && ColumnsCollection.Contains("SubLocation"))
                                                {
                                                    string SubLocation = dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString();
                                                    SubLocation = SubLocation.Replace("'", "''");
                                                    string round = dtExcelData.Tables[0].Rows[i]["Round"].ToString();
                                                    round = round.Replace("'", "''");
                                                    // LocationDs holds only the locations fetched for
                                                    // the sheet's own sublocation values. The first
                                                    // matching row's first column is parsed as the
                                                    // location id, and a non-numeric id would throw into
                                                    // the outer catch.
                                                    DataRow[] drl = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocation) + "'");
                                                    if (drl.Length != 0)
                                                    {
                                                        int locid = int.Parse(drl[0].ItemArray[0].ToString());
                                                        // The emptiness test is on the raw round text, so a
                                                        // round of spaces counts as present and goes on to
                                                        // the setup lookup.
                                                        if (round == string.Empty && ImportParameter == "Round")
                                                        {
                                                            strres += " Round could not be empty, on line " + (i + 2).ToString() + " it is empty !<br/>";
                                                        }
                                                        else if (round != string.Empty && ImportParameter == "Round")
                                                        {
                                                            // For examination types 1, 6 and 7 the round must
                                                            // belong to the row's location: round "R1" at a
                                                            // location with id 12 needs a SetupDs row with Title
                                                            // 'R1' and LocationId 12. Other types look the round
                                                            // up under LocationId 0 instead.
                                                            if (ExaminationTypeId == 1 || ExaminationTypeId == 6 || ExaminationTypeId == 7)
                                                            {
                                                                DataRow[] drr = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(round) + "' and LocationId = " + locid.ToString());
                                                                if (drr.Length != 0)
                                                                {
                                                                    // The stored title and the cell both go through
                                                                    // ReplaceReverseSpecialChar1 and upper-casing before
                                                                    // the comparison, so a difference in letter case
                                                                    // alone is not reported.
                                                                    if (ReplaceReverseSpecialChar1(round).ToUpper() != ReplaceReverseSpecialChar1(drr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                                    {
                                                                        if (ImportParameter == "Round")
                                                                        {
                                                                            strres += " Round is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (ImportParameter == "Round")
                                                                    {
                                                                        strres += " Round is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // For examination types other than 1, 6 and 7,
                                                                // rounds are looked up under LocationId 0, so the
                                                                // row's own location id is ignored even though the
                                                                // location had to be found first.
                                                                DataRow[] drr = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(round) + "' and LocationId = " + 0.ToString());
                                                                if (drr.Length != 0)
                                                                {
                                                                    if (ReplaceReverseSpecialChar1(round).ToUpper() != ReplaceReverseSpecialChar1(drr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                                    {
                                                                        if (ImportParameter == "Round")
                                                                        {
                                                                            strres += " Round is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (ImportParameter == "Round")
                                                                    {
                                                                        strres += " Round is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // When the sublocation is not found, the Round is
                                                        // reported as well, however correct it is. An
                                                        // unknown SubLocation therefore gives both a Round
                                                        // and a SubLocation message for that row.
                                                        if (ImportParameter == "Round")
                                                        {
                                                            strres += " Round is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // SubLocation is required on every row when the
                                                // column exists. An empty cell gets the "could not
                                                // be empty" message, and a non-empty one must be
                                                // found in LocationDs.
                                                if (ColumnsCollection.Contains("SubLocation"))
                                                {
                                                    string SubLocation = dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString();
                                                    SubLocation = SubLocation.Replace("'", "''");
                                                    if (SubLocation == string.Empty && ImportParameter == "SubLocation")
                                                    {
                                                        strres += " SubLocation could not be empty, on line " + (i + 2).ToString() + " it is empty !<br/>";
                                                    }
                                                    else if (SubLocation != string.Empty && ImportParameter == "SubLocation")
                                                    {
                                                        DataRow[] dr1 = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocation) + "'");
                                                        if (dr1.Length != 0)
                                                        {
                                                            // Both sides pass through ReplaceReverseSpecialChar1
                                                            // and upper-casing, so "plant a" matches a stored
                                                            // "Plant A".
                                                            if (ReplaceReverseSpecialChar1(SubLocation).ToUpper() != ReplaceReverseSpecialChar1(dr1[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                            {
                                                                if (ImportParameter == "SubLocation")
                                                                {
                                                                    strres += " SubLocation is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres += " SubLocation is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // Code is required on every row when the column
                                                // exists. A non-empty code must appear in CodeDs,
                                                // the result of GetEmployeeCode for the sheet's own
                                                // codes.
                                                if (ColumnsCollection.Contains("Code"))
                                                {
                                                    string Code = dtExcelData.Tables[0].Rows[i]["Code"].ToString();
                                                    Code = Code.Replace("'", "''");
                                                    if (Code == string.Empty && ImportParameter == "Code")
                                                    {
                                                        strres += " Code could not be empty, on line " + (i + 2).ToString() + " it is empty !<br/>";
                                                    }
                                                    else if (Code != string.Empty && ImportParameter == "Code")
                                                    {
                                                        // The code is upper-cased in the filter, and the
                                                        // stored code (the first match's second column) is
                                                        // compared in upper case too, so "e1" and "E1" are
                                                        // treated alike.
                                                        DataRow[] dr1 = CodeDs.Tables[0].Select("Code = '" + Code.ToUpper() + "'");
                                                        if (dr1.Length != 0)
                                                        {
                                                            if (Code.ToUpper() != dr1[0].ItemArray[1].ToString().Trim().ToUpper())
                                                            {
                                                                if (ImportParameter == "Code")
                                                                {
                                                                    strres += " Code is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres += " Code is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // Examination_Date is required when the column
                                                // exists. Its value must be a valid day in
                                                // dd/MM/yyyy form and must not lie in the future.
                                                if (ColumnsCollection.Contains("Examination_Date"))
                                                {
                                                    string Examination_Date = dtExcelData.Tables[0].Rows[i]["Examination_Date"].ToString();
                                                    Examination_Date = Examination_Date.Replace("'", "''");
                                                    if (Examination_Date == string.Empty && ImportParameter == "Examination_Date")
                                                    {
                                                        strres += " Examination_Date could not be empty, on line " + (i + 2).ToString() + " it is empty !<br/>";
                                                    }
                                                    else
                                                    {
                                                        // Only the part before the first space is kept, so a
                                                        // value that carries a time after a space is reduced
                                                        // to its date part before parsing.
                                                        Examination_Date = Examination_Date.Split(" ")[0];
                                                        DateTime dt;
                                                        // The exact format with invariant culture needs
                                                        // two-digit day and month and slashes. A day or
                                                        // month without a leading zero fails, and so does a
                                                        // dash-separated value.
                                                        bool isValid = DateTime.TryParseExact(Examination_Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt);
                                                        if (!isValid && ImportParameter == "Examination_Date")
                                                        {
                                                            strres += " Examination_Date is not proper, on line " + (i + 2).ToString() + " !<br/>";
                                                        }
                                                        else if (isValid && dt > System.DateTime.Now && ImportParameter == "Examination_Date")
                                                        {
                                                            strres += " Examination_Date should not be future date, on line " + (i + 2).ToString() + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // Nature_Of_Work is optional. A non-empty value must
                                                // match NatureDs, with ReplaceReverseSpecialChar1
                                                // applied to both sides on this path.
                                                if (ColumnsCollection.Contains("Nature_Of_Work"))
                                                {
                                                    string Nature_Of_Work = dtExcelData.Tables[0].Rows[i]["Nature_Of_Work"].ToString();
                                                    Nature_Of_Work = Nature_Of_Work.Replace("'", "''");
                                                    if (Nature_Of_Work != string.Empty && ImportParameter == "Nature_Of_Work")
                                                    {
                                                        DataRow[] dr1 = NatureDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Nature_Of_Work) + "'");
                                                        if (dr1.Length != 0)
                                                        {
                                                            if (ReplaceReverseSpecialChar1(Nature_Of_Work).ToUpper() != ReplaceReverseSpecialChar1(dr1[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                            {
                                                                if (ImportParameter == "Nature_Of_Work")
                                                                {
                                                                    strres += " Nature_Of_Work is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres += " Nature_Of_Work is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // Doctor is optional. A non-empty name is trimmed
                                                // and lower-cased, then resolved through a database
                                                // query on every row that has one.
                                                if (ColumnsCollection.Contains("Doctor"))
                                                {
                                                    if (!string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["Doctor"].ToString().Trim()))
                                                    {
                                                        string Doctor = dtExcelData.Tables[0].Rows[i]["Doctor"].ToString().Trim().ToLower();
                                                        if (Doctor != string.Empty && ImportParameter == "Doctor")
                                                        {
                                                            String lUserIDSelect = string.Empty;
                                                            long DoctorId = 0;
                                                            DataSet dst11 = new DataSet();
                                                            if (!string.IsNullOrEmpty(Doctor))
                                                            {

                                                                // Examination.GetQuery("106") supplies the SQL text.
                                                                // It runs with the organisation id and the
                                                                // lower-cased name as parameters, so no quote
                                                                // doubling is needed here.
                                                                var selectQr = Examination.GetQuery("106");
                                                                dst11 = await this.clConnObj.getDataSetAsync(selectQr, CommandType.Text,
                                                                    this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()),
                                                                    this.clConnObj.GetSqlParam("@DoctorName", SqlDbType.NVarChar, Doctor ?? ""));
                                                            }
                                                            if (dst11 != null && dst11.Tables.Count > 0 && dst11.Tables[0].Rows.Count > 0)
                                                            {
                                                                // The first result row must give a non-empty value
                                                                // in its first column and an id above zero in its
                                                                // second. Convert.ToInt64 throws on a non-numeric
                                                                // id, which ends the request with the generic error.
                                                                lUserIDSelect = dst11.Tables[0].Rows[0][0].ToString();
                                                                DoctorId = Convert.ToInt64(dst11.Tables[0].Rows[0][1].ToString());
                                                            }
                                                            // No result row, an empty first column or an id of 0
                                                            // or less are all reported with the same "Doctor is
                                                            // not proper" message.
                                                            if (string.IsNullOrEmpty(lUserIDSelect) || DoctorId <= 0 || lUserIDSelect.Length <= 0)
                                                            {
                                                                strres += " Doctor is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                }







                                            }
                                        }

                                        // After the template checks, DiseaseSelf and
                                        // PastHistorySelf are combined, but only while strres is
                                        // still empty. Once any earlier message exists, this row
                                        // and all later rows keep their original values.
                                        if (ColumnsCollection.Contains("DiseaseSelf") && ColumnsCollection.Contains("PastHistorySelf"))
                                        {
                                            if (strres == "")
                                            {
                                                // All spaces are removed, not just trimmed, so
                                                // "Asthma + Diabetes" becomes "Asthma+Diabetes"
                                                // before ExaluateDiseaseHistory sees it.
                                                string DiseaseSelf = dtExcelData.Tables[0].Rows[i]["DiseaseSelf"].ToString().Replace(" ", "");
                                                string PastHistorySelf = dtExcelData.Tables[0].Rows[i]["PastHistorySelf"].ToString().Replace(" ", "");

                                                if (DiseaseSelf != "" || PastHistorySelf != "")
                                                {
                                                    // The combined result is written back into both
                                                    // cells of the sheet table itself, and
                                                    // meargeDataTable later receives that modified
                                                    // table.
                                                    var res = ExaluateDiseaseHistory(DiseaseSelf, PastHistorySelf);
                                                    dtExcelData.Tables[0].Rows[i]["DiseaseSelf"] = res;
                                                    dtExcelData.Tables[0].Rows[i]["PastHistorySelf"] = res;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (ColumnsCollectionCheck.Count > 100 && ColumnsCollectionCheck.Count <= 127 && dtExcelData.Tables[0].Rows.Count > 20)
                            {
                                // When no positive limit is configured, the column count picks a
                                // row cap: 101 to 127 columns allow 20 rows, 76 to 100 allow 30,
                                // 51 to 75 allow 40, 26 to 50 allow 50, and 25 or fewer allow 499.
                                // For example, 60 columns with 45 rows stop with the 40-row
                                // message, and the matched message replaces any earlier text.
                                strres = "You can not import more then 20 examination data";
                            }
                            else if (ColumnsCollectionCheck.Count > 75 && ColumnsCollectionCheck.Count <= 100 && dtExcelData.Tables[0].Rows.Count > 30)
                            {
                                strres = "You can not import more then 30 examination data";
                            }
                            else if (ColumnsCollectionCheck.Count > 50 && ColumnsCollectionCheck.Count <= 75 && dtExcelData.Tables[0].Rows.Count > 40)
                            {
                                strres = "You can not import more then 40 examination data";
                            }
                            else if (ColumnsCollectionCheck.Count > 25 && ColumnsCollectionCheck.Count <= 50 && dtExcelData.Tables[0].Rows.Count > 50)
                            {
                                strres = "You can not import more then 50 examination data";
                            }
                            else if (dtExcelData.Tables[0].Rows.Count > 499 && ColumnsCollectionCheck.Count <= 25)
                            {
                                strres = "You can not import more then 499 examination data";
                            }
                            else
                            {
                                // Final path without a configured limit.
                                // ExportToExcelCommon.ValidateImportFile output is appended but,
                                // unlike the limit path, does not end the request: every lookup
                                // and row check still runs, and the non-empty text only blocks the
                                // merge.
                                strres += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                                // The three key lists are reset before this path rebuilds them
                                // from the sheet.
                                LocationStr = ""; SetupStr = ""; EmpCodeStr = "";
                                TableDs = await this.objExam.GetExaminationImportTemplate();
                                ListDs = await this.objExam.GetExaminationParameterList();
                                MedicalDs = await this.objExam.GetMedicalDataList(SecuritySession.UserProfile.OrgId);
                                ProcessDs = await this.clConnObj.getDataSetAsync("[sCommon].[pProcessTypeGet]",
                                         CommandType.StoredProcedure);
                                TargetGroupDs = await this.clConnObj.getDataSetAsync("[sHrm].[pTargetGroupGet]", CommandType.StoredProcedure,
                                    this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()));
                                NatureDs = await this.objExam.GetNatures();
                                ColorVisionDs = await this.clConnObj.getDataSetAsync("[sExamination].[pColorVisionGet]",
                                         CommandType.StoredProcedure);
                                RemarkDs = await this.objExam.GetExaminationRemarks();
                                DataColumnCollection ColumnsCollection = dtExcelData.Tables[0].Columns;
                                // Same column-level checks as the limit path: required columns
                                // must exist, and Area 9 columns must be known tests.
                                for (int i = 0; i < TableDs.Tables[0].Rows.Count; i++)
                                {
                                    string ImportParameter = TableDs.Tables[0].Rows[i]["ParameterName"].ToString();
                                    string Range = TableDs.Tables[0].Rows[i]["NRange"].ToString();
                                    int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[i]["RequiredFlag"].ToString());
                                    int Flag = int.Parse(TableDs.Tables[0].Rows[i]["Flag"].ToString());
                                    int ParameterId = int.Parse(TableDs.Tables[0].Rows[i]["Id"].ToString());
                                    int ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[i]["ListValueTypeId"].ToString());
                                    if (RequiredFlag == 1 && !ColumnsCollection.Contains(ImportParameter))
                                    {
                                        strres += ImportParameter + " Column must be required !<br/>";
                                    }
                                    int Area = int.Parse(TableDs.Tables[0].Rows[i]["Area"].ToString());
                                    if (Area == 9 && ColumnsCollection.Contains(ImportParameter))
                                    {
                                        int testcnt = await this.objExam.ValidateTest(ImportParameter, SecuritySession.UserProfile.OrgId);
                                        if (testcnt == 0)
                                        {
                                            strres += " Invalid Test is " + ImportParameter + ", please import test !<br/>";
                                        }
                                    }
                                }

                                // Same first row pass as the limit path, with three differences:
                                // the duplicate filter uses ReplaceReverseSpecialChar1 on the
                                // round, the lists are filled into swapped variables, and the
                                // pulmonary rule is looser.
                                if (dtExcelData.Tables[0].Rows.Count == 0)
                                {
                                    strres += "There is no data";
                                }

                                for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                {
                                    // No try/catch surrounds this filter on this path, so a filter
                                    // error here reaches the outer catch and ends the request with
                                    // the generic error.
                                    if (ColumnsCollection.Contains("Code") && ColumnsCollection.Contains("Round"))
                                    {
                                        string eid = dtExcelData.Tables[0].Rows[i]["Code"].ToString();
                                        string round = dtExcelData.Tables[0].Rows[i]["Round"].ToString();
                                        eid = eid.Replace("'", "''");
                                        round = round.Replace("'", "''");
                                        // The round passes through ReplaceReverseSpecialChar1
                                        // before the filter while the Code does not. Each row
                                        // sharing a Code and converted Round with another row is
                                        // reported.
                                        DataRow[] dr1 = dtExcelData.Tables[0].Select("Code = '" + eid + "' and Round='" + ReplaceReverseSpecialChar1(round) + "'");
                                        if (dr1.Length > 1)
                                        {
                                            strres += " Duplicate Code exists on line " + (i + 2).ToString() + " !<br/>";
                                        }
                                    }
                                    if (ColumnsCollection.Contains("Code"))
                                    {
                                        // On this path LocationStr gathers Code values and
                                        // EmpCodeStr gathers SubLocation values. The calls below
                                        // pass LocationStr to GetEmployeeCode and EmpCodeStr to
                                        // GetLocations, so each lookup still receives the values
                                        // of the matching column.
                                        LocationStr = LocationStr + dtExcelData.Tables[0].Rows[i]["Code"].ToString().Replace("'", "''") + ",";
                                    }
                                    if (ColumnsCollection.Contains("SubLocation"))
                                    {
                                        EmpCodeStr = EmpCodeStr + dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString().Replace("'", "''") + ",";
                                    }
                                    if (ColumnsCollection.Contains("SubLocation") && ColumnsCollection.Contains("Round"))
                                    {
                                        // Same "Round&&SubLocation," pairs as on the limit path,
                                        // e.g. " R1 " and "Plant A" give "R1&&Plant A,".
                                        SetupStr = SetupStr + dtExcelData.Tables[0].Rows[i]["Round"].ToString().Trim().Replace("'", "''") + "&&" + dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString().Trim().Replace("'", "''") + ",";
                                    }
                                    if (ColumnsCollection.Contains("FVC") || ColumnsCollection.Contains("FEV1") || ColumnsCollection.Contains("PEFR"))
                                    {
                                        // Pulmonary rule on this path: there is no requirement
                                        // that all three columns exist. Height is demanded only
                                        // when one of FVC, FEV1 or PEFR is present and non-blank
                                        // on the row.
                                        if ((ColumnsCollection.Contains("FVC") && dtExcelData.Tables[0].Rows[i]["FVC"].ToString() != string.Empty || (ColumnsCollection.Contains("FEV1") && dtExcelData.Tables[0].Rows[i]["FEV1"].ToString() != string.Empty) || (ColumnsCollection.Contains("PEFR") && dtExcelData.Tables[0].Rows[i]["PEFR"].ToString() != string.Empty)))
                                        {
                                            if (!ColumnsCollection.Contains("Height"))
                                            {
                                                strres += " Height Column must be required, if you are doing pulmonary examination !<br/>";
                                            }
                                            else if (dtExcelData.Tables[0].Rows[i]["Height"].ToString() == string.Empty)
                                            {
                                                strres += " Height is blank on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                }

                                // GetEmployeeCode receives the list of codes and GetLocations the
                                // list of sublocations. Their results feed the Code, SubLocation
                                // and Round checks below.
                                CodeDs = await this.objExam.GetEmployeeCode(SecuritySession.UserProfile.OrgId, LocationStr);
                                LocationDs = await this.objExam.GetLocations(SecuritySession.UserProfile.OrgId, EmpCodeStr);
                                SetupDs = await this.objExam.GetSetup(SecuritySession.UserProfile.OrgId, SetupStr, ExaminationTypeId);

                                // Second row pass on this path. The audiometry and remark checks
                                // match the limit path, while the template branch below differs in
                                // several small ways.
                                for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                {
                                    // By_Rule accepts the same six yes/no forms as on the limit
                                    // path, upper-cased; a blank cell is allowed.
                                    if (ColumnsCollection.Contains("By_Rule"))
                                    {
                                        string rule = dtExcelData.Tables[0].Rows[i]["By_Rule"].ToString().Replace("'", "''");
                                        if (rule != string.Empty)
                                        {
                                            rule = rule.ToUpper();
                                            if (rule != "YES" && rule != "Y" && rule != "1" && rule != "N" && rule != "NO" && rule != "0")
                                            {
                                                strres += "By_Rule is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }

                                        }
                                    }
                                    // Left_ac250 starts the same audiometry pattern on this path:
                                    // skipped when the column is absent or the cell is blank, and
                                    // failing only on the exact string "false".
                                    if (ColumnsCollection.Contains("Left_ac250"))
                                    {
                                        string Left_ac250 = dtExcelData.Tables[0].Rows[i]["Left_ac250"].ToString().Replace("'", "''");
                                        if (Left_ac250 != string.Empty)
                                        {
                                            string resac250 = ValidateAudiometryDatas(Left_ac250);
                                            if (resac250 == "false")
                                            {
                                                strres += "Left_ac250 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_ac500: same quote-doubled input and the same "false"
                                    // test.
                                    if (ColumnsCollection.Contains("Left_ac500"))
                                    {
                                        string Left_ac500 = dtExcelData.Tables[0].Rows[i]["Left_ac500"].ToString().Replace("'", "''");
                                        if (Left_ac500 != string.Empty)
                                        {
                                            string resac500 = ValidateAudiometryDatas(Left_ac500);
                                            if (resac500 == "false")
                                            {
                                                strres += "Left_ac500 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_ac1000 is independent of every other frequency.
                                    if (ColumnsCollection.Contains("Left_ac1000"))
                                    {
                                        string Left_ac1000 = dtExcelData.Tables[0].Rows[i]["Left_ac1000"].ToString().Replace("'", "''");
                                        if (Left_ac1000 != string.Empty)
                                        {
                                            string resac1000 = ValidateAudiometryDatas(Left_ac1000);
                                            if (resac1000 == "false")
                                            {
                                                strres += "Left_ac1000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_ac2000 adds one message per failing row.
                                    if (ColumnsCollection.Contains("Left_ac2000"))
                                    {
                                        string Left_ac2000 = dtExcelData.Tables[0].Rows[i]["Left_ac2000"].ToString().Replace("'", "''");
                                        if (Left_ac2000 != string.Empty)
                                        {
                                            string resac2000 = ValidateAudiometryDatas(Left_ac2000);
                                            if (resac2000 == "false")
                                            {
                                                strres += "Left_ac2000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_ac3000: a whitespace-only cell is still validated.
                                    if (ColumnsCollection.Contains("Left_ac3000"))
                                    {
                                        string Left_ac3000 = dtExcelData.Tables[0].Rows[i]["Left_ac3000"].ToString().Replace("'", "''");
                                        if (Left_ac3000 != string.Empty)
                                        {
                                            string resac3000 = ValidateAudiometryDatas(Left_ac3000);
                                            if (resac3000 == "false")
                                            {
                                                strres += "Left_ac3000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_ac4000 follows the same flow.
                                    if (ColumnsCollection.Contains("Left_ac4000"))
                                    {
                                        string Left_ac4000 = dtExcelData.Tables[0].Rows[i]["Left_ac4000"].ToString().Replace("'", "''");
                                        if (Left_ac4000 != string.Empty)
                                        {
                                            string resac4000 = ValidateAudiometryDatas(Left_ac4000);
                                            if (resac4000 == "false")
                                            {
                                                strres += "Left_ac4000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_ac6000 is optional as a column.
                                    if (ColumnsCollection.Contains("Left_ac6000"))
                                    {
                                        string Left_ac6000 = dtExcelData.Tables[0].Rows[i]["Left_ac6000"].ToString().Replace("'", "''");
                                        if (Left_ac6000 != string.Empty)
                                        {
                                            string resac6000 = ValidateAudiometryDatas(Left_ac6000);
                                            if (resac6000 == "false")
                                            {
                                                strres += "Left_ac6000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_ac8000 ends the left-side ac group on this path.
                                    if (ColumnsCollection.Contains("Left_ac8000"))
                                    {
                                        string Left_ac8000 = dtExcelData.Tables[0].Rows[i]["Left_ac8000"].ToString().Replace("'", "''");
                                        if (Left_ac8000 != string.Empty)
                                        {
                                            string resac8000 = ValidateAudiometryDatas(Left_ac8000);
                                            if (resac8000 == "false")
                                            {
                                                strres += "Left_ac8000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // The right-side ac columns are checked exactly as on the
                                    // limit path.
                                    if (ColumnsCollection.Contains("Right_ac250"))
                                    {
                                        string Right_ac250 = dtExcelData.Tables[0].Rows[i]["Right_ac250"].ToString().Replace("'", "''");
                                        if (Right_ac250 != string.Empty)
                                        {
                                            string resrac250 = ValidateAudiometryDatas(Right_ac250);
                                            if (resrac250 == "false")
                                            {
                                                strres += "Right_ac250 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_ac500: blank cells skipped.
                                    if (ColumnsCollection.Contains("Right_ac500"))
                                    {
                                        string Right_ac500 = dtExcelData.Tables[0].Rows[i]["Right_ac500"].ToString().Replace("'", "''");
                                        if (Right_ac500 != string.Empty)
                                        {
                                            string resrac500 = ValidateAudiometryDatas(Right_ac500);
                                            if (resrac500 == "false")
                                            {
                                                strres += "Right_ac500 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_ac1000: same validator.
                                    if (ColumnsCollection.Contains("Right_ac1000"))
                                    {
                                        string Right_ac1000 = dtExcelData.Tables[0].Rows[i]["Right_ac1000"].ToString().Replace("'", "''");
                                        if (Right_ac1000 != string.Empty)
                                        {
                                            string resrac1000 = ValidateAudiometryDatas(Right_ac1000);
                                            if (resrac1000 == "false")
                                            {
                                                strres += "Right_ac1000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_ac2000: same "false" string test.
                                    if (ColumnsCollection.Contains("Right_ac2000"))
                                    {
                                        string Right_ac2000 = dtExcelData.Tables[0].Rows[i]["Right_ac2000"].ToString().Replace("'", "''");
                                        if (Right_ac2000 != string.Empty)
                                        {
                                            string resrac2000 = ValidateAudiometryDatas(Right_ac2000);
                                            if (resrac2000 == "false")
                                            {
                                                strres += "Right_ac2000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_ac3000 follows the same flow.
                                    if (ColumnsCollection.Contains("Right_ac3000"))
                                    {
                                        string Right_ac3000 = dtExcelData.Tables[0].Rows[i]["Right_ac3000"].ToString().Replace("'", "''");
                                        if (Right_ac3000 != string.Empty)
                                        {
                                            string resrac3000 = ValidateAudiometryDatas(Right_ac3000);
                                            if (resrac3000 == "false")
                                            {
                                                strres += "Right_ac3000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_ac4000 likewise.
                                    if (ColumnsCollection.Contains("Right_ac4000"))
                                    {
                                        string Right_ac4000 = dtExcelData.Tables[0].Rows[i]["Right_ac4000"].ToString().Replace("'", "''");
                                        if (Right_ac4000 != string.Empty)
                                        {
                                            string resrac4000 = ValidateAudiometryDatas(Right_ac4000);
                                            if (resrac4000 == "false")
                                            {
                                                strres += "Right_ac4000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_ac6000: message names the column and sheet line.
                                    if (ColumnsCollection.Contains("Right_ac6000"))
                                    {
                                        string Right_ac6000 = dtExcelData.Tables[0].Rows[i]["Right_ac6000"].ToString().Replace("'", "''");
                                        if (Right_ac6000 != string.Empty)
                                        {
                                            string resrac6000 = ValidateAudiometryDatas(Right_ac6000);
                                            if (resrac6000 == "false")
                                            {
                                                strres += "Right_ac6000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_ac8000 ends the right-side ac group.
                                    if (ColumnsCollection.Contains("Right_ac8000"))
                                    {
                                        string Right_ac8000 = dtExcelData.Tables[0].Rows[i]["Right_ac8000"].ToString().Replace("'", "''");
                                        if (Right_ac8000 != string.Empty)
                                        {
                                            string resrac8000 = ValidateAudiometryDatas(Right_ac8000);
                                            if (resrac8000 == "false")
                                            {
                                                strres += "Right_ac8000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }


                                    // The BC columns on this path repeat the same checks as on the
                                    // limit path.
                                    if (ColumnsCollection.Contains("Left_BC250"))
                                    {
                                        string Left_BC250 = dtExcelData.Tables[0].Rows[i]["Left_BC250"].ToString().Replace("'", "''");
                                        if (Left_BC250 != string.Empty)
                                        {
                                            string resBC250 = ValidateAudiometryDatas(Left_BC250);
                                            if (resBC250 == "false")
                                            {
                                                strres += "Left_BC250 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_BC500 is optional and skipped when blank.
                                    if (ColumnsCollection.Contains("Left_BC500"))
                                    {
                                        string Left_BC500 = dtExcelData.Tables[0].Rows[i]["Left_BC500"].ToString().Replace("'", "''");
                                        if (Left_BC500 != string.Empty)
                                        {
                                            string resBC500 = ValidateAudiometryDatas(Left_BC500);
                                            if (resBC500 == "false")
                                            {
                                                strres += "Left_BC500 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_BC1000 is independent of the ac value.
                                    if (ColumnsCollection.Contains("Left_BC1000"))
                                    {
                                        string Left_BC1000 = dtExcelData.Tables[0].Rows[i]["Left_BC1000"].ToString().Replace("'", "''");
                                        if (Left_BC1000 != string.Empty)
                                        {
                                            string resBC1000 = ValidateAudiometryDatas(Left_BC1000);
                                            if (resBC1000 == "false")
                                            {
                                                strres += "Left_BC1000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_BC2000 goes through the shared validator.
                                    if (ColumnsCollection.Contains("Left_BC2000"))
                                    {
                                        string Left_BC2000 = dtExcelData.Tables[0].Rows[i]["Left_BC2000"].ToString().Replace("'", "''");
                                        if (Left_BC2000 != string.Empty)
                                        {
                                            string resBC2000 = ValidateAudiometryDatas(Left_BC2000);
                                            if (resBC2000 == "false")
                                            {
                                                strres += "Left_BC2000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_BC3000 adds at most one message per row.
                                    if (ColumnsCollection.Contains("Left_BC3000"))
                                    {
                                        string Left_BC3000 = dtExcelData.Tables[0].Rows[i]["Left_BC3000"].ToString().Replace("'", "''");
                                        if (Left_BC3000 != string.Empty)
                                        {
                                            string resBC3000 = ValidateAudiometryDatas(Left_BC3000);
                                            if (resBC3000 == "false")
                                            {
                                                strres += "Left_BC3000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_BC4000 likewise.
                                    if (ColumnsCollection.Contains("Left_BC4000"))
                                    {
                                        string Left_BC4000 = dtExcelData.Tables[0].Rows[i]["Left_BC4000"].ToString().Replace("'", "''");
                                        if (Left_BC4000 != string.Empty)
                                        {
                                            string resBC4000 = ValidateAudiometryDatas(Left_BC4000);
                                            if (resBC4000 == "false")
                                            {
                                                strres += "Left_BC4000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_BC6000: whitespace-only text is validated.
                                    if (ColumnsCollection.Contains("Left_BC6000"))
                                    {
                                        string Left_BC6000 = dtExcelData.Tables[0].Rows[i]["Left_BC6000"].ToString().Replace("'", "''");
                                        if (Left_BC6000 != string.Empty)
                                        {
                                            string resBC6000 = ValidateAudiometryDatas(Left_BC6000);
                                            if (resBC6000 == "false")
                                            {
                                                strres += "Left_BC6000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Left_BC8000 ends the left-side BC group.
                                    if (ColumnsCollection.Contains("Left_BC8000"))
                                    {
                                        string Left_BC8000 = dtExcelData.Tables[0].Rows[i]["Left_BC8000"].ToString().Replace("'", "''");
                                        if (Left_BC8000 != string.Empty)
                                        {
                                            string resBC8000 = ValidateAudiometryDatas(Left_BC8000);
                                            if (resBC8000 == "false")
                                            {
                                                strres += "Left_BC8000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // The right-side BC columns are checked one by one.
                                    if (ColumnsCollection.Contains("Right_BC250"))
                                    {
                                        string Right_BC250 = dtExcelData.Tables[0].Rows[i]["Right_BC250"].ToString().Replace("'", "''");
                                        if (Right_BC250 != string.Empty)
                                        {
                                            string resRBC250 = ValidateAudiometryDatas(Right_BC250);
                                            if (resRBC250 == "false")
                                            {
                                                strres += "Right_BC250 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_BC500 may be absent without any message.
                                    if (ColumnsCollection.Contains("Right_BC500"))
                                    {
                                        string Right_BC500 = dtExcelData.Tables[0].Rows[i]["Right_BC500"].ToString().Replace("'", "''");
                                        if (Right_BC500 != string.Empty)
                                        {
                                            string resRBC500 = ValidateAudiometryDatas(Right_BC500);
                                            if (resRBC500 == "false")
                                            {
                                                strres += "Right_BC500 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_BC1000 follows the same flow.
                                    if (ColumnsCollection.Contains("Right_BC1000"))
                                    {
                                        string Right_BC1000 = dtExcelData.Tables[0].Rows[i]["Right_BC1000"].ToString().Replace("'", "''");
                                        if (Right_BC1000 != string.Empty)
                                        {
                                            string resRBC1000 = ValidateAudiometryDatas(Right_BC1000);
                                            if (resRBC1000 == "false")
                                            {
                                                strres += "Right_BC1000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_BC2000 likewise.
                                    if (ColumnsCollection.Contains("Right_BC2000"))
                                    {
                                        string Right_BC2000 = dtExcelData.Tables[0].Rows[i]["Right_BC2000"].ToString().Replace("'", "''");
                                        if (Right_BC2000 != string.Empty)
                                        {
                                            string resRBC2000 = ValidateAudiometryDatas(Right_BC2000);
                                            if (resRBC2000 == "false")
                                            {
                                                strres += "Right_BC2000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_BC3000 likewise.
                                    if (ColumnsCollection.Contains("Right_BC3000"))
                                    {
                                        string Right_BC3000 = dtExcelData.Tables[0].Rows[i]["Right_BC3000"].ToString().Replace("'", "''");
                                        if (Right_BC3000 != string.Empty)
                                        {
                                            string resRBC3000 = ValidateAudiometryDatas(Right_BC3000);
                                            if (resRBC3000 == "false")
                                            {
                                                strres += "Right_BC3000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_BC4000 likewise.
                                    if (ColumnsCollection.Contains("Right_BC4000"))
                                    {
                                        string Right_BC4000 = dtExcelData.Tables[0].Rows[i]["Right_BC4000"].ToString().Replace("'", "''");
                                        if (Right_BC4000 != string.Empty)
                                        {
                                            string resRBC4000 = ValidateAudiometryDatas(Right_BC4000);
                                            if (resRBC4000 == "false")
                                            {
                                                strres += "Right_BC4000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_BC6000 likewise.
                                    if (ColumnsCollection.Contains("Right_BC6000"))
                                    {
                                        string Right_BC6000 = dtExcelData.Tables[0].Rows[i]["Right_BC6000"].ToString().Replace("'", "''");
                                        if (Right_BC6000 != string.Empty)
                                        {
                                            string resRBC6000 = ValidateAudiometryDatas(Right_BC6000);
                                            if (resRBC6000 == "false")
                                            {
                                                strres += "Right_BC6000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // Right_BC8000 is the last audiometry check on this path.
                                    if (ColumnsCollection.Contains("Right_BC8000"))
                                    {
                                        string Right_BC8000 = dtExcelData.Tables[0].Rows[i]["Right_BC8000"].ToString().Replace("'", "''");
                                        if (Right_BC8000 != string.Empty)
                                        {
                                            string resRBC8000 = ValidateAudiometryDatas(Right_BC8000);
                                            if (resRBC8000 == "false")
                                            {
                                                strres += "Right_BC8000 is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }

                                    // Same remark mapping as on the limit path: "Normal hearing"
                                    // becomes "Normal" and "Conductive hearing loss" becomes
                                    // "Conduction hearing loss", and the result must then be found
                                    // in RemarkDs.
                                    if (ColumnsCollection.Contains("Left_acRemark"))
                                    {
                                        string Rremark = dtExcelData.Tables[0].Rows[i]["Left_acRemark"].ToString().Replace("'", "''");
                                        if (Rremark != string.Empty)
                                        {
                                            if (Rremark.ToUpper() == "Normal hearing".ToUpper())
                                            {
                                                Rremark = "Normal";
                                            }
                                            else if (Rremark.ToUpper() == "Conductive hearing loss".ToUpper())
                                            {
                                                Rremark = "Conduction hearing loss";
                                            }
                                            DataRow[] dr2 = RemarkDs.Tables[0].Select("Title = '" + Rremark + "'");
                                            if (dr2.Length != 0)
                                            {
                                                if (Rremark.ToUpper() != dr2[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres += "Left_acRemark is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres += "Left_acRemark is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }
                                    // The Right_acRemark cell gets the same mapping and
                                    // remark-list lookup.
                                    if (ColumnsCollection.Contains("Right_acRemark"))
                                    {
                                        string Lremark = dtExcelData.Tables[0].Rows[i]["Right_acRemark"].ToString().Replace("'", "''");
                                        if (Lremark != string.Empty)
                                        {
                                            if (Lremark.ToUpper() == "Normal hearing".ToUpper())
                                            {
                                                Lremark = "Normal";
                                            }
                                            else if (Lremark.ToUpper() == "Conductive hearing loss".ToUpper())
                                            {
                                                Lremark = "Conduction hearing loss";
                                            }
                                            DataRow[] dr21 = RemarkDs.Tables[0].Select("Title = '" + Lremark + "'");
                                            if (dr21.Length != 0)
                                            {
                                                if (Lremark.ToUpper() != dr21[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres += "Right_acRemark is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres += "Right_acRemark is not proper on line " + (i + 2).ToString() + " !<br/>";
                                            }
                                        }
                                    }

                                    // Template loop for this path, split the same way by position:
                                    // index 6 and above is handled in the first branch, the first
                                    // six rows in the else branch.
                                    for (int j = 0; j < TableDs.Tables[0].Rows.Count; j++)
                                    {
                                        string ImportParameter = TableDs.Tables[0].Rows[j]["ParameterName"].ToString();
                                        int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[j]["RequiredFlag"].ToString());
                                        int Flag = int.Parse(TableDs.Tables[0].Rows[j]["Flag"].ToString());
                                        string Range = TableDs.Tables[0].Rows[j]["NRange"].ToString();
                                        int ParameterId = int.Parse(TableDs.Tables[0].Rows[j]["Id"].ToString());
                                        int ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[j]["ListValueTypeId"].ToString());
                                        int Area = int.Parse(TableDs.Tables[0].Rows[j]["Area"].ToString());
                                        bool parsed = false;

                                        // In the j >= 6 branch, this path differs from the limit
                                        // path in three ways. Range failures use the plain "is not
                                        // proper" text. History values get only the character
                                        // check. AgencyName goes through
                                        // ReplaceReverseSpecialChar1.
                                        if (j >= 6)
                                        {
                                            {
                                                // FVC: character check and float parse, as on the
                                                // limit path; the extra braces around the parse
                                                // change nothing.
                                                if (ColumnsCollection.Contains("FVC"))
                                                {
                                                    string FVC = dtExcelData.Tables[0].Rows[i]["FVC"].ToString();
                                                    FVC = FVC.Replace("'", "''");
                                                    if (FVC != string.Empty)
                                                    {
                                                        if (ImportParameter == "FVC")
                                                        {
                                                            string rs = CheckSpecialChar(FVC);
                                                            if (rs == "true")
                                                            {
                                                                strres += " " + ImportParameter + " contains special character on " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                            {
                                                                float pd;
                                                                LordeFen.Core.Common.Common.ParseFloatWithoutComma(FVC, out parsed, out pd);
                                                                if (!parsed)
                                                                {
                                                                    strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // FEV1 is checked the same way as FVC.
                                                if (ColumnsCollection.Contains("FEV1"))
                                                {
                                                    string FEV1 = dtExcelData.Tables[0].Rows[i]["FEV1"].ToString();
                                                    FEV1 = FEV1.Replace("'", "''");
                                                    if (FEV1 != string.Empty)
                                                    {
                                                        if (ImportParameter == "FEV1")
                                                        {
                                                            string rs = CheckSpecialChar(FEV1);
                                                            if (rs == "true")
                                                            {
                                                                strres += " " + ImportParameter + " contains special character on " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                            {
                                                                float pd;
                                                                LordeFen.Core.Common.Common.ParseFloatWithoutComma(FEV1, out parsed, out pd);
                                                                if (!parsed)
                                                                {
                                                                    strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                // PEFR is checked the same way as FVC.
                                                if (ColumnsCollection.Contains("PEFR"))
                                                {
                                                    string PEFR = dtExcelData.Tables[0].Rows[i]["PEFR"].ToString();
                                                    PEFR = PEFR.Replace("'", "''");
                                                    if (PEFR != string.Empty)
                                                    {
                                                        if (ImportParameter == "PEFR")
                                                        {
                                                            string rs = CheckSpecialChar(PEFR);
                                                            if (rs == "true")
                                                            {
                                                                strres += " " + ImportParameter + " contains special character on " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                            {
                                                                float pd;
                                                                LordeFen.Core.Common.Common.ParseFloatWithoutComma(PEFR, out parsed, out pd);
                                                                if (!parsed)
                                                                {
                                                                    strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // ProcessType must match a Title in ProcessDs,
                                                // compared in upper case with the stored value.
                                                if (ColumnsCollection.Contains("ProcessType"))
                                                {
                                                    string ProcessType = dtExcelData.Tables[0].Rows[i]["ProcessType"].ToString();
                                                    ProcessType = ProcessType.Replace("'", "''");
                                                    if (ProcessType != string.Empty && ImportParameter == "ProcessType")
                                                    {
                                                        DataRow[] dr1 = ProcessDs.Tables[0].Select("Title = '" + ProcessType + "'");
                                                        if (dr1.Length != 0)
                                                        {
                                                            if (ProcessType.ToUpper() != dr1[0].ItemArray[1].ToString().Trim().ToUpper())
                                                            {
                                                                if (ImportParameter == "ProcessType")
                                                                {
                                                                    strres += " ProcessType is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres += " ProcessType is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                        }

                                                    }
                                                }
                                                // TargetGroup goes through
                                                // ReplaceReverseSpecialChar1 for both the lookup and
                                                // the comparison, as on the limit path.
                                                if (ColumnsCollection.Contains("TargetGroup"))
                                                {
                                                    string TargetGroup = dtExcelData.Tables[0].Rows[i]["TargetGroup"].ToString();
                                                    TargetGroup = TargetGroup.Replace("'", "''");
                                                    if (TargetGroup != string.Empty)
                                                    {
                                                        if (ImportParameter == "TargetGroup")
                                                        {
                                                            DataRow[] dr1 = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(TargetGroup) + "'");
                                                            if (dr1.Length != 0)
                                                            {
                                                                if (ReplaceReverseSpecialChar1(TargetGroup).ToUpper() != ReplaceReverseSpecialChar1(dr1[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                                {
                                                                    if (ImportParameter == "TargetGroup")
                                                                    {
                                                                        strres += " TargetGroup is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                strres += " TargetGroup is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                }
                                                if (ColumnsCollection.Contains("AgencyName"))
                                                {
                                                    string AgencyName = dtExcelData.Tables[0].Rows[i]["AgencyName"].ToString();
                                                    AgencyName = AgencyName.Replace("'", "''");
                                                    if (AgencyName != string.Empty)
                                                    {
                                                        if (ImportParameter == "AgencyName")
                                                        {
                                                            // On this path AgencyName passes through
                                                            // ReplaceReverseSpecialChar1 before the lookup and
                                                            // on both sides of the comparison.
                                                            DataRow[] dr1 = MedicalDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(AgencyName) + "'");
                                                            if (dr1.Length != 0)
                                                            {
                                                                if (ReplaceReverseSpecialChar1(AgencyName).ToUpper() != ReplaceReverseSpecialChar1(dr1[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                                {
                                                                    if (ImportParameter == "AgencyName")
                                                                    {
                                                                        strres += " AgencyName is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                strres += " AgencyName is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                }
                                                // ColorVision is matched against ColorVisionDs; the
                                                // Area 10 list check below skips it.
                                                if (ColumnsCollection.Contains("ColorVision"))
                                                {
                                                    string ColorVision = dtExcelData.Tables[0].Rows[i]["ColorVision"].ToString();
                                                    ColorVision = ColorVision.Replace("'", "''");
                                                    if (ColorVision != string.Empty)
                                                    {
                                                        if (ImportParameter == "ColorVision")
                                                        {
                                                            DataRow[] dr1 = ColorVisionDs.Tables[0].Select("Title = '" + ColorVision + "'");
                                                            if (dr1.Length != 0)
                                                            {
                                                                if (ColorVision.ToUpper() != dr1[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                {
                                                                    if (ImportParameter == "ColorVision")
                                                                    {
                                                                        strres += " ColorVision is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                strres += " ColorVision is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                }

                                                // Generic per-parameter check on this path. The rule
                                                // is chosen by Flag and NRange exactly as on the
                                                // limit path.
                                                if (ColumnsCollection.Contains(ImportParameter))
                                                {
                                                    string currentUserImport = dtExcelData.Tables[0].Rows[i][ImportParameter].ToString();
                                                    currentUserImport = currentUserImport.Replace("'", "''");
                                                    if (Flag <= 1 && Range != string.Empty && ImportParameter != "Height" && ImportParameter != "Weight" && ImportParameter != "Pulse" && ImportParameter != "BPSys" && ImportParameter != "BPDia")
                                                    {
                                                        float f1 = 0;
                                                        float f2 = 0;
                                                        // Range parsing works as on the limit path: the
                                                        // first part may be empty, meaning 0, and a range
                                                        // without '-' throws.
                                                        f1 = string.IsNullOrEmpty(Range.Split('-')[0]) ? 0 : float.Parse(Range.Split('-')[0]);
                                                        f2 = float.Parse(Range.Split('-')[1]);
                                                        if (currentUserImport != "")
                                                        {
                                                            float pd;
                                                            LordeFen.Core.Common.Common.ParseFloatWithoutComma(currentUserImport, out parsed, out pd);
                                                            // Both format and range failures use the same "is
                                                            // not proper" text here, so "12a" and "7" against
                                                            // range "3.5-5.5" produce identical messages.
                                                            if (!parsed)
                                                            {
                                                                strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                            else if (!(float.Parse(currentUserImport) >= f1 && float.Parse(currentUserImport) <= f2))
                                                            {
                                                                strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (Flag <= 1 && Range != string.Empty)
                                                        {
                                                            if (ImportParameter == "Height" || ImportParameter == "Weight" || ImportParameter == "Pulse" || ImportParameter == "BPSys" || ImportParameter == "BPDia")
                                                            {
                                                                int i1 = 0;
                                                                int f2 = 0;
                                                                // Whole-number bounds again: a template range like
                                                                // "40-200" works, while "40.5-200" or "-200" throws
                                                                // and ends the request with the generic error.
                                                                i1 = int.Parse(Range.Split('-')[0]);
                                                                f2 = int.Parse(Range.Split('-')[1]);
                                                                if (currentUserImport != "")
                                                                {
                                                                    // Weight may be fractional and is compared as a
                                                                    // float. The other four vitals must pass
                                                                    // int.TryParse, so "72.5" is rejected even inside
                                                                    // the range.
                                                                    if (ImportParameter == "Weight")
                                                                    {
                                                                        float ival;
                                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(currentUserImport, out parsed, out ival);
                                                                        if (!parsed)
                                                                        {
                                                                            strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                        else if (!(float.Parse(currentUserImport) >= i1 && float.Parse(currentUserImport) <= f2))
                                                                        {
                                                                            strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        int i2;
                                                                        if (!int.TryParse(currentUserImport, out i2))
                                                                        {
                                                                            strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                        else if (!(float.Parse(currentUserImport) >= i1 && float.Parse(currentUserImport) <= f2))
                                                                        {
                                                                            strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // Habit columns accept only YES, Y or 1 in any case,
                                                        // with blanks allowed, as on the limit path.
                                                        if (Flag == 0 && Range == string.Empty)
                                                        {
                                                            if (ImportParameter == "Alcohol" || ImportParameter == "Smoker" || ImportParameter == "Chewer" || ImportParameter == "AlcoholSocial" || ImportParameter == "Drug")
                                                            {
                                                                if (currentUserImport != "")
                                                                {
                                                                    currentUserImport = currentUserImport.ToUpper();
                                                                    if (currentUserImport != "YES" && currentUserImport != "Y" && currentUserImport != "1")
                                                                    {
                                                                        strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // On this path history columns get only the
                                                        // special-character check. No disease lookup runs
                                                        // and no continue follows, so OtherDiseaseSelf is
                                                        // treated like the others.
                                                        if (Flag == 0 && Range == string.Empty)
                                                        {
                                                            if (ImportParameter == "DiseaseSelf" || ImportParameter == "PastHistorySelf" || ImportParameter == "PastHistoryMother" || ImportParameter == "PastHistoryFather" || ImportParameter == "PastHistoryBrother" || ImportParameter == "PastHistorySister" || ImportParameter == "OtherDiseaseSelf")
                                                            {
                                                                if (currentUserImport != "")
                                                                {
                                                                    string rs = CheckSpecialChar(currentUserImport);
                                                                    if (rs == "true")
                                                                    {
                                                                        strres += " " + ImportParameter + " contains special character on " + (i + 2).ToString() + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // Flag 1 without a range accepts any value that
                                                        // ParseFloatWithoutComma can read.
                                                        if (Flag == 1 && Range == string.Empty)
                                                        {
                                                            if (currentUserImport != "")
                                                            {
                                                                float pd;
                                                                LordeFen.Core.Common.Common.ParseFloatWithoutComma(currentUserImport, out parsed, out pd);
                                                                if (!parsed)
                                                                {
                                                                    strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else if (Flag == 2)
                                                        {
                                                            // Area 9 list values must match ListDs by Title,
                                                            // ParameterId, StaticListValueTypeId and flg 1. Here
                                                            // a mismatch is worded "is not proper" rather than
                                                            // the list-values message.
                                                            if (Area == 9)
                                                            {
                                                                if (currentUserImport != "")
                                                                {
                                                                    DataRow[] dr2 = null;
                                                                    try
                                                                    {
                                                                        dr2 = ListDs.Tables[0].Select("Title = '" + currentUserImport + "' and ParameterId = '" + ParameterId.ToString() + "' and StaticListValueTypeId = '" + ListValueTypeId.ToString() + "' and flg = 1");
                                                                        if (dr2.Length != 0)
                                                                        {
                                                                            if (currentUserImport.ToUpper() != dr2[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                            {
                                                                                strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                            }

                                                                        }
                                                                        else
                                                                        {
                                                                            strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                    }
                                                                    catch
                                                                    {
                                                                        // As on the limit path, a filter exception is
                                                                        // reported for this one cell and does not end the
                                                                        // request.
                                                                        strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                    }

                                                                }
                                                            }
                                                            else if (Area == 10)
                                                            {
                                                                // Area 10 lists are matched by Title, ParameterId
                                                                // and flg 2, leaving out ColorVision, which has its
                                                                // own list.
                                                                if (ImportParameter != "ColorVision")
                                                                {
                                                                    if (currentUserImport != "")
                                                                    {
                                                                        DataRow[] dr1 = ListDs.Tables[0].Select("Title = '" + currentUserImport + "' and ParameterId = '" + ParameterId.ToString() + "' and flg = 2");
                                                                        if (dr1.Length != 0)
                                                                        {
                                                                            if (currentUserImport.ToUpper() != dr1[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                            {
                                                                                strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            strres += " " + ImportParameter + " is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // In the else branch this path checks Round,
                                            // SubLocation, Code, Examination_Date and
                                            // Nature_Of_Work. It has no Doctor check, no
                                            // future-date check and no disease merge after the
                                            // template loop.
                                            if (ColumnsCollection.Contains("Round") && ColumnsCollection.Contains("SubLocation"))
                                            {
                                                string SubLocation = dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString();
                                                SubLocation = SubLocation.Replace("'", "''");
                                                string round = dtExcelData.Tables[0].Rows[i]["Round"].ToString();
                                                round = round.Replace("'", "''");
                                                // The location is resolved through LocationDs, which
                                                // on this path was loaded from EmpCodeStr, the list
                                                // that holds the sublocations.
                                                DataRow[] drl = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocation) + "'");
                                                if (drl.Length != 0)
                                                {
                                                    int locid = int.Parse(drl[0].ItemArray[0].ToString());
                                                    if (round == string.Empty && ImportParameter == "Round")
                                                    {
                                                        strres += " Round could not be empty, on line " + (i + 2).ToString() + " it is empty !<br/>";
                                                    }
                                                    else if (round != string.Empty && ImportParameter == "Round")
                                                    {
                                                        // Same examination-type rule: types 1, 6 and 7 match
                                                        // the round at the row's location id, and other
                                                        // types match it under LocationId 0.
                                                        if (ExaminationTypeId == 1 || ExaminationTypeId == 6 || ExaminationTypeId == 7)
                                                        {
                                                            DataRow[] drr = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(round) + "' and LocationId = " + locid.ToString());
                                                            if (drr.Length != 0)
                                                            {
                                                                if (ReplaceReverseSpecialChar1(round).ToUpper() != ReplaceReverseSpecialChar1(drr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                                {
                                                                    if (ImportParameter == "Round")
                                                                    {
                                                                        strres += " Round is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (ImportParameter == "Round")
                                                                {
                                                                    strres += " Round is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            DataRow[] drr = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(round) + "' and LocationId = " + 0.ToString());
                                                            if (drr.Length != 0)
                                                            {
                                                                if (ReplaceReverseSpecialChar1(round).ToUpper() != ReplaceReverseSpecialChar1(drr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                                {
                                                                    if (ImportParameter == "Round")
                                                                    {
                                                                        strres += " Round is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (ImportParameter == "Round")
                                                                {
                                                                    strres += " Round is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // An unknown sublocation also makes Round "not
                                                    // proper", just as on the limit path.
                                                    if (ImportParameter == "Round")
                                                    {
                                                        strres += " Round is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                    }
                                                }
                                            }

                                            // SubLocation must be non-empty and found in
                                            // LocationDs; the comparison ignores case after
                                            // ReplaceReverseSpecialChar1.
                                            if (ColumnsCollection.Contains("SubLocation"))
                                            {
                                                string SubLocation = dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString();
                                                SubLocation = SubLocation.Replace("'", "''");
                                                if (SubLocation == string.Empty && ImportParameter == "SubLocation")
                                                {
                                                    strres += " SubLocation could not be empty, on line " + (i + 2).ToString() + " it is empty !<br/>";
                                                }
                                                else if (SubLocation != string.Empty && ImportParameter == "SubLocation")
                                                {
                                                    DataRow[] dr1 = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocation) + "'");
                                                    if (dr1.Length != 0)
                                                    {
                                                        if (ReplaceReverseSpecialChar1(SubLocation).ToUpper() != ReplaceReverseSpecialChar1(dr1[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                        {
                                                            if (ImportParameter == "SubLocation")
                                                            {
                                                                strres += " SubLocation is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres += " SubLocation is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                    }
                                                }
                                            }

                                            // Code must be non-empty and found in CodeDs, which on
                                            // this path came from the list built in LocationStr.
                                            if (ColumnsCollection.Contains("Code"))
                                            {
                                                string Code = dtExcelData.Tables[0].Rows[i]["Code"].ToString();
                                                Code = Code.Replace("'", "''");
                                                if (Code == string.Empty && ImportParameter == "Code")
                                                {
                                                    strres += " Code could not be empty, on line " + (i + 2).ToString() + " it is empty !<br/>";
                                                }
                                                else if (Code != string.Empty && ImportParameter == "Code")
                                                {
                                                    DataRow[] dr1 = CodeDs.Tables[0].Select("Code = '" + Code.ToUpper() + "'");
                                                    if (dr1.Length != 0)
                                                    {
                                                        if (Code.ToUpper() != dr1[0].ItemArray[1].ToString().Trim().ToUpper())
                                                        {
                                                            if (ImportParameter == "Code")
                                                            {
                                                                strres += " Code is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres += " Code is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                    }
                                                }
                                            }

                                            // Examination_Date must be non-empty and parse as
                                            // dd/MM/yyyy after the text following the first space
                                            // is dropped. No future-date test is made on this
                                            // path.
                                            if (ColumnsCollection.Contains("Examination_Date"))
                                            {
                                                string Examination_Date = dtExcelData.Tables[0].Rows[i]["Examination_Date"].ToString();
                                                Examination_Date = Examination_Date.Replace("'", "''");
                                                if (Examination_Date == string.Empty && ImportParameter == "Examination_Date")
                                                {
                                                    strres += " Examination_Date could not be empty, on line " + (i + 2).ToString() + " it is empty !<br/>";
                                                }
                                                else
                                                {
                                                    Examination_Date = Examination_Date.Split(" ")[0];
                                                    DateTime dt;
                                                    bool isValid = DateTime.TryParseExact(Examination_Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt);
                                                    if (!isValid && ImportParameter == "Examination_Date")
                                                    {
                                                        strres += " Examination_Date is not proper, on line " + (i + 2).ToString() + " !<br/>";
                                                    }
                                                }
                                            }

                                            // Nature_Of_Work is matched on this path with the
                                            // quote-doubled text as it is, without
                                            // ReplaceReverseSpecialChar1 on either side.
                                            if (ColumnsCollection.Contains("Nature_Of_Work"))
                                            {
                                                string Nature_Of_Work = dtExcelData.Tables[0].Rows[i]["Nature_Of_Work"].ToString();
                                                Nature_Of_Work = Nature_Of_Work.Replace("'", "''");
                                                if (Nature_Of_Work != string.Empty && ImportParameter == "Nature_Of_Work")
                                                {
                                                    DataRow[] dr1 = NatureDs.Tables[0].Select("Title = '" + Nature_Of_Work + "'");
                                                    if (dr1.Length != 0)
                                                    {
                                                        if (Nature_Of_Work.ToUpper() != dr1[0].ItemArray[1].ToString().Trim().ToUpper())
                                                        {
                                                            if (ImportParameter == "Nature_Of_Work")
                                                            {
                                                                strres += " Nature_Of_Work is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres += " Nature_Of_Work is not proper on line " + (i + 2).ToString() + " !<br/>";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when the session path points to a missing file, for example
                        // because an earlier validation already deleted it. The user has to upload
                        // again.
                        strres = "File not exists, Please import file again";
                    }
                }
                // Merging happens only when no check left any text. Any message, even the ones set
                // before the row checks, keeps the sheet out of the merge.
                if (strres == "")
                {
                    // isHidden is set on the page model before the merge runs.
                    this.isHidden = true;
                    // meargeDataTable receives every lookup set together with the sheet table,
                    // which may contain merged disease values. Its string result replaces the
                    // empty message and becomes the response.
                    strres = await meargeDataTable(TableDs, ListDs, CodeDs, LocationDs, SetupDs, NatureDs, dtExcelData, MedicalDs, ProcessDs, TargetGroupDs, ColorVisionDs, RemarkDs, ExaminationTypeId);
                }
            }
            catch (Exception ex)
            {
                // Any unhandled failure, such as a template parse error, a range without '-', a
                // bad doctor id or a database error, replaces all messages with the generic text
                // and is logged.
                strres = "Something went wrong";
                Serilog.Log.Error(ex, ex.Message);
            }
            // Every path that did not return earlier ends here, answering with the accumulated
            // messages, the merge result or the generic error.
            return new JsonResult(strres);
        }
    }
}
