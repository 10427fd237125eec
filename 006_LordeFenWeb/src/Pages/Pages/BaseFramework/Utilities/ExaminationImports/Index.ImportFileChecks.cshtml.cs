/*
 * Supports an examination import page: it exports a list of titles as a spreadsheet, cleans
 * uploaded sheet cells, and turns each imported row's text values into lookup ids. The cleaning
 * step goes cell by cell, rejecting listed markup fragments, HTML-encoding the rest and trimming
 * one leading formula-style character. The merge step copies the uploaded table into a wider table
 * of id columns defaulting to "0" and fills them by matching titles against the passed lookup
 * datasets. It then asks stored procedures whether rounds were already done, and saves the merged
 * rows to session only when no message came back. The handlers share the connection object
 * `clConnObj`, the signed-in user's organisation id from `SecuritySession`, and the HTTP session.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using System.IO;
using System.Data;
using Serilog;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.AspNetCore.Antiforgery;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Web.Pages.Pages.Common;
using System.Text;
using System;
using System.Linq;
using System.Web;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ExaminationImports
{

    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Builds a one-column "Title" sheet from master records and returns it as a download named
        /// TargetGroupMaster.xls. If no master is found, or any step throws, it puts a message in
        /// TempData and re-renders the page instead.
        /// </summary>
        public async Task<ActionResult> OnPostExportTargetGroup()
        {
            try
            {
                List<CommonMaster> li = new List<CommonMaster>();
                List<CommonMaster> li1 = new List<CommonMaster>();
                CommonMaster Cmaster = new CommonMaster();
                // The screen is found by a fixed menu id, and its ScreenId becomes the MenuID used
                // to look up which master's details to load.
                var screen = await SecurityService.GetScreenByMenuId(221216, 0);
                Cmaster.MenuID = screen.ScreenId;
                // Cmaster is replaced by the service result, so the null check below tests whether
                // a master matched, not the object built above.
                Cmaster = await CommonMasterService.GetMasterDetails(Cmaster);
                if (Cmaster != null)
                {
                    Cmaster.OrgId = SecuritySession.UserProfile.OrgId;
                    // Code and description are both set to "*" before the query is built; the rows
                    // come back from BuildQuery and this method does not filter them.
                    Cmaster.MasterCode = "*";
                    Cmaster.MasterDescription = "*";
                    li = await CommonMasterService.BuildQuery(Cmaster);

                    string fileNm = string.Empty;
                    fileNm = "TargetGroupMaster.xls";
                    var sb = new StringBuilder();
                    DataSet ds = new DataSet();
                    System.Data.DataTable dt = new System.Data.DataTable();
                    dt.Columns.Add("Title");
                    foreach (var item in li)
                    {
                        // Each record's RemarkField becomes the single "Title" cell of one row, in
                        // the order the query returned them.
                        dt.Rows.Add(item.RemarkField);
                    }
                    ds.Tables.Add(dt);
                    // The DataSet is turned into bytes by the shared export helper, and those
                    // bytes are sent as-is with the .xls file name.
                    var data = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                    return File(data, "application/text", fileNm);
                }
                else
                {
                    // On this path no file is returned and control falls through to return Page()
                    // at the end.
                    TempData["ErrorMessage"] = "No Record Found";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                // The exception is logged and the user sees only the generic message, so the page
                // always renders, even after a failure.
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// Checks and rewrites every cell of an uploaded table in place, and returns an accumulated
        /// error string that is empty when no cell held a listed fragment. Each message starts with
        /// "&lt;/br&gt;" and gives the column name and the spreadsheet row, counted as data index
        /// plus 2 because the header sits on row 1. The table passed in is changed, so callers see
        /// the encoded and trimmed values afterwards.
        /// </summary>
        public static string ValidateImportFile(System.Data.DataTable dt)
        {
            // Any cell containing one of these fragments gets an error message. Matching uses
            // string.Contains, so it is case-sensitive and finds substrings anywhere in the cell.
            string[] exceptionConstraints = new string[]{
                "<script", "<img", "<?","</","?>", "alert(",
                "<html", "<applet", "<body", "<embed", "<frame", "<frameset", "<style", "<layer", "<link", "<ilayer", "<meta", "<object",
                "</html", "</applet", "</body", "</embed", "</frame", "</frameset", "</style", "</layer", "</link", "</ilayer", "</meta", "</object"
                };
            string errorMessage = "";
            // A cell starting with one of these characters loses that first character below.
            string[] checkTest = new string[] { "=", "-", "@", "%", "|" };

            var cols = dt.Columns;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < cols.Count; j++)
                {
                    string colName = dt.Columns[j].ColumnName;
                    // value is read once per cell, so every pass of the fragment loop below
                    // encodes the original text, not an already-encoded copy.
                    string value = dt.Rows[i][colName].ToString();
                    for (int k = 0; k < exceptionConstraints.Length; k++)
                    {
                        if (value.Contains(exceptionConstraints[k]))
                        {
                            // One message is added per matching fragment, so "</script" yields two
                            // messages, one for "<script" and one for "</".
                            errorMessage = errorMessage + "</br>" + colName + " In Excel ( " + (i + 2).ToString() + " ) contains html tags";
                        }
                        else
                        {
                            // HTML-encodes the whole value, then turns encoded opening <b> and <i>
                            // tags back into markup and deletes their encoded closing tags; for
                            // example "x<b>y</b>" becomes "x<b>y".
                            StringBuilder encodedString = new StringBuilder(HttpUtility.HtmlEncode(value));
                            encodedString.Replace("&lt;b&gt;", "<b>");
                            encodedString.Replace("&lt;/b&gt;", "");
                            encodedString.Replace("&lt;i&gt;", "<i>");
                            encodedString.Replace("&lt;/i&gt;", "");
                            // Empty cells, including DBNull, whose ToString is "", are left as
                            // they are, so nulls are not replaced with empty strings.
                            if (dt.Rows[i][colName].ToString() != "")
                            {
                                dt.Rows[i][colName] = encodedString.ToString();
                            }
                        }
                    }

                    string column = dt.Columns[j].ColumnName;
                    // The cell is read again here, so the leading-character check works on the
                    // encoded text written above.
                    string column_val = dt.Rows[i][column].ToString();

                    if (!string.IsNullOrEmpty(column_val))
                    {
                        int len = column_val.Length;
                        // Only the first character is compared, and at most one is removed:
                        // "=SUM(A1)" becomes "SUM(A1)", and "==x" becomes "=x".
                        string val_null_check = column_val.Substring(0, 1);

                        for (int m = 0; m < checkTest.Length; m++)
                        {
                            if (val_null_check == checkTest[m])
                            {
                                String newVal = column_val;
                                // A cell that is just "-" is kept, so a lone dash survives, while
                                // "-5" becomes "5". The other listed characters are stripped even
                                // when they are the whole cell, which leaves an empty string.
                                if ((checkTest[m] == "-" && len > 1) || checkTest[m] != "-")
                                {
                                    newVal = newVal.Remove(0, 1);
                                    dt.Rows[i][column] = newVal;
                                }
                            }
                        }
                    }

                }
            }
            return errorMessage;
        }
        /// <summary>
        /// Turns HTML entities back into characters so titles from the sheet and from lookup tables
        /// can be compared whether or not either side was encoded.
        /// </summary>
        private static string ReplaceReverseSpecialChar1(string str)
        {
            // "&amp;" is turned back first, before the other entities.
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            // Removes any "amp;" left over from double encoding: "&amp;amp;" becomes "&amp;" after
            // the first replace and then "&" here.
            str = str.Replace("amp;", "");
            return str;
        }
        /// <summary>
        /// Returns the string "true" when the value is a whole number no greater than 256 with none
        /// of the characters CheckSpecialChar looks for, and "false" otherwise. For example "40"
        /// gives "true", while "300" and "4.5" give "false".
        /// </summary>
        public static string ValidateAudiometryDatas(string ParameterValue)
        {
            string returnValue = "true";

            int numberValue;
            string returnMessage = CheckSpecialChar(ParameterValue);
            // CheckSpecialChar answers with the strings "true" or "false", so the comparison is
            // against the text "true", not a bool.
            if (returnMessage == "true")
            {
                returnValue = "false";
            }
            // Both the parse check and the 256 limit run even after a special character has
            // already set "false". That has no effect on the result, because every branch only
            // ever sets "false".
            if (!int.TryParse(ParameterValue, out numberValue))
            {
                returnValue = "false";
            }
            /*Parameter Value Maximum validation*/
            else if (int.Parse(ParameterValue) > 256)
            {
                returnValue = "false";
            }
            return returnValue;
        }
        /// <summary>
        /// Produces an XML/HTML-escaped copy of the string, with null or empty giving "".
        /// </summary>
        private static string ReplaceSpecialChar(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            // Decoding first stops already-encoded input from being encoded twice: "&lt;" becomes
            // "<" and then goes back to "&lt;" rather than "&amp;lt;".
            str = HttpUtility.HtmlDecode(str);
            // "&" must be replaced before the other characters, or the ampersands in the entities
            // added below would be escaped again.
            str = str.Replace("&", "&amp;");
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("\"", "&quot;");
            str = str.Replace("'", "&apos;");
            return str;
        }
        
        /// <summary>
        /// Merges the uploaded sheet (first table of ExcelDs) with lookup datasets into DetailDt
        /// and validates it. It returns the trimmed, concatenated messages; an empty string means
        /// the rows passed every check and were stored in session. Each lookup table is read as id
        /// in column 0 and title in column 1, and setup rows also give a group id in column 3. The
        /// Round, SubLocation and Code columns are indexed without a presence check, so the sheet
        /// must contain them.
        /// </summary>
        public async Task<string> meargeDataTable(DataSet TableDs, DataSet ListDs, DataSet CodeDs, DataSet LocationDs, DataSet SetupDs, DataSet NatureDs, DataSet ExcelDs, DataSet MedicalDs, DataSet ProcessDs, DataSet TargetGroupDs, DataSet ColorVisionDs, DataSet RemarkDs, int ExaminationTypeId, DataSet AudiometryResultsDs, DataSet PulmonaryResultsDs)
        {
            string strMessage = "";
            string strMessage1 = "";
            // The sheet's column collection is used to test whether optional columns such as
            // Doctor or TargetGroup exist before they are read.
            var aliasDict = ExcelDs.Tables[0].Columns;
            DataSet DetailDs = new DataSet();
            DataTable DetailDt = new DataTable();
            var parameterDS = await objExam.GetParameterDS();

            // The sheet columns come first and all become strings, so each uploaded row's
            // ItemArray lines up with the start of DetailDt. The id columns added afterwards then
            // take their default values.
            foreach (DataColumn dc in ExcelDs.Tables[0].Columns)
            {
                DetailDt.Columns.Add(new DataColumn(dc.ColumnName, typeof(string)));
            }
            // Each id column starts as "0", so a row whose text finds no match keeps id 0 rather
            // than null.
            DataColumn ParticipantSourceIdcol = new DataColumn("ParticipantSourceId", typeof(string));
            ParticipantSourceIdcol.DefaultValue = "0";
            DetailDt.Columns.Add(ParticipantSourceIdcol);

            DataColumn LocationIdcol = new DataColumn("LocationId", typeof(string));
            LocationIdcol.DefaultValue = "0";
            DetailDt.Columns.Add(LocationIdcol);

            DataColumn SetupIdcol = new DataColumn("SetupId", typeof(string));
            SetupIdcol.DefaultValue = "0";
            DetailDt.Columns.Add(SetupIdcol);

            DataColumn NatureIdcol = new DataColumn("NatureId", typeof(string));
            NatureIdcol.DefaultValue = "0";
            DetailDt.Columns.Add(NatureIdcol);

            DataColumn MedicalIdcol = new DataColumn("MedicalId", typeof(string));
            MedicalIdcol.DefaultValue = "0";
            DetailDt.Columns.Add(MedicalIdcol);

            DataColumn ProcessIdCol = new DataColumn("ProcessId", typeof(string));
            ProcessIdCol.DefaultValue = "0";
            DetailDt.Columns.Add(ProcessIdCol);

            DataColumn TargetGroupIdcol = new DataColumn("TargetGroupId", typeof(string));
            TargetGroupIdcol.DefaultValue = "0";
            DetailDt.Columns.Add(TargetGroupIdcol);

            DataColumn ColorVisionIdcol = new DataColumn("ColorVisionId", typeof(string));
            ColorVisionIdcol.DefaultValue = "0";
            DetailDt.Columns.Add(ColorVisionIdcol);

            DataColumn LeftAcColor = new DataColumn("LeftAcRemarkId", typeof(string));
            LeftAcColor.DefaultValue = "0";
            DetailDt.Columns.Add(LeftAcColor);

            DataColumn RightAcColor = new DataColumn("RightAcRemarkId", typeof(string));
            RightAcColor.DefaultValue = "0";
            DetailDt.Columns.Add(RightAcColor);

            DataColumn DoctorIdCol = new DataColumn("DoctorId", typeof(long));
            RightAcColor.DefaultValue = "0";
            DetailDt.Columns.Add(DoctorIdCol);

            DataColumn LeftAcResultcol = new DataColumn("LeftAcResultId", typeof(string));
            LeftAcResultcol.DefaultValue = "0";
            DetailDt.Columns.Add(LeftAcResultcol);

            DataColumn LeftBcResultcol = new DataColumn("LeftBcResultId", typeof(string));
            LeftBcResultcol.DefaultValue = "0";
            DetailDt.Columns.Add(LeftBcResultcol);

            DataColumn RightAcResultcol = new DataColumn("RightAcResultId", typeof(string));
            RightAcResultcol.DefaultValue = "0";
            DetailDt.Columns.Add(RightAcResultcol);

            DataColumn RightBcResultcol = new DataColumn("RightBcResultId", typeof(string));
            RightBcResultcol.DefaultValue = "0";
            DetailDt.Columns.Add(RightBcResultcol);

            // The two pulmonary id columns default to an empty string instead of "0".
            DataColumn IntensityId = new DataColumn("IntensityId", typeof(string));
            IntensityId.DefaultValue = "";
            DetailDt.Columns.Add(IntensityId);

            DataColumn IntensitResultId = new DataColumn("IntensityResultId", typeof(string));
            IntensitResultId.DefaultValue = "";
            DetailDt.Columns.Add(IntensitResultId);

            // Rows are copied only after all columns exist, so the added columns receive their
            // defaults when each row is created.
            foreach (DataRow dr in ExcelDs.Tables[0].Rows)
            {
                DetailDt.Rows.Add(dr.ItemArray);
            }

            #region Check if setup code and round name in excel matches to existing setup code
            string strSetupIds = "";
            for (int i = 0; i < DetailDt.Rows.Count; i++)
            {
                // Single quotes are doubled in text that goes into DataTable.Select filters below,
                // because the filter language ends a quoted literal at a single quote.
                string SetupName = DetailDt.Rows[i]["Round"].ToString();
                SetupName = SetupName.Replace("'", "''");

                string StoreLocation = DetailDt.Rows[i]["SubLocation"].ToString();
                StoreLocation = StoreLocation.Replace("'", "''");

                string Code = DetailDt.Rows[i]["Code"].ToString().Trim();
                Code = Code.Replace("'", "''");

                long ParticipantSourceId = 0;
                // The participant code is matched upper-cased; the match found here is confirmed
                // and applied further down in the ParticipantSourceId region.
                DataRow[] drCode = CodeDs.Tables[0].Select("Code = '" + Code.ToUpper() + "'");

                string Left_acRemark = "", Right_acRemark = "", Doctor = "", LeftAcResult = "", LeftBcResult = "", RightAcResult = "", RightBcResult = "", PulmonaryResult = "";

                #region AudiometryField
                if (aliasDict.Contains("Left_acRemark"))
                {
                    Left_acRemark = DetailDt.Rows[i]["Left_acRemark"].ToString().Replace("'", "''");
                }
                if (aliasDict.Contains("Right_acRemark"))
                {
                    Right_acRemark = DetailDt.Rows[i]["Right_acRemark"].ToString().Replace("'", "''");
                }
                if (aliasDict.Contains("Doctor"))
                {
                    // Doctor is only trimmed and lower-cased, not quote-doubled, because it is
                    // passed as a SQL parameter rather than placed into a filter string.
                    Doctor = DetailDt.Rows[i]["Doctor"].ToString().Trim().ToLower();
                }
                if (aliasDict.Contains("LeftAcResult"))
                {
                    LeftAcResult = DetailDt.Rows[i]["LeftAcResult"].ToString().Replace("'", "''");
                }
                if (aliasDict.Contains("LeftBcResult"))
                {
                    LeftBcResult = DetailDt.Rows[i]["LeftBcResult"].ToString().Replace("'", "''");
                }
                if (aliasDict.Contains("RightAcResult"))
                {
                    RightAcResult = DetailDt.Rows[i]["RightAcResult"].ToString().Replace("'", "''");
                }
                if (aliasDict.Contains("RightBcResult"))
                {
                    RightBcResult = DetailDt.Rows[i]["RightBcResult"].ToString().Replace("'", "''");
                }
                /* Pulmonary */
                if (aliasDict.Contains("PulmonaryResult"))
                {
                    PulmonaryResult = DetailDt.Rows[i]["PulmonaryResult"].ToString().Replace("'", "''");
                }
                #endregion
                #region AudiometryResults Left

                if (Left_acRemark != string.Empty)
                {
                    // Two sheet phrases are renamed, ignoring case, before lookup: "Normal
                    // hearing" becomes "Normal" and "Conductive hearing loss" becomes "Conduction
                    // hearing loss"; other remarks are looked up as written.
                    if (Left_acRemark.ToUpper() == "Normal hearing".ToUpper())
                    {
                        Left_acRemark = "Normal";
                    }
                    else if (Left_acRemark.ToUpper() == "Conductive hearing loss".ToUpper())
                    {
                        Left_acRemark = "Conduction hearing loss";
                    }
                    DataRow[] dtrRemarkLeft = RemarkDs.Tables[0].Select("Title = '" + Left_acRemark + "'");
                    if (dtrRemarkLeft.Length > 0)
                    {
                        // An id is taken only if the first matched row's title, trimmed and
                        // upper-cased, equals the sheet value upper-cased. If it does not, the
                        // column keeps its default "0".
                        if (Left_acRemark.ToUpper() == dtrRemarkLeft[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["LeftAcRemarkId"] = dtrRemarkLeft[0].ItemArray[0];
                        }
                    }
                }
                #endregion
                #region AudiometryResults Right
                if (Right_acRemark != string.Empty)
                {
                    if (Right_acRemark.ToUpper() == "Normal hearing".ToUpper())
                    {
                        Right_acRemark = "Normal";
                    }
                    else if (Right_acRemark.ToUpper() == "Conductive hearing loss".ToUpper())
                    {
                        Right_acRemark = "Conduction hearing loss";
                    }

                    DataRow[] dtrRemarkRight = RemarkDs.Tables[0].Select("Title = '" + Right_acRemark + "'");
                    if (dtrRemarkRight.Length > 0)
                    {
                        if (Right_acRemark.ToUpper() == dtrRemarkRight[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["RightAcRemarkId"] = dtrRemarkRight[0].ItemArray[0];
                        }
                    }
                }
                #endregion
                #region AudiometryResults_Left_Ac

                if (LeftAcResult != string.Empty)
                {
                    // All four ear results (left/right, Ac/Bc) are looked up in the same first
                    // table of AudiometryResultsDs, and each fills its own id column.
                    DataRow[] dtr_LeftAcRes = AudiometryResultsDs.Tables[0].Select("Title = '" + LeftAcResult + "'");
                    if (dtr_LeftAcRes.Length > 0)
                    {
                        if (LeftAcResult.ToUpper() == dtr_LeftAcRes[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["LeftAcResultId"] = dtr_LeftAcRes[0].ItemArray[0];
                        }
                    }
                }

                #endregion
                #region AudiometryResults_Left_BC

                if (LeftBcResult != string.Empty)
                {
                    DataRow[] dtr_LeftBcRes = AudiometryResultsDs.Tables[0].Select("Title = '" + LeftBcResult + "'");
                    if (dtr_LeftBcRes.Length > 0)
                    {
                        if (LeftBcResult.ToUpper() == dtr_LeftBcRes[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["LeftBcResultId"] = dtr_LeftBcRes[0].ItemArray[0];
                        }
                    }
                }

                #endregion
                #region AudiometryResults_Right_Ac

                if (RightAcResult != string.Empty)
                {
                    DataRow[] dtr_RightAcRes = AudiometryResultsDs.Tables[0].Select("Title = '" + RightAcResult + "'");
                    if (dtr_RightAcRes.Length > 0)
                    {
                        if (RightAcResult.ToUpper() == dtr_RightAcRes[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["RightAcResultId"] = dtr_RightAcRes[0].ItemArray[0];
                        }
                    }
                }

                #endregion
                #region AudiometryResults_Right_BC

                if (RightBcResult != string.Empty)
                {
                    DataRow[] dtr_RightBcRes = AudiometryResultsDs.Tables[0].Select("Title = '" + RightBcResult + "'");
                    if (dtr_RightBcRes.Length > 0)
                    {
                        if (RightBcResult.ToUpper() == dtr_RightBcRes[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["RightBcResultId"] = dtr_RightBcRes[0].ItemArray[0];
                        }
                    }
                }

                #endregion
                #region Pulmonary Results
                if (PulmonaryResult != string.Empty)
                {
                    string Intensitytitle = "", DetailTitle = "";
                    // Only the exact text "Normal" is treated as normal, which is case-sensitive.
                    // Any other value is split at its first space into an intensity and a detail:
                    // "Mild Obstruction" gives "Mild" and "Obstruction".
                    if (PulmonaryResult != "Normal")
                    {
                        // If there is no space, or the value starts with one, both titles stay
                        // empty and the lookups below search for an empty title.
                        int si = PulmonaryResult.IndexOf(' ');
                        if (si > 0)
                        {
                            Intensitytitle = PulmonaryResult.Substring(0, si);
                            DetailTitle = PulmonaryResult.Substring(si + 1);
                        }
                    }
                    else
                    {
                        DetailTitle = "Normal";
                    }
                    // Intensity titles are searched in the first table of PulmonaryResultsDs and
                    // detail titles in the second.
                    DataRow[] dtr_IntensityRes = PulmonaryResultsDs.Tables[0].Select("Title = '" + Intensitytitle + "'");
                    DataRow[] dtr_DetailsRes = PulmonaryResultsDs.Tables[1].Select("Title = '" + DetailTitle + "'");

                    if (dtr_IntensityRes.Length > 0)
                    {
                        // For a "Normal" result only IntensityResultId is set; IntensityId keeps
                        // its empty default.
                        if (DetailTitle != "Normal" && Intensitytitle.ToUpper() == dtr_IntensityRes[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["IntensityId"] = dtr_IntensityRes[0].ItemArray[0];
                        }
                    }

                    if (dtr_DetailsRes.Length > 0)
                    {
                        if (DetailTitle.ToUpper() == dtr_DetailsRes[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["IntensityResultId"] = dtr_DetailsRes[0].ItemArray[0];
                        }
                    }

                }
                #endregion

                #region Doctor
                if (!string.IsNullOrEmpty(Doctor))
                {
                    /*add doctor name into master*/
                    long DoctorId = 0;
                    DataSet dsDoc = new DataSet();
                    if (!string.IsNullOrEmpty(Doctor))
                    {
                        // The AddDoctor SQL text from the project resources is run with the
                        // organisation id and the lower-cased name.
                        string sql = Properties.Resources.AddDoctor;
                        dsDoc = await clConnObj.getDataSetAsync(sql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@DoctorName", System.Data.SqlDbType.NVarChar, Doctor ?? ""));
                    }
                    if (dsDoc != null && dsDoc.Tables.Count > 0)
                    {
                        if (dsDoc.Tables[0].Rows.Count > 0)
                        {
                            // The doctor id is read from the second column of the first returned
                            // row. When nothing comes back, DoctorId is not set by this code.
                            DoctorId = Convert.ToInt64(dsDoc.Tables[0].Rows[0][1].ToString());
                            DetailDt.Rows[i]["DoctorId"] = DoctorId;
                        }
                    }
                    /*add doctor name into master*/
                }
                #endregion

                #region ParticipantSourceId
                if (drCode.Length > 0)
                {
                    if (Code.ToUpper() == drCode[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        DetailDt.Rows[i]["ParticipantSourceId"] = drCode[0].ItemArray[0];
                        // ParticipantSourceId stays 0 when the code has no match, and 0 is then
                        // what the duplicate-round procedures receive as @rCode.
                        ParticipantSourceId = long.Parse(drCode[0].ItemArray[0].ToString());
                    }
                }
                #endregion
                #region Location
                // The location is matched after entity decoding on both sides, so "A &amp; B" in
                // the sheet and "A & B" in the lookup compare equal.
                DataRow[] drLocation = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(StoreLocation) + "'");
                if (drLocation.Length > 0)
                {
                    if (ReplaceReverseSpecialChar1(StoreLocation).ToUpper() == ReplaceReverseSpecialChar1(drLocation[0].ItemArray[1].ToString().Trim()).ToUpper())
                    {
                        DetailDt.Rows[i]["LocationId"] = drLocation[0].ItemArray[0];
                    }
                }
                #endregion
                #region Setup

                // For these four examination types a row whose SubLocation matched nothing adds a
                // message. The row number is index plus 2 to match the spreadsheet row.
                if ((ExaminationTypeId == 1 || ExaminationTypeId == 6 || ExaminationTypeId == 7 || ExaminationTypeId == 2) && drLocation.Length == 0)
                {
                    strMessage1 = strMessage1 + "SubLocation is not valid, invalid line no is " + (i + 2).ToString() + " !<br/>";
                }

                // Every branch below that finds a setup appends its id to strSetupIds as "id,",
                // leaving a trailing comma. That list is passed to the area check later.
                if (ExaminationTypeId == 1 || ExaminationTypeId == 6 || ExaminationTypeId == 7)
                {
                    // For these types every row must name an existing sub-location. Rounds are
                    // matched by title within that location.
                    DataRow[] drSetup = drLocation.Length > 0 ? SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SetupName) + "' and LocationId = " + drLocation[0].ItemArray[0]) : new DataRow[0];
                    if (drSetup.Length > 0)
                    {
                        if (ReplaceReverseSpecialChar1(SetupName).ToUpper() == ReplaceReverseSpecialChar1(drSetup[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["SetupId"] = drSetup[0].ItemArray[0];

                            //Employee round is duplicate
                            int setupId = int.Parse(drSetup[0].ItemArray[0].ToString());
                            // The setup's group id is the fourth column of the setup lookup row.
                            int setupGroupId = int.Parse(drSetup[0].ItemArray[3].ToString());
                            // The procedure returns a scalar, and a value of 1 means this
                            // participant already has an examination in the same round group. Any
                            // other value adds no message.
                            var check = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagEmployeesBySetupGroup]", CommandType.StoredProcedure,
                                                                                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.BigInt, ParticipantSourceId.ToString()),
                                                                                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, setupId.ToString()),
                                                                                    clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, setupGroupId.ToString())
                                                                                    );
                            if (int.Parse(check.ToString()) == 1)
                            {
                                strMessage1 = strMessage1 + "Employee Examination is already done in same Roundgroup, invalid line no is " + (i + 2).ToString() + " !<br/>";
                            }
                            strSetupIds = strSetupIds + drSetup[0].ItemArray[0] + ",";

                        }
                    }
                }
                else if (ExaminationTypeId == 2)
                {
                    // For type 2, rounds are matched only among setups whose LocationId is 0,
                    // whatever sub-location the row named.
                    DataRow[] drSetup = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SetupName) + "' and LocationId = " + 0);
                    if (drSetup.Length > 0)
                    {
                        if (ReplaceReverseSpecialChar1(SetupName).ToUpper() == ReplaceReverseSpecialChar1(drSetup[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["SetupId"] = drSetup[0].ItemArray[0];
                            //Pre-Employee round is duplicate
                            int setupId = int.Parse(drSetup[0].ItemArray[0].ToString());
                            int setupGroupId = int.Parse(drSetup[0].ItemArray[3].ToString());
                            // The matched sub-location id, or 0 when none matched, is passed only
                            // to the type-2 duplicate procedure.
                            int subLocationId = drLocation.Length > 0 ? int.Parse(drLocation[0].ItemArray[0].ToString()) : 0;
                            var check = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetPreEmployeementEmployeeFlagBySetup]", CommandType.StoredProcedure,
                                                                                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.BigInt, ParticipantSourceId.ToString()),
                                                                                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, setupId.ToString()),
                                                                                    clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, setupGroupId.ToString()),
                                                                                    clConnObj.GetSqlParam("@rSubLocationId", System.Data.SqlDbType.Int, subLocationId.ToString())
                                                                                    );
                            if (int.Parse(check.ToString()) == 1)
                            {
                                strMessage1 = strMessage1 + "Employee Examination is already done in same Roundgroup, invalid line no is " + (i + 2).ToString() + " !<br/>";
                            }
                            strSetupIds = strSetupIds + drSetup[0].ItemArray[0] + ",";
                        }
                    }
                }
                else
                {
                    // Other examination types also match rounds with LocationId 0, but run no
                    // duplicate-round check.
                    DataRow[] drSetup = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SetupName) + "' and LocationId = " + 0);
                    if (drSetup.Length > 0)
                    {
                        if (ReplaceReverseSpecialChar1(SetupName).ToUpper() == ReplaceReverseSpecialChar1(drSetup[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["SetupId"] = drSetup[0].ItemArray[0];
                            strSetupIds = strSetupIds + drSetup[0].ItemArray[0] + ",";
                        }
                    }
                }
                #endregion
                #region Nature of Work
                if (aliasDict.Contains("Nature_Of_Work"))
                {
                    string grp = DetailDt.Rows[i]["Nature_Of_Work"].ToString();
                    grp = grp.Replace("'", "''");
                    // Nature of work, medical agency and target group are compared after entity
                    // decoding. Process and colour vision just below are compared as written.
                    DataRow[] drGrouping = NatureDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(grp) + "'");
                    if (drGrouping.Length > 0)
                    {
                        if (ReplaceReverseSpecialChar1(grp).ToUpper() == ReplaceReverseSpecialChar1(drGrouping[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["NatureId"] = drGrouping[0].ItemArray[0];
                        }
                    }
                }
                #endregion
                #region Medical Agency
                if (aliasDict.Contains("AgencyName"))
                {
                    string Key = DetailDt.Rows[i]["AgencyName"].ToString();
                    Key = Key.Replace("'", "''");
                    DataRow[] drMed = MedicalDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Key) + "'");
                    if (drMed.Length > 0)
                    {
                        if (ReplaceReverseSpecialChar1(Key).ToUpper() == ReplaceReverseSpecialChar1(drMed[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["MedicalId"] = drMed[0].ItemArray[0];
                        }
                    }
                }
                #endregion
                #region Process
                if (aliasDict.Contains("ProcessType"))
                {
                    string Key = DetailDt.Rows[i]["ProcessType"].ToString();
                    Key = Key.Replace("'", "''");
                    DataRow[] drProcess = ProcessDs.Tables[0].Select("Title = '" + Key + "'");
                    if (drProcess.Length > 0)
                    {
                        if (Key.ToUpper() == drProcess[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["ProcessId"] = drProcess[0].ItemArray[0];
                        }

                    }
                }
                #endregion
                #region TargetGroup

                if (aliasDict.Contains("TargetGroup"))
                {
                    string TG = DetailDt.Rows[i]["TargetGroup"].ToString();
                    TG = TG.Replace("'", "''");
                    DataRow[] drTG = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(TG) + "'");
                    if (drTG.Length > 0)
                    {
                        if (ReplaceReverseSpecialChar1(TG).ToUpper() == ReplaceReverseSpecialChar1(drTG[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["TargetGroupId"] = drTG[0].ItemArray[0];
                        }
                    }
                }
                #endregion
                #region ColorVision

                if (aliasDict.Contains("ColorVision"))
                {
                    string CV = DetailDt.Rows[i]["ColorVision"].ToString();
                    CV = CV.Replace("'", "''");
                    DataRow[] drCV = ColorVisionDs.Tables[0].Select("Title = '" + CV + "'");
                    if (drCV.Length > 0)
                    {
                        if (CV.ToUpper() == drCV[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["ColorVisionId"] = drCV[0].ItemArray[0];
                        }
                    }
                }
                #endregion
            }
            #endregion

            #region  Check if Compatible Setups To Parameters

            // bl becomes true when any parameter row with Area 9 or 10 names a column in the
            // sheet, and only then is the area procedure called.
            bool bl = false;
            for (int i = 0; i < TableDs.Tables[0].Rows.Count; i++)
            {
                string parametername = TableDs.Tables[0].Rows[i]["ParameterName"].ToString();
                int flag = int.Parse(TableDs.Tables[0].Rows[i]["Flag"].ToString());
                int Area = int.Parse(TableDs.Tables[0].Rows[i]["Area"].ToString());

                if (Area == 9 || Area == 10)
                {
                    if (aliasDict.Contains(parametername))
                    {
                        bl = true;
                    }
                }

            }
            if (bl == true)
            {
                // The comma-separated setup ids from all matched rows go to pCheckSetupAreaIsDone,
                // and its scalar result becomes the first part of the message.
                strMessage = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckSetupAreaIsDone]", CommandType.StoredProcedure,
                                                                    clConnObj.GetSqlParam("@rSetupIds", SqlDbType.VarChar, -1, strSetupIds)
                                                                    );
            }
            #endregion

            #region Check If Same Employee & Setup & SetupGroup Exists Multiple Times

            string strSetupIdsTmp = "";
            for (int j = 0; j < DetailDt.Rows.Count; j++)
            {
                // Rows whose code did not match all carry "0", so two or more such rows count as
                // duplicates of one another here.
                long ParticipantSourceId = long.Parse(DetailDt.Rows[j]["ParticipantSourceId"].ToString());
                // Every row whose participant appears more than once adds its SetupId to
                // strSetupIdsTmp. For example, three rows for one participant add three ids.
                DataRow[] dtrSkillBand1 = DetailDt.Select("ParticipantSourceId = '" + ParticipantSourceId + "'");
                if (dtrSkillBand1.Length > 1)
                {
                    strSetupIdsTmp = strSetupIdsTmp + DetailDt.Rows[j]["SetupId"] + ",";
                    bl = true;
                }
            }

            // bl carries over from the area check, so pCheckSameSetupGroup also runs when only
            // that check set it, possibly with an empty id list.
            if (bl == true)
            {
                string strMessage3 = strMessage;
                string strMessage4 = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckSameSetupGroup]", CommandType.StoredProcedure,
                                       clConnObj.GetSqlParam("@rSetupIds", SqlDbType.VarChar, -1, strSetupIdsTmp)
                                       );
                strMessage = strMessage3 + strMessage4;
            }
            #endregion

            // The order of the final message is area check, then same-group check, then the
            // per-row messages gathered in the loop.
            strMessage = strMessage + strMessage1;
            // Only when every check returned nothing are the merged rows and the parameter table
            // turned into JSON arrays and saved in session.
            if (strMessage == "")
            {
                DetailDs.Tables.Add(DetailDt);

                //Store in a Session
                var dt = clConnObj.DataTableToJSONArray(DetailDt, false);
                var TableDt = clConnObj.DataTableToJSONArray(TableDs.Tables[0], false);
                // The session keys "dtExaminationAll" and "dtTable" hold these JSON arrays for the
                // same user session.
                HttpContext.Session.SetObject("dtExaminationAll", dt);
                HttpContext.Session.SetObject("dtTable", TableDt);
            }
            // Returns the combined message; an empty result means the session was written.
            return strMessage.Trim();
        }
        /// <summary>
        /// Returns the string "true" if the value contains &amp;, &gt;, ", &lt; or '; otherwise
        /// "false". Passing null would throw, because Contains is called on the value.
        /// </summary>
        private static string CheckSpecialChar(string Val)
        {
            string strIsSpecial = "false";
            if (Val.Contains("&") || Val.Contains(">") || Val.Contains("\"") || Val.Contains("<") || Val.Contains("'"))
            {
                strIsSpecial = "true";
            }
            return strIsSpecial;
        }
        /// <summary>
        /// Joins two '+'-separated lists, removes repeated and empty entries, and joins the result
        /// with '+'. For example "A+B" and "B+C" give "A+B+C", and "" and "X" give "X".
        /// </summary>
        private static string ExaluateDiseaseHistory(string DisSelf, string pastHistorySelf)
        {
            string preFillStatemenr = DisSelf + "+" + pastHistorySelf;
            string[] sInp = preFillStatemenr.Split('+');
            // Distinct uses the default ordinal string comparison, so "a" and "A" both stay.
            string[] sFinall = sInp.Distinct().ToArray();
            sFinall = sFinall.Where(x => !string.IsNullOrEmpty(x)).ToArray();
            var sFinalld = string.Join("+", sFinall);
            return sFinalld;
        }

        /// <summary>
        /// Fetches the examination template for the request id ExpId and returns the procedure's
        /// scalar string as JSON. On failure it logs the error and returns an empty string.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(long ExpId)
        {
            string strData = "";
            try
            {
                // The user's read permission for the examination import task is checked here and
                // passed on as @readpermission.
                bool resultReadPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Utilities.ImportExaminationAll, PermissionType.Read);
                string uploadConfValue = "";
                // The upload setting becomes a code: null or "Local Drive" gives "1", "Different
                // Drive" gives "2", and any other value gives "3".
                if (UploadConfiguration == null)
                {
                    uploadConfValue = "1";
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    uploadConfValue = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    uploadConfValue = "2";
                }
                else
                {
                    uploadConfValue = "3";
                }
                // The procedure receives the request id, the permission flag, the upload code and
                // the user's organisation id, and its scalar result is used as the response text.
                strData = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetExaminationTemaplte]", CommandType.StoredProcedure,
                                                                clConnObj.GetSqlParam("@ReqId", SqlDbType.BigInt, ExpId.ToString()),
                                                                clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, resultReadPermission.ToString()),
                                                                clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, uploadConfValue),
                                                                clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                                                                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // strData stays empty if the call threw, so the client always gets a JSON string.
            return new JsonResult(strData);
        }
    }
}
