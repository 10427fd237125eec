/*
 * Backs the page for creating a data update log entry. GET fills the document type, role and user
 * drop-downs. Separate GET handlers return JSON for version types, a template list and an Azure
 * blob file. POST reloads the drop-downs and writes an audit record. Then, if the create right and
 * validation both pass, it takes the session "FilePath" value and passes it with the form fields
 * to CreateDataUpdateLog. An "Id" of "1" in the result redirects back to this page; anything else
 * redisplays it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.SessionHelper;
using System.Data;
using LordeFen.Infrastructure.Helper;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Web.Pages.Pages.Support.DocumentManagement.VersionUpdateLog;
using System.Threading.Tasks;
using LordeFen.Web.Pages.Pages.Support.DocumentManagement.DataUpdateLog;
using Microsoft.Extensions.Configuration;

using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.DataUpdateLog
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by getconnectionstring(configuration); _Common, clConnObj
        /// and SetScreenTitle all read it.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IWebHostEnvironment Environment;
        public readonly IConfiguration _config;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and passed back on the success redirect,
        /// so the page keeps its navigation id.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }

        #region "UI Object"


        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public int DocumentTypeId { get; set; }

        [BindProperty]
        public int VersionTypeId { get; set; }

        [BindProperty]
        public string Username{ get; set; }

        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDocumentType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVersionType { get; set; }

        [BindProperty]
        public string VersionLogDate { get; set; }

        [BindProperty]
        public string Filename { get; set; }

        /// <summary>
        /// Selects who the upload targets: 1 makes Role required and 2 makes User required in
        /// ValidateForSave.
        /// </summary>
        [BindProperty]
        public int DocumentWise { get; set; }

        [BindProperty]
        public int Role { get; set; }

        [BindProperty]
        public List<SelectListItem> _Role { get; set; }

        [BindProperty]
        public Int64 User { get; set; }

        [BindProperty]
        public List<SelectListItem> _UserList { get; set; }

        /// <summary>
        /// Each access builds a new CommonVersionUppdateLog, so it only works once the constructor
        /// has assigned Environment, strConnectionString and _config.
        /// </summary>
        public CommonVersionUppdateLog _Common { get { return new CommonVersionUppdateLog(Environment, strConnectionString,_config); } }

        /// <summary>
        /// Static, so every constructor call overwrites one value shared by all instances;
        /// OnGetAzureVersionFile reads it.
        /// </summary>
        public static string StorageConnection { get; private set; }

        /// <summary>
        /// A new clConn is created on every access.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        #endregion
        

        /// <summary>
        /// One try covers every step, so an exception skips the rest: Environment or _config may
        /// stay null and the permission flags stay false.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment _env, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base (httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // Needs strConnectionString, so it must follow the assignment above.
                ScreenName = SetScreenTitle((long)SupportScreenId.DocumentManagement.DataUpdateLog, strConnectionString);
                Environment = _env;
                _config = configuration;
                StorageConnection = configuration["appSettings:StorageConnection"];
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Support.DataUpdateLog, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Support.DataUpdateLog, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Support.DataUpdateLog, PermissionType.Delete);
        }
        /// <summary>
        /// ddlVersionType is not filled here; OnGetVersionType supplies it as JSON for the chosen
        /// document type.
        /// </summary>
        public async Task OnGet()
        {
            Username = SecuritySession.UserProfile.LoginTitle;
            ddlDocumentType = await _Common.DocumentTypeDropDown();
            _Role = await _Common.BindDropDownListRole();
            _UserList = await _Common.BindDropDownListUserList();

        }

        public async Task<JsonResult> OnGetVersionType(int doctypeid)
        {
            ddlVersionType = await _Common.VersionTypeDropDown(doctypeid);
            return new JsonResult(ddlVersionType);
        }

        /// <summary>
        /// Maps the upload configuration to TypeId: null or "Local Drive" gives 1, "Different
        /// Drive" gives 2, "Azure" gives 3, and any other value keeps the default 1.
        /// </summary>
        public async Task<JsonResult> OnGetTemplate(int did, int vid)
        {
            string UploadType = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
            int TypeId = 1;
            if (UploadType == "Local Drive" || UploadType == null)
            {
                TypeId = 1;
            }
            else if (UploadType == "Different Drive")
            {
                TypeId = 2;
            }
            if (UploadType == "Azure")
            {

                TypeId = 3;
            }
            

            // @rIsObsolete is always sent as false; org and store location come from the session
            // profile, not the request.
            string procedure = "[sSupport].[PupGetList]";
            bool isObs = false;
            DataSet ds = await clConnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObs.ToString()),
               clConnObj.GetSqlParam("@rDocTypeId", SqlDbType.Int, did.ToString()),
               clConnObj.GetSqlParam("@rVersionTypeId", SqlDbType.Int, vid.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@TypeId", SqlDbType.Int, TypeId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));

            // Only the first result table is returned.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
        public async Task<ActionResult> OnPost()
        {
            try
            {
               
                // Reloaded before anything else so that Page() can redisplay the form with its
                // lists on every failing path.
                ddlDocumentType = await _Common.DocumentTypeDropDown();
                ddlVersionType = await _Common.VersionTypeDropDown(DocumentTypeId);
                _Role = await _Common.BindDropDownListRole();
                _UserList = await _Common.BindDropDownListUserList();
                string filePath = "";

                // Runs before the permission and validation checks, so every POST is audited,
                // including rejected ones.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.DocumentManagement.DataUpdateLog, "Create", 0, "", 3, 2023, false, false, null);
                if (AllowCreate && ValidateForSave())
                {
                   
                    // Read and removed only after validation passes, so after a failed validation
                    // the path stays in session for the next attempt.
                    if (HttpContext.Session.GetString("FilePath") != null)
                    {
                        filePath = HttpContext.Session.GetString("FilePath");
                        HttpContext.Session.Remove("FilePath");
                    }
                    IDictionary<string, string> resultSet = null;

                    IDictionary<string, string> Resultset = await _Common.CreateDataUpdateLog(Title, Remark, 0, DocumentTypeId, VersionTypeId, VersionLogDate, filePath, false, DocumentWise, Role, User);
                    resultSet = Resultset;

                    if (resultSet != null)
                    {
                        // "1" stores the success text in TempData and redirects, so refreshing the
                        // browser does not post again. "2" stores an error and falls through to
                        // Page(). Other ids set no message.
                        if (resultSet["Id"].ToString() == "1")
                        {
                            TempData["Message"] = resultSet["Tempvalue"].ToString();

                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else
                            if (resultSet["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = resultSet["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached without the create right, after a validation failure, a "2" result, a null
            // result or an exception.
            return Page();
        }
        /// <summary>
        /// Checks run in order, and the first failure sets TempData["ErrorMessage"] and returns
        /// false. Example: an empty Title with DocumentTypeId 0 reports only "Enter Title".
        /// </summary>
        bool ValidateForSave()
        {
            if (string.IsNullOrEmpty(Title))
            {
                TempData["ErrorMessage"] = "Enter Title";
                return false;
            }
            if (DocumentTypeId == 0)
            {
                TempData["ErrorMessage"] = "Select Document Type";
                return false;
            }
            if (VersionTypeId == 0)
            {
                TempData["ErrorMessage"] = "Select Version Type";
                return false;
            }
            if (string.IsNullOrEmpty(VersionLogDate))
            {
                TempData["ErrorMessage"] = "Enter Data Log Date";
                return false;
            }
            if (string.IsNullOrEmpty(DocumentWise.ToString()))
            {
                TempData["ErrorMessage"] = "Select Document Upload Type ";
                return false;
            }
            // Only DocumentWise 1 needs a Role above 0 and only 2 needs a User above 0; any other
            // value requires neither.
            if (DocumentWise == 1 && Role <= 0)
            {
                TempData["ErrorMessage"] = "Select Role ";
                return false;
            }
            if (DocumentWise == 2 && User<=0)
            {
                TempData["ErrorMessage"] = "Select User ";
                return false;
            }

            // A file name is needed only when the session holds no "FilePath". If the session has
            // a path, an empty Filename still passes.
            if (HttpContext.Session.GetString("FilePath") == null || HttpContext.Session.GetString("FilePath") == "")
            {
                if (string.IsNullOrEmpty(Filename))
                {
                    TempData["ErrorMessage"] = "Select File";
                    return false;
                }
            }

            return true;

        }
       
       
        /// <summary>
        /// Parses the static StorageConnection and makes sure the container exists. It then fetches
        /// "Content/{org}/DocumentManagement/{Code}", with the org taken from the session profile.
        /// Example: org 5 and Code "a/b.pdf" give "Content/5/DocumentManagement/a/b.pdf".
        /// </summary>
        public JsonResult OnGetAzureVersionFile(string id, string Code,string orgid)
        {
            try
            {

                var cloudStorageAccount = CloudStorageAccount.Parse(StorageConnection);
                var blobClient = cloudStorageAccount.CreateCloudBlobClient();

                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                // Runs before the name check, so the container is ensured even for names that are
                // then rejected.
                container.CreateIfNotExists();

                string orgId = SecuritySession.UserProfile.OrgId.ToString();
                // A rejected name gives JSON 0, the same result as the error path below.
                if (!IsBlobRelativeName(Code))
                {
                    return new JsonResult(0);
                }
                var file = AzureStorageProvider.GetAzureFile("Content/" + orgId + "/DocumentManagement/" + Code);
                

                return new JsonResult(file);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Accepts only a non-blank relative name: no leading slash or backslash, no ":" or "%",
        /// and no "." or ".." segment. Example: "docs/x.pdf" passes, "docs/../x" fails.
        /// </summary>
        private static bool IsBlobRelativeName(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.StartsWith("/") || name.StartsWith("\\") || name.Contains(":") || name.Contains("%"))
            {
                return false;
            }
            // Splitting on both separators means "a\..\b" is caught as well as "a/../b".
            foreach (string segment in name.Split('/', '\\'))
            {
                if (segment == "." || segment == "..")
                {
                    return false;
                }
            }
            return true;
        }
    }
}
