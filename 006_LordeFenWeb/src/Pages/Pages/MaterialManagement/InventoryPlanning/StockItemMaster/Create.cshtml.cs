/*
 * Handles the form that creates one stock item. The constructor resolves the connection, the nav
 * id, the screen title and the create permission. OnGet presets the checkboxes, pre-fills the item
 * code and loads the drop-down lists. OnPost validates the bound fields, tidies the code and name,
 * maps every field into a single StockItem and passes it to CreateOrUpdateItem, whose result
 * decides between a redirect and a redisplay. Sub groups depend on the chosen main group, so they
 * are loaded apart from the other lists. Each path in OnPost that returns the page reloads the
 * lists first.
 */
#region Namespaces
#pragma warning disable S3261
#pragma warning restore
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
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
#endregion

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemMaster
{
    public class CreateModel : MasterPageModel
    {
        #region Constructor
        /// <summary>
        /// Set from configuration in the constructor, and used by every StockItemMasterCommon the
        /// page creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString = null!;

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            #region --Try--
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // The four steps share one try, so an exception in any step is logged and the
                // steps after it are skipped. ScreenName or AllowCreate can then keep their
                // defaults while the page still builds.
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
        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Carried from the query string and passed back on the redirect after a successful save,
        /// so the page keeps its navigation context.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }

        [Required]
        [BindProperty]
        public string? Code { get; set; }

        [Required]
        [BindProperty]
        public string? Name { get; set; }
        
        [Required]
        [BindProperty]
        public int MainGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlMainGroupList { get; set; }

        [Required]
        [BindProperty]
        public int SubGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlSubGroupList { get; set; }

        [BindProperty]
        public int CategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlCategoryList { get; set; }

        [Required]
        [BindProperty]
        public int IssueUOMId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlIssueUOMList { get; set; }

        [BindProperty]
        public int BinNameId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlBinNameList { get; set; }

        [BindProperty]
        public String? VendorId { get; set; }

        [BindProperty]
        public String? Vendor { get; set; }

        [BindProperty]
        public String? StandardPrice { get; set; }

        [BindProperty]
        public String? DrawSize { get; set; }

        [BindProperty]
        public String? DrugDosageQty { get; set; }

        [BindProperty]
        public int DrugDosageFrequencyId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDrugDosageFrequencyList { get; set; }

        [BindProperty]
        public int DrugDosageScheduleId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDrugDosageScheduleList { get; set; }

        [BindProperty]
        public String? Reminder { get; set; }

        [BindProperty]
        public bool IsDrug { get; set; }

        [BindProperty]
        public bool IsBatchwiseTrackingCreate { get; set; }

        [BindProperty]
        public bool IsBlockedForOPDIssue { get; set; }

        [BindProperty]
        public bool IsGroupItem { get; set; }

        [BindProperty]
        public bool IsCritical { get; set; }

        [BindProperty]
        public bool IsFirstAid { get; set; }

        [BindProperty]
        public bool IsIssueInSingleUnit { get; set; }

        [BindProperty]
        public String? StandardDose { get; set; }

        [BindProperty]
        public bool IsAllowDirectIssue { get; set; }

        [BindProperty]
        public bool IsNotInStoreCreate { get; set; }

        [BindProperty]
        public String? PatentDrugName { get; set; }

        [BindProperty]
        public String? Remark { get; set; }

        [BindProperty]
        public int[]? TagId { get; set; }

        [BindProperty]
        public List<SelectListItem>? TagList { get; set; }

        [BindProperty]
        public String? LastPurchasePrice { get; set; }

        [BindProperty]
        public String? WeightedAverageCost { get; set; }

        [BindProperty]
        public String? MaximumInventory { get; set; }

        [BindProperty]
        public String? ReorderPoint { get; set; }

        [BindProperty]
        public String? SafetyStock { get; set; }

        [BindProperty]
        public String? ReorderQuantity { get; set; }

        [BindProperty]
        public String? DispenseQuantityAlertLimit { get; set; }

        [BindProperty]
        public int Id { get; set; }

        /// <summary>
        /// Expression-bodied, so each access builds a new StockItemMasterCommon on the current
        /// connection settings. No instance is shared between calls.
        /// </summary>
        public StockItemMasterCommon _Common => new StockItemMasterCommon(strConnectionString);

        /// <summary>
        /// Read from user configuration on every access. It decides whether the create form starts
        /// with batch-wise tracking ticked.
        /// </summary>
        public bool IsBatchwiseTracking => Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("InventoryManagement.IsBatchwiseTracking"));

        /// <summary>
        /// When this setting is false, OnPost clears IsNotInStoreCreate whatever was posted.
        /// </summary>
        public bool IsNotInStore => Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("InventoryManagement.IsNotInStoreRequired"));
        #endregion Parameter

        #region --Get Data--
        /// <summary>
        /// Leaves AllowCreate false if the permission lookup throws, because the exception is only
        /// logged.
        /// </summary>
        private void GetPermission()
        {
            #region --Try--
            try { AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.InventoryManagement.StockItemMaster, BaseFrameworkBE.PermissionType.Create); }
            #endregion --Try--

            #region --Catch--
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            #endregion --Catch--
        }
        /// <summary>
        /// Prepares an empty form. If GetMaxCode or a list load throws, the error is logged and the
        /// message is put in TempData, and the page still renders with whatever was filled before
        /// the failure.
        /// </summary>
        public async Task OnGet()
        {
            #region --Try--
            try
            {
                // New items start with the dangerous-drug flag ticked.
                IsDrug = true;
                if (IsBatchwiseTracking)
                {
                    IsBatchwiseTrackingCreate = true;
                }
                else
                {
                    IsBatchwiseTrackingCreate = false;
                }
                // Pre-fills the code field with the value the data layer returns, and the user may
                // overwrite it.
                Code = await _Common.GetMaxCode();
                await BindDropDownList();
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
        /// Checks run in a fixed order: the not-in-store override, then model validation, then the
        /// group-item rule, and only then the save. Each early exit reloads the lists so the
        /// redisplayed page has its options.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            // This runs before the group-item check below. So when the setting is off, a posted
            // group item always fails that check.
            if (!IsNotInStore)
            {
                IsNotInStoreCreate = false;
            }
            // The Required attributes on Code, Name and the ids are enforced here.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                await BindDropDownList();
                return Page();
            }

            // A group item is accepted only if it is also marked not in store.
            if (IsGroupItem && !IsNotInStoreCreate)
            {
                TempData["ErrorMessage"] = "Please Select Not In Store";
                await BindDropDownList();
                // Called only to fill ddlSubGroupList for the selected main group. Its JsonResult
                // is not used here.
                await OnGetSubGroupList(MainGroupId);
                return Page();
            }
            #region --Try--
            try
            {
                var _StockItemList = new List<StockItem>();
                var _StockItem = new StockItem();
                if (ModelState.IsValid)
                {

                    #region --Create--
                    _StockItem.Id = 0;
                    // Turns entity and non-breaking spaces into plain spaces and collapses runs of
                    // spaces. Each space becomes "<>", adjacent "><" pairs are removed and "<>"
                    // turns back into a space. For example "AB  12" becomes "AB<><>12", then
                    // "AB<>12", then "AB 12". Leading and trailing single spaces are kept.
                    _StockItem.Code = LordeFen.Core.Common.Common.CheckNullString(Code).Replace("&#160;", " ").Replace("\u00A0", " ")
                        .Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                    // Collapses spaces the same way as the code, then deletes any remaining run of
                    // two or more whitespace characters (such as a tab next to a space) and trims
                    // the ends. For example "  Gauze   Roll " becomes "Gauze Roll".
                    _StockItem.Title = Regex.Replace(LordeFen.Core.Common.Common.CheckNullString(Name).Replace("&#160;", " ")
                                .Replace("\u00A0", " ")
                                .Replace(" ", "<>").Replace("><", "").Replace("<>", " "),
                            "\\s{2,}", "")
                        .Trim();

                    // On a new item, creator and updater are both the logged-in user.
                    _StockItem.CreatedUserId = SecuritySession.UserProfile.UserId;
                    _StockItem.UpdatedUserId = SecuritySession.UserProfile.UserId;

                    _StockItem.ItemMainGroupId = MainGroupId;
                    _StockItem.ItemSubGroupId = SubGroupId;
                    _StockItem.StockItemCategoryId = CategoryId;
                    _StockItem.IssueStockUomId = IssueUOMId;
                    _StockItem.BIN = BinNameId;
                    _StockItem.VendorId = LordeFen.Core.Common.Common.CheckNullInt(VendorId);
                    // Convert.ToDecimal gives 0 for a null string. Text that is not a number
                    // throws FormatException, which the catch below turns into "Error On
                    // Creation". The same applies to the other price and quantity fields.
                    _StockItem.StandardPrice = Convert.ToDecimal(StandardPrice);
                    _StockItem.DrawSize = Convert.ToDecimal(DrawSize);
                    _StockItem.DurgDosageQty = Convert.ToDecimal(DrugDosageQty);
                    _StockItem.DosageFrequencyId = DrugDosageFrequencyId;
                    _StockItem.DrugDosageScheduleId = DrugDosageScheduleId;
                    _StockItem.Reminder = Reminder;
                    _StockItem.IsDangerousDrug = IsDrug;
                    _StockItem.IsBatchWiseTracking = IsBatchwiseTrackingCreate;
                    _StockItem.IsBlockedForIssue = IsBlockedForOPDIssue;
                    _StockItem.IsGroupItem = IsGroupItem;
                    _StockItem.IsCritical = IsCritical;
                    _StockItem.IsFirstAdd = IsFirstAid;
                    _StockItem.IsIssueInSingleUnit = IsIssueInSingleUnit;
                    _StockItem.StandardDose = StandardDose;
                    _StockItem.IsAllowDirectIssue = IsAllowDirectIssue;
                    _StockItem.IsNotInStore = IsNotInStoreCreate;
                    // The selected tag ids are packed into one string by the checkbox-list helper.
                    _StockItem.TagIdList = ControllHelper.GetStringFromCheckBoxList(TagId);
                    _StockItem.PatentDrugName = PatentDrugName;
                    _StockItem.DrugRemark = Remark;
                    _StockItem.LastPurchasePrice = Convert.ToDecimal(LastPurchasePrice);
                    _StockItem.WeightedAverage = Convert.ToDecimal(WeightedAverageCost);
                    _StockItem.MaximumInventory = Convert.ToDecimal(MaximumInventory);
                    _StockItem.ReOrderPoint = Convert.ToDecimal(ReorderPoint);
                    _StockItem.SafetyStock = Convert.ToDecimal(SafetyStock);
                    _StockItem.ReOrderQuantity = Convert.ToDecimal(ReorderQuantity);
                    _StockItem.DispenseQuantityAlertLimit = Convert.ToDecimal(DispenseQuantityAlertLimit);
                    // The item is tied to the user's store location from the session, not to a
                    // form field.
                    _StockItem.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    #endregion --Create--

                    _StockItemList.Add(_StockItem);
                    IDictionary<string, string>? result = null;
                    // The single item is sent as a list. The returned dictionary carries a status
                    // under "Id" and a message under "Tempvalue".
                    result = await _Common.CreateOrUpdateItem(_StockItemList);

                    if (result != null)
                    {
                        // Status "1" means saved. Redirecting to a fresh Create page clears the
                        // posted values, and TempData carries the message across the redirect.
                        if (result["Id"].ToString() == "1")
                        {
                            TempData["Message"] = result["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                        }
                        // Status "2" is an error reported by the data layer. Any other status
                        // falls through and redisplays the page without a message.
                        if (result["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = result["Tempvalue"].ToString();
                        }
                    }
                }
            }
            #endregion --Try--

            #region --Catch--
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            #endregion --Catch--

            // Reached after a reported error, an exception or an unknown status. The posted values
            // are kept, and sub groups are reloaded for the posted main group.
            await BindDropDownList();
            ddlSubGroupList = await _Common.BindSubGroupDropDownList(MainGroupId);
            return Page();
        }
        #endregion --Post Data--

        #region -- Functions --
        /// <summary>
        /// Loads every list except sub groups. If one load throws, the lists after it stay unloaded
        /// and the error is only logged.
        /// </summary>
        public async Task BindDropDownList()
        {
            #region --Try--
            try
            {
                ddlMainGroupList = await _Common.BindMainGroupDropDownList();
                ddlCategoryList = await _Common.BindCategoryDropDownList();
                ddlIssueUOMList = await _Common.BindIssueUOMDropDownList();
                ddlBinNameList = await _Common.BindBinNameDropDownList();
                ddlDrugDosageFrequencyList = await _Common.BindDrugDosageFrequencyDropDownList();
                ddlDrugDosageScheduleList = await _Common.BindDrugDosageScheduleDropDownList();
                TagList = await _Common.BindTagList();
            }
            #endregion --Try--

            #region --Catch--
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            #endregion --Catch--
        }
        /// <summary>
        /// A named GET handler (handler=SubGroupList) that returns the sub groups of a main group
        /// as JSON. It also sets ddlSubGroupList, which OnPost relies on. It returns null if the
        /// lookup throws.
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
