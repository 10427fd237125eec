/*
 * Validates an uploaded examination spreadsheet and replies with either a list of problems or,
 * when nothing is wrong, whatever meargeDataTable builds from the sheet and the reference data.
 * The handler takes the file path from session and reads the sheet into a DataSet. It applies
 * column and row limits, loads lookup tables through objExam and clConnObj, and checks every sheet
 * row against the template rows in TableDs. Each problem is appended to one string as a message
 * carrying a sheet line number, and the messages are later split, sorted by that number and
 * rejoined. The page-model members ExaminationTypeId, Examid, IsMandatoryDoctor and isHidden are
 * written along the way, and any exception becomes a fixed error text.
 */
using Autofac;
using ITfoxtec.Identity.Saml2;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.RuleValidation;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Web.Pages.Pages.Examination;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using static LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ExaminationImports
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Handles the validation POST. The body must be JSON with a maintypeid property holding an
        /// integer. The reply is always a JsonResult wrapping one string: a fixed message for a
        /// missing file or empty sheet, a list of problems, or the result of meargeDataTable when
        /// no problem was recorded. ImportExaminationMAXLimit decides which of two near-identical
        /// validation pipelines runs: a value above zero selects the first, and zero or less
        /// selects the column-tiered limits and the second. The two pipelines differ in several
        /// checks, and the comments below note where they diverge.
        /// </summary>
        public async Task<JsonResult> OnPostValidateExaminationDetails([FromBody] object _str)
        {
            // Collects every message, each ending in a break marker. An empty string at the end is
            // the only sign that the sheet passed, so any failed check must add text here. Most
            // checks append. A few failures assign instead, which drops everything gathered before
            // them: the size limits, the caught exception in the duplicate check, and a failed
            // Height write.
            string strres = "";
            try
            {
                // Without a stored path there is nothing to read. The handler replies at once with
                // a plain message, and this early return skips the sorting and formatting step at
                // the end.
                if (HttpContext.Session.GetString("ImagePath") == null || (HttpContext.Session.GetString("ImagePath") == ""))
                {
                    strres = "File not exists, Please import file again";
                    // A JsonResult built from a plain string serialises as a JSON string, so the
                    // client receives the bare message text in every reply shape.
                    return new JsonResult(strres);
                }
                // The bound object is turned back into text and parsed with Newtonsoft so its
                // properties can be read dynamically. If maintypeid is absent or does not hold an
                // integer, the dynamic access or int.Parse throws, and the outer catch replies
                // with the generic error text.
                dynamic dynObj = JObject.Parse(_str.ToString());
                // ExaminationTypeId is a page-model member, not a local. Later code passes it to
                // the completed-examination procedure and to GetSetup. It also decides how Round
                // is matched (types 1, 6 and 7 against the rest) and is handed to meargeDataTable.
                ExaminationTypeId = int.Parse(dynObj.maintypeid.Value.ToString());

                // All data sets are declared here, at method scope. Whichever validation branch
                // runs fills the same variables, and the merge call near the end can still read
                // them after the branches have closed.
                System.Data.DataSet TableDs = new System.Data.DataSet();
                System.Data.DataSet ListDs = new System.Data.DataSet();
                System.Data.DataSet CodeDs = new System.Data.DataSet();
                System.Data.DataSet LocationDs = new System.Data.DataSet();
                System.Data.DataSet SetupDs = new System.Data.DataSet();
                System.Data.DataSet NatureDs = new System.Data.DataSet();
                System.Data.DataSet dtExcelData = new System.Data.DataSet();
                System.Data.DataSet MedicalDs = new DataSet();
                System.Data.DataSet ProcessDs = new DataSet();
                System.Data.DataSet TargetGroupDs = new DataSet();
                System.Data.DataSet ColorVisionDs = new DataSet();
                System.Data.DataSet RemarkDs = new DataSet();
                System.Data.DataSet HeightVitalDs = new DataSet();
                System.Data.DataSet AudiometryResultsDs = new DataSet();
                System.Data.DataSet PulmonaryResultsDs = new DataSet();
                // Examid gets the same value as ExaminationTypeId. Both are members, so other
                // handlers on the same page-model instance can read the type chosen by this
                // request.
                Examid = ExaminationTypeId;

                #region variables
                // These locals hold one template row at a time. The required-column loop and the
                // per-row parameter loop both overwrite them for every template row, so a value
                // read for one template row never carries over to the next.
                string? Name = "";
                string? NRange = "";
                int RequiredFlag = 0;
                int Flag = 0;
                int id = 0;
                int ListValueTypeId = 0;
                #endregion
                if (HttpContext.Session.GetString("ImagePath") != null)
                {
                    string files = HttpContext.Session.GetString("ImagePath");
                    // The session value is joined to the web root with a slash.
                    string fileFullName = Env.WebRootPath + "/" + HttpContext.Session.GetString("ImagePath");

                    // When no file exists at the combined path, control goes to the else branch
                    // that sets the 'File not exists' message. That single message then passes
                    // through the sorting step like any other.
                    bool result = System.IO.File.Exists(fileFullName);

                    if (result)
                    {
                        if (fileFullName != null)
                        {
                            var dt = new DataTable();
                            // The first table of the read data set is what every later check uses.
                            // Cells are always addressed by column name, so sheet column names
                            // must equal the template's ParameterName values, such as Code, Round
                            // and SubLocation, for a check to apply.
                            dtExcelData = ExportToExcelCommon.ReadExcelDataSet(fileFullName);
                            // Trimming runs on the whole data set before the emptiness test and
                            // before any value is compared. Every later comparison against an
                            // empty string or a lookup title therefore sees whatever values this
                            // call leaves behind.
                            TrimAllStringFields(dtExcelData);
                            // A null data set, a data set without tables, or a first table without
                            // rows all end the request here with a plain message. This happens
                            // before any reference data is loaded from the database.
                            if (dtExcelData == null || dtExcelData.Tables.Count <= 0 || dtExcelData.Tables[0].Rows.Count <= 0)
                            {
                                strres = "File data not exists, Please import valid file";
                                return new JsonResult(strres);
                            }
                            // columns is used by the size limits and the tier choice below. The
                            // per-row checks later take their own reference to the same
                            // collection.
                            DataColumnCollection columns = dtExcelData.Tables[0].Columns;
                            // At 126 or more columns a message is stored, but the request
                            // continues. In the limit branch the message is either overwritten by
                            // the row-limit message or returned together with the import-file
                            // check. In the tiered branch it is either replaced by a tier message
                            // or kept, with further messages appended to it.
                            if (columns.Count >= 126)
                            {
                                strres = "You can not import more then 126 columns";
                            }
                            // This assignment replaces rather than appends. A sheet with 130
                            // columns and 600 rows therefore keeps only the row-count message at
                            // this point.
                            if (dtExcelData.Tables[0].Rows.Count >= 500)
                            {
                                strres = "You can not import more then 500 examination data";
                            }

                            // Any positive ImportExaminationMAXLimit leads to the limit-based
                            // pipeline, and zero or a negative value leads to the column-tiered
                            // limits further down. For example, a limit of 200 with 250 rows
                            // yields only the 'more than 200' message. A limit of 0 with 60
                            // columns and 45 rows hits the 40-row tier instead.
                            if (ImportExaminationMAXLimit != 0 && ImportExaminationMAXLimit > 0)
                            {
                                if (dtExcelData.Tables[0].Rows.Count > ImportExaminationMAXLimit)
                                {
                                    // The row-limit message overwrites any size message set above.
                                    // No reference data is loaded, and the message goes straight
                                    // to the formatting step at the end.
                                    strres = "You can not import more than " + ImportExaminationMAXLimit.ToString() + " examination data";
                                }
                                else
                                {
                                    // Text from ValidateImportFile is appended to any size message
                                    // already stored. A non-empty result returns immediately,
                                    // skipping the sort step and every database lookup. With 130
                                    // columns, 100 rows and a limit of 200, for example, the reply
                                    // is the 126-column message plus whatever ValidateImportFile
                                    // added.
                                    strres = strres + ValidateImportFile(dtExcelData.Tables[0]);
                                    if (!String.IsNullOrEmpty(strres))
                                    {
                                        return new JsonResult(strres);
                                    }
                                    // Three comma-terminated lists are built from the sheet and
                                    // sent to the lookup calls below. Only the codes, locations
                                    // and round/location pairs that appear in the sheet are
                                    // fetched.
                                    string EmpCodeStr = "";
                                    string SetupStr = "";
                                    string LocationStr = "";
                                    // TableDs.Tables[0] is the template: one row per parameter,
                                    // with ParameterName, NRange, RequiredFlag, Flag, Id,
                                    // ListValueTypeId and Area. Its row order matters. The per-row
                                    // loop treats the first six template rows as employee fields
                                    // and all later rows as examination parameters.
                                    TableDs = await objExam.GetExaminationImportTemplate();
                                    // ListDs supplies the allowed list values. Flag 2 parameters
                                    // are matched against it by Title, ParameterId and flg, and
                                    // area 9 parameters also by StaticListValueTypeId.
                                    ListDs = await objExam.GetExaminationParameterList();

                                    // MedicalDs is filtered by the user's organisation. It is
                                    // searched by Title when an AgencyName cell is checked.
                                    MedicalDs = await objExam.GetMedicalDataList(UserProfile.OrgId);
                                    // Process types come straight from a stored procedure that
                                    // takes no parameters. The result is cast to DataSet, and its
                                    // first table is searched by Title for the ProcessType column.
                                    ProcessDs = (DataSet)await clConnObj.getDataSetAsync("[sCommon].[pProcessTypeGet]", CommandType.StoredProcedure, new SqlParameter[0] { });
                                    // Target groups are fetched for the current organisation only,
                                    // so a TargetGroup title that exists only for another
                                    // organisation fails the lookup.
                                    TargetGroupDs = (DataSet)await clConnObj.getDataSetAsync("[sHrm].[pTargetGroupGet]", CommandType.StoredProcedure, new SqlParameter[1]
                                    { clConnObj.GetSqlParam("@rOrgId" ,SqlDbType.Int ,UserProfile.OrgId.ToString())});
                                    // Each remaining catalogue serves one column's Title lookup.
                                    // Natures are used for Nature_Of_Work, colour-vision values
                                    // for ColorVision, remarks for the two AC remark columns, and
                                    // audiometry results for the four result columns.
                                    NatureDs = await objExam.GetNatures();
                                    ColorVisionDs = (DataSet)await clConnObj.getDataSetAsync("[sExamination].[pColorVisionGet]", CommandType.StoredProcedure, new SqlParameter[0] { });
                                    RemarkDs = await objExam.GetExaminationRemarks();
                                    // HeightVitalDs is searched by ParticipantSourceId to fill a
                                    // blank Height for rows that carry pulmonary readings.
                                    HeightVitalDs = await objExam.GetVitalsAll();
                                    AudiometryResultsDs = await objExam.GetAudiometryResults();
                                    // PulmonaryResultsDs must hold two tables. Tables[0] lists
                                    // function headers and Tables[1] lists degrees, and a
                                    // PulmonaryResult cell is split into those two parts before
                                    // lookup.
                                    PulmonaryResultsDs = await objExam.GetPulmonaryResults();

                                    // tableallfilter refers to the same DataTable object as
                                    // dtExcelData.Tables[0]; assigning a reference copies no rows.
                                    DataTable tableallfilter = dtExcelData.Tables[0];

                                    // This four-column table is sent as the table-valued parameter
                                    // type [sExamination].[CompletedExaminationParameterList]. Its
                                    // column names and order must stay in line with that type.
                                    DataTable duplicateDataSet = new DataTable();
                                    duplicateDataSet.Columns.Add("Id", typeof(int));
                                    duplicateDataSet.Columns.Add("Round", typeof(string));
                                    duplicateDataSet.Columns.Add("SubLocation", typeof(string));
                                    duplicateDataSet.Columns.Add("Code", typeof(string));
                                    // Each sheet row becomes one row here with Id = index + 1, so
                                    // the third sheet row is sent as Id 3. Reading Round,
                                    // SubLocation and Code by name throws when any of those
                                    // columns is absent. Because this runs before the
                                    // required-column check, such a sheet ends in the outer catch
                                    // with the generic message rather than a 'Column must be
                                    // required' message.
                                    tableallfilter.AsEnumerable().Select((row, index) => new { Row = row, Index = index })
                                        .ToList().ForEach(item =>
                                        {
                                            DataRow dr = duplicateDataSet.NewRow();
                                            dr["Id"] = item.Index + 1;
                                            dr["Round"] = item.Row["Round"];
                                            dr["SubLocation"] = item.Row["SubLocation"];
                                            // Code is trimmed before it is sent, while Round and
                                            // SubLocation are copied as they stand.
                                            dr["Code"] = item.Row["Code"].ToString().Trim();
                                            duplicateDataSet.Rows.Add(dr);
                                        });

                                    System.Data.DataSet dscompleteExamination = new System.Data.DataSet();

                                    string stredvalid = "[sExamination].[pCompletdExaminationValidation]";
                                    // Asks the database which sheet rows already have a completed
                                    // examination for this type and organisation.
                                    // getLongDataSetAsync receives 3000 as an extra argument
                                    // before the parameters, which the other data calls here do
                                    // not pass.
                                    dscompleteExamination = await clConnObj.getLongDataSetAsync(stredvalid, CommandType.StoredProcedure, 3000
                                                                        , clConnObj.GetSqlParamDt("@rExaminationDt", duplicateDataSet, "[sExamination].[CompletedExaminationParameterList]")
                                                                        , clConnObj.GetSqlParam("@examinationId", SqlDbType.BigInt, ExaminationTypeId.ToString())
                                                                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, UserProfile.OrgId.ToString()));

                                    foreach (DataRow dr in dscompleteExamination.Tables[0].Rows)
                                    {
                                        // Convert.ToInt32 throws on a DBNull or non-numeric
                                        // ValidationResults value, which ends the request in the
                                        // outer catch.
                                        var lineno = Convert.ToInt32(dr["ValidationResults"]);
                                        strres = strres + " Examination is completed for line no " + lineno.ToString() + " !<br/>";
                                    }

                                    DataColumnCollection column = dtExcelData.Tables[0].Columns;

                                    #region Required column checking
                                    // Checks the template against the sheet's columns once, before
                                    // any row is read. NRange, Flag, Id and ListValueTypeId parsed
                                    // here are parsed again in the per-row loop. int.Parse throws
                                    // on a blank or non-numeric template value, ending in the
                                    // outer catch.
                                    for (int k = 0; k < TableDs.Tables[0].Rows.Count; k++) //for template dataset count
                                    {
                                        // ParameterName is the exact column name the sheet must
                                        // use for this parameter.
                                        string ImportParameter = TableDs.Tables[0].Rows[k]["ParameterName"].ToString();
                                        NRange = TableDs.Tables[0].Rows[k]["NRange"].ToString();
                                        RequiredFlag = int.Parse(TableDs.Tables[0].Rows[k]["RequiredFlag"].ToString());
                                        Flag = int.Parse(TableDs.Tables[0].Rows[k]["Flag"].ToString());
                                        id = int.Parse(TableDs.Tables[0].Rows[k]["Id"].ToString());
                                        ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[k]["ListValueTypeId"].ToString());
                                        if (RequiredFlag == 1)
                                        {
                                            // Each required template parameter that the sheet
                                            // lacks adds one message without a line number, for
                                            // example 'Code Column must be required !'. The
                                            // message sorts with the other messages that have no
                                            // line number.
                                            if (!column.Contains(ImportParameter))
                                            {
                                                strres = strres + ImportParameter + " Column must be required !<br/>";
                                            }
                                        }
                                        int area = int.Parse(TableDs.Tables[0].Rows[k]["Area"].ToString());
                                        // Area 9 marks a test parameter. For each such column
                                        // present in the sheet, ValidateTest is called once with
                                        // the column name and the organisation. A status of 0 adds
                                        // an 'Invalid Test' message; area 9 parameters whose
                                        // column is absent are not tested.
                                        if (area == 9)
                                        {
                                            if (column.Contains(ImportParameter))
                                            {
                                                // ValidateTest runs once per test column, not once
                                                // per sheet row, so a sheet of 400 rows with 3 test
                                                // columns makes 3 calls.
                                                int status = await objExam.ValidateTest(ImportParameter, UserProfile.OrgId);
                                                if (status == 0)
                                                {
                                                    strres = strres + " Invalid Test is " + ImportParameter + ", please import test !<br/>";
                                                }
                                            }
                                        }
                                    }
                                    #endregion
                                    if (dtExcelData.Tables[0].Rows.Count == 0)
                                    {
                                        strres = strres + "There is no data";
                                    }

                                    #region Getting Table Column Values
                                    // One pass over the rows flags duplicate Code/Round pairs and
                                    // collects the values used by the three lookups that follow.
                                    for (int jp = 0; jp < dtExcelData.Tables[0].Rows.Count; jp++)
                                    {
                                        // The duplicate test runs only when both Code and Round
                                        // columns exist. Without them the lists below are still
                                        // built from whichever columns are present.
                                        if (column.Contains("Code") && column.Contains("Round"))
                                        {
                                            try
                                            {
                                                // Both values are trimmed here, matching the trim
                                                // applied to Code when it was sent to the
                                                // completed-examination procedure.
                                                string Code = dtExcelData.Tables[0].Rows[jp]["Code"].ToString().Trim();
                                                string Round = dtExcelData.Tables[0].Rows[jp]["Round"].ToString().Trim();
                                                // DataTable.Select parses its argument as an
                                                // expression, so a single quote inside a value would
                                                // end the string literal. Doubling the quote keeps
                                                // the value literal: a code O'N becomes O''N inside
                                                // the filter.
                                                Code = Code.Replace("'", "''");
                                                Round = Round.Replace("'", "''");
                                                DataRow[] rowCollection = dtExcelData.Tables[0].Select("Code = '" + Code + "' and Round='" + Round + "'");
                                                if (rowCollection.Length > 1)
                                                {
                                                    strres = strres + " Duplicate Code exists on line " + (jp + 2) + " !<br/>";
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // An exception from Select replaces every message
                                                // collected so far with this text and is logged. The
                                                // loop continues, and later messages are appended
                                                // after it.
                                                strres = "Something went wrong";
                                                Log.Error(ex, ex.Message);
                                            }
                                        }
                                        // Collection runs for every row, including rows flagged as
                                        // duplicates, so a code that appears twice in the sheet
                                        // appears twice in the list.
                                        if (column.Contains("Code"))
                                        {
                                            // Codes are trimmed, quote-doubled and joined with a
                                            // trailing comma, so codes E1 and E2 give 'E1,E2,'.
                                            EmpCodeStr = EmpCodeStr + dtExcelData.Tables[0].Rows[jp]["Code"].ToString().Trim().Replace("'", "''") + ",";
                                        }
                                        if (column.Contains("SubLocation"))
                                        {
                                            // Sub-locations are quote-doubled but not trimmed
                                            // before being joined, unlike the codes and the setup
                                            // pairs.
                                            LocationStr = LocationStr + dtExcelData.Tables[0].Rows[jp]["SubLocation"].ToString().Replace("'", "''") + ",";
                                        }
                                        if (column.Contains("SubLocation") && column.Contains("Round"))
                                        {
                                            // Each entry pairs Round and SubLocation with '&&' and
                                            // ends with a comma. Rounds R1 and R2 at sub-location
                                            // S give 'R1&&S,R2&&S,'.
                                            SetupStr = SetupStr + dtExcelData.Tables[0].Rows[jp]["Round"].ToString().Trim().Replace("'", "''") + "&&" + dtExcelData.Tables[0].Rows[jp]["SubLocation"].ToString().Trim().Replace("'", "''") + ",";
                                        }
                                    }
                                    // CodeDs, LocationDs and SetupDs are fetched only after the
                                    // three lists are complete. All later Code, SubLocation, Round
                                    // and target-group lookups search these results alone.
                                    CodeDs = await objExam.GetEmployeeCode(UserProfile.OrgId, EmpCodeStr);

                                    // LocationDs is later searched by Title for the Round and
                                    // SubLocation checks, and its first column is read as the
                                    // location id.
                                    LocationDs = await objExam.GetLocations(UserProfile.OrgId, LocationStr);

                                    // SetupDs is fetched with the examination type. Round values
                                    // are later matched against its Title column together with a
                                    // LocationId filter.
                                    SetupDs = await objExam.GetSetup(UserProfile.OrgId, SetupStr, ExaminationTypeId);
                                    #endregion

                                    #region Screen Validation
                                    // The screen identifier is boxed and converted to int so it
                                    // can be compared with the ScreenId values in the validation
                                    // rows.
                                    object obj = LordeFen.Core.Framework.BaseFrameworkBE.BaseframeworkScreenId.Utilities.ExaminationImport;
                                    int screenId = Convert.ToInt32(obj);
                                    int orgId = UserProfile.OrgId;
                                    DataSet screenValidationDs = await IEObject.GetScreenValidationList(screenId, orgId);
                                    // When CheckDsIsNull returns true, the first table of the
                                    // screen validation result is inspected; otherwise the Doctor
                                    // field is treated as optional.
                                    if (LordeFen.Core.Common.Common.CheckDsIsNull(screenValidationDs))
                                    {
                                        DataTable screenValidationTable = screenValidationDs.Tables[0];
                                        // IsMandatoryDoctor becomes true only when some row has
                                        // non-null ScreenId, FieldName and IsMandatory, a ScreenId
                                        // equal to this screen, a trimmed FieldName of exactly
                                        // 'Doctor', and an IsMandatory that converts to true. This
                                        // branch sets the member on every request before the
                                        // Doctor checks read it.
                                        IsMandatoryDoctor = screenValidationTable.AsEnumerable().Any(row =>
                                            row["ScreenId"] != DBNull.Value && row["FieldName"] != DBNull.Value && row["IsMandatory"] != DBNull.Value
                                            && Convert.ToInt32(row["ScreenId"]) == screenId
                                            && row["FieldName"].ToString().Trim() == "Doctor"
                                            && Convert.ToBoolean(row["IsMandatory"]));
                                    }
                                    else
                                    {
                                        // With no screen validation data, a blank Doctor cell is
                                        // accepted and a missing Doctor column adds no message.
                                        IsMandatoryDoctor = false;
                                    }
                                    #endregion

                                    #region Table Manipulation
                                    // Main per-row pass. For each sheet row it runs the
                                    // fixed-column checks (By_Rule, audiometry, remarks, results,
                                    // pulmonary) and works out the target group. It then walks
                                    // every template row and finally runs the medical validation
                                    // service. Every message for the row carries i + 2 as its line
                                    // number.
                                    for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                    {
                                        // By_Rule is optional as a column and as a cell. Only rows
                                        // with a non-blank value are judged.
                                        if (column.Contains("By_Rule"))
                                        {
                                            string byrule = dtExcelData.Tables[0].Rows[i]["By_Rule"].ToString().Replace("'", "''");
                                            if (byrule != string.Empty)
                                            {
                                                byrule = byrule.ToUpper();
                                                // Only YES, Y, 1, NO, N and 0 are accepted, compared
                                                // after upper-casing. So 'yes' and 'n' pass, while
                                                // 'true' or '2' add a message.
                                                if (byrule != "YES" && byrule != "Y" && byrule != "1" && byrule != "N" && byrule != "NO" && byrule != "0")
                                                {
                                                    strres = strres + "By_Rule is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Every threshold column follows the same rule. A blank
                                        // cell is skipped; otherwise the quote-doubled text goes
                                        // to ValidateAudiometryDatas, and only the exact return
                                        // text 'false' records a message. The sheet may contain
                                        // any subset of these columns, and each one present is
                                        // checked on its own.
                                        if (column.Contains("Left_ac250"))
                                        {
                                            // The cell is quote-doubled before validation, so a
                                            // value containing an apostrophe reaches
                                            // ValidateAudiometryDatas with the apostrophe doubled.
                                            string Left_ac250 = dtExcelData.Tables[0].Rows[i]["Left_ac250"].ToString().Replace("'", "''");
                                            if (Left_ac250 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_ac250);
                                                // The comparison is with the string 'false', not a
                                                // boolean. Any other returned text, including an
                                                // empty string, counts as valid.
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_ac250 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        if (column.Contains("Left_ac500"))
                                        {
                                            string Left_ac500 = dtExcelData.Tables[0].Rows[i]["Left_ac500"].ToString().Replace("'", "''");
                                            if (Left_ac500 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_ac500);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_ac500 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_ac1000 uses the same validator. Messages name the
                                        // column, so a row failing several threshold columns gets
                                        // one message per failing column.
                                        if (column.Contains("Left_ac1000"))
                                        {
                                            string Left_ac1000 = dtExcelData.Tables[0].Rows[i]["Left_ac1000"].ToString().Replace("'", "''");
                                            if (Left_ac1000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_ac1000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_ac1000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_ac2000 is judged alone; no check compares
                                        // neighbouring columns of the same ear.
                                        if (column.Contains("Left_ac2000"))
                                        {
                                            string Left_ac2000 = dtExcelData.Tables[0].Rows[i]["Left_ac2000"].ToString().Replace("'", "''");
                                            if (Left_ac2000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_ac2000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_ac2000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        if (column.Contains("Left_ac3000"))
                                        {
                                            string Left_ac3000 = dtExcelData.Tables[0].Rows[i]["Left_ac3000"].ToString().Replace("'", "''");
                                            if (Left_ac3000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_ac3000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_ac3000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_ac4000 is checked the same way. The local name
                                        // LeftValidation is reused in each block and holds only
                                        // this column's result.
                                        if (column.Contains("Left_ac4000"))
                                        {
                                            string Left_ac4000 = dtExcelData.Tables[0].Rows[i]["Left_ac4000"].ToString().Replace("'", "''");
                                            if (Left_ac4000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_ac4000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_ac4000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_ac6000 is checked the same way, and its presence as
                                        // a column does not depend on the other frequencies being
                                        // present.
                                        if (column.Contains("Left_ac6000"))
                                        {
                                            string Left_ac6000 = dtExcelData.Tables[0].Rows[i]["Left_ac6000"].ToString().Replace("'", "''");
                                            if (Left_ac6000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_ac6000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_ac6000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_ac8000 closes the left-ear ac series, which runs
                                        // 250, 500, 1000, 2000, 3000, 4000, 6000 and 8000, eight
                                        // columns in all.
                                        if (column.Contains("Left_ac8000"))
                                        {
                                            string Left_ac8000 = dtExcelData.Tables[0].Rows[i]["Left_ac8000"].ToString().Replace("'", "''");
                                            if (Left_ac8000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_ac8000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_ac8000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // The eight Right_ac columns repeat the same check with
                                        // the same suffixes. A row with bad values in both
                                        // Left_ac250 and Right_ac250 gets two separate messages.
                                        if (column.Contains("Right_ac250"))
                                        {
                                            string Right_ac250 = dtExcelData.Tables[0].Rows[i]["Right_ac250"].ToString().Replace("'", "''");
                                            if (Right_ac250 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_ac250);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_ac250 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        if (column.Contains("Right_ac500"))
                                        {
                                            string Right_ac500 = dtExcelData.Tables[0].Rows[i]["Right_ac500"].ToString().Replace("'", "''");
                                            if (Right_ac500 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_ac500);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_ac500 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac1000 follows the shared rule. A value that only
                                        // differs by an apostrophe is passed on in doubled form.
                                        if (column.Contains("Right_ac1000"))
                                        {
                                            string Right_ac1000 = dtExcelData.Tables[0].Rows[i]["Right_ac1000"].ToString().Replace("'", "''");
                                            if (Right_ac1000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_ac1000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_ac1000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac2000 follows the shared rule; a blank cell
                                        // produces no message even when other columns of the row
                                        // are filled.
                                        if (column.Contains("Right_ac2000"))
                                        {
                                            string Right_ac2000 = dtExcelData.Tables[0].Rows[i]["Right_ac2000"].ToString().Replace("'", "''");
                                            if (Right_ac2000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_ac2000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_ac2000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac3000 follows the shared rule and is independent
                                        // of the Left_ac3000 result.
                                        if (column.Contains("Right_ac3000"))
                                        {
                                            string Right_ac3000 = dtExcelData.Tables[0].Rows[i]["Right_ac3000"].ToString().Replace("'", "''");
                                            if (Right_ac3000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_ac3000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_ac3000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac4000 follows the shared rule; RightValidation,
                                        // like LeftValidation, is a fresh local for each block.
                                        if (column.Contains("Right_ac4000"))
                                        {
                                            string Right_ac4000 = dtExcelData.Tables[0].Rows[i]["Right_ac4000"].ToString().Replace("'", "''");
                                            if (Right_ac4000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_ac4000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_ac4000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac6000 follows the shared rule; the column can be
                                        // omitted from the sheet entirely without any message.
                                        if (column.Contains("Right_ac6000"))
                                        {
                                            string Right_ac6000 = dtExcelData.Tables[0].Rows[i]["Right_ac6000"].ToString().Replace("'", "''");
                                            if (Right_ac6000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_ac6000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_ac6000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_ac8000 closes the right-ear ac series of eight
                                        // columns.
                                        if (column.Contains("Right_ac8000"))
                                        {
                                            string Right_ac8000 = dtExcelData.Tables[0].Rows[i]["Right_ac8000"].ToString().Replace("'", "''");
                                            if (Right_ac8000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_ac8000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_ac8000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // The Left_BC columns use the same validator as the ac
                                        // columns. No check compares a BC value with the ac value
                                        // at the same suffix, so each cell is judged alone.
                                        if (column.Contains("Left_BC250"))
                                        {
                                            string Left_BC250 = dtExcelData.Tables[0].Rows[i]["Left_BC250"].ToString().Replace("'", "''");
                                            if (Left_BC250 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_BC250);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_BC250 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        if (column.Contains("Left_BC500"))
                                        {
                                            string Left_BC500 = dtExcelData.Tables[0].Rows[i]["Left_BC500"].ToString().Replace("'", "''");
                                            if (Left_BC500 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_BC500);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_BC500 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC1000 follows the shared rule, with the blank cell
                                        // skipped.
                                        if (column.Contains("Left_BC1000"))
                                        {
                                            string Left_BC1000 = dtExcelData.Tables[0].Rows[i]["Left_BC1000"].ToString().Replace("'", "''");
                                            if (Left_BC1000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_BC1000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_BC1000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC2000 follows the shared rule; its message text
                                        // carries the column name exactly as written here.
                                        if (column.Contains("Left_BC2000"))
                                        {
                                            string Left_BC2000 = dtExcelData.Tables[0].Rows[i]["Left_BC2000"].ToString().Replace("'", "''");
                                            if (Left_BC2000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_BC2000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_BC2000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC3000 follows the shared rule.
                                        if (column.Contains("Left_BC3000"))
                                        {
                                            string Left_BC3000 = dtExcelData.Tables[0].Rows[i]["Left_BC3000"].ToString().Replace("'", "''");
                                            if (Left_BC3000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_BC3000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_BC3000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC4000 follows the shared rule; a 'false' return
                                        // adds a message, and any other return is accepted.
                                        if (column.Contains("Left_BC4000"))
                                        {
                                            string Left_BC4000 = dtExcelData.Tables[0].Rows[i]["Left_BC4000"].ToString().Replace("'", "''");
                                            if (Left_BC4000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_BC4000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_BC4000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC6000 follows the shared rule.
                                        if (column.Contains("Left_BC6000"))
                                        {
                                            string Left_BC6000 = dtExcelData.Tables[0].Rows[i]["Left_BC6000"].ToString().Replace("'", "''");
                                            if (Left_BC6000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_BC6000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_BC6000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Left_BC8000 closes the left BC series of eight columns.
                                        if (column.Contains("Left_BC8000"))
                                        {
                                            string Left_BC8000 = dtExcelData.Tables[0].Rows[i]["Left_BC8000"].ToString().Replace("'", "''");
                                            if (Left_BC8000 != string.Empty)
                                            {
                                                string LeftValidation = ValidateAudiometryDatas(Left_BC8000);
                                                if (LeftValidation == "false")
                                                {
                                                    strres = strres + "Left_BC8000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // The Right_BC columns repeat the BC check for the other
                                        // ear, with the same eight suffixes and the same
                                        // validator.
                                        if (column.Contains("Right_BC250"))
                                        {
                                            string Right_BC250 = dtExcelData.Tables[0].Rows[i]["Right_BC250"].ToString().Replace("'", "''");
                                            if (Right_BC250 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_BC250);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_BC250 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        if (column.Contains("Right_BC500"))
                                        {
                                            string Right_BC500 = dtExcelData.Tables[0].Rows[i]["Right_BC500"].ToString().Replace("'", "''");
                                            if (Right_BC500 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_BC500);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_BC500 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC1000 follows the shared rule.
                                        if (column.Contains("Right_BC1000"))
                                        {
                                            string Right_BC1000 = dtExcelData.Tables[0].Rows[i]["Right_BC1000"].ToString().Replace("'", "''");
                                            if (Right_BC1000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_BC1000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_BC1000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC2000 follows the shared rule; its message is
                                        // appended even if the row already failed other columns.
                                        if (column.Contains("Right_BC2000"))
                                        {
                                            string Right_BC2000 = dtExcelData.Tables[0].Rows[i]["Right_BC2000"].ToString().Replace("'", "''");
                                            if (Right_BC2000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_BC2000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_BC2000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC3000 follows the shared rule.
                                        if (column.Contains("Right_BC3000"))
                                        {
                                            string Right_BC3000 = dtExcelData.Tables[0].Rows[i]["Right_BC3000"].ToString().Replace("'", "''");
                                            if (Right_BC3000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_BC3000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_BC3000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC4000 follows the shared rule.
                                        if (column.Contains("Right_BC4000"))
                                        {
                                            string Right_BC4000 = dtExcelData.Tables[0].Rows[i]["Right_BC4000"].ToString().Replace("'", "''");
                                            if (Right_BC4000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_BC4000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_BC4000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC6000 follows the shared rule.
                                        if (column.Contains("Right_BC6000"))
                                        {
                                            string Right_BC6000 = dtExcelData.Tables[0].Rows[i]["Right_BC6000"].ToString().Replace("'", "''");
                                            if (Right_BC6000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_BC6000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_BC6000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Right_BC8000 is the last of the 32 threshold columns, 8
                                        // suffixes for each of left ac, right ac, left BC and
                                        // right BC.
                                        if (column.Contains("Right_BC8000"))
                                        {
                                            string Right_BC8000 = dtExcelData.Tables[0].Rows[i]["Right_BC8000"].ToString().Replace("'", "''");
                                            if (Right_BC8000 != string.Empty)
                                            {
                                                string RightValidation = ValidateAudiometryDatas(Right_BC8000);
                                                if (RightValidation == "false")
                                                {
                                                    strres = strres + "Right_BC8000 is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // A remark is first normalised. 'Normal hearing' becomes
                                        // 'Normal' and 'Conductive hearing loss' becomes
                                        // 'Conduction hearing loss', both matched
                                        // case-insensitively. The rewritten text is used only for
                                        // this lookup, and the sheet cell keeps its original
                                        // value.
                                        if (column.Contains("Left_acRemark"))
                                        {
                                            string Left_acRemark = dtExcelData.Tables[0].Rows[i]["Left_acRemark"].ToString().Replace("'", "''");
                                            if (Left_acRemark != string.Empty)
                                            {
                                                if (Left_acRemark.ToUpper() == "Normal hearing".ToUpper()) { Left_acRemark = "Normal"; }
                                                else if (Left_acRemark.ToUpper() == "Conductive hearing loss".ToUpper()) { Left_acRemark = "Conduction hearing loss"; }
                                                // The remark must exist as a Title in
                                                // RemarkDs.Tables[0], and the first match's second
                                                // column must equal it, ignoring case and
                                                // surrounding spaces. Either failure adds the same
                                                // message.
                                                DataRow[] rowCollection = RemarkDs.Tables[0].Select("Title = '" + Left_acRemark + "'");
                                                if (rowCollection.Length > 0)
                                                {
                                                    if (Left_acRemark.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres = strres + "Left_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                                else
                                                {
                                                    strres = strres + "Left_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // The right-ear remark goes through the same normalisation
                                        // and lookup as the left one, against the same remark
                                        // table.
                                        if (column.Contains("Right_acRemark"))
                                        {
                                            string Right_acRemark = dtExcelData.Tables[0].Rows[i]["Right_acRemark"].ToString().Replace("'", "''");
                                            if (Right_acRemark != string.Empty)
                                            {
                                                if (Right_acRemark.ToUpper() == "Normal hearing".ToUpper()) { Right_acRemark = "Normal"; }
                                                else if (Right_acRemark.ToUpper() == "Conductive hearing loss".ToUpper()) { Right_acRemark = "Conduction hearing loss"; }
                                                DataRow[] rowCollection = RemarkDs.Tables[0].Select("Title = '" + Right_acRemark + "'");
                                                if (rowCollection.Length > 0)
                                                {
                                                    if (Right_acRemark.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres = strres + "Right_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                                else
                                                {
                                                    strres = strres + "Right_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // Result columns are looked up by Title in
                                        // AudiometryResultsDs.Tables[0]. All four (LeftAc, LeftBc,
                                        // RightAc, RightBc) share that one table and the same
                                        // accept rule, with no renaming step before the lookup.
                                        if (column.Contains("LeftAcResult"))
                                        {
                                            string LeftAcResult = dtExcelData.Tables[0].Rows[i]["LeftAcResult"].ToString().Replace("'", "''");
                                            if (LeftAcResult != string.Empty)
                                            {
                                                DataRow[] rowCollection = AudiometryResultsDs.Tables[0].Select("Title = '" + LeftAcResult + "'");
                                                if (rowCollection.Length > 0)
                                                {
                                                    // The first match's second column must equal the
                                                    // cell ignoring case, so a title that only matches
                                                    // under the table's own comparison rules but differs
                                                    // in text still fails here.
                                                    if (LeftAcResult.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres = strres + "LeftAcResult is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                                else
                                                {
                                                    strres = strres + "LeftAcResult is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // LeftBcResult is judged against the same results table as
                                        // LeftAcResult.
                                        if (column.Contains("LeftBcResult"))
                                        {
                                            string LeftBcResult = dtExcelData.Tables[0].Rows[i]["LeftBcResult"].ToString().Replace("'", "''");
                                            if (LeftBcResult != string.Empty)
                                            {
                                                DataRow[] rowCollection = AudiometryResultsDs.Tables[0].Select("Title = '" + LeftBcResult + "'");
                                                if (rowCollection.Length > 0)
                                                {
                                                    if (LeftBcResult.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres = strres + "LeftBcResult is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                                else
                                                {
                                                    strres = strres + "LeftBcResult is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // RightAcResult is judged against the same results table.
                                        if (column.Contains("RightAcResult"))
                                        {
                                            string RightAcResult = dtExcelData.Tables[0].Rows[i]["RightAcResult"].ToString().Replace("'", "''");
                                            if (RightAcResult != string.Empty)
                                            {
                                                DataRow[] rowCollection = AudiometryResultsDs.Tables[0].Select("Title = '" + RightAcResult + "'");
                                                if (rowCollection.Length > 0)
                                                {
                                                    if (RightAcResult.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres = strres + "RightAcResult is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                                else
                                                {
                                                    strres = strres + "RightAcResult is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // RightBcResult is judged against the same results table,
                                        // completing the four result columns.
                                        if (column.Contains("RightBcResult"))
                                        {
                                            string RightBcResult = dtExcelData.Tables[0].Rows[i]["RightBcResult"].ToString().Replace("'", "''");
                                            if (RightBcResult != string.Empty)
                                            {
                                                DataRow[] rowCollection = AudiometryResultsDs.Tables[0].Select("Title = '" + RightBcResult + "'");
                                                if (rowCollection.Length > 0)
                                                {
                                                    if (RightBcResult.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres = strres + "RightBcResult is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                                else
                                                {
                                                    strres = strres + "RightBcResult is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        // A PulmonaryResult of exactly 'Normal' (case-sensitive)
                                        // gives an empty header and degree 'Normal'. Any other
                                        // value is cut at its first space: 'Abc Def Ghi' gives
                                        // header 'Abc' and degree 'Def Ghi'. A value without a
                                        // space, or one starting with a space, leaves both parts
                                        // empty.
                                        if (column.Contains("PulmonaryResult"))
                                        {
                                            string PulmonaryResult = dtExcelData.Tables[0].Rows[i]["PulmonaryResult"].ToString().Replace("'", "''");
                                            if (PulmonaryResult != string.Empty)
                                            {
                                                string pulmofunctionheader = "";
                                                string pulmodegree = "";
                                                // 'normal' in lower case does not take this
                                                // shortcut; it has no space, so both parts stay
                                                // empty.
                                                if (PulmonaryResult != "Normal")
                                                {
                                                    int spacename = PulmonaryResult.IndexOf(' ');

                                                    if (spacename > 0)
                                                    {
                                                        pulmofunctionheader = PulmonaryResult.Substring(0, spacename);
                                                        pulmodegree = PulmonaryResult.Substring(spacename + 1);
                                                    }
                                                }
                                                else
                                                {
                                                    pulmodegree = "Normal";
                                                }
                                                // The degree must be a Title in Tables[1], and the
                                                // header must be a Title in Tables[0] unless it is
                                                // empty. So 'Normal' passes when Tables[1] has a
                                                // 'Normal' row. A one-word value other than 'Normal'
                                                // passes only if Tables[1] has a row with an empty
                                                // Title.
                                                DataRow[] rowCollectionlungs = PulmonaryResultsDs.Tables[0].Select("Title = '" + pulmofunctionheader + "'");
                                                DataRow[] rowCollectiondegree = PulmonaryResultsDs.Tables[1].Select("Title = '" + pulmodegree + "'");
                                                if (rowCollectiondegree.Length > 0)
                                                {
                                                    if (rowCollectionlungs.Length <= 0 && pulmofunctionheader.ToUpper() != "")
                                                    {
                                                        strres = strres + "PulmonaryResult is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                                else
                                                {
                                                    strres = strres + "PulmonaryResult is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }

                                        #region Target Group Adjustment
                                        // The target group for the medical rule is the row's
                                        // TargetGroup cell when it is not blank. Otherwise it is
                                        // the fourth column of the employee's CodeDs row. On that
                                        // fallback, if CodeDs has a table, the Code cell is read,
                                        // which throws when the sheet has no Code column.
                                        string targetgroup = "";
                                        if (column.Contains("TargetGroup") && !string.IsNullOrWhiteSpace(dtExcelData.Tables[0].Rows[i]["TargetGroup"]?.ToString()))
                                        {
                                            targetgroup = dtExcelData.Tables[0].Rows[i]["TargetGroup"].ToString();
                                        }
                                        else
                                        {
                                            if (CodeDs.Tables.Count > 0)
                                            {
                                                // The code is trimmed and upper-cased before the
                                                // lookup. A code with no CodeDs row leaves
                                                // targetgroup empty, and the medical validation
                                                // service is then skipped for this row.
                                                DataRow[] rowCollection = CodeDs.Tables[0].Select("Code = '" + dtExcelData.Tables[0].Rows[i]["Code"].ToString().Trim().ToUpper() + "'");
                                                if (rowCollection.Length > 0)
                                                {
                                                    targetgroup = rowCollection[0].ItemArray[3].ToString();
                                                }
                                            }
                                        }
                                        #endregion

                                        #region Business File Exceptions
                                        // A fresh rule is built for each sheet row. It collects
                                        // the area 9 test values met in the template loop below
                                        // and is evaluated only after that loop.
                                        MedicalRequestValidation rule = new MedicalRequestValidation();
                                        rule.TargetGroup = targetgroup;
                                        rule.TestParameters = new List<TestParameterValidation>();

                                        // Walks every template row for the current sheet row, so
                                        // the work grows with sheet rows times template rows. Each
                                        // named check below is guarded by Name, so it reports at
                                        // most once per sheet row when the template holds each
                                        // name once.
                                        for (int MasterParametersCount = 0; MasterParametersCount < TableDs.Tables[0].Rows.Count; MasterParametersCount++)
                                        {
                                            // Name, flags, range and ids come from the template
                                            // row, not from the sheet. They decide which checks
                                            // below apply to the current cell.
                                            Name = TableDs.Tables[0].Rows[MasterParametersCount]["ParameterName"].ToString();
                                            RequiredFlag = int.Parse(TableDs.Tables[0].Rows[MasterParametersCount]["RequiredFlag"].ToString());
                                            Flag = int.Parse(TableDs.Tables[0].Rows[MasterParametersCount]["Flag"].ToString());
                                            NRange = TableDs.Tables[0].Rows[MasterParametersCount]["NRange"].ToString();
                                            id = int.Parse(TableDs.Tables[0].Rows[MasterParametersCount]["Id"].ToString());
                                            ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[MasterParametersCount]["ListValueTypeId"].ToString());
                                            int area = int.Parse(TableDs.Tables[0].Rows[MasterParametersCount]["Area"].ToString());
                                            bool isValid = false;
                                            float value = 0;

                                            // Template rows at positions 0 to 5 go to the employee
                                            // checks in the else part, and rows from position 6 on
                                            // go to the parameter checks. A field such as Code or
                                            // Doctor is validated as an employee field only when
                                            // its template row is among the first six.
                                            if (MasterParametersCount >= 6)
                                            {
                                                #region For Pulmonary Test FVC FEV1 PEFR Fev6
                                                // The FVC, FEV1, PEFR and FEV6 blocks run for every
                                                // template row but act only when Name equals their
                                                // column name. A non-blank value is tested with
                                                // CheckSpecialChar, where a return of 'true' adds a
                                                // message. It is then tested with
                                                // ParseFloatWithoutComma, where isValid false adds
                                                // another.
                                                if (column.Contains("FVC"))
                                                {
                                                    string srtval = dtExcelData.Tables[0].Rows[i]["FVC"].ToString();
                                                    srtval = srtval.Replace("'", "''");
                                                    if (srtval != string.Empty && Name == "FVC")
                                                    {
                                                        string chkspecil = CheckSpecialChar(srtval);
                                                        if (chkspecil == "true")
                                                        {
                                                            strres = strres + " " + Name + " contains special character on " + (i + 2) + " !<br/>";
                                                        }
                                                        // The parsed number in value is not used for a range
                                                        // here. The fixed pulmonary bounds are applied
                                                        // later, in the Code block of the employee checks.
                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(srtval, out isValid, out value);
                                                        if (!isValid)
                                                        {
                                                            strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // strres1 is a local holding the FEV1 cell, separate
                                                // from the message accumulator strres.
                                                if (column.Contains("FEV1"))
                                                {
                                                    string strres1 = dtExcelData.Tables[0].Rows[i]["FEV1"].ToString();
                                                    strres1 = strres1.Replace("'", "''");
                                                    if (strres1 != string.Empty && Name == "FEV1")
                                                    {
                                                        string chkspecil = CheckSpecialChar(strres1);
                                                        if (chkspecil == "true")
                                                        {
                                                            strres = strres + " " + Name + " contains special character on " + (i + 2) + " !<br/>";
                                                        }
                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(strres1, out isValid, out value);
                                                        if (!isValid)
                                                        {
                                                            strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // PEFR gets the same special-character and number
                                                // checks as FVC and FEV1.
                                                if (column.Contains("PEFR"))
                                                {
                                                    string PEFR = dtExcelData.Tables[0].Rows[i]["PEFR"].ToString();
                                                    PEFR = PEFR.Replace("'", "''");
                                                    if (PEFR != string.Empty && Name == "PEFR")
                                                    {
                                                        string chkspecil = CheckSpecialChar(PEFR);
                                                        if (chkspecil == "true")
                                                        {
                                                            strres = strres + " " + Name + " contains special character on " + (i + 2) + " !<br/>";
                                                        }
                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(PEFR, out isValid, out value);
                                                        if (!isValid)
                                                        {
                                                            strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // FEV6 is checked only in this branch; the tiered
                                                // branch stops at PEFR.
                                                if (column.Contains("FEV6"))
                                                {
                                                    string FEV6 = dtExcelData.Tables[0].Rows[i]["FEV6"].ToString();
                                                    FEV6 = FEV6.Replace("'", "''");
                                                    if (FEV6 != string.Empty && Name == "FEV6")
                                                    {
                                                        string chkspecil = CheckSpecialChar(FEV6);
                                                        if (chkspecil == "true")
                                                        {
                                                            strres = strres + " " + Name + " contains special character on " + (i + 2) + " !<br/>";
                                                        }
                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(FEV6, out isValid, out value);
                                                        if (!isValid)
                                                        {
                                                            strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                #endregion

                                                #region Basic Validation of excel file template

                                                // ProcessType, TargetGroup, AgencyName and
                                                // ColorVision share one pattern. A blank cell is
                                                // accepted; otherwise a Title match must exist and
                                                // its second column must equal the cell ignoring
                                                // case. ProcessType is looked up as written.
                                                if (column.Contains("ProcessType"))
                                                {
                                                    string ProcessType = dtExcelData.Tables[0].Rows[i]["ProcessType"].ToString();
                                                    ProcessType = ProcessType.Replace("'", "''");
                                                    if (ProcessType != string.Empty && Name == "ProcessType")
                                                    {
                                                        DataRow[] rowCollectiontename = ProcessDs.Tables[0].Select("Title = '" + ProcessType + "'");
                                                        if (rowCollectiontename.Length > 0)
                                                        {
                                                            if (ProcessType.ToUpper() != rowCollectiontename[0].ItemArray[1].ToString().Trim().ToUpper())
                                                            {
                                                                if (Name == "ProcessType")
                                                                {
                                                                    strres = strres + " ProcessType is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " ProcessType is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                if (column.Contains("TargetGroup"))
                                                {
                                                    string TargetGroup = dtExcelData.Tables[0].Rows[i]["TargetGroup"].ToString();
                                                    TargetGroup = TargetGroup.Replace("'", "''");
                                                    if (TargetGroup != string.Empty && Name == "TargetGroup")
                                                    {
                                                        // For TargetGroup, ReplaceReverseSpecialChar1 is
                                                        // applied to the sheet value in the filter and to
                                                        // both sides of the comparison. Whatever that call
                                                        // rewrites is ignored when the sheet value and the
                                                        // stored title are compared.
                                                        DataRow[] rowCollectiontename = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(TargetGroup) + "'");
                                                        if (rowCollectiontename.Length > 0)
                                                        {
                                                            if (ReplaceReverseSpecialChar1(TargetGroup).ToUpper() != ReplaceReverseSpecialChar1(rowCollectiontename[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                            {
                                                                if (Name == "TargetGroup")
                                                                {
                                                                    strres = strres + " TargetGroup is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " TargetGroup is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                if (column.Contains("AgencyName"))
                                                {
                                                    string AgencyName = dtExcelData.Tables[0].Rows[i]["AgencyName"].ToString().Trim();
                                                    AgencyName = AgencyName.Replace("'", "''");
                                                    if (AgencyName != string.Empty && Name == "AgencyName")
                                                    {
                                                        // AgencyName is trimmed before quote doubling. It is
                                                        // searched in MedicalDs, which was loaded for the
                                                        // current organisation only.
                                                        DataRow[] rowCollectiontename = MedicalDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(AgencyName) + "'");
                                                        if (rowCollectiontename.Length > 0)
                                                        {
                                                            // For AgencyName only the sheet value goes through
                                                            // ReplaceReverseSpecialChar1, while the stored title
                                                            // is just trimmed. The rewritten sheet value must
                                                            // therefore equal the stored text, ignoring case.
                                                            if (ReplaceReverseSpecialChar1(AgencyName).ToUpper() != rowCollectiontename[0].ItemArray[1].ToString().Trim().ToUpper())
                                                            {
                                                                if (Name == "AgencyName")
                                                                {
                                                                    strres = strres + " AgencyName is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " AgencyName is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                if (column.Contains("ColorVision"))
                                                {
                                                    string ColorVision = dtExcelData.Tables[0].Rows[i]["ColorVision"].ToString();
                                                    ColorVision = ColorVision.Replace("'", "''");
                                                    if (ColorVision != string.Empty && Name == "ColorVision")
                                                    {
                                                        // ColorVision is looked up as written in this
                                                        // branch, while the tiered branch passes it through
                                                        // ReplaceReverseSpecialChar1 first.
                                                        DataRow[] rowCollectiontename = ColorVisionDs.Tables[0].Select("Title = '" + ColorVision + "'");
                                                        if (rowCollectiontename.Length > 0)
                                                        {
                                                            if (ColorVision.ToUpper() != rowCollectiontename[0].ItemArray[1].ToString().Trim().ToUpper())
                                                            {
                                                                if (Name == "ColorVision")
                                                                {
                                                                    strres = strres + " ColorVision is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " ColorVision is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                // Generic checks for any template parameter whose
                                                // column is present. strval is quote-doubled, so
                                                // every check below tests a cell containing a quote
                                                // in its doubled form.
                                                if (column.Contains(Name))
                                                {
                                                    string strval = dtExcelData.Tables[0].Rows[i][Name].ToString();
                                                    strval = strval.Replace("'", "''");
                                                    // Every area 9 value, blank or not, is handed to the
                                                    // medical rule, so the validation service sees each
                                                    // present test column of this row.
                                                    if (area == 9)
                                                    {
                                                        // Each entry keeps the template name and the
                                                        // quote-doubled cell text.
                                                        rule.TestParameters.Add(new TestParameterValidation { Name = Name, Value = strval });
                                                    }
                                                    #region Check value is Match with Flag = "1" or "2" or "0" or 3

                                                    // Range checks for Flag 0 or 1 with a normal range,
                                                    // except the five vital signs, which are handled
                                                    // below with integer bounds.
                                                    if (Flag <= 1 && NRange != string.Empty && Name != "Height" && Name != "Weight" && Name != "Pulse" && Name != "BPSys" && Name != "BPDia")
                                                    {
                                                        float mnval = 0, mxval = 0;
                                                        // NRange is split on '-'. '10-20' gives 10 and 20,
                                                        // while '-20' gives an empty first part, treated as
                                                        // 0, and an upper bound of 20. A range without a
                                                        // dash fails at index 1, and a non-numeric part
                                                        // makes float.Parse throw; both end in the outer
                                                        // catch.
                                                        mnval = string.IsNullOrEmpty(NRange.Split('-')[0]) ? 0 : float.Parse(NRange.Split('-')[0]);
                                                        // A negative lower bound cannot be written: '-5-10'
                                                        // splits into an empty part, 5 and 10, giving the
                                                        // bounds 0 and 5.
                                                        mxval = float.Parse(NRange.Split('-')[1]);
                                                        if (strval != "")
                                                        {
                                                            // A value must first pass ParseFloatWithoutComma. If
                                                            // it does, float.Parse converts the text again for
                                                            // the comparison. With range 10-20, '15' passes,
                                                            // '25' adds the Normal Range message and 'abc' adds
                                                            // the 'not proper' message; the empty branch below
                                                            // is the accepted case.
                                                            LordeFen.Core.Common.Common.ParseFloatWithoutComma(strval, out isValid, out value);
                                                            if (!isValid)
                                                            {
                                                                strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                            else if (float.Parse(strval) >= mnval && float.Parse(strval) <= mxval)
                                                            {

                                                            }
                                                            else
                                                            {
                                                                // Bounds are inclusive: with 10-20, both 10 and 20
                                                                // pass and 20.1 fails.
                                                                strres = strres + " " + Name + " is not match with in Normal Range on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else if (Flag <= 1 && NRange != string.Empty)
                                                    {
                                                        // The vital signs take integer bounds from NRange,
                                                        // so a range like '40.5-60' makes int.Parse throw
                                                        // into the outer catch. Both parts of the range must
                                                        // be present.
                                                        if (Name == "Height" || Name == "Weight" || Name == "Pulse" || Name == "BPSys" || Name == "BPDia")
                                                        {
                                                            int mnval = 0, mxval = 0;
                                                            // A blank lower part, which the float path above
                                                            // treats as 0, makes int.Parse throw here.
                                                            mnval = int.Parse(NRange.Split('-')[0]);
                                                            mxval = int.Parse(NRange.Split('-')[1]);
                                                            if (strval != "")
                                                            {
                                                                // Weight may be fractional. It is validated with
                                                                // ParseFloatWithoutComma and compared as a float
                                                                // against the integer bounds, so 72.5 against 40-150
                                                                // passes.
                                                                if (Name == "Weight")
                                                                {
                                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(strval, out isValid, out value);
                                                                    if (!isValid)
                                                                    {
                                                                        strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                    else if (float.Parse(strval) >= mnval && float.Parse(strval) <= mxval)
                                                                    {

                                                                    }
                                                                    else
                                                                    {
                                                                        strres = strres + " " + Name + " is not match with in Normal Range on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Height, Pulse, BPSys and BPDia must parse as whole
                                                                    // numbers. '72.5' fails with 'not proper' before the
                                                                    // range is considered, and '72' against 50-100
                                                                    // passes.
                                                                    int intValue;
                                                                    if (!int.TryParse(strval, out intValue))
                                                                    {
                                                                        strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                    else if (float.Parse(strval) >= mnval && float.Parse(strval) <= mxval)
                                                                    {

                                                                    }
                                                                    else
                                                                    {
                                                                        strres = strres + " " + Name + " is not match with in Normal Range on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else if (Flag == 0 && NRange == string.Empty && (Name == "Alcohol" || Name == "Smoker" || Name == "Chewer" || Name == "AlcoholSocial" || Name == "Drug"))
                                                    {
                                                        // Habit fields accept YES, Y or 1 in any case, and a
                                                        // blank cell is allowed. Unlike By_Rule, NO, N and 0
                                                        // are not in the accepted set and produce a message.
                                                        if (strval != "")
                                                        {
                                                            strval = strval.ToUpper();
                                                            if (strval == "YES" || strval == "Y" || strval == "1")
                                                            {

                                                            }
                                                            else
                                                            {
                                                                strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else if (Flag == 0 && NRange == string.Empty)
                                                    {
                                                        // History and disease fields are checked for special
                                                        // characters. For every field except
                                                        // ExistingOtherDiseaseSelf, each named disease must
                                                        // also exist in the database for the organisation.
                                                        if (Name == "ExistingDiseaseSelf" || Name == "PastHistorySelf" || Name == "PastHistoryMother" || Name == "PastHistoryFather" || Name == "PastHistoryBrother" || Name == "PastHistorySister" || Name == "ExistingOtherDiseaseSelf")
                                                        {
                                                            if (strval != "")
                                                            {
                                                                // CheckSpecialChar reports through the text 'true',
                                                                // and any other return means the value is accepted.
                                                                string chkspecil = CheckSpecialChar(strval);
                                                                if (chkspecil == "true")
                                                                {
                                                                    strres = strres + " " + Name + " contains special character on " + (i + 2) + " !<br/>";
                                                                }
                                                                //Data Validation when type is not null 
                                                                if (Name != "ExistingOtherDiseaseSelf")
                                                                {
                                                                    // The cell is read again, trimmed and without quote
                                                                    // doubling, for the disease lookup. Only the
                                                                    // special-character check above used the doubled
                                                                    // value.
                                                                    string diseaseName = dtExcelData.Tables[0].Rows[i][Name].ToString().Trim();
                                                                    if (!string.IsNullOrEmpty(diseaseName))
                                                                    {
                                                                        // '+' takes precedence over ','. 'A+B' and 'A,B'
                                                                        // both give A and B, but 'A+B,C' gives A and 'B,C'.
                                                                        // A value with neither separator is looked up whole.
                                                                        var diseaseData = diseaseName.Contains("+")
                                                                           ? diseaseName.Split("+")
                                                                           : (diseaseName.Contains(",") ? diseaseName.Split(",") : null);

                                                                        string sql = LordeFen.Core.Common.Constants.StoredProcedures.CheckDiseaseExist;

                                                                        if (diseaseData != null && diseaseData.Length > 0)
                                                                        {
                                                                            // Each part is sent trimmed, with one
                                                                            // stored-procedure call per part, and a part with no
                                                                            // result row adds a message naming it. An empty
                                                                            // part, such as the one after a trailing '+', is
                                                                            // looked up as an empty name.
                                                                            foreach (var objDiseaseName in diseaseData)
                                                                            {
                                                                                DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure
                                                                                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                                                                                    , clConnObj.GetSqlParam("@rDiseaseSelf", SqlDbType.NVarChar, objDiseaseName.Trim() ?? ""));

                                                                                // A part is accepted when the procedure returns at
                                                                                // least one row in its first table. The content of
                                                                                // that row is not read.
                                                                                if (ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
                                                                                {
                                                                                    strres = strres + " " + Name + " - " + objDiseaseName + " is not proper on line " + (i + 2) + " !<br/>";
                                                                                }
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // The single-disease path sends the value as it
                                                                            // stands. When no row returns, it adds a message
                                                                            // that does not name the disease.
                                                                            DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure
                                                                                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                                                                                    , clConnObj.GetSqlParam("@rDiseaseSelf", SqlDbType.NVarChar, diseaseName ?? ""));

                                                                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                                                                            {
                                                                            }
                                                                            else
                                                                            {
                                                                                strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else if (Flag == 1 && NRange == string.Empty)
                                                    {
                                                        // Flag 1 without a range only requires a number
                                                        // accepted by ParseFloatWithoutComma, with no size
                                                        // limit.
                                                        if (strval != "")
                                                        {
                                                            LordeFen.Core.Common.Common.ParseFloatWithoutComma(strval, out isValid, out value);
                                                            if (!isValid)
                                                            {
                                                                strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    #endregion

                                                    #region Check value is Match with ParamaeterListValues
                                                    else if (Flag == 2 && area == 9)
                                                    {
                                                        // Flag 2 test parameters must match an allowed list
                                                        // value for this parameter id, static list type and
                                                        // flg 1. Any exception from Select, such as a filter
                                                        // the expression parser rejects, is caught and
                                                        // reported as a mismatch instead of ending the
                                                        // request.
                                                        if (strval != "")
                                                        {
                                                            DataRow[]? rowCollection = null;
                                                            try
                                                            {
                                                                // ParameterId and StaticListValueTypeId are written
                                                                // as quoted text in the filter, and DataTable
                                                                // converts them for comparison with the column
                                                                // values.
                                                                rowCollection = ListDs.Tables[0].Select("Title = '" + strval + "' and ParameterId = '" + id.ToString()
                                                                    + "' and StaticListValueTypeId = '" + ListValueTypeId.ToString() + "' and flg = 1");
                                                                if (rowCollection.Length > 0)
                                                                {
                                                                    // A row found by Select must still match the cell
                                                                    // text exactly, ignoring case, in its second column,
                                                                    // so the message is the same whether no row or a
                                                                    // differing row is found.
                                                                    if (strval.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                    {
                                                                        strres = strres + " " + Name + " is not match with List Values on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    strres = strres + " " + Name + " is not match with List Values on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                            catch
                                                            {
                                                                strres = strres + " " + Name + " is not match with List Values on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else if (Flag == 2 && area == 10)
                                                    {
                                                        // Area 10 list parameters use flg 2 and no static
                                                        // list type. ColorVision is skipped here because the
                                                        // dedicated ColorVision check above already judges
                                                        // it.
                                                        if (Name != "ColorVision" && strval != "")
                                                        {
                                                            DataRow[] rowCollection = ListDs.Tables[0].Select("Title = '" + strval + "' and ParameterId = '" + id.ToString() + "' and flg = 2");
                                                            if (rowCollection.Length > 0)
                                                            {
                                                                if (strval.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                {
                                                                    strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    #endregion
                                                }

                                                #endregion
                                            }
                                            else
                                            {
                                                #region Empolyee Basic Validation
                                                // Employee checks for the first six template rows.
                                                // Round is validated against the setups of the row's
                                                // sub-location, so SubLocation is looked up first
                                                // even when the current template row is Round.
                                                if (column.Contains("Round") && column.Contains("SubLocation"))
                                                {
                                                    string? SubLocationstr = dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString();
                                                    SubLocationstr = SubLocationstr.Replace("'", "''");
                                                    string? Roundval = dtExcelData.Tables[0].Rows[i]["Round"].ToString();
                                                    Roundval = Roundval.Replace("'", "''");
                                                    // When the sub-location is unknown, Round is
                                                    // reported as not proper regardless of its value,
                                                    // blank included.
                                                    DataRow[] rowCollection1 = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocationstr) + "'");
                                                    if (rowCollection1.Length > 0)
                                                    {
                                                        // The first column of the location row is its id and
                                                        // must parse as an integer. It narrows the setup
                                                        // lookup for examination types 1, 6 and 7.
                                                        int locationID = int.Parse(rowCollection1[0].ItemArray[0].ToString());
                                                        // For a found sub-location, a blank Round adds the
                                                        // 'could not be empty' message instead of a lookup.
                                                        if (Roundval == string.Empty && Name == "Round")
                                                        {
                                                            strres = strres + " Round could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                        }
                                                        else if (Roundval != string.Empty && Name == "Round")
                                                        {
                                                            // Types 1, 6 and 7 look for a setup with this title
                                                            // at the row's location. Every other type looks for
                                                            // one with LocationId 0, so for those types
                                                            // SubLocation only has to be found.
                                                            if (ExaminationTypeId == 1 || ExaminationTypeId == 6 || ExaminationTypeId == 7)
                                                            {
                                                                // The location id is placed in the filter unquoted
                                                                // as a number, while the round title is quoted and
                                                                // passed through ReplaceReverseSpecialChar1.
                                                                DataRow[] rowCollection = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Roundval) + "' and LocationId = "
                                                                   + locationID.ToString());
                                                                if (rowCollection.Length > 0)
                                                                {
                                                                    // Both the sheet round and the stored title pass
                                                                    // through ReplaceReverseSpecialChar1 and are
                                                                    // upper-cased before comparing.
                                                                    if (ReplaceReverseSpecialChar1(Roundval).ToUpper() != ReplaceReverseSpecialChar1(rowCollection[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                                    {
                                                                        if (Name == "Round")
                                                                        {
                                                                            strres = strres + " Round is not proper on line " + (i + 2) + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (Name == "Round")
                                                                    {
                                                                        strres = strres + " Round is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // LocationId 0 is written into the filter for every
                                                                // type other than 1, 6 and 7.
                                                                DataRow[] rowCollection = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Roundval) + "' and LocationId = "
                                                                   + 0.ToString());
                                                                if (rowCollection.Length > 0)
                                                                {
                                                                    if (ReplaceReverseSpecialChar1(Roundval).ToUpper() != ReplaceReverseSpecialChar1(rowCollection[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                                    {
                                                                        if (Name == "Round")
                                                                        {
                                                                            strres = strres + " Round is not proper on line " + (i + 2) + " !<br/>";
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (Name == "Round")
                                                                    {
                                                                        strres = strres + " Round is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // An unknown sub-location makes Round fail too, so a
                                                        // row with a bad SubLocation gets both a SubLocation
                                                        // message and a Round message.
                                                        if (Name == "Round")
                                                        {
                                                            strres = strres + " Round is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // SubLocation is required. A blank cell adds the
                                                // 'could not be empty' message; otherwise the value
                                                // must be a Title in LocationDs, compared after
                                                // ReplaceReverseSpecialChar1 on both sides.
                                                if (column.Contains("SubLocation"))
                                                {
                                                    string? SubLocationval = dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString();
                                                    SubLocationval = SubLocationval.Replace("'", "''");
                                                    if (SubLocationval == string.Empty && Name == "SubLocation")
                                                    {
                                                        strres = strres + " SubLocation could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                    }
                                                    else if (SubLocationval != string.Empty && Name == "SubLocation")
                                                    {
                                                        DataRow[] rowCollection = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocationval) + "'");
                                                        if (rowCollection.Length > 0)
                                                        {
                                                            if (ReplaceReverseSpecialChar1(SubLocationval).ToUpper() != ReplaceReverseSpecialChar1(rowCollection[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                            {
                                                                if (Name == "SubLocation")
                                                                {
                                                                    strres = strres + " SubLocation is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " SubLocation is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // Code is required and must exist in CodeDs. The
                                                // first match then serves three more rules: its
                                                // second column must equal the code ignoring case, a
                                                // third column reading TRUE marks the employee
                                                // inactive, and a matching code starts the pulmonary
                                                // checks.
                                                if (column.Contains("Code"))
                                                {
                                                    // Code is trimmed before quote doubling, the same
                                                    // order used when building the code list for
                                                    // GetEmployeeCode.
                                                    string? Code = dtExcelData.Tables[0].Rows[i]["Code"].ToString().Trim();
                                                    Code = Code.Replace("'", "''");
                                                    if (Code == string.Empty && Name == "Code")
                                                    {
                                                        strres = strres + " Code could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                    }
                                                    else if (Code != string.Empty && Name == "Code")
                                                    {
                                                        // The code is upper-cased in the filter, so the
                                                        // match depends on how the CodeDs table compares
                                                        // case.
                                                        DataRow[] rowCollection = CodeDs.Tables[0].Select("Code = '" + Code.ToString().Trim().ToUpper() + "'");
                                                        if (rowCollection.Length > 0)
                                                        {
                                                            if (Code.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                            {
                                                                if (Name == "Code")
                                                                {
                                                                    strres = strres + " Code is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                            // The inactive test is independent of the code
                                                            // comparison above, so a row can get both messages.
                                                            if (rowCollection[0].ItemArray[2].ToString().Trim().ToUpper() == "TRUE")
                                                            {
                                                                strres = strres + " Employee is inactive on line " + (i + 2) + " !<br/>";
                                                            }
                                                            // Pulmonary checks start only when the code matches
                                                            // and at least one of FVC, FEV1 or PEFR is a column.
                                                            // Having only some of the three columns gives a
                                                            // message with no line number, once per sheet row.
                                                            if (Code.ToUpper() == rowCollection[0].ItemArray[1].ToString().Trim().ToUpper() && Name == "Code"
                                                                && (column.Contains("FVC") || column.Contains("FEV1") || column.Contains("PEFR")))
                                                            {
                                                                if (column.Contains("FVC") && column.Contains("FEV1") && column.Contains("PEFR"))
                                                                {
                                                                    // A reading in any one of the three columns is
                                                                    // enough to require a Height.
                                                                    if (dtExcelData.Tables[0].Rows[i]["FVC"].ToString() != string.Empty
                                                                        || dtExcelData.Tables[0].Rows[i]["FEV1"].ToString() != string.Empty
                                                                        || dtExcelData.Tables[0].Rows[i]["PEFR"].ToString() != string.Empty)
                                                                    {
                                                                        // A Height from the sheet is kept. A blank or
                                                                        // missing Height is filled from the stored vitals of
                                                                        // the participant whose id is the first column of
                                                                        // the employee's CodeDs row.
                                                                        if (!column.Contains("Height") || dtExcelData.Tables[0].Rows[i]["Height"].ToString() == string.Empty)
                                                                        {
                                                                            string valhg = "";
                                                                            int valht = 0;
                                                                            // The stored height comes from the first column of
                                                                            // the first matching vitals row and is converted to
                                                                            // int. Only a value above 0 is used, so a stored 0
                                                                            // counts as no height.
                                                                            if (HeightVitalDs.Tables[0].Select("ParticipantSourceId = '" + rowCollection[0].ItemArray[0].ToString() + "'").Length > 0)
                                                                            {
                                                                                valht = Convert.ToInt32(HeightVitalDs.Tables[0].Select("ParticipantSourceId = '"
                                                                                    + rowCollection[0].ItemArray[0].ToString() + "'")[0].ItemArray[0]);
                                                                            }
                                                                            if (valht > 0)
                                                                            {
                                                                                valhg = valht.ToString();
                                                                            }
                                                                            if (!string.IsNullOrEmpty(valhg))
                                                                            {
                                                                                try
                                                                                {
                                                                                    // The fill writes into dtExcelData itself, so
                                                                                    // meargeDataTable receives the filled Height. A
                                                                                    // Height range check for this row also sees it when
                                                                                    // the Height template row comes after Code. If the
                                                                                    // sheet has no Height column, the write throws.
                                                                                    dtExcelData.Tables[0].Rows[i]["Height"] = valhg;
                                                                                }
                                                                                catch (Exception)
                                                                                {
                                                                                    // This assignment replaces every message gathered so
                                                                                    // far with one text, so earlier problems in the
                                                                                    // sheet are no longer reported.
                                                                                    strres = "Height field is mandatory. !<br/>";
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                // Without a stored height, the row needs Height from
                                                                                // the sheet. A missing column adds a message without
                                                                                // a line number, and a blank cell adds one with it.
                                                                                if (!column.Contains("Height"))
                                                                                {
                                                                                    strres = strres + " Height Column must be required, if you are doing pulmonary examination !<br/>";
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (dtExcelData.Tables[0].Rows[i]["Height"].ToString() == string.Empty)
                                                                                    {
                                                                                        strres = strres + " Height is blank on line " + (i + 2) + " !<br/>";
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                        string FvC = dtExcelData.Tables[0].Rows[i]["FVC"].ToString().Trim();
                                                                        // Range checks through IsValidNumber with fixed
                                                                        // bounds: FVC 0.5 to 8.0, FEV1 0.5 to 7.0 and PEFR
                                                                        // 1.3 to 13.3. They run in addition to the parse
                                                                        // checks in the parameter part of the loop, and
                                                                        // their messages use a different wording.
                                                                        if (!string.IsNullOrEmpty(FvC) && !IsValidNumber(FvC, 0.5, 8.0))
                                                                        {
                                                                            strres += $" InvalidData - FVC - line {i + 2} <br/>";
                                                                        }
                                                                        string FeV1 = dtExcelData.Tables[0].Rows[i]["FEV1"].ToString().Trim();
                                                                        if (!string.IsNullOrEmpty(FeV1) && !IsValidNumber(FeV1, 0.5, 7.0))
                                                                        {
                                                                            strres += $" InvalidData - FEV1 - line {i + 2} <br/>";
                                                                        }
                                                                        string PSF = dtExcelData.Tables[0].Rows[i]["PEFR"].ToString().Trim();
                                                                        if (!string.IsNullOrEmpty(PSF) && !IsValidNumber(PSF, 1.3, 13.3))
                                                                        {
                                                                            strres += $" InvalidData - PEFR - line {i + 2} <br/>";
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Some but not all of FVC, FEV1 and PEFR present as
                                                                    // columns gives this message for every sheet row
                                                                    // whose code matches.
                                                                    strres = strres + " FVC,FEV1,PEFR Column must be required, if you are doing pulmonary examination !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A non-blank code with no CodeDs row gets this
                                                            // message. The target group then also stays empty
                                                            // unless the TargetGroup column gives one.
                                                            strres = strres + " Code is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }

                                                // Examination_Date is required. A cell holding a
                                                // time after a space keeps only the part before the
                                                // first space, and that part must parse exactly as
                                                // dd/MM/yyyy in the invariant culture.
                                                if (column.Contains("Examination_Date"))
                                                {
                                                    string? Examination_Date = dtExcelData.Tables[0].Rows[i]["Examination_Date"].ToString();
                                                    Examination_Date = Examination_Date.Replace("'", "''");
                                                    if (Examination_Date == string.Empty && Name == "Examination_Date")
                                                    {
                                                        strres = strres + " Examination_Date could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                    }
                                                    else
                                                    {
                                                        Examination_Date = Examination_Date.Split(" ")[0];
                                                        // Parsing is exact, so a value using dashes instead
                                                        // of slashes fails, and day and month are always
                                                        // read in that order.
                                                        isValid = DateTime.TryParseExact(Examination_Date, "dd/MM/yyyy",
                                                                            CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime newDate);
                                                        if (!isValid && Name == "Examination_Date")
                                                        {
                                                            strres = strres + " Examination_Date is not proper, on line " + (i + 2) + " !<br/>";
                                                        }
                                                        else if (isValid && newDate > DateTime.Now && Name == "Examination_Date")
                                                        {
                                                            // This branch also rejects dates later than
                                                            // DateTime.Now. A date on the current day parses to
                                                            // midnight and passes, and the tiered branch has no
                                                            // future-date check.
                                                            strres = strres + " Examination_Date should not be future date, on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                // Nature_Of_Work is optional. A non-blank value must
                                                // be a Title in NatureDs, compared with
                                                // ReplaceReverseSpecialChar1 on both sides.
                                                if (column.Contains("Nature_Of_Work"))
                                                {
                                                    string? Nature_Of_Work = dtExcelData.Tables[0].Rows[i]["Nature_Of_Work"].ToString();
                                                    Nature_Of_Work = Nature_Of_Work.Replace("'", "''");
                                                    if (Nature_Of_Work != string.Empty && Name == "Nature_Of_Work")
                                                    {
                                                        DataRow[] rowCollection = NatureDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Nature_Of_Work) + "'");
                                                        if (rowCollection.Length > 0)
                                                        {
                                                            if (ReplaceReverseSpecialChar1(Nature_Of_Work).ToUpper() != ReplaceReverseSpecialChar1(rowCollection[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                            {
                                                                if (Name == "Nature_Of_Work")
                                                                {
                                                                    strres = strres + " Nature_Of_Work is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " Nature_Of_Work is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                // Doctor is checked only in this branch. The cell is
                                                // trimmed and lower-cased before use, and a blank
                                                // cell is an error only when IsMandatoryDoctor is
                                                // true.
                                                if (column.Contains("Doctor"))
                                                {
                                                    string Doctor = dtExcelData.Tables[0].Rows[i]["Doctor"].ToString().Trim().ToLower();
                                                    if (Doctor == string.Empty && Name == "Doctor" && IsMandatoryDoctor)
                                                    {
                                                        strres = strres + " Doctor could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                    }
                                                    else if (Doctor != string.Empty && Name == "Doctor")
                                                    {
                                                        string doctorName = string.Empty;
                                                        long DoctorId = 0;
                                                        DataSet doctorDs = new DataSet();
                                                        if (!string.IsNullOrEmpty(Doctor))
                                                        {
                                                            string sql = LordeFen.Core.Common.Constants.StoredProcedures.CheckDoctorExist;
                                                            // The doctor is looked up by name for the
                                                            // organisation. The first result row must give a
                                                            // non-empty name in column 0 and a positive id in
                                                            // column 1.
                                                            doctorDs = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure
                                                                , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString())
                                                                , clConnObj.GetSqlParam("@DoctorName", SqlDbType.NVarChar, Doctor ?? ""));
                                                        }
                                                        if (doctorDs != null && doctorDs.Tables.Count > 0 && doctorDs.Tables[0].Rows.Count > 0)
                                                        {
                                                            doctorName = doctorDs.Tables[0].Rows[0][0].ToString();
                                                            // A non-numeric id makes Convert.ToInt64 throw,
                                                            // ending the request in the outer catch.
                                                            DoctorId = Convert.ToInt64(doctorDs.Tables[0].Rows[0][1].ToString());
                                                        }
                                                        if (string.IsNullOrEmpty(doctorName) || DoctorId <= 0 || doctorName.Length <= 0)
                                                        {
                                                            strres = strres + " Doctor is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                else if (!column.Contains("Doctor") && Name == "Doctor" && IsMandatoryDoctor)
                                                {
                                                    // When the screen makes Doctor mandatory and the
                                                    // sheet has no Doctor column, this message is added
                                                    // once for every sheet row, without a line number.
                                                    strres = strres + "Doctor Column must be required & Mandatory !<br/>";
                                                }
                                                #endregion
                                            }
                                        }
                                        #endregion

                                        #region Upload Audiometry
                                        // The medical rule runs only for rows with a target group,
                                        // and its messages are appended with this row's line
                                        // number. Rows without a target group are not sent to the
                                        // service.
                                        if (targetgroup != "")
                                        {
                                            // ValidateAsync receives the fixed key
                                            // 'ImportExamination' and the rule with its collected
                                            // test values, and returns message strings.
                                            var validateMsg = await _medicalValidationService.ValidateAsync("ImportExamination", rule);

                                            foreach (string str in validateMsg)
                                            {
                                                strres = strres + " " + str + " on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                        #endregion
                                    }
                                    #endregion
                                }
                            }
                            else if (columns.Count > 100 && columns.Count <= 127 && dtExcelData.Tables[0].Rows.Count > 20)
                            {
                                // Tiered limits apply when the limit is 0 or less: the more
                                // columns, the fewer rows allowed. From 101 to 127 columns at most
                                // 20 rows pass, so 110 columns with 21 rows stop here. A tier
                                // message replaces any size message set earlier.
                                strres = "You can not import more then 20 examination data";
                            }
                            else if (columns.Count > 75 && columns.Count <= 100 && dtExcelData.Tables[0].Rows.Count > 30)
                            {
                                // From 76 to 100 columns at most 30 rows pass; 80 columns with 31
                                // rows stop here.
                                strres = "You can not import more then 30 examination data";
                            }
                            else if (columns.Count > 50 && columns.Count <= 75 && dtExcelData.Tables[0].Rows.Count > 40)
                            {
                                // From 51 to 75 columns at most 40 rows pass; 60 columns with 45
                                // rows stop here.
                                strres = "You can not import more then 40 examination data";
                            }
                            else if (columns.Count > 25 && columns.Count <= 50 && dtExcelData.Tables[0].Rows.Count > 50)
                            {
                                // From 26 to 50 columns at most 50 rows pass; 30 columns with
                                // exactly 50 rows go on to validation.
                                strres = "You can not import more then 50 examination data";
                            }
                            else if (dtExcelData.Tables[0].Rows.Count > 499 && columns.Count <= 25)
                            {
                                // Up to 25 columns allow up to 499 rows. A sheet with more than
                                // 127 columns matches no tier and goes on to full validation,
                                // still carrying the 126-column message set earlier.
                                strres = "You can not import more then 499 examination data";
                            }
                            else
                            {
                                // Here the import-file check is the ExportToExcelCommon version,
                                // and its result is only appended. With no early return, its
                                // messages merge with all later ones and reach the sorting step.
                                strres = strres + ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                                string LocationStr = "";
                                string SetupStr = "";
                                string EmpCodeStr = "";
                                // The same reference data as in the other branch is loaded again
                                // here, in the same order.
                                TableDs = await objExam.GetExaminationImportTemplate();
                                ListDs = await objExam.GetExaminationParameterList();

                                MedicalDs = await objExam.GetMedicalDataList(UserProfile.OrgId);
                                ProcessDs = (DataSet)await clConnObj.getDataSetAsync("[sCommon].[pProcessTypeGet]", CommandType.StoredProcedure, new SqlParameter[0] { });
                                TargetGroupDs = (DataSet)await clConnObj.getDataSetAsync("[sHrm].[pTargetGroupGet]", CommandType.StoredProcedure, new SqlParameter[1]
                                { clConnObj.GetSqlParam("@rOrgId" ,SqlDbType.Int ,UserProfile.OrgId.ToString())});
                                NatureDs = await objExam.GetNatures();
                                ColorVisionDs = (DataSet)await clConnObj.getDataSetAsync("[sExamination].[pColorVisionGet]", CommandType.StoredProcedure, new SqlParameter[0] { });
                                RemarkDs = await objExam.GetExaminationRemarks();
                                HeightVitalDs = await objExam.GetVitalsAll();
                                AudiometryResultsDs = await objExam.GetAudiometryResults();
                                PulmonaryResultsDs = await objExam.GetPulmonaryResults();

                                DataTable tableallfilter = dtExcelData.Tables[0];

                                // Built exactly as in the other branch, with the same Id
                                // numbering. Round, SubLocation and Code columns are again needed
                                // before anything else is checked.
                                DataTable duplicateDataSet = new DataTable();
                                duplicateDataSet.Columns.Add("Id", typeof(int));
                                duplicateDataSet.Columns.Add("Round", typeof(string));
                                duplicateDataSet.Columns.Add("SubLocation", typeof(string));
                                duplicateDataSet.Columns.Add("Code", typeof(string));
                                tableallfilter.AsEnumerable().Select((row, index) => new { Row = row, Index = index })
                                    .ToList().ForEach(item =>
                                    {
                                        DataRow dr = duplicateDataSet.NewRow();
                                        dr["Id"] = item.Index + 1;
                                        dr["Round"] = item.Row["Round"];
                                        dr["SubLocation"] = item.Row["SubLocation"];
                                        dr["Code"] = item.Row["Code"].ToString().Trim();
                                        duplicateDataSet.Rows.Add(dr);
                                    });

                                System.Data.DataSet dscompleteExamination = new System.Data.DataSet();

                                string stredvalid = "[sExamination].[pCompletdExaminationValidation]";
                                dscompleteExamination = await clConnObj.getLongDataSetAsync(stredvalid, CommandType.StoredProcedure, 3000
                                                                    , clConnObj.GetSqlParamDt("@rExaminationDt", duplicateDataSet, "[sExamination].[CompletedExaminationParameterList]")
                                                                    , clConnObj.GetSqlParam("@examinationId", SqlDbType.BigInt, ExaminationTypeId.ToString())
                                                                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, UserProfile.OrgId.ToString()));

                                // Completed examinations are reported here just as in the other
                                // branch, using the number the procedure returns.
                                foreach (DataRow dr in dscompleteExamination.Tables[0].Rows)
                                {
                                    var lineno = Convert.ToInt32(dr["ValidationResults"]);
                                    strres = strres + " Examination is completed for line no " + lineno.ToString() + " !<br/>";
                                }

                                DataColumnCollection column = dtExcelData.Tables[0].Columns;

                                #region Required column checking
                                // The required-column and area 9 test checks are the same as in
                                // the other branch.
                                for (int k = 0; k < TableDs.Tables[0].Rows.Count; k++) //for template dataset count
                                {
                                    string ImportParameter = TableDs.Tables[0].Rows[k]["ParameterName"].ToString();
                                    NRange = TableDs.Tables[0].Rows[k]["NRange"].ToString();
                                    RequiredFlag = int.Parse(TableDs.Tables[0].Rows[k]["RequiredFlag"].ToString());
                                    Flag = int.Parse(TableDs.Tables[0].Rows[k]["Flag"].ToString());
                                    id = int.Parse(TableDs.Tables[0].Rows[k]["Id"].ToString());
                                    ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[k]["ListValueTypeId"].ToString());
                                    if (RequiredFlag == 1)
                                    {
                                        if (!column.Contains(ImportParameter))
                                        {
                                            strres = strres + ImportParameter + " Column must be required !<br/>";
                                        }
                                    }
                                    int area = int.Parse(TableDs.Tables[0].Rows[k]["Area"].ToString());
                                    if (area == 9)
                                    {
                                        if (column.Contains(ImportParameter))
                                        {
                                            int status = await objExam.ValidateTest(ImportParameter, UserProfile.OrgId);
                                            if (status == 0)
                                            {
                                                strres = strres + " Invalid Test is " + ImportParameter + ", please import test !<br/>";
                                            }
                                        }
                                    }
                                }
                                #endregion
                                if (dtExcelData.Tables[0].Rows.Count == 0)
                                {
                                    strres = strres + "There is no data";
                                }
                                #region Getting Table Column Values
                                for (int jp = 0; jp < dtExcelData.Tables[0].Rows.Count; jp++)
                                {
                                    // This duplicate test does not trim Round, and it passes Round
                                    // through ReplaceReverseSpecialChar1 in the filter. There is
                                    // no try/catch, so an exception from Select here ends in the
                                    // outer catch.
                                    if (column.Contains("Code") && column.Contains("Round"))
                                    {
                                        string Code = dtExcelData.Tables[0].Rows[jp]["Code"].ToString().Trim();
                                        string Round = dtExcelData.Tables[0].Rows[jp]["Round"].ToString();
                                        Code = Code.Replace("'", "''");
                                        Round = Round.Replace("'", "''");
                                        DataRow[] rowCollection = dtExcelData.Tables[0].Select("Code = '" + Code + "' and Round='" + ReplaceReverseSpecialChar1(Round) + "'");
                                        if (rowCollection.Length > 1)
                                        {
                                            strres = strres + " Duplicate Code exists on line " + (jp + 2) + " !<br/>";
                                        }
                                    }
                                    // The names are swapped relative to the content here:
                                    // LocationStr collects codes and EmpCodeStr collects
                                    // sub-locations. The calls below pass LocationStr to
                                    // GetEmployeeCode and EmpCodeStr to GetLocations, so each
                                    // lookup receives the same kind of list as in the other
                                    // branch.
                                    if (column.Contains("Code"))
                                    {
                                        LocationStr = LocationStr + dtExcelData.Tables[0].Rows[jp]["Code"].ToString().Trim().Replace("'", "''") + ",";
                                    }
                                    if (column.Contains("SubLocation"))
                                    {
                                        EmpCodeStr = EmpCodeStr + dtExcelData.Tables[0].Rows[jp]["SubLocation"].ToString().Replace("'", "''") + ",";
                                    }
                                    if (column.Contains("SubLocation") && column.Contains("Round"))
                                    {
                                        // Setup pairs are built as Round&&SubLocation with a
                                        // trailing comma, as in the other branch.
                                        SetupStr = SetupStr + dtExcelData.Tables[0].Rows[jp]["Round"].ToString().Trim().Replace("'", "''") + "&&" + dtExcelData.Tables[0].Rows[jp]["SubLocation"].ToString().Trim().Replace("'", "''") + ",";
                                    }
                                }
                                // GetEmployeeCode gets the code list and GetLocations gets the
                                // sub-location list, despite the variable names.
                                CodeDs = await objExam.GetEmployeeCode(UserProfile.OrgId, LocationStr);
                                LocationDs = await objExam.GetLocations(UserProfile.OrgId, EmpCodeStr);
                                SetupDs = await objExam.GetSetup(UserProfile.OrgId, SetupStr, ExaminationTypeId);

                                #endregion

                                #region Table Manipulation
                                // Per-row pass for the tiered branch. There is no screen
                                // validation step, so Doctor is never checked here. Several checks
                                // below differ in wording or detail from the other branch.
                                for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                {
                                    if (column.Contains("By_Rule"))
                                    {
                                        string byrule = dtExcelData.Tables[0].Rows[i]["By_Rule"].ToString().Replace("'", "''");
                                        if (byrule != string.Empty)
                                        {
                                            byrule = byrule.ToUpper();
                                            if (byrule != "YES" && byrule != "Y" && byrule != "1" && byrule != "N" && byrule != "NO" && byrule != "0")
                                            {
                                                strres = strres + "By_Rule is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    // The threshold columns follow the same rule as in the other
                                    // branch: a blank cell is skipped, and only a 'false' return
                                    // from ValidateAudiometryDatas records a message.
                                    if (column.Contains("Left_ac250"))
                                    {
                                        string Left_ac250 = dtExcelData.Tables[0].Rows[i]["Left_ac250"].ToString().Replace("'", "''");
                                        if (Left_ac250 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_ac250);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_ac250 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_ac500"))
                                    {
                                        string Left_ac500 = dtExcelData.Tables[0].Rows[i]["Left_ac500"].ToString().Replace("'", "''");
                                        if (Left_ac500 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_ac500);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_ac500 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_ac1000"))
                                    {
                                        string Left_ac1000 = dtExcelData.Tables[0].Rows[i]["Left_ac1000"].ToString().Replace("'", "''");
                                        if (Left_ac1000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_ac1000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_ac1000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_ac2000"))
                                    {
                                        string Left_ac2000 = dtExcelData.Tables[0].Rows[i]["Left_ac2000"].ToString().Replace("'", "''");
                                        if (Left_ac2000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_ac2000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_ac2000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_ac3000"))
                                    {
                                        string Left_ac3000 = dtExcelData.Tables[0].Rows[i]["Left_ac3000"].ToString().Replace("'", "''");
                                        if (Left_ac3000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_ac3000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_ac3000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_ac4000"))
                                    {
                                        string Left_ac4000 = dtExcelData.Tables[0].Rows[i]["Left_ac4000"].ToString().Replace("'", "''");
                                        if (Left_ac4000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_ac4000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_ac4000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_ac6000"))
                                    {
                                        string Left_ac6000 = dtExcelData.Tables[0].Rows[i]["Left_ac6000"].ToString().Replace("'", "''");
                                        if (Left_ac6000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_ac6000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_ac6000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_ac8000"))
                                    {
                                        string Left_ac8000 = dtExcelData.Tables[0].Rows[i]["Left_ac8000"].ToString().Replace("'", "''");
                                        if (Left_ac8000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_ac8000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_ac8000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    // The Right_ac columns follow the shared rule, with messages
                                    // numbered i + 2.
                                    if (column.Contains("Right_ac250"))
                                    {
                                        string Right_ac250 = dtExcelData.Tables[0].Rows[i]["Right_ac250"].ToString().Replace("'", "''");
                                        if (Right_ac250 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_ac250);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_ac250 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_ac500"))
                                    {
                                        string Right_ac500 = dtExcelData.Tables[0].Rows[i]["Right_ac500"].ToString().Replace("'", "''");
                                        if (Right_ac500 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_ac500);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_ac500 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_ac1000"))
                                    {
                                        string Right_ac1000 = dtExcelData.Tables[0].Rows[i]["Right_ac1000"].ToString().Replace("'", "''");
                                        if (Right_ac1000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_ac1000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_ac1000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_ac2000"))
                                    {
                                        string Right_ac2000 = dtExcelData.Tables[0].Rows[i]["Right_ac2000"].ToString().Replace("'", "''");
                                        if (Right_ac2000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_ac2000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_ac2000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_ac3000"))
                                    {
                                        string Right_ac3000 = dtExcelData.Tables[0].Rows[i]["Right_ac3000"].ToString().Replace("'", "''");
                                        if (Right_ac3000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_ac3000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_ac3000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_ac4000"))
                                    {
                                        string Right_ac4000 = dtExcelData.Tables[0].Rows[i]["Right_ac4000"].ToString().Replace("'", "''");
                                        if (Right_ac4000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_ac4000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_ac4000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_ac6000"))
                                    {
                                        string Right_ac6000 = dtExcelData.Tables[0].Rows[i]["Right_ac6000"].ToString().Replace("'", "''");
                                        if (Right_ac6000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_ac6000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_ac6000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_ac8000"))
                                    {
                                        string Right_ac8000 = dtExcelData.Tables[0].Rows[i]["Right_ac8000"].ToString().Replace("'", "''");
                                        if (Right_ac8000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_ac8000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_ac8000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    // The Left_BC columns follow the shared rule.
                                    if (column.Contains("Left_BC250"))
                                    {
                                        string Left_BC250 = dtExcelData.Tables[0].Rows[i]["Left_BC250"].ToString().Replace("'", "''");
                                        if (Left_BC250 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_BC250);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_BC250 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_BC500"))
                                    {
                                        string Left_BC500 = dtExcelData.Tables[0].Rows[i]["Left_BC500"].ToString().Replace("'", "''");
                                        if (Left_BC500 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_BC500);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_BC500 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_BC1000"))
                                    {
                                        string Left_BC1000 = dtExcelData.Tables[0].Rows[i]["Left_BC1000"].ToString().Replace("'", "''");
                                        if (Left_BC1000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_BC1000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_BC1000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_BC2000"))
                                    {
                                        string Left_BC2000 = dtExcelData.Tables[0].Rows[i]["Left_BC2000"].ToString().Replace("'", "''");
                                        if (Left_BC2000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_BC2000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_BC2000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_BC3000"))
                                    {
                                        string Left_BC3000 = dtExcelData.Tables[0].Rows[i]["Left_BC3000"].ToString().Replace("'", "''");
                                        if (Left_BC3000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_BC3000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_BC3000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_BC4000"))
                                    {
                                        string Left_BC4000 = dtExcelData.Tables[0].Rows[i]["Left_BC4000"].ToString().Replace("'", "''");
                                        if (Left_BC4000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_BC4000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_BC4000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_BC6000"))
                                    {
                                        string Left_BC6000 = dtExcelData.Tables[0].Rows[i]["Left_BC6000"].ToString().Replace("'", "''");
                                        if (Left_BC6000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_BC6000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_BC6000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Left_BC8000"))
                                    {
                                        string Left_BC8000 = dtExcelData.Tables[0].Rows[i]["Left_BC8000"].ToString().Replace("'", "''");
                                        if (Left_BC8000 != string.Empty)
                                        {
                                            string LeftValidation = ValidateAudiometryDatas(Left_BC8000);
                                            if (LeftValidation == "false")
                                            {
                                                strres = strres + "Left_BC8000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    // The Right_BC columns follow the shared rule and complete the
                                    // 32 threshold columns.
                                    if (column.Contains("Right_BC250"))
                                    {
                                        string Right_BC250 = dtExcelData.Tables[0].Rows[i]["Right_BC250"].ToString().Replace("'", "''");
                                        if (Right_BC250 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_BC250);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_BC250 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_BC500"))
                                    {
                                        string Right_BC500 = dtExcelData.Tables[0].Rows[i]["Right_BC500"].ToString().Replace("'", "''");
                                        if (Right_BC500 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_BC500);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_BC500 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_BC1000"))
                                    {
                                        string Right_BC1000 = dtExcelData.Tables[0].Rows[i]["Right_BC1000"].ToString().Replace("'", "''");
                                        if (Right_BC1000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_BC1000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_BC1000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_BC2000"))
                                    {
                                        string Right_BC2000 = dtExcelData.Tables[0].Rows[i]["Right_BC2000"].ToString().Replace("'", "''");
                                        if (Right_BC2000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_BC2000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_BC2000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_BC3000"))
                                    {
                                        string Right_BC3000 = dtExcelData.Tables[0].Rows[i]["Right_BC3000"].ToString().Replace("'", "''");
                                        if (Right_BC3000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_BC3000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_BC3000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_BC4000"))
                                    {
                                        string Right_BC4000 = dtExcelData.Tables[0].Rows[i]["Right_BC4000"].ToString().Replace("'", "''");
                                        if (Right_BC4000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_BC4000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_BC4000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_BC6000"))
                                    {
                                        string Right_BC6000 = dtExcelData.Tables[0].Rows[i]["Right_BC6000"].ToString().Replace("'", "''");
                                        if (Right_BC6000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_BC6000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_BC6000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_BC8000"))
                                    {
                                        string Right_BC8000 = dtExcelData.Tables[0].Rows[i]["Right_BC8000"].ToString().Replace("'", "''");
                                        if (Right_BC8000 != string.Empty)
                                        {
                                            string RightValidation = ValidateAudiometryDatas(Right_BC8000);
                                            if (RightValidation == "false")
                                            {
                                                strres = strres + "Right_BC8000 is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    // Remark normalisation and lookup work as in the other branch.
                                    if (column.Contains("Left_acRemark"))
                                    {
                                        string Left_acRemark = dtExcelData.Tables[0].Rows[i]["Left_acRemark"].ToString().Replace("'", "''");
                                        if (Left_acRemark != string.Empty)
                                        {
                                            if (Left_acRemark.ToUpper() == "Normal hearing".ToUpper()) { Left_acRemark = "Normal"; }
                                            else if (Left_acRemark.ToUpper() == "Conductive hearing loss".ToUpper()) { Left_acRemark = "Conduction hearing loss"; }
                                            DataRow[] rowCollection = RemarkDs.Tables[0].Select("Title = '" + Left_acRemark + "'");
                                            if (rowCollection.Length > 0)
                                            {
                                                if (Left_acRemark.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres = strres + "Left_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres = strres + "Left_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("Right_acRemark"))
                                    {
                                        string Right_acRemark = dtExcelData.Tables[0].Rows[i]["Right_acRemark"].ToString().Replace("'", "''");
                                        if (Right_acRemark != string.Empty)
                                        {
                                            if (Right_acRemark.ToUpper() == "Normal hearing".ToUpper()) { Right_acRemark = "Normal"; }
                                            else if (Right_acRemark.ToUpper() == "Conductive hearing loss".ToUpper()) { Right_acRemark = "Conduction hearing loss"; }
                                            DataRow[] rowCollection = RemarkDs.Tables[0].Select("Title = '" + Right_acRemark + "'");
                                            if (rowCollection.Length > 0)
                                            {
                                                if (Right_acRemark.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres = strres + "Right_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres = strres + "Right_acRemark is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    // Result lookups work as in the other branch.
                                    if (column.Contains("LeftAcResult"))
                                    {
                                        string LeftAcResult = dtExcelData.Tables[0].Rows[i]["LeftAcResult"].ToString().Replace("'", "''");
                                        if (LeftAcResult != string.Empty)
                                        {
                                            DataRow[] rowCollection = AudiometryResultsDs.Tables[0].Select("Title = '" + LeftAcResult + "'");
                                            if (rowCollection.Length > 0)
                                            {
                                                if (LeftAcResult.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres = strres + "LeftAcResult is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres = strres + "LeftAcResult is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("LeftBcResult"))
                                    {
                                        string LeftBcResult = dtExcelData.Tables[0].Rows[i]["LeftBcResult"].ToString().Replace("'", "''");
                                        if (LeftBcResult != string.Empty)
                                        {
                                            DataRow[] rowCollection = AudiometryResultsDs.Tables[0].Select("Title = '" + LeftBcResult + "'");
                                            if (rowCollection.Length > 0)
                                            {
                                                if (LeftBcResult.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres = strres + "LeftBcResult is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres = strres + "LeftBcResult is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("RightAcResult"))
                                    {
                                        string RightAcResult = dtExcelData.Tables[0].Rows[i]["RightAcResult"].ToString().Replace("'", "''");
                                        if (RightAcResult != string.Empty)
                                        {
                                            DataRow[] rowCollection = AudiometryResultsDs.Tables[0].Select("Title = '" + RightAcResult + "'");
                                            if (rowCollection.Length > 0)
                                            {
                                                if (RightAcResult.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres = strres + "RightAcResult is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres = strres + "RightAcResult is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    if (column.Contains("RightBcResult"))
                                    {
                                        string RightBcResult = dtExcelData.Tables[0].Rows[i]["RightBcResult"].ToString().Replace("'", "''");
                                        if (RightBcResult != string.Empty)
                                        {
                                            DataRow[] rowCollection = AudiometryResultsDs.Tables[0].Select("Title = '" + RightBcResult + "'");
                                            if (rowCollection.Length > 0)
                                            {
                                                if (RightBcResult.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres = strres + "RightBcResult is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres = strres + "RightBcResult is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    // PulmonaryResult is split and looked up as in the other
                                    // branch.
                                    if (column.Contains("PulmonaryResult"))
                                    {
                                        string PulmonaryResult = dtExcelData.Tables[0].Rows[i]["PulmonaryResult"].ToString().Replace("'", "''");
                                        if (PulmonaryResult != string.Empty)
                                        {
                                            string pulmofunctionheader = "";
                                            string pulmodegree = "";
                                            if (PulmonaryResult != "Normal")
                                            {
                                                int spacename = PulmonaryResult.IndexOf(' ');

                                                if (spacename > 0)
                                                {
                                                    pulmofunctionheader = PulmonaryResult.Substring(0, spacename);
                                                    pulmodegree = PulmonaryResult.Substring(spacename + 1);
                                                }
                                            }
                                            else
                                            {
                                                pulmodegree = "Normal";
                                            }
                                            DataRow[] rowCollectionlungs = PulmonaryResultsDs.Tables[0].Select("Title = '" + pulmofunctionheader + "'");
                                            DataRow[] rowCollectiondegree = PulmonaryResultsDs.Tables[1].Select("Title = '" + pulmodegree + "'");
                                            if (rowCollectiondegree.Length > 0)
                                            {
                                                if (rowCollectionlungs.Length <= 0 && pulmofunctionheader.ToUpper() != "")
                                                {
                                                    strres = strres + "PulmonaryResult is not proper on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres = strres + "PulmonaryResult is not proper on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                    // The target group is chosen as in the other branch, with the
                                    // same fallback to the fourth CodeDs column.
                                    string targetgroup = "";
                                    if (column.Contains("TargetGroup") && !string.IsNullOrWhiteSpace(dtExcelData.Tables[0].Rows[i]["TargetGroup"]?.ToString()))
                                    {
                                        targetgroup = dtExcelData.Tables[0].Rows[i]["TargetGroup"].ToString();
                                    }
                                    else
                                    {
                                        if (CodeDs.Tables.Count > 0)
                                        {
                                            DataRow[] rowCollection = CodeDs.Tables[0].Select("Code = '" + dtExcelData.Tables[0].Rows[i]["Code"].ToString().Trim().ToUpper() + "'");
                                            if (rowCollection.Length > 0)
                                            {
                                                targetgroup = rowCollection[0].ItemArray[3].ToString();
                                            }
                                        }
                                    }

                                    // A new rule is built per row and filled with area 9 values
                                    // during the template walk below.
                                    MedicalRequestValidation rule = new MedicalRequestValidation();
                                    rule.TargetGroup = targetgroup;
                                    rule.TestParameters = new List<TestParameterValidation>();

                                    // Template walk for the tiered branch. As before, positions 0
                                    // to 5 are employee fields and the rest are parameters.
                                    for (int MasterParametersCount = 0; MasterParametersCount < TableDs.Tables[0].Rows.Count; MasterParametersCount++)
                                    {
                                        Name = TableDs.Tables[0].Rows[MasterParametersCount]["ParameterName"].ToString();
                                        RequiredFlag = int.Parse(TableDs.Tables[0].Rows[MasterParametersCount]["RequiredFlag"].ToString());
                                        Flag = int.Parse(TableDs.Tables[0].Rows[MasterParametersCount]["Flag"].ToString());
                                        NRange = TableDs.Tables[0].Rows[MasterParametersCount]["NRange"].ToString();
                                        id = int.Parse(TableDs.Tables[0].Rows[MasterParametersCount]["Id"].ToString());
                                        ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[MasterParametersCount]["ListValueTypeId"].ToString());
                                        int area = int.Parse(TableDs.Tables[0].Rows[MasterParametersCount]["Area"].ToString());
                                        bool isValid = false;
                                        float value = 0;
                                        if (MasterParametersCount >= 6)
                                        {
                                            #region For Pulmonary Test FVC FEV1 PEFR
                                            // Only FVC, FEV1 and PEFR get the special-character
                                            // and parse checks here, with no FEV6 check in this
                                            // branch.
                                            if (column.Contains("FVC"))
                                            {
                                                string str = dtExcelData.Tables[0].Rows[i]["FVC"].ToString();
                                                str = str.Replace("'", "''");

                                                if (str != string.Empty && Name == "FVC")
                                                {
                                                    string chkspecil = CheckSpecialChar(str);
                                                    if (chkspecil == "true")
                                                    {
                                                        strres = strres + " " + Name + " contains special character on " + (i + 2) + " !<br/>";
                                                    }

                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(str, out isValid, out value);

                                                    if (!isValid)
                                                    {
                                                        strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            if (column.Contains("FEV1"))
                                            {
                                                string strres1 = dtExcelData.Tables[0].Rows[i]["FEV1"].ToString();
                                                strres1 = strres1.Replace("'", "''");
                                                if (strres1 != string.Empty && Name == "FEV1")
                                                {
                                                    string chkspecil = CheckSpecialChar(strres1);
                                                    if (chkspecil == "true")
                                                    {
                                                        strres = strres + " " + Name + " contains special character on " + (i + 2) + " !<br/>";
                                                    }
                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(strres1, out isValid, out value);
                                                    if (!isValid)
                                                    {
                                                        strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            if (column.Contains("PEFR"))
                                            {
                                                string PEFR = dtExcelData.Tables[0].Rows[i]["PEFR"].ToString();
                                                PEFR = PEFR.Replace("'", "''");
                                                if (PEFR != string.Empty && Name == "PEFR")
                                                {
                                                    string chkspecil = CheckSpecialChar(PEFR);
                                                    if (chkspecil == "true")
                                                    {
                                                        strres = strres + " " + Name + " contains special character on " + (i + 2) + " !<br/>";
                                                    }
                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(PEFR, out isValid, out value);
                                                    if (!isValid)
                                                    {
                                                        strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            #endregion

                                            #region Basic Validation of excel file template

                                            // ProcessType is looked up as written, the same as in
                                            // the other branch.
                                            if (column.Contains("ProcessType"))
                                            {
                                                string ProcessType = dtExcelData.Tables[0].Rows[i]["ProcessType"].ToString();
                                                ProcessType = ProcessType.Replace("'", "''");
                                                if (ProcessType != string.Empty && Name == "ProcessType")
                                                {
                                                    DataRow[] rowCollectiontename = ProcessDs.Tables[0].Select("Title = '" + ProcessType + "'");
                                                    if (rowCollectiontename.Length > 0)
                                                    {
                                                        if (ProcessType.ToUpper() != rowCollectiontename[0].ItemArray[1].ToString().Trim().ToUpper())
                                                        {
                                                            if (Name == "ProcessType")
                                                            {
                                                                strres = strres + " ProcessType is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " ProcessType is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            // TargetGroup is checked as in the other branch, with
                                            // ReplaceReverseSpecialChar1 on both sides.
                                            if (column.Contains("TargetGroup"))
                                            {
                                                string TargetGroup = dtExcelData.Tables[0].Rows[i]["TargetGroup"].ToString();
                                                TargetGroup = TargetGroup.Replace("'", "''");
                                                if (TargetGroup != string.Empty && Name == "TargetGroup")
                                                {
                                                    DataRow[] rowCollectiontename = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(TargetGroup) + "'");
                                                    if (rowCollectiontename.Length > 0)
                                                    {
                                                        if (ReplaceReverseSpecialChar1(TargetGroup).ToUpper() != ReplaceReverseSpecialChar1(rowCollectiontename[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                        {
                                                            if (Name == "TargetGroup")
                                                            {
                                                                strres = strres + " TargetGroup is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " TargetGroup is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (column.Contains("AgencyName"))
                                            {
                                                string AgencyName = dtExcelData.Tables[0].Rows[i]["AgencyName"].ToString().Trim();
                                                AgencyName = AgencyName.Replace("'", "''");
                                                if (AgencyName != string.Empty && Name == "AgencyName")
                                                {
                                                    DataRow[] rowCollectiontename = MedicalDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(AgencyName) + "'");
                                                    if (rowCollectiontename.Length > 0)
                                                    {
                                                        // In this branch AgencyName is compared with
                                                        // ReplaceReverseSpecialChar1 on both sides.
                                                        if (ReplaceReverseSpecialChar1(AgencyName).ToUpper() != ReplaceReverseSpecialChar1(rowCollectiontename[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                        {
                                                            if (Name == "AgencyName")
                                                            {
                                                                strres = strres + " AgencyName is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " AgencyName is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            if (column.Contains("ColorVision"))
                                            {
                                                string ColorVision = dtExcelData.Tables[0].Rows[i]["ColorVision"].ToString();
                                                ColorVision = ColorVision.Replace("'", "''");
                                                if (ColorVision != string.Empty && Name == "ColorVision")
                                                {
                                                    // Here ColorVision goes through
                                                    // ReplaceReverseSpecialChar1 for the lookup, but the
                                                    // comparison below uses the raw cell against the
                                                    // stored title.
                                                    DataRow[] rowCollectiontename = ColorVisionDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(ColorVision) + "'");
                                                    if (rowCollectiontename.Length > 0)
                                                    {
                                                        if (ColorVision.ToUpper() != rowCollectiontename[0].ItemArray[1].ToString().Trim().ToUpper())
                                                        {
                                                            if (Name == "ColorVision")
                                                            {
                                                                strres = strres + " ColorVision is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " ColorVision is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            // Generic parameter checks follow. Area 9 values are
                                            // added to the rule before any flag-based check.
                                            if (column.Contains(Name))
                                            {
                                                string strval = dtExcelData.Tables[0].Rows[i][Name].ToString();
                                                strval = strval.Replace("'", "''");
                                                if (area == 9)
                                                {
                                                    rule.TestParameters.Add(new TestParameterValidation { Name = Name, Value = strval });
                                                }
                                                #region Check value is Match with Flag = "1" or "2" or "0" or 3

                                                // Same range rule as in the other branch. An
                                                // out-of-range value reports 'is not proper' rather
                                                // than a Normal Range message, so a non-number and
                                                // an out-of-range number read the same here.
                                                if (Flag <= 1 && NRange != string.Empty && Name != "Height" && Name != "Weight" && Name != "Pulse" && Name != "BPSys" && Name != "BPDia")
                                                {
                                                    float mnval = 0, mxval = 0;
                                                    // An empty part before the dash means 0, as on the
                                                    // other path. The upper bound must be a number.
                                                    mnval = string.IsNullOrEmpty(NRange.Split('-')[0]) ? 0 : float.Parse(NRange.Split('-')[0]);
                                                    mxval = float.Parse(NRange.Split('-')[1]);
                                                    if (strval != "")
                                                    {
                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(strval, out isValid, out value);
                                                        if (!isValid)
                                                        {
                                                            strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                        else if (float.Parse(strval) >= mnval && float.Parse(strval) <= mxval)
                                                        {

                                                        }
                                                        else
                                                        {
                                                            strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                else if (Flag <= 1 && NRange != string.Empty)
                                                {
                                                    // The vital signs use integer bounds as in the other
                                                    // branch, and out-of-range values also report 'is
                                                    // not proper' here.
                                                    if (Name == "Height" || Name == "Weight" || Name == "Pulse" || Name == "BPSys" || Name == "BPDia")
                                                    {
                                                        int mnval = 0, mxval = 0;
                                                        mnval = int.Parse(NRange.Split('-')[0]);
                                                        mxval = int.Parse(NRange.Split('-')[1]);
                                                        if (strval != "")
                                                        {
                                                            if (Name == "Weight")
                                                            {
                                                                LordeFen.Core.Common.Common.ParseFloatWithoutComma(strval, out isValid, out value);
                                                                if (!isValid)
                                                                {
                                                                    strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                                else if (float.Parse(strval) >= mnval && float.Parse(strval) <= mxval)
                                                                {

                                                                }
                                                                else
                                                                {
                                                                    strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                int intValue;
                                                                if (!int.TryParse(strval, out intValue))
                                                                {
                                                                    strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                                else if (float.Parse(strval) >= mnval && float.Parse(strval) <= mxval)
                                                                {

                                                                }
                                                                else
                                                                {
                                                                    strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (Flag == 0 && NRange == string.Empty && (Name == "Alcohol" || Name == "Smoker" || Name == "Chewer" || Name == "AlcoholSocial" || Name == "Drug"))
                                                {
                                                    // Habit fields accept YES, Y or 1 in any case, as in
                                                    // the other branch.
                                                    if (strval != "")
                                                    {
                                                        strval = strval.ToUpper();
                                                        if (strval == "YES" || strval == "Y" || strval == "1")
                                                        {

                                                        }
                                                        else
                                                        {
                                                            strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                else if (Flag == 0 && NRange == string.Empty)
                                                {
                                                    // In this branch history fields only get the
                                                    // special-character check, and disease names are not
                                                    // looked up in the database.
                                                    if (Name == "ExistingDiseaseSelf" || Name == "PastHistorySelf" || Name == "PastHistoryMother" || Name == "PastHistoryFather" || Name == "PastHistoryBrother" || Name == "PastHistorySister" || Name == "ExistingOtherDiseaseSelf")
                                                    {
                                                        if (strval != "")
                                                        {
                                                            string chkspecil = CheckSpecialChar(strval);
                                                            if (chkspecil == "true")
                                                            {
                                                                strres = strres + " " + Name + " contains special character on " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (Flag == 1 && NRange == string.Empty)
                                                {
                                                    // Flag 1 without a range only requires a number.
                                                    if (strval != "")
                                                    {
                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(strval, out isValid, out value);
                                                        if (!isValid)
                                                        {
                                                            strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                #endregion

                                                #region Check value is Match with ParamaeterListValues
                                                else if (Flag == 2 && area == 9)
                                                {
                                                    // List mismatches report 'is not proper' here
                                                    // instead of 'is not match with List Values'. An
                                                    // exception from Select is still caught per cell.
                                                    if (strval != "")
                                                    {
                                                        DataRow[]? rowCollection = null;
                                                        try
                                                        {
                                                            rowCollection = ListDs.Tables[0].Select("Title = '" + strval + "' and ParameterId = '" + id.ToString()
                                                                + "' and StaticListValueTypeId = '" + ListValueTypeId.ToString() + "' and flg = 1");
                                                            if (rowCollection.Length > 0)
                                                            {
                                                                if (strval.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                {
                                                                    strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                else if (Flag == 2 && area == 10)
                                                {
                                                    // Area 10 list values use flg 2, and ColorVision is
                                                    // skipped as in the other branch.
                                                    if (Name != "ColorVision" && strval != "")
                                                    {
                                                        DataRow[] rowCollection = ListDs.Tables[0].Select("Title = '" + strval + "' and ParameterId = '" + id.ToString() + "' and flg = 2");
                                                        if (rowCollection.Length > 0)
                                                        {
                                                            if (strval.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                            {
                                                                strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strres = strres + " " + Name + " is not proper on line " + (i + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                #endregion
                                            }

                                            #endregion
                                        }
                                        else
                                        {
                                            #region Empolyee Basic Validation
                                            // The employee checks here cover Round, SubLocation,
                                            // Code, Examination_Date and Nature_Of_Work, with no
                                            // Doctor check.
                                            if (column.Contains("Round") && column.Contains("SubLocation"))
                                            {
                                                string? SubLocationstr = dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString();
                                                SubLocationstr = SubLocationstr.Replace("'", "''");
                                                string? Roundval = dtExcelData.Tables[0].Rows[i]["Round"].ToString();
                                                Roundval = Roundval.Replace("'", "''");
                                                DataRow[] rowCollection1 = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocationstr) + "'");
                                                if (rowCollection1.Length > 0)
                                                {
                                                    int locationID = int.Parse(rowCollection1[0].ItemArray[0].ToString());
                                                    if (Roundval == string.Empty && Name == "Round")
                                                    {
                                                        strres = strres + " Round could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                    }
                                                    else if (Roundval != string.Empty && Name == "Round")
                                                    {
                                                        // Types 1, 6 and 7 again narrow the setup lookup to
                                                        // the row's location, and other types use LocationId
                                                        // 0.
                                                        if (ExaminationTypeId == 1 || ExaminationTypeId == 6 || ExaminationTypeId == 7)
                                                        {
                                                            DataRow[] rowCollection = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Roundval) + "' and LocationId = "
                                                               + locationID.ToString());
                                                            if (rowCollection.Length > 0)
                                                            {
                                                                if (ReplaceReverseSpecialChar1(Roundval).ToUpper() != ReplaceReverseSpecialChar1(rowCollection[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                                {
                                                                    if (Name == "Round")
                                                                    {
                                                                        strres = strres + " Round is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (Name == "Round")
                                                                {
                                                                    strres = strres + " Round is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            DataRow[] rowCollection = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Roundval) + "' and LocationId = "
                                                               + 0.ToString());
                                                            if (rowCollection.Length > 0)
                                                            {
                                                                if (ReplaceReverseSpecialChar1(Roundval).ToUpper() != ReplaceReverseSpecialChar1(rowCollection[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                                {
                                                                    if (Name == "Round")
                                                                    {
                                                                        strres = strres + " Round is not proper on line " + (i + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (Name == "Round")
                                                                {
                                                                    strres = strres + " Round is not proper on line " + (i + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (Name == "Round")
                                                    {
                                                        strres = strres + " Round is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            // SubLocation is required and looked up as in the
                                            // other branch.
                                            if (column.Contains("SubLocation"))
                                            {
                                                string? SubLocationval = dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString();
                                                SubLocationval = SubLocationval.Replace("'", "''");
                                                if (SubLocationval == string.Empty && Name == "SubLocation")
                                                {
                                                    strres = strres + " SubLocation could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                }
                                                else if (SubLocationval != string.Empty && Name == "SubLocation")
                                                {
                                                    DataRow[] rowCollection = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocationval) + "'");
                                                    if (rowCollection.Length > 0)
                                                    {
                                                        if (ReplaceReverseSpecialChar1(SubLocationval).ToUpper() != ReplaceReverseSpecialChar1(rowCollection[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                        {
                                                            if (Name == "SubLocation")
                                                            {
                                                                strres = strres + " SubLocation is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " SubLocation is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            // The Code checks, the inactive flag and the pulmonary
                                            // Height handling match the other branch.
                                            if (column.Contains("Code"))
                                            {
                                                string? Code = dtExcelData.Tables[0].Rows[i]["Code"].ToString().Trim();
                                                Code = Code.Replace("'", "''");
                                                if (Code == string.Empty && Name == "Code")
                                                {
                                                    strres = strres + " Code could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                }
                                                else if (Code != string.Empty && Name == "Code")
                                                {
                                                    DataRow[] rowCollection = CodeDs.Tables[0].Select("Code = '" + Code.ToString().Trim().ToUpper() + "'");
                                                    if (rowCollection.Length > 0)
                                                    {
                                                        if (Code.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                        {
                                                            if (Name == "Code")
                                                            {
                                                                strres = strres + " Code is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                        if (rowCollection[0].ItemArray[2].ToString().Trim().ToUpper() == "TRUE")
                                                        {
                                                            strres = strres + " Employee is inactive on line " + (i + 2) + " !<br/>";
                                                        }
                                                        if (Code.ToUpper() == rowCollection[0].ItemArray[1].ToString().Trim().ToUpper() && Name == "Code"
                                                            && (column.Contains("FVC") || column.Contains("FEV1") || column.Contains("PEFR")))
                                                        {
                                                            if (column.Contains("FVC") && column.Contains("FEV1") && column.Contains("PEFR"))
                                                            {
                                                                if (dtExcelData.Tables[0].Rows[i]["FVC"].ToString() != string.Empty
                                                                    || dtExcelData.Tables[0].Rows[i]["FEV1"].ToString() != string.Empty
                                                                    || dtExcelData.Tables[0].Rows[i]["PEFR"].ToString() != string.Empty)
                                                                {
                                                                    if (!column.Contains("Height") || dtExcelData.Tables[0].Rows[i]["Height"].ToString() == string.Empty)
                                                                    {
                                                                        string valhg = "";
                                                                        int valht = 0;
                                                                        if (HeightVitalDs.Tables[0].Select("ParticipantSourceId = '" + rowCollection[0].ItemArray[0].ToString() + "'").Length > 0)
                                                                        {
                                                                            valht = Convert.ToInt32(HeightVitalDs.Tables[0].Select("ParticipantSourceId = '"
                                                                                + rowCollection[0].ItemArray[0].ToString() + "'")[0].ItemArray[0]);
                                                                        }
                                                                        if (valht > 0)
                                                                        {
                                                                            valhg = valht.ToString();
                                                                        }
                                                                        if (!string.IsNullOrEmpty(valhg))
                                                                        {
                                                                            try
                                                                            {
                                                                                // As in the other branch, the write changes
                                                                                // dtExcelData, and a sheet without a Height column
                                                                                // makes it throw, replacing all messages with one
                                                                                // text.
                                                                                dtExcelData.Tables[0].Rows[i]["Height"] = valhg;
                                                                            }
                                                                            catch (Exception)
                                                                            {
                                                                                strres = "Height field is mandatory. !<br/>";
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            if (!column.Contains("Height"))
                                                                            {
                                                                                strres = strres + " Height Column must be required, if you are doing pulmonary examination !<br/>";
                                                                            }
                                                                            else
                                                                            {
                                                                                if (dtExcelData.Tables[0].Rows[i]["Height"].ToString() == string.Empty)
                                                                                {
                                                                                    strres = strres + " Height is blank on line " + (i + 2) + " !<br/>";
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    string FvC = dtExcelData.Tables[0].Rows[i]["FVC"].ToString().Trim();
                                                                    // The same fixed bounds apply: FVC 0.5 to 8.0, FEV1
                                                                    // 0.5 to 7.0, PEFR 1.3 to 13.3.
                                                                    if (!string.IsNullOrEmpty(FvC) && !IsValidNumber(FvC, 0.5, 8.0))
                                                                    {
                                                                        strres += $" InvalidData - FVC - line {i + 2} <br/>";
                                                                    }
                                                                    string FeV1 = dtExcelData.Tables[0].Rows[i]["FEV1"].ToString().Trim();
                                                                    if (!string.IsNullOrEmpty(FeV1) && !IsValidNumber(FeV1, 0.5, 7.0))
                                                                    {
                                                                        strres += $" InvalidData - FEV1 - line {i + 2} <br/>";
                                                                    }
                                                                    string PSF = dtExcelData.Tables[0].Rows[i]["PEFR"].ToString().Trim();
                                                                    if (!string.IsNullOrEmpty(PSF) && !IsValidNumber(PSF, 1.3, 13.3))
                                                                    {
                                                                        strres += $" InvalidData - PEFR - line {i + 2} <br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                strres = strres + " FVC,FEV1,PEFR Column must be required, if you are doing pulmonary examination !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " Code is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (column.Contains("Examination_Date"))
                                            {
                                                string? Examination_Date = dtExcelData.Tables[0].Rows[i]["Examination_Date"].ToString();
                                                Examination_Date = Examination_Date.Replace("'", "''");
                                                if (Examination_Date == string.Empty && Name == "Examination_Date")
                                                {
                                                    strres = strres + " Examination_Date could not be empty, on line " + (i + 2) + " it is empty !<br/>";
                                                }
                                                else
                                                {
                                                    // Only the format is checked here, so a future date
                                                    // is accepted in this branch.
                                                    Examination_Date = Examination_Date.Split(" ")[0];
                                                    isValid = DateTime.TryParseExact(Examination_Date, "dd/MM/yyyy",
                                                                        CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime newDate);
                                                    if (!isValid && Name == "Examination_Date")
                                                    {
                                                        strres = strres + " Examination_Date is not proper, on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            if (column.Contains("Nature_Of_Work"))
                                            {
                                                string? Nature_Of_Work = dtExcelData.Tables[0].Rows[i]["Nature_Of_Work"].ToString();
                                                Nature_Of_Work = Nature_Of_Work.Replace("'", "''");
                                                if (Nature_Of_Work != string.Empty && Name == "Nature_Of_Work")
                                                {
                                                    // Nature_Of_Work is looked up and compared as
                                                    // written, without ReplaceReverseSpecialChar1.
                                                    DataRow[] rowCollection = NatureDs.Tables[0].Select("Title = '" + Nature_Of_Work + "'");
                                                    if (rowCollection.Length > 0)
                                                    {
                                                        if (Nature_Of_Work.ToUpper() != rowCollection[0].ItemArray[1].ToString().Trim().ToUpper())
                                                        {
                                                            if (Name == "Nature_Of_Work")
                                                            {
                                                                strres = strres + " Nature_Of_Work is not proper on line " + (i + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres = strres + " Nature_Of_Work is not proper on line " + (i + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            #endregion
                                        }
                                    }
                                    #region Upload Audiometry

                                    // Medical validation runs only for rows with a target group,
                                    // as in the other branch.
                                    if (targetgroup != "")
                                    {
                                        var validateMsg = await _medicalValidationService.ValidateAsync("ImportExamination", rule);

                                        foreach (string str in validateMsg)
                                        {
                                            strres = strres + " " + str + " on line " + (i + 2) + " !<br/>";
                                        }
                                    }
                                    #endregion
                                }
                                #endregion
                            }
                        }
                    }
                    else
                    {
                        // Reached only when the stored path names no existing file. Unlike the
                        // early return for an empty session value, this message goes on to the
                        // formatting step.
                        strres = "File not exists, Please import file again";
                    }
                }

                if (strres != "")
                {
                    // Split lines, remove empty/blank lines
                    var lines = Regex.Split(strres, @"<br\s*/?>", RegexOptions.IgnoreCase)
                                     .Select(line => line.Trim()) // Trim each line to remove leading/trailing whitespaces
                                     .Where(line => !string.IsNullOrWhiteSpace(line)) // Remove empty lines
                                     .Select(line => new
                                     {
                                         Text = line,
                                         LineNumber = GetLineNumber(line) // Extract line number dynamically
                                     })
                                     .OrderBy(x => x.LineNumber) // Order by extracted line number
                                     .Select(x => x.Text) // Select only the text after sorting
                                     .ToList();

                    // Join them back with <br/> and return
                    strres = string.Join("<br>\n", lines);
                }
                else
                {
                    // An empty strres means every check passed. isHidden is set on the page model
                    // before the merge.
                    isHidden = true;
                    // meargeDataTable receives the sheet, with any Heights filled in, together
                    // with every lookup set loaded above. Its return value becomes the reply in
                    // place of an error list.
                    strres = await meargeDataTable(TableDs, ListDs, CodeDs, LocationDs, SetupDs, NatureDs, dtExcelData, MedicalDs, ProcessDs, TargetGroupDs, ColorVisionDs, RemarkDs,
                        ExaminationTypeId, AudiometryResultsDs, PulmonaryResultsDs);
                }
            }
            catch (Exception ex)
            {
                // Any exception not caught inside discards all messages and replies with this
                // fixed text, after logging through Serilog. Examples are a bad maintypeid, a
                // column read by name that is absent, a malformed template value or a failed
                // database call.
                strres = "Something went wrong";
                Log.Error(ex, ex.Message);
            }
            // Every path that does not return early ends here, so the reply is always a JSON
            // string.
            return new JsonResult(strres);
        }
    }
}
