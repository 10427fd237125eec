/*
 * Describes one line of a goods return, tied by GoodsReceiptDetailId to the receipt line it came
 * from. It holds item identity, ordered, received, returned, bonus and balance quantities, a
 * reason, and pricing with tax, discount and add-on charges. Original tax amounts sit next to the
 * current ones. It repeats most members of GoodsReceiptDetails and also nests a list of them and a
 * list of batch updates, both null until assigned.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class GoodsReturnNoteDetails
    {
        public int GoodsReturnNoteDetailId { get; set; }
        /// <summary>
        /// GoodsReceiptDetailId is int here but long on GoodsReceiptDetails, so a receipt id above
        /// the int range cannot be copied across.
        /// </summary>
        public int GoodsReceiptDetailId { get; set; }
        public int ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public decimal OrderQuantity { get; set; }
        public decimal ReceiptQuantity { get; set; }
        public decimal ReturnedQuantity { get; set; }
        public int ReasonId { get; set; }
        public decimal ReceiptBonusQuantity { get; set; }
        public decimal ConversionFactor { get; set; }
        public string UOM { get; set; }
        public decimal BalanceQuantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal NetUnitPrice { get; set; }
        public decimal TaxRate { get; set; }
        public string TaxCode { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal OtherTaxAmount { get; set; }
        public decimal OriginalTaxAmount { get; set; }
        public decimal OriginalOtherTaxAmount { get; set; }
        public decimal AddOnCharges { get; set; }
        public decimal NetAmount { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal DiscountAmount { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        public bool IsDraftCreated { get; set; }
        public List<GoodsReceiptDetails> GoodsReceiptDetailsDataList { get; set; }
        public List<BatchUpdationDetails> BatchUpdationList { get; set; }
        public bool IsSelected { get; set; }
    }
}
