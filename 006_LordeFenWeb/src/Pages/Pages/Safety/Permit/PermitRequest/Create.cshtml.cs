/*
 * Backs a permit-request form. On GET it can take an encoded request id, load that request's
 * stored header and its section questions, and then fill the template, worker, photo, site and
 * department data for display. A bare POST reloads the same data from the posted template and
 * worker, and redirects to the encoded request id when it finds an existing request. OnPostSave
 * writes one master row and then one detail row per section answer through stored procedures. It
 * then sends an alert unless the request is a draft, and writes an audit entry. The other handlers
 * serve AJAX calls for template text, remarks, profile updates and deletion, and nearly every
 * query is scoped by the organisation, store location or user read from SecuritySession.
 */
namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitRequest
{
    using LordeFen.Infrastructure.Component.Alert.AlertNotification;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Azure.Storage.Blob;
    using Microsoft.Data.SqlClient;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using Newtonsoft.Json;
    using LordeFen.Core;
    using LordeFen.Core.Business.Safety.PermitBE;
    using LordeFen.Core.Common;
    using LordeFen.Core.Components.AlertBE;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.SessionHelper;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;
    using ControllHelper = LordeFen.Core.Common.ControllHelper;
    using Common = LordeFen.Core.Common.Common;
    using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
    using LordeFen.Web.Controllers;
    using LordeFen.Web.Pages.Pages.Safety.Permit.WorkerProfile;
    using Microsoft.AspNetCore.Authorization;
    using Serilog;
    /// <summary>
    /// Each request gets a fresh instance, so the many [BindProperty] values are how handlers
    /// rebuild their state. PermitTemplateId, WorkerProfileId, ReqId and PermitSectionList must be
    /// posted back for the save, reload and delete paths to work.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Read from appSettings:StorageConnection in the constructor. It is only parsed as a
        /// storage account when a worker photo's attachment type is 3. DocumentPath serves the type
        /// 2 files instead.
        /// </summary>
        public readonly string StorageConnection;
        public readonly string DocumentPath;
        public readonly string UploadConfiguration;
        /// <summary>
        /// Holds the value from getconnectionstring(configuration), not the injected options. Every
        /// data helper property below builds its object from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Only passed on to PermitRequestController. It is assigned after the try block, so it is
        /// set even when the constructor's try body fails.
        /// </summary>
        private readonly ICache _Cache;
        #region Private Properties
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// AllowCreate, AllowEdit and AllowDelete are filled once by GetPermission in the
        /// constructor. Of the three, only AllowDelete is checked by a handler here.
        /// </summary>
        public bool AllowCreate { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        public bool isRemark { get; set; }
        /// <summary>
        /// Builds a new AlertNotification on every read, from the current connection string,
        /// configuration and Options.
        /// </summary>
        private AlertNotification AlertNotificationClient
        {
            get { return new AlertNotification(strConnectionString, configuration, Options); }
        }
        #endregion

        #region Public Properties
        public string ScreenName { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public int PermitId { get; set; }

        [BindProperty]
        public int PermitTemplateId { get; set; }

        [BindProperty]
        public bool IsPost { get; set; }

        [BindProperty]
        public bool IsEmployeePhoto { get; set; }

        [BindProperty]
        public bool IsDeleteEnable { get; set; }

        [BindProperty]
        public int WorkerProfileId { get; set; }

        [BindProperty]
        public string WorkerProfileName { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string EmployeePhoto { get; set; }


        /// <summary>
        /// One row per template question, filled by FillPermitSectionList. On POST the rows come
        /// from the form, and the save and delete handlers read RequestId from the first row to
        /// learn which request they act on.
        /// </summary>
        [BindProperty]
        public List<GetSelectList> PermitSectionList { get; set; }

        [BindProperty]
        public List<SelectListItem> WorkerProfileList { get; set; }

        [BindProperty]
        public List<PermitTemplateListItem> PermitTemplateList { get; set; } = new List<PermitTemplateListItem>();

        /// <summary>
        /// Filled by LoadDropDown through DatasetToList. It is null, not empty, when the query
        /// returns no rows.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlPermitSection { get; set; }

        [BindProperty]
        public string WorkerName { get; set; }

        [BindProperty]
        public string FirstName { get; set; }

        [BindProperty]
        public string MiddleName { get; set; }

        [BindProperty]
        public string LastName { get; set; }

        [BindProperty]
        public long ContractorId { get; set; }

        [BindProperty]
        public string WorkerContractor { get; set; }

        [BindProperty]
        public string WorkerDepartment { get; set; }

        [BindProperty]
        public string WorkerMobileNo { get; set; }

        [BindProperty]
        public string WorkerDoB { get; set; }

        [BindProperty]
        public bool IsSavedAsDraft { get; set; }

        [BindProperty]
        public DateTime StartDate { get; set; }

        [BindProperty]
        public DateTime EndDate { get; set; }

        [BindProperty]
        public string MainDescription { get; set; }

        [BindProperty]
        public int SiteId { get; set; }

        [BindProperty]
        public List<LordeFen.Core.Business.Safety.PermitBE.PermitRequest.DropdownItem> SiteDropDownData { get; set; }

        /// <summary>
        /// Only set by OnPostLoadPermitTemplateById, as the raw string id it received.
        /// </summary>
        [BindProperty]
        public string TemplateId { get; set; }

        [BindProperty]
        public string PermitTemplateText { get; set; }

        [BindProperty]
        public long DepartmentId { get; set; }

        [BindProperty]
        public bool IsSaved { get; set; }

        /// <summary>
        /// Starts as the request id decoded from the query string. GetDraftAndDate then overwrites
        /// it with the PreviousId column of the loaded row.
        /// </summary>
        [BindProperty]
        public long ReqId { get; set; }
        public List<SelectListItem> ddlDepartment { get; set; }
        #endregion
        #region Constructor
        /// <summary>
        /// Assigned both inside the constructor's try body and again after it, so it holds the
        /// injected options even if the try body throws.
        /// </summary>
        public IOptions<AppSettings> Options { get; }
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor For Dependency Injection
        /// </summary>
        /// <param name="_strConnectionString"></param>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration,IHttpContextAccessor httpContextAccessor, IWebHostEnvironment _env, IOptions<AppSettings> options,ICache cache) : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception in this block is only logged. Fields after the failing line stay
            // unset, and GetPermission may not run, which leaves every permission flag false.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // The screen title is looked up through the connection string replaced on the
                // previous line.
                ScreenName = SetScreenTitle(SafetyScreenId.Permit.PermitRequest, strConnectionString);
                env = _env;
                Options = options;
                this.configuration = configuration;
                _httpContextAccessor = httpContextAccessor;
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
                // If the helper returns null, ToString throws and the catch below logs it.
                // UploadConfiguration then stays null, which BindEmployeePhoto treats the same as
                // "Local Drive", and GetPermission is skipped.
                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                // Runs inside the constructor, so permissions are checked once per request, for
                // whichever user SecurityHelper resolves at that moment.
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            this.Options = options;
            _Cache = cache;

        }

        /// <summary>
        /// clConnObj and the three properties below build a new object on every access. Each query
        /// and each GetSqlParam call therefore works through its own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public WoerkerProfileCommon workerProfileService
        {
            get
            {
                return new WoerkerProfileCommon(strConnectionString, configuration);
            }

        }
        private InitialIncidentLogDB IncidentLogDB
        {
            get { return new InitialIncidentLogDB(strConnectionString); }
        }
        public PermitRequestController _PermitRequestController
        {
            get { return new PermitRequestController(strConnectionString, configuration, _httpContextAccessor, _Cache, env); }
        }
        #endregion

        /// <summary>
        /// Asks SecurityHelper about the PermitRequest task for each of the create, update and
        /// delete permission types.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Permit.PermitRequest, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Permit.PermitRequest, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Permit.PermitRequest, PermissionType.Delete);
        }
        /// <summary>
        /// Loads the site hierarchy for the signed-in user into SiteDropDownData. OnGet, OnPost and
        /// the id branch of OnGet all call this path.
        /// </summary>
        public async Task GetSiteDropDown()
        {
            #region Drop  down
            var param = new LordeFen.Core.Business.Safety.PermitBE.PermitRequest
            {
                UserId = SecuritySession.UserProfile.UserId
            };
            SiteDropDownData = await _PermitRequestController.GetSiteHierarchy(param);
            #endregion
        }
        #region Page Evemt
        /// <summary>
        /// On Page Event Used to Initialize the Defalut Details
        /// </summary>
        /// <returns></returns>
        public async Task OnGet(string id = "")
        {
            // Starting at 0 means that without an id no draft is loaded, and the section list is
            // not filled on GET.
            ReqId = 0;
            if (string.IsNullOrWhiteSpace(id) == false)
            {
                // The id arrives encoded and is decoded here. Convert.ToInt64 throws on text that
                // is not numeric, and OnGet has no catch around it.
                id = LordeFen.Core.Common.Common.Decode(id.ToString());
                Int64 requestId = Convert.ToInt64(id);
                ReqId = requestId;
                // Must run before FillPermitSectionList, because it sets PermitTemplateId,
                // WorkerProfileId and ReqId, which the section query takes as its parameters.
                await GetDraftAndDate(requestId);
                await FillPermitSectionList();
                IsDeleteEnable = true;
                var param = new LordeFen.Core.Business.Safety.PermitBE.PermitRequest
                {
                    UserId = SecuritySession.UserProfile.UserId
                };
                // GetSiteDropDown below runs the same query again and overwrites this result.
                SiteDropDownData = await _PermitRequestController.GetSiteHierarchy(param);
            }
            // These loads run with or without an id. For a new form, PermitTemplateId and
            // WorkerProfileId are 0, so the worker name is empty, no photo is read and no template
            // text is loaded.
            await LoadDropDown();
            await LoadPermitTemplateMasterAsync();
            await FillWorkProfileName(WorkerProfileId);
            await BindEmployeePhoto();
            await GetSiteDropDown();
            if (PermitTemplateId > 0)
            {
                await LoadPermitTemplateMaster(PermitTemplateId);
            }
            await OnGetProfileBind();
            return;
        }
        /// <summary>
        /// The branch is chosen by the ReqId property, while the first query's parameter comes from
        /// the RequestId argument. When ReqId is 0, the request is looked up by the posted worker
        /// and template instead. Only the first row returned is used. Errors are logged and
        /// swallowed, which leaves the bound properties as they were.
        /// </summary>
        public async Task GetDraftAndDate(Int64 RequestId)
        {
            List<DraftDate> ListInfo = new List<DraftDate>();
            try
            {
                if (ReqId > 0)
                {
                    string Sql = PermitRequestQueries.DraftDateByRequestId;
                    ListInfo = (await clConnObj.ExecuteSQLAsync<DraftDate>(Sql, CommandType.Text,
                        new SqlParameter[]
                        {
                            clConnObj.GetSqlParam("@rRequestId", SqlDbType.Int,RequestId.ToString())
                        })).ToList();
                }
                else
                {
                    string Sql = PermitRequestQueries.DraftDateByWorkerAndTemplate;
                    var input = await clConnObj.ExecuteSQLAsync<DraftDate>(Sql, CommandType.Text,
                        new SqlParameter[]
                        {
                            clConnObj.GetSqlParam("@rWorkerProfileId", SqlDbType.Int,WorkerProfileId.ToString()),
                            clConnObj.GetSqlParam("@rPermitTemplateId", SqlDbType.Int,PermitTemplateId.ToString())
                        });
                    ListInfo = input.ToList();
                }
                // With no rows, StartDate, EndDate and the other fields keep their posted or
                // default values. For a new request, the dates stay at DateTime.MinValue unless
                // the form supplied them.
                if (ListInfo.Count > 0)
                {
                    StartDate = ListInfo[0].StartDate;
                    EndDate = ListInfo[0].EndDate;
                    IsSavedAsDraft = ListInfo[0].IsDrafted;
                    MainDescription = ListInfo[0].MainDescription;
                    SiteId = ListInfo[0].SiteId;
                    IsSaved = ListInfo[0].IsDrafted;
                    PermitTemplateId = ListInfo[0].TMId;
                    WorkerProfileId = ListInfo[0].WPId;
                    // Every later step (the section query, the redirect in OnPost) uses this
                    // replaced value rather than the id decoded from the URL.
                    ReqId = ListInfo[0].PreviousId;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Row shape for both draft queries. The property names must match the column names those
        /// queries return for the mapping in ExecuteSQLAsync to fill them.
        /// </summary>
        public class DraftDate
        {
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public bool IsDrafted { get; set; }
            public string MainDescription { get; set; }
            public int SiteId { get; set; }
            public int TMId { get; set; }
            public int WPId { get; set; }
            public long PreviousId { get; set; }
        }
        /// <summary>
        /// Fills the department dropdown and copies the worker's DepartmentId. With WorkerProfileId
        /// 0 it still queries with Id 0, and DepartmentId stays unchanged unless a row comes back.
        /// </summary>
        public async Task OnGetProfileBind()
        {
            ddlDepartment = workerProfileService.BindDepartmentDropDownList();
            LordeFen.Core.Business.Safety.PermitBE.WorkerProfile filterentity = new LordeFen.Core.Business.Safety.PermitBE.WorkerProfile();
            filterentity.Id = WorkerProfileId;
            var workerProfileList = await workerProfileService.GetWorkerProfileList(filterentity);
            if (workerProfileList.Count > 0)
            {
                filterentity = workerProfileList.FirstOrDefault();
                if (filterentity != null)
                    this.DepartmentId = filterentity.DepartmentId;
            }
        }
        /// <summary>
        /// Serves both as the row shape returned by pPermitRequestGetNew and as the shape the form
        /// posts back. For AnswerTypeId 3 the answer lives in AnswerMultiId as ids; for other types
        /// it is in AnswerText.
        /// </summary>
        public class GetSelectList
        {
            public string? ParameterTemplate { get; set; }
            public string PermitSection { get; set; }
            public string PermitNumber { get; set; }
            public int ParameterId { get; set; }
            public long RequestId { get; set; }
            public int PermitSectionId { get; set; }
            public string Question { get; set; }
            public bool IsMandatory { get; set; }
            public int AnswerTypeId { get; set; }
            public int[]? AnswerMultiId { get; set; }
            public string? AnswerText { get; set; }
            public string Description { get; set; }
            public string MainDescription { get; set; }
            public long DetailId { get; set; }
            public string SiteFullName { get; set; }
            public List<SelectListItem>? AnswerList { get; set; }
        }
        /// <summary>
        /// Value is the template id as text. ImageUrl is either a base64 data URI or a placeholder
        /// image path.
        /// </summary>
        public class PermitTemplateListItem
        {
            public string Value { get; set; }
            public string Text { get; set; }
            public string ImageUrl { get; set; }
        }
        /// <summary>
        /// On Controller Post Action For Save and other action
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // Clearing ModelState makes the form helpers render the values reloaded below
                // instead of the raw posted ones.
                ModelState.Clear();
                await LoadDropDown();
                PermitSectionList.Clear();
                // With a posted ReqId of 0, this finds an existing request by the chosen worker
                // and template. That is how picking both on the form can lead to an existing
                // request.
                await GetDraftAndDate(ReqId);
                await FillWorkProfileName(WorkerProfileId);
                await FillPermitSectionList();
                await BindEmployeePhoto();
                await OnGetProfileBind();
                await GetSiteDropDown();
                // Called only for its side effect of setting PermitTemplateText and TemplateId;
                // the JsonResult it returns is discarded.
                await OnPostLoadPermitTemplateById(PermitTemplateId.ToString());
                // Example: the form posts template 3 and worker 7 with ReqId 0, and a stored
                // request is found whose PreviousId is 42. ReqId becomes 42 and the browser is
                // sent to Create with id Encode("42"). An empty section list makes the [0] index
                // throw; that is logged and the page is returned.
                if (PermitTemplateId > 0 && WorkerProfileId > 0 && PermitSectionList[0].RequestId > 0 && ReqId > 0)
                {
                    return RedirectToPage("./Create", new { id = LordeFen.Core.Common.Common.Encode(ReqId.ToString()) });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached when no existing request is found, and also after any logged exception. The
            // reloaded page is rendered in place.
            return Page();
        }
        /// <summary>
        /// Does nothing when WorkerProfileId is 0. Otherwise table 0 of the procedure result holds
        /// the worker's details and table 1 holds the photo attachment.
        /// </summary>
        public async Task BindEmployeePhoto()
        {
            if (WorkerProfileId != 0)
            {
                string ConfVal;
                // Translates the configured storage mode into the number sent to the procedure.
                if (UploadConfiguration == null)
                {
                    ConfVal = "1";
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    ConfVal = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    ConfVal = "2";
                }
                else
                {
                    ConfVal = "3";
                }
                DataSet ds;
                // The procedure receives the worker, organisation and store location, plus the
                // mode number with a parameter size of 4.
                ds = await clConnObj.getDataSetAsync("[sPermit].[pgetWorkerProfilePhoto]",
                    CommandType.StoredProcedure,
                    new SqlParameter[] {
                            clConnObj.GetSqlParam("@workerProfileId", SqlDbType.Int,WorkerProfileId.ToString()),
                            clConnObj.GetSqlParam("@orgid", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int,4,ConfVal),
                            clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString())
                    });
                // Fills the worker fields from the first row only. DOB is reformatted as
                // day/month/year, so a stored 2 March 1990 shows as 02/03/1990.
                if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    IsEmployeePhoto = true;
                    WorkerName = Convert.ToString(ds.Tables[0].Rows[0]["WorkerName"]);
                    FirstName = Convert.ToString(ds.Tables[0].Rows[0]["FirstName"]);
                    MiddleName = Convert.ToString(ds.Tables[0].Rows[0]["MiddleName"]);
                    LastName = Convert.ToString(ds.Tables[0].Rows[0]["LastName"]);
                    ContractorId = Convert.ToInt64(ds.Tables[0].Rows[0]["ContractorId"]);
                    WorkerContractor = Convert.ToString(ds.Tables[0].Rows[0]["Contractor"]);
                    WorkerDepartment = Convert.ToString(ds.Tables[0].Rows[0]["Department"]);
                    WorkerMobileNo = Convert.ToString(ds.Tables[0].Rows[0]["MobileNo"]);
                    WorkerDoB = Convert.ToDateTime(ds.Tables[0].Rows[0]["DOB"]).ToString("dd/MM/yyyy");
                    if (ds != null && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                    {
                        // An empty type column gives 0, which falls to the web-root branch. "3"
                        // reads from blob storage, "2" from DocumentPath, and any other value from
                        // the web root.
                        int argAttachTypeId = ds.Tables[1].Rows[0]["type"].ToString() != "" ? Convert.ToInt32(ds.Tables[1].Rows[0]["type"].ToString()) : 0;
                        string FullPath = ds.Tables[1].Rows[0]["FileName"].ToString();
                        string serverpath = "";
                        if (argAttachTypeId == 3)
                        {
                            // The container has a fixed name and is created if it is missing. The
                            // file key follows the pattern
                            // Content/{OrgId}/WorkerProfile/{WorkerProfileId}/{FileName}, so org
                            // 5, worker 12 and file a.jpg give Content/5/WorkerProfile/12/a.jpg.
                            Microsoft.Azure.Storage.CloudStorageAccount storageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);
                            Microsoft.Azure.Storage.Blob.CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                            Microsoft.Azure.Storage.Blob.CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                            container.CreateIfNotExists();
                            EmployeePhoto = AzureStorageProvider.GetAzureFile("Content/" + SecuritySession.UserProfile.OrgId.ToString() + '/' + "WorkerProfile" + '/' + WorkerProfileId.ToString() + '/' + FullPath);
                        }
                        else if (argAttachTypeId == 2)
                        {
                            // Same folder pattern under DocumentPath. If the file is not there,
                            // EmployeePhoto keeps its previous value.
                            serverpath = DocumentPath + "/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + "WorkerProfile" + "/" + WorkerProfileId.ToString() + "/" + FullPath;
                            if (System.IO.File.Exists(serverpath))
                            {
                                System.Drawing.Image imageIn = System.Drawing.Image.FromFile(serverpath);
                                ImageConverter converter = new ImageConverter();
                                byte[] imgDatabinary = (byte[])converter.ConvertTo(imageIn, typeof(byte[]));
                                // Image.FromFile keeps the file open until the image is disposed,
                                // so it is released once the bytes are copied. The data URI is
                                // labelled image/jpg whatever the stored format is.
                                imageIn.Dispose();
                                EmployeePhoto = "data:image/jpg;base64," + Convert.ToBase64String(imgDatabinary);
                            }
                        }
                        else
                        {
                            serverpath = env.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + "WorkerProfile" + "/" + WorkerProfileId.ToString() + "/" + FullPath;
                            if (System.IO.File.Exists(serverpath))
                            {
                                // The existence check uses the full web-root path, but the load
                                // uses "wwwroot" plus the part after WebRootPath, resolved against
                                // the process working directory. For example, WebRootPath
                                // C:\app\wwwroot with file Content/5/WorkerProfile/12/a.jpg is
                                // loaded as wwwroot/Content/5/WorkerProfile/12/a.jpg.
                                System.Drawing.Image imageIn = System.Drawing.Image.FromFile("wwwroot" + serverpath.Substring(env.WebRootPath.Length).Replace("\\", "/"));
                                ImageConverter converter = new ImageConverter();
                                byte[] imgDatabinary = (byte[])converter.ConvertTo(imageIn, typeof(byte[]));
                                imageIn.Dispose();
                                EmployeePhoto = "data:image/jpg;base64," + Convert.ToBase64String(imgDatabinary);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// On Controller Post Action For Save Only
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> OnPostSave()
        {
            // StatusCode receives the master id returned by the add procedure, and 0 means nothing
            // was saved. RequestId records the first posted row's existing request id, which
            // decides the alert type.
            long StatusCode = 0;
            long RequestId = 0;
            try
            {
                // Both a template and a worker are required. Otherwise the else branch reports
                // whichever one is missing.
                if (PermitTemplateId != 0 & WorkerProfileId != 0)
                {
                    if (PermitSectionList.Count > 0)
                    {
                        // The master row is written once, from the first item's RequestId (0 for a
                        // new request, the existing id to update one), and the loop then breaks.
                        // The header fields come from page properties, not from the item.
                        foreach (GetSelectList item in PermitSectionList)
                        {
                            RequestId = item.RequestId;
                            // The status id is 604 for a draft and 555 otherwise. The start and
                            // end dates are passed as text produced by ConvertTimeToString.
                            string id = await clConnObj.ExecuteSQLScalarAsync("[sPermit].[pPermitRequestAddNew]", CommandType.StoredProcedure,
                                new SqlParameter[]
                                {
                                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,item.RequestId.ToString()),
                                clConnObj.GetSqlParam("@rPermitTemplateId", SqlDbType.Int,PermitTemplateId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rWorkerProfileId", SqlDbType.Int,WorkerProfileId.ToString()),
                                clConnObj.GetSqlParam("@rPermitStatusId", SqlDbType.Int,IsSavedAsDraft ? 604.ToString(): 555.ToString()),
                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                                clConnObj.GetSqlParam("@rStartDate", SqlDbType.DateTime,LordeFen.Core.Common.Common.ConvertTimeToString(StartDate)),
                                clConnObj.GetSqlParam("@rEndDate", SqlDbType.DateTime,LordeFen.Core.Common.Common.ConvertTimeToString(EndDate)),
                                  clConnObj.GetSqlParam("@rDraft", SqlDbType.Bit,IsSavedAsDraft.ToString()),
                                clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar,MainDescription),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                                clConnObj.GetSqlParam("@rSiteId", SqlDbType.Int,SiteId.ToString()),
                                });
                            // A null result converts to 0, which ends in "Error in Creation". An
                            // empty or non-numeric result throws here and is caught below.
                            Int64 ID = Convert.ToInt64(id);
                            StatusCode = ID;
                            break;
                        }
                    }
                    if (StatusCode > 0)
                    {
                        // Details are saved against the returned master id. If fewer rows are
                        // saved than there are sections (for example 8 of 10), the user is sent
                        // back to that request with an error, and no alert or audit entry is made.
                        int savedCount = await SavePermitRequestDetail(StatusCode);
                        if (savedCount < PermitSectionList.Count)
                        {
                            TempData["ErrorMessage"] = "Error in Creation";
                            return RedirectToPage("./Create", new { id = LordeFen.Core.Common.Common.Encode(StatusCode.ToString()) });
                        }

                        #region Alert 

                        // The PermitTemplateId field of the alert filter carries the saved master
                        // request id, not the template id.
                        var strWhereCondition = new SMSPredefine
                        {
                            ScriptType = "StoredProcedure",
                            UserId = SecuritySession.UserProfile.UserId,
                            OrgId = SecuritySession.UserProfile.OrgId,
                            PermitTemplateId = StatusCode,
                            SourceEvent = "Custom",
                            DomainName = getCurrentDomainName()
                        };
                        // A first row that already had a RequestId sends the approval alert, and a
                        // new request sends the invite alert. Drafts send no alert at all.
                        if (RequestId > 0 && IsSavedAsDraft == false)
                        {
                            await AlertNotificationClient.SendAlert((int)IModuleEvent.Permit.PermitApproval, strWhereCondition, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                        }
                        else if (IsSavedAsDraft == false)
                        {
                            await AlertNotificationClient.SendAlert((int)IModuleEvent.Permit.PermitRequestInvite, strWhereCondition, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                        }
                        #endregion

                        TempData["Message"] = "Saved Successfully";
                        // The audit entry is labelled "Draft" or "Save" and records "Id - "
                        // followed by the master id.
                        if (IsSavedAsDraft)
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                     (int)SafetyScreenId.Permit.PermitRequest, "Draft", 0, "Id - " + StatusCode.ToString());
                        }
                        else
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                     (int)SafetyScreenId.Permit.PermitRequest, "Save", 0, "Id - " + StatusCode.ToString());
                        }
                        return RedirectToPage("./index");
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Creation";
                    }
                }
                else
                {
                    // Encode("0") sends the user back through OnGet with id 0. There ReqId stays 0
                    // and the draft lookup runs by worker and template.
                    if (PermitTemplateId == 0)
                    {
                        TempData["ErrorMessage"] = "Please Select Permit Template";
                        return RedirectToPage("./Create", new { id = LordeFen.Core.Common.Common.Encode(PermitTemplateId.ToString()) });
                    }
                    else if (WorkerProfileId == 0)
                    {
                        TempData["ErrorMessage"] = "Please Select Worker Profile";
                        return RedirectToPage("./Create");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached after a caught exception or when the master id was 0. Both redirect with the
            // encoded StatusCode, which is 0 when nothing was saved.
            return RedirectToPage("./Create", new { id = LordeFen.Core.Common.Common.Encode(StatusCode.ToString()) });
        }
        /// <summary>
        /// Issues one detail procedure call per section row and counts the calls that return an id
        /// above 0. A DetailId of 0 adds a new row. On an exception it returns the count so far, so
        /// with 10 rows failing on the fourth it returns 3 and the caller reports an error.
        /// </summary>
        public async Task<int> SavePermitRequestDetail(long masterId)
        {
            int count = 0;
            try
            {
                foreach (GetSelectList item in PermitSectionList)
                {
                    // For checkbox answers (AnswerTypeId 3) the selected ids are joined by
                    // ControllHelper.GetStringFromCheckBoxList; other types send AnswerText
                    // unchanged.
                    string Id = await clConnObj.ExecuteSQLScalarAsync("[sPermit].[pPermitRequestDetailAdd]", CommandType.StoredProcedure,
                               new SqlParameter[]
                               {
                                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,item.DetailId.ToString()),
                                    clConnObj.GetSqlParam("@rRequestMasterId", SqlDbType.BigInt,masterId.ToString()),
                                    clConnObj.GetSqlParam("@rParameterId", SqlDbType.BigInt,item.ParameterId.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rPermitAnswer", SqlDbType.NVarChar,item.AnswerTypeId == 3 ? LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(item.AnswerMultiId) : item.AnswerText),
                                    clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar,item.Description),
                               });
                    Int64 identity = Convert.ToInt64(Id);
                    if (identity > 0)
                    {
                        count = count + 1;
                    }
                }
                return count;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return count;
            }
        }
        /// <summary>
        /// Used to Convert Checkbox list into Comman separated values
        /// </summary>
        /// <param name="checkboxValues"></param>
        /// <returns></returns>

        public static string GetStringFromCheckBoxList(List<string> checkboxValues)
        {
            // Joins with commas, so ["1","4"] gives "1,4" and an empty list gives "". A null list
            // makes String.Join throw ArgumentNullException. SavePermitRequestDetail uses the
            // ControllHelper version, not this one.
            return String.Join(",", checkboxValues);
        }
        public async Task<ActionResult> OnPostDelete(string template, string profile)
        {
            // Without delete permission the handler returns 403 before touching anything.
            if (!AllowDelete)
            {
                return Forbid();
            }
            try
            {
                // Template and profile ids arrive encoded and are decoded to integers. When an
                // argument is empty, the posted property value is kept.
                if (string.IsNullOrEmpty(template) == false)
                    PermitTemplateId = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(template.ToString()));

                if (string.IsNullOrEmpty(profile) == false)
                    WorkerProfileId = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(profile.ToString()));

                if (WorkerProfileId != 0 && PermitTemplateId != 0)
                {
                    // The procedure is given the first posted section row's RequestId, not the
                    // decoded ids. Those ids only gate the call and appear in the audit text. An
                    // empty section list makes the index throw, which is caught below.
                    string Id = await clConnObj.ExecuteSQLScalarAsync("[sPermit].[pPermitRequestRemoveNew]", CommandType.StoredProcedure,
                                       new SqlParameter[]
                                       {
                                            clConnObj.GetSqlParam("@rReqId", SqlDbType.Int,PermitSectionList[0].RequestId.ToString()),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                                       });
                    // The procedure returns -101 when the record is referenced, 1 when it is
                    // deleted and 0 on error. Any other value sets no message and falls to the
                    // final redirect.
                    int Identity = Convert.ToInt32(Id);
                    if (Identity != -101)
                    {
                        switch (Identity)
                        {
                            case 0:
                                TempData["ErrorMessage"] = "Error on loading data";
                                break;
                            case 1:
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                    (int)SafetyScreenId.Permit.PermitRequest, "Delete", 0, "PermitTemplateId - " + PermitTemplateId.ToString() + " WorkerProfileId - " + WorkerProfileId.ToString());
                                TempData["Message"] = "Record Deleted";
                                return RedirectToPage("./index");
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Referred Record cannot be deleted";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on deleting";
                    return RedirectToPage("./Create");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Passes the still-encoded template and profile back as query values.
            return RedirectToPage("./Create", new { template = template, profile = profile });
        }
        /// <summary>
        /// The parameter id is appended to the query text, while the organisation is bound as a
        /// parameter. Options are sorted by Value and become one question's answer list.
        /// </summary>
        public async Task<List<SelectListItem>> FillAnswerList(int ParameterId)
        {
            string sql = PermitRequestQueries.AnswerListByParameter + ParameterId.ToString() + " and OrgId = @rOrgId  order by Value";
            IEnumerable<SelectListItem> Identity = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                                             new SqlParameter[]
                                             {
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                                             });
            List<SelectListItem> ddlList = Identity.ToList();
            return ddlList;
        }
        /// <summary>
        /// The query reads the WorkerProfileId property; the WorkProfileId argument is not used. A
        /// worker id of 0 gives an empty name, and a null scalar result gives a null name.
        /// </summary>
        public async Task FillWorkProfileName(int WorkProfileId)
        {
            string Name = "";
            string sql = PermitRequestQueries.WorkerProfileName;
            if (WorkerProfileId != 0)
            {
                string ddlIdentity = await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.Text,
                                                 new SqlParameter[]
                                                 {
                                                clConnObj.GetSqlParam("@rWorkProfile", SqlDbType.Int,WorkerProfileId.ToString()),
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString())
                                                 });
                Name = ddlIdentity;
            }
            WorkerProfileName = Name;
        }
        /// <summary>
        /// Loads the section questions for the current template, worker and request, using ReqId 0
        /// for a new request.
        /// </summary>
        public async Task FillPermitSectionList()
        {
            IEnumerable<GetSelectList> Identity = await clConnObj.ExecuteSQLAsync<GetSelectList>("[sPermit].[pPermitRequestGetNew]", CommandType.StoredProcedure,
                                             new SqlParameter[]
                                             {
                                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int,PermitTemplateId.ToString()),
                                clConnObj.GetSqlParam("@rWorkerProfileId", SqlDbType.Int,WorkerProfileId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                 clConnObj.GetSqlParam("@rRequestId", SqlDbType.BigInt,ReqId.ToString()),
                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString())
                                             });
            List<GetSelectList> list = Identity.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                // A null PermitNumber also differs from "", so any row without an empty number
                // turns IsDeleteEnable on.
                if (list[i].PermitNumber != "")
                {
                    IsDeleteEnable = true;
                    break;
                }
            }
            // Each row blocks on FillAnswerList for its options, which costs one extra query per
            // question. Checkbox rows (type 3) split AnswerText back into ids so the saved choices
            // show as checked. PermitSection and PermitNumber are not copied into the new rows.
            PermitSectionList = list.Select(m => new GetSelectList
            {
                Description = m.Description,
                Question = m.Question,
                ParameterId = m.ParameterId,
                IsMandatory = m.IsMandatory,
                AnswerTypeId = m.AnswerTypeId,
                ParameterTemplate = m.ParameterTemplate,
                AnswerList = FillAnswerList(m.ParameterId).Result,
                AnswerText = m.AnswerText,
                AnswerMultiId = m.AnswerTypeId == 3 ? LordeFen.Core.Common.ControllHelper.GetCheckBoxListFromString(m.AnswerText) : null,
                PermitSectionId = m.PermitSectionId,
                RequestId = m.RequestId,
                MainDescription = m.MainDescription,
                DetailId = m.DetailId,
                SiteFullName = m.SiteFullName
            }).ToList();
            // Marks that the section list has been filled, whether or not it has rows.
            IsPost = true;
        }
        /// <summary>
        /// Reads the text of one template. A null result makes value.ToString() throw; that is
        /// logged, and PermitTemplateText keeps its prior value.
        /// </summary>
        public async Task LoadPermitTemplateMaster(int permitTemplateId)
        {
            try
            {
                string sql = PermitRequestQueries.PermitTemplateTextById;
                string value = await clConnObj.ExecuteSQLScalarAsync(sql, System.Data.CommandType.Text,
                 new SqlParameter[]
                 {
                               clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                               clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                               clConnObj.GetSqlParam("@rId",SqlDbType.Int,permitTemplateId.ToString())
                 });
                PermitTemplateText = value.ToString();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Serves AJAX requests for template text and also runs inside OnPost. After an error it
        /// returns whatever PermitTemplateText already held, which is null on a fresh instance.
        /// </summary>
        public async Task<IActionResult> OnPostLoadPermitTemplateById(string PermitTemplateId)
        {
            this.TemplateId = PermitTemplateId;
            try
            {
                string sql = PermitRequestQueries.PermitTemplateTextById;
                string value = await clConnObj.ExecuteSQLScalarAsync(sql, System.Data.CommandType.Text,
                 new SqlParameter[]
                 {
                               clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                               clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                               clConnObj.GetSqlParam("@rId",SqlDbType.Int,PermitTemplateId.ToString())
                 });
                PermitTemplateText = value.ToString();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(PermitTemplateText);
        }
        public async Task LoadDropDown()
        {
            try
            {
                // The appended tail ends with "(id = 0)". With PermitTemplateId 0 the tail reads
                // ") OR (0 = 0 ))) AS SubQuery ORDER BY OrderIndex", and that clause is true for
                // every row.
                string sSql = PermitRequestQueries.PermitTemplateDropDown + PermitTemplateId.ToString() + ") OR (" + PermitTemplateId.ToString() + " = 0 ))) AS SubQuery ORDER BY OrderIndex";

                DataSet ds;
                ds = await clConnObj.getDataSetAsync(sSql, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString())});
                // Reading ds.Tables[0] throws if the dataset is null or has no table; that is
                // logged and ddlPermitSection stays unchanged.
                ddlPermitSection = DatasetToList(ds.Tables[0]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each template returned needs a second query for its thumbnail. Results are appended to
        /// PermitTemplateList, so calling this twice on one instance lists every template twice.
        /// </summary>
        public async Task LoadPermitTemplateMasterAsync()
        {
            try
            {
                string sql = PermitRequestQueries.PermitTemplateList;

                SqlParameter[] sqlParameters = new SqlParameter[]
                {
                    new SqlParameter("@OrgId", SqlDbType.Int) { Value = SecuritySession.UserProfile.OrgId },
                    new SqlParameter("@StoreLocationId", SqlDbType.Int) { Value = SecuritySession.UserProfile.StoreLocationId }
                };

                IEnumerable<PermitTemplateListItem> permitTemplates = await clConnObj.ExecuteSQLAsync<PermitTemplateListItem>(sql, CommandType.Text, sqlParameters);

                foreach (PermitTemplateListItem item in permitTemplates)
                {
                    string photoQuery = "SELECT Thumbnail AS ThumbnailPhoto FROM sPermit.tPermitTemplateMaster WHERE Id = @Id";
                    DataSet photoResult = await clConnObj.getDataSetAsync(photoQuery, CommandType.Text,
                        new SqlParameter[] { clConnObj.GetSqlParam("@Id", SqlDbType.BigInt, 8, item.Value.ToString()) });

                    byte[] thumbnailData = null;

                    if (photoResult.Tables.Count > 0 && photoResult.Tables[0].Rows.Count > 0)
                    {
                        DataRow row = photoResult.Tables[0].Rows[0];
                        thumbnailData = row["ThumbnailPhoto"] as byte[];
                    }

                    if (thumbnailData != null && thumbnailData.Length > 0)
                    {
                        // The thumbnail bytes are put in session and removed again in the same
                        // iteration, so no session entry outlives the loop.
                        HttpContext.Session.Set("ThumbnailPhoto", thumbnailData);
                        PermitTemplateList.Add(new PermitTemplateListItem
                        {
                            Value = item.Value,
                            Text = item.Text,
                            ImageUrl = "data:image/jpg;base64," + Convert.ToBase64String(thumbnailData)
                        });
                        HttpContext.Session.Remove("ThumbnailPhoto");
                    }
                    else
                    {
                        PermitTemplateList.Add(new PermitTemplateListItem
                        {
                            Value = item.Value,
                            Text = item.Text,
                            ImageUrl = "~/images/no_image.png"
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Reads the JSON body with Newtonsoft's dynamic parsing and maps WorkerDoB to DoB and
        /// WorkerMobileNo to MobileNo. The audit entry is written whatever the result. A result of
        /// "1" stores a success message and "2" stores an error message in TempData for the next
        /// request. The response is "Success" even when "2" came back.
        /// </summary>
        public async Task<IActionResult> OnPostUpdateProfile([FromBody] object formData)
        {
            try
            {
                dynamic data = JsonConvert.DeserializeObject(formData.ToString());
                var WorkerProfilemodel = new LordeFen.Core.Business.Safety.PermitBE.WorkerProfile
                {
                    Id = data.Id,
                    FirstName = data.FirstName,
                    MiddleName = data.MiddleName,
                    LastName = data.LastName,
                    DoB = data.WorkerDoB,
                    DepartmentId = data.DepartmentId,
                    ContractorId = data.ContractorId,
                    MobileNo = data.WorkerMobileNo,
                };
                IDictionary<string, string> keyValuePairs = await workerProfileService.CreateOrUpdateWorkerProfile(WorkerProfilemodel);
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                  (int)SafetyScreenId.Permit.WorkerProfile, "Update", 0, "");
                if (keyValuePairs != null)
                {

                    // A result without an "Id" key throws KeyNotFoundException, which the catch
                    // below turns into a 500 response.
                    if (keyValuePairs["Id"].ToString() == "1")
                    {
                        TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                    }
                    if (keyValuePairs["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = keyValuePairs["Tempvalue"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("Error") { StatusCode = StatusCodes.Status500InternalServerError };
            }
            ddlDepartment = workerProfileService.BindDepartmentDropDownList();
            return new JsonResult("Success");

        }
        /// <summary>
        /// Needs Value and Text columns. A null table or zero rows returns null rather than an
        /// empty list, and errors are logged and also return null.
        /// </summary>
        public List<SelectListItem> DatasetToList(DataTable dt)
        {
            List<SelectListItem> Item = null;
            try
            {
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        Item = dt.AsEnumerable().Select(r => new SelectListItem
                        {
                            Value = r["Value"].ToString(),
                            Text = r["Text"].ToString(),
                        }).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Item;
        }
        /// <summary>
        /// Looks up the remark for one parameter detail id, sent as NVarChar. With no match, the
        /// response carries remark as null.
        /// </summary>
        public async Task<JsonResult> OnPostRemark(string Value)
        {
            string Message = string.Empty;
            string sql = "select Remark from [sPermit].[tPermitParameterDetail] where Id = @rId and OrgId = @rOrgId  order by Value";
            IEnumerable<string> Identity = await clConnObj.ExecuteSQLAsync<string>(sql, CommandType.Text,
                                             new SqlParameter[]
                                             {
                                                clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar,Value),
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                                             });
            Message = Identity.FirstOrDefault();

            return new JsonResult(new { remark = Message });
        }

        /// <summary>
        /// Builds an absolute address from the current request's scheme and host followed by the
        /// fixed path /ContentTemplates/Brand/login.png. OnPostSave passes it to alerts as
        /// DomainName.
        /// </summary>
        public string getCurrentDomainName()
        {
            HttpRequest request = _httpContextAccessor.HttpContext.Request;
            string apiUrl = $"{request.Scheme}://{request.Host}/ContentTemplates/Brand/login.png";
            return apiUrl;
        }
        #endregion
    }
}
