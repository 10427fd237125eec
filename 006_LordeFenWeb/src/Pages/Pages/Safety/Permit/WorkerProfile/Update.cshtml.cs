/*
 * Backs the page for editing one worker profile. OnGet decodes the record id, loads the profile
 * through WoerkerProfileCommon and fills the bound fields. OnPost checks the date of birth, sends
 * the fields back through the same service and turns its result dictionary into TempData messages.
 * The other handlers serve AJAX calls: deleting the profile, listing, reading and removing its
 * documents, and looking up contractors. The document handlers pick local disk, another drive or
 * Azure blob storage from UploadConfiguration. The permission flags are set once in the
 * constructor, so every handler sees them. Each use of clConnObj or workerProfileService builds a
 * new instance.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace LordeFen.Web.Pages.Pages.Safety.Permit.WorkerProfile
{
    public class UpdateModel : MasterPageModel
    { 
        #region Constructor
        /// <summary>
        /// Runs on every request, before any handler. It reads the storage and upload settings and
        /// the hdnNavId query value, then calls GetPermission so that AllowDelete is already set
        /// when OnPostDelete checks it.
        /// </summary>
        public UpdateModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
             : base(httpContextAccessor, _strConnectionString)
        {
            Environment = _environment;
            this.configuration = configuration;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.SafetyScreenId.Permit.WorkerProfile, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            StorageConnection = configuration["appSettings:StorageConnection"];
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            DocumentPath = configuration["appSettings:DocumentPath"];
            GetPermission();
        }
        #endregion

        #region public/private/Readonly/bind Variables
        public string ScreenName { get; set; }
        /// <summary>
        /// Holds the configured upload mode. The handlers treat null the same as "Local Drive" and
        /// treat "Different Drive" as the folder in DocumentPath. They send any other value down
        /// the Azure path.
        /// </summary>
        public readonly string UploadConfiguration;
        public readonly string StorageConnection;
        public bool AllowCreate { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowEdit { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly IConfiguration configuration;
        private readonly IWebHostEnvironment Environment;
        public readonly string DocumentPath;
        public string Name { get; set; }
        [BindProperty]
        public long DepartmentId { get; set; }
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public long ContractorId { get; set; }
        [BindProperty]
        public string MobileNo { get; set; }
        [BindProperty]
        public long Id { get; set; }
        [BindProperty]
        public int HiddenId { get; set; }
        [BindProperty]
        public string Contractor { get; set; }
        [BindProperty]
        public string FirstName { get; set; }
        [BindProperty]
        public string MiddleName { get; set; }
        [BindProperty]
        public string LastName { get; set; }
        /// <summary>
        /// Holds the date as dd/MM/yyyy for display. OnPost rewrites it to yyyy-MM-dd before
        /// validating and saving.
        /// </summary>
        [BindProperty]
        public string DOB { get; set; }
        public bool IsObsolete { get; set; }
        #endregion
        /// <summary>
        /// Returns a new connection helper on each access, so no connection object is shared
        /// between calls.
        /// </summary>
        public clConn clConnObj
        {
            get { return new(strConnectionString); }
        }



        /// <summary>
        /// Builds a new service on each access, and OnGet uses it several times. The configuration
        /// is passed along with the connection strings.
        /// </summary>
        public WoerkerProfileCommon workerProfileService
        {
            get { return new WoerkerProfileCommon(strConnectionString, configuration); }
        }
        #region PermissionRegion
        //get the permission for the user
        public void GetPermission()
        {
            // If a permission lookup throws, the error is logged, and any flag not yet assigned
            // keeps its default of false, which denies that action.
            try
            {
                //get the create permission
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Permit.WorkerProfile, Core.Framework.BaseFrameworkBE.PermissionType.Create);
                //get the edit permission
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Permit.WorkerProfile, Core.Framework.BaseFrameworkBE.PermissionType.Update);
                //get the delete permission
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Permit.WorkerProfile, Core.Framework.BaseFrameworkBE.PermissionType.Delete);
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
        }
        #endregion



        #region OnGet function
        public async Task<IActionResult> OnGet(string Id)
        {
            // Decoding sits outside the try, so a malformed id throws out of the handler instead
            // of redirecting.
            HiddenId = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(Id));
            try
            {
                ddlDepartment = workerProfileService.BindDepartmentDropDownList();

                Core.Business.Safety.PermitBE.WorkerProfile workerProfile = new Core.Business.Safety.PermitBE.WorkerProfile();
                workerProfile.Id = HiddenId;

                // Only Id is set on the filter. The service sends the other filters as 0 or an
                // empty string.
                var result = await workerProfileService.GetWorkerProfileList(workerProfile);
                // FirstOrDefault gives null when no row matches. Reading FirstName then throws,
                // and the catch below redirects to Index with "Record Not Found".
                workerProfile = result.FirstOrDefault();
                FirstName = workerProfile.FirstName;
                MiddleName = workerProfile.MiddleName;
                LastName = workerProfile.LastName;
                DepartmentId = workerProfile.DepartmentId;
                ContractorId = workerProfile.ContractorId;
                // Formats as day/month/year. For example, 7 March 1990 becomes "07/03/1990", the
                // form OnPost parses back.
                DOB = workerProfile.DOB.ToString("dd/MM/yyyy");
                Contractor = workerProfile.Contractor;
                MobileNo = workerProfile.MobileNo;

            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            ddlDepartment = workerProfileService.BindDepartmentDropDownList();
            return Page();
        }
        #endregion
        #region OnPost Function
        public async Task<IActionResult> OnPost()
        {
            // A value in dd/MM/yyyy form is rewritten, so "07/03/1990" becomes "1990-03-07". Other
            // values stay as posted and are parsed by Convert.ToDateTime under the current
            // culture, outside the try, so text it cannot read throws here.
            if (DateTime.TryParseExact(DOB, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dobDate))
            {
                DOB = dobDate.ToString("yyyy-MM-dd");
            }
            // Rejects a birth date later than now and shows the page again with an error message
            // instead of saving.
            if (Convert.ToDateTime(DOB) > DateTime.Now)
            {
                TempData["ErrorMessage"] = "Date Of Birth should not be in Future Date.";
                return Page();
            }
            try
            {

                Core.Business.Safety.PermitBE.WorkerProfile workerProfile = new Core.Business.Safety.PermitBE.WorkerProfile();
                workerProfile.Id = HiddenId;
                workerProfile.FirstName = FirstName;
                workerProfile.MiddleName = MiddleName;
                workerProfile.LastName = LastName;
                workerProfile.DoB = DOB;
                workerProfile.DepartmentId = DepartmentId;
                workerProfile.ContractorId = ContractorId;
                workerProfile.MobileNo = MobileNo;
                // Returns a dictionary whose "Id" is "1" on success or "2" on failure, with the
                // message to show under "Tempvalue".
                var results = await workerProfileService.CreateOrUpdateWorkerProfile(workerProfile);
                // Records a "Save" entry after every call, whatever the result. The service has
                // already logged its own "Update" or "Create" entry on success.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.SafetyScreenId.Permit.WorkerProfile,
                            "Save", 0, "", 3, 2023, false);
                if (results != null)
                {
                    if (results["Id"].ToString() == "1")
                    {
                        TempData["Message"] = results["Tempvalue"].ToString();
                    }
                    if (results["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = results["Tempvalue"].ToString();
                    }
                }
            }
            catch (Exception exp)
            {
                // A failure here is only logged. The user is still redirected to Create, with no
                // message set.
                Serilog.Log.Error(exp, exp.Message);
            }
            ddlDepartment = workerProfileService.BindDepartmentDropDownList();
            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });

        }
        #endregion
        #region OnPostDelete function
        /// <summary>
        /// The HiddenId parameter hides the property of the same name, so the record id comes from
        /// the request value with that name.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(long HiddenId, string Id)
        {
            try
            {
                // Without delete permission the handler returns JSON 0 and never calls the
                // database.
                if (!AllowDelete)
                {
                    return new JsonResult(0);
                }
                Core.Business.Safety.PermitBE.WorkerProfile workerProfile = new Core.Business.Safety.PermitBE.WorkerProfile();
                workerProfile.Id = HiddenId;
                long ReturnRecordId = 0;
                ReturnRecordId = await workerProfileService.DeleteHealthCounsellingRecord(workerProfile);

                // Maps the removal result to a message. The service also returns 0 when it caught
                // an exception. Only 1 writes an audit entry and redirects. For 0, -101 or any
                // other code the method ends with JSON 0, and TempData keeps the message for the
                // next request.
                switch (ReturnRecordId)

                {
                    case 0:
                        TempData["Message"] = "Error on loading data";
                        break;
                    case 1:
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.SafetyScreenId.Permit.WorkerProfile,
                               "Delete", 0, " Id- " + workerProfile.Id, 3, 2023, false);

                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;

                }
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new JsonResult(0);
        }
        #endregion
        #region OnGetDocument
        /// <summary>
        /// Returns as JSON the single scalar string from the document procedure, or an empty string
        /// if the call throws. Read and delete permission are always sent as true.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(long ExpId)
        {
            var readpermission = true;
            var deletepermission = true;
            var RConfVal = "";
            string Data = "";
            try
            {
                // Converts the upload mode to the code the procedure expects: null or "Local
                // Drive" gives 1, "Different Drive" gives 2, and any other value gives 3.
                if (this.UploadConfiguration == null)
                {
                    RConfVal = "1";  //LoaCl
                }
                else if (this.UploadConfiguration == "Local Drive")
                {
                    RConfVal = "1";  //LoaCl
                }
                else if (this.UploadConfiguration == "Different Drive")
                {
                    RConfVal = "2";   //Different
                }
                else
                {
                    RConfVal = "3";   //Azure
                }
                Data = await clConnObj.ExecuteSQLScalarAsync("[sPermit].[pgetWorkerProfileDatas]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@ReqId", SqlDbType.BigInt, ExpId.ToString())
                    , clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString())
                    , clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString())
                    , clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, RConfVal)
                     , clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return new JsonResult(Data);
        }
        #endregion
        #region getConfiguration
        /// <summary>
        /// Reports the upload mode to the client and substitutes "Local Drive" for null, which
        /// matches the mapping in OnGetDocument.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {

            var ConfigValue = string.Empty;
            if (UploadConfiguration == null)
            {
                ConfigValue = "Local Drive";
            }
            else
            {
                ConfigValue = UploadConfiguration;
            }
            return new JsonResult(ConfigValue);
        }
        #endregion 


        #region OnGetDocumentDelete
        /// <summary>
        /// Removes one document. The procedure is given the id and the storage flag and returns the
        /// row's name and MaintenenceId. The handler then deletes the file from disk or blob
        /// storage and writes an audit entry. It returns JSON 1 on success and JSON 0 on a blocked
        /// extension or an exception.
        /// </summary>
        public async Task<JsonResult> OnGetDocumentDelete(int DELId)
        {
            try
            {
                string strPath = string.Empty;
                string RConfVal = string.Empty;
                string RootFolderValue = Environment.WebRootPath;
                // Chooses the base folder for local modes. In Azure mode strPath stays empty,
                // because the blob path is built separately below.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    strPath = RootFolderValue + "/Content/";
                    RConfVal = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + "/";
                    RConfVal = "2";
                }
                else
                {
                    RConfVal = "3";
                }
                var dataSet = await clConnObj.getDataSetAsync("[sPermit].[pDeleteWorkerProfileDatas]", CommandType.StoredProcedure
                          , clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, DELId.ToString())
                          , clConnObj.GetSqlParam("@flag", SqlDbType.SmallInt, RConfVal));
                // The file name and folder are read from the first row only when this dataset
                // check passes. Otherwise no file is touched, but the audit entry and the 1 result
                // still follow.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dataSet))
                {
                    long OrgId = SecuritySession.UserProfile.OrgId;
                    string DocumentName, PermitNo;
                    DocumentName = dataSet.Tables[0].Rows[0]["name"].ToString();
                    PermitNo = dataSet.Tables[0].Rows[0]["MaintenenceId"].ToString();
                    var strSplit = DocumentName.Split('.');
                    string FilePath = "";
                    // Builds base folder, org, "WorkerProfile", the MaintenenceId value and the
                    // file name. For example, base "/site/Content/", org 5, folder "P1" and
                    // "a.pdf" give "/site/Content/5/WorkerProfile/P1/a.pdf".
                    FilePath = strPath + OrgId + "/WorkerProfile/" + PermitNo + "/" + DocumentName;
                    // strSplit[1] is the text between the first and second dot of the name. When
                    // it matches one of these extensions the handler returns 0 before deleting the
                    // file or logging, although the procedure above has already run.
                    if (strSplit[1] == "aspx" || strSplit[1] == "config" || strSplit[1] == "ashx" || strSplit[1] == "js" || strSplit[1] == "css" || strSplit[1] == "ascx" || strSplit[1] == "master" || strSplit[1] == "rpt" || strSplit[1] == "rdlc" || strSplit[1] == "cs" || strSplit[1] == "dll" || strSplit[1] == "asax" || strSplit[1] == "xsd")
                    {
                        return new JsonResult(0);
                    }
                    // Only the exact value "Azure" uses blob storage here. Every other value,
                    // including null and any unknown mode, goes to File.Delete, which is skipped
                    // when the file does not exist.
                    if (UploadConfiguration != "Azure")
                    {
                        if (System.IO.File.Exists(FilePath))
                        {
                            System.IO.File.Delete(FilePath);
                        }
                    }
                    else
                    {
                        CommonController commonController = new CommonController(strConnectionString, _httpContextAccessor, configuration, Environment);
                        // Uses the same relative layout as the local path but with the fixed
                        // "Content/" prefix.
                        AzureStorageProvider.DeleteFile("Content/" + OrgId + "/WorkerProfile/" + PermitNo + "/" + DocumentName);
                    }

                }
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.SafetyScreenId.Permit.WorkerProfile,
                             "Delete", 0, "WorkerProfileImageId " + DELId, 3, 2023, false);
                return new JsonResult(1);
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        #endregion


        #region OnGetAzureFile
        /// <summary>
        /// Parses the storage connection and makes sure the named container exists. It then asks
        /// AzureStorageProvider for the URL of the file under
        /// Content/{org}/WorkerProfile/{LetterTitle}/{Title}. On any exception it returns JSON 0.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            try
            {
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient storageClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = storageClient.GetContainerReference("lordefencontainer");
                container.CreateIfNotExists();
                var orgId = SecuritySession.UserProfile.OrgId.ToString();
                string AzureFileUrl = AzureStorageProvider.GetAzureFile("Content/" + orgId + "/WorkerProfile/" + LetterTitle + "/" + Title);
                return new JsonResult(AzureFileUrl);
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        #endregion
        public async Task<IActionResult> OnGetContractor(string title)
        {
            try
            {
                // A missing title returns JSON 0 without querying.
                if(title == null)
                {
                    return new JsonResult(0);
                }
                var query = mr.auht.s;
                // Runs the text query in mr.auht.s, scoped by the session's org and location, with
                // the typed title as a parameter. The rows go back to the client as JSON.
                var dsVal = await clConnObj.ExecuteSQLAsync<dynamic>(query, CommandType.Text
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                    , clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, title)
                    );

                return new JsonResult(dsVal);
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
                return new JsonResult(0);
            }
        }
    }
}
