/*
 * Razor page model that lists version update log entries, filtered by document type, version type
 * and the obsolete flag, for the signed-in user's organisation and store location. The constructor
 * reads the navigation id from the query string, the screen title and the three task permissions.
 * OnGet and OnPost both fill the document-type dropdown and run GetAvailableList; OnPost also
 * rebuilds the version-type dropdown from the posted DocumentTypeId. OnGetVersionType returns that
 * dropdown as JSON, and OnGetAzureFile resolves a stored file path under the organisation's
 * DocumentManagement folder. Exceptions in the constructor and page handlers are logged rather
 * than rethrown.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using Serilog;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using Microsoft.Azure.Storage.Blob;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.VersionUpdateLog
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the value from getconnectionstring(configuration), not the injected option; both
        /// _Common and clConnObj read it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _config;
        public readonly IWebHostEnvironment Environment;
        public readonly string StorageConnection;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int DocumentTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDocumentType { get; set; }
        [BindProperty]
        public int VersionTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVersionType { get; set; }


        [BindProperty]
        public List<GetSelectList> List { get; set; }

        /// <summary>
        /// Each read builds a new helper, so OnPost uses two separate instances; it relies on the
        /// constructor having set Environment, strConnectionString and _config.
        /// </summary>
        public CommonVersionUppdateLog _Common
        {
            get { return new CommonVersionUppdateLog(Environment, strConnectionString, _config); }
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration, IWebHostEnvironment Env) : base(httpContextAccessor, _strConnectionString)
        {
            // If any step throws, the rest are skipped: a failure in SetScreenTitle leaves _config
            // and StorageConnection null and GetPermission unrun, so every Allow flag stays false.
            try
            {
                Environment = Env;
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // Must come after the connection string is assigned on the line above, because
                // SetScreenTitle is passed that value.
                ScreenName = SetScreenTitle(BaseFrameworkBE.SupportScreenId.DocumentManagement.VersionUpdateLog, strConnectionString);
                GetPermission();
                _config = configuration;
                // Read only by OnGetAzureFile, which parses it as a storage account connection
                // string.
                StorageConnection = configuration["appSettings:StorageConnection"];
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// A new connection helper is created on every access.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Checks the VersionUpdateLog task once for each of create, update and delete; this model
        /// only stores the results.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Support.VersionUpdateLog
                , BaseFrameworkBE.PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Support.VersionUpdateLog
                , BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Support.VersionUpdateLog
                , BaseFrameworkBE.PermissionType.Delete);

        }
        public async Task OnGet()
        {
            try
            {
                ddlDocumentType = await _Common.DocumentTypeDropDown();
                await GetAvailableList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// Handles the filter form: DocumentTypeId, VersionTypeId and IsObsolete arrive by binding,
        /// and the list is re-queried with them.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                ddlDocumentType = await _Common.DocumentTypeDropDown();
                // Version types depend on the chosen document type, so they are reloaded for the
                // posted DocumentTypeId.
                ddlVersionType = await _Common.VersionTypeDropDown(DocumentTypeId);
                await GetAvailableList();
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Has no try/catch, so a failure in the dropdown query reaches the caller instead of being
        /// logged here.
        /// </summary>
        public async Task<JsonResult> OnGetVersionType(int doctypeid)
        {

            ddlVersionType = await _Common.VersionTypeDropDown(doctypeid);
            return new JsonResult(ddlVersionType);
        }

        public JsonResult OnGetAzureFile(string id, string Code, string orgid)
        {
            try
            {

                var storageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection); //connection
                var blobClient = storageAccount.CreateCloudBlobClient();   //client
                var container = blobClient.GetContainerReference("lordefencontainer"); //get container
                container.CreateIfNotExists();    //create if not exists
                // The organisation folder comes from the session profile.
                string Orgid = SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                // Splits on both slash kinds and refuses any ".." segment; for example
                // "a/../b.pdf" gives "a", "..", "b.pdf" and returns 0. A null Code skips the
                // check.
                if (Code != null && Code.Split('/', '\\').Contains(".."))
                {
                    return new JsonResult(0);
                }
                // For org 5 and Code "x.pdf" the lookup key is
                // "Content/5/DocumentManagement/x.pdf".
                string path = AzureStorageProvider.GetAzureFile("Content/" + Orgid + "/DocumentManagement/" + Code);
                return new JsonResult(path);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Sets an error message for the next request, while the caller receives 0.
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Maps the upload setting to the procedure's type id: null or "Local Drive" gives 1,
        /// "Different Drive" gives 2, "Azure" gives 3, and any other text stays at 1.
        /// </summary>
        public async Task GetAvailableList()
        {
            var type = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
            int typeId = 1;
            if (type == "Local Drive" || type == null)
            {
                typeId = 1;
            }
            else if (type == "Different Drive")
            {
                typeId = 2;
            }
            if (type == "Azure")
            {
                typeId = 3;
            }

            // On the first GET both type ids are still 0 and IsObsolete is false. The bit flag is
            // sent as "True" or "False", and the store location is passed without conversion.
            var list = await clConnObj.ExecuteSQLAsync<GetSelectList>("[sSupport].[pVersionUpdateLogGet]",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rDocumentTypeId", SqlDbType.Int, DocumentTypeId.ToString()),
                clConnObj.GetSqlParam("@rVersionTypeId", SqlDbType.Int, VersionTypeId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, typeId.ToString()));
            // The rows are copied into a list so the page can enumerate them more than once.
            List = list.ToList();
        }
        /// <summary>
        /// Row shape that ExecuteSQLAsync fills from each result row of the list procedure.
        /// </summary>
        public class GetSelectList
        {
            public string Username { get; set; }
            public string DocumentType { get; set; }
            public string VersionType { get; set; }
            public string Title { get; set; }
            public string FileName { get; set; }
            public int Id { get; set; }
            public int TypeId { get; set; }
            public int OrgId { get; set; }
            public bool IsObsolete { get; set; }

        }
    }
}
