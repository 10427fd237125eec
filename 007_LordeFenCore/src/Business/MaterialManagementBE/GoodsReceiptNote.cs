/*
 * Heads a goods receipt. It holds the id and number, the delivery order reference and date, the
 * vendor, the receiving store location and the purchase order date. The item lines sit in
 * GoodsReceiptDetailsList, which is null until assigned.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class GoodsReceiptNote
    {
        public long Id { get; set; }
        public string Number { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string DeliveryOrderNumber { get; set; }
        public DateTime DeliveryOrderDateTime { get; set; }
        public int VendorId { get; set; }
        public string VendorName { get; set; }
        public int StoreLocationId { get; set; }
        public string StoreLocation { get; set; }
        public List<GoodsReceiptDetails> GoodsReceiptDetailsList { get; set; }
        public DateTime POCreatedDate { get; set; }
    }
}
