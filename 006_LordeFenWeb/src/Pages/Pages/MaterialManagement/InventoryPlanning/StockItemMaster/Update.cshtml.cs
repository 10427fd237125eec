/*
 * Backs the edit screen for one stock item master record. A GET decodes the item id, fills the
 * lookup lists and copies the stored item and its tag selections into bound properties. A POST
 * validates the form, rebuilds a StockItem from it and passes it to the shared create-or-update
 * routine. The delete handler runs a generic delete and then an item-specific delete, clears
 * cached item entries and writes an audit entry. The constructor sets hdnNavId and the permission
 * flags, and the handlers use them to allow or refuse a request and to choose the redirect target.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;

using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Core.Business.MaterialManagementBE;
using System.Data;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework;
using LordeFen.SessionHelper;
using LazyCache;
using System.Text.RegularExpressions;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemMaster
{
    /// <summary>
    /// Holds every editable field as a bound property. Numeric amounts are kept as strings and
    /// converted to decimal only in OnPost.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        #region Instance Properties

        /// <summary>
        /// Set by GetPermission from the user's rights on the stock item master task. The flags
        /// stay false if the constructor fails, and OnPost and OnPostDelete then refuse the
        /// request.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        public string ScreenName { get; set; }

        /// <summary>
        /// Read from the query string in the constructor and passed back on every redirect to
        /// Index, Create or Update.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }

        [BindProperty]
        [Required]
        public string Code { get; set; }

        [BindProperty]
        [Required]
        public string Name { get; set; }

        [BindProperty]
        [Required]
        public int MainGroupId { get; set; }

        /// <summary>
        /// Option lists are filled by BindDropDownList. ddlSubGroupList depends on MainGroupId, so
        /// GetItamsList and OnGetSubGroupList also reload it.
        /// </summary>
        [BindProperty] public List<SelectListItem> ddlMainGroupList { get; set; }

        [BindProperty]
        [Required]
        public int SubGroupId { get; set; }

        [BindProperty] public List<SelectListItem> ddlSubGroupList { get; set; }

        [BindProperty] public int CategoryId { get; set; }

        [BindProperty] public List<SelectListItem> ddlCategoryList { get; set; }

        [BindProperty]
        [Required]
        public int IssueUOMId { get; set; }

        [BindProperty] public List<SelectListItem> ddlIssueUOMList { get; set; }

        [BindProperty] public int BinNameId { get; set; }

        [BindProperty] public List<SelectListItem> ddlBinNameList { get; set; }

        [BindProperty] public string VendorId { get; set; }

        [BindProperty] public string Vendor { get; set; }
        
        /// <summary>
        /// Held as text. OnPost parses it with Convert.ToDecimal: a null value gives 0, and text
        /// that is not a number throws, which ends in the generic update error.
        /// </summary>
        [BindProperty] 
        public string? StandardPrice { get; set; }

        [BindProperty] 
        public string? DrawSize { get; set; }

        [BindProperty] 
        public string? DrugDosageQty { get; set; }

        [BindProperty] public int DrugDosageFrequencyId { get; set; }

        [BindProperty] public List<SelectListItem> ddlDrugDosageFrequencyList { get; set; }

        [BindProperty] public int DrugDosageScheduleId { get; set; }

        [BindProperty] public List<SelectListItem> ddlDrugDosageScheduleList { get; set; }

        [BindProperty] public string Reminder { get; set; }

        [BindProperty] public bool IsDrug { get; set; }

        [BindProperty] public bool IsBatchwiseTrackingCreate { get; set; }

        [BindProperty] public bool IsBlockedForOPDIssue { get; set; }

        [BindProperty] public bool IsGroupItem { get; set; }

        [BindProperty] public bool IsCritical { get; set; }

        [BindProperty] public bool IsFirstAid { get; set; }

        [BindProperty] public bool IsIssueInSingleUnit { get; set; }

        [BindProperty] 
        public string? StandardDose { get; set; }

        [BindProperty] public bool IsAllowDirectIssue { get; set; }

        [BindProperty] public bool IsNotInStoreCreate { get; set; }

        [BindProperty] public bool IsObsolete { get; set; }

        [BindProperty] public string PatentDrugName { get; set; }

        [BindProperty] public string Remark { get; set; }

        /// <summary>
        /// Checked tag ids. They are filled on load from the tag detail rows and turned back into
        /// one string for TagIdList on save.
        /// </summary>
        [BindProperty] public int[] TagId { get; set; }

        [BindProperty] public List<SelectListItem> TagList { get; set; }

        [BindProperty] 
        public string? LastPurchasePrice { get; set; }

        [BindProperty] 
        public string? WeightedAverageCost { get; set; }

        [BindProperty] 
        public string? MaximumInventory { get; set; }

        [BindProperty] 
        public string? ReorderPoint { get; set; }

        [BindProperty] 
        public string? SafetyStock { get; set; }

        [BindProperty] 
        public string? ReorderQuantity { get; set; }

        [BindProperty] 
        public string? DispenseQuantityAlertLimit { get; set; }

        /// <summary>
        /// Key of the item being edited. It is set from the loaded record and posted back, so
        /// OnPost updates that item and OnPostDelete returns to it.
        /// </summary>
        [BindProperty] public int Id { get; set; }

        /// <summary>
        /// Both helpers build a new instance with the current connection string on every access.
        /// Each call in BindDropDownList therefore works through its own StockItemMasterCommon.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        public StockItemMasterCommon _Common { get { return new StockItemMasterCommon(strConnectionString); } }

        /// <summary>
        /// Read from user configuration and converted to bool on every access; nothing is cached.
        /// </summary>
        public bool IsBatchwiseTracking
        {
            get
            {
                return Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("InventoryManagement.IsBatchwiseTracking"));
            }
        }

        public bool IsNotInStore
        {
            get
            {
                return Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("InventoryManagement.IsNotInStoreRequired"));
            }
        }

        #endregion


        /// <summary>
        /// Set from the loaded record in GetItamsList for the page to use. It is a plain field
        /// without binding, so it is not filled on post.
        /// </summary>
        public bool lSreffered;
        /// <summary>
        /// Replaced in the constructor by the value built from configuration. Every data helper
        /// this page creates uses it.
        /// </summary>
        private IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Used only by OnPostDelete, which removes the item code and title entries after a
        /// successful delete.
        /// </summary>
        private IAppCache cashe = new CachingService();
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // All setup shares one try. If the screen title, query parsing or permission checks
            // fail, the error is logged and the permission flags keep their false defaults.
            try
            {
                // Must run first, because SetScreenTitle and GetPermission's later data use depend
                // on this connection string.
                strConnectionString = getconnectionstring(configuration);
                this.ScreenName = base.SetScreenTitle(Convert.ToInt32(BaseFrameworkBE.MaterialManagementScreenId.InventoryPlanning.StockItemMaster), strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            // Assigned outside the try, so it is stored even when the setup above failed.
            this.configuration = configuration;
        }

        /// <summary>
        /// Checks create, update and delete rights for the same task. A failure is logged and
        /// leaves any flag not yet set at false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.InventoryManagement.StockItemMaster, BaseFrameworkBE.PermissionType.Create);
                this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.InventoryManagement.StockItemMaster, BaseFrameworkBE.PermissionType.Update);
                this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.InventoryManagement.StockItemMaster, BaseFrameworkBE.PermissionType.Delete);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        /// <summary>
        /// Loads the edit form. The encoded StockID from the link is decoded and parsed, the lists
        /// are filled, then the record is loaded. A decode or parse failure redirects to Index with
        /// an error.
        /// </summary>
        public async Task<IActionResult> OnGet(string StockID)
        {
            try
            {
                StockID = LordeFen.Core.Common.Common.Decode(StockID);
                // Lists are bound before the record is loaded. The sub group list is first built
                // for MainGroupId 0 and then rebuilt inside GetItamsList for the item's own main
                // group.
                await BindDropDownList();
                // GetItamsList logs its own errors and sets the error message; OnGet still returns
                // the page afterwards.
                await GetItamsList(Convert.ToInt32(StockID));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }


        /// <summary>
        /// Fetches the item by id within the user's organisation, location and store location, then
        /// copies the first returned row into the properties. An empty result only sets an error
        /// message.
        /// </summary>
        private async Task<IActionResult> GetItamsList(int Id)
        {
            try
            {
                DataSet resultDS = new DataSet();
                LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA.StockItemDB ObjStockItemDB = new StockItemDB(strConnectionString);
                List<StockItem> TempStockItemList = new List<StockItem>();
                StockItem ObjStockItem = new StockItem();
                ObjStockItem.Id = Id;
                ObjStockItem.LocationId = SecuritySession.UserProfile.LocationId;
                ObjStockItem.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // On a GET, IsIssueInSingleUnit has not been bound yet, so the filter sends false.
                ObjStockItem.IsIssueInSingleUnit = IsIssueInSingleUnit;
                TempStockItemList = await ObjStockItemDB.GetStockItemMasterList(SecuritySession.UserProfile.OrgId, ObjStockItem, true);

                if (TempStockItemList != null && TempStockItemList.Count > 0)
                {
                    this.Id = TempStockItemList[0].Id;
                    Code = TempStockItemList[0].Code;
                    // Stored titles can hold &nbsp; entities; they become plain spaces for the
                    // edit box.
                    Name = TempStockItemList[0].Title.Replace("&nbsp;", " ").ToString();
                    MainGroupId = TempStockItemList[0].MainId;
                    // The sub group options must match the loaded main group. Without this, the
                    // dropdown would still hold the options built for MainGroupId 0.
                    ddlSubGroupList = await _Common.BindSubGroupDropDownList(MainGroupId);
                    SubGroupId = TempStockItemList[0].ItemSubGroupId;
                    CategoryId = TempStockItemList[0].StockItemCategoryId;
                    IssueUOMId = TempStockItemList[0].IssueStockUomId;
                    BinNameId = TempStockItemList[0].BIN;
                    VendorId = LordeFen.Core.Common.Common.CheckNullString(TempStockItemList[0].VendorId);
                    Vendor = TempStockItemList[0].VendorTitle;
                    StandardPrice = LordeFen.Core.Common.Common.CheckNullString(TempStockItemList[0].StandardPrice);
                    DrawSize = LordeFen.Core.Common.Common.CheckNullString(TempStockItemList[0].DrawSize);
                    DrugDosageQty = LordeFen.Core.Common.Common.CheckNullString(TempStockItemList[0].DurgDosageQty);
                    DrugDosageFrequencyId = TempStockItemList[0].DosageFrequencyId;
                    DrugDosageScheduleId = TempStockItemList[0].DrugDosageScheduleId;
                    Reminder = TempStockItemList[0].Reminder;

                    IsDrug = TempStockItemList[0].IsDrugdetail;

                    lSreffered = TempStockItemList[0].lSreffered;

                    IsBatchwiseTrackingCreate = TempStockItemList[0].IsBatchWiseTracking;
                    IsBlockedForOPDIssue = TempStockItemList[0].IsBlockedForIssue;
                    IsGroupItem = TempStockItemList[0].IsGroupItem;
                    IsCritical = TempStockItemList[0].IsCritical;
                    IsFirstAid = TempStockItemList[0].IsFirstAdd;
                    IsIssueInSingleUnit = TempStockItemList[0].IsIssueInSingleUnit;
                    StandardDose = TempStockItemList[0].StandardDose;
                    IsAllowDirectIssue = TempStockItemList[0].IsAllowDirectIssue;
                    IsNotInStoreCreate = TempStockItemList[0].IsNotInStore;
                    IsObsolete = TempStockItemList[0].IsObsolete;
                    PatentDrugName = TempStockItemList[0].PatentDrugName;
                    Remark = TempStockItemList[0].DrugRemark;


                    LastPurchasePrice = LordeFen.Core.Common.Common.CheckNullString(TempStockItemList[0].LastPurchasePrice);
                    WeightedAverageCost = LordeFen.Core.Common.Common.CheckNullString(TempStockItemList[0].WeightedAverage);
                    MaximumInventory = LordeFen.Core.Common.Common.CheckNullString(TempStockItemList[0].MaximumInventory);
                    ReorderPoint = LordeFen.Core.Common.Common.CheckNullString(TempStockItemList[0].ReOrderPoint);
                    SafetyStock = LordeFen.Core.Common.Common.CheckNullString(TempStockItemList[0].SafetyStock);
                    ReorderQuantity = LordeFen.Core.Common.Common.CheckNullString(TempStockItemList[0].ReOrderQuantity);
                    DispenseQuantityAlertLimit = LordeFen.Core.Common.Common.CheckNullString(TempStockItemList[0].DispenseQuantityAlertLimit);
                    // Tags are kept in a separate detail table and are read by item id after the
                    // main record.
                    resultDS = GetStockItemTag(Id);

                    string Temp = "";

                    // The loop joins tag ids into a comma list. For tag rows 3 and 7 it builds
                    // "3,7,", and TrimEnd gives "3,7". With no rows, Temp stays empty.
                    if (resultDS != null && resultDS.Tables.Count > 0 && resultDS.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < resultDS.Tables[0].Rows.Count; i++)
                        {
                            Temp += resultDS.Tables[0].Rows[i]["StockItemTagId"].ToString() + ",";
                        }
                    }

                    Temp = Temp.TrimEnd(',');
                    // Converts the comma list into the int array that marks the checked tags.
                    TagId = ControllHelper.GetCheckBoxListFromString(Temp);
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on loading data";
                }

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }


        /// <summary>
        /// Returns one item's tag rows from a parameterised query and waits on the async call with
        /// Result. Any exception gives null, which GetItamsList checks before reading rows.
        /// </summary>
        public DataSet GetStockItemTag(int IdTemp)
        {
            try
            {
                DataSet? resultds = new DataSet();
                string query = "SELECT StockItemTagId FROM sIp.tstockItemTagDetail WHERE StockItemId = @rStockItemId ";
                resultds = clConnObj.getDataSetAsync(query, CommandType.Text, clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, IdTemp)).Result;
                return resultds;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Runs three checks in order: edit permission, which redirects to Index, then model
        /// validation, then the group item rule. A failed validation or group item check re-renders
        /// the page with rebuilt lists.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to edit";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                await BindDropDownList();
                return Page();
            }
            // A group item must also be marked Not In Store. IsGroupItem true with
            // IsNotInStoreCreate false is rejected before anything is saved.
            if (IsGroupItem && !IsNotInStoreCreate)
            {
                TempData["ErrorMessage"] = "Please Select Not In Store";
                await BindDropDownList();
                return Page();
            }

            try
            {
                List<StockItem> TempStockItem = new List<StockItem>();
                StockItem ObjstockItem = new StockItem();
                if (ModelState.IsValid)
                {
                    ObjstockItem.Id = Id;
                    // Non-breaking spaces become spaces. Each space then becomes <>, every ><
                    // between neighbours is dropped and <> turns back into a space, so runs of
                    // spaces collapse to one. "A  B" becomes "A<><>B", then "A<>B", then "A B".
                    ObjstockItem.Code = LordeFen.Core.Common.Common.CheckNullString(Code).Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " "); ;
                    // Applies the same space collapsing, then removes any remaining run of two or
                    // more whitespace characters and trims the ends. " Pump  Set " becomes
                    // "<>Pump<><>Set<>", then " Pump Set ", then "Pump Set".
                    ObjstockItem.Title = Regex.Replace(LordeFen.Core.Common.Common.CheckNullString(Name).Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " "), @"\s{2,}", "").Trim();
                    // The current session user fills both the created and the updated user fields.
                    ObjstockItem.CreatedUserId = SecuritySession.UserProfile.UserId;
                    ObjstockItem.UpdatedUserId = SecuritySession.UserProfile.UserId;
                    ObjstockItem.ItemMainGroupId = MainGroupId;
                    ObjstockItem.ItemSubGroupId = SubGroupId;
                    ObjstockItem.StockItemCategoryId = CategoryId;
                    ObjstockItem.IssueStockUomId = IssueUOMId;
                    ObjstockItem.BIN = BinNameId;
                    // VendorId arrives as text from the form and is converted by CheckNullInt.
                    ObjstockItem.VendorId = LordeFen.Core.Common.Common.CheckNullInt(VendorId);
                    // A value such as "12.50" becomes 12.50m, parsed under the current culture.
                    // Null gives 0, and non-numeric text throws into the catch below.
                    ObjstockItem.StandardPrice = Convert.ToDecimal(StandardPrice);
                    ObjstockItem.DrawSize = Convert.ToDecimal(DrawSize);
                    ObjstockItem.DurgDosageQty = Convert.ToDecimal(DrugDosageQty);
                    ObjstockItem.DosageFrequencyId = DrugDosageFrequencyId;
                    ObjstockItem.DrugDosageScheduleId = DrugDosageScheduleId;
                    ObjstockItem.Reminder = Reminder;

                    ObjstockItem.IsDangerousDrug = IsDrug;

                    ObjstockItem.IsBatchWiseTracking = IsBatchwiseTrackingCreate;
                    ObjstockItem.IsBlockedForIssue = IsBlockedForOPDIssue;
                    ObjstockItem.IsGroupItem = IsGroupItem;
                    ObjstockItem.IsCritical = IsCritical;
                    ObjstockItem.IsFirstAdd = IsFirstAid;
                    ObjstockItem.IsIssueInSingleUnit = IsIssueInSingleUnit;
                    ObjstockItem.StandardDose = StandardDose;
                    ObjstockItem.IsAllowDirectIssue = IsAllowDirectIssue;
                    ObjstockItem.IsNotInStore = IsNotInStoreCreate;
                    // Turns the checked tag ids back into one string for the save routine.
                    ObjstockItem.TagIdList = ControllHelper.GetStringFromCheckBoxList(TagId);
                    ObjstockItem.PatentDrugName = PatentDrugName;
                    ObjstockItem.DrugRemark = Remark;
                    ObjstockItem.LastPurchasePrice = Convert.ToDecimal(LastPurchasePrice);
                    ObjstockItem.WeightedAverage = Convert.ToDecimal(WeightedAverageCost);
                    ObjstockItem.MaximumInventory = Convert.ToDecimal(MaximumInventory);
                    ObjstockItem.ReOrderPoint = Convert.ToDecimal(ReorderPoint);
                    ObjstockItem.SafetyStock = Convert.ToDecimal(SafetyStock);
                    ObjstockItem.ReOrderQuantity = Convert.ToDecimal(ReorderQuantity);
                    ObjstockItem.DispenseQuantityAlertLimit = Convert.ToDecimal(DispenseQuantityAlertLimit);
                    ObjstockItem.IsObsolete = IsObsolete;

                    // The store location comes from the session, not from the form.
                    ObjstockItem.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    TempStockItem.Add(ObjstockItem);

                    IDictionary<string, string> ReturnCode = null;
                    // Sends the single item in a list. The returned dictionary carries a status
                    // under Id and a message under Tempvalue.
                    ReturnCode = await _Common.CreateOrUpdateItem(TempStockItem);

                    if (ReturnCode != null)
                    {
                        // Status 1 redirects to Create with the returned message, and status 2
                        // shows the message as an error. Any other status, or a null result,
                        // re-renders the page with no new message.
                        if (ReturnCode["Id"].ToString() == "1")
                        {
                            TempData["Message"] = ReturnCode["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else if (ReturnCode["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = ReturnCode["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error On Updation";
            }
            // Every outcome that does not redirect reaches this point, including caught
            // exceptions, so the lists are rebuilt before the page is shown again.
            await BindDropDownList();
            return Page();
        }

        /// <summary>
        /// Fills the option lists one after another; the sub group list uses the current
        /// MainGroupId. An exception stops the remaining lists and is only logged.
        /// </summary>
        public async Task BindDropDownList()
        {
            try
            {
                this.ddlMainGroupList = await _Common.BindMainGroupDropDownList();
                this.ddlSubGroupList = await _Common.BindSubGroupDropDownList(MainGroupId);
                this.ddlCategoryList = await _Common.BindCategoryDropDownList();
                this.ddlIssueUOMList = await _Common.BindIssueUOMDropDownList();
                this.ddlBinNameList = await _Common.BindBinNameDropDownList();
                this.ddlDrugDosageFrequencyList = await _Common.BindDrugDosageFrequencyDropDownList();
                this.ddlDrugDosageScheduleList = await _Common.BindDrugDosageScheduleDropDownList();
                this.TagList = await _Common.BindTagList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        /// <summary>
        /// Named GET handler that returns the sub group options for a main group as JSON. It
        /// returns null on any error.
        /// </summary>
        public async Task<JsonResult> OnGetSubGroupList(int MainGroupId)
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


        /// <summary>
        /// Deletes the item whose numeric StockID is posted, after checking delete permission.
        /// Unlike OnGet, this id is not encoded.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(int StockID)
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            try
            {
                CommonUtilityDB ObjCommonUtilityDB = new CommonUtilityDB(strConnectionString);
                long ReturnCode = 0;

                LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA.StockItemDB ObjStockItemDB = new StockItemDB(strConnectionString);

                // An id of zero or below skips the delete, which leaves ReturnCode at 0 and shows
                // the deletion error.
                if (LordeFen.Core.Common.Common.CheckNullInt(StockID) > 0)
                {
                    // The switch below treats 1 as deleted, -101 as referred and 0 as an error.
                    ReturnCode = await ObjCommonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, StockID, "sIp.tStockItemMaster");
                }

                if (ReturnCode == 1)
                {
                    // The item-specific delete runs only after the generic delete returned 1.
                    var ObjDel = await ObjStockItemDB.DeleteStockItem(StockID);
                }

                switch (ReturnCode)
                {
                    case 0:// Error                                           
                        TempData["ErrorMessage"] = "Error on Delation";
                        break;
                    case 1: //1 = delete                                 
                        // Removes the item code key, its organisation-specific form and the item
                        // title list from the cache.
                        cashe.Remove("Ip.StockItemMasterCode");
                        cashe.Remove("Ip.StockItemMasterCode|" + SecuritySession.UserProfile.OrgId + "||");
                        cashe.Remove("InventoryPlanning.ItemTitleAll");
                        // Records the screen, the Delete action and a detail string such as
                        // "Id=42" for StockID 42.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseFrameworkBE.MaterialManagementScreenId.InventoryPlanning.StockItemMaster), "Delete", 0, "Id=" + StockID.ToString(), (int)BaseFrameworkBE.AuditActionType.Delete, (int)AuditTableName.sipTstockItemMaster, false, false, null);
                        TempData["Message"] = "Deleted Successfully";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    case -101://Referred
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                        break;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Error, referred and any other results end up here. The page reloads the same item,
            // with the posted Id encoded for OnGet to decode.
            return RedirectToPage("./Update", new { StockID = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });

        }
    }
}
