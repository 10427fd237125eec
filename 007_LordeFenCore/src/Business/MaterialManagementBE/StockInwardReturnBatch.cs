/*
 * Flat record for one batch line of a return against stock inward. It pairs batch ids (the batch
 * itself plus a from and to pair) with quantities and costs, and holds display fields such as item
 * code, item name and inward number, along with user and reason ids. It has no behaviour; every
 * member is an auto-property starting at its default value.
 */
using System;
namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class StockInwardReturnBatch
  {
    public long Id { get; set; }
    public int StockBatchId { get; set; }
    public int FromStockBatchId { get; set; }
    public int ToStockBatchId { get; set; }
    public decimal Quantity { get; set; }
    public long StockInwardBatchId { get; set; }
    public string Number { get; set; }
    public decimal WeightedAverageCost { get; set; }
    public DateTime ExpiryDate { get; set; }
    public long StockInwardDetailId { get; set; }
    public decimal AvailableQuantity { get; set; }
    public long StockItemId { get; set; }
    public long UserId { get; set; }
    public decimal ReturnedQuantity { get; set; }
    public string StockItemCode { get; set; }
    public string StockItemName { get; set; }
    public decimal InwardQuantity { get; set; }
    public decimal InwardValue { get; set; }
    public string InwardNumber { get; set; }
    public long StockInwardReturnBatchId { get; set; }
    public int ReasonId { get; set; }
    public string StockBatchNumber { get; set; }
  }
}
