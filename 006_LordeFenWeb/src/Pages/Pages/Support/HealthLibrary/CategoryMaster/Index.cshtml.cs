/*
 * Lists the health library categories of the signed-in user's organization, filtered by the code
 * and title search fields. OnGet loads the list using whatever the search properties hold on a
 * fresh request. OnPost binds the posted search values and reloads through the same GetTypeMaster
 * method before showing the page again. The screen title and create permission are resolved in the
 * constructor.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.CategoryMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        [BindProperty]
        public string SearchCodeDescription { get; set; }
        [BindProperty]
        public string? SearchDescriptionValue { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<LordeFen.Core.Business.Support.OtherBE.HealthLibraryMaster> _HealthLibraryMaster { get; set; }
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.HealthLibrary.CategoryMaster, strConnectionString);
                // Read from the query string on every request; if this throws, the catch skips
                // GetPermission because that call comes after it.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((long)BaseFrameworkBE.TaskId.HealthLibrary.CategoryMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task OnGet()
        {
          
                try
                {
                    // GetTypeMaster catches its own errors, so this catch only sees failures
                    // outside that method.
                    await GetTypeMaster();
                }
                catch (Exception ex)
                {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetTypeMaster();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        /// <summary>
        /// Builds a filter entity from the bound search fields and the session OrgId, then replaces
        /// the whole list with the query result.
        /// </summary>
        private async Task GetTypeMaster()
        {
            
            
            
            try
            {
                HealthLibraryDB sDB = new HealthLibraryDB(strConnectionString);
               
                HealthLibraryMaster sm = new HealthLibraryMaster();
                
                sm.Code = SearchCodeDescription;
                sm.Title = SearchDescriptionValue;
                // Scoping by OrgId limits the list to the current user's organization;
                // Convert.ToInt16 throws if the session value does not fit, and the catch below
                // handles that.
                sm.OrgId = Convert.ToInt16(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
                

                _HealthLibraryMaster = await sDB.GetCategoryMasterList(sm);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }
    }
}
