/*
 * Carries stock position figures for one item and location: quantity, issue quantity, reorder
 * point and quantity, safety stock and maximum inventory, plus batch, expiry, department and
 * grouping fields. Every member is a settable property with no logic, so none of the stock levels
 * are checked against one another.
 */
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockStatus
    {
        public int StockItemId { get; set; }
        public string StockItemCode { get; set; }
        public string StockItemName { get; set; }
        public decimal Quantity { get; set; }
        public decimal IssueQuantity { get; set; }
        public decimal ReOrderPoint { get; set; }
        public int LocationId { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public decimal SafetyStock { get; set; }
        public decimal MaximumInventory { get; set; }
        public Department Department { get; set; }
        /// <summary>
        /// Department and StockItem are the same reference types that StockEnquiry uses, so a
        /// status row can share objects with an enquiry.
        /// </summary>
        public StockEnquiryItem StockItem { get; set; }
        public int MainGroupId { get; set; }
        public int SubGroupId { get; set; }
        public string SubGroup { get; set; }
        public int FilterId { get; set; }
        public int DepartmentId { get; set; }
        public string StoreLocationName { get; set; }
        public string UOM { get; set; }
        public string FormatedExpiryDate1 { get; set; }
        public decimal ReOrderQuantity { get; set; }
        public long UserId { get; set; }
        public int GoodsReceiptNoteBatchId { get; set; }
        /// <summary>
        /// ExpiryDate and ExpiryDate1 are nullable, so a missing expiry reads as null rather than
        /// DateTime.MinValue. _ExpiryDate and FormatedExpiryDate1 hold text and are not derived
        /// from them.
        /// </summary>
        public DateTime? ExpiryDate { get; set; }
        public String _ExpiryDate { get; set; }
        public DateTime? ExpiryDate1 { get; set; }
        public int ExpireDays { get; set; }
        public string BatchName { get; set; }
        public Int32 Days { get; set; }
        public bool IsCritical { get; set; }
        public bool IsFirstAdd { get; set; }

        public int ItemCatagoryId { get; set; }
        public int StockBatchId { get; set; }

        public bool IsBatchWiseTracking { get; set; }
        public short OtherLocationSourceTypeId { get; set; }
        public int OtherLocationSourceId { get; set; }
        public string SourceType { get; set; }
        public string FirstAid { get; set; }
        public string AmbulanceCode { get; set; }
        public int VendorId { get; set; }
        public string ItemNameLike { get; set; }

        public bool IsActive { get; set; }
        public bool IssueReturn { get; set; }

        public String TagList { get; set; }
        public long RecordCount { get; set; }
    }
}
