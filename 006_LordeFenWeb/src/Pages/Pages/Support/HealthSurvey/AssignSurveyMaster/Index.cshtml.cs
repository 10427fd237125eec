/*
 * Serves the list page for health-survey assignments. The constructor sets the screen title, the
 * connection settings and the user's create and edit rights. Both GET and POST then fill a
 * survey-template dropdown and a list of assignments filtered by four bound ids. Two GET handlers
 * answer dropdown requests from the page with a string from the data layer, wrapped as JSON. Each
 * data call goes through a property that builds a new data-access object from the connection
 * fields, so those fields must be set before any call.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.HealthSurveyDA;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.AssignSurveyMaster
{
    public class IndexModel : MasterPageModel
    {
        public readonly IConfiguration Configuration;
        public readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        private readonly IOptions<LordeFen.Core.AppSettings> appSettings;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public int AssignSurveyId { get; set; }

        [BindProperty]
        public int HealthSurveyId { get; set; }

        [BindProperty]
        public int SurveyTypeId { get; set; }

        [BindProperty]
        public int SetupId { get; set; }

        public List<SelectListItem> _ddlSurveyTemplate { get; set; }
        public List<LordeFen.Core.Business.Support.HealthSurveyBE.AssignSurveyMaster> _AssignSurveyMastersList { get; set; }

        /// <summary>
        /// Built anew on every access from the current strConnectionString and Configuration
        /// fields, so it uses whatever they hold when it is called.
        /// </summary>
        private CommonAssignSurveyMaster _commonAssignSurveyMaster
        {
            get
            {
                return new CommonAssignSurveyMaster(strConnectionString, Configuration);
            }
        }

        private AssignSurveyMasterDB _AssignSurveyMasterDB
        {
            get
            {
                return new AssignSurveyMasterDB(strConnectionString, Configuration, appSettings);
            }
        }

        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<LordeFen.Core.AppSettings> appSettings) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(SupportScreenId.HealthSurvey.AssignSurveyMaster, _strConnectionString);
            this.Configuration = configuration;
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            this.appSettings = appSettings;
            // This must stay ahead of GetPermission below, because the helper properties read this
            // field rather than the injected options.
            strConnectionString = getconnectionstring(configuration);
            var _temp = _commonAssignSurveyMaster.GetPermission();
            // GetPermission returns a tuple whose first item is the create right and whose second
            // is the edit right. This page does not check them itself; it only exposes them.
            AllowCreate = _temp.Item1;
            AllowEdit = _temp.Item2;
        }

        public async Task OnGet()
        {
            await GetAssignSurveyDropdownList();
            await GetAssignSurveyMasterList();
        }

        /// <summary>
        /// Loads the same data as OnGet. On POST the [BindProperty] ids carry the submitted filter
        /// values, while on GET they keep their default of 0 because these properties are not bound
        /// for GET.
        /// </summary>
        public async Task OnPost()
        {
            await GetAssignSurveyDropdownList();
            await GetAssignSurveyMasterList();
        }

        public async Task GetAssignSurveyDropdownList()
        {
            _ddlSurveyTemplate = await _AssignSurveyMasterDB.GetAssignSurveyDropdownList(1);
        }

        public async Task GetAssignSurveyMasterList()
        {
            try
            {
                // Copies the four bound filter ids into a query object, passing zeros through
                // unchanged. On failure the error is logged and _AssignSurveyMastersList stays
                // null, so the view must handle a null list.
                LordeFen.Core.Business.Support.HealthSurveyBE.AssignSurveyMaster assignSurveyMaster = new LordeFen.Core.Business.Support.HealthSurveyBE.AssignSurveyMaster();
                assignSurveyMaster.Id = AssignSurveyId;
                assignSurveyMaster.HealthSurveyId = HealthSurveyId;
                assignSurveyMaster.SurveyTypeId = SurveyTypeId;
                assignSurveyMaster.SetupId = SetupId;

                _AssignSurveyMastersList = await _AssignSurveyMasterDB.GetAssignSurveyMasterList(assignSurveyMaster);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
            }
        }

        public async Task<IActionResult> OnGetSurveyTemplateDropdown(Int16 templateType)
        {
            try
            {
                // The data layer returns the dropdown already as a string, which is serialized as
                // a JSON string value. Any exception yields an empty JSON string instead.
                string _ddlTemplate = await _AssignSurveyMasterDB.GetSurveyTemplateDropdown(templateType);
                return new JsonResult(_ddlTemplate);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult("");
            }

        }

        public async Task<IActionResult> OnGetChangeSurveyTemplateDropdown(int _HealthSurveyId, int _SurveyTypeId)
        {
            try
            {
                // Looks up the dropdown for the chosen survey and survey type, with the same
                // empty-string fallback on error.
                string _ddlTemplate = await _AssignSurveyMasterDB.GetAssignSurveyDropdown(_HealthSurveyId, _SurveyTypeId);
                return new JsonResult(_ddlTemplate);
            }
            catch (Exception _e)
            {
                Log.Error(_e, _e.Message);
                return new JsonResult("");
            }

        }
    }
}
