/*
 * Razor page model for searching examination history documents. A GET request fills the department
 * and round-group drop-downs, and client script then calls named handlers that return JSON:
 * rounds, round groups, the document grid, drop-down data, the upload configuration, time-limited
 * download links to Azure blobs, and document deletion. Database work goes through ExaminationDB
 * objects built from the connection string set in the constructor, and result tables are turned
 * into JSON arrays by clConn. The signed-in user's org id from SecuritySession scopes the queries
 * and the blob paths. The JSON handlers catch exceptions, log them through Serilog and return an
 * empty string, null or an error object instead of throwing.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Threading.Tasks;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.DocumentSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Azure storage connection string from appSettings:StorageConnection; OnPostGetAzureFile
        /// parses it on each download request.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// Returned by OnPostGetConfiguration, which uses "Local Drive" when this is null.
        /// </summary>
        public readonly string UploadConfiguration;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment environment;
        private readonly IOptions<AppSettings> appSetting;
        private readonly IConfiguration config;

        /// <summary>
        /// Document root path read from appSettings:DocumentPath.
        /// </summary>
        public readonly string DocumentPath;
        #region Properties
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string? ScreenName { get; set; }
        public bool AllowPrint { get; set; }

        [BindProperty]
        public int DepartmentId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }

        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }


        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public string ErrorMessage { get; set; }
        [BindProperty]
        public long hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public string EmpName { get; set; }
        [BindProperty]
        public string txtEmployeeCode { get; set; }
        /// <summary>
        /// Parsed from the query string in the constructor; a missing parameter converts to 0.
        /// </summary>
        public int? hdnNavId { get; private set; }

        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<ClinicalResource> _localizer { get; set; }

        public IConfiguration Configuration { get; }

        [BindProperty]
        public int RoundGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundGroupList { get; set; }
        #endregion

        /// <summary>
        /// Each access builds a new CommonFunction, so nothing is cached between calls.
        /// </summary>
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Each use creates a fresh ExaminationDB from the current connection string and app
        /// settings.
        /// </summary>
        private ExaminationDB ExaminationService
        {
            get { return new ExaminationDB(strConnectionString, appSetting); }
        }
        public IndexModel(IStringLocalizer<ClinicalResource> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            IWebHostEnvironment _environment,
            IConfiguration configuration,
            IOptions<AppSettings> appSetting) : base(httpContextAccessor, _strConnectionString)
        {
            // The helper properties and SetScreenTitle use this field, so it has to be assigned
            // before the screen title and the drop-down lines below run.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.MRO.DocumentSearch, strConnectionString);
            environment = _environment;
            StorageConnection = configuration["appSettings:StorageConnection"];
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();

            this.appSetting = appSetting;
            config = configuration;
            // Blocks on the async call through .Result, so the constructor waits for the
            // department group list before the page handler runs.
            ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            // A non-numeric hdnNavId value throws a FormatException here, while the page model is
            // being built.
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query[nameof(hdnNavId)]);

            Configuration = configuration;
            _localizer = localizer;

            DocumentPath = configuration["appSettings:DocumentPath"];    
        }
        /// <summary>
        /// Full page load: fills the department list and the round group list that the view binds
        /// to.
        /// </summary>
        public async Task OnGet()
        {
            ddlDepartment = await BindDepartmentDropDownList();
            RoundGroupList = await BindRoundGrroupDropDownList();

        }

        /// <summary>
        /// Returns the signed-in user's org id as a string, or "0" when there is no user profile.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            try
            {
                string OrgID = (SecuritySession.UserProfile != null) ? SecuritySession.UserProfile.OrgId.ToString() : "0";
                return new JsonResult(OrgID);
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Thin JSON wrapper around BindRound; a failure is logged and JSON null is returned.
        /// </summary>
        public async Task<JsonResult> OnGetRound(string etype, string rgroup, string tempintSubLocationId)
        {
            try
            {
                List<SelectListItem> List;
                List = await BindRound(etype, rgroup, tempintSubLocationId);
                return new JsonResult(List);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(null);
        }
        /// <summary>
        /// Same pattern as OnGetRound, filtered only by examination type.
        /// </summary>
        public async Task<JsonResult> OnGetRoundGroup(string etype)
        {
            try
            {
                List<SelectListItem> List;
                List = await BindRoundGroup(etype);
                return new JsonResult(List);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(null);
        }
        /// <summary>
        /// Besides returning the upload mode, writes an audit entry with the Download page action;
        /// if the audit call or the session profile fails, an empty string comes back.
        /// </summary>
        public async Task<JsonResult> OnPostGetConfiguration()
        {
            try
            {
                string ConfVal = string.Empty;
                if (UploadConfiguration == null)
                {
                    ConfVal = "Local Drive";
                }
                else
                {
                    ConfVal = UploadConfiguration;
                }
                await AuditHelper.CreateAuditActivityLog(
                    SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    (int)ClinicalInformationScreenId.MRO.DocumentSearch, CommonLookUp.PageAction.Download, 0, "", CommonLookUp.StatusFlag.Active, 2023, false, false, null);
                return new JsonResult(ConfVal);

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Reads MainType, SetupId, Code and Title from the posted JSON and builds the blob name
        /// Content/{OrgId}/HistoryData/MainType/SetupId/Code/Title, then returns a signed read URL
        /// for it.
        /// </summary>
        public JsonResult OnPostGetAzureFile([FromBody] object Obj)
        {
            try
            {
                dynamic OBJ = JObject.Parse(Obj.ToString());
                string CODE = OBJ.MainType.Value;
                string FLAG = OBJ.SetupId.Value;
                string PATH = OBJ.Code.Value;
                string FILENAME = OBJ.Title.Value;
                string storagePath = string.Empty;
                CloudStorageAccount cloudStorageaccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient cloudBlobClient = cloudStorageaccount.CreateCloudBlobClient();
                CloudBlobContainer cloudBlobContainer = cloudBlobClient.GetContainerReference("lordefencontainer");
                // Makes a storage request on every call so that the container exists before blob
                // references are built.
                cloudBlobContainer.CreateIfNotExists();
                string OrgId = SecuritySession.UserProfile.OrgId.ToString();
                string relativePath = CODE + "/" + FLAG + "/" + PATH + "/" + FILENAME;
                // Splitting on both slash kinds catches "." and ".." segments in any client field,
                // such as a Code of "..", before they reach the blob name.
                if (Array.Exists(relativePath.Split('/', '\\'), s => s == ".." || s == "."))
                {
                    return new JsonResult("");
                }
                // The org id comes from the session, not from the request, so a caller can only
                // name blobs under their own organisation's HistoryData folder.
                CloudBlockBlob blob = cloudBlobContainer.GetBlockBlobReference("Content/" + OrgId + "/" + "HistoryData" + "/" + relativePath);
                // This is a second check made on the normalised blob URI. For a container path
                // "/lordefencontainer" and org 12, the blob path must start with
                // "/lordefencontainer/Content/12/HistoryData/".
                string allowedPrefix = cloudBlobContainer.Uri.AbsolutePath.TrimEnd('/') + "/Content/" + OrgId + "/HistoryData/";
                if (!blob.Uri.AbsolutePath.StartsWith(allowedPrefix, StringComparison.Ordinal))
                {
                    return new JsonResult("");
                }
                storagePath = blob.Uri.AbsoluteUri;
                var nameWithoutExtn = Path.GetFileNameWithoutExtension(FILENAME);
                var extn = Path.GetExtension(FILENAME);
                // Create a shared access policy. 
                SharedAccessBlobPolicy sasPolicy = new SharedAccessBlobPolicy();
                // Grants read only, valid for one hour from the current UTC time.
                sasPolicy.Permissions = SharedAccessBlobPermissions.Read;
                sasPolicy.SharedAccessExpiryTime = DateTime.UtcNow.AddHours(1);
                SharedAccessBlobHeaders headers = new SharedAccessBlobHeaders();
                // The browser saves the file as Code_Title. For example, Code "E01" and Title
                // "report.pdf" give "E01_report.pdf".
                headers.ContentDisposition = "attachment; filename=" + PATH + "_" + nameWithoutExtn + extn;
                // Signs the token with the credentials parsed from StorageConnection; the
                // resulting query string is appended to the plain blob URI below.
                string sasToken = blob.GetSharedAccessSignature(sasPolicy, headers);
                // Construct the URL to access the blob, along with the shared access signature (SAS). 
                string sasUri = blob.Uri.AbsoluteUri + sasToken;
                return new JsonResult(sasUri);
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Loads the history document grid for the posted search filters, scoped to the session
        /// org.
        /// </summary>
        public async Task<JsonResult> OnPostGetDocuments([FromBody] object Obj)
        {
            try
            {
                List<int> FormIds = new List<int>();
                int OrgId = SecuritySession.UserProfile.OrgId;
                dynamic data = JObject.Parse(Obj.ToString());
                FormIds = new List<int>();
                // searchData is a comma-separated list of form ids. "3,7" becomes [3, 7], while an
                // empty string gives one empty item that fails Convert.ToInt32, so the handler
                // returns "".
                var FormIdsObj = ((string)data.searchData).Split(',');
                for (int i = 0; i < FormIdsObj.Length; i++)
                {
                    FormIds.Add(Convert.ToInt32(FormIdsObj[i]));
                }
                var empIds = (int?)null;
                // An empty intEmpId means no employee filter, and null is passed on.
                if ((string)data.intEmpId != "")
                    empIds = (int)(data.intEmpId);
                // DepartmentId, RoundId and RoundGroupId are passed as dynamic JSON values, so
                // their conversion is settled by the BindGridHistoryDocuments overload at run
                // time.
                DataSet dsst = await ExaminationService.BindGridHistoryDocuments(OrgId, ((string)data.searchType), (data.DepartmentId),
                                     empIds, ((string)data.chkcurrentyear), ((string)data.chkpreyears), (data.RoundId), FormIds, (data.RoundGroupId));
                // Only the first table is used. It is serialised to a string and then wrapped in
                // JsonResult again, so the client receives a JSON string that it must parse a
                // second time.
                return new JsonResult(JsonConvert.SerializeObject(clConnObj.DataTableToJSONArray(dsst.Tables[0], false)));
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnPostDocsDelete([FromBody] object Obj)
        {
            try
            {
                // Checks the delete-document permission before reading the body; a denied caller
                // gets an empty string and nothing is deleted.
                if (!SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.DocumentSearch, PermissionType.DeleteDocument))
                {
                    return new JsonResult("");
                }
                dynamic OBJ = JObject.Parse(Obj.ToString());
                dynamic DocId = OBJ.DocumentId;
                dynamic RelativeId = OBJ.RelativeId;
                string path = OBJ.Path;
                // Passes the document id, relative id and path on to the data layer and returns
                // its result string unchanged.
                string ResultData = await ExaminationService.DeleteDocuments(DocId, RelativeId, path);
                return new JsonResult(ResultData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Return a JsonResult indicating failure

                return new JsonResult(new { error = ex.Message });
            }
        }
        /// <summary>
        /// Loads the examination drop-down data for the session org, user and store location; a
        /// null location is sent as 0.
        /// </summary>
        public async Task<IActionResult> OnPostLoadDropDown()
        {
            try
            {
                int OrgId = SecuritySession.UserProfile.OrgId;
                long UserId = SecuritySession.UserProfile.UserId;
                int? LocationId = SecuritySession.UserProfile.StoreLocationId;
                DataSet dsst = await ExaminationService.BindDropDownsExaminationNWantOpd(OrgId, UserId, LocationId ?? 0);
                return new JsonResult(clConnObj.DataTableToJSONArray(dsst.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        
         /// <summary>
         /// Lists rounds for a round group and employee; a missing or null CurrentRoundGroupId or
         /// intEmpId becomes a null filter through the nullable casts.
         /// </summary>
         public async Task<IActionResult> OnPostBindRoundsN([FromBody] object Obj)
        {
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                int? OrgId = SecuritySession.UserProfile.OrgId;
                int? RoundGroupId =(int?)data.CurrentRoundGroupId;
                int? EmpId = (int?)data.intEmpId;
                DataSet dsst = await ExaminationService.BindRoundsListById(OrgId, RoundGroupId, EmpId);
                return new JsonResult(clConnObj.DataTableToJSONArray(dsst.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

     
      
    }
}
