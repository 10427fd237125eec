/*
 * Serves the incident log page. On first load and on each filter post, it pulls the signed-in
 * user's incidents from InitialIncidentLogDB, using the organisation, store location, source and
 * user ids from SecuritySession. It then asks the same data class, incident by incident, whether
 * its investigation screens are completed and stores that flag in IsInvestigationStarted. Both
 * handlers fill the filter dropdowns afterwards, even when the load failed and was only logged. A
 * separate GET handler returns the sub-types for a chosen type as JSON, so the page can narrow its
 * sub-type list without a full post.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Mail;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentLog
{
    /// <summary>
    /// Inherits session and connection handling from MasterPageModel. Razor Pages creates a new
    /// instance per request, so values read from the session in the constructor belong to that
    /// request's user.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public List<SelectListItem> DepartmentList { get; set; }
        public List<SelectListItem> LocationList { get; set; }
        public List<SelectListItem> StatusList { get; set; }
        public List<SelectListItem> TypeList { get; set; }
        public List<SelectListItem> SubTypeList { get; set; }
        public List<SelectListItem> ReportTypeList { get; set; }

        /// <summary>
        /// Bound on POST only, because BindProperty lacks SupportsGet. OnGet replaces it with an
        /// unfiltered default.
        /// </summary>
        [BindProperty]
        public InitialIncidentLogDetail FilterData { get; set; }
        public List<InitialIncidentLogDetail> InitialIncidentLogList { get; set; }

        /// <summary>
        /// Dates arrive as raw strings so that an empty box can be told apart from a value. OnPost
        /// turns them into the range on FilterData.
        /// </summary>
        [BindProperty]
        public string FromDate { get; set; }

        [BindProperty]
        public string ToDate { get; set; }
        public int rOrgID { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Every data call uses the connection string rebuilt here from configuration, not the
            // injected options handed to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.SafetyScreenId.Incident.IncidentLog, strConnectionString);
            SetPermissions();
            this.configuration = configuration;
            // Captured once from the session at construction. The handlers read OrgId from the
            // session again rather than using this property.
            rOrgID = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
        }
        /// <summary>
        /// Expression-bodied, so each access creates a new data object. A single request therefore
        /// creates several of them.
        /// </summary>
        private InitialIncidentLogDB IncidentLogDB => new InitialIncidentLogDB(strConnectionString);
        private LordeFen.Web.Pages.Pages.Common.CommonFunction _CommonFunctionDB => new CommonFunction(strConnectionString, configuration);
        private void SetPermissions()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Incident.IncidentLog, PermissionType.Create);
        }
        /// <summary>
        /// Loads the lookups one after another. Departments come from the shared CommonFunction;
        /// the other lists are scoped to the user's organisation.
        /// </summary>
        private async Task BindDropdownList()
        {
            int OrgId = SecuritySession.UserProfile.OrgId;
            DepartmentList = await _CommonFunctionDB.LoadDropDownsDepartmentMaster();
            LocationList = await IncidentLogDB.GetIncidentLocationList(OrgId);
            TypeList = await IncidentLogDB.GetIncidentTypeList(OrgId);
            SubTypeList = await IncidentLogDB.GetIncidentSubTypeList(OrgId);
            ReportTypeList = await IncidentLogDB.GetIncidentReportTypeList(OrgId);
        }
        public async Task OnGet()
        {
            try
            {
                FilterData = new InitialIncidentLogDetail();
                FilterData.IIRNo = string.Empty;
                // An empty filter spans the widest range. The lower bound is the earliest SQL
                // Server datetime, turned into a DateTime through its string form. The upper bound
                // is DateTime.MaxValue, so no incident is excluded by date.
                FilterData.FromDate = DateTime.Parse(SqlDateTime.MinValue.ToString());
                FilterData.ToDate = DateTime.MaxValue;
                int? OrgId = SecuritySession.UserProfile.OrgId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                long? SourceId = SecuritySession.UserProfile.UserSourceId;
                long? UserId = SecuritySession.UserProfile.UserId;
                InitialIncidentLogList = await IncidentLogDB.InitialIncidentLogGet(FilterData, SourceId, StoreLocationId, OrgId, UserId);
                
                if (InitialIncidentLogList != null)
                {
                    // This console output shows IsInvestigationStarted as the query returned it,
                    // before the loop below overwrites it.
                    Console.WriteLine($"Total Items: {InitialIncidentLogList.Count}");

                    foreach (var item in InitialIncidentLogList)
                    {
                        Console.WriteLine($"ID: {item.Id}, ReportTypeId: {item.ReportTypeId}, IsInvestigationRead: {item.IsInvestigationRead}, IsInvestigationStarted: {item.IsInvestigationStarted}");
                    }
                }
                else
                {
                    Console.WriteLine("InitialIncidentLogList is null.");
                }

                // One InvestigationView is reused for all rows, and only IncidentId changes. Each
                // row costs one more database call, so 50 incidents mean 50 extra lookups.
                var investigation = new InvestigationView();
                investigation.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                investigation.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                foreach (var item in InitialIncidentLogList)
                {
                    investigation.IncidentId = item.Id;
                    List<CompletedScreens> GetSetClass = await IncidentLogDB.GetSetCompletedScreenClass(investigation);
                    // Only the first CompletedScreens entry is read. Its Completed flag replaces
                    // the value that came from the log query.
                    item.IsInvestigationStarted = GetSetClass.FirstOrDefault().Completed;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the block is logged and swallowed. The list keeps whatever was
                // assigned before the failure, possibly null, and the dropdowns below still load.
                Log.Error(ex, ex.Message);
            }
            await BindDropdownList();
        }
        /// <summary>
        /// Follows the Razor Pages handler naming convention, so it answers GET requests carrying
        /// handler=GetFilteredSubTypes. The typeId query value becomes the argument, and the
        /// matching sub-type items are returned as JSON.
        /// </summary>
        public async Task<IActionResult> OnGetGetFilteredSubTypes(int typeId)
        {
            var subTypes = await GetFilteredSubTypesAsync(typeId);
            return new JsonResult(subTypes);
        }
        private async Task<List<SelectListItem>> GetFilteredSubTypesAsync(int typeId)
        {
            var subTypes = await IncidentLogDB.GetChangedIncidentSubTypeList(typeId);
            return subTypes;
        }
        public async Task OnPost()
        {
            try
            {
                // A null IIR number becomes an empty string, so the data call always receives a
                // string.
                FilterData.IIRNo = FilterData.IIRNo != null ? FilterData.IIRNo : "";
                if (!String.IsNullOrEmpty(FromDate))
                {
                    // Convert.ToDateTime parses with the server's current culture. Text it cannot
                    // parse throws, and the catch logs it, leaving the list unset.
                    FilterData.FromDate = Convert.ToDateTime(FromDate);
                }
                else
                {
                    // Same open lower bound as the default filter in OnGet.
                    FilterData.FromDate = DateTime.Parse(SqlDateTime.MinValue.ToString());
                }
                if (!String.IsNullOrEmpty(ToDate))
                {
                    FilterData.ToDate = Convert.ToDateTime(ToDate);
                }
                else
                {
                    // Same open upper bound as OnGet, so a blank To box excludes nothing.
                    FilterData.ToDate = DateTime.MaxValue;
                }
                int? OrgId = SecuritySession.UserProfile.OrgId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                long? SourceId = SecuritySession.UserProfile.UserSourceId;
                long? UserId = SecuritySession.UserProfile.UserId;
                FilterData.StatusId = FilterData.StatusId;
                InitialIncidentLogList = await IncidentLogDB.InitialIncidentLogGet(FilterData, SourceId, StoreLocationId, OrgId, UserId);

                var investigation = new InvestigationView();
                investigation.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                investigation.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                // Same per-incident refresh as OnGet, so filtered results show the same
                // investigation state as the first load.
                foreach (var item in InitialIncidentLogList)
                {
                    investigation.IncidentId = item.Id;
                    List<CompletedScreens> GetSetClass = await IncidentLogDB.GetSetCompletedScreenClass(investigation);
                    item.IsInvestigationStarted = GetSetClass.FirstOrDefault().Completed;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Runs after the catch, so a failed search still re-renders with the filter dropdowns
            // populated.
            await BindDropdownList();
        }
    }
}
