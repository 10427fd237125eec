/*
 * Imports examination results from an uploaded spreadsheet that arrives as JSON, and separately
 * exports a one-column target-group sheet. OnPostImportExaminations turns the posted JSON into a
 * DataSet and cleans and checks the sheet rows with ValidateImportFile. It then builds lookup
 * tables from the other posted tables and hands everything to meargeDataTable. That method
 * resolves each row's text values to ids and collects messages from stored procedures. When no
 * message comes back, it stores the resolved rows and the parameter table in session; otherwise
 * the messages are returned to the client. OnPostExportTargetGroup loads master records for a
 * fixed menu id and returns their RemarkField values as a downloadable sheet.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportExamination
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Returns the file directly on success. Both the null-master path and the exception path
        /// set a TempData message and fall through to re-render the page.
        /// </summary>
        public async Task<ActionResult> OnPostExportTargetGroup()
        {
            try
            {
                List<CommonMaster> oCommonMaster = new List<CommonMaster>();
                List<CommonMaster> oCommonMasterList = new List<CommonMaster>();
                CommonMaster Cmaster = new CommonMaster();
                // The screen found for the fixed menu id supplies the ScreenId that keys the
                // master-definition lookup.
                Screen ScreenDetails = await SecurityService.GetScreenByMenuId(221216, 0);
                Cmaster.MenuID = ScreenDetails.ScreenId;
                // GetMasterDetails replaces Cmaster with its result, so a null here selects the
                // "No Record Found" branch.
                Cmaster = await CommonMasterService.GetMasterDetails(Cmaster);
                if (Cmaster != null)
                {
                    Cmaster.OrgId = SecuritySession.UserProfile.OrgId;
                    // "*" is passed as both the code and the description filter to BuildQuery,
                    // together with the current user's OrgId.
                    Cmaster.MasterCode = "*";
                    Cmaster.MasterDescription = "*";
                    oCommonMaster = await CommonMasterService.BuildQuery(Cmaster);
                    var Filename = string.Empty; Filename = "TargetGroupMaster.xls";
                    StringBuilder HTML = new StringBuilder();
                    DataSet DS = new DataSet();
                    DataTable dt = new DataTable();
                    dt.Columns.Add("Title");

                    foreach (var Obj in oCommonMaster)
                    {
                        // Adds one row per master record; only RemarkField is written, into the
                        // single "Title" column.
                        dt.Rows.Add(Obj.RemarkField);
                    }

                    DS.Tables.Add(dt);

                    // The DataSet holds just the one table built above, and its byte form is the
                    // file body.
                    byte[] Data = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(DS);
                    return File(Data, "application/text", Filename);
                }
                else
                {
                    TempData["ErrorMessage"] = "No Record Found"; 
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            // Reached only when no file was returned, so the page shows the TempData message.
            return Page();
        }
        /// <summary>
        /// Visits every cell of the sheet table and edits cells in place, so callers see the
        /// cleaned values afterwards. Each blacklist fragment a cell contains adds one message
        /// naming the column and the spreadsheet row i+2: the sheet's header occupies row 1 and i
        /// is zero-based, so i = 0 is reported as row 2. An empty return means no cell matched.
        /// </summary>
        public static string ValidateImportFile(DataTable dt)
        {
            string[] BlackList = new string[] {"<script", "<img", "<?", "</", "?>", "alert(", "<html", "<applet", "<body", "<embed", "<frame", "<frameset", "<style", "<layer", "<link", "<ilayer", "<meta", "<object", "</html", "</applet", "</body", "</embed", "</frame", "</frameset", "</style", "</layer", "</link", "</ilayer", "</meta", "</object"};
            string Msg = "";
            string[] StringsToRemoveFromTheStart = new string[] { "=", "-", "@", "%", "|" };
            DataColumnCollection columns = dt.Columns;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < columns.Count; j++)
                {
                    // validation for xss tag
                    var CoumnName = columns[j].ColumnName;
                    var Val = dt.Rows[i][CoumnName].ToString();
                    // The else branch runs once for every fragment the cell does not contain. It
                    // always encodes the same Val captured above, so the cell ends up encoded
                    // once, not once per pass. A flagged cell is still encoded by the non-matching
                    // passes.
                    for (int B = 0; B < BlackList.Length; B++)
                    {
                        if (Val.Contains(BlackList[B]))
                        {
                            Msg = Msg + "</br>" + CoumnName + " In Excel ( " + (i + 2) + " ) contains html tags";
                        }
                        else
                        {
                            var str = System.Web.HttpUtility.HtmlEncode(Val);
                            var strBuilder = new StringBuilder(str);
                            // Re-allows opening bold and italic tags after encoding and drops
                            // their encoded closing forms. For example, "<b>x" encodes to
                            // "&lt;b&gt;x" and is restored to "<b>x". Any raw "</" in a cell is
                            // already flagged by the blacklist.
                            strBuilder.Replace("&lt;b&gt;", "<b>");
                            strBuilder.Replace("&lt;/b&gt;", "");
                            strBuilder.Replace("&lt;i&gt;", "<i>");
                            strBuilder.Replace("&lt;/i&gt;", "");
                            // Empty or DBNull cells (both give "") are left as stored rather than
                            // being overwritten.
                            if (dt.Rows[i][CoumnName].ToString() != "")
                            {
                                dt.Rows[i][CoumnName] = strBuilder.ToString();
                            }
                        }
                    }

                    //validation for =,-,@,%,|
                    var varCoumnName = columns[j].ColumnName;
                    // Re-reads the cell, so the leading-character check sees the encoded value.
                    // "=SUM(A1)" passes through HtmlEncode unchanged and then becomes "SUM(A1)".
                    var varVal = dt.Rows[i][varCoumnName].ToString();

                    if (!string.IsNullOrEmpty(varVal))
                    {
                        int StrLength = varVal.Length;
                        string firstChar = varVal.Substring(0, 1);
                        // firstChar is taken once, so at most one leading character is removed:
                        // "==1" becomes "=1".
                        for (int m = 0; m < StringsToRemoveFromTheStart.Length; m++)
                        {
                            if (firstChar == StringsToRemoveFromTheStart[m])
                            {
                                // A lone "-" is kept as the value. A longer value loses its
                                // leading dash, so "-5" becomes "5". The other four characters are
                                // removed even when they are the whole value, leaving "".
                                if ((StringsToRemoveFromTheStart[m] == "-" && StrLength > 1) || (StringsToRemoveFromTheStart[m] != "-"))
                                {
                                    string str = varVal;
                                    str = str.Remove(0, 1);
                                    dt.Rows[i][varCoumnName] = str;
                                }
                            }
                        }
                    }
                }
            }
            // Each message is prefixed with "</br>" for display, so several hits appear on
            // separate lines.
            return Msg;
        }
        /// <summary>
        /// Turns ampersand entity forms back into characters so sheet text and master titles can be
        /// compared in meargeDataTable. "&amp;amp;" is handled first; for example, "A &amp;amp; B"
        /// becomes "A &amp; B".
        /// </summary>
        private static string ReplaceReverseSpecialChar1(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            str = str.Replace("amp;", "");
            return str;
        }
        /// <summary>
        /// Returns the strings "true" or "false" rather than a bool. The result is "false" if the
        /// value contains any of &amp; &gt; " &lt; ', does not parse as an int, or is above 256. So
        /// "256" gives "true" and "257" gives "false", and a negative such as "-5" also gives
        /// "true".
        /// </summary>
        public static string ValidateAudiometryDatas(string ParameterValue)
        {
            string ValidationMsg = "true";
            int CheckInt;
            string CheckSpecial = CheckSpecialChar(ParameterValue);
            if (CheckSpecial == "true")
            {
                ValidationMsg = "false";
            }
            if (!int.TryParse(ParameterValue, out CheckInt))
            {
                ValidationMsg = "false";
            }
            else if (int.Parse(ParameterValue) > 256)
            {
                ValidationMsg = "false";
            }
            return ValidationMsg;
        }
        /// <summary>
        /// Rewrites the five characters into '#'-prefixed forms, for example "a&lt;b" becomes
        /// "a#lt;b". "&amp;" is replaced first, and the inserted forms contain none of the later
        /// characters, so nothing is replaced twice.
        /// </summary>
        private static string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }
        /// <summary>
        /// Copies the sheet rows into DetailDt and appends id columns that default to "0". For each
        /// row it looks up text values with DataTable.Select and confirms the first hit by a
        /// trimmed, case-insensitive comparison against column 1, then takes column 0 as the id.
        /// Setup ids are collected for the procedure checks. The result is the trimmed
        /// concatenation of every message returned, and session data is written only when that
        /// result is empty.
        /// </summary>
        public async Task<string> meargeDataTable(DataSet TableDs, DataSet ListDs, DataSet CodeDs, DataSet LocationDs, DataSet SetupDs, DataSet NatureDs, DataSet ExcelDs, DataSet MedicalDs,
            DataSet ProcessDs, DataSet TargetGroupDs, DataSet ColorVisionDs, DataSet RemarkDs, int ExaminationTypeId)
        {
            var Msgs = "";
            var MsgsNew = "";
            // Holds the sheet's own columns, so the columns.Contains checks below test which
            // optional columns the upload has, not the appended id columns.
            var columns = ExcelDs.Tables[0].Columns;
            DataSet DetailDs = new DataSet();
            DataTable DetailDt = new DataTable();
            var pds = await objExam.GetParameterDS();
            var dsRemark = pds;
            foreach (DataColumn column in ExcelDs.Tables[0].Columns)
            {
                // Every sheet column is added first and as a string, so the positional ItemArray
                // copy below lines up with them.
                DetailDt.Columns.Add(new DataColumn(column.ColumnName, typeof(System.String)));
            }
            var CompIdvCol = new DataColumn("ParticipantSourceId", typeof(System.String));
            // Because the id columns come after the sheet columns, rows added from the sheet leave
            // them at their default "0". A lookup that finds nothing therefore leaves "0" in
            // place.
            CompIdvCol.DefaultValue = "0";
            DetailDt.Columns.Add(CompIdvCol);

            var LocCode = new DataColumn("LocationId", typeof(System.String));
            LocCode.DefaultValue = "0";
            DetailDt.Columns.Add(LocCode);

            var SetUpCode = new DataColumn("SetupId", typeof(System.String));
            SetUpCode.DefaultValue = "0";
            DetailDt.Columns.Add(SetUpCode);

            var NatureCode = new DataColumn("NatureId", typeof(System.String));
            NatureCode.DefaultValue = "0";
            DetailDt.Columns.Add(NatureCode);
            var MedicalCode = new DataColumn("MedicalId", typeof(System.String));
            MedicalCode.DefaultValue = "0";
            DetailDt.Columns.Add(MedicalCode);
            var ProcessCode = new DataColumn("ProcessId", typeof(System.String));
            ProcessCode.DefaultValue = "0";
            DetailDt.Columns.Add(ProcessCode);
            var TargetGrpCode = new DataColumn("TargetGroupId", typeof(System.String));
            TargetGrpCode.DefaultValue = "0";
            DetailDt.Columns.Add(TargetGrpCode);

            var ColorVisionCode = new DataColumn("ColorVisionId", typeof(System.String));
            ColorVisionCode.DefaultValue = "0";
            DetailDt.Columns.Add(ColorVisionCode);

            var RemarkCode = new DataColumn("LeftAcRemarkId", typeof(System.String));
            RemarkCode.DefaultValue = "0";
            DetailDt.Columns.Add(RemarkCode);

            var RemarkCode1 = new DataColumn("RightAcRemarkId", typeof(System.String));
            RemarkCode1.DefaultValue = "0";
            DetailDt.Columns.Add(RemarkCode1);

            // DoctorId is numeric and receives a value only from the doctor query further down.
            var DoctorCode = new DataColumn("DoctorId", typeof(Int64));
            RemarkCode1.DefaultValue = "0";
            DetailDt.Columns.Add(DoctorCode);

            foreach (DataRow row in ExcelDs.Tables[0].Rows)
            {
                // Copies values by position into the leading sheet columns of DetailDt.
                DetailDt.Rows.Add(row.ItemArray);
            }
            var strSetupIds = "";
            for (int i = 0; i < DetailDt.Rows.Count; i++)
            {
                var SetupName = DetailDt.Rows[i]["Round"].ToString();
                // Doubles single quotes because these values are embedded in DataTable.Select
                // filter strings, where '' stands for one quote. For example, "O'Brien" becomes
                // "O''Brien".
                SetupName = SetupName.Replace("'", "''");
                var StoreLocation = DetailDt.Rows[i]["SubLocation"].ToString();
                StoreLocation = StoreLocation.Replace("'", "''");
                var Code = DetailDt.Rows[i]["Code"].ToString();
                Code = Code.Replace("'", "''");
                Int64 ParticipantSourceId = 0;
                var drCode = CodeDs.Tables[0].Select("Code = '" + Code.ToUpper() + "'");
                var LeftAcRemark = "";
                var RightAcRemark = "";
                var Doctor = "";
                if (columns.Contains("Left_acRemark"))
                {
                    LeftAcRemark = DetailDt.Rows[i]["Left_acRemark"].ToString();
                    LeftAcRemark = LeftAcRemark.Replace("'", "''");
                }
                if (columns.Contains("Right_acRemark"))
                {
                    RightAcRemark = DetailDt.Rows[i]["Right_acRemark"].ToString();
                    RightAcRemark = RightAcRemark.Replace("'", "''");
                }
                if (columns.Contains("Doctor"))
                {
                    // The doctor name is trimmed and lowercased before it is sent as a query
                    // parameter.
                    Doctor = DetailDt.Rows[i]["Doctor"].ToString().Trim().ToLower();
                }
                if (LeftAcRemark != string.Empty)
                {
                    // Maps two sheet spellings, compared case-insensitively, onto the titles used
                    // for the lookup. For example, "NORMAL HEARING" becomes "Normal".
                    if (LeftAcRemark.ToUpper() == "Normal hearing".ToUpper())
                    {
                        LeftAcRemark = "Normal";
                    }
                    else if(LeftAcRemark.ToUpper() == "Conductive hearing loss".ToUpper())
                    {
                        LeftAcRemark = "Conduction hearing loss";
                    }
                    // A hit is accepted only if its column 1 also equals the remark ignoring case
                    // and trailing spaces. If the first match is (5, "Normal"), LeftAcRemarkId
                    // becomes 5.
                    var drLAC = RemarkDs.Tables[0].Select("Title = '" + LeftAcRemark + "'");
                    if (drLAC.Length != 0)
                    {
                        if (LeftAcRemark.ToUpper() == drLAC[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["LeftAcRemarkId"] = drLAC[0].ItemArray[0];
                        }
                    }
                }
                // Applies the same spelling mapping and lookup to the right-ear remark.
                if (RightAcRemark != string.Empty)
                {
                    if (RightAcRemark.ToUpper() == "Normal hearing".ToUpper())
                    {
                        RightAcRemark = "Normal";
                    }
                    else if (RightAcRemark.ToUpper() == "Conductive hearing loss".ToUpper())
                    {
                        RightAcRemark = "Conduction hearing loss";
                    }
                    var drLAC = RemarkDs.Tables[0].Select("Title = '" + RightAcRemark + "'");
                    if (drLAC.Length != 0)
                    {
                        if (RightAcRemark.ToUpper() == drLAC[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["RightAcRemarkId"] = drLAC[0].ItemArray[0];
                        }
                    }
                }
                if (!string.IsNullOrEmpty(Doctor)) 
                {
                    var drId = (long)0;
                    var ds = new DataSet();
                    if (!string.IsNullOrEmpty(Doctor)) 
                    {
                        // Sends the current user's OrgId and the doctor name as parameters. Column
                        // 1 of the first returned row is read as the doctor id.
                        var SysQry = mr.aqsq.s;
                        ds = await clConnObj.getDataSetAsync(SysQry, CommandType.Text,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@DoctorName", SqlDbType.VarChar, Doctor ?? ""));
                    }
                    // If the query returns no row, DoctorId is left unset.
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        drId = Convert.ToInt64(ds.Tables[0].Rows[0][1].ToString());
                        DetailDt.Rows[i]["DoctorId"] = drId;
                    }
                }
                // The participant id comes from column 0 of the Code match. It is also kept in the
                // local ParticipantSourceId for the setup-group procedure below, and stays 0 when
                // the code is not found.
                if (drCode.Length != 0)
                {
                    if (Code.ToUpper() == drCode[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        DetailDt.Rows[i]["ParticipantSourceId"] = drCode[0].ItemArray[0];
                        ParticipantSourceId = long.Parse(drCode[0].ItemArray[0].ToString());
                    }
                }
                // Decodes entity forms on both the sheet value and the stored title before
                // comparing them, and uses only the first match.
                var drLoc = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(StoreLocation) + "'");
                if (drLoc.Length != 0)
                {
                    if (ReplaceReverseSpecialChar1(StoreLocation).ToUpper() == ReplaceReverseSpecialChar1(drLoc[0].ItemArray[1].ToString().Trim()).ToUpper())
                    {
                        DetailDt.Rows[i]["LocationId"] = drLoc[0].ItemArray[0];
                    }
                }
                // For examination types 1, 6 and 7, setups are searched only within the matched
                // location, and a row with no location match gets no setup. Other types search
                // setups stored with LocationId 0.
                if (ExaminationTypeId == 1 || ExaminationTypeId == 6 || ExaminationTypeId == 7)
                {
                    var drSetup = drLoc.Length != 0
                        ? SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SetupName) + "' and LocationId = " + drLoc[0].ItemArray[0])
                        : new DataRow[0];
                    if (drSetup.Length != 0)
                    {
                        if (ReplaceReverseSpecialChar1(SetupName).ToUpper() == ReplaceReverseSpecialChar1(drSetup[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["SetupId"] = drSetup[0].ItemArray[0];

                            var setupId = int.Parse(drSetup[0].ItemArray[0].ToString());
                            // Reads column 3 as the setup group, which matches the column order
                            // SetupId, Title, ExaminationType, SetupGroupId built in
                            // OnPostImportExaminations.
                            var groupId = int.Parse(drSetup[0].ItemArray[3].ToString());

                            // Runs once per row whose setup matched. A scalar of 1 appends a row
                            // message that cites the sheet row as i+2.
                            var validate = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagEmployeesBySetupGroup]", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rCode", SqlDbType.BigInt, ParticipantSourceId.ToString()),
                                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, setupId.ToString()),
                                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, groupId.ToString())
                                );
                            if (int.Parse(validate.ToString()) == 1)
                            {
                                MsgsNew = MsgsNew + mr.ascd.s + (i + 2) + " ! <br/><br/>";
                            }
                            // Builds a comma-terminated list that keeps duplicates, for example
                            // "12,12,15,".
                            strSetupIds = strSetupIds + drSetup[0].ItemArray[0] + ",";
                        }
                    }
                }
                else
                {
                    var drSetup = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SetupName) + "' and LocationId = " + 0);
                    if (drSetup.Length != 0)
                    {
                        if (ReplaceReverseSpecialChar1(SetupName).ToUpper() == ReplaceReverseSpecialChar1(drSetup[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["SetupId"] = drSetup[0].ItemArray[0];
                            strSetupIds = strSetupIds + drSetup[0].ItemArray[0] + ",";
                        }
                    }
                }

                // Each optional column is resolved only when the uploaded sheet contains it.
                // Otherwise its id column stays "0".
                if (columns.Contains("Nature_Of_Work"))
                {
                    var Card = DetailDt.Rows[i]["Nature_Of_Work"].ToString();
                    Card = Card.Replace("'", "''");
                    var drNOW = NatureDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Card) + "'");
                    if (drNOW.Length != 0)
                    {
                        if (ReplaceReverseSpecialChar1(Card).ToUpper() == ReplaceReverseSpecialChar1(drNOW[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["NatureId"] = drNOW[0].ItemArray[0];
                        }
                    }
                }
                if (columns.Contains("AgencyName"))
                {
                    var Med = DetailDt.Rows[i]["AgencyName"].ToString();
                    Med = Med.Replace("'", "''");
                    var drMed = MedicalDs.Tables[0].Select("Title = '" + Med + "'");
                    if (drMed.Length != 0)
                    {
                        if (Med.ToUpper() == drMed[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["MedicalId"] = drMed[0].ItemArray[0];
                        }
                    }
                }
                if (columns.Contains("ProcessType"))
                {
                    var Process = DetailDt.Rows[i]["ProcessType"].ToString();
                    Process = Process.Replace("'", "''");
                    var drprocess = ProcessDs.Tables[0].Select("Title = '" + Process + "'");
                    if (drprocess.Length != 0)
                    {
                        if (Process.ToUpper() == drprocess[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["ProcessId"] = drprocess[0].ItemArray[0];
                        }
                    }
                }
                // Target group titles are entity-decoded on both sides before comparing, as
                // locations and setups are.
                if (columns.Contains("TargetGroup"))
                {
                    var TargetGrp = DetailDt.Rows[i]["TargetGroup"].ToString();
                    TargetGrp = TargetGrp.Replace("'", "''");
                    var drTargetGrp = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(TargetGrp) + "'");
                    if (drTargetGrp.Length != 0)
                    {
                        if (ReplaceReverseSpecialChar1(TargetGrp).ToUpper() == ReplaceReverseSpecialChar1(drTargetGrp[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["TargetGroupId"] = drTargetGrp[0].ItemArray[0];
                        }
                    }
                }
                if (columns.Contains("TargetGroup"))
                {
                    var TargetGrp = DetailDt.Rows[i]["TargetGroup"].ToString();
                    TargetGrp = TargetGrp.Replace("'", "''");
                    var drTargetGrp = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(TargetGrp) + "'");
                    if (drTargetGrp.Length != 0)
                    {
                        if (ReplaceReverseSpecialChar1(TargetGrp).ToUpper() == ReplaceReverseSpecialChar1(drTargetGrp[0].ItemArray[1].ToString().Trim()).ToUpper())
                        {
                            DetailDt.Rows[i]["TargetGroupId"] = drTargetGrp[0].ItemArray[0];
                        }
                    }
                }
                // Color vision, like agency name and process type, is compared without entity
                // decoding.
                if (columns.Contains("ColorVision"))
                {
                    var ColorVision = DetailDt.Rows[i]["ColorVision"].ToString();
                    ColorVision = ColorVision.Replace("'", "''");
                    var drColorVision = ColorVisionDs.Tables[0].Select("Title = '" + ColorVision + "'");
                    if (drColorVision.Length != 0)
                    {
                        if (ColorVision.ToUpper() == drColorVision[0].ItemArray[1].ToString().Trim().ToUpper())
                        {
                            DetailDt.Rows[i]["ColorVisionId"] = drColorVision[0].ItemArray[0];
                        }
                    }
                }

            }
            var flag = false;
            // Sets flag when any parameter of Area 9 or 10 appears as a column in the sheet. In
            // that case the collected setup ids are checked by the first procedure.
            for (int y = 0; y < TableDs.Tables[0].Rows.Count; y++)
                {
                var ParameterName = TableDs.Tables[0].Rows[y]["ParameterName"].ToString();
                int ClinicalFlag = int.Parse(TableDs.Tables[0].Rows[y]["Flag"].ToString());
                int Area = int.Parse(TableDs.Tables[0].Rows[y]["Area"].ToString());
                if (Area == 9 || Area == 10)
                {
                    if (columns.Contains(ParameterName))
                    {
                        flag = true;
                    }
                }
            }
            if (flag == true)
            {
                // The scalar this procedure returns becomes the start of the message text.
                Msgs = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckSetupAreaIsDone]", CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rSetupIds", SqlDbType.VarChar, -1, strSetupIds)
                          );
            }
            var SetupIdUnique = "";
            // Finds participants that appear in more than one row and adds each such row's setup
            // id to SetupIdUnique. Unmatched rows all hold "0", so two unmatched rows also count
            // as repeats.
            for (int i = 0; i < DetailDt.Rows.Count; i++)
            {
                var Id = long.Parse((DetailDt.Rows[i]["ParticipantSourceId"]).ToString());
                var drUnique = DetailDt.Select("ParticipantSourceId = '" + Id + "'");
                if (drUnique.Length > 1) 
                {
                    SetupIdUnique = SetupIdUnique + DetailDt.Rows[i]["SetupId"] + ",";
                    flag = true;
                }
                
            }
            // flag may already be true from the area check, so this procedure can run even when
            // SetupIdUnique is empty.
            if (flag == true)
            {
                var MsgOne = Msgs;
                var MsgTwo = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckSameSetupGroup]", CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rSetupIds", SqlDbType.VarChar, -1, SetupIdUnique)
                      );
                Msgs = MsgOne + MsgTwo;
            }
            // Row-level messages from the setup-group checks are appended after the procedure
            // messages.
            Msgs = Msgs + MsgsNew;
            // The resolved rows and the parameter table are stored in session as JSON arrays only
            // when every check returned nothing.
            if (Msgs == "")
            {
                DetailDs.Tables.Add(DetailDt);
                var dtExaminationAll = clConnObj.DataTableToJSONArray(DetailDt, false);
                var dt = clConnObj.DataTableToJSONArray(TableDs.Tables[0], false);

                HttpContext.Session.SetObject("dtExaminationAll", dtExaminationAll);
                HttpContext.Session.SetObject("dtTable", dt);
            }

            // An empty result means the import passed every check.
            Msgs = Msgs.Trim();
            return Msgs;
        }
        /// <summary>
        /// Reads the posted JSON into a DataSet whose tables are used by index. Table 1 holds
        /// participants, 2 locations, 3 setups and 4 the sheet rows. Table 5 holds the examination
        /// type, and tables 6 and 8 to 12 each hold a master list as JSON in the first row.
        /// Validation messages are returned before any lookup is built.
        /// </summary>
        public async Task<JsonResult> OnPostImportExaminations([FromBody] object _str)
        {
            var sendCorrectFormat = _str.ToString();
            DataSet dt = clConnObj.ConvertJSONToDataSet(sendCorrectFormat);

            // ValidateImportFile edits dt.Tables[4] in place, so the encoded and stripped values
            // are the ones copied into ExcelDs below.
            var ValidationMsg = ValidateImportFile(dt.Tables[4]);
            if (!string.IsNullOrEmpty(ValidationMsg))
            {
                return new JsonResult(ValidationMsg);
            }
            DataSet ListDs = new DataSet();
            DataSet TableDs = new DataSet();
            DataSet CodeDs = new DataSet();
            DataSet LocationDs = new DataSet();
            DataSet SetupDs = new DataSet();
            DataSet NatureDs = new DataSet();
            DataSet ExcelDs = new DataSet();

            DataSet MedicalDs = new DataSet();
            DataSet ProcessDs = new DataSet();
            DataSet TargetGroupDs = new DataSet();
            DataSet ColorVisionDs = new DataSet();
            DataSet RemarkDs = new DataSet();

            var p = await objExam.GetExaminationParameterList();
            ListDs = p;
            var pds = await objExam.GetParameterDS();
            TableDs = pds;
            var Condition = new[] { "ParticipantSourceId", "StaffCode", "ParametersJson" };
            // ToTable(true, ...) keeps distinct rows of these columns. StaffCode is renamed so the
            // "Code = ..." filter in meargeDataTable works, leaving ParticipantSourceId in column
            // 0 and Code in column 1.
            var uniqueRecords = new DataView(dt.Tables[1]).ToTable(true, Condition);
            uniqueRecords.Columns["StaffCode"].ColumnName = "Code";
            CodeDs.Tables.Add(uniqueRecords);
            var Conditionn = new[] { "LocationId", "Title" };
            // Keeps distinct id/title pairs, with the id in column 0 and the title in column 1 as
            // meargeDataTable reads them.
            var uniqueRecords1 = new DataView(dt.Tables[2]).ToTable(true, Conditionn);
            var uniqueView = uniqueRecords1.DefaultView;
            uniqueView.Sort = "Title DESC";
            LocationDs.Tables.Add(uniqueView.Table);
            var Condition2 = new[] { "SetupId", "Title", "ExaminationType", "SetupGroupId" };
            // The column order puts SetupGroupId at index 3, where meargeDataTable reads it.
            var uniqueRecords2 = new DataView(dt.Tables[3]).ToTable(true, Condition2);
            SetupDs.Tables.Add(uniqueRecords2);

            // Each master list is a nested JSON string in the first row, parsed into its own
            // DataSet. meargeDataTable reads column 0 of these as the id and column 1 as the
            // title.
            NatureDs = clConnObj.ConvertJSONToDataSet(dt.Tables[6].Rows[0]["CommonMasterJson"].ToString());
            MedicalDs = clConnObj.ConvertJSONToDataSet(dt.Tables[8].Rows[0]["CommonMasterJson"].ToString());
            ProcessDs = clConnObj.ConvertJSONToDataSet(dt.Tables[9].Rows[0]["CommonMasterJson"].ToString());
            TargetGroupDs = clConnObj.ConvertJSONToDataSet(dt.Tables[10].Rows[0]["CommonMasterJson"].ToString());
            ColorVisionDs = clConnObj.ConvertJSONToDataSet(dt.Tables[11].Rows[0]["CommonMasterJson"].ToString());
            RemarkDs = clConnObj.ConvertJSONToDataSet(dt.Tables[12].Rows[0]["CommonMasterJson"].ToString());
            // Copy is needed because a DataTable that already belongs to one DataSet cannot be
            // added to another.
            ExcelDs.Tables.Add(dt.Tables[4].Copy());
            // Sets the page's ExaminationTypeId from the first row of table 5 before it is passed
            // to the merge.
            ExaminationTypeId = Convert.ToInt32(dt.Tables[5].Rows[0]["ExaminationTypeId"].ToString());
            var Msgs = await meargeDataTable(TableDs, ListDs, CodeDs, LocationDs, SetupDs, NatureDs, ExcelDs, MedicalDs, ProcessDs, TargetGroupDs, ColorVisionDs, RemarkDs, ExaminationTypeId);
            return new JsonResult(Msgs);
        }
        /// <summary>
        /// Returns the string "true" when any of the five characters &amp; &gt; " &lt; ' occurs,
        /// and "false" otherwise.
        /// </summary>
        private static string CheckSpecialChar(string Val)
        {
            string Msg = "false";
            if (Val.Contains("&") || Val.Contains(">") || Val.Contains("\"") || Val.Contains("<") || Val.Contains("'"))
            {
                Msg = "true";
            }
            return Msg;
        }
        /// <summary>
        /// Merges two '+'-separated lists, keeping the first occurrence of each item in order and
        /// dropping empty items. For example, "A+B" and "B+C" give "A+B+C", and "" and "A" give
        /// "A". Distinct is case-sensitive, so "a" and "A" are both kept.
        /// </summary>
        private static string ExaluateDiseaseHistory(string DisSelf, string pastHistorySelf) 
        {
            string value = DisSelf + "+" + pastHistorySelf;
            string[] input = value.Split('+');
            string[] output = input.Distinct().ToArray();
            output = output.Where(x => !string.IsNullOrEmpty(x)).ToArray();
            return string.Join("+", output);
        }
    }
    
}
