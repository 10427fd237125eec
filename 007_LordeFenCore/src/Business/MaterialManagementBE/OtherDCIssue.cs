/*
 * Defines two records used to issue stock from other locations. OtherStockBatch describes a batch
 * available at an other-location source, with its item, an employee and first-aid text, and nests
 * a list of OtherStockIssueBatch entries. Each OtherStockIssueBatch records the quantity taken
 * from one stock batch for one issue, with its dosage frequency, schedule, dosage quantity and
 * days.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class OtherStockBatch
    {
        public short OtherLocationSourceTypeId { get; set; }
        public int OtherLocationSourceId { get; set; }
        public int StockBatchId { get; set; }
        public decimal AvailableQuantity { get; set; }
        public string StockItemCode { get; set; }
        public string StockItemName { get; set; }
        public List<OtherStockIssueBatch> OtherStockBatchlist { get; set; }
        public string Number { get; set; }
       
        public int StockItemId { get; set; }
        
        /// <summary>
        /// StorLocationId has this exact spelling, so name-based mapping to a StoreLocationId
        /// member will not match it.
        /// </summary>
        public int StorLocationId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string FirstAidDetail { get; set; }
        public string FirstAid { get; set; }

    }

    public class OtherStockIssueBatch
    {
        public long Id { get; set; }
        public int OtherStockIssueId { get; set; }
        /// <summary>
        /// OtherStockBatchId is long while the StockBatchId beside it is int.
        /// </summary>
        public long OtherStockBatchId { get; set; }
        public decimal Quantity { get; set; }
        public int StockBatchId { get; set; }
        public int StockItemId { get; set; }
        public string StockItemCode { get; set; }
        public string StockItemName { get; set; }
        public string Number { get; set; }
        public long DrugDosageFrequencyId { get; set; }
        public long DrugDosageScheduleId { get; set; }
        public int DurgDosageQty { get; set; }
        public int Days { get; set; }
    }
}
