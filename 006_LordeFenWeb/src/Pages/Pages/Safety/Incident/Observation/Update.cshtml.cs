/*
 * Razor Pages handlers for the screen that shows and edits one incident observation, backed by
 * stored procedures in the safety schema and by the shared CommonObservation helper. The
 * constructor resolves the connection string, screen title, storage settings and the caller's
 * Create/Update/Delete/Execute permissions, and the handlers rely on those values. OnGet decodes
 * the record id, fills the dropdowns and then copies the master row into the bound properties.
 * Later AJAX calls read action details, attachments, upload settings and employee data as JSON,
 * save changes and delete records or files. Each database call is scoped by the signed-in user's
 * organisation and, for most calls, store location, both taken from SecuritySession.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using System.Data;
using System.Text;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.Observation
{
    /// <summary>
    /// Page model for viewing and updating an existing observation; handlers answer either with a
    /// page redirect or with JSON for client-side calls.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options, and shared by every database helper below.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment env;
        public readonly IConfiguration _configuration;
        private readonly IOptions<LordeFen.Core.AppSettings> appSettings;
        /// <summary>
        /// Base folder for uploaded files when the upload configuration is "Different Drive", read
        /// from appSettings:DocumentPath.
        /// </summary>
        public readonly string DocumentPath;
        /// <summary>
        /// Azure storage connection string from appSettings:StorageConnection, parsed by
        /// OnGetAzureFile.
        /// </summary>
        public readonly string StorageConnection;

        /// <summary>
        /// These four flags are filled once per request by GetPermission; if the constructor throws
        /// first, they keep their default of false and the delete handlers refuse.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowExecute { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        /// <summary>
        /// The bound properties below are filled by AssignValuesToControls on GET and posted back
        /// by the form.
        /// </summary>
        [BindProperty] public string Name { get; set; }
        [BindProperty] public int DetailHiddenFieldId { get; set; }
        [BindProperty] public int ObservationTypeId { get; set; }
        [BindProperty] public int ObservationMainTypeId { get; set; }
        [BindProperty] public int DepartmentId { get; set; }
        [BindProperty] public int RiskLevelId { get; set; }
        [BindProperty] public string EmailIds { get; set; }
        [BindProperty] public string ObservationDate { get; set; }
        [BindProperty] public string ObserDesc { get; set; }
        [BindProperty] public bool IsActionRequired { get; set; }
        [BindProperty] public string Controls { get; set; }
        [BindProperty] public string ActionDesc { get; set; }
        [BindProperty] public long EmployeeId { get; set; }
        [BindProperty] public string EmployeeCode { get; set; }
        [BindProperty] public string AcionDDate { get; set; }

       
        [BindProperty] public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty] public List<SelectListItem> ObservationTypeList { get; set; }
        [BindProperty] public List<SelectListItem> ddlPermitSection { get; set; }
        public string UploadConfiguration { get; set; }
        /// <summary>
        /// Every step runs inside one try block, so a failure is only logged, and any later step,
        /// including the permission lookup, is skipped.
        /// </summary>
        public UpdateModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString,
            IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IWebHostEnvironment _env, Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> _appSettings) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SafetyScreenId.Incident.Observation, strConnectionString);
                env = _env;
                _configuration = configuration;
                appSettings = _appSettings;
                // Both storage settings may be null when the keys are missing from configuration.
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Expression-bodied, so each access builds a new clConn; a handler that uses clConnObj
        /// twice works with two separate instances.
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);
        EmployeeDetailsDB EmployeeDetailsDBObject => new EmployeeDetailsDB(strConnectionString);
        /// <summary>
        /// Asks SecurityHelper about the Observation task once for each permission type and stores
        /// the answers for the handlers.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.Observation, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.Observation, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.Observation, PermissionType.Delete);
            AllowExecute = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.Observation, PermissionType.Execute);

        }
        /// <summary>
        /// The incoming Id arrives encoded and is decoded before any lookup. Any error is logged,
        /// and the page still renders with whatever values were set before it.
        /// </summary>
        public async Task OnGet(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // Must run before AssignValuesToControls: at this point ObservationMainTypeId is
                // still 0, so the first type list is built for main type 0. AssignValuesToControls
                // then replaces it with the list for the record's own main type.
                await LoadDropDown();
                await AssignValuesToControls(Id);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads the observation master row for the given id, organisation and store location and
        /// copies its columns into the bound properties; if the first table has no rows, nothing is
        /// changed.
        /// </summary>
        private async Task AssignValuesToControls(string Id)
        {
            DataSet ds = await clConnObj.getDataSetAsync("[sSafety].[pObservationMasterGet]", CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            CommonObservation common = new CommonObservation(env, strConnectionString, _configuration, appSettings);
            // Only the first row of the first table is read. A database NULL in a numeric column
            // turns into an empty string, and Convert.ToInt32 then throws up to OnGet's catch.
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                DetailHiddenFieldId = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"].ToString());
                ObservationMainTypeId = Convert.ToInt32(ds.Tables[0].Rows[0]["ObservationMainTypeId"].ToString());
                RiskLevelId = Convert.ToInt32(ds.Tables[0].Rows[0]["RiskPotentialLevelId"].ToString());
                // The type list is reloaded for the record's main type before ObservationTypeId is
                // set, so the stored type can be found among the options.
                ObservationTypeList = await common.LoadObservationType(ObservationMainTypeId);
                ObservationTypeId = Convert.ToInt32(ds.Tables[0].Rows[0]["ObservationTypeId"].ToString());
                DepartmentId = Convert.ToInt32(ds.Tables[0].Rows[0]["DepartmentId"].ToString());
                // The stored date is reformatted as two-digit day, two-digit month and four-digit
                // year, separated by slashes, for the date field.
                ObservationDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["ObservationDate"].ToString()).ToString("dd/MM/yyyy");
                ObserDesc = ds.Tables[0].Rows[0]["ObservationDesc"].ToString();
                EmailIds = ds.Tables[0].Rows[0]["EmailIds"].ToString();
                IsActionRequired = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsActionRequired"].ToString());
            }
        }
        /// <summary>
        /// Returns the action-detail rows of one observation as a JSON array built by
        /// DataTableToJSONArray. It returns an empty JSON string on an exception, or when the call
        /// returns no DataSet.
        /// </summary>
        public async Task<JsonResult> OnGetActionDetail(int ObservationId)
        {

            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("[sSafety].[pObservationActionDetailGet]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, ObservationId),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));

                if (ds != null && ds.Tables[0] != null)
                {
                    return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult("");
        }
        /// <summary>
        /// Saves the posted observation through CommonObservation.CreateObservation with false as
        /// its last argument. It returns both the new or updated Id and its encoded form, or 0 if
        /// anything throws.
        /// </summary>
        public async Task<JsonResult> OnPostSaveObservationDetails(ObservationDetailsXml xmlstr)
        {
            string filePath = "";
            try
            {
                // A file path stored in session by an earlier upload is taken and removed straight
                // away, so it is attached to one save only; without it an empty path is passed.
                if (HttpContext.Session.GetString("FilePath") != null)
                {
                    filePath = HttpContext.Session.GetString("FilePath");
                    HttpContext.Session.Remove("FilePath");
                }
                CommonObservation common = new CommonObservation(env, strConnectionString, _configuration, appSettings);
                // Refills the dropdown properties before the save; the save itself does not read
                // them.
                await LoadDropDown();
                IDictionary<string, string> returnvalue = await common.CreateObservation(xmlstr, filePath, false);

                // Reads the Id key from the helper's result; a missing key throws and the handler
                // returns 0.
                return new JsonResult(new { Id = returnvalue["Id"].ToString(), treeviewId = LordeFen.Core.Common.Common.Encode(returnvalue["Id"].ToString()) });
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }
        /// <summary>
        /// Fills the two dropdowns from one DataSet: table 0 becomes the observation types for the
        /// current ObservationMainTypeId and table 1 the departments. A failure is logged and
        /// leaves both lists as they were.
        /// </summary>
        public async Task LoadDropDown()
        {
            try
            {
                CommonObservation common = new CommonObservation(env, strConnectionString, _configuration, appSettings);
                DataSet ds = await common.loaddropdowns(ObservationMainTypeId);
                ObservationTypeList = common.DatasetTolist(ds.Tables[0]);
                ddlDepartment = common.DatasetTolist(ds.Tables[1]);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Returns the observation types for main type OMT when the client changes the main type.
        /// It has no try/catch, so errors reach the framework's error handling.
        /// </summary>
        public async Task<JsonResult> OnGetObservationType(int OMT)
        {
            CommonObservation common = new CommonObservation(env, strConnectionString, _configuration, appSettings);
            List<SelectListItem> ddlIP = await common.LoadObservationType(OMT);
            return new JsonResult(ddlIP);
        }
        /// <summary>
        /// Deletes one action-detail row and returns the scalar from the stored procedure. It
        /// returns -101 both when delete permission is missing and when an exception occurs.
        /// </summary>
        public async Task<IActionResult> OnGetDeleteActionDetails(string ObservationMasterId, int ActionDetailsId)
        {
            try
            {
                if (!AllowDelete)
                    return new JsonResult(-101);
                int Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pActionDetailsDelete]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, ActionDetailsId),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                       ));
                // An audit entry is written only for a positive result and only when the session
                // has a session id; the result value itself is logged as the record id.
                if (Result > 0)
                {
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Incident.Observation, "Deleted action details", Convert.ToInt32(Result), "ActionId-" + ActionDetailsId.ToString(), (int)AuditActionType.Delete, 2023);
                }
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(-101);
        }
        /// <summary>
        /// The encoded id is kept in encId, because every redirect back to Update needs the encoded
        /// form, while the stored procedure needs the decoded one.
        /// </summary>
        public async Task<ActionResult> OnPostDelete(string id)
        {
            string encId = id;
            try
            {
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Error in Deleting Data";
                    return RedirectToPage("./Update", new { @id = encId });
                }
                id = LordeFen.Core.Common.Common.Decode(id);
                int Result = 0;
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pObservationMasterDelete]", CommandType.StoredProcedure,
                             clConnObj.GetSqlParam("@rId", SqlDbType.Int, id),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId)
                            ));
                // Result 1 means deleted: the page audits the delete and moves to Create, since
                // the record is gone. Result -1 means the record is closed. Any other value, and
                // any exception, shows the generic error and returns to Update.
                if (Result == 1)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Incident.Observation, "Delete", 0, "ObservationId " + id, (int)AuditActionType.Delete, 2023);
                    TempData["Message"] = "Record Deleted";
                    return RedirectToPage("./Create");
                }
                else if (Result == -1)
                {
                    TempData["ErrorMessage"] = "Record Closed Cannot be Deleted";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Deleting Data";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error in Deleting Data";
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { @id = encId });
        }

        /// <summary>
        /// Returns, as a JSON string, whatever pgetObservationDatas produces for request WABId,
        /// given the caller's read and delete permissions and the storage mode; it returns an empty
        /// string on error.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(long WABId)
        {

            string strData = "";
            try
            {
                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                bool Readpermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.Observation, PermissionType.Read);
                bool DeletePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.Observation, PermissionType.Delete);
                string flag;

                // Maps the storage setting to the procedure's mode: null or "Local Drive" gives 1,
                // "Different Drive" gives 2, and any other value, such as "Azure", gives 3.
                if (UploadConfiguration == null)
                {
                    flag = "1";
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    flag = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    flag = "2";
                }
                else
                {
                    flag = "3";
                }

                strData = await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pgetObservationDatas]", CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@ReqId", SqlDbType.Int, WABId.ToString()),
                  clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, Readpermission.ToString()),
                   clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, DeletePermission.ToString()),
                clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, flag),
                clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(strData);

        }
        /// <summary>
        /// Tells the client which storage mode is configured, reporting "Local Drive" when the
        /// setting reads as null.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            string strData = string.Empty;
            if (UploadConfiguration == null)
            {
                strData = "Local Drive";
            }
            else
            {
                strData = UploadConfiguration;
            }
            return new JsonResult(strData);
        }
        /// <summary>
        /// Removes an attachment row through pdeleteObservationDatas, then deletes the file on disk
        /// or in Azure. It returns 1 when no exception occurs, including when no row came back or
        /// the file was absent, and 0 on missing permission, a listed extension or an error.
        /// </summary>
        public async Task<JsonResult> OnGetDocumentDelete(int DELId)
        {
            try
            {
                if (!AllowDelete)
                    return new JsonResult(0);
                string strPath = "";
                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                string flag = "";
                string RootPath = env.WebRootPath;
                // The base folder depends on the storage mode: web root plus /Content/ for local,
                // DocumentPath for a different drive, and an empty prefix in the remaining case,
                // where the Azure branch builds its own path.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    strPath = RootPath + "/Content/";
                    flag = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + "/";
                    flag = "2";
                }
                else
                {
                    flag = "3";
                }
                DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pdeleteObservationDatas]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, DELId.ToString()),
                    clConnObj.GetSqlParam("@flag", SqlDbType.SmallInt, flag));
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    int OrgId = SecuritySession.UserProfile.OrgId;
                    var Document = ds.Tables[0].Rows[0]["DocumentName"].ToString();
                    var DataLogId = ds.Tables[0].Rows[0]["ObservationId"].ToString();
                    var CreatedUserId = ds.Tables[0].Rows[0]["CreatedUserId"].ToString();
                    // The extension is the text between the first and second dot of the stored
                    // name, so "report.pdf" gives "pdf". A name without a dot throws here and the
                    // handler returns 0.
                    var extension = Document.Split('.')[1];
                    string fileName = "";
                    // Example: org 5, observation 12, document "a.pdf" in local mode gives {web
                    // root}/Content/5/ObservationFiles/12/a.pdf.
                    fileName = strPath + OrgId.ToString() + "/ObservationFiles/" + DataLogId + "/" + Document;
                    // Files whose extension is in this list are never deleted from storage; the
                    // handler returns 0 for them.
                    if (extension == "aspx" || extension == "config" || extension == "ashx" || extension == "js" ||
                        extension == "css" || extension == "ascx" || extension == "master" || extension == "rpt" ||
                        extension == "rdlc" || extension == "cs" || extension == "dll" || extension == "asax" ||
                        extension == "xsd")
                        return new JsonResult(0);
                    // Any mode other than "Azure" deletes from the file system. The audit entry is
                    // written only when the file existed and was removed.
                    if (UploadConfiguration != "Azure")
                    {
                        if (System.IO.File.Exists(fileName))
                        {
                            System.IO.File.Delete(fileName);
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Incident.Observation, "DocumentDelete", 0, "DataLogId- " + DataLogId + " Filename- " + Document, (int)AuditActionType.Delete, 2023);
                        }
                    }
                    else
                    {
                        CommonController cntrl = new CommonController(strConnectionString, _httpContextAccessor, _configuration, env);
                        // The Azure blob path uses the same
                        // Content/{org}/ObservationFiles/{observation}/{document} layout as the
                        // local path.
                        AzureStorageProvider.DeleteFile("Content/" + OrgId.ToString() + "/ObservationFiles/" + DataLogId + "/" + Document);
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Incident.Observation, "DocumentDelete", 0, "DataLogId- " + DataLogId + " Filename- " + Document, (int)AuditActionType.Delete, 2023);

                    }

                }
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Returns a URL from AzureStorageProvider for one observation file under the caller's
        /// organisation folder; Code is the folder below ObservationFiles and Title is the file
        /// name.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            try
            {
                // Rejects any Code or Title that could leave its folder, such as "..", "a/b" or
                // "a\\b", before building the blob path, and returns 0 in that case.
                if (!IsSinglePathSegment(Code) || !IsSinglePathSegment(Title))
                {
                    return new JsonResult(0);
                }
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient cloudBlobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer cloudBlobLordefenContainer = cloudBlobClient.GetContainerReference("lordefencontainer");
                // Makes sure the named container exists before the file lookup; this needs a valid
                // StorageConnection, otherwise Parse throws and the handler returns 0.
                cloudBlobLordefenContainer.CreateIfNotExists();
                string OrgId = SecuritySession.UserProfile.OrgId.ToString();
                string fileUrl = AzureStorageProvider.GetAzureFile("Content/" + OrgId + "/ObservationFiles/" + Code + "/" + Title);
                return new JsonResult(fileUrl);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// True when the value cannot move to another folder: null or empty passes, while ".", ".."
        /// and any value containing a forward or back slash fail. For example, "12" passes and
        /// "../12" fails.
        /// </summary>
        private static bool IsSinglePathSegment(string value)
        {
            if (string.IsNullOrEmpty(value))
                return true;
            return value != "." && value != ".." && value.IndexOfAny(new[] { '/', '\\' }) < 0;
        }
        /// <summary>
        /// Looks up an employee by code within the caller's organisation and LocationId, passing 0
        /// as the second argument. It returns the details object as JSON, or 0 when the code is
        /// null or the lookup throws.
        /// </summary>
        public async Task<JsonResult> OnGetEmpCodeChange(string EmpCode)
        {
            try
            {
                if (EmpCode != null)
                {
                    EmployeeDetails employeeDetails = await EmployeeDetailsDBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, 0, EmpCode, SecuritySession.UserProfile.LocationId);
                    return new JsonResult(employeeDetails);
                }
                return new JsonResult(0);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
    }
}
