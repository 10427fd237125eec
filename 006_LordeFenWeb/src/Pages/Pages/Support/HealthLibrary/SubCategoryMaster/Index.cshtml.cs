/*
 * Lists health library sub-categories for the user's organisation, filtered by code, title and
 * category. The constructor sets the screen title, reads hdnNavId from the query string and
 * resolves the create, edit and delete permissions as properties for the page. GET and POST run
 * the same two loads: the filtered list through GetSubCategoryMasterList, then the category
 * drop-down. On GET the filter properties are unbound, so they are empty or zero; POST binds the
 * values entered in the search form. Load failures are logged and reported through TempData
 * instead of stopping the page.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.SubCategoryMaster

{

    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public string? SearchCodeDescription { get; set; }
        [BindProperty]
        public string? SearchDescriptionValue { get; set; }
        [BindProperty]
        public int ddlHealthLibraryCategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlHealthLibraryCategory { get; set; }
        /// <summary>
        /// Only the constructor assigns this, from the query string.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public List<HealthLibraryMaster>? _HealthLibraryMaster { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // A throw at any step is logged and skips the rest, so a non-numeric hdnNavId leaves
            // all three permission flags false.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.SupportScreenId.HealthLibrary.SubCategoryMaster, strConnectionString);
                // A missing hdnNavId casts to a null string, which Convert.ToInt32 turns into 0; a
                // value such as "abc" throws a FormatException instead.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Each flag comes from its own permission lookup for the sub-category task; if one lookup
        /// throws, that flag and the ones after it stay false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.HealthLibrary.SubCategoryMaster, BaseFrameworkBE.PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.HealthLibrary.SubCategoryMaster, BaseFrameworkBE.PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.HealthLibrary.SubCategoryMaster, BaseFrameworkBE.PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task OnGet()
        {
            try
            {
                // The list loads before the drop-down, and each load catches its own errors, so a
                // failure in one does not stop the other.
                await GetTypeMaster();
                await BindddlHealthLibraryCategory();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// The search form posts to this handler, so the bound filter values reach GetTypeMaster
        /// before it queries. The page is rendered rather than redirected, so the filters and
        /// results stay on screen.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetTypeMaster();
                await BindddlHealthLibraryCategory();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }
            return Page();
        }

        /// <summary>
        /// Builds a filter from the bound search fields and the user's organisation, and stores the
        /// returned list in _HealthLibraryMaster. On error the list keeps its earlier value, which
        /// is null on a fresh model.
        /// </summary>
        private async Task GetTypeMaster()
        {
            try
            {

                HealthLibraryDB _HealthLibraryDB = new HealthLibraryDB(strConnectionString);
                HealthLibraryMaster HealthLibraryMaster = new HealthLibraryMaster();
                // The filters are passed as bound: null text when a search box is empty, and
                // category 0 when none is picked.
                HealthLibraryMaster.Code = SearchCodeDescription;
                HealthLibraryMaster.Title = SearchDescriptionValue;
                HealthLibraryMaster.HealthLibraryCategoryId = ddlHealthLibraryCategoryId;
                // An organisation id outside the short range makes short.Parse throw; the catch
                // reports a loading error and the list stays unset.
                HealthLibraryMaster.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                _HealthLibraryMaster = await _HealthLibraryDB.GetSubCategoryMasterList(HealthLibraryMaster);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }
        /// <summary>
        /// Builds the category drop-down as the create page does, with the title as text and the id
        /// string as value; nothing is assigned when the list is null or empty.
        /// </summary>
        private async Task BindddlHealthLibraryCategory()
        {
            try
            {

                HealthLibraryDB _HealthLibraryDB = new HealthLibraryDB(strConnectionString);
                HealthLibraryMaster HealthLibraryMaster = new HealthLibraryMaster();
                HealthLibraryMaster.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                var HealthLibraryCategoryList = await _HealthLibraryDB.GetHealthLibraryCategoryMasterListForOPD(HealthLibraryMaster);
                if (HealthLibraryCategoryList != null && HealthLibraryCategoryList.Count > 0)
                {
                    List<SelectListItem> includeDD = new List<SelectListItem>();
                    foreach (HealthLibraryListOut master in HealthLibraryCategoryList)
                    {
                        includeDD.Add(new SelectListItem { Text = master.Title, Value = master.Id.ToString() });
                    }
                    ddlHealthLibraryCategory = includeDD;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }
    }
}
