/*
 * One batch row of an issue return: batch ids, returned, available and issued quantities, cost,
 * the issue and issue-detail it refers to, and display fields for item, batch and reason. It is
 * plain data with no behaviour.
 */
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class StockIssueReturnBatch
  {
    public long Id { get; set; }
    public int StockIssueReturnId { get; set; }
    public int OrgId { get; set; }
    public int StockBatchId { get; set; }
    public int FromStockBatchId { get; set; }
    public int ToStockBatchId { get; set; }
    public Decimal Quantity { get; set; }
    public long StockIssueBatchId { get; set; }
    public String Number { get; set; }
    public Decimal WeightedAverageCost { get; set; }
    public DateTime ExpiryDate { get; set; }
    public long StockIssueDetailId { get; set; }
    public Decimal AvailableQuantity { get; set; }
    public int StockItemId { get; set; }
    public long UserId { get; set; }
    public Decimal ReturnedQuantity { get; set; }
    public string StockItemCode { get; set; }
    public string StockItemName { get; set; }
    /// <summary>
    /// IssueQuantity and IssueValue are stored as given; nothing here derives one from the other or
    /// from WeightedAverageCost.
    /// </summary>
    public Decimal IssueQuantity { get; set; }
    public Decimal IssueValue { get; set; }
    public string IssueNumber { get; set; }
    public long StockIssueReturnBatchId { get; set; }
    public long ReasonId { get; set; }
    public string Reason { get; set; }
    public string StockBatchNumber { get; set; }
  }
}
