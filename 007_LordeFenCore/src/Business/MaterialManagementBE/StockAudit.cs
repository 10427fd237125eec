/*
 * Holds a stock audit header with its list of per-item lines. Each line ties an audit, a stock
 * item and the item's categories to two decimal quantities, SQuantity and PQuantity. Nothing here
 * computes or checks them.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockAudit
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public int StoreLocationId { get; set; }
        public string Remark { get; set; }
        public long CreatedUserId { get; set; }
        /// <summary>
        /// The list stays null until a caller assigns one.
        /// </summary>
        public List<StockAuditDetail> StockAuditDetailList { get; set; }
    }

    public class StockAuditDetail
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public int StockAuditId { get; set; }
        public int StockItemId { get; set; }
        public int ItemMainCategoryId { get; set; }
        public int ItemSubCategoryId { get; set; }
        public string ItemName { get; set; }
        public string ItemCode { get; set; }
        public string StoreLocation { get; set; }
        public decimal SQuantity { get; set; }
        public decimal PQuantity { get; set; }
    }
}
