/*
 * Holds one counted line of a stock verification: the frozen item and batch it belongs to, its
 * physical and system quantities, batch details, store location, approval status and audit fields.
 */
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockVerificationDetail
    {
        /// <summary>
        /// StockVerificationId and StockItemFreezeId tie this line to its verification and freeze;
        /// the class has no Id of its own.
        /// </summary>
        public long StockVerificationId { get; set; }
        public long StockItemFreezeId { get; set; }
        public int StockBatchId { get; set; }
        public decimal PhysicalQuantity { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public decimal SystemQuantity { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string UOM { get; set; }
        public string BatchNo { get; set; }
        public string ItemName { get; set; }
        public string ItemType { get; set; }
        public string ItemCode { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// ApprovalStatus is a plain int defaulting to 0; the meaning of its values is not defined
        /// in this class.
        /// </summary>
        public int ApprovalStatus { get; set; }
        public int ItemMainGroupId { get; set; }
    }
}
