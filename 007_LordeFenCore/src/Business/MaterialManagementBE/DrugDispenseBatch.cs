/*
 * Links one dispense id to one stock batch id, with the quantity taken from that batch.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class DrugDispenseBatch
    {
        public int DrugDispenseBatchId { get; set; }
        public int DispenseId { get; set; }
        public int StockBatchId { get; set; }
        public decimal Quantity { get; set; }
    }
}
