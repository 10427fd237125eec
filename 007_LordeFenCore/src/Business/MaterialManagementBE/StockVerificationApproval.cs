/*
 * Holds one row of stock verification approval for a batch of a frozen item, with its physical,
 * system, approval and variance quantities, item and batch details, store location, audit fields
 * and a selection flag.
 */
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockVerificationApproval
    {
        /// <summary>
        /// IsSelected is stored only on this row and defaults to false.
        /// </summary>
        public bool IsSelected { get; set; }
        public long Id { get; set; }
        public long StockItemFreezeId { get; set; }
        public long StockVerificationDetailId { get; set; }
        public int StockBatchId { get; set; }
        /// <summary>
        /// PhysicalQuantity, SystemQuantity, ApprovalQuantity and VarianceQuantity are each stored
        /// as given; this class computes none of them, so VarianceQuantity does not follow the
        /// others unless the caller sets it to match.
        /// </summary>
        public decimal PhysicalQuantity { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public decimal SystemQuantity { get; set; }
        public decimal ApprovalQuantity { get; set; }
        public decimal VarianceQuantity{ get; set; }
       
        /// <summary>
        /// Non-nullable, so an unset expiry reads as DateTime.MinValue.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        
        public string UOM { get; set; }
      
        public string BatchNo { get; set; }
     
        public int ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemType { get; set; }
        public string ItemCode { get; set; }
        
        public int StoreLocationId { get; set; }
        public int ItemMainGroupId { get; set; }

    }
}
