/*
 * Backs the survey template master listing screen: both GET and POST fill a template dropdown and
 * a list of templates filtered by the selected template id. The constructor resolves the
 * connection settings and the create and edit permissions before any handler runs, and each load
 * builds a fresh data access object from those settings. Loading errors are logged and swallowed,
 * so the page still renders with whatever lists were set before the failure.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.HealthSurveyDA;
using LordeFen.Infrastructure.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Support.HealthSurvey.SurveyTemplateMaster;
using Serilog;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.SurveyTemplateMaster
{
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        public IOptions<ConnectionStrings> strConnectionString { get; }

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }

        [BindProperty]
        public int SurveyTemplateId { get; set; }

        public List<SelectListItem> _ddlSurveyTemplateMaster { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        public List<LordeFen.Core.Business.Support.HealthSurveyBE.SurveyTemplateMaster> SurveyTemplateMasterList { get; set; }

        private CommonSurveyTemplateMaster SurveyTemplateMasterObj
        {
            get { return new CommonSurveyTemplateMaster(strConnectionString, Configuration); }
        }

        private SurveyTemplateMasterDB SurveyTemplateMasterDBObj
        {
            get { return new SurveyTemplateMasterDB(strConnectionString); }
        }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(SupportScreenId.HealthSurvey.SurveyTemplateMaster, _strConnectionString);
            Configuration = configuration;
            // Must be set before SurveyTemplateMasterObj or SurveyTemplateMasterDBObj is used,
            // since both read this property.
            strConnectionString = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);



            // Only the first two flags, create and edit, are kept; the delete flag is not used on
            // this page.
            Tuple<bool, bool, bool> tuplePersmission = SurveyTemplateMasterObj.GetPermission();

            AllowCreate = tuplePersmission.Item1;
            AllowEdit = tuplePersmission.Item2;
        }

        public async Task OnGet()
        {
            try
            {
                await GetSurveyTemplateMasterDropdown();
                await GetSurveyTemplateMasterList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// [BindProperty] binds only on non-GET requests by default, so SurveyTemplateId carries
        /// the posted selection here and stays 0 in OnGet.
        /// </summary>
        public async Task OnPost()
        {

            try
            {
                await GetSurveyTemplateMasterDropdown();
                await GetSurveyTemplateMasterList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task GetSurveyTemplateMasterDropdown()
        {
            _ddlSurveyTemplateMaster = await SurveyTemplateMasterDBObj.GetSurveyTemplateMasterDropdown();

        }

        public async Task GetSurveyTemplateMasterList()
        {


            // The template id is the only filter set on the criteria object; in OnGet it is 0, and
            // what 0 returns is up to GetSurveyTemplateMasterList.
            LordeFen.Core.Business.Support.HealthSurveyBE.SurveyTemplateMaster surveyTemplateMaster = new LordeFen.Core.Business.Support.HealthSurveyBE.SurveyTemplateMaster();
            surveyTemplateMaster.Id = SurveyTemplateId;
            SurveyTemplateMasterList = await SurveyTemplateMasterDBObj.GetSurveyTemplateMasterList(surveyTemplateMaster);
        }
    }
}
