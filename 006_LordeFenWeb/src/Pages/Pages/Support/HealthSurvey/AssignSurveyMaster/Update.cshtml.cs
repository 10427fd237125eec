/*
 * Backs the edit page for one health-survey assignment. GET only decodes the encoded record id;
 * the page then calls the named handlers to load the assignment, its employees and cascading
 * dropdowns, to search for or import employees, and to save or delete. Save handlers check the
 * edit right and delete handlers check the delete right, both read in the constructor, and return
 * 0 when the right is missing. A successful change writes an audit entry, and the master save also
 * starts an alert in the background. Data access goes through properties that build new helper
 * objects from the connection field on each use, and DataSet results are sent as JSON arrays built
 * from their first table.
 */
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.Support.HealthSurveyDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.AssignSurveyMaster
{
    public class UpdateModel : MasterPageModel
    {
        public readonly IConfiguration Configuration;
        public readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        private readonly IOptions<LordeFen.Core.AppSettings> appSettings;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; set; }
        /// <summary>
        /// Decoded numeric id of the assignment being edited. Only OnGet sets it, so it stays 0 for
        /// every handler request.
        /// </summary>
        public int hdnAssignSurveyMasterId { get; set; }
        public String EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int? hdnParticipantSourceTypeId { get; private set; }
        public int? hdnDepartment { get; private set; }
        public string? hdnReferenceEmployeeId { get; private set; }
        public List<LordeFen.Core.Business.Support.HealthSurveyBE.AssignSurveyMaster> SurveyTemplateMasterList { get; set; }
        private CommonAssignSurveyMaster _commonAssignSurveyMaster
        {
            get
            {
                return new CommonAssignSurveyMaster(strConnectionString, Configuration);
            }
        }
        private AssignSurveyMasterDB _AssignSurveyMasterDB
        {
            get
            {
                return new AssignSurveyMasterDB(strConnectionString, Configuration, appSettings);
            }
        }

        /// <summary>
        /// Used only to turn DataTable results into JSON arrays; each access creates a new
        /// instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        private AlertNotification AlertNotificationClient
        {
            get
            {
                return new AlertNotification(strConnectionString, Configuration, appSettings);
            }
        }
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<LordeFen.Core.AppSettings> appSettings) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(SupportScreenId.HealthSurvey.AssignSurveyMaster, _strConnectionString);
            Configuration = configuration;
            this.appSettings = appSettings;
            // This must come before GetPermission, because every helper property reads this field
            // rather than the injected options.
            strConnectionString = getconnectionstring(configuration);
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // The tuple's items are the create, edit and delete rights, in that order. The
            // handlers below check only edit and delete.
            var _temp = _commonAssignSurveyMaster.GetPermission();
            AllowCreate = _temp.Item1;
            AllowEdit = _temp.Item2;
            AllowDelete = _temp.Item3;
        }
        public void OnGet(string Id)
        {
            // Id arrives encoded; Common.Decode restores it, and Convert.ToInt32 then requires the
            // decoded value to be numeric.
            this.hdnAssignSurveyMasterId = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(Id));
        }

        public async Task<IActionResult> OnGetAssignSurveyMasterDropdownAll(int assignSurveyId)
        {
            try
            {
                DataSet _assignSurveyMasterDropdowns = await _AssignSurveyMasterDB.GetAssignSurveyMasterDropdownAll(assignSurveyId);
                // Only the first table is used. A null or empty result gives an empty JSON string,
                // and an exception, such as a DataSet with no tables, gives the same.
                if (_assignSurveyMasterDropdowns != null && _assignSurveyMasterDropdowns.Tables[0].Rows.Count > 0)
                {
                    return new JsonResult(clConnObj.DataTableToJSONArray(_assignSurveyMasterDropdowns.Tables[0], false));
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostCustomSearchEmployeeList(AssignCustomSearchEmployee assignCustomSearchEmployee)
        {
            try
            {
                Helper _Helper = new Helper(strConnectionString);
                Boolean isShowExaminationLocationEmp = false;
                // The setting Support.IsShowExaminationEmployeeList, read for the user's
                // organisation, decides the flag passed on to the employee search.
                Boolean LocationParameterTemp = Convert.ToBoolean(_Helper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Support.IsShowExaminationEmployeeList"));
                if (LocationParameterTemp == true)
                {
                    isShowExaminationLocationEmp = true;
                }
                DataSet _dsEmployeeCustomSearchList = await _AssignSurveyMasterDB.GetEmployeeCustomSearch(assignCustomSearchEmployee, isShowExaminationLocationEmp);
                if (_dsEmployeeCustomSearchList != null && _dsEmployeeCustomSearchList.Tables[0].Rows.Count > 0)
                {
                    return new JsonResult(clConnObj.DataTableToJSONArray(_dsEmployeeCustomSearchList.Tables[0], false));
                }
                else
                {
                    // No rows yields an empty string, but a failure yields an object with
                    // ResultCode -1, so the client must handle both shapes.
                    return new JsonResult("");
                }

            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult(new { ResultCode = -1, ErrorMessage = "Error in fetching data" });
            }
        }

        public async Task<JsonResult> OnPostImportExcel()
        {

            try
            {
                // Only the first uploaded file is read. If no file is sent, indexing it throws and
                // the catch reports an upload error.
                var uploadedFiles = Request.Form.Files;
                var AssignSurveyId = Convert.ToInt32(Request.Form["AssignSurveyId"]);
                IFormFile _file = uploadedFiles[0];
                string fileName = _file.FileName;

                if (LordeFen.Core.Common.Common.ValidateDefaultExtension(fileName))
                {
                    String filepath = "";
                    var EmployeeListString = "";
                    Boolean hasData = false;
                    // The file is stored in a folder per organisation under a name built from the
                    // fixed prefix, the time as MMddyyyy, 12-hour hhmmss, six fraction-of-second
                    // digits and AM/PM, and then the original extension.
                    String conpath = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/";
                    LordeFen.Core.Common.Common _common = new LordeFen.Core.Common.Common(strConnectionString, null);
                    filepath = "AssignSurveyMaster_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(fileName);
                    string excelPath = Path.Combine(conpath, filepath);
                    // UploadImage gets the name, the form file and the folder and returns a flag.
                    // When it returns false, the upload error is returned; excelPath has to name
                    // that same location for the read below.
                    var Folder = await _common.UploadImage(filepath, _file, conpath);
                    if (Folder)
                    {
                        DataSet importExcelExamEmpBE = Common.Master.ExportToExcel.ExportToExcelCommon.ReadExcelDataSet(excelPath);
                        DataTable dtUploadedTable = importExcelExamEmpBE.Tables[0];
                        // The stored copy is deleted as soon as the sheet is read into memory,
                        // before its content is checked.
                        System.IO.File.Delete(excelPath);
                        if (dtUploadedTable.Columns.Contains("EmployeeCode"))
                        {
                            // Builds a comma-separated list of the non-empty EmployeeCode cells
                            // with a trailing comma, so cells E1, empty, E2 give "E1,E2,". hasData
                            // records whether any code was found.
                            foreach (DataRow dr in dtUploadedTable.Rows)
                            {
                                if (dr["EmployeeCode"] != DBNull.Value && Convert.ToString(dr["EmployeeCode"]) != string.Empty && Convert.ToString(dr["EmployeeCode"]) != "")
                                {
                                    hasData = true;
                                    EmployeeListString = EmployeeListString + Convert.ToString(dr["EmployeeCode"]) + ",";

                                }
                            }
                            if (hasData)
                            {
                                // The code list and the assignment id go to the data layer. An
                                // empty result is reported with the same message as a failed
                                // upload.
                                DataSet _dsEmployeeCustomSearchList = await _AssignSurveyMasterDB.GetImportedEmployeeList(EmployeeListString, AssignSurveyId);
                                if (_dsEmployeeCustomSearchList != null && _dsEmployeeCustomSearchList.Tables[0].Rows.Count > 0)
                                {
                                    return new JsonResult(new { ResultCode = 1, Data = clConnObj.DataTableToJSONArray(_dsEmployeeCustomSearchList.Tables[0], false) });
                                }
                                else
                                {
                                    return new JsonResult(new { ResultCode = -1, ErrorMessage = "Error in file uploading" });
                                }
                            }
                            else
                            {
                                return new JsonResult(new { ResultCode = -1, ErrorMessage = "File doesn't have have data" });
                            }
                        }
                        else
                        {
                            return new JsonResult(new { ResultCode = -1, ErrorMessage = "File doesn't have EmployeeCode columns" });
                        }
                    }
                    else
                    {
                        return new JsonResult(new { ResultCode = -1, ErrorMessage = "Error in file uploading" });
                    }
                }
                else
                {
                    return new JsonResult(new { ResultCode = -1, ErrorMessage = "File is not valid" });
                }
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult(new { ResultCode = -1, ErrorMessage = "Error in file uploading" });
            }
        }
        public async Task<IActionResult> OnGetSurveyTemplateDropdown(Int16 templateType)
        {
            try
            {
                string _ddlTemplate = await _AssignSurveyMasterDB.GetSurveyTemplateDropdown(templateType);
                return new JsonResult(_ddlTemplate);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult("");
            }

        }
        public async Task<IActionResult> OnGetDepartmentByGroupId(int DepartmentGroupId)
        {
            try
            {
                string _Department = await _AssignSurveyMasterDB.GetDepartmentByGroupId(DepartmentGroupId);
                return new JsonResult(_Department);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostAssignSurveyMasterDetailSaveOrUpdate(int Id, String Title, string strAssignSurveyMasterXml, string strAssignSurveyDetailXml)
        {
            try
            {
                // Without the edit right the handler returns 0 and does not save.
                if (!AllowEdit)
                {
                    return new JsonResult(0);
                }
                // Id and Title are not part of the save; they only go into the audit text below.
                // The master and detail data arrive as posted XML strings.
                int Result = await _AssignSurveyMasterDB.SaveOrUpdateAssignSurveyMasterDetail(strAssignSurveyMasterXml, strAssignSurveyDetailXml, 0);
                if (Result > 0)
                {
                    // The alert data is filled from the session on the request thread. SendAlert
                    // then runs on a thread-pool task that is not awaited, so the response does
                    // not wait for it and its failures are not seen here.
                    SMSPredefine Data = new SMSPredefine();
                    Data.ScriptType = "StoredProcedure";
                    Data.UserId = SecuritySession.UserProfile.UserId;
                    Data.OrgId = SecuritySession.UserProfile.OrgId;
                    Data.SourceEvent = "Custom";
                    Data.strAssignSurveyDetailXml = strAssignSurveyDetailXml;
                    _ = Task.Run(() => AlertNotificationClient.SendAlert((short)92, Data, Data.OrgId, Data.UserId));

                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.AssignSurveyMaster, "Updated Assign Survey Master", Result, "Id - " + Id + ", Title - " + Title, 3, 2023);
                    // TempData keeps this message for the next request that reads it.
                    TempData["Message"] = "Assign Survey has been updated Successfully";
                }
                return new JsonResult(Result);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostAssignSurveyDetailSaveOrUpdate(int AssignSurveyId, String Title, string strAssignSurveyDetailXml)
        {
            try
            {
                if (!AllowEdit)
                {
                    return new JsonResult(0);
                }
                // Saves only the employee detail XML for an existing assignment. Unlike the master
                // save, it sends no alert and sets no TempData message.
                int Result = await _AssignSurveyMasterDB.SaveOrUpdateAssignSurveyDetail(AssignSurveyId, strAssignSurveyDetailXml);
                if (Result > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.AssignSurveyMaster, "Updated Assign Survey Details", Result, "Id - " + AssignSurveyId + ", Title - " + Title, 3, 2023);
                }
                return new JsonResult(Result);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnGetVerticalDropdownBySectorId(int SectorId)
        {
            try
            {
                // Sector to vertical, vertical to company group, and group to company form a chain
                // of dependent dropdowns. Each returns the data layer's string, or an empty string
                // on error.
                string _ddlTemplate = await _AssignSurveyMasterDB.GetVerticalDropdownBySectorId(SectorId);
                return new JsonResult(_ddlTemplate);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult("");
            }

        }

        public async Task<IActionResult> OnGetCompanyGroupDropdownByVerticalId(int VerticalId)
        {
            try
            {
                string _ddlTemplate = await _AssignSurveyMasterDB.GetCompanyGroupDropdownByVerticalId(VerticalId);
                return new JsonResult(_ddlTemplate);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult("");
            }

        }

        public async Task<IActionResult> OnGetCompanyDropdownByGroupId(int CompanyGroupId)
        {
            try
            {
                string _ddlTemplate = await _AssignSurveyMasterDB.GetCompanyDropdownByGroupId(CompanyGroupId);
                return new JsonResult(_ddlTemplate);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult("");
            }

        }

        public async Task<IActionResult> OnGetLoadEmployeeListByRoundId(int RoundId)
        {
            try
            {
                Helper _Helper = new Helper(strConnectionString);
                Boolean isShowExaminationLocationEmp = false;
                Boolean LocationParameterTemp = Convert.ToBoolean(_Helper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Support.IsShowExaminationEmployeeList"));
                if (LocationParameterTemp == true)
                {
                    isShowExaminationLocationEmp = true;
                }
                // Uses the same organisation setting as the custom search to decide which
                // employees are listed for the round.
                DataSet _dsEmployeeCustomSearchList = await _AssignSurveyMasterDB.GetLoadEmployeeListByRoundId(RoundId, isShowExaminationLocationEmp);
                if (_dsEmployeeCustomSearchList != null && _dsEmployeeCustomSearchList.Tables[0].Rows.Count > 0)
                {
                    return new JsonResult(clConnObj.DataTableToJSONArray(_dsEmployeeCustomSearchList.Tables[0], false));
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult("");
            }

        }

        public async Task<IActionResult> OnGetAssignSurveyMasterById(int AssignSurveyId)
        {
            try
            {
                DataSet _assignSurveyMasters = await _AssignSurveyMasterDB.GetAssignSurveyMasterById(AssignSurveyId);
                // A result is expected to hold the assignment in its first table and its employees
                // in its second; both are returned together under ResultCode 1.
                if (_assignSurveyMasters != null && _assignSurveyMasters.Tables.Count > 0)
                {
                    return new JsonResult(new { ResultCode = 1, assignSurvey = clConnObj.DataTableToJSONArray(_assignSurveyMasters.Tables[0], false), assignSurveyEmployees = clConnObj.DataTableToJSONArray(_assignSurveyMasters.Tables[1], false) });
                }
                else
                {
                    return new JsonResult(new { ResultCode = -1, assignSurvey = "", assignSurveyEmployees = "" });
                }
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult(new { ResultCode = -1, assignSurvey = "", assignSurveyEmployees = "" });
            }
        }
        public async Task<IActionResult> OnPostDeleteAssignSurveyMaster(string AssignSurveyId)
        {
            try
            {
                if (!AllowDelete)
                {
                    return new JsonResult(0);
                }
                // Convert.ToInt32 throws on a non-numeric id, which the catch turns into -101.
                int ReturnCode = await _AssignSurveyMasterDB.DeleteAssignSurveyMaster(Convert.ToInt32(AssignSurveyId));
                // Code 0 sets an error message. Code 1 sets a success message and, when a session
                // id exists, writes the audit entry. Any other code is returned with no message.
                switch (ReturnCode)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case 1:
                        TempData["Message"] = "Record Deleted";
                        if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.AssignSurveyMaster, "Delete", Convert.ToInt32(AssignSurveyId), "AssignSurveyId-" + AssignSurveyId, 3, 2023);
                        }
                        break;
                }
                return new JsonResult(ReturnCode);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult(-101);
            }
        }
        public async Task<IActionResult> OnPostDeleteAssignSurveyDetail(int AssignSurveyId, Int64 EmployeeId)
        {
            try
            {
                if (!AllowDelete)
                {
                    return new JsonResult(0);
                }
                // The audit entry needs a positive result and a session id. The result is logged
                // as the record id, and the employee id goes into the text.
                long Result = await _AssignSurveyMasterDB.DeleteAssignSurveyDetail(AssignSurveyId, EmployeeId);
                if (Result > 0 && !String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.AssignSurveyMaster, "Deleted Assign survey detail", Convert.ToInt64(Result), "QuestionMasterId-" + EmployeeId, 3, 2023);
                }
                return new JsonResult(Result);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult(-101);
            }
        }
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            // A missing code becomes an empty string, which GetEmployeeDetail answers with
            // EmployeeId 0 and an empty code without querying.
            EmployeeSearch EmployeeDetail = await GetEmployeeDetail(EmployeeCode ?? string.Empty);
            return new JsonResult(EmployeeDetail);
        }
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> objEmployeeData = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    Helper _Helper = new Helper(strConnectionString);
                    EmployeeSearchDB _EmployeeSearchdb = new EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    // When this organisation setting is on, the search is limited to the signed-in
                    // user's location.
                    Boolean LocationParameterTemp = Convert.ToBoolean(_Helper.GetUserConfigurationValueDirect(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, 00, "Support.IsShowExaminationEmployeeList"));
                    if (LocationParameterTemp == true)
                    {
                        EmployeeSearchData.EmployeeLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId;
                    }
                    objEmployeeData = await _EmployeeSearchdb.GetEmployeeDetails(EmployeeSearchData);
                    // Only the first match is used, and with no match the returned code is blank.
                    // An exception is only logged, so the caller gets the object as filled up to
                    // that point.
                    if (objEmployeeData != null && objEmployeeData.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = objEmployeeData[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = objEmployeeData[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = objEmployeeData[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = objEmployeeData[0].ParticipantSourceTypeId;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = "";
                    }
                }


            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
            }
            return EmployeeSearchData;
        }
    }
}
