/*
 * Serves the periodic setup list page and its search filters. The constructor resolves the
 * connection settings, title, create permission, the setup group and department group lists, and
 * the hdnNavId query value. OnGet and OnPost both call GetAvailablePeriodicSetup. That method
 * turns the bound filters into a Setup query object, loads the matching setups through
 * ExaminationSetupDB, and stores the result in ExaminationSession.SetupList and in _SetupDataList
 * for the page. OnPost also rebinds the setup group list before returning the page.
 */
#nullable disable

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.Examination.PeriodicSetup
{
    using Common = LordeFen.Core.Common.Common;

    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public string? Name { get; set; }
        [BindProperty]
        public string? RoundNumber { get; set; }
        [BindProperty]
        public int ClosedId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlClosed { get; set; }
        [BindProperty]
        public int SetupGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSetupGroup { get; set; }

        [BindProperty]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public List<Setup> _SetupDataList { get; set; }
        /// <summary>
        /// Read from the request query string in the constructor, and settable only inside this
        /// class.
        /// </summary>
        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IConfiguration Configuration { get; }
        public IStringLocalizer<SharedResources> _localizer { get; set; }

        /// <summary>
        /// Each access builds a new CommonFunction from the connection options and the
        /// Configuration property.
        /// </summary>
        public CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }

        /// <summary>
        /// Each access builds a new helper for the drop-down queries.
        /// </summary>
        public PeriodicSetupCommon _common
        {
            get { return new PeriodicSetupCommon(strConnectionString); }
        }
        public ExaminationSetupDB DataAccessObject
        {
            get { return new ExaminationSetupDB(strConnectionString); }
        }

        public IndexModel(IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, strConnectionString);
                GetPermission();
                ddlSetupGroup = _common.BindSetupGroupDropDownList();
                // The async result is waited on here, because a constructor cannot await.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Get Permission
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.PeriodicSetup, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


        }


        /// <summary>
        /// On GET no filters are bound, so the query runs with defaults. Name is null, RoundNumber
        /// is left unset, both dates become DateTime.MinValue and ClosedId 0 sets IsDuplicate to
        /// true.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetAvailablePeriodicSetup();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetAvailablePeriodicSetup();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            ddlSetupGroup = _common.BindSetupGroupDropDownList();
            return Page();
        }

        /// <summary>
        /// Displays Queried Data here
        /// </summary>
        private async Task GetAvailablePeriodicSetup()
        {
            try
            {
                Setup entsetup = new Setup();
                entsetup.Title = Name;
                entsetup.OrgId = SecuritySession.UserProfile.OrgId;
                // A round number is applied only when it converts to a positive value. Blank or
                // "0" leaves the entity's default.
                if (LordeFen.Core.Common.Common.CheckNullInt(RoundNumber) > 0)
                    entsetup.RoundNumber = LordeFen.Core.Common.Common.CheckNullInt(RoundNumber);
                // A blank date is sent as DateTime.MinValue instead of null.
                entsetup.FromDate = LordeFen.Core.Common.Common.CheckNullString(FromDate) == "" ? DateTime.MinValue : Convert.ToDateTime(FromDate);
                entsetup.ToDate = LordeFen.Core.Common.Common.CheckNullString(ToDate) == "" ? DateTime.MinValue : Convert.ToDateTime(ToDate);
                entsetup.SetupGroupId = LordeFen.Core.Common.Common.CheckNullInt(SetupGroupId);
                // ClosedId 0 gives IsDuplicate true and Isclose false, and 1 gives IsDuplicate
                // false and Isclose true. Any other value sets both to false.
                entsetup.IsDuplicate = LordeFen.Core.Common.Common.CheckNullInt(ClosedId) == 0 ? true : false;
                entsetup.Isclose = LordeFen.Core.Common.Common.CheckNullInt(ClosedId) == 1 ? Convert.ToBoolean(ClosedId) : false;
                entsetup.MainTypeId = 1;
                entsetup.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                // The loaded list is also kept in the examination session, so it is still
                // available after this request ends.
                ExaminationSession.SetupList = await DataAccessObject.GetSetupList(entsetup, true);
                _SetupDataList = ExaminationSession.SetupList;

            }
            catch (Exception ex)
            {
                // Failures are handled here and not passed to OnGet or OnPost. _SetupDataList
                // keeps whatever value it had before the call.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loadind data";
            }
        }
    }
}
