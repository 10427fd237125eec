/*
 * One purchase unit of a stock item: the stock unit it maps to, a conversion factor, code and
 * title, an obsolete flag, audit fields, and an optional reference to the owning StockItem. Every
 * setter stores the value as given, and the Title and Code conditionals keep null as null.
 * UpdatedUserId and UpdatedDateTime are nullable, so an unedited row can hold no update data.
 */
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class tStockItemPurchaseUom
  {
    private int _Id;
    private int _StockUomId;
    private decimal _ConversionFactor;
    private bool _IsObsolete;
    private long _CreatedUserId;
    private DateTime _CreatedDateTime;
    private long? _UpdatedUserId;
    private DateTime? _UpdatedDateTime;
    /// <summary>
    /// Holds an object reference, not an id. If a StockItem lists this row and this row points back
    /// to that item, the two form a cycle, and walking both links without tracking visited objects
    /// never ends.
    /// </summary>
    private StockItem _tStockItemMaster;
    private string _Title;
    private string _Code;
    public int OrgId { get; set; }
    public int Id
    {
      get { return _Id; }
      set
      {

        _Id = value;
      }
    }

    public int StockUomId
    {
      get { return _StockUomId; }
      set
      {

        _StockUomId = value;
      }
    }

    /// <summary>
    /// Accepts any decimal, including zero and negative values.
    /// </summary>
    public decimal ConversionFactor
    {
      get { return _ConversionFactor; }
      set
      {

        _ConversionFactor = value;
      }
    }

    public bool IsObsolete
    {
      get { return _IsObsolete; }
      set
      {

        _IsObsolete = value;
      }
    }

    public long CreatedUserId
    {
      get { return _CreatedUserId; }
      set
      {

        _CreatedUserId = value;
      }
    }

    public DateTime CreatedDateTime
    {
      get { return _CreatedDateTime; }
      set
      {

        _CreatedDateTime = value;
      }
    }

    public long? UpdatedUserId
    {
      get { return _UpdatedUserId; }
      set
      {

        _UpdatedUserId = value;
      }
    }

    public DateTime? UpdatedDateTime
    {
      get { return _UpdatedDateTime; }
      set
      {

        _UpdatedDateTime = value;
      }
    }

    public StockItem tStockItemMaster
    {
      get { return _tStockItemMaster; }
      set
      {
        _tStockItemMaster = value;
      }
    }

    /// <summary>
    /// Separate from tStockItemMaster; nothing keeps it equal to tStockItemMaster.Id.
    /// </summary>
    public int StockItemId { get; set; }

    public string Title
    {
      get { return _Title; }
      set
      {

        _Title = (value != null) ? (value) : null;
      }
    }

    public string Code
    {
      get { return _Code; }
      set
      {

        _Code = (value != null) ? (value) : null;
      }
    }

    public int ITEMSOURCEID { get; set; }

  }
}
