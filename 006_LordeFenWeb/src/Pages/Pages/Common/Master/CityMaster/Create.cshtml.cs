/*
 * Razor page model for adding a city. GET fills the country dropdown, a State handler returns the
 * states of a chosen country as JSON, and POST saves the posted title and state through
 * CityMasterCommon. Permissions and the screen title are resolved in the constructor, so every
 * handler sees them already set. Results are reported through the TempData keys Message and
 * ErrorMessage, and the page is re-rendered rather than redirected after a post.
 */
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Serilog;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using LordeFen.Web.Pages.Pages.Common.Master.CityMaster;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Common.Master.CityMaster
{
    [ResponseCache(CacheProfileName = "NoCache")]
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Filled in the constructor from configuration rather than from the injected options
        /// passed to the base class; every helper below is built from this field.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CityMasterDB CityDBObject
        {
            get { return new CityMasterDB(strConnectionString); }
        }
        public CityMasterCommon _CityMasterCommon
        {
            get { return new CityMasterCommon(strConnectionString); }
        }
        public string? ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public List<SelectListItem>? StateList { get; set; }

        [BindProperty]
        public List<SelectListItem>? CountryList { get; set; }

        [BindProperty]
        public string? Title { get; set; }

        [BindProperty]
        public int StateId { get; set; }
        [BindProperty]
        public string? State { get; set; }

        [BindProperty]
        public int CountryId { get; set; }

        [BindProperty]
        public string? Message { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public string? Country { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        public class GetSelectList
        {
            public string? StateName { get; set; }
            public string? StateId { get; set; }
            public string? CountryName { get; set; }
            public string? CountryId { get; set; }
        }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                strConnectionString = getconnectionstring(configuration);

                ScreenName = this.SetScreenTitle(CommonScreenId.Master.CityMaster, strConnectionString);

                GetPermission();
                // Parsed last, so a missing hdnNavId yields 0, while a non-numeric one throws into
                // the catch below after the title and permissions are already set.
                hdnNavId = Convert.ToInt32((string?)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            AllowCreate = (SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CityMaster, PermissionType.Create));
            AllowEdit = (SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CityMaster, PermissionType.Update));
            AllowDelete = (SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CityMaster, PermissionType.Delete));
        }
        public async Task OnGet()
        {
            CountryList = await _CityMasterCommon.LoadCountry(0);
        }

        /// <summary>
        /// Named GET handler selected by handler=State; it returns the states of countryId as a
        /// JSON array of select items.
        /// </summary>
        public async Task<JsonResult> OnGetState(int countryId)
        {
            StateList = await _CityMasterCommon.LoadStatesByCountyId(countryId);
            return new JsonResult(StateList);
        }
        public async Task<ActionResult> OnPost()
        {

            try
            {
                await CreateCityMaster();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // The country list is not rebuilt from the post, so it is reloaded after both success
            // and failure before the page renders again.
            CountryList = await _CityMasterCommon.LoadCountry(0);
            return Page();
        }
        private async Task CreateCityMaster()
        {
            // Checked on the server, so a post without create permission writes nothing and only
            // sets an error message.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return;
            }
            // Only Title and StateId come from the form, and Id is not assigned;
            // CreateOrUpdateCity creates a row only when Id is not positive.
            LordeFen.Core.Application.MasterBE.CityMaster Data = new LordeFen.Core.Application.MasterBE.CityMaster();
            Data.Title = this.Title;
            Data.StateId = this.StateId;
            Data.IsObsolete = false;
            IDictionary<string, string>? returnvalue = await _CityMasterCommon.CreateOrUpdateCity(Data);
            if (returnvalue is not null)
            {
                // In the dictionary CreateOrUpdateCity returns, Id "1" means success and Id "2"
                // means failure; the text under Tempvalue goes to the matching TempData key.
                if (returnvalue["Id"].ToString() == "1")
                {
                    TempData["Message"] = returnvalue["Tempvalue"].ToString();
                    await ClearUI();
                }
                if (returnvalue["Id"].ToString() == "2")
                {
                    TempData["ErrorMessage"] = returnvalue["Tempvalue"].ToString();
                }
            }
        }

        /// <summary>
        /// Blanks the title after a successful create so the form is ready for the next city, and
        /// reloads the countries.
        /// </summary>
        private async Task ClearUI()
        {
            Title = "";
            CountryList = await _CityMasterCommon.LoadCountry(0);
        }
    }
}
