/*
 * Page model for listing CSR setups. Both GET and POST call GetAvailableSetupDetails. That method
 * searches with the bound title, sub type and participant type filters and MainTypeId 7, then
 * refills the participant type and sub type dropdowns. The constructor sets the screen title, the
 * Create permission, the department group dropdown and hdnNavId before any handler runs.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.CSRSetup
{
    public class IndexModel : MasterPageModel
    {
        #region Declartion
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public List<Core.Business.ClinicalInformationBE.Setup> setupList;
        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        #endregion

        #region Properties
        [BindProperty]
        public string Title { get; set; } = null!;
        [BindProperty]
        public int SubTypeId { get; set; }
        [BindProperty]
        public int ParticipantTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlSubType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlParticipantType { get; set; }

        [BindProperty]
        public string IsObsolete { get; set; }

        [BindProperty]
        public Core.Business.ClinicalInformationBE.Setup setupEntities { get; set; }

        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<SelectListItem>? ddlDepatmentGroup { get; set; }
        public IConfiguration Configuration { get; }
        public IStringLocalizer<SharedResources> _localizer { get; set; }

        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        public CSRSetupCommon _Common
        {
            get
            {
                return new CSRSetupCommon(strConnectionString);
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// All the setup steps share one try, so an exception in any step skips the steps after it
        /// and leaves those members unset. BindDropDownList is awaited synchronously through
        /// .Result.
        /// </summary>
        public IndexModel(IStringLocalizer<SharedResources> localizer, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.CSRSetup, strConnectionString);
                GetPermission();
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
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.CSRSetup, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Loads the dropdowns and then the list. GetAvailableSetupDetails loads both dropdowns
        /// again when it finishes.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                string localizedText = _localizer["Test"];
                ddlParticipantType = _Common.LoadParticipantDropDown();
                ddlSubType = await _Common.LoadSubTypeDropDown();
                await GetAvailableSetupDetails();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Runs the search again with the filter values bound from the posted form, and the same
        /// page renders with the new list.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await GetAvailableSetupDetails();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Turns empty filters into the values the search expects: a null Title becomes "", and a
        /// non-positive SubTypeId or ParticipantTypeId becomes 0. For example, SubTypeId -1 is sent
        /// as 0.
        /// </summary>
        private async Task<IActionResult> GetAvailableSetupDetails()
        {
            try
            {
                Core.Business.ClinicalInformationBE.Setup setup = new Core.Business.ClinicalInformationBE.Setup
                {
                    Title = Title ?? "",
                    SubTypeId = (SubTypeId > 0 ? SubTypeId : 0),
                    ParticipantTypeID = (ParticipantTypeId > 0 ? ParticipantTypeId : 0),
                    MainTypeId = 7,
                    OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId
                };
                setupList = await _Common.GetSetupList(setup, "true");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // These reloads sit outside the try, so the dropdowns are refilled even if the search
            // fails.
            ddlParticipantType = _Common.LoadParticipantDropDown();
            ddlSubType = await _Common.LoadSubTypeDropDown();
            return Page();
        }
        #endregion
    }
}
