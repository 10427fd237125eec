namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockTransferRequestDetail
    {
        public int Id { get; set; }
        public int StockItemId { get; set; }
        public decimal RequestedQuantity { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// This is an int, while RequestedQuantity is a decimal, so fractional availability cannot
        /// be held here.
        /// </summary>
        public int AvailableQuantity { get; set; }
        public string ItemCode { get; set; }
        public string ItemTitle { get; set; }
        public string UomCode { get; set; }
        public string UomTitle { get; set; }
        public int IssueStockUomId { get; set; }
        public bool IsBatchWiseTracking { get; set; }
    }
}
