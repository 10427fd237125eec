using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    /// <summary>
    /// Request for stock from another location. It holds one detail, a dictionary and a list of
    /// details, and none of these are kept in sync by this type.
    /// </summary>
    public class StockTransferRequest
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public int FromStoreLocationId { get; set; }
        public int ToStoreLocationId { get; set; }
        public string RequestedByName { get; set; }
        public string Remark { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public long CreatedUserId { get; set; }
        public StockTransferRequestDetail StockTransferRequestDetail { get; set; }
        /// <summary>
        /// This is keyed by int; the key's meaning is set by whoever fills it.
        /// </summary>
        public Dictionary<int, StockTransferRequestDetail> StockTransferRequestDetailDictionary { get; set; }
        public List<StockTransferRequestDetail> StockTransferRequestDetails { get; set; }
    }
}
