using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    /// <summary>
    /// Row of the transfer queue listing. FromDate and ToDate sit on the same type, so one object
    /// serves as both the filter and the result row.
    /// </summary>
    public class StockTransferQueueListing
    {
        public string RequestNumber { get; set; }
        public DateTime RequestedDate { get; set; }
        public string RequestedByName { get; set; }     
        public string Type { get; set; }
        public string StoreLocation { get; set; }
        public string TransferNumber { get; set; }
        public string Status { get; set; }
        public string ItemName { get; set; }
        public decimal RequestedQuantity { get; set; }
        public decimal TransferredQuantity { get; set; }
        /// <summary>
        /// Nothing here derives PendingQty from RequestedQuantity and TransferredQuantity; it is
        /// whatever was assigned.
        /// </summary>
        public decimal PendingQty { get; set; }
        public int ReqId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
