/*
 * Holds inventory-planning screen data in the session: stock item lists, unit-of-measure and bin
 * lists for dropdowns, the selected stock item, a search string, an update flag, and the master
 * lists for store locations, item subgroups, item types, bins and item tags. Every member is a
 * static property whose getter and setter pass the same fixed key to SessionWrapper's
 * GetFromSession_Obj and SetInSession. Most keys start with "InventoryPlanning_" and the screen
 * name, which keeps them distinct within this class. The constructor only forwards the
 * IHttpContextAccessor to the base class.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.SessionHelper;

namespace LordeFen.SessionHelper
{
    /// <summary>
    /// Inventory Planning Module
    /// </summary>
    public class InventoryPlanningSession : SessionWrapper
    {
        public InventoryPlanningSession(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor)
        {
        }

        #region StockItemMaster
        public static List<StockItem> StockItemDataList
        {
            get { return GetFromSession_Obj<List<StockItem>>("InventoryPlanning_StockItemMaster_StockItemDataList"); }
            set { SetInSession("InventoryPlanning_StockItemMaster_StockItemDataList", value); }
        }

        /// <summary>
        /// StockItemUomDataList and StockItemUomDropDownList below both hold tStockItemPurchaseUom
        /// items but under different keys, so filling the dropdown list does not change the data
        /// list.
        /// </summary>
        public static List<tStockItemPurchaseUom> StockItemUomDataList
        {
            get { return GetFromSession_Obj<List<tStockItemPurchaseUom>>("InventoryPlanning_StockItemMaster_StockItemUomDataList"); }
            set { SetInSession("InventoryPlanning_StockItemMaster_StockItemUomDataList", value); }
        }



        /// <summary>
        /// The key reads "InventoryPlanning_Bin_StockItemUomDataList" even though the property
        /// holds BinLocation items; code reading this entry by key must use that exact string.
        /// </summary>
        public static List<BinLocation> StockItemLOcationDataList
        {
            get { return GetFromSession_Obj<List<BinLocation>>("InventoryPlanning_Bin_StockItemUomDataList"); }
            set { SetInSession("InventoryPlanning_Bin_StockItemUomDataList", value); }
        }

        public static List<tStockItemPurchaseUom> StockItemUomDropDownList
        {
            get { return GetFromSession_Obj<List<tStockItemPurchaseUom>>("InventoryPlanning_StockItemMaster_StockItemUomDropDownList"); }
            set { SetInSession("InventoryPlanning_StockItemMaster_StockItemUomDropDownList", value); }
        }
        /// <summary>
        /// Holds BinAvailble items under a "BinDropDownList" key, separate from the BinLocation
        /// list above.
        /// </summary>
        public static List<BinAvailble> StockItemBinDropDownList
        {
            get { return GetFromSession_Obj<List<BinAvailble>>("InventoryPlanning_StockItemMaster_BinDropDownList"); }
            set { SetInSession("InventoryPlanning_StockItemMaster_BinDropDownList", value); }
        }

        /// <summary>
        /// The selected item is stored whole. To be sure edits to an item read from here are kept,
        /// assign it back, because whether the session returns the same instance depends on
        /// SessionWrapper.
        /// </summary>
        public static StockItem SelectedStockItem

        {
            get { return GetFromSession_Obj<StockItem>("InventoryPlanning_StockItemMaster_SelectedStockItem"); }
            set { SetInSession("InventoryPlanning_StockItemMaster_SelectedStockItem", value); }
        }

        /// <summary>
        /// This key and the flag's key below have no "InventoryPlanning_" prefix, unlike the other
        /// entries in this class, so the prefix does not set them apart from similarly named keys.
        /// </summary>
        public static string StockItemserarch
        {
            get { return GetFromSession_Obj<string>("StockItemserarch"); }
            set { SetInSession("StockItemserarch", value); }
        }

        /// <summary>
        /// A bool cannot return null, so an unset flag reads as whatever the base helper yields for
        /// a missing key.
        /// </summary>
        public static bool UomUpdation_UomUpdationBool
        {
            get { return GetFromSession_Obj<bool>("UomUpdation_UomUpdationBool"); }
            set { SetInSession("UomUpdation_UomUpdationBool", value); }
        }
        #endregion StockItemMaster

        #region StockItemType
        /// <summary>
        /// The store location, item subgroup, item type and bin master lists each use their own
        /// screen name inside the key, even though they all sit in this one region.
        /// </summary>
        public static List<StoreLocation> StoreLocationDataList
        {
            get { return GetFromSession_Obj<List<StoreLocation>>("InventoryPlanning_StoreLocationMaster_StoreLocationDataList"); }
            set { SetInSession("InventoryPlanning_StoreLocationMaster_StoreLocationDataList", value); }
        }

        public static List<ItemSubGroup> ItemSubGroupMaster_ItemSubGroupDataList
        {
            get { return GetFromSession_Obj<List<ItemSubGroup>>("InventoryPlanning_ItemSubGroupMaster_ItemSubGroupDataList"); }
            set { SetInSession("InventoryPlanning_ItemSubGroupMaster_ItemSubGroupDataList", value); }
        }

        public static List<StockItemType> StockItemTypeMaster_StockItemTypeDataList
        {
            get { return GetFromSession_Obj<List<StockItemType>>("InventoryPlanning_StockItemTypeMaster_StockItemTypeDataList"); }
            set { SetInSession("InventoryPlanning_StockItemTypeMaster_StockItemTypeDataList", value); }
        }
        /// <summary>
        /// The key repeats "BinMaster" ("InventoryPlanning_BinMaster_BinMaster_List"), and that
        /// full string is what any direct key lookup must match.
        /// </summary>
        public static List<BinMaster> BinMaster_List
        {
            get { return GetFromSession_Obj<List<BinMaster>>("InventoryPlanning_BinMaster_BinMaster_List"); }
            set { SetInSession("InventoryPlanning_BinMaster_BinMaster_List", value); }
        }

        #endregion

        #region ItemTagMaster

        /// <summary>
        /// Item tags are kept under the ItemTagMaster screen key. This is a separate entry from
        /// HiraSession's tag list, which uses a different type and key.
        /// </summary>
        public static List<ItemTag> ItemTagMaster_ItemTagDataList
        {
            get { return GetFromSession_Obj<List<ItemTag>>("InventoryPlanning_ItemTagMaster_ItemTagDataList"); }
            set { SetInSession("InventoryPlanning_ItemTagMaster_ItemTagDataList", value); }
        }

        #endregion

    }
}
