/*
 * Category of stock items that links each type by id to six ledger accounts: inventory, Cogs,
 * accrual, consumption, write-off and price adjustment. It also carries a code string for each
 * account, an obsolete flag and audit fields, with no behaviour.
 */
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class StockItemType
  {
    public int Id { get; set; }
    public string Code { get; set; }
    public string Title { get; set; }
    public int InventoryAccountId { get; set; }
    public int CogsAccountId { get; set; }
    public int AccrualAccountId { get; set; }
    public int ConsumptionAccountId { get; set; }
    public int WriteOffAccountId { get; set; }
    public int PriceAdjustmentAccountId { get; set; }
    public bool IsObsolete { get; set; }
    public long CreatedUserId { get; set; }
    public DateTime CreatedDateTime { get; set; }
    public long UpdatedUserId { get; set; }
    public DateTime UpdatedDateTime { get; set; }
    /// <summary>
    /// The code strings are separate from the ids; setting an id does not fill its code.
    /// </summary>
    public string InventoryAccountCode { get; set; }
    public string CogsAccountCode { get; set; }
    public string AccrualAccountCode { get; set; }
    public string ConsumptionAccountCode { get; set; }
    public string WriteOffAccountCode { get; set; }
    public string PriceAdjustmentAccountCode { get; set; }

  }
}
