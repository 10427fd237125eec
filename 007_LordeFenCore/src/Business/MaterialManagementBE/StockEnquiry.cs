/*
 * Holds stock enquiry data: an enquiry names a Department, a StockEnquiryItem, a user, a location
 * and an ItemNameLike string, and a Department can list enquiries in turn. Because the two types
 * reference each other, callers can build cyclic object graphs.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockEnquiry
    {
        public int Id { get; set; }
        public Department Department { get; set; }
        public StockEnquiryItem StockItem { get; set; }
        public long UserId { get; set; }
        public string ItemNameLike { get; set; }
        public long LocationId { get; set; }
    }

    public class StockItemDetail
    {
        public int Id { get; set; }
        public string BatchNumber { get; set; }
        public string UOM { get; set; }
        /// <summary>
        /// An unset expiry reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        public decimal SQuantity { get; set; }
    }

    public class Department
    {
        public int DepartmentId { get; set; }
        public string DepartmentCode { get; set; }
        public string DepartmentName { get; set; }
        public decimal Quantity { get; set; }
        public List<StockEnquiry> DepartmentStockList { get; set; }
    }
}
