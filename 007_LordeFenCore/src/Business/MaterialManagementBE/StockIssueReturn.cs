/*
 * Return of issued stock, usable both as a header and as a line. It holds the issue it refers to,
 * item, batch, quantity and cost fields, and child lists of StockIssueReturn and
 * StockIssueReturnBatch rows.
 */
using System.Collections.Generic;
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class StockIssueReturn
  {
    public long Id { get; set; }
    public String Number { get; set; }
    public long StockIssueId { get; set; }
    public string ReturnByName { get; set; }
    public int FromStoreLocationId { get; set; }
    public String Remark { get; set; }
    public long CreatedUserId { get; set; }
    public int OrgId { get; set; }
    public long StockIssueBatchId { get; set; }
    public string StockItemCode { get; set; }
    public string StockItemName { get; set; }
    public Decimal Quantity { get; set; }
    public int StockItemId { get; set; }
    public Decimal WeightedAverageCost { get; set; }
    /// <summary>
    /// IssueQuantity and IssuedQuantity are separate properties; setting one leaves the other
    /// unchanged.
    /// </summary>
    public Decimal IssueQuantity { get; set; }
    public decimal IssuedQuantity { get; set; }
    public Decimal IssueValue { get; set; }
    public int StockBatchId { get; set; }
    public Decimal AvailableQuantity { get; set; }
    public Decimal ReturnedQuantity { get; set; }
    /// <summary>
    /// This list holds the same type, so returns can nest further returns. It is null unless
    /// assigned.
    /// </summary>
    public List<StockIssueReturn> StockIssueReturnDataList { get; set; }
    public List<StockIssueReturnBatch> StockIssueReturnBatchDataList { get; set; }
    public string IssueNumber { get; set; }
    public long ReasonId { get; set; }
    public string StockBatchNumber { get; set; }
  }
}
