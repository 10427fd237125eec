/*
 * Holds a stock inward request header and its item lines, kept in a dictionary keyed by a long.
 * The header and each line carry vendor code, title and email fields of their own, and a line also
 * has a CombinedEmails string; nothing here fills one from another. Quantities are decimals except
 * TotalInwardQuantity, which is a string.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    /// <summary>
    /// Represents StockInwardRequest Class.
    /// This class is used to declare 'StockInwardRequest' data members. 
    /// This class can be used in the Presentation, Business and Data Access Layer.
    /// </summary>
    public class StockInwardRequest
    {
        public long Id { get; set; }
        public string Number { get; set; }
        public string mailSendUrl { get; set; }
        public int FromStoreLocationId { get; set; }
        public string RequestedByName { get; set; }
        public string Remark { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long CreatedUserId { get; set; }
        /// <summary>
        /// StatusId is a short and Status holds text, and nothing here links the two.
        /// </summary>
        public short StatusId { get; set; }
        public string Status { get; set; }
        public int VendorId { get; set; }
        public string VendorCode { get; set; }
        public string VendorTitle { get; set; }
        public string Email { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// The dictionary stays null until it is assigned, and nothing here ties its keys to each
        /// line's Id.
        /// </summary>
        public Dictionary<long, StockInwardRequestDetail> StockInwardRequestDetailDictionary { get; set; }
    }

    public class StockInwardRequestDetail
    {
        public long Id { get; set; }
        public int StockItemId { get; set; }
        public decimal RequestedQuantity { get; set; }
        public string Remark { get; set; }
        public decimal StockQuantity { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public String ItemCode { get; set; }
        public String ItemTitle { get; set; }
        public String ItemSubGroupName { get; set; }
        public String UomCode { get; set; }
        public String UomTitle { get; set; }
        public int IssueStockUomId { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        public bool IsCSSD { get; set; }
        public bool IsLinen { get; set; }
        public int VendorId { get; set; }
        public string VendorCode { get; set; }
        public string VendorTitle { get; set; }
        public string Email { get; set; }
        public string CombinedEmails { get; set; }
        public string TotalInwardQuantity { get; set; }
    }
}
