/*
 * Serves the injury listing screen as a Razor Pages model. The GET and form POST build a filtered
 * incident list, and the JSON handlers return lookups, pick view components, upload files to Azure
 * Blob storage, and save doctor, revisit, root-cause and authority records for occupational and
 * traffic cases. Data-access objects are rebuilt from the constructor's connection strings on
 * every property access. The incident search writes its raw result to
 * SafetySession.InjuryListingList, and AvailableIncidentDataBind then filters it by
 * ParticipantTypeId. Save handlers validate, stamp audit fields and call a Save helper that maps a
 * numeric result to an Id/Tempvalue dictionary; they reply with {success, tempValue} JSON, and
 * some send mail first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Azure.Storage.Blobs;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Resources.Resourcefiles;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.InjuryListing
{
    /// <summary>
    /// Page model for the listing screen. The base MasterPageModel receives the HTTP context
    /// accessor and the injected connection-string options, while the two fields below are filled
    /// from configuration instead. Razor Pages creates one instance per request, so every list or
    /// detail property here lives only for the request that fills it.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Main connection-string options, set in the constructor from
        /// getconnectionstring(configuration) and handed to every data-access object this page
        /// builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Second set of options from getconnectionstringSaftey. Only the InjuryListingCommon,
        /// TrafficMyActionDB and OccupationalMyActionDB builders receive it, alongside the main
        /// one.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionStringSafety;
        /// <summary>
        /// Hosting environment, read only by OnPostUploadForLorneren for WebRootPath.
        /// </summary>
        private readonly IWebHostEnvironment _env;
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Screen title resolved once in the constructor. Because it is a bound property and
        /// binding runs after construction, a posted form value can replace it on POST handlers.
        /// </summary>
        [BindProperty]
        public string ScreenName { get; set; }

        /// <summary>
        /// Search key for the incident list. OnGet uses "*" when it is null, the JSON search
        /// handlers use "*" when the body value is blank, and OnPost refuses a blank value with an
        /// error message.
        /// </summary>
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public int EmployeeId { get; set; } = 0;
        [BindProperty]
        public int InjuryId { get; set; } = 0;
        /// <summary>
        /// Participant filter used by AvailableIncidentDataBind: a positive value keeps rows whose
        /// ParticipantSourceTypeId matches, and zero keeps all rows.
        /// </summary>
        [BindProperty] public int ParticipantTypeId { get; set; } = 0;
        [BindProperty] public int SearchStatusId { get; set; } = 1;
        [BindProperty]
        public List<SelectListItem> ddlParticipantType { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> lstIncidentListing { get; set; }
        /// <summary>
        /// FromDate, ToDate and PartialViewId feed GetDeleteRequestPagination. They lack
        /// SupportsGet, so during OnGet they stay null, null and 0.
        /// </summary>
        [BindProperty]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public int PartialViewId { get; set; }

        /// <summary>
        /// Read from the hdnNavId query value in the constructor; the private setter keeps it fixed
        /// for the rest of the request.
        /// </summary>
        public int? hdnNavId { get; private set; }
        public IStringLocalizer<SafetyResource> _localizer { get; set; }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// The list and detail properties from here down are filled by individual handlers and
        /// serialized straight into their JsonResult responses.
        /// </summary>
        public List<EmpList> empList { get; set; }
        public List<TrafficEmpList> empTrafficList { get; set; }
        public GenbaAllDetails genbaAllDetails { get; set; }
        public List<TrafficMyGembaDetailsPagination> IncList { get; set; }
        public TrafficReportPreparationDetails safetyTraffic { get; set; }
        public List<EditFieldHistory> editFieldHistory { get; set; }
        public List<GetTrafficApproverEmployee> TrafficAuthorityApproverListWithComment { get; set; }
        public List<TrafficWhyWhyAnalysis> whyWhyAnalyses { get; set; }
        public List<WhyWhyAnalysis> OccWhyWhyAnalyses { get; set; }
        public List<SafetyLogTimeLine> TimelineItems { get; set; }
        public SafetyOccupational safetyOccupational { get; set; }
        public List<EmpAuthorityList> empAuthorityList { get; set; }
        public List<TrafficMyGembaDetailsPagination> DeleteRequestList { get; set; }

        public List<GetOccupationalApproverEmployee> AuthorityApproverListWithComment { get; set; }

        /// <summary>
        /// Bound from the query string even on GET, because SupportsGet is true.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int? Tab { get; set; }


        /// <summary>
        /// Each read constructs a new clConn from strConnectionString; nothing is cached between
        /// reads.
        /// </summary>
        private clConn clConnObj
        {
            get
            {

                clConn clConnObj = new clConn(strConnectionString);
                return clConnObj;
            }
        }

        /// <summary>
        /// Factory for the incident-list data access. GetAvailableIncidentDetails and
        /// AvailableIncidentDataBind each call it and each get a separate instance.
        /// </summary>
        private InjuryListingDB InjuryListingListServiceClient()
        {

            InjuryListingDB InjuryListingListService = new InjuryListingDB(strConnectionString);
            return InjuryListingListService;

        }

        /// <summary>
        /// A new InjuryListingCommon is constructed on every access, with both connection strings
        /// and the configuration. Two uses in one method, such as a save followed by SendMail,
        /// therefore run on different instances.
        /// </summary>
        public InjuryListingCommon InjuryListingCommonObj
        {

            get { return new InjuryListingCommon(strConnectionString, strConnectionStringSafety, Configuration); }
        }
        /// <summary>
        /// Traffic data access, rebuilt on every access like InjuryListingCommonObj. The traffic
        /// handlers and the traffic search go through it.
        /// </summary>
        public TrafficMyActionDB _TrafficMyActionDB
        {
            get { return new TrafficMyActionDB(strConnectionString, strConnectionStringSafety); }
        }

        /// <summary>
        /// Occupational data access, rebuilt on every access. It serves the authority approval flow
        /// and the timeline, stage and why-why lookups.
        /// </summary>
        public OccupationalMyActionDB _OccupationalMyActionDB
        {
            get { return new OccupationalMyActionDB(strConnectionString, strConnectionStringSafety); }
        }

        /// <summary>
        /// Helper instance built on every access. OnPostSaveOccupationalViewDetails reads an
        /// organisation setting through it.
        /// </summary>
        private Helper helperObj { get { return new Helper(strConnectionString); } }
        public IndexModel(IStringLocalizer<SafetyResource> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment env) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection strings are assigned first because SetScreenTitle below takes
            // strConnectionString; reversing the order would hand it an unset field.
            strConnectionString = getconnectionstring(configuration);
            strConnectionStringSafety = getconnectionstringSaftey(configuration);
            ScreenName = SetScreenTitle(SafetyScreenId.Incident.InjuryListing, strConnectionString);
            // The query value is read straight from the current request because model binding has
            // not run yet while the model is being constructed.
            hdnNavId = Convert.ToInt32(this._httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            this.Configuration = configuration;
            this._localizer = localizer;
            _env = env;
        }

        /// <summary>
        /// Initial page load. EmployeeCode is not bound on GET, so the search runs with "*". The
        /// method then stores and filters the incident list and loads pending delete requests. Any
        /// exception is logged and reported through TempData["ErrorMessage"], and the page still
        /// renders with whatever lists were set before the failure.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                if (EmployeeCode == null)
                {
                    EmployeeCode = "*";
                }
                // Must run before AvailableIncidentDataBind, because it writes
                // SafetySession.InjuryListingList, which the bind step reads. Without it, the bind
                // step would use whatever list an earlier request left there, or refetch with an
                // empty query if there is none.
                GetAvailableIncidentDetails();
                AvailableIncidentDataBind();
                // Delete requests load last, so a failure in the incident steps skips this call
                // and leaves DeleteRequestList null.
                await getDeleteRequestList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }

        /// <summary>
        /// Traffic counterpart of the incident search. It fills IncList from
        /// MyGenbaDetailsPaginationNew using the session's location id and user id and the current
        /// EmployeeCode. The caller filters IncList afterwards, so this must complete first.
        /// </summary>
        private async Task GetAvailableReason()
        {
            int? OrgId = SecuritySession.UserProfile.OrgId;
            long OrgIdlng = Convert.ToInt64(SecuritySession.UserProfile.UserId);
            long StoreLocationId = Convert.ToInt64(SecuritySession.UserProfile.LocationId);
            IncList = await _TrafficMyActionDB.MyGenbaDetailsPaginationNew(StoreLocationId, Convert.ToInt64(SecuritySession.UserProfile.UserId), EmployeeCode);

        }

        /// <summary>
        /// Loads the delete-request list for the session user's location. The third argument is
        /// fixed at 0, and the date range and PartialViewId come from the bound properties.
        /// </summary>
        private async Task getDeleteRequestList()
        {
            long userId = Convert.ToInt64(SecuritySession.UserProfile.UserId);
            long StoreLocationId = Convert.ToInt64(SecuritySession.UserProfile.LocationId);

            DeleteRequestList = await InjuryListingCommonObj.GetDeleteRequestPagination(StoreLocationId, userId, 0, FromDate, ToDate, PartialViewId);
        }
        /// <summary>
        /// Classic form post. It rebuilds the incident list only when EmployeeCode is non-blank,
        /// and it returns the page in every path, including after an exception. DeleteRequestList
        /// is filled on GET only, so it is not refreshed here.
        /// </summary>
        public IActionResult OnPost()
        {
            try
            {
                // A value of only spaces counts as blank: "  " trims to "" and produces the "Enter
                // Employee Code to Search" message without a query.
                if (EmployeeCode != null && !string.IsNullOrEmpty(EmployeeCode.Trim()))
                {
                    GetAvailableIncidentDetails();
                    AvailableIncidentDataBind();
                }
                else
                {
                    TempData["ErrorMessage"] = "Enter Employee Code to Search";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            return Page();
        }

        /// <summary>
        /// JSON search for traffic cases. It takes EmployeeCode and ParticipantTypeId from the
        /// body, fetches IncList, then applies a one-shot stage filter that an earlier request left
        /// in TempData under FilterPendingTask2. The reply is {data: IncList} in every path, so
        /// after an error the client receives null or an unfiltered list.
        /// </summary>
        public async Task<IActionResult> OnPostTrafficSearch([FromBody] LordeFen.Core.Business.Safety.IncidentBE.IncidentListing incidentListingObj)
        {
            try
            {
                // A blank body value becomes "*"; for example " " trims to "", so EmployeeCode
                // becomes "*". A null value makes Trim throw, and the catch below reports "Some
                // Error Occur" with data null.
                EmployeeCode = !string.IsNullOrEmpty(incidentListingObj.EmployeeCode.Trim()) ? incidentListingObj.EmployeeCode : "*";
                ParticipantTypeId = incidentListingObj.ParticipantTypeId;

                if (EmployeeCode != null && !string.IsNullOrEmpty(EmployeeCode.Trim()))
                {
                    await GetAvailableReason();
                    // ContainsKey does not consume the TempData entry. Reading it and the Remove
                    // call below discard it, so the filter applies to one search only.
                    if (TempData.ContainsKey("FilterPendingTask2"))
                    {
                        string filter = TempData["FilterPendingTask2"]?.ToString();

                        if (!string.IsNullOrWhiteSpace(filter))
                        {
                            // The literal "Revisit" keeps only items whose RevisitStatus is 1. Any
                            // other text is a case-insensitive substring match on
                            // CurrentStageName, so "approv" keeps a stage named "Pending Approval"
                            // and drops items that have no stage name.
                            if (filter == "Revisit")
                            {
                                IncList = IncList
                                    .Where(item => item.RevisitStatus == 1)
                                    .ToList();
                            }
                            else
                            {
                                IncList = IncList
                                    .Where(item => item.CurrentStageName != null &&
                                                   item.CurrentStageName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                                    .ToList();
                            }
                        }

                        // Removed even when the stored value was blank, so an empty filter does
                        // not linger for later searches.
                        TempData.Remove("FilterPendingTask2");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Enter Employee Code to Search";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }


            return new JsonResult(new { data = IncList });
        }

        /// <summary>
        /// Counterpart of OnPostTrafficSearch for the incident list. It rebuilds the list through
        /// the session cache, applies the one-shot TempData filter FilterPendingTask1 with the same
        /// Revisit and stage-name rules, and returns {data: lstIncidentListing}.
        /// </summary>
        public async Task<IActionResult> OnPostSearchAfterFIR([FromBody] LordeFen.Core.Business.Safety.IncidentBE.IncidentListing incidentListingObj)
        {
            try
            {
                EmployeeCode = !string.IsNullOrEmpty(incidentListingObj.EmployeeCode.Trim()) ? incidentListingObj.EmployeeCode : "*";
                ParticipantTypeId = incidentListingObj.ParticipantTypeId;

                if (EmployeeCode != null && !string.IsNullOrEmpty(EmployeeCode.Trim()))
                {
                    // Same order as OnGet: the session list must be written before it is bound and
                    // filtered.
                    GetAvailableIncidentDetails();
                    AvailableIncidentDataBind();
                    if (TempData.ContainsKey("FilterPendingTask1"))
                    {
                        string filter = TempData["FilterPendingTask1"]?.ToString();

                        if (!string.IsNullOrWhiteSpace(filter))
                        {
                            if (filter == "Revisit")
                            {
                                // If the bind step left lstIncidentListing null, Where throws
                                // ArgumentNullException, and the catch returns data null with
                                // "Some Error Occur".
                                lstIncidentListing = lstIncidentListing
                                    .Where(item => item.RevisitStatus == 1)
                                    .ToList();
                            }
                            else
                            {
                                lstIncidentListing = lstIncidentListing
                                    .Where(item => item.CurrentStageName != null && 
                                                   item.CurrentStageName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                                    .ToList();
                            }
                        }

                        TempData.Remove("FilterPendingTask1");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Enter Employee Code to Search";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }

            return new JsonResult(new { data = lstIncidentListing });
        }

        /// <summary>
        /// Builds the query from the current EmployeeCode and the session profile's StoreLocationId
        /// and UserId. The fetched list goes to SafetySession.InjuryListingList and replaces any
        /// list an earlier search left there.
        /// </summary>
        private void GetAvailableIncidentDetails()
        {
            LordeFen.Core.Business.Safety.IncidentBE.IncidentListing IncidentListingObj = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            IncidentListingObj.EmployeeCode = EmployeeCode;
            IncidentListingObj.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            IncidentListingObj.UserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            SafetySession.InjuryListingList = InjuryListingListServiceClient().GetInjuryListingList(IncidentListingObj);
        }

        /// <summary>
        /// Chooses lstIncidentListing. With a cached list, ParticipantTypeId 3 keeps only rows
        /// whose ParticipantSourceTypeId is 3, and 0 or a negative value keeps the whole list. With
        /// no cached list, it refetches using an empty query object. A positive type then filters
        /// the result and 0 takes it as is, even when it is null. Any other case sets the COM_0130
        /// message and leaves lstIncidentListing unchanged.
        /// </summary>
        private void AvailableIncidentDataBind()
        {
            if (SafetySession.InjuryListingList == null)
            {
                // This fallback query carries no EmployeeCode, location or user id, unlike
                // GetAvailableIncidentDetails, and its result is not written back to the session.
                List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> IncidentListingList = InjuryListingListServiceClient().GetInjuryListingList(new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing());
                if (IncidentListingList != null && ParticipantTypeId > 0)
                {
                    lstIncidentListing = IncidentListingList.Where(s => s.ParticipantSourceTypeId == ParticipantTypeId).ToList();
                }
                else if (ParticipantTypeId == 0)
                {
                    lstIncidentListing = IncidentListingList;
                }
                else
                {
                    TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0130");
                }
            }
            else
            {
                if (ParticipantTypeId > 0)
                {
                    lstIncidentListing = SafetySession.InjuryListingList.Where(s => s.ParticipantSourceTypeId == ParticipantTypeId).ToList();
                }
                else
                {
                    // Zero and negative values both reach this branch, so a negative type acts as
                    // no filter when a cached list exists.
                    lstIncidentListing = SafetySession.InjuryListingList;
                }
            }
        }

        /// <summary>
        /// Passes the client-supplied url to GetViewURL and returns its string as tempValue.
        /// success is true whenever the call returns; an exception is not caught here.
        /// </summary>
        public async Task<JsonResult> OnGetViewURL(string url)
        {
            string tempValue = await InjuryListingCommonObj.GetViewURL(url);
            return new JsonResult(new { success = true, tempValue });
        }


        /// <summary>
        /// Picks the view component for occupational panels, and a null viewflag becomes 0.
        /// IsViewDetail true always yields OccupationalAuthorityView. Otherwise, 5 or 6 yield
        /// InjuryDetailsByDoctorView with a model that includes the signed-in user's full name, and
        /// 15 yields OccupationalAuthorityView. Any other value, such as the default 0, yields
        /// InjuryDetailsByDoctorView with no model. Missing query values bind as 0 or false.
        /// </summary>
        public IActionResult OnGetLoadOccupationalPartialView(int? viewflag, string viewName, long EmployeeId, long LogId, long ReportId, int Status, int RoleId, bool IsViewDetail, int IsReportPrepDone)
        {

            if (viewflag == null)
            {
                viewflag = 0;
            }
            if (IsViewDetail == true)
            {
                // EmployeeId and RoleId are not passed to the authority view; only the doctor view
                // model carries them.
                return ViewComponent("OccupationalAuthorityView", new LordeFen.Web.Pages.Pages.Components.ViewComponents.OccupationalAuthorityViewModel
                {
                    viewflag = viewflag.Value,
                    viewName = viewName,
                    LogId = LogId,
                    ReportId = ReportId,
                    Status = Status,
                    IsViewDetail = IsViewDetail,
                    IsReportPrepDone = IsReportPrepDone,
                });
            }
            else
            {
                if (viewflag == 5 || viewflag == 6)
                {
                    return ViewComponent("InjuryDetailsByDoctorView", new LordeFen.Web.Pages.Pages.Components.ViewComponents.InjuryDetailsByDoctorViewModel
                    {
                        viewflag = viewflag.Value,
                        viewName = viewName,
                        EmployeeId = EmployeeId,
                        LogId = LogId,
                        ReportId = ReportId,
                        RoleId = RoleId,
                        status = Status,
                        UserName = SecuritySession.UserProfile.UserFullName,
                    });
                }
                else if (viewflag == 15)
                {
                    return ViewComponent("OccupationalAuthorityView", new LordeFen.Web.Pages.Pages.Components.ViewComponents.OccupationalAuthorityViewModel
                    {
                        viewflag = viewflag.Value,
                        viewName = viewName,

                        LogId = LogId,
                        ReportId = ReportId,
                        Status = Status,
                        IsViewDetail = IsViewDetail,
                        IsReportPrepDone = IsReportPrepDone,
                    });
                }
                else
                {
                    // No arguments are passed, so the component receives no ids on this fallback
                    // path.
                    return ViewComponent("InjuryDetailsByDoctorView");
                }
            }
        }

        // Traffic doctor
        public IActionResult OnGetLoadTrafficOccupationalPartialView(int? viewflag, string viewName, long EmployeeId, long LogId, long ReportId, int Status, int RoleId)
        {

            if (viewflag == null)
            {
                viewflag = 0;
            }

            if (viewflag == 48)
            {
                return ViewComponent("TrafficRestAdvisedByDoctorView", new LordeFen.Web.Pages.Pages.Components.ViewComponents.TrafficRestAdvisedByDoctorViewModel
                {
                    viewflag = viewflag.Value,
                    viewName = viewName,
                    EmployeeId = EmployeeId,
                    LogId = LogId,
                    ReportId = ReportId,
                });
            }
            else
            {
                return ViewComponent("TrafficRestAdvisedByDoctorView");
            }
        }

        /// <summary>
        /// Unlike the two loaders above, this one has no branch: the FireRevisitInjuredPersonView
        /// model is built for every viewflag, with null mapped to 0.
        /// </summary>
        public IActionResult OnGetLoadRevisitInjuredPersonView(int? viewflag, string viewName, long EmployeeId, long LogId, long ReportId)
        {
            if (viewflag == null)
            {
                viewflag = 0;
            }

            return ViewComponent("FireRevisitInjuredPersonView", new LordeFen.Web.Pages.Pages.Components.ViewComponents.FireRevisitInjuredPersonViewModel
            {
                viewflag = viewflag.Value,
                viewName = viewName,
                EmployeeId = EmployeeId,
                LogId = LogId,
                ReportId = ReportId,
            });

        }

        /// <summary>
        /// Traffic authority panel. Every call passes a TrafficAuthorityViewModel, with a null
        /// viewflag mapped to 0, and this path has no IsViewDetail flag.
        /// </summary>
        public IActionResult OnGetLoadTrafficAuthorityPartialView(int? viewflag, string viewName, long LogId, long ReportId, int Status, int IsReportPrepDone)
        {

            if (viewflag == null)
            {
                viewflag = 0;
            }

            return ViewComponent("TrafficAuthorityView", new LordeFen.Web.Pages.Pages.Components.ViewComponents.TrafficAuthorityViewModel
            {
                viewflag = viewflag.Value,
                viewName = viewName,
                LogId = LogId,
                ReportId = ReportId,
                Status = Status,
                IsReportPrepDone = IsReportPrepDone,
            });

        }


        /// <summary>
        /// Accepts one multipart file plus ReportId and stores the file in Azure Blob storage under
        /// a folder keyed by organisation and report. A missing or empty file returns 400 with a
        /// ReturnResponse body. An upload failure returns 500 with the BlobResponseDto, whose
        /// Status holds the error text. Success returns 200 with the same DTO, whose Blob.LocalUri
        /// is the blob's address.
        /// </summary>
        public async Task<IActionResult> OnPostUploadForLorneren(IFormFile formFile, long ReportId)
        {
            if (formFile == null || formFile.Length == 0)
                return StatusCode(StatusCodes.Status400BadRequest, new ReturnResponse(StatusCodes.Status400BadRequest, "No file uploaded.").Send());

            string customPath = _env.WebRootPath;
            // Becomes the blob-name prefix. For example, OrgId 12 and ReportId 345 give
            // "/Content/12/Environment/345", so the file lands at
            // "/Content/12/Environment/345/<name>_<guid>.<ext>".
            string FullPath = $"/Content/{SecuritySession.UserProfile.OrgId}/Environment/{ReportId}";

            var uploadResult = await UploadAzureForLorneren(formFile, customPath, FullPath);

            if (uploadResult.Error)
                return StatusCode(StatusCodes.Status500InternalServerError, uploadResult);

            uploadResult.Blob.Uri = uploadResult.Blob.Uri;

            return StatusCode(StatusCodes.Status200OK, uploadResult);
        }

        /// <summary>
        /// Uploads a form file to the ocsafetycontainer container of the storage account named by
        /// AppSettings:StorageConnection, and reports the outcome in a BlobResponseDto instead of
        /// throwing. The container must already exist. A missing container, a bad connection string
        /// or a failed upload each raise an exception, and the catch turns it into Error = true
        /// with a Status that holds the exception text and the local time.
        /// </summary>
        public async Task<BlobResponseDto> UploadAzureForLorneren(IFormFile formFile, string customPath, string subFolderPath)
        {
            BlobResponseDto response = new BlobResponseDto();

            try
            {
                // A new GUID per upload keeps names distinct, so "scan.pdf" uploaded twice becomes
                // two blobs, "scan_<guid1>.pdf" and "scan_<guid2>.pdf". This matters because
                // UploadAsync without an overwrite flag fails when the blob already exists.
                string uniqueIdentifier = Guid.NewGuid().ToString(); // Unique identifier
                                                                     // Build file name with original name and unique identifier
                string fileName = Path.GetFileNameWithoutExtension(formFile.FileName) + "_" + uniqueIdentifier + Path.GetExtension(formFile.FileName);

                BlobContainerClient containerClient;


                var ckeditorConnection = Configuration["AppSettings:StorageConnection"];
                // The container client is constructed on each call; no container is created and no
                // existence check is made here.
                containerClient = new BlobContainerClient(ckeditorConnection, "ocsafetycontainer");

                // Blob names may contain "/" segments, which Blob storage presents as virtual
                // folders. The name here is the subfolder path plus the unique file name.
                var client = containerClient.GetBlobClient(subFolderPath + "/" + fileName);

                // Upload the file
                await using (Stream? data = formFile.OpenReadStream())
                {
                    // The source stream is disposed by the await using block once the upload
                    // finishes or throws.
                    await client.UploadAsync(data);
                }

                // Set response with success message and blob details
                response.Status = $"File {fileName} Uploaded successfully";
                // Only LocalUri is set on success; Blob.Uri and the other BlobDto fields keep
                // their defaults.
                response.Blob.LocalUri = client.Uri.AbsoluteUri;
            }
            catch (Exception ex)
            {
                // Handle errors and set response accordingly
                string errorMessage = $"Error : {ex.Message} : DateTime : {DateTime.Now}";
                // Every failure ends here, and the caller checks Error to choose the 500 reply.
                response.Status = errorMessage;
                response.Error = true;
            }

            return response;
        }


        //Get Employee Participant List
        public async Task<IActionResult> OnPostGetIncidentInfoEmployeeList([FromBody] ReportPayload ReportPayload)
        {
            // Occupational participant employees for the ReportId in the JSON body, wrapped as
            // {data: [...]}. A missing body throws before the call, and nothing here catches it.
            empList = await InjuryListingCommonObj.GetEmployeeList(ReportPayload.ReportId);

            return new JsonResult(new { data = empList });
        }

        //Get Employee Participant List
        public async Task<IActionResult> OnPostGetTrafficIncidentInfoEmployeeList([FromBody] ReportPayload ReportPayload)
        {
            // Traffic variant of the same lookup, returning TrafficEmpList items in the same
            // {data: [...]} shape.
            empTrafficList = await InjuryListingCommonObj.GetTrafficEmployeeList(ReportPayload.ReportId);

            return new JsonResult(new { data = empTrafficList });
        }
        /// <summary>
        /// Unlike most handlers here, the option list is returned as a bare JSON array, not wrapped
        /// in a data property.
        /// </summary>
        public async Task<JsonResult> OnGetDisabilityLevel()
        {
            List<SelectListItem> data = await InjuryListingCommonObj.LoadDisabilityLevel();
            return new JsonResult(data);
        }

        /// <summary>
        /// Saves the occupational rest-advice record. Invalid model state returns a fill-all-fields
        /// message without saving. Otherwise the Created and Updated audit fields are both stamped
        /// with IdHelper's current time and the session user, and the helper's dictionary decides
        /// the reply. Id "1" gives success true and Id "2" gives success false with its message. Id
        /// "0", from the helper's own catch, falls through to "Unknown error occurred.".
        /// </summary>
        public async Task<IActionResult> OnPostSaveRestAdvisedByDoctor([FromBody] RestAdvisedByDoc restAdvisedByDocModel)//Occ
        {

            if (!ModelState.IsValid)
            {
                var errorMessage = "Please fill all required fields.";
                return new JsonResult(new { success = false, tempValue = errorMessage });
            }

            try
            {

                restAdvisedByDocModel.CreatedDateTime = IdHelper.GetTodayDateTime();
                restAdvisedByDocModel.CreatedUserId = Convert.ToInt64(SecuritySession.UserProfile.UserId);
                restAdvisedByDocModel.UpdatedDateTime = IdHelper.GetTodayDateTime();
                restAdvisedByDocModel.UpdatedUserId = Convert.ToInt64(SecuritySession.UserProfile.UserId);
                var res = await SaveRestAdvisedByDoctor(restAdvisedByDocModel);//Occ
                if (res != null)
                {
                    string ReportCode = res.ContainsKey("ReportCode") ? res["ReportCode"].ToString() : string.Empty;
                    // Every dictionary the helper returns contains Id, so this lookup does not
                    // throw; only the values "0", "1" and "2" occur.
                    if (res["Id"] == "1")
                    {
                        string varTempUserName = res["Tempvalue"].ToString();
                        return new JsonResult(new { success = true, tempValue = varTempUserName });
                    }
                    else if (res["Id"] == "2")
                    {
                        string varTempUserName = res["Tempvalue"].ToString();
                        return new JsonResult(new { success = false, tempValue = varTempUserName });
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, tempValue = "An error occurred while saving the details." });
            }

            return new JsonResult(new { success = false, tempValue = "Unknown error occurred." });
        }

        /// <summary>
        /// Sends the record to AddOrUpdateRestAdvisedByDoctorAsync and turns the result code into
        /// an Id/Tempvalue dictionary. A positive code means saved, and -101, -103, -104 and -105
        /// map to fixed messages. Any other value gives "Error in Creation" or "Error in Updation".
        /// Exceptions, including those from SendMail, become Id "0".
        /// </summary>
        public async Task<IDictionary<string, string>> SaveRestAdvisedByDoctor(RestAdvisedByDoc RestAdvisedByDocModel)//Occ
        {
            int isUpdate = 0;
            // Model Id 0 marks a new record and any other Id an update. An update selects COM_0102
            // instead of COM_0101 on success, and "Error in Updation" on an unlisted failure.
            if (RestAdvisedByDocModel.Id == 0)
            {
                isUpdate = 0;
            }
            else
            {
                isUpdate = 1;
            }
            try
            {

                (long result, string reportCode) = await InjuryListingCommonObj.AddOrUpdateRestAdvisedByDoctorAsync(RestAdvisedByDocModel);//Occ

                if (result > 0)
                {
                    // Mail template 5 is sent only when InjuryManagementId is 2, the case is not
                    // fatal and MedicalTreatmentDetails is empty. For example, IsFatal true or any
                    // treatment text skips the mail.
                    if (RestAdvisedByDocModel.InjuryManagementId == 2 && RestAdvisedByDocModel.IsFatal == false && string.IsNullOrEmpty(RestAdvisedByDocModel.MedicalTreatmentDetails) == true)
                    {
                        DataSet ds = new DataSet();

                        DataTable dt1 = new DataTable();
                        dt1.Columns.Add("Result", typeof(long));
                        dt1.Columns.Add("VictimDetailId", typeof(long));
                        dt1.Columns.Add("ReportCode", typeof(string));
                        DataRow dr1 = dt1.NewRow();
                        // This row's Result column carries the ReportId, not the save result,
                        // together with the victim id and the report code returned by the save.
                        dr1["Result"] = RestAdvisedByDocModel.ReportId;
                        dr1["VictimDetailId"] = RestAdvisedByDocModel.VictimDetailId;
                        dr1["ReportCode"] = reportCode;
                        dt1.Rows.Add(dr1);

                        ds.Tables.Add(dt1);
                        // SendMail runs only when CheckDsIsNull returns true for this one-row set.
                        // The mail goes out after the save has succeeded, so if SendMail throws,
                        // the record stays saved but the catch returns Id "0".
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(ds) == true)
                        {
                            await InjuryListingCommonObj.SendMail(ds, 5);
                        }
                    }
                    if (isUpdate == 0)
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101") },
                            { "ReportCode", reportCode.ToString()}
                        };
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102") },
                            { "ReportCode", reportCode.ToString()}
                        };
                }
                else if (result == -101)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Error in Creation " }
                    };
                }
                else if (result == -103)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Record order can not be same " }
                    };

                }
                else if (result == -104)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "StageName can not be same " }
                    };

                }
                else if (result == -105)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Unit Already Exists " }
                    };

                }
                else
                {
                    if (isUpdate == 0)
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Creation" }
                        };
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Updation" }
                        };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Dictionary<string, string>
                    {
                        { "Id", "0" },
                        { "Tempvalue", "Error occurred while processing" }
                    };
            }
        }
        /// <summary>
        /// Final submission of the occupational doctor details, with no model-state check. After a
        /// positive result it fetches every victim id of the report and sends mail template 2 once
        /// per id. Each mail gets its own one-row DataSet holding the submit result and that id, so
        /// ids 7 and 9 give two mails. A zero or negative result returns "Unknown error occurred.".
        /// </summary>
        public async Task<IActionResult> OnPostFinalSubmitRestAdvisedByDoctor([FromBody] FinalSubmitDoctor finalSubmitDoctor)
        {
            try
            {

                finalSubmitDoctor.UpdatedDateTime = IdHelper.GetTodayDateTime();
                finalSubmitDoctor.UpdatedUserId = Convert.ToInt64(SecuritySession.UserProfile.UserId);
                long Result = await InjuryListingCommonObj.FinalSubmitRestAdvisedByDoctor(finalSubmitDoctor);

                if (Result != 0 && Result > 0)
                {
                    var victimIds = await InjuryListingCommonObj.GetVictimDetailIds(finalSubmitDoctor.ReportId);
                    // A null id list is treated as empty, so no mail is sent and the success reply
                    // still follows.
                    foreach (var item in victimIds ?? new List<long>())
                    {
                        DataSet ds = new DataSet();

                        DataTable dt1 = new DataTable();
                        dt1.Columns.Add("Result", typeof(long));
                        dt1.Columns.Add("VictimDetailId", typeof(long));

                        DataRow dr1 = dt1.NewRow();
                        dr1["Result"] = Result;
                        dr1["VictimDetailId"] = item;

                        dt1.Rows.Add(dr1);
                        ds.Tables.Add(dt1);

                        // Mails go out one after another. An exception partway through leaves the
                        // submission saved and the earlier mails sent, yet the catch replies with
                        // the error message.
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                        {
                            await InjuryListingCommonObj.SendMail(ds, 2);
                        }
                    }
                    string varTempUserName = "Details Submitted Successfully";
                    return new JsonResult(new { success = true, tempValue = varTempUserName });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, tempValue = "An error occurred while saving the details." });
            }

            return new JsonResult(new { success = false, tempValue = "Unknown error occurred." });
        }

        /// <summary>
        /// Read-only detail fetch for one report, returned as {data: ...}.
        /// </summary>
        public async Task<IActionResult> OnGetIncidentInformationViewDetails(long ReportId)
        {
            InspectionViewDetails InspectionViewDetails = await InjuryListingCommonObj.GetIncidentInformationViewDetails(ReportId);


            return new JsonResult(new { data = InspectionViewDetails });
        }

        /// <summary>
        /// For a positive Id, returns the details as {data: ...}. Zero or a negative Id returns
        /// null instead of a JsonResult, without a lookup.
        /// </summary>
        public async Task<IActionResult> OnGetGenbaAllDetails(long Id)
        {
            if (Id > 0)
            {
                genbaAllDetails = await InjuryListingCommonObj.GetAllGenbaDetails(Id);

                return new JsonResult(new { data = genbaAllDetails });
            }
            return null;
        }

        /// <summary>
        /// victimDetailId has no FromBody attribute, so it binds from the form or the query string,
        /// not from a JSON body.
        /// </summary>
        public async Task<IActionResult> OnPostGetRestAdviseByDoctorDetailsById(long victimDetailId)
        {
            var data = await InjuryListingCommonObj.GetRestAdviseByDoctorDetailsById(victimDetailId);

            return new JsonResult(new { data });
        }

        /// <summary>
        /// Razor Pages drops the Async suffix from handler names, so clients call this as
        /// handler=InjuryAtAndClassification. The result is serialized without a data wrapper.
        /// </summary>
        public async Task<IActionResult> OnGetInjuryAtAndClassificationAsync(long ReportId)
        {
            var data = await InjuryListingCommonObj.GetInjuryAtAndClassification(ReportId);
            return new JsonResult(data);
        }

        /// <summary>
        /// Saves a root-cause record with the same validation, audit stamping and reply mapping as
        /// OnPostSaveRestAdvisedByDoctor, using the CreatedBy/UpdatedBy field names of
        /// RootCauseModel.
        /// </summary>
        public async Task<IActionResult> OnPostSaveUpdateGembaRecord([FromBody] RootCauseModel rootCauseModel)
        {

            if (!ModelState.IsValid)
            {
                var errorMessage = "Please fill all required fields.";
                return new JsonResult(new { success = false, tempValue = errorMessage });
            }
            try
            {
                rootCauseModel.CreatedByDateTime = IdHelper.GetTodayDateTime();
                rootCauseModel.CreatedByUserId = Convert.ToInt64(SecuritySession.UserProfile.UserId);
                rootCauseModel.UpdatedByDateTime = IdHelper.GetTodayDateTime();
                rootCauseModel.UpdatedByUserId = Convert.ToInt64(SecuritySession.UserProfile.UserId);
                var res = await SaveUpdateGembaRecord(rootCauseModel);
                if (res != null)
                {
                    string ReportCode = res.ContainsKey("ReportCode") ? res["ReportCode"].ToString() : string.Empty;
                    if (res["Id"] == "1")
                    {
                        string varTempUserName = res["Tempvalue"].ToString();
                        return new JsonResult(new { success = true, tempValue = varTempUserName });
                    }
                    else if (res["Id"] == "2")
                    {
                        string varTempUserName = res["Tempvalue"].ToString();
                        return new JsonResult(new { success = false, tempValue = varTempUserName });
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, tempValue = "An error occurred while saving the details." });
            }
            return new JsonResult(new { success = false, tempValue = "Unknown error occurred." });
        }
        /// <summary>
        /// Maps the result code the same way as the rest-advice helper but sends no mail. isUpdate
        /// stays 0 here, so success returns the COM_0101 message and an unlisted failure returns
        /// "Error in Creation".
        /// </summary>
        public async Task<IDictionary<string, string>> SaveUpdateGembaRecord(RootCauseModel rootCauseModel)
        {
            int isUpdate = 0;


            try
            {
                (long result, string reportCode) = await InjuryListingCommonObj.SaveUpdateGembaRecord(rootCauseModel);

                if (result > 0)
                {


                    if (isUpdate == 0)
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101") },
                            { "ReportCode", reportCode.ToString()}
                        };
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102") },
                            { "ReportCode", reportCode.ToString()}
                        };
                }
                else if (result == -101)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Error in Creation " }
                    };
                }
                else if (result == -103)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Record order can not be same " }
                    };

                }
                else if (result == -104)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "StageName can not be same " }
                    };

                }
                else if (result == -105)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Unit Already Exists " }
                    };

                }
                else
                {
                    if (isUpdate == 0)
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Creation" }
                        };
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Updation" }
                        };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Dictionary<string, string>
                    {
                        { "Id", "0" },
                        { "Tempvalue", "Error occurred while processing" }
                    };
            }
        }


        /// <summary>
        /// Revisit log entries for one victim, bound from the form or query string like the other
        /// victim lookups.
        /// </summary>
        public async Task<IActionResult> OnPostGetRevisitUnfitLogByVictimId(long victimDetailId)
        {
            var data = await InjuryListingCommonObj.GetRevisitUnfitLogByVictimId(victimDetailId);

            return new JsonResult(new { data });
        }

        /// <summary>
        /// Loads the stored revisit form data for one victim; a null result is returned as {data:
        /// null}.
        /// </summary>
        public async Task<IActionResult> OnPostGetRevisitInjuredPersonDataById(long victimDetailId)
        {
            var data = await InjuryListingCommonObj.GetReportRevisitInjuredDetailsById(victimDetailId);

            return new JsonResult(new { data });
        }

        /// <summary>
        /// Saves an occupational revisit record as received, with no audit fields stamped here, and
        /// maps the helper's Id to the usual {success, tempValue} reply.
        /// </summary>
        public async Task<IActionResult> OnPostSaveRevisitInjuredPerson([FromBody] RevisitInjuredPerson revisitInjuredPerson)
        {

            if (!ModelState.IsValid)
            {
                var errorMessage = "Please fill all required fields.";
                return new JsonResult(new { success = false, tempValue = errorMessage });
            }
            try
            {
                var res = await SaveRevisitInjuredPerson(revisitInjuredPerson);
                if (res != null)
                {
                    if (res["Id"] == "1")
                    {
                        // Every Id "1" dictionary from SaveRevisitInjuredPerson includes
                        // IsRankUpdated as "True" or "False", so Convert.ToBoolean does not fail
                        // here.
                        bool isRankUpdated = Convert.ToBoolean(res["IsRankUpdated"]);
                        string varTempUserName = res["Tempvalue"].ToString();
                        return new JsonResult(new { success = true, tempValue = varTempUserName });
                    }
                    else if (res["Id"] == "2")
                    {
                        string varTempUserName = res["Tempvalue"].ToString();
                        return new JsonResult(new { success = false, tempValue = varTempUserName });
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, tempValue = "An error occurred while saving the details." });
            }
            return new JsonResult(new { success = false, tempValue = "Unknown error occurred." });

        }
        /// <summary>
        /// Saves a revisit record and, on a positive result, may send two independent mails.
        /// Template 3 goes out when RevisitFitnessStatus is 1, and template 4 when the save reports
        /// a rank update. With both true, two mails go out in that order; with neither, none go
        /// out. Only -101 has its own failure message here.
        /// </summary>
        public async Task<IDictionary<string, string>> SaveRevisitInjuredPerson(RevisitInjuredPerson revisitInjuredPerson)
        {
            int isUpdate = 0;

            try
            {
                (long result, string reportCode, bool isRankUpdated) = await InjuryListingCommonObj.AddOrUpdateRevisitInjuredPersonAsync(revisitInjuredPerson);

                if (result > 0)
                {
                    if (isUpdate == 0)
                    {
                        if (revisitInjuredPerson.RevisitFitnessStatus == 1)
                        {
                            DataSet ds = new DataSet();

                            DataTable dt1 = new DataTable();
                            dt1.Columns.Add("Result", typeof(long));
                            dt1.Columns.Add("VictimDetailId", typeof(long));
                            dt1.Columns.Add("ReportCode", typeof(string));
                            DataRow dr1 = dt1.NewRow();
                            // Both mail tables carry the save result, the victim id and the report
                            // code returned by the save.
                            dr1["Result"] = result;
                            dr1["VictimDetailId"] = revisitInjuredPerson.VictimDetailId;
                            dr1["ReportCode"] = reportCode;
                            dt1.Rows.Add(dr1);

                            ds.Tables.Add(dt1);
                            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds) == true)
                            {
                                await InjuryListingCommonObj.SendMail(ds, 3);
                            }
                        }
                        if (isRankUpdated == true)
                        {
                            DataSet ds = new DataSet();

                            DataTable dt1 = new DataTable();
                            dt1.Columns.Add("Result", typeof(long));
                            dt1.Columns.Add("VictimDetailId", typeof(long));
                            dt1.Columns.Add("ReportCode", typeof(string));
                            DataRow dr1 = dt1.NewRow();
                            dr1["Result"] = result;
                            dr1["VictimDetailId"] = revisitInjuredPerson.VictimDetailId;
                            dr1["ReportCode"] = reportCode;
                            dt1.Rows.Add(dr1);

                            ds.Tables.Add(dt1);
                            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds) == true)
                            {
                                await InjuryListingCommonObj.SendMail(ds, 4);
                            }
                        }
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101") },
                            { "ReportCode", reportCode.ToString()},
                            { "IsRankUpdated", isRankUpdated.ToString()}
                        };
                    }
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102") },
                            { "ReportCode", reportCode.ToString()},
                            { "IsRankUpdated", isRankUpdated.ToString()}
                        };
                }
                else if (result == -101)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Error in Creation " }
                    };
                }
                else
                {
                    if (isUpdate == 0)
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Creation" }
                        };
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Updation" }
                        };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Dictionary<string, string>
                    {
                        { "Id", "0" },
                        { "Tempvalue", "Error occurred while processing" }
                    };
            }
        }

        //Traffic Doctor code
        public async Task<IActionResult> OnPostSaveTrafficRestAdvisedByDoctor([FromBody] TrafficRestAdvisedByDoc restAdvisedByDocModel)
        {

            // Traffic rest-advice save, following the same flow as the occupational version. Audit
            // times come from DateTime.Now rather than IdHelper.GetTodayDateTime, and no mail
            // follows.
            if (!ModelState.IsValid)
            {
                var errorMessage = "Please fill all required fields.";
                return new JsonResult(new { success = false, tempValue = errorMessage });
            }

            try
            {

                restAdvisedByDocModel.CreatedDateTime = System.DateTime.Now;
                restAdvisedByDocModel.CreatedUserId = Convert.ToInt64(SecuritySession.UserProfile.UserId);
                restAdvisedByDocModel.UpdatedDateTime = System.DateTime.Now;
                restAdvisedByDocModel.UpdatedUserId = Convert.ToInt64(SecuritySession.UserProfile.UserId);
                var res = await SaveTrafficRestAdvisedByDoctor(restAdvisedByDocModel);
                if (res != null)
                {
                    string ReportCode = res.ContainsKey("ReportCode") ? res["ReportCode"].ToString() : string.Empty;
                    if (res["Id"] == "1")
                    {
                        string varTempUserName = res["Tempvalue"].ToString();
                        return new JsonResult(new { success = true, tempValue = varTempUserName });
                    }
                    else if (res["Id"] == "2")
                    {
                        string varTempUserName = res["Tempvalue"].ToString();
                        return new JsonResult(new { success = false, tempValue = varTempUserName });
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, tempValue = "An error occurred while saving the details." });
            }

            return new JsonResult(new { success = false, tempValue = "Unknown error occurred." });
        }


        /// <summary>
        /// Maps the traffic save result exactly like SaveRestAdvisedByDoctor, with record Id 0
        /// meaning create and any other Id meaning update.
        /// </summary>
        public async Task<IDictionary<string, string>> SaveTrafficRestAdvisedByDoctor(TrafficRestAdvisedByDoc RestAdvisedByDocModel)
        {
            int isUpdate = 0;
            if (RestAdvisedByDocModel.Id == 0)
            {
                isUpdate = 0;
            }
            else
            {
                isUpdate = 1;
            }
            try
            {

                (long result, string reportCode) = await _TrafficMyActionDB.AddOrUpdateTrafficRestAdvisedByDoctorAsync(RestAdvisedByDocModel);

                if (result > 0)
                {
                    if (isUpdate == 0)
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101") },
                            { "ReportCode", reportCode.ToString()}
                        };
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102") },
                            { "ReportCode", reportCode.ToString()}
                        };
                }
                else if (result == -101)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Error in Creation " }
                    };
                }
                else if (result == -103)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Record order can not be same " }
                    };

                }
                else if (result == -104)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "StageName can not be same " }
                    };

                }
                else if (result == -105)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Unit Already Exists " }
                    };

                }
                else
                {
                    if (isUpdate == 0)
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Creation" }
                        };
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Updation" }
                        };
                }
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Dictionary<string, string>
                    {
                        { "Id", "0" },
                        { "Tempvalue", "Error occurred while processing" }
                    };
            }
        }

        /// <summary>
        /// Traffic final submission. It stamps the update time and user and replies success only
        /// for a positive result; unlike the occupational version, it sends no mail.
        /// </summary>
        public async Task<IActionResult> OnPostTrafficFinalSubmitRestAdvisedByDoctor([FromBody] TrafficFinalSubmitDoctor finalSubmitDoctor)
        {
            try
            {


                finalSubmitDoctor.UpdatedDateTime = System.DateTime.Now;
                finalSubmitDoctor.UpdatedUserId = Convert.ToInt64(SecuritySession.UserProfile.UserId);
                long Result = await _TrafficMyActionDB.TrafficFinalSubmitRestAdvisedByDoctor(finalSubmitDoctor);

                if (Result != 0 && Result > 0)
                {
                    string varTempUserName = "Details Submitted Successfully";
                    return new JsonResult(new { success = true, tempValue = varTempUserName });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, tempValue = "An error occurred while saving the details." });
            }

            return new JsonResult(new { success = false, tempValue = "Unknown error occurred." });
        }

        /// <summary>
        /// Traffic revisit form data for one victim, bound from the form or query string.
        /// </summary>
        public async Task<IActionResult> OnPostGetTrafficRevisitInjuredPersonDataById(long victimDetailId)
        {
            var data = await _TrafficMyActionDB.GetTrafficReportRevisitInjuredDetailsById(victimDetailId);

            return new JsonResult(new { data });
        }

        /// <summary>
        /// Traffic revisit save, with the same validation and reply mapping as the occupational
        /// one. No mail is sent for fitness status or rank updates.
        /// </summary>
        public async Task<IActionResult> OnPostSaveTrafficRevisitInjuredPerson([FromBody] TrafficRevisitInjuredPerson revisitInjuredPerson)
        {

            if (!ModelState.IsValid)
            {
                var errorMessage = "Please fill all required fields.";
                return new JsonResult(new { success = false, tempValue = errorMessage });
            }
            try
            {
                var res = await SaveTrafficRevisitInjuredPerson(revisitInjuredPerson);
                if (res != null)
                {
                    if (res["Id"] == "1")
                    {
                        string varTempUserName = res["Tempvalue"].ToString();
                        return new JsonResult(new { success = true, tempValue = varTempUserName });
                    }
                    else if (res["Id"] == "2")
                    {
                        string varTempUserName = res["Tempvalue"].ToString();
                        return new JsonResult(new { success = false, tempValue = varTempUserName });
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, tempValue = "An error occurred while saving the details." });
            }
            return new JsonResult(new { success = false, tempValue = "Unknown error occurred." });

        }
        /// <summary>
        /// Traffic revisit helper. isUpdate stays 0, so success uses the COM_0101 message. Only
        /// -101 and the other non-positive codes are told apart, and no mail is sent.
        /// </summary>
        public async Task<IDictionary<string, string>> SaveTrafficRevisitInjuredPerson(TrafficRevisitInjuredPerson revisitInjuredPerson)
        {
            int isUpdate = 0;

            try
            {
                (long result, string reportCode, bool isRankUpdated) = await _TrafficMyActionDB.AddOrUpdateTrafficRevisitInjuredPersonAsync(revisitInjuredPerson);

                if (result > 0)
                {
                    if (isUpdate == 0)
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101") },
                            { "ReportCode", reportCode.ToString() },
                            { "IsRankUpdated", isRankUpdated.ToString() }
                        };
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102") },
                            { "ReportCode", reportCode.ToString() },
                            { "IsRankUpdated", isRankUpdated.ToString()}
                        };
                }
                else if (result == -101)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Error in Creation " }
                    };
                }
                else
                {
                    if (isUpdate == 0)
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Creation" }
                        };
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Updation" }
                        };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Dictionary<string, string>
                    {
                        { "Id", "0" },
                        { "Tempvalue", "Error occurred while processing" }
                    };
            }
        }

        /// <summary>
        /// A positive Id returns the traffic record as {data: ...}; otherwise null is returned
        /// without a lookup.
        /// </summary>
        public async Task<IActionResult> OnGetMyTrafficDetails(int Id)
        {
            if (Id > 0)
            {
                safetyTraffic = await _TrafficMyActionDB.GetTrafficDetailsById(Id);

                return new JsonResult(new { data = safetyTraffic });
            }
            return null;
        }



        public async Task<IActionResult> OnGetTrafficIncidentInformationViewDetails(long ReportId)
        {
            TrafficInspectionViewDetails InspectionViewDetails = await _TrafficMyActionDB.GetTrafficIncidentInformationViewDetails(ReportId);


            return new JsonResult(new { data = InspectionViewDetails });
        }

        /// <summary>
        /// The organisation id comes from the session, not the request, and may be null; only
        /// ReportId comes from the caller.
        /// </summary>
        public async Task<IActionResult> OnGetAllTrafficDefaultApproverListWithComment(long ReportId)
        {
            int? Orgid = SecuritySession.UserProfile.OrgId;
            //get approvers User Ids
            TrafficAuthorityApproverListWithComment = await _TrafficMyActionDB.GetAllTrafficApproverListWithComment(Orgid, ReportId);

            return new JsonResult(new { data = TrafficAuthorityApproverListWithComment });
        }

        /// <summary>
        /// Traffic why-why rows for a positive report id; zero or a negative id returns null.
        /// </summary>
        public async Task<IActionResult> OnGetWhyWhyAnalysisData(int rpId)
        {
            if (rpId > 0)
            {
                whyWhyAnalyses = await _TrafficMyActionDB.GetTrafficWhyWhyAnalysis(rpId);

                return new JsonResult(new { data = whyWhyAnalyses });
            }
            return null;
        }

        public async Task<IActionResult> OnGetTrafficStageDetails(long ReportId)
        {

            List<StageDetails> StageDetails = await _TrafficMyActionDB.GetStageDetailsTraffic(ReportId);


            return new JsonResult(new { data = StageDetails });
        }

        /// <summary>
        /// Traffic timeline for a positive Id, filtered by the session's UserSourceId. Each item's
        /// CompletedDate is replaced with IdHelper.GetConvertToIST's value before serializing,
        /// while the occupational timeline below returns dates as stored. A null list from the data
        /// layer would make ForEach throw, and nothing here catches it.
        /// </summary>
        public async Task<IActionResult> OnGetTrafficMyTimeline(int Id)
        {
            if (Id > 0)
            {
                TimelineItems = await _TrafficMyActionDB.GetTrafficLogByID(Id, SecuritySession.UserProfile.UserSourceId);
                TimelineItems.ForEach(item => { item.CompletedDate = IdHelper.GetConvertToIST(item.CompletedDate); });

                return new JsonResult(new { data = TimelineItems });
            }
            return null;
        }

        /// <summary>
        /// Occupational approvers with their comments for one report, scoped by the session
        /// organisation id.
        /// </summary>
        public async Task<IActionResult> OnGetAllOccupationalDefaultApproverListWithComment(long ReportId)
        {
            int? Orgid = SecuritySession.UserProfile.OrgId;
            //get approvers User Ids
            AuthorityApproverListWithComment = await _OccupationalMyActionDB.GetAllOccupationalApproverListWithComment(Orgid, ReportId);

            return new JsonResult(new { data = AuthorityApproverListWithComment });
        }

        /// <summary>
        /// JSON body wrapper carrying only the log id for the send-back user lookup.
        /// </summary>
        public class LogIdPayload
        {
            public long LogId { get; set; }
        }

        /// <summary>
        /// Returns the users a log can be sent back to, as {data: [...]}. A missing body throws
        /// when LogId is read.
        /// </summary>
        public async Task<IActionResult> OnPostGetOccupationalSendBackUserList([FromBody] LogIdPayload logIdPayload)
        {
            empAuthorityList = await _OccupationalMyActionDB.GetOccupationalSendBackUserList(logIdPayload.LogId);

            return new JsonResult(new { data = empAuthorityList });
        }

        /// <summary>
        /// Records an authority decision on an occupational report and sends mail. The model is
        /// forced to a new entry (Id 0) with the current time. ActionId true gives Status "2" and
        /// mail action "approved"; false gives "3" and "sendback". After a successful save it mails
        /// the report's proposer with template 6. When the organisation setting is on and the
        /// decision is an approval, it also mails each next user with template 7. The mail steps
        /// run after the save, so a failure there returns an error reply for a decision that is
        /// already saved.
        /// </summary>
        public async Task<IActionResult> OnPostSaveOccupationalViewDetails([FromBody] OccupationalAuthorityViewData occupationalAuthorityViewData)
        {
            if (!ModelState.IsValid)
            {
                var errorMessage = "Please fill all required fields.";
                return new JsonResult(new { success = false, tempValue = errorMessage });
            }

            try
            {
                occupationalAuthorityViewData.Id = 0;
                occupationalAuthorityViewData.CompleteDate = IdHelper.GetTodayDateTime();
                if (occupationalAuthorityViewData.ActionId == true)
                {
                    occupationalAuthorityViewData.Status = "2";
                }
                else
                {
                    occupationalAuthorityViewData.Status = "3";
                }
                var res = await SaveOccupationalViewDetails(occupationalAuthorityViewData);
                if (res != null)
                {
                    if (res["Id"] == "1")
                    {
                        // Both keys exist on every Id "1" reply from SaveOccupationalViewDetails:
                        // its isUpdate stays 0, and that branch always includes varUserId, which
                        // is empty when the save returned none.
                        string ReportCode = res["ReportCode"].ToString();
                        string varUserId = res["varUserId"].ToString();
                        //Get NextUserId



                        List<long> userIdList = new List<long>();
                        // varUserId is a comma-separated id list: "12,34" gives [12, 34] and an
                        // empty string gives an empty list. A non-numeric or empty part, as in
                        // "12,,", throws in Convert.ToInt64 and sends the request to the catch.
                        if (!string.IsNullOrWhiteSpace(varUserId?.ToString()))
                        {
                            userIdList = varUserId.ToString().Split(',').Select(id => Convert.ToInt64(id)).ToList();
                        }
                        //To send email to Proposer after approval or sendback
                        //Get ProposerId
                        string ProposerId = await _OccupationalMyActionDB.GetUpdaterUserIdByReportCode(SecuritySession.UserProfile.OrgId, res["ReportCode"].ToString());
                        //Fetch the Email and Name based on UserId
                        var (varReporteremail, varReportername) = await _OccupationalMyActionDB.GetEmployeeEmail(Convert.ToInt64(ProposerId), SecuritySession.UserProfile.OrgId);
                        // The proposer mail is built only when both email and name are non-blank.
                        // Convert.ToInt64 above turns a null ProposerId into 0 before the lookup.
                        if (!string.IsNullOrWhiteSpace(varReporteremail) && !string.IsNullOrWhiteSpace(varReportername))
                        {
                            DataSet ds = new DataSet();
                            DataTable dt1 = new DataTable();
                            dt1.Columns.Add("Action", typeof(string));
                            dt1.Columns.Add("ApproverName", typeof(string));
                            dt1.Columns.Add("ReporterName", typeof(string));
                            dt1.Columns.Add("ReportCode", typeof(string));

                            dt1.Columns.Add("ReporterEmail", typeof(string));
                            DataRow dr1 = dt1.NewRow();
                            if (occupationalAuthorityViewData.ActionId == true)
                            {
                                dr1["Action"] = "approved";
                            }
                            else
                            {
                                dr1["Action"] = "sendback";
                            }
                            // The proposer mail uses the approver's UserFullName, while the
                            // next-user mails below use DisplayTitle.
                            dr1["ApproverName"] = SecuritySession.UserProfile.UserFullName;
                            dr1["ReportCode"] = ReportCode;
                            dr1["ReporterName"] = varReportername;
                            dr1["ReporterEmail"] = varReporteremail;

                            dt1.Rows.Add(dr1);

                            ds.Tables.Add(dt1);
                            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds) == true)
                            {
                                await InjuryListingCommonObj.SendMail(ds, 6);
                            }
                        }
                        //To send email to Proposer after approval or sendback

                        //To send the email to next approver
                        bool IsActivateSafetySequenceNotificationApproval = Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(Convert.ToInt32(SecuritySession.UserProfile.OrgId), 0, "Alert.IsActivateSafetySequenceNotificationApproval", 0));
                        // Next-user mails need the organisation setting
                        // Alert.IsActivateSafetySequenceNotificationApproval to convert to true
                        // and the decision to be an approval. A send-back skips them even when the
                        // setting is on. Each user is looked up separately and skipped when the
                        // email or name is blank.
                        if (IsActivateSafetySequenceNotificationApproval && occupationalAuthorityViewData.ActionId)
                        {
                            foreach (var userId in userIdList)
                            {
                                //Fetch the Email and Name based on UserId
                                var (varUseremail, varUsername) = await _OccupationalMyActionDB.GetEmployeeEmail(Convert.ToInt64(userId), SecuritySession.UserProfile.OrgId);
                                if (!string.IsNullOrWhiteSpace(varUseremail) && !string.IsNullOrWhiteSpace(varUsername))
                                {
                                    DataSet ds = new DataSet();

                                    DataTable dt1 = new DataTable();
                                    dt1.Columns.Add("ApproverName", typeof(string));
                                    dt1.Columns.Add("NextUserName", typeof(string));
                                    dt1.Columns.Add("ReportCode", typeof(string));
                                    dt1.Columns.Add("NextUserEmail", typeof(string));

                                    DataRow dr1 = dt1.NewRow();
                                    dr1["ApproverName"] = SecuritySession.UserProfile.DisplayTitle;
                                    dr1["ReportCode"] = ReportCode;
                                    dr1["NextUserName"] = varUsername;
                                    dr1["NextUserEmail"] = varUseremail;

                                    dt1.Rows.Add(dr1);

                                    ds.Tables.Add(dt1);
                                    if (LordeFen.Core.Common.Common.CheckDsIsNull(ds) == true)
                                    {
                                        await InjuryListingCommonObj.SendMail(ds, 7);
                                    }
                                }
                            }
                        }






                        string varTempUserName = res["Tempvalue"].ToString();
                        // The message is also kept in TempData so that the next page render can
                        // show it.
                        TempData["Message"] = varTempUserName;
                        return new JsonResult(new { success = true, tempValue = varTempUserName });
                    }
                    else if (res["Id"] == "2")
                    {
                        string varTempUserName = res["Tempvalue"].ToString();
                        return new JsonResult(new { success = false, tempValue = varTempUserName });
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, tempValue = "An error occurred while saving the details." });
            }

            return new JsonResult(new { success = false, tempValue = "Unknown error occurred." });
        }

        /// <summary>
        /// Calls AddOccupationalViewDetailsAsyncNew, which returns the result code, the next-user
        /// id list and the report code. The id list is parsed and each id is written to the console
        /// before the result is checked, so a malformed list throws first and returns Id "0". On
        /// success the reply carries varUserId, empty when null, and ReportCode; -101 and -103 have
        /// fixed messages.
        /// </summary>
        public async Task<IDictionary<string, string>> SaveOccupationalViewDetails(OccupationalAuthorityViewData occupationalAuthorityViewData)
        {
            int isUpdate = 0;
            try
            {
                (long result, string varUserId, string ReportCode) = await _OccupationalMyActionDB.AddOccupationalViewDetailsAsyncNew(occupationalAuthorityViewData);

                List<long> userIdList = new List<long>();
                if (!string.IsNullOrWhiteSpace(varUserId?.ToString()))
                {
                    userIdList = varUserId.ToString().Split(',').Select(id => Convert.ToInt64(id)).ToList();
                }

                foreach (var userId in userIdList)
                {
                    Console.WriteLine($"userId: {userId}");
                }

                if (result > 0)
                {
                    if (isUpdate == 0)
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101") },
                            { "varUserId", varUserId ?? string.Empty},
                            { "ReportCode", ReportCode.ToString()}
                        };
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                            { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102") },
                            { "ReportCode", ReportCode.ToString()}
                        };
                }
                else if (result == -101)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Error in Creation " }
                    };
                }
                else if (result == -103)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Record order can not be same " }
                    };
                }

                else
                {
                    if (isUpdate == 0)
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Creation" }
                        };
                    else
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            { "Tempvalue", "Error in Updation" }
                        };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Dictionary<string, string>
                    {
                        { "Id", "0" },
                        { "Tempvalue", "Error occurred while processing" }
                    };
            }
        }

        /// <summary>
        /// Occupational record for a positive Id as {data: ...}; otherwise null.
        /// </summary>
        public async Task<IActionResult> OnGetMyOccupationalDetails(int Id)
        {
            if (Id > 0)
            {
                safetyOccupational = await _OccupationalMyActionDB.GetOccupationalDetailsById(Id);

                return new JsonResult(new { data = safetyOccupational });
            }
            return null;
        }

        /// <summary>
        /// Occupational timeline for a positive Id, filtered by the session's UserSourceId, with
        /// CompletedDate values left as the data layer returns them.
        /// </summary>
        public async Task<IActionResult> OnGetOccupationalMyTimeline(int Id)
        {
            if (Id > 0)
            {
                TimelineItems = await _OccupationalMyActionDB.GetOccupationalLogByID(Id, SecuritySession.UserProfile.UserSourceId);

                return new JsonResult(new { data = TimelineItems });
            }
            return null;
        }

        /// <summary>
        /// Occupational why-why rows for a positive report id; zero or a negative id returns null.
        /// </summary>
        public async Task<IActionResult> OnGetOCCWhyWhyAnalysisData(int rpId)
        {
            if (rpId > 0)
            {
                OccWhyWhyAnalyses = await _OccupationalMyActionDB.GetWhyWhyAnalysis(rpId);

                return new JsonResult(new { data = OccWhyWhyAnalyses });
            }
            return null;
        }

        /// <summary>
        /// Stage list for an occupational report; OnGetTrafficStageDetails is its traffic
        /// counterpart.
        /// </summary>
        public async Task<IActionResult> OnGetStageDetails(long ReportId)
        {

            List<StageDetails> StageDetails = await _OccupationalMyActionDB.GetStageDetailsOccupational(ReportId);


            return new JsonResult(new { data = StageDetails });
        }

        /// <summary>
        /// The handler name keeps its Get prefix after OnGet is stripped, so clients call
        /// handler=GetOCEditFieldHistory. An rId of zero or less returns null.
        /// </summary>
        public async Task<IActionResult> OnGetGetOCEditFieldHistory(long rId)
        {
            if (rId > 0)
            {
                editFieldHistory = await InjuryListingCommonObj.GetOCEditFieldHistory(rId);

                return new JsonResult(new { data = editFieldHistory });
            }
            return null;
        }

        /// <summary>
        /// Saves edits to an incident log without a model-state check. Only a positive result gives
        /// success and a TempData message; zero or a negative result falls through to "Unknown
        /// error occurred.".
        /// </summary>
        public async Task<IActionResult> OnPostEditFIRDetails([FromBody] SafetyIncidentLogInfo SafetyIncidentLogInfo)
        {
            try
            {

                long Result = await InjuryListingCommonObj.EditFIRDetails(SafetyIncidentLogInfo);

                if (Result != 0 && Result > 0)
                {
                    string varTempUserName = "Details Updated Successfully";
                    TempData["Message"] = varTempUserName;
                    return new JsonResult(new { success = true, tempValue = varTempUserName });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, tempValue = "An error occurred while saving the Environment Details." });
            }

            return new JsonResult(new { success = false, tempValue = "Unknown error occurred." });
        }

        /// <summary>
        /// Applies a doctor's decision on a delete request. After a positive result, ActionId 1
        /// reports "FIR Deleted Successfully" and any other value reports "Request Rejected
        /// Successfully"; the message is also kept in TempData.
        /// </summary>
        public async Task<IActionResult> OnPostApproveRejectDeleteRequest([FromBody] DeleteFIRByDoctor deleteFIRByDoctor)
        {
            try
            {
                long Result = await InjuryListingCommonObj.ApproveRejectDeleteRequest(deleteFIRByDoctor);

                if (Result != 0 && Result > 0)
                {
                    string varTempUserName = "";
                    if (deleteFIRByDoctor.ActionId == 1)
                    {
                        varTempUserName = "FIR Deleted Successfully";
                    }
                    else
                    {
                        varTempUserName = "Request Rejected Successfully";
                    }

                    TempData["Message"] = varTempUserName;
                    return new JsonResult(new { success = true, tempValue = varTempUserName });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, tempValue = "An error occurred while saving the Environment Details." });
            }

            return new JsonResult(new { success = false, tempValue = "Unknown error occurred." });
        }

        /// <summary>
        /// JSON body wrapper for the employee-list handlers; only ReportId is sent.
        /// </summary>
        public class ReportPayload
        {
            public long ReportId { get; set; }
        }

        /// <summary>
        /// Small envelope used for the upload handler's 400 reply. Send builds a dynamic object
        /// with statusCode, message and data, so (400, "No file uploaded.") serializes as
        /// statusCode 400, that message and data "". A non-empty validationErrors list replaces
        /// data entirely.
        /// </summary>
        public class ReturnResponse
        {

            private readonly bool isEncryption;
            public int statusCode { get; set; }
            public string message { get; set; }

            public object data { get; set; }

            public List<KeyValuePair<string, string>> validationErrors { get; set; }

            /// <summary>
            /// For normal response
            /// </summary>
            /// <param name="statusCode"></param>
            /// <param name="message"></param>
            /// <param name="data"></param>
            /// <param name="validationErrors"></param>
            public ReturnResponse(int statusCode, string message, object data = null, List<KeyValuePair<string, string>> validationErrors = null)
            {
                this.statusCode = statusCode;
                this.message = message;
                this.data = data;
                this.validationErrors = validationErrors;
            }


            /// <summary>
            /// Null data becomes an empty string, so the reply always has a data member. Encryption
            /// runs before the validation-error check, so validation errors, when present, are sent
            /// as the plain list.
            /// </summary>
            public dynamic Send()
            {
                dynamic response = new System.Dynamic.ExpandoObject();
                response.statusCode = statusCode;
                response.message = message;
                response.data = data == null ? "" : data;

                if (isEncryption)
                {
                    response.data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response.data));
                }
                if (validationErrors != null && validationErrors.Count > 0)
                {
                    response.data = validationErrors;
                }

                return response;
            }

        }


        /// <summary>
        /// Upload outcome returned by UploadAzureForLorneren. Error selects the 500 reply in
        /// OnPostUploadForLorneren, and Status carries the success or error text.
        /// </summary>
        public class BlobResponseDto
        {
            public string Status { get; set; }
            public bool Error { get; set; }
            public BlobDto Blob { get; set; }

            /// <summary>
            /// Blob is created up front so the upload code can set Blob.LocalUri without a null
            /// check, and a failed upload still returns a non-null Blob.
            /// </summary>
            public BlobResponseDto()
            {
                Blob = new BlobDto();
            }
        }

        /// <summary>
        /// Blob details carried in the upload reply; the upload path fills only LocalUri.
        /// </summary>
        public class BlobDto
        {

            public string Uri { get; set; }

            /// <summary>
            /// Local Uri has been added to access the uploaded file to show preview (which is not available through aws direct link)
            /// </summary>
            public string LocalUri { get; set; }
            public string Name { get; set; }
            public string ContentType { get; set; }
            public Stream Content { get; set; }
            public int? SizeInMB { get; set; }
            public string FileType { get; set; }
        }

    }
}
