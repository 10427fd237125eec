/*
 * One row of an item stock-parameter listing. It holds a row number, a total count and a check
 * flag, the stock item and store location with their names, cost figures, and inventory limits
 * such as maximum, reorder point, reorder quantity and safety stock.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class ItemUpdate
    {
        public long Id { get; set; }
        public int srno { get; set; }
        public int TotalCount { get; set; }
        public bool IsChecked { get; set; }
        public long StockItemId { get; set; }
        /// <summary>
        /// StoreLocationId is long here, while most classes in this namespace use int for it, so
        /// narrowing is needed when copying across.
        /// </summary>
        public long StoreLocationId { get; set; }
        public string StoreLocationName { get; set; }
        public string SubLocationName { get; set; }
        public string StockItemCode { get; set; }
        public string StockItemName { get; set; }
        public decimal LastPurchasePrice { get; set; }
        public decimal WeightedAverageCost { get; set; }
        public decimal StandardPrice { get; set; }
        public decimal MaximumInventory { get; set; }
        public decimal ReOrderPoint { get; set; }
        public decimal ReOrderQuantity { get; set; }
        public decimal SafetyStock { get; set; }
        public decimal DispQtyAltLimit { get; set; }

    }
}
