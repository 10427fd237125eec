/*
 * Describes one stock batch at a store location: item, number, expiry, available quantity and UOM,
 * batch tracking flag and weighted average cost.
 */
namespace LordeFen.Core.Business.MaterialManagementBE {
    public class StockBatchDetails
    {
        public int Id { get; set; }
        public int StoreLocationId { get; set; }
        public string StoreLocation { get; set; }
        public int StockItemId { get; set; }
        public string Number { get; set; }
        public DateTime ExpiryDate { get; set; }
        public decimal AvailableQuantity { get; set; }
        public string UOM { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        public decimal WeightedAverageCost { get; set; }
        /// <summary>
        /// Number, Number1 and NewNumber are three separate strings, and nothing here links them.
        /// </summary>
        public string Number1 { get; set; }
        public string NewNumber { get; set; }
    }
}
