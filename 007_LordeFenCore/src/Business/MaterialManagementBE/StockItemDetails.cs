/*
 * Describes a stock item as available at a store location: code, title, sub-group, batch tracking,
 * UOM code and title, available quantity, location and batch ids, CSSD and linen flags, and an org
 * group.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockItemDetails
    {
        public int ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemTitle { get; set; }
        public string SubGroupName { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        public string UOMCode { get; set; }
        public string UOMTitle { get; set; }
        public decimal AvailableQuantity { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// ItemId and StockItemId are separate members, and nothing here keeps them equal.
        /// </summary>
        public int StockItemId { get; set; }
        public int LocationId { get; set; }
        public int StockBatchId { get; set; }
        public bool IsCSSD { get; set; }
        public bool IsLinen { get; set; }

        public int OrgGroupId { get; set; }

    }
}
