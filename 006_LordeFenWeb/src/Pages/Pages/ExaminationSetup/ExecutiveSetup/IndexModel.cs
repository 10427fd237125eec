/*
 * Lists the executive setup records for the signed-in user's organisation and store location. The
 * list is filtered by the title and sub type posted from the page, and the main type is always
 * fixed to 6. The constructor sets the connection string first, because the helper properties
 * build their data-access objects from it. It then loads the screen title, the create permission,
 * the department group list and the hdnNavId query value. GET and POST both run the same lookup
 * through GetAvailableSetupDetails, which also refills the department and sub type lists so the
 * page can render them.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Web.Pages.Pages.Common;
using Setup = LordeFen.Core.Business.ClinicalInformationBE.Setup;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.UtilityDA;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.ExecutiveSetup
{
    public class IndexModel : MasterPageModel


    {
        /// <summary>
        /// Filled by GetAvailableSetupDetails. It stays null when the lookup throws, because the
        /// error is only logged.
        /// </summary>
        public List<Setup> setupList;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int MainTypeId { get; set; }



        [BindProperty]
        public int SubTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubType { get; set; }

        [BindProperty]
        public string IsObsolete { get; set; }
        [BindProperty]
        public Setup setupEntities { get; set; }
        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }



        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IConfiguration Configuration { get; }
        public IStringLocalizer<SharedResources> _localizer { get; set; }
        /// <summary>
        /// Builds a new CommonFunction on each access from the current connection string and
        /// configuration, so it keeps no state between calls.
        /// </summary>
        public CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        public IndexModel(IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                // Must run before the permission and dropdown calls below, because _Common and
                // commonFunction are built from this field.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.ExecutiveSetup, strConnectionString);
                var permission = _Common.GetPermission();
                AllowCreate = permission.Item1;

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
        /// Returns a fresh helper on each access, bound to strConnectionString. Every list and
        /// permission call on this page goes through it.
        /// </summary>
        public CommonExecutiveSetup _Common
        {
            get { return new CommonExecutiveSetup(strConnectionString); }
        }

        public async Task OnGet()
        {
            try
            {
                ddlDepartment = await _Common.LoadDepartmentDropDown();
                ddlSubType = await _Common.LoadSubTypeDropDown();

                await GetAvailableSetupDetails();
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// The posted Title and SubTypeId are bound before this runs, so the same lookup as GET
        /// returns the filtered list.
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


        private async Task<IActionResult> GetAvailableSetupDetails()
        {

            try
            {
                Setup setupBE = new Setup();

                // A missing title is sent as an empty string, and a sub type of zero or less is
                // sent as 0, so the lookup never receives null or negative filters.
                setupBE.Title = Title == null ? "" : Title;
                setupBE.MainTypeId = 6;
                setupBE.SubTypeId = SubTypeId > 0 ? SubTypeId : 0;
                setupBE.OrgId = SecuritySession.UserProfile.OrgId;
                setupBE.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                setupList = await _Common.GetSetupList(setupBE, "true");


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Runs after the try block so the dropdowns are filled even when the list lookup
            // failed.
            ddlDepartment = await _Common.LoadDepartmentDropDown();
            ddlSubType = await _Common.LoadSubTypeDropDown();
            return Page();
        }
    }
}
