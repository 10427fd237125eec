/*
 * Holds the stock screens' row shapes: per-item stock rows, a status wrapper, an item master row
 * with its group, category, sub-group and tag, a DataTable holder and a transfer request detail.
 * StockEnquiryEntity and StockStatusEntity share the same item and quantity fields. The status
 * type has a string Id and also nests a list of enquiry rows. Quantities and cost are decimals,
 * and LastReceived is nullable, so a row may have no date.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockEnquiryEntity
    {
        public long Id { get; set; }
        public string ItemCode { get; set; }
        public string ItemTitle { get; set; }
        public string ItemGroupName { get; set; }
        public string ItemSubgroup { get; set; }
        /// <summary>
        /// Total, recusable and non-recusable quantities are separate decimals, and nothing here
        /// keeps TotalQty equal to their sum.
        /// </summary>
        public decimal TotalQty { get; set; }
        public decimal RecusableQty { get; set; }
        public decimal NonRecusableQty { get; set; }
        public string UOM { get; set; }
        public decimal CostPrice { get; set; }
        public DateTime? LastReceived { get; set; }
    }

    public class StockStatusEntity
    {
        public string Id { get; set; }
        public string ItemCode { get; set; }
        public string ItemTitle { get; set; }
        public string ItemGroupName { get; set; }
        public string ItemSubgroup { get; set; }
        public decimal TotalQty { get; set; }
        public decimal RecusableQty { get; set; }
        public decimal NonRecusableQty { get; set; }
        public string UOM { get; set; }
        public decimal CostPrice { get; set; }
        public DateTime? LastReceived { get; set; }
        public List<StockEnquiryEntity> StockStatusData { get; set; }
    }

    public class ItemMasterEntity
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public int MainGroupId { get; set; }
        public string MainGroupCode { get; set; }
        public string MainGroupTitle { get; set; }
        public int CategoryId { get; set; }
        public string CategoryCode { get; set; }
        public string CategoryTitle { get; set; }
        public int ItemSubGroupId { get; set; }
        public string ItemSubGroupCode { get; set; }
        public string ItemSubGroupTitle { get; set; }
        public int TagId { get; set; }
        public string TagCode { get; set; }
        public string TagTitle { get; set; }
    }

    public class CommonSearchEntity
    {
        /// <summary>
        /// Wraps a System.Data DataTable, so the rows' columns are not typed here.
        /// </summary>
        public DataTable DataTable { get; set; }
    }

    public class StockTransferRequestDetailEntity
    {
        /// <summary>
        /// This type only holds a list of its own type, so each entry can nest further lists, and a
        /// new instance starts with the list null.
        /// </summary>
        public List<StockTransferRequestDetailEntity> StockTransferRequestDetailData { get; set; }
    }
}
