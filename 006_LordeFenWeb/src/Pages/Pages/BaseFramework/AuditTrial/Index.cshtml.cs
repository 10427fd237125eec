/*
 * Razor Pages model for an audit-log screen that serves two jQuery DataTables grids over AJAX, one
 * for current audit entries and one for the archive, plus handlers for the archived history
 * documents. OnGet fills the sub-location list, sets default search dates and reads the user's
 * permissions. The two search handlers each parse a JSON filter string, merge it with the
 * DataTables paging and sort request into an ActivityMaster filter, query CommonAuditLogMaster,
 * write an audit entry, and return the draw/records/data shape that DataTables expects. The
 * document handlers list, fetch and delete archived files, which may be stored locally, on another
 * drive or in Azure Blob storage, depending on the "Utility.UploadConfiguration" user setting.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ActivityBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using ConfigurationHelper = LordeFen.Infrastructure.Helper.ConfigurationHelper;
using LordeFen.Web.Controllers;

namespace LordeFen.Web.Pages.Pages.BaseFramework.AuditTrial
{
    public class IndexModel : MasterPageModel
    {
        #region Declaration and definition
        public IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Expression-bodied, so each access builds a new CommonAuditLogMaster from whatever
        /// strConnectionString holds at that moment; the constructor must assign
        /// strConnectionString before any handler reads this property.
        /// </summary>
        public CommonAuditLogMaster commonAuditLogMaster => new CommonAuditLogMaster(strConnectionString);
        public List<ActivityMaster> AuditLogList = new List<ActivityMaster>();
        public List<ActivityMaster> AuditLogListhistory = new List<ActivityMaster>();

        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Screen title resolved in the constructor; the bound properties below form two parallel
        /// filter sets, plain names for the live log grid and the "history" suffix for the archive
        /// grid.
        /// </summary>
        [BindProperty] public string ScreenName { get; set; }
        [BindProperty] public string SearchDisplayTitle { get; set; }
        [BindProperty] public string SearchScreenName { get; set; }
        [BindProperty] public int SearchSubLocationId { get; set; }
        [BindProperty] public string SearchActivity { get; set; }
        [BindProperty] public bool IsViewLoged { get; set; }
        /// <summary>
        /// Both flags start false and are only raised by GetPermission, so a handler that skips
        /// that call treats the user as having neither right.
        /// </summary>
        public bool AllowRead { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        /// <summary>
        /// Root folder for the "Different Drive" upload mode, read once from
        /// appSettings:DocumentPath; OnPostDeleteDocument appends "/" and the org folder to it.
        /// </summary>
        public readonly string DocumentPath;

        [BindProperty] [DataType(DataType.DateTime)][DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")] public DateTime SearchFromDate { get; set; }

        [BindProperty] [DataType(DataType.DateTime)] [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")] public DateTime SearchToDate { get; set; }

        [BindProperty] public List<SelectListItem> ddlSubLocation { get; set; }

        public List<SelectListItem> ddlSubLocationList { get; set; }

        [BindProperty] public string SearchDisplayTitlehistory { get; set; }
        [BindProperty] public string SearchScreenNamehistory { get; set; }
        [BindProperty] public int SearchSubLocationIdhistory { get; set; }
        [BindProperty] public string SearchActivityhistory { get; set; }
        [BindProperty] public bool IsViewLogedhistory { get; set; }

        [BindProperty] [DataType(DataType.DateTime)][DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")] public DateTime SearchFromDatehistory { get; set; }

        [BindProperty] [DataType(DataType.DateTime)] [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")] public DateTime SearchToDatehistory { get; set; }

        [BindProperty] public List<SelectListItem> ddlSubLocationhistory { get; set; }

        public List<SelectListItem> ddlSubLocationListhistory { get; set; }

        [BindProperty] public int OSTypeId { get; set; }

        [BindProperty] public List<SelectListItem> ddlOSType { get; set; }
        [BindProperty] public string ScreenDetail { get; set; }
        [BindProperty] public string ScreenDetailhistory { get; set; }
        private readonly IConfiguration configuration;

        public string StorageConnection { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The injected connection-string options go to the base class, but this page's own
        /// strConnectionString is rebuilt from configuration, and that rebuilt value is what
        /// commonAuditLogMaster and SetScreenTitle use.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            this.configuration = configuration;
            strConnectionString = getconnectionstring(configuration);
            env = _env;
            // Runs after strConnectionString is assigned on the line above, because the title
            // lookup needs it.
            ScreenName = SetScreenTitle((int)BaseframeworkScreenId.audit.AuditLog, strConnectionString);
            // Used only by OnGetAzureFile to open the storage account.
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Sets the initial page state; any failure is logged and the page still renders with
        /// whatever fields were already filled.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlSubLocationList = await commonAuditLogMaster.GetSubLocationList();
                // Both grids default to the signed-in user's store location, read from the session
                // profile.
                SearchSubLocationId = SecuritySession.UserProfile.StoreLocationId;
                // The live grid defaults to today through today, while the archive grid defaults
                // to a window from 60 to 30 days ago, for example 60 to 30 days before the day the
                // page opens.
                SearchFromDate = DateTime.Now;
                SearchToDate = DateTime.Now;
                SearchSubLocationIdhistory = SecuritySession.UserProfile.StoreLocationId;
                SearchFromDatehistory = DateTime.Now.AddDays(-60);
                SearchToDatehistory = DateTime.Now.AddDays(-30);
                await GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region GetPermission
        /// <summary>
        /// Reads the Read and Delete rights for the audit-log task from SecurityHelper and stores
        /// them in AllowRead and AllowDelete; OnGet and OnPostDeleteDocument both call it before
        /// they use those flags.
        /// </summary>
        private async Task GetPermission()
        {
            AllowRead = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Audit.AuditLog, PermissionType.Read);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Audit.AuditLog, PermissionType.Delete);
        }

        #endregion

        /// <summary>
        /// Server-side paging endpoint for the live audit grid: str is a JSON object whose keys
        /// (SearchDisplayTitle, SearchScreenName, SearchSubLocationId, FromDate, ToDate,
        /// IsViewLoged, SearchActivity, OSType, ScreenDetail) must all be present, and
        /// AjaxPostModel carries the DataTables paging, sort and search values.
        /// </summary>
        public async Task<JsonResult> OnPostGetAuditLogData(string str, ActivityMaster activityMasterFilter, DataTableAjaxPostModel AjaxPostModel)
        {
            // Parsing runs before the try block, so a malformed string or a missing key throws out
            // of the handler instead of producing the empty JSON result the catch returns.
            dynamic stuff = JObject.Parse(str.ToString());
            var searchDisplayTitle = stuff.SearchDisplayTitle.Value.ToString();
            var searchScreenName = stuff.SearchScreenName.Value.ToString();
            var searchSubLocationId = Convert.ToInt32(stuff.SearchSubLocationId.Value.ToString());
            // Dates go through the shared ConvertToDateFormat helper here, whereas the history
            // handler uses Convert.ToDateTime.
            var searchFromDate = LordeFen.Core.Common.Common.ConvertToDateFormat(stuff.FromDate.Value.ToString());
            var searchToDate = LordeFen.Core.Common.Common.ConvertToDateFormat(stuff.ToDate.Value.ToString());
            var isViewLoged = Convert.ToBoolean(stuff.IsViewLoged.Value.ToString());
            var searchActivity = stuff.SearchActivity.Value.ToString();

            var osType = stuff.OSType.Value.ToString();
            var screenDetail = stuff.ScreenDetail.Value.ToString();

            try
            {
                long count;
                if (AjaxPostModel != null)
                {
                    // Only the first sort column is honoured; its index picks the column name out
                    // of the columns array.
                    string sortDirection = AjaxPostModel.order[0].dir;
                    string sortName = AjaxPostModel.columns[AjaxPostModel.order[0].column].name;
                    if (sortDirection != null && sortName != null)
                        activityMasterFilter.SortColumnName = Convert.ToString(sortName);
                    // Any direction other than "asc" leaves IsAscendingOrder at the value the
                    // filter arrived with.
                    if (sortDirection == "asc")
                        activityMasterFilter.IsAscendingOrder = true;
                    activityMasterFilter.PageSize = Convert.ToInt32(AjaxPostModel.length);
                    // DataTables sends a row offset, which is converted to a 1-based page: start
                    // 20 with length 10 gives 20 / 10 + 1 = 3. A non-zero start needs a non-zero
                    // length, or the division throws and the catch returns an empty result.
                    if (AjaxPostModel.start == 0)
                        activityMasterFilter.PageNumber = 1;
                    else
                        activityMasterFilter.PageNumber =
                            Convert.ToInt32(AjaxPostModel.start / AjaxPostModel.length + 1);
                    activityMasterFilter.GlobalSearch = AjaxPostModel.search.value;
                }

                // Each filter value is taken from the parsed JSON first; the bound page property
                // is used only when that value is null.
                activityMasterFilter.UserName = searchDisplayTitle ?? SearchDisplayTitle;
                activityMasterFilter.ScreenName = searchScreenName ?? SearchScreenName;
                activityMasterFilter.SubLocationId = searchSubLocationId ?? SearchSubLocationId;
                activityMasterFilter.Activity = searchActivity ?? SearchActivity;
                activityMasterFilter.FromDate = searchFromDate ?? SearchFromDate;
                activityMasterFilter.ToDate = searchToDate ?? SearchToDate;
                activityMasterFilter.ViewLogs = isViewLoged ?? IsViewLoged;
                activityMasterFilter.OSType = osType ?? OSTypeId;
                activityMasterFilter.ScreenDetail = screenDetail ?? ScreenDetail;
                // The caller's user id always comes from the session, never from the request.
                activityMasterFilter.UserId = SecuritySession.UserProfile.UserId;

                List<ActivityMaster> ActivityMasterList = new List<ActivityMaster>();
                ActivityMasterList = await commonAuditLogMaster.GetAuditLogList(activityMasterFilter);
                // The search itself is written to the audit trail as a "Search" activity, after
                // the query returns.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.audit.AuditLog, "Search", 0, "", 3, 2023, false);
                // The total is read from the RecordCount of the first returned row; an empty page
                // yields 0, and the same value is reported as both filtered and total.
                count = ActivityMasterList.FirstOrDefault() != null
                            ? ActivityMasterList.FirstOrDefault().RecordCount
                            : 0;
                // draw is echoed back unchanged so DataTables can match the response to its
                // request; because it is read from AjaxPostModel, a null model falls into the
                // catch and returns an empty JSON string.
                var jsonData = new
                {
                    draw = AjaxPostModel.draw,
                    recordsFiltered = count,
                    recordsTotal = count,
                    data = (ActivityMasterList)
                };
                return new JsonResult(jsonData);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Archive counterpart of OnPostGetAuditLogData, with the same JSON keys except that the
        /// screen detail arrives under ScreenDetailhistory; it queries GetAuditLogListArchive and
        /// logs an "Audit History Search" activity.
        /// </summary>
        public async Task<JsonResult> OnPostGetAuditLogDataHistory(string str, ActivityMaster activityMasterFilter, DataTableAjaxPostModel AjaxPostModel)
        {
            dynamic stuff = JObject.Parse(str.ToString());
            var searchDisplayTitlehistory = stuff.SearchDisplayTitle.Value.ToString();
            var searchScreenNamehistory = stuff.SearchScreenName.Value.ToString();
            var searchSubLocationIdhistory = Convert.ToInt32(stuff.SearchSubLocationId.Value.ToString());
            // Unlike the live handler, the dates are parsed with Convert.ToDateTime, so they
            // follow the server's culture rules for date strings.
            var searchFromDatehistory = Convert.ToDateTime(stuff.FromDate.Value.ToString());
            var searchToDatehistory = Convert.ToDateTime(stuff.ToDate.Value.ToString());
            var isViewLoged = Convert.ToBoolean(stuff.IsViewLoged.Value.ToString());
            var searchActivity = stuff.SearchActivity.Value.ToString();

            var osType = stuff.OSType.Value.ToString();
            var screenDetailhistory = stuff.ScreenDetailhistory.Value.ToString();

            try
            {
                long count;
                // Same offset-to-page conversion as the live handler: start 0 gives page 1,
                // otherwise start / length + 1.
                if (AjaxPostModel != null)
                {
                    string sortDirection = AjaxPostModel.order[0].dir;
                    string sortName = AjaxPostModel.columns[AjaxPostModel.order[0].column].name;
                    if (sortDirection != null && sortName != null)
                        activityMasterFilter.SortColumnName = Convert.ToString(sortName);
                    if (sortDirection == "asc")
                        activityMasterFilter.IsAscendingOrder = true;
                    activityMasterFilter.PageSize = Convert.ToInt32(AjaxPostModel.length);
                    if (AjaxPostModel.start == 0)
                        activityMasterFilter.PageNumber = 1;
                    else
                        activityMasterFilter.PageNumber =
                            Convert.ToInt32(AjaxPostModel.start / AjaxPostModel.length + 1);
                    activityMasterFilter.GlobalSearch = AjaxPostModel.search.value;
                }

                // An activity filter of "View" raises the bound IsViewLogedhistory flag.
                if (SearchActivityhistory == "View")
                {
                    IsViewLogedhistory = true;
                }

                activityMasterFilter.UserName = searchDisplayTitlehistory ?? SearchDisplayTitlehistory;
                activityMasterFilter.ScreenName = searchScreenNamehistory ?? SearchScreenNamehistory;
                activityMasterFilter.SubLocationId = searchSubLocationIdhistory ?? SearchSubLocationIdhistory;
                activityMasterFilter.Activity = searchActivity ?? SearchActivityhistory;
                activityMasterFilter.FromDate = searchFromDatehistory ?? SearchFromDatehistory;
                activityMasterFilter.ToDate = searchToDatehistory ?? SearchToDatehistory;
                activityMasterFilter.ViewLogs = isViewLoged ?? IsViewLoged;
                activityMasterFilter.OSType = osType ?? OSTypeId;
                // Set directly from the JSON value, with no fallback to the bound property.
                activityMasterFilter.ScreenDetailhistory = screenDetailhistory;
                activityMasterFilter.UserId = SecuritySession.UserProfile.UserId;
                List<ActivityMaster> ActivityMasterList = new List<ActivityMaster>();
                ActivityMasterList = await commonAuditLogMaster.GetAuditLogListArchive(activityMasterFilter);
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.audit.AuditLog, "Audit History Search", 0, "", 3, 2023, false);
                // As in the live handler, the first row's RecordCount feeds both recordsFiltered
                // and recordsTotal, and 0 is used when nothing matches.
                count = ActivityMasterList.FirstOrDefault() != null
                            ? ActivityMasterList.FirstOrDefault().RecordCount
                            : 0;
                var jsonData = new
                {
                    draw = AjaxPostModel.draw,
                    recordsFiltered = count,
                    recordsTotal = count,
                    data = (ActivityMasterList)
                };
                return new JsonResult(jsonData);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Returns whatever document listing the data layer produces for the session's
        /// organisation, wrapped as { Value = ... } for the client script.
        /// </summary>
        public async Task<IActionResult> OnPostGetDocumentData()
        {
            int? OrgId = SecuritySession.UserProfile.OrgId;
            string resultContent = await commonAuditLogMaster.GetAuditLogHistoryArchiveDocuments(OrgId);
            string documents;
            documents = resultContent;
            return new JsonResult(
                new
                {
                    Value = documents,
                }
                );
        }
        /// <summary>
        /// Tells the client which storage mode is in use, falling back to "Local Drive" when the
        /// setting value is null.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            return new JsonResult(UploadConfiguration ?? "Local Drive");
        }

        /// <summary>
        /// Fetches an archived history file from blob storage at
        /// Content/{OrgId}/AuditLogHistory/{Title}, with the org id taken from the session, so a
        /// caller cannot point this at another organisation's folder.
        /// </summary>
        public JsonResult OnGetAzureFile(string Code, string Title)
        {
            try
            {
                var storageAccount = CloudStorageAccount.Parse(StorageConnection);
                var cloudBlobClient = storageAccount.CreateCloudBlobClient();
                // Ensures the container exists before the read; the file itself is fetched through
                // AzureStorageProvider.
                CloudBlobContainer cloudBlobContainer = cloudBlobClient.GetContainerReference("lordefencontainer");
                cloudBlobContainer.CreateIfNotExists();
                string OrgId = SecuritySession.UserProfile.OrgId.ToString();
                string fileResult = AzureStorageProvider.GetAzureFile("Content/" + OrgId + "/AuditLogHistory/" + Title);
                return new JsonResult(fileResult);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                // Failures return 0 and leave a message in TempData for the next page that reads
                // it.
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Deletes an archived history document. It returns 1 on completion, and 0 when the user
        /// lacks delete rights, when the record belongs to another organisation, when the file type
        /// is blocked, or when an exception occurs.
        /// </summary>
        public async Task<JsonResult> OnPostDeleteDocument(int docId, short type)
        {

            try
            {
                // Permissions are loaded here because OnGet's values do not carry over to this
                // separate POST request.
                await GetPermission();
                if (!AllowDelete)
                {
                    return new JsonResult(0);
                }
                string strPath = "";
                string UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                string AzureConfiguration;
                string contentRootPath = env.WebRootPath;

                // Maps the upload setting to a base path and a numeric storage code passed to the
                // lookup: null or "Local Drive" gives web root /Content/ and 1, "Different Drive"
                // gives DocumentPath and 2, and anything else gives 3 with no local path.
                if (UploadConfiguration is null or "Local Drive")
                {
                    strPath = contentRootPath + "/Content/";
                    AzureConfiguration = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + "/";
                    AzureConfiguration = "2";
                }
                else
                {
                    AzureConfiguration = "3";
                }

                ActivityMaster documentresult = await commonAuditLogMaster.GetAuidtLogHistoryDocument(docId, Convert.ToInt32(AzureConfiguration));
                // Organisation check: a record owned by another org stops the handler before any
                // delete call. A null record passes this check and still reaches the record
                // delete.
                if (documentresult != null && documentresult.OrgId != SecuritySession.UserProfile.OrgId)
                {
                    return new JsonResult(0);
                }
                int result;
                // The database delete runs before the file step, so a blocked extension or a
                // failed file removal below does not undo it.
                result = await commonAuditLogMaster.DeleteAuditLogHistoryDocument(docId, type);

                if (documentresult != null)
                {
                    int OrgId = documentresult.OrgId;
                    string Title = documentresult.Title.ToString();
                    // The extension is the segment after the first dot, so "report.v2.pdf" yields
                    // "v2", and a title with no dot throws here, which ends in the catch and
                    // returns 0.
                    string[] Exten = Title.Split('.');
                    string ExtenRemove = Exten[1];
                    string distFile = "";
                    // Builds {base}{OrgId}/AuditLogHistory/{Title}; with the storage code 3 path
                    // left empty, this becomes a relative path.
                    distFile = strPath + OrgId + "/AuditLogHistory/" + Title;

                    // Files with these extensions are not removed, and the handler returns 0
                    // without touching storage.
                    if (ExtenRemove == "aspx" || ExtenRemove == "config" || ExtenRemove == "ashx" || ExtenRemove == "js" || ExtenRemove == "css" || ExtenRemove == "ascx" || ExtenRemove == "master" || ExtenRemove == "rpt" || ExtenRemove == "rdlc" || ExtenRemove == "cs" || ExtenRemove == "dll" || ExtenRemove == "asax" || ExtenRemove == "xsd")
                    {
                        return new JsonResult(0);
                    }

                    // Every mode except the exact value "Azure" uses the file system, including
                    // the code 3 case. The delete and its audit entry happen only if the file
                    // exists, and a missing file still returns 1.
                    if (UploadConfiguration != "Azure")
                    {

                        if (System.IO.File.Exists(distFile))
                        {
                            System.IO.File.Delete(distFile);
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.audit.AuditLog, "DocumentDelete", 0, "DataLogId- " + docId + " Filename- " + Title, 3, 2023, false);
                        }
                    }
                    else
                    {
                        CommonController Common = new CommonController(strConnectionString, _httpContextAccessor, configuration, env);
                        // The blob path mirrors the one used by OnGetAzureFile, and the audit
                        // entry is written without first checking that the blob existed.
                        AzureStorageProvider.DeleteFile("Content/" + OrgId + "/AuditLogHistory/" + Title);
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.audit.AuditLog, "DocumentDelete", 0, "DataLogId- " + docId + " Filename- " + Title, 3, 2023, false);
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
    }
}
