/*
 * Describes one stock item for enquiry, with a single StockItemDetail, a list of StockEnquiry
 * entries, a location and an InActive flag.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockEnquiryItem
    {
        public int StockItemId { get; set; }
        public string StockItemName { get; set; }
        public string StockItemCode { get; set; }
        public StockItemDetail StockItemDetailList { get; set; }
        public List<StockEnquiry> DepartmentStockList { get; set; }
        public long LocationId { get; set; }
        public bool InActive { get; set; }
    }
}
