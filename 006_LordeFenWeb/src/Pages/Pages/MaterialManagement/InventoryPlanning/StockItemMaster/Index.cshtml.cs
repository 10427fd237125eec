/*
 * Lists stock items for the user's store location through a search form. OnGet sets the
 * batch-tracking filter from user configuration, loads the main group and category lists and runs
 * the search with default criteria. OnPost reruns the search with the posted criteria and reloads
 * the lists, including sub groups for the chosen main group. GetItamsList builds a StockItem
 * filter from the bound fields and the session profile, queries StockItemDB and, when batch
 * tracking is on, keeps only items whose tracking flag matches the checkbox. Create, edit and
 * delete permissions are read once in the constructor.
 */
#region Namespaces
#pragma warning disable S3261
#pragma warning restore
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
#endregion

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemMaster
{
    public class IndexModel : MasterPageModel
    {
        #region Constructor
        private IOptions<ConnectionStrings> strConnectionString = null!;

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            #region --Try--
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // These steps share one try. A failure in any of them is logged and the steps
                // after it are skipped, so permissions can stay false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext!.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(BaseFrameworkBE.MaterialManagementScreenId.InventoryPlanning.StockItemMaster,
                    strConnectionString);
                GetPermission();
            }
            #endregion --Try--


            #region --Catch--
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            #endregion --Catch--
        }
        #endregion Constructor

        #region Parameter
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string? ScreenName { get; set; }
        [BindProperty] public int? hdnNavId { get; private set; }

        [BindProperty]
        public string? Code { get; set; }

        [BindProperty]
        public string? Name { get; set; }

        [BindProperty]
        public int MainGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlMainGroupList { get; set; }

        [BindProperty]
        public int SubGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlSubGroupList { get; set; }

        [BindProperty]
        public int CategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlCategoryList { get; set; }

        [BindProperty]
        public bool IsCritical { get; set; }

        [BindProperty]
        public bool IsFirstAid { get; set; }

        [BindProperty]
        public bool IsIssueInSingleUnit { get; set; }

        [BindProperty]
        public bool IsBatchwiseTrackingSearch { get; set; }

        [BindProperty]
        public int Id { get; set; }

        /// <summary>
        /// The search result shown by the page. It stays null if the search throws.
        /// </summary>
        [BindProperty]
        public List<StockItem>? _StockItemList { get; set; }

        private LordeFen.Core.Common.clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Expression-bodied, so each access creates a new StockItemMasterCommon.
        /// </summary>
        public StockItemMasterCommon _Common => new StockItemMasterCommon(strConnectionString);

        /// <summary>
        /// Read from user configuration on each access. When true, it turns on filtering by the
        /// batch-tracking checkbox.
        /// </summary>
        public bool IsBatchwiseTracking => Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("InventoryManagement.IsBatchwiseTracking"));
        #endregion Parameter

        #region --Get Data--
        /// <summary>
        /// The three permissions are read in order. If one lookup throws, the permissions after it
        /// stay false.
        /// </summary>
        private void GetPermission()
        {
            #region --Try--
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.InventoryManagement.StockItemMaster, BaseFrameworkBE.PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.InventoryManagement.StockItemMaster, BaseFrameworkBE.PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.InventoryManagement.StockItemMaster, BaseFrameworkBE.PermissionType.Delete);
            }
            #endregion --Try--

            #region --Catch--
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            #endregion --Catch--
        }
        /// <summary>
        /// Sub groups are not loaded on GET because no main group is chosen yet. The checkbox
        /// starts equal to the setting, so with batch tracking on the first list shows only
        /// batch-tracked items.
        /// </summary>
        public async Task OnGet()
        {
            #region --Try--
            try
            {
                if (IsBatchwiseTracking)
                {
                    IsBatchwiseTrackingSearch = true;
                }
                else
                {
                    IsBatchwiseTrackingSearch = false;
                }
                ddlMainGroupList = await _Common.BindMainGroupDropDownList();
                ddlCategoryList = await _Common.BindCategoryDropDownList();
                await GetItamsList();
            }
            #endregion --Try--

            #region --Catch--
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            #endregion --Catch--
        }
        #endregion --Get Data--

        #region --Post Data--
        /// <summary>
        /// GetItamsList catches its own errors, so this catch only covers exceptions raised outside
        /// it. The lists are rebuilt afterwards in every case.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            #region --Try--
            try
            {
                await GetItamsList();
            }
            #endregion --Try--

            #region --Catch--
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            #endregion --Catch--
            ddlMainGroupList = await _Common.BindMainGroupDropDownList();
            // Reloads sub groups for the posted main group so the chosen sub group can be shown
            // again.
            ddlSubGroupList = await _Common.BindSubGroupDropDownList(MainGroupId);
            ddlCategoryList = await _Common.BindCategoryDropDownList();
            return Page();
        }
        #endregion --Post Data--

        #region -- Functions --


        /// <summary>
        /// An id of 0 and unchecked flags are passed to the data layer as they are. How they filter
        /// is decided there.
        /// </summary>
        private async Task GetItamsList()
        {
            #region --Try--
            try
            {
                var objstockitem = new StockItemDB(strConnectionString);
                var stockitemlist = new List<StockItem>();
                var obj = new StockItem();
                {
                    #region --Search--
                    // Applies the same whitespace collapsing as on the create page, so a search
                    // typed with doubled or non-breaking spaces matches the stored form. Unlike
                    // the create page, the name is not trimmed here.
                    obj.Code = LordeFen.Core.Common.Common.CheckNullString(Code).Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>")
                                .Replace("><", "").Replace("<>", " ");
                    obj.Title = LordeFen.Core.Common.Common.CheckNullString(Name).Replace("&#160;", " ").Replace("\u00A0", " ")
                                .Replace(" ", "<>").Replace("><", "")
                                .Replace("<>", " ");
                    // Both the location and the store location come from the session, so each user
                    // searches within their own location.
                    obj.LocationId = SecuritySession.UserProfile.LocationId;
                    obj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    obj.ItemMainGroupId = MainGroupId;
                    obj.ItemSubGroupId = SubGroupId;
                    obj.StockItemCategoryId = CategoryId;
                    obj.IsCritical = IsCritical;
                    obj.IsFirstAdd = IsFirstAid;
                    obj.IsIssueInSingleUnit = IsIssueInSingleUnit;
                    #endregion --Search--

                    // The organisation id also comes from the session profile.
                    stockitemlist = await objstockitem.GetStockItemMasterList(SecuritySession.UserProfile.OrgId, obj, true);
                    if (IsBatchwiseTracking)
                    {
                        // Exact match on the flag. An unticked checkbox returns only items without
                        // batch-wise tracking, not all items.
                        _StockItemList = stockitemlist.Where(S => S.IsBatchWiseTracking == IsBatchwiseTrackingSearch).ToList();
                    }
                    else
                    {
                        _StockItemList = stockitemlist;
                    }
                }
            }
            #endregion --Try--

            #region --Catch--
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            #endregion --Catch--
        }

        /// <summary>
        /// A named GET handler (handler=SubGroupList) that returns the sub groups of a main group
        /// as JSON. It returns null if the lookup throws.
        /// </summary>
        public async Task<JsonResult?> OnGetSubGroupList(int MainGroupId)
        {
            try
            {
                ddlSubGroupList = await _Common.BindSubGroupDropDownList(MainGroupId);
                return new JsonResult(ddlSubGroupList);
            }
            catch
            {
                return null;
            }
        }

        #endregion -- Functions --
    }
}
