/*
 * Lists visit types for the current organisation and lets the user filter them by code and title.
 * Both handlers turn null search values into empty strings, pass them to CommonVisitTypeMaster and
 * store the rows in VisitTypeList. The screen title, create permission and navigation id are
 * worked out in the constructor on each request.
 */
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.VisitTypeMaster
{
    #region USING DIRETIVES
    using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Localization;
    using Microsoft.Extensions.Options;
    using LordeFen.Core;
    using LordeFen.Core.Framework;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.SessionHelper;
    using LordeFen.Web.Pages.Pages.Common;
    using Serilog;

    #endregion
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string SearchCode { get; set; }
        [BindProperty]
        public string SearchName { get; set; }
        [BindProperty]
        public List<VisitTypeMaster> VisitTypeList { get; set; }
        public int? hdnNavId { get; private set; }
        public IConfiguration Configuration { get; }
        public IStringLocalizer<LordeFen.Web.Pages.SharedResources> _localizer { get; set; }
        public CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        public IndexModel(IStringLocalizer<LordeFen.Web.Pages.SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.VisitTypeMaster, strConnectionString);
           
            // AllowCreate depends only on the user's task permission, so it can be set before
            // Configuration and the localizer are assigned.
            GetPermission();
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
        }
        public CommonVisitTypeMaster CommonVisitPurpose
        {
            get { return new CommonVisitTypeMaster(strConnectionString); }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.VisitTypeMaster, BaseFrameworkBE.PermissionType.CreateNewEntity);
        }
        /// <summary>
        /// BindProperty values are bound only on POST unless SupportsGet is set. On a plain GET
        /// both search fields are therefore null, and the list is requested with empty filters.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                string Code = !string.IsNullOrEmpty(SearchCode) ? SearchCode.ToString() : "";
                string Name = !string.IsNullOrEmpty(SearchName) ? SearchName.ToString() : "";

                VisitTypeList = await CommonVisitPurpose.GetVisitTypeMasterList(Code, Name);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // GetVisitTypeMasterList already catches its own errors and returns an empty list,
                // so this handler sees only exceptions raised outside that method.
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
        }

        /// <summary>
        /// Runs the same search with the posted filter values; an empty box is sent as an empty
        /// string.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                string Code = !string.IsNullOrEmpty(SearchCode) ? SearchCode.ToString() : "";
                string Name = !string.IsNullOrEmpty(SearchName) ? SearchName.ToString() : "";
                VisitTypeList = await CommonVisitPurpose.GetVisitTypeMasterList(Code, Name);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
        }
    }
}
