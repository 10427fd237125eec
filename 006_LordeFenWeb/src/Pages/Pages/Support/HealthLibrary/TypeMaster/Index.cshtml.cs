/*
 * Lists type master records for the signed-in user's organisation, optionally filtered by code and
 * title. The initial GET and a search POST both call GetTypeMaster. It builds a
 * HealthLibraryMaster filter from the bound search fields and the session's OrgId, and it stores
 * the query result in _HealthLibraryMaster for the page to render. The constructor reads the
 * connection string, the screen title, a hdnNavId query value and the create permission on every
 * request.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.TypeMaster
{
    public class IndexModel : MasterPageModel
    {
        #region "Declaration"
        /// <summary>
        /// Read from configuration in the constructor rather than taken from the injected options;
        /// used by GetTypeMaster.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string SearchCodeDescription { get; set; }

        [BindProperty]
        public string SearchDescriptionValue { get; set; }

        /// <summary>
        /// Filled from the hdnNavId query parameter in the constructor.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<HealthLibraryMaster> _HealthLibraryMaster { get; set; }

        #endregion

        #region "Constructor"
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.HealthLibrary.TypeMaster, strConnectionString);
                // A value that is not a number makes this conversion throw; the catch logs it and
                // GetPermission is skipped, leaving AllowCreate false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.HealthLibrary.TypeMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// On GET the bound search fields are not populated, so the loader sends a filter with null
        /// Code and Title.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetTypeMaster();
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
                // A POST binds SearchCodeDescription and SearchDescriptionValue from the form, so
                // the same loader runs with the user's filter and the page is redisplayed.
                await GetTypeMaster();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        private async Task GetTypeMaster()
        {
            try
            {
                HealthLibraryDB healthLibraryDB = new HealthLibraryDB(strConnectionString);
                var requestModel = new HealthLibraryMaster();
                requestModel.Code = SearchCodeDescription;
                requestModel.Title = SearchDescriptionValue;
                requestModel.OrgId = Convert.ToInt16(SecuritySession.UserProfile.OrgId);
                // The query result is copied into a list; if the query throws,
                // _HealthLibraryMaster is not assigned and stays null on this request's page
                // model.
                _HealthLibraryMaster = (await healthLibraryDB.GetTypeMasterListForOPD(requestModel)).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Errors are handled here, so the catch blocks in OnGet and OnPost only see
                // exceptions raised outside this method.
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }
    }
}
