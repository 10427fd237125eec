/*
 * Describes one item line of a goods receipt. It holds ordered, received, bonus and balance
 * quantities with unit and conversion factor, and pricing with tax, discount and add-on charges.
 * It also holds batch tracking with a list of batch updates. Return-side members sit on the same
 * line: returned quantity, reason, return-note detail ids, a selection flag, and original tax and
 * charge amounts. This lets one instance be reused while building a goods return.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class GoodsReceiptDetails
    {
        public long GoodsReceiptDetailId { get; set; }
        public int ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public decimal OrderQuantity { get; set; }
        public decimal ReceiptQuantity { get; set; }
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
        public decimal AddOnCharges { get; set; }
        public decimal NetAmount { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal DiscountAmount { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        /// <summary>
        /// No initializer, so this list is null until a caller assigns it.
        /// </summary>
        public List<BatchUpdationDetails> BatchUpdationList { get; set; }
        public decimal ReturnedQuantity { get; set; }
        /// <summary>
        /// ReasonId is decimal here but int on GoodsReturnNoteDetails, so copying between the two
        /// needs an explicit conversion.
        /// </summary>
        public decimal ReasonId { get; set; }
        public int GoodsReturnNoteDetailId { get; set; }
        public bool IsSelected { get; set; }
        public decimal OriginalTaxAmount { get; set; }
        public decimal OriginalOtherTaxAmount { get; set; }
        public decimal OriginalAddOnCharges { get; set; }
        public int TempGoodsReturnNoteDetailId { get; set; }
        /// <summary>
        /// IsFreezed is an int, not a bool, so it can hold any integer rather than only true or
        /// false.
        /// </summary>
        public int IsFreezed { get; set; }
    }
}
