/*
 * Bundles purchase-unit rows (tStockItemPurchaseUom) with the item, unit, store location and
 * screen they apply to. The list is null until assigned.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class UomUpdation
  {

    public UomUpdation()
    {
    }
    public List<tStockItemPurchaseUom> UomUpdationDetailsList { get; set; }
    public int UomId { get; set; }
    public bool IsEditable { get; set; }
    public int ScreenId { get; set; }
    public int StockItemId { get; set; }
    public int StoreLocationId { get; set; }
  }
}
