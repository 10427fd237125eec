/*
 * Master record of a stock item. It holds identity and audit fields, drug-related ids and flags,
 * inventory planning limits, prices, vendor, bin and group data, and the purchase units the item
 * can be bought in. Most core attributes use explicit properties over private fields, yet each of
 * those setters stores the value as given. The one exception is the purchase-unit list, whose
 * setter ignores null. Display names, search inputs and paging values (StartIndex, PageSize,
 * TotalRecords) are auto-properties on the same type.
 */
using System.Collections.Generic;
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
  public class StockItem
  {
    /// <summary>
    /// Backing fields for the explicit properties below. The int? and decimal? fields start as
    /// null, so an unset id or limit can be told apart from zero. The plain int and bool fields
    /// start at 0 and false.
    /// </summary>
    private int _Id;
    private String _Code;
    private String _Title;
    private long _CreatedUserId;
    private DateTime _CreatedDateTime;
    private long _UpdatedUserId;
    private DateTime _UpdatedDateTime;
    private int? _StockItemTypeId;
    private int _AbcId;
    private int _BinId;
    private int? _CautionaryId;
    private int? _DosageId;
    private int? _DurationId;
    private int? _FrequencyId;
    private int _FsnId;
    private int? _InstructionId;
    private bool _IsBatchWiseTracking;
    private bool _IsCritical;
    private bool _IsDangerousDrug;
    private bool _IsPoison;
    private bool _IsPsychotropic;
    private bool _IsDrugdetail;
    private int _IssueStockUomId;
    private int _StockItemCategoryId;
    private int _ItemSubGroupId;
    private decimal? _MaximumInventory;
    private String _PatentDrugName;
    private decimal? _ReOrderPoint;
    private decimal? _SafetyStock;
    private decimal? _ReOrderQuantity;
    private int _ServiceAccountId;
    private int _ServiceItemTypeId;
    private decimal? _StandardPrice;
    private int _TaxGroupId;
    private int _VendorId;
    private string _VendorTitle;
    private int _DeptId;
    /// <summary>
    /// Stays null until a non-null list is assigned, because the property setter skips null.
    /// </summary>
    private List<tStockItemPurchaseUom> _tStockItemPurchaseUom;
    public int OrgId { get; set; }
    public bool IsNotInStore { get; set; }
    public bool IsAllowDirectIssue { get; set; }
    public int DrugInstructionId { get; set; }
    public bool lSreffered { get; set; }
    public decimal Quantity { get; set; }
    public string SACCOUNTCODE { get; set; }
    public string smaingroup { get; set; }
    public string CAUTION { get; set; }
    public String Duration { get; set; }
    public String Dosage { get; set; }
    public String FRIQUENCY { get; set; }
    public string Instruction { get; set; }
    public int MainId { get; set; }
    public bool IsObsolete { get; set; }
    public string StockItemTypeCode { get; set; }
    public string StockItemTypeTitle { get; set; }
    public string UniversalProductCode { get; set; }
    public int LocationId { get; set; }
    public bool IsBlockedForIssue { get; set; }
    public bool IsGroupItem { get; set; }
    public bool IsFirstAdd { get; set; }
    public string DrugRemark { get; set; }
    public string StandardDose { get; set; }
    /// <summary>
    /// BIN is a separate int from BinId further down; setting one leaves the other at its own
    /// value.
    /// </summary>
    public int BIN { get; set; }
    public string BinName { get; set; }
    public int StockItemPlanningId { get; set; }
    public int StoreLocationId { get; set; }
    public string Reminder { get; set; }
    public int ItemMainGroupId { get; set; }
    public string SubGroupName { get; set; }
    public string MainGroupName { get; set; }
    public string ItemCatagory { get; set; }
    public decimal? DrawSize { get; set; }
    public decimal? DurgDosageQty { get; set; }
    public int DosageFrequencyId { get; set; }
    public int DrugDosageScheduleId { get; set; }
    public int CategoryId { get; set; }
    public String SubCategory { get; set; }
    public bool IsBlank { get; set; }
    public string LocationName { get; set; }
    public bool IsIssueInSingleUnit { get; set; }

    /// <summary>
    /// String counterparts of the bool flags IsDrugdetail, IsAllowDirectIssue, IsNotInStore,
    /// IsFirstAdd, IsBatchWiseTracking and IsIssueInSingleUnit. The class never converts between a
    /// flag and its string, so the two can disagree.
    /// </summary>
    public string IsDrugdetailforDiynamic { get; set; }
    public string IsAllowDirectIssueforDiynamic { get; set; }
    public string IsNotInStoreforDiynamic { get; set; }
    public string IsFirstAddforDiynamic { get; set; }
    public string IsBatchWiseTrackingforDiynamic { get; set; }
    public string IsIssueInSingleUnitforDiynamic { get; set; }

    public string TagIdList { get; set; }

    /// <summary>
    /// The setter stores the value with no validation, so zero or negative ids pass through.
    /// </summary>
    public int Id
    {
      get { return _Id; }
      set
      {

        _Id = value;
      }
    }

    public String Code
    {
      get { return _Code; }
      set
      {

        // The conditional yields value in both branches, so Code is stored exactly as given. Null
        // stays null, and empty or padded strings are kept unchanged.
        _Code = (value != null) ? (value) : null;
      }
    }

    public String Title
    {
      get { return _Title; }
      set
      {

        _Title = (value != null) ? (value) : null;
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

    /// <summary>
    /// Non-nullable, so an unset value reads as DateTime.MinValue; UpdatedDateTime below behaves
    /// the same way.
    /// </summary>
    public DateTime CreatedDateTime
    {
      get { return _CreatedDateTime; }
      set
      {

        _CreatedDateTime = value;
      }
    }

    public long UpdatedUserId
    {
      get { return _UpdatedUserId; }
      set
      {

        _UpdatedUserId = value;
      }
    }

    public DateTime UpdatedDateTime
    {
      get { return _UpdatedDateTime; }
      set
      {

        _UpdatedDateTime = value;
      }
    }

    /// <summary>
    /// Nullable: an unset type stays null, which is distinct from an id of 0.
    /// </summary>
    public int? StockItemTypeId
    {
      get { return _StockItemTypeId; }
      set
      {

        _StockItemTypeId = value;
      }
    }

    public int AbcId
    {
      get { return _AbcId; }
      set
      {

        _AbcId = value;
      }
    }

    public int BinId
    {
      get { return _BinId; }
      set
      {

        _BinId = value;
      }
    }

    public int? CautionaryId
    {
      get { return _CautionaryId; }
      set
      {

        _CautionaryId = value;
      }
    }

    public int? DosageId
    {
      get { return _DosageId; }
      set
      {

        _DosageId = value;
      }
    }

    public int? DurationId
    {
      get { return _DurationId; }
      set
      {

        _DurationId = value;
      }
    }

    public int? FrequencyId
    {
      get { return _FrequencyId; }
      set
      {

        _FrequencyId = value;
      }
    }

    public int FsnId
    {
      get { return _FsnId; }
      set
      {

        _FsnId = value;
      }
    }

    /// <summary>
    /// Auto-properties with no backing field, unlike their neighbours; both stay null until set.
    /// </summary>
    public decimal? LastPurchasePrice { get; set; }
    public decimal? WeightedAverage { get; set; }

    public int? InstructionId
    {
      get { return _InstructionId; }
      set
      {

        _InstructionId = value;
      }
    }

    /// <summary>
    /// Reads false unless set.
    /// </summary>
    public bool IsBatchWiseTracking
    {
      get { return _IsBatchWiseTracking; }
      set
      {

        _IsBatchWiseTracking = value;
      }
    }

    public bool IsCritical
    {
      get { return _IsCritical; }
      set
      {

        _IsCritical = value;
      }
    }

    public bool IsDangerousDrug
    {
      get { return _IsDangerousDrug; }
      set
      {

        _IsDangerousDrug = value;
      }
    }

    public bool IsPoison
    {
      get { return _IsPoison; }
      set
      {

        _IsPoison = value;
      }
    }

    public bool IsPsychotropic
    {
      get { return _IsPsychotropic; }
      set
      {

        _IsPsychotropic = value;
      }
    }

    public bool IsDrugdetail
    {
      get { return _IsDrugdetail; }
      set
      {

        _IsDrugdetail = value;
      }
    }

    /// <summary>
    /// IssueStockUomId and IssueStockUOMTitle are set separately; changing the id leaves the title
    /// as it was.
    /// </summary>
    public int IssueStockUomId
    {
      get { return _IssueStockUomId; }
      set
      {

        _IssueStockUomId = value;
      }
    }

    public string IssueStockUOMTitle { get; set; }

    public int StockItemCategoryId
    {
      get { return _StockItemCategoryId; }
      set
      {

        _StockItemCategoryId = value;
      }
    }

    public int ItemSubGroupId
    {
      get { return _ItemSubGroupId; }
      set
      {

        _ItemSubGroupId = value;
      }
    }

    /// <summary>
    /// MaximumInventory, ReOrderPoint, SafetyStock and ReOrderQuantity are independent nullable
    /// values. The class enforces no order among them, so a reorder point above the maximum is
    /// stored as given.
    /// </summary>
    public decimal? MaximumInventory
    {
      get { return _MaximumInventory; }
      set
      {

        _MaximumInventory = value;
      }
    }

    public String PatentDrugName
    {
      get { return _PatentDrugName; }
      set
      {

        // Same pass-through conditional as Code: the value is stored unchanged, and null stays
        // null.
        _PatentDrugName = (value != null) ? (value) : null;
      }
    }

    public decimal? ReOrderPoint
    {
      get { return _ReOrderPoint; }
      set
      {

        _ReOrderPoint = value;
      }
    }

    public decimal? DispenseQuantityAlertLimit { get; set; }

    public decimal? SafetyStock
    {
      get { return _SafetyStock; }
      set
      {

        _SafetyStock = value;
      }
    }

    public decimal? ReOrderQuantity
    {
      get { return _ReOrderQuantity; }
      set
      {

        _ReOrderQuantity = value;
      }
    }

    public int ServiceAccountId
    {
      get { return _ServiceAccountId; }
      set
      {

        _ServiceAccountId = value;
      }
    }

    public int ServiceItemTypeId
    {
      get { return _ServiceItemTypeId; }
      set
      {

        _ServiceItemTypeId = value;
      }
    }

    public decimal? StandardPrice
    {
      get { return _StandardPrice; }
      set
      {

        _StandardPrice = value;
      }
    }

    public int TaxGroupId
    {
      get { return _TaxGroupId; }
      set
      {

        _TaxGroupId = value;
      }
    }

    public int VendorId
    {
      get { return _VendorId; }
      set
      {

        _VendorId = value;
      }
    }

    /// <summary>
    /// Plain assignment with no conditional, giving the same result as the Code setter.
    /// </summary>
    public string VendorTitle
    {
      get { return _VendorTitle; }
      set
      {
        _VendorTitle = value;
      }
    }

    public int DeptId
    {
      get { return _DeptId; }
      set
      {

        _DeptId = value;
      }
    }

    /// <summary>
    /// The getter returns the stored list instance itself, so adding to it changes this item's
    /// list. The setter ignores null: after assigning list A and then null, the getter still
    /// returns A. To clear the list, assign an empty list.
    /// </summary>
    public List<tStockItemPurchaseUom> tStockItemPurchaseUom
    {
      get { return _tStockItemPurchaseUom; }
      set
      {
        if (value != null)
        {
          _tStockItemPurchaseUom = value;
        }
      }
    }
    public bool IsCSSD { get; set; }
    public bool IsLinen { get; set; }

    /// <summary>
    /// Paging values kept on the item type; nothing here computes TotalRecords or checks StartIndex
    /// against it.
    /// </summary>
    public int StartIndex { get; set; }
    public int PageSize { get; set; }
    public int TotalRecords { get; set; }
  }
}
