/*
 * Search page listing assets for manual event logging, with filters for category, tag, name, model
 * number, location and status. The constructor loads the title, create permission, category and
 * status options; location options are loaded in the handlers because their loader is async. OnGet
 * searches with the default filter values, and OnPost searches with the posted values and then
 * reloads all three option lists. GetAssetManualEventData maps the filters onto an AssetListing,
 * trims the text filters and keeps the previous result list when the query returns null.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.Common.Master.AssetManualEvent
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        #region Correspondence
        [BindProperty]
        public int Id { get; set; }
        #region Corr_Dis_Rept
        [BindProperty]
        public int AssetTagId { get; set; }
        [BindProperty]
        public string AssetTag { get; set; }
        [BindProperty]
        public string AssetName { get; set; }
        #endregion
        #region Set_Cat_Ass_Med
        [BindProperty]
        public int ModelId { get; set; }
        [BindProperty]
        public string ModelNo { get; set; }
        [BindProperty]
        public int AssetCategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlAssetCategory { get; set; } //dropdown
        #endregion
        #region Supporting_Doc
        [BindProperty]
        public int LocationId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlLocation { get; set; }
        [BindProperty]
        public int StatusId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }
        #endregion
        #endregion
        #region Datalist
        [BindProperty]
        public List<AssetListing> _listAssetManualEventObj { get; set; }
        #endregion
        /// <summary>
        /// Each read builds a new helper, so every dropdown load below uses its own instance.
        /// </summary>
        public AssetManualEventCommon _Common => new AssetManualEventCommon(strConnectionString,configuration);

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Replaces the injected connection options with those read from configuration;
                // every database call on this page uses this value.
                strConnectionString = getconnectionstring(configuration);
                this.configuration = configuration;
                ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetLog, strConnectionString);
                GetPermission();
                // A blocking call, since a constructor cannot await; a failure here skips the
                // status list too, because both share one try block.
                ddlAssetCategory = _Common.BindDropDownListAssetCategory();
                ddlStatus = _Common.BindDropDownListStatus();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            this.configuration = configuration;

        }
        private void GetPermission()
        {
            try
            {
                // Only AllowCreate is evaluated; AllowEdit and AllowDelete keep their default
                // false.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetLog, PermissionType.Create);
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
        }
        #region Function
        public async Task OnGet()
        {
            try
            {
                // Loaded before the search so the location filter is filled even if the search
                // fails, since the search catches its own errors.
                ddlLocation = await _Common.BindDropDownListLocation();
                await GetAssetManualEventData();
               

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loadind data";

            }
        }

        public async Task<IActionResult> OnPost()
        {

            try
            {
                // Errors inside the search are caught and reported there; this catch covers
                // anything that escapes it.
                await GetAssetManualEventData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loadind data";

            }
            // All three lists are reloaded after every post, whether or not the search succeeded,
            // because posted SelectListItem lists are not used as option sources.
            ddlAssetCategory = _Common.BindDropDownListAssetCategory();
            ddlLocation = await _Common.BindDropDownListLocation();
            ddlStatus = _Common.BindDropDownListStatus();
            return Page();
        }
        private async Task GetAssetManualEventData()
        {
            try
            {
                AssetListing ObjAssetManualEvent = new AssetListing();
                ObjAssetManualEvent.CategoryId = LordeFen.Core.Common.Common.CheckNullInt(AssetCategoryId);
                // Text filters are trimmed, so a tag posted as "  A01 " is searched as "A01".
                ObjAssetManualEvent.Code = LordeFen.Core.Common.Common.CheckNullString(AssetTag).Trim();
                ObjAssetManualEvent.AssetDescription = LordeFen.Core.Common.Common.CheckNullString(AssetName).Trim();
                ObjAssetManualEvent.StatusId = LordeFen.Core.Common.Common.CheckNullInt(StatusId);
                ObjAssetManualEvent.LocationId = LordeFen.Core.Common.Common.CheckNullInt(LocationId);
                ObjAssetManualEvent.ModelNo = LordeFen.Core.Common.Common.CheckNullString(ModelNo).Trim();
                // Group1 is always sent as 0 from this page.
                ObjAssetManualEvent.Group1 = 0;
                // The store location comes from the session, so results are limited to the user's
                // store location whatever filters are posted.
                ObjAssetManualEvent.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                AssetListingDB AssetListingDBObj = new AssetListingDB(strConnectionString);
                List<AssetListing> results;
                results = await AssetListingDBObj.GetAssetListData(SecuritySession.UserProfile.OrgId, ObjAssetManualEvent);

                // A null result leaves the list as it was, which is null on a new page instance.
                if (results != null)
                {
                    _listAssetManualEventObj = results;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

        }

        #endregion
    }
}
