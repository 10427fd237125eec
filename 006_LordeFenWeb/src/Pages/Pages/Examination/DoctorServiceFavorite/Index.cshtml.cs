/*
 * Razor page model that lists the current user's doctor service favorites, filtered by the bound
 * favorite name. The constructor sets up the screen title, connection string, create permission,
 * department dropdown and navigation id. Both GET and POST run SearchData, which builds a search
 * entity from the name and the session user and loads the list through
 * CommonDoctorServiceFavorite. Exceptions are logged and not rethrown, so the list stays null when
 * loading fails.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.DoctorServiceFavorite
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty] public string DiagnosticFavoriteName { get; set; }
        public List<CommonDoctorServiceFavorite.DoctorServiceFavoriteEntities> DoctorServiceFavoriteList { get; set; }
        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<ClinicalResource> _localizer { get; set; }
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Each access builds a new CommonFunction from the field values at that moment, so it sees
        /// whatever strConnectionString and Configuration hold when it is read.
        /// </summary>
        private CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        public IndexModel
            (IStringLocalizer<ClinicalResource> localizer,
            IOptions<ConnectionStrings> _strConnectionString,
            IConfiguration configuration, IHttpContextAccessor httpContextAccessor
            ) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.Examination.DoctorServiceFavorite, _strConnectionString);
            // This must run before the permission lookup, because _Common reads
            // strConnectionString on every access.
            strConnectionString = getconnectionstring(configuration);
            var permissions = _Common.GetPermission();
            this.AllowCreate = permissions.Item1;
            // Result blocks the constructor until the dropdown items are loaded.
            ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            // A missing query value casts to a null string, which Convert.ToInt32 turns into 0. A
            // non-numeric value throws a FormatException.
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
        }
        #region " Event declaration "
        /// <summary>
        /// Each access creates a new instance bound to the current connection string.
        /// </summary>
        public CommonDoctorServiceFavorite _Common => new CommonDoctorServiceFavorite(strConnectionString);

        #endregion

        #region " Event function "
        public async Task OnGet()
        {
            try
            {
                await SearchData();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }
        public async Task OnPost()
        {
            try
            {
                await SearchData();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }
        #endregion
        #region condition completed
        public async Task<IActionResult> SearchData()
        {
            var mdl = new CommonDoctorServiceFavorite.DoctorServiceFavoriteEntities();
            try
            {
                mdl.Id = 0;
                // A null name is sent as an empty string, and Id 0 is passed as the search key.
                mdl.DiagnosticFavoriteName = DiagnosticFavoriteName ?? "";
                mdl.CreatedUserId = SecuritySession.UserProfile.UserId;
                this.DoctorServiceFavoriteList = await _Common.GetDoctorServiceFavoriteByName(mdl);
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            // Both handlers discard this result and render the page implicitly.
            return Page();
        }
        #endregion
    }
}
