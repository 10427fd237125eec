/*
 * Razor page model that lists health-library documents filtered by title text, category,
 * subcategory, type and file type. The constructor resolves the connection, screen title,
 * navigation id, create permission and two user configuration values. GET and POST both refill the
 * dropdowns and run the same search from the bound filter properties, so a post just re-renders
 * the page with the filtered list. The upload-location setting becomes a stored-type filter before
 * the query runs. A separate JSON handler returns the subcategories of a category so the client
 * can refill that list when the category changes.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.HealthDocumentUpload
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment env;
        public readonly IConfiguration _configuration;
        /// <summary>
        /// Holds the "Utility.UploadConfiguration" setting, which GetContentMaster maps to a
        /// stored-type id.
        /// </summary>
        public string UploadType;
        /// <summary>
        /// Read from the "HealthLibrary.TypewiseDataShow" setting, which must convert to a boolean.
        /// </summary>
        public bool HealthType;
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string SearchDescriptionValue { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public int ddlHealthLibraryCategoryId { get; set; }

        [BindProperty]
        public int ddlHealthLibrarySubCategoryId { get; set; }

        [BindProperty]
        public int ddlHealthLibraryTypeId { get; set; }

        [BindProperty]
        public short ddlHealthLibraryFileTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlHealthLibraryCategory { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlHealthLibrarySubCategory { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlHealthLibraryType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlHealthLibraryFileTypeList { get; set; }

        [BindProperty]
        public List<HealthLibraryContentMaster> _HealthLibraryContentMasterList { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is only logged, so later assignments are skipped; for example,
            // _configuration is assigned last and stays null if an earlier lookup throws.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.HealthLibrary.HealthDocumentUpload, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
                UploadType = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                HealthType = Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("HealthLibrary.TypewiseDataShow"));
                _configuration = configuration;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public clConn clConnObj
        {
            // Builds a new connection helper on every read, so BindddlHealthSubcategory gets three
            // separate instances from its three uses.
            get { return new clConn(strConnectionString); }
        }
        public HealthLibraryDocumentMaster _healthLibraryContent
        {
            // Builds a new data object on every read, and it receives env exactly as the field
            // holds it.
            get { return new HealthLibraryDocumentMaster(strConnectionString, this._httpContextAccessor, env, _configuration); }
        }
        private void GetPermission()
        {
            try
            {
                // Only AllowCreate is computed; if the check throws, it keeps its default of
                // false.
                AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.HealthLibrary.HealthDocumentUpload, PermissionType.Create);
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
                await BindDropDowns();
                await GetContentMaster();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        public async Task BindDropDowns()
        {
            ddlHealthLibraryType = await _healthLibraryContent.BindddlHealthLibraryType();
            ddlHealthLibraryCategory = await _healthLibraryContent.BindddlHealthLibraryCategory();
            // On a first GET the bound id is 0, so the subcategory list stays null. After a post
            // with category 5 and subcategory 12, the list for category 5 is reloaded so the
            // selection can render again.
            if (ddlHealthLibrarySubCategoryId > 0)
            {
                ddlHealthLibrarySubCategory = BindddlHealthSubcategory(ddlHealthLibraryCategoryId.ToString());
            }
            ddlHealthLibraryFileTypeList = GetFileTypeList();
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Dropdowns are rebuilt before the search because posted lists are not relied on
                // to come back complete.
                await BindDropDowns();
                await GetContentMaster();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Returns the page even after a failure, with the TempData message set.
            return Page();
        }
        private async Task GetContentMaster()
        {
            try
            {
                HealthLibraryDB _ContentData = new HealthLibraryDB(strConnectionString);
                HealthLibraryContentMaster _SearchModel = new HealthLibraryContentMaster();
                // Filters the user left empty arrive as null or 0 and are passed to the query
                // unchanged.
                _SearchModel.Title = SearchDescriptionValue;
                _SearchModel.CategoryId = ddlHealthLibraryCategoryId;
                _SearchModel.SubCategoryId = ddlHealthLibrarySubCategoryId;
                _SearchModel.FileTypeId = ddlHealthLibraryFileTypeId;
                _SearchModel.TypeId = ddlHealthLibraryTypeId;
                // A missing setting counts as "Local Drive" (1), "Different Drive" is 2 and
                // "Azure" is 3; any other text leaves FileStoredTypeId unassigned.
                if (UploadType == null || UploadType == "Local Drive")
                    _SearchModel.FileStoredTypeId = 1;
                else if (UploadType == "Different Drive")
                    _SearchModel.FileStoredTypeId = 2;
                else if (UploadType == "Azure")
                    _SearchModel.FileStoredTypeId = 3;
                _HealthLibraryContentMasterList = await _ContentData.GetHealthLibraryContentList(_SearchModel);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }
        /// <summary>
        /// Handler for the category-change request. It returns 0 only if building the JSON fails,
        /// since a lookup failure inside BindddlHealthSubcategory already yields an empty list.
        /// </summary>
        public JsonResult OnGetHealthLibraryCategoryChange(String CategoryId)
        {
            try
            {
                return new JsonResult(BindddlHealthSubcategory(CategoryId));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }
        public List<SelectListItem> BindddlHealthSubcategory(String CategoryId)
        {
            List<SelectListItem> drpItems = new List<SelectListItem>();
            try
            {
                // Single quotes are stripped before the id is sent as a BigInt parameter. A null
                // CategoryId throws here, and the catch turns that into an empty list.
                CategoryId = CategoryId.Replace("'", "");
                string query = Queries.GetHealthLibrarySubCategoryMaster(HealthLibraryDocumentMaster._sTableName);
                // Blocks on the async query with .Result. Rows are limited to the session user's
                // organisation and the given category.
                var result = this.clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                 this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                 this.clConnObj.GetSqlParam("@rHealthLibraryCategoryId", SqlDbType.BigInt, CategoryId.ToString())
                ).Result;
                return result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return drpItems;
        }
        /// <summary>
        /// Fixed file-type options whose values "1" and "2" are what ddlHealthLibraryFileTypeId
        /// receives when posted.
        /// </summary>
        public List<SelectListItem> GetFileTypeList()
        {
            List<SelectListItem> List = new List<SelectListItem>(){
                    new SelectListItem{ Value="1",Text="Document"},
                    new SelectListItem{ Value="2",Text="URL"}
                    };
            return List;
        }
    }
}
