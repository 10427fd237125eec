/*
 * Holds one entry of a weighted average cost log for a store location: the source and item source,
 * quantity and value, receipt and transfer flags, closing quantity and value, the resulting
 * weighted average cost and goods receipt quantity.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class WacLog
    {
        public long Id { get; set; }
        /// <summary>
        /// ForStoreLocationId is a long while StoreLocationId is an int; both are stored and
        /// nothing here relates them.
        /// </summary>
        public long ForStoreLocationId { get; set; }
        public int SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public int ItemSourceTypeId { get; set; }
        public long ItemSourceId { get; set; }
        public decimal Quantity { get; set; }
        public decimal Value { get; set; }
        public bool IsReceipt { get; set; }
        /// <summary>
        /// ClosingQuantity, ClosingValue and WeightedAverageCost are stored values; this class does
        /// no cost calculation.
        /// </summary>
        public decimal ClosingQuantity { get; set; }
        public decimal ClosingValue { get; set; }
        public decimal WeightedAverageCost { get; set; }
        public long CreatedUserId { get; set; }
        public int StoreLocationId { get; set; }
        public decimal StoreLocationClosingQuantity { get; set; }
        public int LocationId { get; set; }
        public bool IsTransferReceiptTransaction { get; set; }
  
        /// <summary>
        /// The transfer fields sit beside the IsTransferReceiptTransaction flag, but nothing here
        /// ties them to it.
        /// </summary>
        public int TransferFromStoreLocationId { get; set; }
        public decimal TransferRecieptWAC { get; set; }
        public decimal GRDetailQuantity { get; set; }

    }
}
