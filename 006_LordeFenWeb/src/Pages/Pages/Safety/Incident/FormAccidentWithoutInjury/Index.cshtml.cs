/*
 * Lists accident-without-injury records for the logged-in user's organisation and store location,
 * optionally limited by a from and to date. The constructor resolves the connection settings, the
 * screen title, the create permission, a department-group dropdown and the hdnNavId query value.
 * OnGet loads with no dates bound, while OnPost reloads using the dates posted back into FromDate
 * and ToDate. Both handlers go through GetAvailableFormAccidentWithoutInjury, which builds a
 * search object and asks FormAccidentWithoutInjuryDB for the matching rows.
 */
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.FormAccidentWithoutInjury
{
    public class IndexModel : MasterPageModel
    {

        #region Private Variables

        /// <summary>
        /// Set in the constructor from getconnectionstring; the helper properties build their
        /// objects from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #endregion

        #region Public Properties

        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        #endregion

        #region Bind Properties

        /// <summary>
        /// Left null on a GET; the search turns null into DateTime.MinValue.
        /// </summary>
        [BindProperty]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        public DateTime? ToDate { get; set; }
        #endregion
        #region List

        /// <summary>
        /// Filled by GetAvailableFormAccidentWithoutInjury. It stays null if the first load fails.
        /// </summary>
        [BindProperty]
       public List<Core.Business.Safety.IncidentBE.FormAccidentWithoutInjury> _AccWOInjDataList { get; set; }
        public int? hdnNavId { get; private set; }
#endregion
        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        public IStringLocalizer<SafetyResource> _localizer { get; set; }

        public IConfiguration Configuration { get; }
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }

        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public FormAccidentWithoutInjuryCommon _common { get { return new FormAccidentWithoutInjuryCommon(strConnectionString); } }

        #region Constructor
        public IndexModel(IStringLocalizer<SafetyResource> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SafetyScreenId.Incident.FormAccidentWithoutInjury, strConnectionString);
                GetPermission();
                // Blocks on the async dropdown loader, since a constructor cannot await.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Only create permission is looked up here, and an exception leaves it false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.FormAccidentWithoutInjury, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// No dates are bound on a GET, so the first load passes DateTime.MinValue for both bounds.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetAvailableFormAccidentWithoutInjury();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loadind data";
            }
        }

        /// <summary>
        /// Posting the filter form binds FromDate and ToDate, then returns the same page with the
        /// reloaded list.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetAvailableFormAccidentWithoutInjury();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loadind data";
            }
            return Page();
        }

        /// <summary>
        /// This method loads the accident records for the selected date range
        /// </summary>
        private async Task GetAvailableFormAccidentWithoutInjury()
        {
            try
            {
                Core.Business.Safety.IncidentBE.FormAccidentWithoutInjury searchObj = new Core.Business.Safety.IncidentBE.FormAccidentWithoutInjury();
                // CheckNullString turns the nullable date into text. An empty result maps to
                // DateTime.MinValue; otherwise the date is converted back. For example, a null
                // FromDate becomes DateTime.MinValue.
                searchObj.AccidentFromDate = LordeFen.Core.Common.Common.CheckNullString(this.FromDate) == "" ? DateTime.MinValue : Convert.ToDateTime(this.FromDate);
                searchObj.AccidentToDate = LordeFen.Core.Common.Common.CheckNullString(this.ToDate) == "" ? DateTime.MinValue : Convert.ToDateTime(this.ToDate);
                searchObj.OrgId = SecuritySession.UserProfile.OrgId;
                searchObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                // searchObj.Id is not assigned here, so the new object's value is passed. The
                // organisation comes from the session, and the store location comes from
                // searchObj, which was set from the session just above.
                _AccWOInjDataList = await DataAccessObject.GetFormAccidentWithoutInjuryRecords(searchObj.Id, searchObj.AccidentFromDate, searchObj.AccidentToDate, SecuritySession.UserProfile.OrgId, searchObj.StoreLocationId);

            }
            catch (Exception ex)
            {
                // Errors are logged and shown, and _AccWOInjDataList keeps whatever it held
                // before.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }


        #endregion
        /// <summary>
        /// Returns a new data access object on each access, built with the connection settings
        /// resolved in the constructor.
        /// </summary>
        public FormAccidentWithoutInjuryDB DataAccessObject
        {
            get { return new FormAccidentWithoutInjuryDB(strConnectionString); }
        }

    }

}
