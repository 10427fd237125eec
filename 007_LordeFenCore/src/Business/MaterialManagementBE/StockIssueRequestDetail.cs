/*
 * One requested item line: the item and its issue unit, requested and issued quantities, display
 * codes and titles, and flags for batch-wise tracking, CSSD and linen items.
 */
using System;
namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class StockIssueRequestDetail
  {
    public int Id { get; set; }
    public int StockItemId { get; set; }
    public decimal RequestedQuantity { get; set; }
    public String Remark { get; set; }
    public decimal IssuedQuantity { get; set; }
    public long UpdatedUserId { get; set; }
    public DateTime UpdatedDateTime { get; set; }

    public string ItemCode { get; set; }
    public string ItemTitle { get; set; }
    public string UomCode { get; set; }
    public string UomTitle { get; set; }
    public int IssueStockUomId { get; set; }
    public bool IsBatchWiseTracking { get; set; }
    public bool IsCSSD { get; set; }
    public bool IsLinen { get; set; }

  }
}
