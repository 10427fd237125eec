/*
 * Shows the OPD fitness status master list, filtered by code and title. Both GET and POST fetch
 * the list through CommonOPDFitnessStatusMaster, but only POST carries the search fields, so a
 * first visit sends empty filters. The constructor sets the screen title, the create permission
 * and the navigation id from the query string before any handler runs.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster
{
    public class IndexModel : MasterPageModel

    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set from the signed-in user's create permission for this screen, so the view can decide
        /// whether to offer the create action.
        /// </summary>
        public bool AllowCreate { get; set; }

        /// <summary>
        /// [BindProperty] without SupportsGet binds only on POST, so these search fields are null
        /// in OnGet.
        /// </summary>
        [BindProperty]
        public string SearchCode { get; set; }
        [BindProperty]
        public string SearchName { get; set; }
        [BindProperty]
        public List<LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster> VisitTypeList { get; set; }
        /// <summary>
        /// Taken from the hdnNavId query value when the page model is constructed.
        /// </summary>
        public int? hdnNavId { get; private set; }
        public IConfiguration Configuration { get; }
        public IStringLocalizer<SharedResources> _localizer { get; set; }
        /// <summary>
        /// Depends on Configuration, which is assigned only at the end of the constructor.
        /// </summary>
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        public IndexModel(IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Connection settings come from configuration; the injected options are passed only to
            // the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.OPDFitnessStatusMaster, strConnectionString);
            GetPermission();
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
        }
        public CommonOPDFitnessStatusMaster CommonVisitPurpose
        {
            get
            {
                return new CommonOPDFitnessStatusMaster(strConnectionString);
            }

        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.OPDFitnessStatusMaster, PermissionType.Create);
        }

        public async Task OnGet()
        {
            try
            {
                // Null or empty search values become "" before they reach the procedure as
                // filters.
                var code = !string.IsNullOrEmpty(SearchCode) ? SearchCode.ToString() : "";
                var name = !string.IsNullOrEmpty(SearchName) ? SearchName.ToString() : "";
                VisitTypeList = await CommonVisitPurpose.GetOPDFitnessStatusMasterList(code, name);
            }
            catch (Exception e) { Log.Error(e, e.Message); TempData["ErrorMessage"] = "Error in Loading Data"; }
        }

        /// <summary>
        /// Same as OnGet, but the posted search values are bound here, so this handler serves as
        /// the search action.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                var code = !string.IsNullOrEmpty(SearchCode) ? SearchCode.ToString() : "";
                var name = !string.IsNullOrEmpty(SearchName) ? SearchName.ToString() : "";
                VisitTypeList = await CommonVisitPurpose.GetOPDFitnessStatusMasterList(code, name);
            }
            catch (Exception e) { Log.Error(e, e.Message); TempData["ErrorMessage"] = "Error in Loading Data"; }
        }        
    }
}
