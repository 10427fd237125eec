/*
 * Plain data holders for placing stock items in bins at store locations. BinUpdation bundles a
 * list of BinLocation rows with the item, bin, store location and screen they apply to.
 * BinAvailble and UomAvailble carry id and name lookup pairs. No type holds any logic, and every
 * property starts at its default value.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.MaterialManagementBE
{


  public class BinUpdation
  {
    public BinUpdation()
    {
    }
    public List<BinLocation> BinLocUpdationDetailsList { get; set; }
    public int BinId { get; set; }
    public bool IsEditable { get; set; }
    public int ScreenId { get; set; }
    public int StockItemId { get; set; }
    public int StoreLocationId { get; set; }

  }
  public class UomAvailble
  {
    public UomAvailble() { }
    public int UomId { get; set; }
    public int StockItemId { get; set; }
  }
  public class BinLocation
  {
    public BinLocation()
    { }

    public int OrgId { get; set; }
    public int Id { get; set; }
    public int LocationId { get; set; }
    public string LocationName { get; set; }
    public int StockItemId { get; set; }
    public int BinId { get; set; }
    public string BinName { get; set; }
    public bool IsObsolete { get; set; }
    public long CreatedUserId { get; set; }
    public System.DateTime CreatedDateTime { get; set; }
    public long UpdatedUserId { get; set; }
    /// <summary>
    /// Nullable, so a row can carry no update time, whereas CreatedDateTime reads DateTime.MinValue
    /// when never set.
    /// </summary>
    public System.DateTime? UpdatedDateTime { get; set; }
  }

  public class BinAvailble
  {
    public BinAvailble() { }
    public int BinId { get; set; }
    public string BinName { get; set; }
    public int LocationId { get; set; }
  }
}
