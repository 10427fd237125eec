/*
 * Backs the first aid inspection page: it loads inspection details and the first aid items on
 * offer, saves an inspection posted as JSON, lists and deletes its attached documents, and builds
 * PDF report requests. Most database calls are scoped by the organisation, store location,
 * location or user read from SessionHelper.SecuritySession.UserProfile, so a signed-in profile
 * must exist before they run. Saving goes through FirstAidInspectionDB, and DisplayMessage turns
 * its result code into a one-entry code-to-message dictionary for the page. Documents and reports
 * go through clConn stored procedures and CommonFunction, with the "Utility.UploadConfiguration"
 * user setting choosing between the web content folder, a configured drive path and Azure storage.
 * Saves, document deletions and report views are written to the audit log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

using Newtonsoft.Json;

using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;


namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.FirstAidInspection
{
    public partial class FirstAidInspectionCommon
    {
        /// <summary>
        /// Passed to every clConn, CommonFunction and FirstAidInspectionDB instance this class
        /// builds.
        /// </summary>
        readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Supplies WebRootPath, the base of the local content folder that deleteDocs deletes from.
        /// </summary>
        readonly IWebHostEnvironment environment;
        /// <summary>
        /// Used here only to build CommonFunction.
        /// </summary>
        readonly IConfiguration configuration;
        private LordeFen.Core.Common.clConn clConnObj
        {
            // A fresh clConn is created on every access, so each call below gets its own helper
            // instance.
            get { return new clConn(strConnectionString); }
        }

        public LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction
        {
            // Also rebuilt on every access; OnPostProcessRequest may create two instances in one
            // request.
            get { return new LordeFen.Web.Pages.Pages.Common.CommonFunction(strConnectionString, configuration); }
        }

        public FirstAidInspectionCommon(IOptions<LordeFen.Core.ConnectionStrings> strConnectionString, IWebHostEnvironment _environment, IConfiguration configuration)
        {
            this.strConnectionString = strConnectionString;
            this.environment = _environment;
            this.configuration = configuration;
        }
        /// <summary>
        /// Rebuilt on every access, like clConnObj.
        /// </summary>
        private FirstAidInspectionDB _firstAidInspectionDB
        {
            get { return new FirstAidInspectionDB(this.strConnectionString); }
        }
      /// <summary>
      /// Looks up the detail rows of one inspection for the current store location and
      /// organisation. Any exception is logged and an empty list is returned, so callers cannot
      /// tell a failure from an inspection with no rows.
      /// </summary>
      public async Task<List<FirstAidMaster>> GetFirstAidList(long FAIId)
        {
            List<FirstAidMaster> FirstAidInspectionDetailList = new List<FirstAidMaster>();
            try
            {
                FirstAidMaster FirstAidInspectionDetailData = new FirstAidMaster();
                FirstAidInspectionDetailData.FirstAidInspectionId = FAIId;
                FirstAidInspectionDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                FirstAidInspectionDetailData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                FirstAidInspectionDetailList = await _firstAidInspectionDB.GetFirstAidInspectionDetail(FirstAidInspectionDetailData);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return FirstAidInspectionDetailList;
        }

        /// <summary>
        /// Lists first aid records for the current store location and organisation, with no
        /// inspection id set. Unlike GetFirstAidList there is no try block, so database errors
        /// reach the caller.
        /// </summary>
        public async Task<List<FirstAidMaster>> GetAvailableFirstAidMaster()
        {
            FirstAidMaster FirstAidInspectionDetailData = new FirstAidMaster();
            FirstAidInspectionDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            FirstAidInspectionDetailData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            var AllAvailableFirstAidInspection = await _firstAidInspectionDB.FirstAidInspectionGetDetail(FirstAidInspectionDetailData);
            return AllAvailableFirstAidInspection;
        }

        /// <summary>
        /// Maps a save result code to a dictionary with one entry whose key is the code as text,
        /// for example code 1 gives {"1": "Save Successfully"}. Code -101 passes the result's own
        /// Message through, 0, -300, -607, -639 and -640 share one generic error text, and any
        /// other code returns an empty dictionary.
        /// </summary>
        public async Task<Dictionary<string, string>> DisplayMessage(Result ResultData)
        {
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            switch (ResultData.Code)
            {
                case 1:
                    keyValuePairs.Add(ResultData.Code.ToString(), "Save Successfully");
                    // The audit entry is written only after a successful save and only when the
                    // profile has a session id; the record id from the result is logged both as a
                    // number and as text.
                    if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId))
                        await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                       282, "Save", ResultData.Id, "Id: " + ResultData.Id, 3, 2023, false, false);
                    break;
                case 0:
                    keyValuePairs.Add(ResultData.Code.ToString(), "Error on Saving data");
                    break;
                case -101:
                    keyValuePairs.Add(ResultData.Code.ToString(), ResultData.Message);
                    break;

                case -300:
                    keyValuePairs.Add(ResultData.Code.ToString(), "Error on Saving data");
                    break;
                case -607:
                    keyValuePairs.Add(ResultData.Code.ToString(), "Error on Saving data");
                    break;
                case -639:
                    keyValuePairs.Add(ResultData.Code.ToString(), "Error on Saving data");
                    break;
                case -640:
                    keyValuePairs.Add(ResultData.Code.ToString(), "Error on Saving data");
                    break;
            }
            return keyValuePairs;
        }

        /// <summary>
        /// Fetches the document list of one inspection through a stored procedure, passing the
        /// user's read and delete rights so the procedure can shape its result. Exceptions are not
        /// caught here.
        /// </summary>
        public async Task<DataSet> GetDocumentDatas(Int64 id)
        {
            DataSet returnValue;
            // Both checks use the same task id; the booleans are sent as "True" or "False" text
            // into bit parameters.
            bool readPerm = SecurityHelper.IsTaskPermissionAllowed((TaskId.Procurement)312, PermissionType.Read);
            bool deletePerm = SecurityHelper.IsTaskPermissionAllowed((TaskId.Procurement)312, PermissionType.Delete);
            string ConfVal = "";
            // Maps the upload setting to a numeric flag: missing or "Local Drive" gives "1",
            // "Different Drive" gives "2", and any other text, including "Azure", gives "3".
            // deleteDocs uses the same setting but keeps "3" for "Azure" alone.
            if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
                ConfVal = "1";
            else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Local Drive")
                ConfVal = "1";
            else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Different Drive")
                ConfVal = "2";
            else
                ConfVal = "3";
            DataSet getDocs = await clConnObj.getDataSetAsync(("[sProcurement].[pgetFirstAidInspectionDatas]"), CommandType.StoredProcedure
                , clConnObj.GetSqlParam("@ReqId", SqlDbType.BigInt, Convert.ToString(id)), clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readPerm.ToString())
                , clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletePerm.ToString())
                , clConnObj.GetSqlParam("@orgid", System.Data.SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                , clConnObj.GetSqlParam("@rConfVal", System.Data.SqlDbType.Int, 4, ConfVal)
                );
            returnValue = getDocs;
            return returnValue;
        }

        /// <summary>
        /// Loads the medicines for one first aid record, optionally tied to an existing inspection.
        /// On an exception the error is logged and an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> FetchFirstAidMedicine(string firstaidinspectionid, string firstaidid)
        {
            DataSet ds = new DataSet();
            try
            {
                // A new inspection has no id yet, so an empty value is sent as 0 rather than as an
                // empty bigint parameter.
                if (string.IsNullOrEmpty(firstaidinspectionid))
                    firstaidinspectionid = "0";
                // The source type is always 120 and firstaidid is passed unchanged as the source
                // id; location, store location, organisation and user come from the session.
                ds = await clConnObj.getDataSetAsync(("[sProcurement].[pFirstAidMedicineGet]")
                 , System.Data.CommandType.StoredProcedure
                 , clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString())
                 , clConnObj.GetSqlParam("@rStorelocation", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                 , clConnObj.GetSqlParam("@rorgid", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                 , clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                 , clConnObj.GetSqlParam("@rOtherLocationSourceTypeId", System.Data.SqlDbType.SmallInt, "120")
                 , clConnObj.GetSqlParam("@rOtherLocationSourceId", System.Data.SqlDbType.BigInt, firstaidid)
                 , clConnObj.GetSqlParam("@rFirstAidInspectionId", System.Data.SqlDbType.BigInt, firstaidinspectionid)
                 );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Saves one inspection from a JSON array of three arrays: hidden ids and the medicine
        /// string, header fields, then grid rows. Grid rows that are unticked but already stored
        /// are deleted at once, ticked rows are collected, and the header plus collected rows are
        /// saved in one call. Errors are logged, and the dictionary is returned empty when nothing
        /// was saved or an exception occurred.
        /// </summary>
        public async Task<Dictionary<string, string>> OnPostSaveDatas([FromBody] Object Obj, string FirstAidInspectionHiddenField)
        {
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            int IsCheckedCount = 0;
            FirstAidMaster FirstAidInspection = new FirstAidMaster();
            List<FirstAidMaster> FirstAidInspectionListData = new List<FirstAidMaster>();
            try
            {
                // Obj.ToString() must be JSON text; the dynamic result is then read by property
                // names matching the page's field names.
                dynamic dtl = JsonConvert.DeserializeObject(Obj.ToString());

                long EmployeeId = 0;
                long Id = 0;
                string MedicineString = "";
                // Each pass overwrites the three values, so if the first array holds several
                // objects only the last one counts.
                foreach (var Generalitem in dtl[0]) // for Ist Card Data  
                {
                    EmployeeId = Convert.ToInt64(Generalitem.HiddenEmployeeId);
                    Id = Convert.ToInt64(Generalitem.HiddenFirstAidId);
                    MedicineString = Convert.ToString(Generalitem.hdnmedicinestr);
                }
                // The header is likewise filled from the last object in the second array, and
                // EmployeeId and Id come from the loop above, so the first array must be read
                // before this one.
                foreach (var Generalitem in dtl[1]) // for Ist Card Data  
                {
                    FirstAidInspection.EmployeeId = EmployeeId;
                    FirstAidInspection.InspectionNo = Convert.ToString(Generalitem.InspectionNo);
                    FirstAidInspection.InspectionDate = Convert.ToDateTime(Generalitem.InspectionDate);
                    FirstAidInspection.EmployeeCode = Convert.ToString(Generalitem.txtReference);
                    FirstAidInspection.EmployeeName = Convert.ToString(Generalitem.txtReferenceName);
                    FirstAidInspection.Remark = Convert.ToString(Generalitem.Remark);
                    FirstAidInspection.AdditionalRemark = Convert.ToString(Generalitem.AdditionalRemark);
                    FirstAidInspection.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    FirstAidInspection.CreatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    FirstAidInspection.UpdatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    FirstAidInspection.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    // The medicine string arrives with "#gt;" and "#lt;" in place of angle
                    // brackets; they are restored and the text is wrapped in a MedicineDetails
                    // element, so "#lt;M/#gt;" becomes "<MedicineDetails><M/></MedicineDetails>".
                    FirstAidInspection.Message = "<MedicineDetails>" + MedicineString.Replace("#gt;", ">").Replace("#lt;", "<") + "</MedicineDetails>";
                    FirstAidInspection.FirstAidInspectionId = Id;
                }
                // Rows are handled in order; a row may cause a delete, a save entry, or neither.
                foreach (var Generalitem in dtl[2]) // for Ist Grid Data  
                {
                    IsCheckedCount = 0;
                    if (Convert.ToBoolean(Convert.ToBoolean(Generalitem.IsWellMaintained)) == true)
                        IsCheckedCount++;
                    else
                        IsCheckedCount = 0;
                    // A row that has a stored detail id but is no longer ticked is deleted right
                    // away, before the save below, using the inspection id from
                    // FirstAidInspectionHiddenField rather than the Id read from the JSON. These
                    // deletes stay applied even if the later save fails or nothing is saved.
                    if (Convert.ToInt64(Generalitem.firstAidInspectionDetailId) != 0 && Convert.ToBoolean(Generalitem.SelectCheckBox) == false)
                    {
                        FirstAidMaster _FirstAidMaster = new FirstAidMaster();
                        _FirstAidMaster.FirstAidInspectionDetailId = Convert.ToInt64(Generalitem.firstAidInspectionDetailId);
                        _FirstAidMaster.FirstAidInspectionId = Convert.ToInt64(FirstAidInspectionHiddenField);
                        await _firstAidInspectionDB.DeleteFirstAidInspectionDetailRecord(_FirstAidMaster);
                    }
                    // Only ticked rows with a positive first aid id are saved; a detail id of 0 is
                    // kept as is for rows with no stored detail yet.
                    if (Convert.ToInt32(Generalitem.firstAidId) > 0 && Convert.ToBoolean(Generalitem.SelectCheckBox) == true)
                    {
                        FirstAidMaster _FirstAidMaster = new FirstAidMaster();
                        _FirstAidMaster.FirstAidInspectionDetailId = Convert.ToInt64(Generalitem.firstAidInspectionDetailId);
                        _FirstAidMaster.FirstAidId = Convert.ToInt32(Generalitem.firstAidId);
                        _FirstAidMaster.IsWellMaintained = Convert.ToBoolean(Generalitem.IsWellMaintained);
                        // An empty remark leaves DetailRemark at its default instead of storing an
                        // empty string.
                        if (!string.IsNullOrEmpty(Convert.ToString(Generalitem.Remark)))
                            _FirstAidMaster.DetailRemark = Generalitem.Remark;
                        _FirstAidMaster.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                        FirstAidInspectionListData.Add(_FirstAidMaster);
                    }
                }
                // Save the Record 
                if (FirstAidInspectionListData != null && FirstAidInspectionListData.Count > 0)
                {
                    // Header and detail rows go to the database together, and the result code
                    // decides the message returned to the page.
                    var _ResultData = await _firstAidInspectionDB.CreateFirstAidInspection(FirstAidInspectionListData, FirstAidInspection);
                    keyValuePairs = await DisplayMessage(_ResultData);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return keyValuePairs;
        }

        /// <summary>
        /// Returns the current organisation id as JSON text, or an empty string when no user
        /// profile is loaded.
        /// </summary>
        public IActionResult OnPostGetSession()
        {
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                string OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                return new JsonResult(OrgId);
            }
            return new JsonResult("");
        }

        /// <summary>
        /// Deletes one stored document: a stored procedure is called with the document id and a
        /// storage flag, and its first row names the file to remove from disk or Azure. Errors,
        /// including a row whose file name has no dot, are logged and not passed on.
        /// </summary>
        public async Task deleteDocs(int id)
        {
            try
            {
                string webRoot = environment.WebRootPath;
                string strPath = string.Empty;
                string ConfVal = string.Empty;
                string confFlag = "1";
                // A missing setting is treated as "Local Drive".
                if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
                    ConfVal = "Local Drive";
                else
                    ConfVal = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                // The flag and base path follow the setting: "Local Drive" uses the web root's
                // Content folder with flag 1, "Different Drive" uses the DocumentPath app setting
                // with flag 2, and "Azure" uses flag 3 with no base path. Any other text keeps
                // flag 1 and an empty base path.
                if (ConfVal == null)
                {
                    strPath = webRoot + "/Content/";
                    confFlag = "1";
                }
                else if (ConfVal == "Local Drive")
                {
                    strPath = webRoot + "/Content/";
                    confFlag = "1";
                }
                else if (ConfVal == "Different Drive")
                {
                    strPath = System.Configuration.ConfigurationManager.AppSettings["DocumentPath"] + "/";
                    confFlag = "2";
                }
                else if (ConfVal == "Azure")
                    confFlag = "3";
                // The procedure runs before any file is touched, so the file step depends entirely
                // on the row it returns.
                var deleteDocs = await clConnObj.getDataSetAsync(("[sProcurement].[pdeleteFirstAidInspectionDatas]"), CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4, id.ToString())
                    , clConnObj.GetSqlParam("@flag", System.Data.SqlDbType.SmallInt, confFlag)
                    );

                // When the result has rows, the file name and folder name are read from the first
                // row of the first table.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(deleteDocs) == true)
                {
                    int orgid = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    string truename = Convert.ToString(deleteDocs.Tables[0].Rows[0]["name"]);
                    string LetterTitle = Convert.ToString(deleteDocs.Tables[0].Rows[0]["MaintenenceId"]);
                    // The extension is the text between the first and second dot, so "report.pdf"
                    // gives "pdf" while "a.b.pdf" gives "b"; a name with no dot throws and ends in
                    // the catch block.
                    String extension = truename.Split('.')[1];
                    string filepath1 = "";
                    // For example a local setup with web root "W", organisation 5, folder "12" and
                    // file "a.pdf" gives "W/Content/5/FirstAidInspectionDocuments/12/a.pdf".
                    filepath1 = (strPath + orgid + "/FirstAidInspectionDocuments/" + LetterTitle + "/" + truename);
                    // Files with any of these extensions are left in place, and neither the file
                    // delete nor the audit entry below happens for them.
                    if (extension != "aspx" && extension != "config" && extension != "ashx" && extension != "js" && extension != "css" && extension != "ascx" && extension != "master" && extension != "rpt" && extension != "rdlc" && extension != "cs" && extension != "dll" && extension != "asax" && extension != "xsd")
                    {
                        // Local and drive paths are deleted only if the file exists, so a missing
                        // file is not an error.
                        if (ConfVal != "Azure")
                        {
                            if (System.IO.File.Exists(filepath1))
                            {
                                System.IO.File.Delete(filepath1);
                            }
                        }
                        else
                        {
                            // Azure keys use the same layout as local files but always start at
                            // "Content/" with no base path.
                            string path = "Content/" + @orgid + @"/FirstAidInspectionDocuments/" + @LetterTitle + @"/" + @truename;
                            AzureStorageProvider.DeleteFile(path);
                        }
                        // The audit entry records id 0 and no text, so it does not identify which
                        // document was deleted.
                        await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                            282, "Delete", 0, "", 3, 2023, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Reads one inspection document from Azure storage under the current organisation's folder
        /// and returns what AzureStorageProvider.GetAzureFile gives back. An invalid folder or file
        /// name, or any exception, yields an empty string.
        /// </summary>
        public string GetAzureFile(string LetterTitle, string Code, string Title)
        {
            try
            {
                // Both names must be single path segments so the key cannot step outside the
                // organisation's FirstAidInspectionDocuments folder.
                if (!IsSinglePathSegment(LetterTitle) || !IsSinglePathSegment(Title))
                    return "";
                var DocData = AzureStorageProvider.GetAzureFile("Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/FirstAidInspectionDocuments/" + @LetterTitle + @"/" + @Title);
                return DocData;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Tells whether a value can be used as one folder or file name in a storage path.
        /// </summary>
        private static bool IsSinglePathSegment(string value)
        {
            // Null or empty counts as valid and just leaves an empty segment in the path.
            if (string.IsNullOrEmpty(value))
                return true;
            // "." and "..", and any value holding a forward or back slash, are rejected, so "a/b"
            // and ".." fail while "doc.pdf" passes.
            return value != "." && value != ".." && value.IndexOfAny(new[] { '/', '\\' }) < 0;
        }

        /// <summary>
        /// Returns the raw upload setting, or "Local Drive" when it is not set, for the page to
        /// choose how documents are handled.
        /// </summary>
        public string GetConfiguration()
        {
            string ConfVal = string.Empty;
            if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
                ConfVal = "Local Drive";
            else
                ConfVal = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            return ConfVal;
        }

        /// <summary>
        /// Returns one AdditionalRemark for the current organisation, or null when there is no row
        /// or the value is null.
        /// </summary>
        public async Task<string> LoadAdditionalRemark()
        {
            // A scalar query keeps only the first column of the first row; with no ORDER BY, which
            // inspection's remark that is is not fixed when the organisation has several.
            string sql = "SELECT [AdditionalRemark] FROM sProcurement.tFirstAidInspection WHERE [OrgId] = @OrgId";

            var parameters = new[]
            {
            new SqlParameter("@OrgId", SqlDbType.Int) { Value = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId }
            };

            var result = await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.Text, parameters);

            return result?.ToString();
        }

        /// <summary>
        /// Builds a PDF report request and returns CommonFunction's result as JSON. "Blank" prints
        /// the empty form with report id 10237; any other type prints the given inspection, with
        /// the report id resolved from report settings.
        /// </summary>
        public async Task<IActionResult> OnPostProcessRequest(string InspectionNo, string FirstAidInspectionHiddenField, string ReportType)
        {
            string Result = string.Empty;
            ReportDetail ReportDetailData = new ReportDetail();
            // The blank form is built with no inspection number, so GetParameters adds no
            // inspection id.
            if (ReportType == "Blank")
            {
                GetReportDetailBlank(ReportDetailData, "", "");
                ReportDetailData.ViewMode = "PDF";
                Result = await commonFunction.GetReportDetail(ReportDetailData, 10237);
            }
            else
            {
                // For a filled report the inspection number only decides whether the id parameter
                // is added; the id itself comes from FirstAidInspectionHiddenField.
                GetReportDetail(ReportDetailData, InspectionNo, FirstAidInspectionHiddenField);
                ReportDetailData.ViewMode = "PDF";
                ReportDetailData.Id = 40;
                // Get Reference Id From Report Setting
                string SqlCommandToGetReportSetting = GetReportSetting;
                // The command text in GetReportSetting is run for report 40; it must return at
                // least one row with ReportFormatGroupId, because the parse below throws otherwise
                // and nothing in this method catches it.
                DataSet ReportSettingData = await clConnObj.getDataSetAsync(SqlCommandToGetReportSetting, CommandType.Text, clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 4, ReportDetailData.Id.ToString()));
                short ReportFormatGroupId = Int16.Parse(ReportSettingData.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());

                ReportFormatGroupMaster ReportFormatGrMaster = new ReportFormatGroupMaster();
                ReportFormatGrMaster.LocationId = Int32.Parse(LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString());
                ReportFormatGrMaster.StoreLocationId = Int32.Parse((LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId).ToString());
                // A group id of 0 or less falls back to 20566 both as the group and directly as
                // the report id, so GetReportId is called only when a group is configured.
                ReportFormatGrMaster.ReportFormatGroupId = ReportFormatGroupId > 0 ? ReportFormatGroupId : Convert.ToInt16(20566);
                ReportDetailData.Id = ReportFormatGroupId > 0 ? await commonFunction.GetReportId(ReportFormatGrMaster) : Convert.ToInt16(20566);

                Result = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
            }
            // Convert.ToInt64 gives 0 for a null hidden field but throws for an empty or
            // non-numeric string, so a blank report request also needs the hidden field to be null
            // or numeric.
            await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                282, "View Report", Convert.ToInt64(FirstAidInspectionHiddenField), "View Report", 3, 2023, false, false);
            return new JsonResult(Result);
        }

        /// <summary>
        /// Fills the request for the blank form's stored procedure and dataset type; exceptions are
        /// only logged, leaving the request partly filled.
        /// </summary>
        private void GetReportDetailBlank(ReportDetail reportDetailData, string InspectionNo, string FirstAidInspectionHiddenField)
        {
            try
            {
                // This id matches the one OnPostProcessRequest passes to GetReportDetail for the
                // blank form.
                reportDetailData.Id = 10237;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc reportSProc = new ReportSProc();
                reportSProc.Name = "sProcurement.pRptBlankFirstAidInspection";
                reportSProc.TableName = "pRptBlankFirstAidInspection";
                // Called with empty strings, so only the organisation and store location
                // parameters are produced.
                reportSProc.Parameters = GetParameters(InspectionNo, FirstAidInspectionHiddenField);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetName = "FirstAidInspectionBlank";
                reportDetailData.DataSetType = typeof(Report.Datasets.MaterialManagement.Procurement.FirstAidInspectionBlank);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                reportDetailData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                reportDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Same shape as the blank version but with the filled inspection procedure and dataset;
        /// the id set here is reset to 40 by the caller and later replaced by the resolved report
        /// id.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, string InspectionNo, string FirstAidInspectionHiddenField)
        {
            try
            {
                reportDetailData.Id = 40;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc reportSProc = new ReportSProc();

                reportSProc.Name = "[sProcurement].[pRptFirstAidInspection]";
                reportSProc.TableName = "pRptFirstAidInspection";

                reportSProc.Parameters = GetParameters(InspectionNo, FirstAidInspectionHiddenField);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetName = "FirstAidInspection";
                reportDetailData.DataSetType = typeof(Report.Datasets.MaterialManagement.Procurement.FirstAidInspection);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                reportDetailData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                reportDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds the report procedure's parameters from the session, plus the inspection id when
        /// an inspection number is given.
        /// </summary>
        private List<ReportParameter> GetParameters(string InspectionNo, string FirstAidInspectionHiddenField)
        {
            List<ReportParameter> parameters = new List<ReportParameter>();
            ReportParameter parameter = null;

            parameter = new ReportParameter();
            parameter.Name = "@rOrgId";
            parameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            // Organisation and store location ids are sent typed as strings even though they are
            // numbers.
            parameter.Type = DbType.String;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rStoreLocationId";
            parameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            parameter.Type = DbType.String;
            parameters.Add(parameter);

            // The inspection number only switches this parameter on; the value sent as @rFAIId is
            // the hidden field text, typed Int64.
            if (!string.IsNullOrEmpty(InspectionNo))
            {
                parameter = new ReportParameter();
                parameter.Name = "@rFAIId";
                parameter.Value = FirstAidInspectionHiddenField;
                parameter.Type = DbType.Int64;
                parameters.Add(parameter);
            }

            return parameters;
        }
    }
}
