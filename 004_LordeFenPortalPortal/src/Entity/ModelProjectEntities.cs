/*
 * Defines the data shapes the portal passes between request handling and business calls for stock
 * inward, stock items, stock status, searches, sickness summaries and leave or shift requests.
 * Query-string classes carry filter input, entity classes carry single records, and list or
 * response classes pair a StatusCode and StatusMessage with a payload, so a caller reads the
 * outcome and the data from one object. Wrapper classes that declare a constructor create their
 * payload there, so an empty result still carries an empty collection instead of null.
 * CommonDataOut converts implicitly into the ClinicalInformationBE type of the same name.
 */
using LazyCache.Providers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Infrastructure;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Portal.Portal.Entity
{
    /// <summary>
    /// Filter input for a sickness summary. OrgId, UserId, the dates and FilterTypeId are value
    /// types and so always hold a value, 0 or DateTime.MinValue when unset. StoreLocationId,
    /// CauseId and TypeId are nullable, so null means that filter was not given. The organisational
    /// filters from SectorId to StateId are strings rather than numbers.
    /// </summary>
    public class SicknessSummaryIn
    {
        public int OrgId { get; set; }
        public long UserId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int? StoreLocationId { get; set; }
        public int? CauseId { get; set; }
        public int? TypeId { get; set; }
        public string SectorId { get; set; }
        public string VerticalId { get; set; }
        public string CompanyGroupId { get; set; }
        public string CompanyId { get; set; }
        public string GradeId { get; set; }
        public string FunctionId { get; set; }
        /// <summary>
        /// Kept apart from the nullable int StoreLocationId above, so setting one leaves the other
        /// unchanged; code that reads the store location must read the same property the sender
        /// filled.
        /// </summary>
        public string strStoreLocationId { get; set; }
        public string StateId { get; set; }
        public int FilterTypeId { get; set; }
    }
    /// <summary>
    /// One slice of a sickness summary. Percentage is a nullable int, so it holds whole numbers
    /// only and is null when no figure was set. ColorCode and ForeColor are plain strings that
    /// travel with the row for display.
    /// </summary>
    public class SicknessSummaryOut
    {
        public string Name { get; set; }
        public int? Percentage { get; set; }
        public int Id { get; set; }
        public string ColorCode { get; set; }
        public string ForeColor { get; set; }
    }
    /// <summary>
    /// Employee row of the summary, with the same colour pair as SicknessSummaryOut. Its Id is a
    /// long, matching the long UserId in SicknessSummaryIn, while SicknessSummaryOut.Id is an int,
    /// so the two row types are not interchangeable.
    /// </summary>
    public class SicknessSummaryEmpListOut
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public long Id { get; set; }
        public string ColorCode { get; set; }
        public string ForeColor { get; set; }
    }
    public class CommonDataOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string Data { get; set; }

        /// <summary>
        /// Builds a new ClinicalInformationBE.CommonDataOut and copies StatusCode, StatusMessage
        /// and Data into it. A null source converts to null instead of throwing, so a null portal
        /// result can be assigned straight to the business type. The result is a separate object,
        /// so later changes to one instance do not show in the other.
        /// </summary>
        public static implicit operator LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut(CommonDataOut value) =>
            value == null ? null : new LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = value.StatusCode, StatusMessage = value.StatusMessage, Data = value.Data };
    }
    public class SicknessSummaryList
    {
        /// <summary>
        /// Creates all three lists empty, so a handler can Add location, sickness and employee rows
        /// without a null check, and a result with no rows carries empty lists rather than null.
        /// </summary>
        public SicknessSummaryList()
        {
            SicknessSummaryLocationOut = new List<SicknessSummaryOut>();
            SicknessSummarySicknessOut = new List<SicknessSummaryOut>();
            SicknessSummaryEmployeeOut = new List<SicknessSummaryEmpListOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        /// <summary>
        /// The location and sickness breakdowns share the SicknessSummaryOut row type; only the
        /// employee breakdown uses SicknessSummaryEmpListOut.
        /// </summary>
        public List<SicknessSummaryOut> SicknessSummaryLocationOut { get; set; }
        public List<SicknessSummaryOut> SicknessSummarySicknessOut { get; set; }
        public List<SicknessSummaryEmpListOut> SicknessSummaryEmployeeOut { get; set; }
    }


    /// <summary>
    /// Search criteria for stock inward records. Nullable dates and ids are null when a criterion
    /// is absent, while the bool flags fall back to false when the request does not set them.
    /// </summary>
    public class StockInwardQueryString
    {
        public string InwardNo { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string POReference { get; set; }
        public string InvoiceReference { get; set; }
        /// <summary>
        /// Non-nullable, so it has only two states and false is both the default and an explicit
        /// choice; it cannot express "any status".
        /// </summary>
        public bool Status { get; set; }
        public int? StockItemId {  get; set; }
        public int? LocationId {  get; set; }
        public int? OrgId {  get; set; }
        public int? StoreLocationId {  get; set; }
        public int? VendorId {  get; set; }
        public long? Id { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// IsFromImportButtonClick and IsBeforeImportClick are independent flags; nothing in this
        /// class relates them, so the code that reads them decides what each combination means.
        /// </summary>
        public bool IsFromImportButtonClick { get; set; }
        public bool IsBeforeImportClick { get; set; }
        public bool IsForGeneral { get; set; }
        public string StockInwardRequestNumber { get; set; }
    }

    /// <summary>
    /// Header of one stock inward record. Most fields are nullable, so the same shape can carry a
    /// partly filled record, such as one not yet saved whose Id is null.
    /// </summary>
    public class StockInwardEntity
    {
        public long? Id { get; set; }
        public string Number { get; set; }
        public long? StockInwardRequestId { get; set; }
        public string InwardByName { get; set; }
        public long? ToStoreLocationId { get; set; }
        public string ToStoreLocationCode { get; set; }
        public string Remark { get; set; }
        public long? UserId { get; set; }
        public string RequestNumber { get; set; }
        public string RequestedBy { get; set; }
        public DateTime? InwardDate { get; set; }
        public int? OrgId { get; set; }
        public DateTime? RequestedDate { get; set; }
        public string POReference { get; set; }
        public long? LocationId { get; set; }
        public string InvoiceReference { get; set; }
        /// <summary>
        /// venderId and VendorId are separate int? properties, as venderName and VendorCode are
        /// separate strings. Assigning one does not fill the other, so a reader must use the
        /// property the writer set.
        /// </summary>
        public int? venderId { get; set; }
        public string VendorCode { get; set; }
        public string venderName { get; set; }
        public string ItemName { get; set; }
        public string ItemCode { get; set; }

        public int? VendorId { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a list, unlike the lists
        /// inside the wrapper classes, which their constructors create.
        /// </summary>
        public List<StockInwardDetailEntity> StockInwardDetailDataList { get; set; }
        /// <summary>
        /// Batch detail carried as a single string next to the typed StockInwardDetailDataList, not
        /// derived from it; the two are filled separately.
        /// </summary>
        public string StockBatchDetailXml { get; set; }
        public string RecordDetail { get; set; }


    }

    public class StockInwardList
    {
        /// <summary>
        /// Creates the list empty, so a query with no matches returns an empty StockInwardListOut
        /// rather than null.
        /// </summary>
        public StockInwardList()
        {
            StockInwardListOut = new List<StockInwardEntity>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<StockInwardEntity> StockInwardListOut { get; set; }
    }


    #region StockInwardDetail
    /// <summary>
    /// One item line of a stock inward. Its numeric fields are non-nullable, so an unset quantity
    /// or price reads as 0, not as missing.
    /// </summary>
    public class StockInwardDetailEntity
    {
        public long Id { get; set; }
        public long StockInwardId { get; set; }
        public int StockInwardRequestDetailId { get; set; }
        public int StockItemId { get; set; }
        public int StockBatchId { get; set; }
        /// <summary>
        /// The quantities are decimal, so fractional amounts such as 2.5 units are kept exactly
        /// rather than rounded as binary floating point would.
        /// </summary>
        public decimal InwardQuantity { get; set; }
        public decimal AvailableQuantity { get; set; }
        public string Remark { get; set; }
        public string StockItemCode { get; set; }
        public long StockInwardBatchId { get; set; }
        public string StockItemName { get; set; }
        public string UOM { get; set; }
        public decimal RequestedQuantity { get; set; }
        public decimal Quantity { get; set; }
        public decimal WeightedAverageCost { get; set; }
        public bool IsFreezed { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        public string BatchName { get; set; }
        public bool IsCSSD { get; set; }
        public bool IsLinen { get; set; }
        /// <summary>
        /// InwardValue, UnitPrice and TotalInwardValue are stored values that the class does not
        /// compute from each other or from the quantities, so whoever fills a line must keep them
        /// consistent, for example 4 units at 12.50 giving 50.00.
        /// </summary>
        public decimal InwardValue { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal TotalInwardValue { get; set; }
        public bool Selected { get; set; }
        public int OrgId { get; set; }
        public long CreatedUserId { get; set; }
        /// <summary>
        /// Nullable here, so a line can have no expiry or manufacturing date, while
        /// StockBatchEntity requires both dates as plain DateTime values.
        /// </summary>
        public DateTime? ExpiryDate { get; set; }
        public DateTime? ManufacturingDate { get; set; }
        
        public string POReference { get; set; }
        public string InvoiceReference { get; set; }
        /// <summary>
        /// BatchNo is text on an inward line but an int in StockBatchEntity, so moving a batch
        /// number between the two needs a conversion that can fail on non-numeric text.
        /// </summary>
        public string BatchNo { get; set; }
        public int VendorId { get; set; }
        public string VendorCode { get; set; }
        public string venderName { get; set; }
        /// <summary>
        /// CanEdit is a string, not a bool, so its value is whatever text the producer writes, and
        /// null is possible.
        /// </summary>
        public string CanEdit { get; set; }
    }

    #endregion

    #region StockItemMaster
    /// <summary>
    /// Master record of a stock item. Its id fields are non-nullable ints, so 0 rather than null
    /// stands for "not set" in StockItemCategoryId, VendorID, BinId and the other references.
    /// </summary>
    public class StockItemMasterEntity
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public int StockItemCategoryId {  get; set; }
        public bool IsBatchWiseTracking { get; set; }
        public int IssueStockUomId {  get; set; }

        public int ItemSubGroupId { get; set; }
        public decimal SafetyStock { get; set; }

        /// <summary>
        /// Spelled VendorID with capital ID here, unlike VendorId elsewhere in this namespace; C#
        /// names are case-sensitive, so code must use this exact spelling for this class.
        /// </summary>
        public int VendorID { get; set; }

        public bool IsObsolete { get; set; }
        public int DrugInstructionId { get; set; }
        public int OrgId { get; set; }
        public int TaxGroupId { get; set; }
        public int LocationId { get; set; }
        public string Reminder { get; set; }
        public string Remark { get; set; }
        public bool IsDrug { get; set; }
        public bool IsBlockedForIssue { get; set; }
        public bool IsNotInStore { get; set; }
        public bool IsAllowDirectIssue { get; set; }
        public string PatentDrugName { get; set; }
        public bool IsPsychotropic { get; set; }
        public bool IsCritical { get; set; }
        public bool IsDangerousDrug { get; set; }
        public bool IsPoison { get; set; }
        public bool IsFirstAdd { get; set; }
        public int BinId { get; set; }
        public string StandardDose { get; set; }
        public decimal DrawSize { get; set; }
        public decimal DurgDosageQty { get; set; }
        public int DrugDosageFrequencyId { get; set; }
        public int DrugDosageScheduleId { get; set; }
        public bool IsIssueInSingleUnit { get; set; }
        public string UOMTitle { get; set; }

    }
    public class StockItemMasterList
    {
        /// <summary>
        /// Creates the list empty, so a caller can iterate StockItemMasterEntityOut even when no
        /// items were found.
        /// </summary>
        public StockItemMasterList()
        {
            StockItemMasterEntityOut = new List<StockItemMasterEntity>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<StockItemMasterEntity> StockItemMasterEntityOut { get; set; }
    }
    #endregion

    #region ImportFieldMaster
    /// <summary>
    /// Describes one expected column of an import: for a given FunctionalityName it ties FieldName
    /// to its ColumnIndex and says through IsRequired whether the column must have a value.
    /// </summary>
    public class ImportFieldMasterEntity
    {
        public int Id { get; set; }
        public string FunctionalityName {  get; set; }
        public string FieldName {  get; set; }
        public int ColumnIndex { get; set; } 
        public bool IsRequired {  get; set; }
    }
    public class ImportFieldMasterList
    {
        /// <summary>
        /// Creates the list empty, so a caller can loop over the field definitions even when none
        /// are configured.
        /// </summary>
        public ImportFieldMasterList()
        {
            ImportFieldMasterEntityOut = new List<ImportFieldMasterEntity>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<ImportFieldMasterEntity> ImportFieldMasterEntityOut { get; set; }
    }
    #endregion

    /// <summary>
    /// Response carrying the id of one stock inward request together with the status pair;
    /// StockInwardRequestId is a non-nullable long, so it reads 0 when the producer did not set it.
    /// </summary>
    public class StockInwardRequestIdRes
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public long StockInwardRequestId { get; set; }
    }


    #region StockInwardRequest
    /// <summary>
    /// Stock inward request header as read back for display. StatusID is a string here, while
    /// StockInwardRequestEntity keeps StatusId as int?, so moving a status between the two needs a
    /// conversion.
    /// </summary>
    public class StockInwardRequestDataEntity
    {
        public long? Id { get; set; }
        public string Number { get; set; }
        public int FromStoreLocationId { get; set; }
        public string RequestedByName { get; set; }
        public string Remark { get; set; }
        public DateTime? CreatedDateTime { get; set; }
        public long? CreatedUserId { get; set; }
        public string StatusID { get; set; }
        public string Status { get; set; }
        public int VendorId { get; set; }
        public string VendorCode { get; set; }
        public string VendorTitle { get; set; }
        /// <summary>
        /// Not initialized, so it is null until a caller assigns the detail lines.
        /// </summary>
        public List<StockInwardRequestDetailDataEntity> StockInwardRequestDetail { get; set; }

    }
    /// <summary>
    /// One requested item of a stock inward request, with its item and unit-of-measure text
    /// alongside the ids so a screen can show it without further lookups.
    /// </summary>
    public class StockInwardRequestDetailDataEntity
    {
        public long? Id { get; set; }
        public int StockItemId { get; set; }
        public decimal RequestedQuantity { get; set; }
        public string Remark { get; set; }
        public decimal StockQuantity { get; set; }
        public long? UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public string ItemCode { get; set; }
        public string ItemTitle { get; set; }
        public string UomCode { get; set; }
        public string UomTitle { get; set; }
        /// <summary>
        /// Nullable here, while StockItemMasterEntity holds IssueStockUomId as a plain int, so
        /// copying from this class into the master needs a value for the null case.
        /// </summary>
        public int? IssueStockUomId { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        public bool IsCSSD { get; set; }
        public bool IsLinen { get; set; }

    }
    public class StockInwardRequestDataList
    {
        /// <summary>
        /// Creates the request list empty so callers never need a null check on
        /// StockInwardRequestEntityOut.
        /// </summary>
        public StockInwardRequestDataList()
        {
            StockInwardRequestEntityOut = new List<StockInwardRequestDataEntity>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<StockInwardRequestDataEntity> StockInwardRequestEntityOut { get; set; }
    }

    #endregion

   
    /// <summary>
    /// One stock batch at a store location. ExpiryDate, ManufactureDate and the audit dates are
    /// non-nullable, so an unset date reads as DateTime.MinValue rather than null, and BatchNo is
    /// an int.
    /// </summary>
    public class StockBatchEntity
    {
        public int Id { get; set; }
        public int StoreLocationId { get; set; }
        public int StockItemId { get; set; }
        public string Number { get; set; }
        public DateTime ExpiryDate { get; set; }
        public decimal AvailableQuantity { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public int OrgId { get; set; }
        public decimal Price { get; set; }
        public bool IsDiscard { get; set; }
        public DateTime ManufactureDate { get; set; }
        public int BatchNo { get; set; }
        public int StockInwardDetailId { get; set; }
    }
    /// <summary>
    /// Outcome of a batch add or update; the result is an int count or flag in
    /// StockBatchAddUpdateLogInserted beside the status pair, not the batch itself.
    /// </summary>
    public class StockBatchAddUpdateList
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public int StockBatchAddUpdateLogInserted { get; set; }
    }

    /// <summary>
    /// Outcome of a stock inward insert, reported as the int StockInwardInserted together with the
    /// status pair.
    /// </summary>
    public class StockInwardInsertResponse
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public int StockInwardInserted { get; set; }
    }

    /// <summary>
    /// IsStockItemFreezed is an int, not a bool, so a caller compares it with numbers rather than
    /// true or false.
    /// </summary>
    public class StockItemFreezeRes
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public int IsStockItemFreezed { get; set; }
    }

    
    #region StockInwardRequestDetail

    /// <summary>
    /// Stock inward request detail line including the quantity already taken in. Id and
    /// StockInwardRequestId are nullable, so a line not yet saved can carry null ids.
    /// </summary>
    public class StockInwardRequestDetailEntity
    {
        public long? Id { get; set; }
        public long? StockInwardRequestId { get; set; }
        public int StockItemId { get; set; }
        public decimal RequestedQuantity { get; set; }
        public string Remark { get; set; }
        public decimal  InwardQuantity { get; set; }
        public long?  UpdatedUserId { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public int  OrgId { get; set; }

    }

    public class StockInwardRequestDetailQueryString
    {
        /// <summary>
        /// Despite its name RequestNo is a nullable long, not text, and null means no request was
        /// given.
        /// </summary>
        public long? RequestNo { get; set; }
    }

    public class StockInwardRequestDetailList
    {
        public StockInwardRequestDetailList()
        {
            // Creates the list empty, so a request with no lines yields an empty
            // StockInwardRequestDetailEntityOut.
            StockInwardRequestDetailEntityOut = new List<StockInwardRequestDetailEntity>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<StockInwardRequestDetailEntity> StockInwardRequestDetailEntityOut { get; set; }
    }

    #endregion

    #region StockItemFreezeVerification

    /// <summary>
    /// Pairs an item Id with an int Status; the class gives no fixed set of status values.
    /// </summary>
    public class StockItemFreezeVerificationEntity
    {
        public int Id { get; set; }
        public int Status { get; set; }
    }

    public class StockItemFreezeVerificationList
    {
        public StockItemFreezeVerificationList()
        {
            StockItemFreezeVerificationListOut = new List<StockItemFreezeVerificationEntity>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<StockItemFreezeVerificationEntity> StockItemFreezeVerificationListOut { get; set; }
    }

    /// <summary>
    /// Input for a freeze check at one store location. ItemIdDictionary is a List of Id and Status
    /// pairs rather than a dictionary, so it keeps order and allows the same Id more than once.
    /// </summary>
    public class StockItemFreezeVerificationQueryString
    {
        public int OrgId { get; set; }
        public int StoreLocationId {  get; set; }
        public List<StockItemFreezeVerificationEntity> ItemIdDictionary { get; set; }
    }

    #endregion 

    #region StockInwardDetailImportFileFormat

    /// <summary>
    /// Every field is a string so that raw cell text from an imported file can be held before any
    /// parsing; numbers and dates such as InwardQuantity or ExpiryDate must be converted by the
    /// caller, where bad text can then fail.
    /// </summary>
    public class StockInwardDetailDataEntityImportFileFormat
    {
        public string StockItemName { get; set; }
        public string InwardQuantity { get; set; }
        public string TotalInwardValue { get; set; }
        public string BatchNo { get; set; }
        public string ExpiryDate { get; set; }
        public string ManufacturingDate { get; set; }

    }

    /// <summary>
    /// Holds the whole pasted text as one string, before it is split into rows.
    /// </summary>
    public class StockInwardPasteToGridFromString
    {
        public string TxtCopied { get; set; }
    }
    /// <summary>
    /// Inward detail passed as a single string instead of a typed list.
    /// </summary>
    public class StockInwardDetailData
    {
        public string StockInwardDetail { get; set; }
    }
    /// <summary>
    /// Lookup input for one item detail; the ids are non-nullable, so 0 stands for an id that was
    /// not supplied.
    /// </summary>
    public class StockItemDetailGetQuerystring
    {
        public int StoreLocationId {  get; set; }
        public int StockBatchId { get; set; }
        public int StockItemId { get; set; }
        public string ItemCode {  get; set; }
        public string ItemTitle {  get; set; }
        
    }


    #endregion


    #region StockStatus

    /// <summary>
    /// Used for stock status both as filter input and as a result row: it mixes criteria such as
    /// FilterValue, ExpireDays and ItemNameLike with figures such as Quantity, ReOrderPoint and
    /// SafetyStock, and embeds a Department and a StockEnquiryItem object, which stay null until
    /// assigned.
    /// </summary>
    public class StockStatusQueryString
    {
        public int StockItemId { get; set; }
        public string StockItemCode { get; set; }
        public string StockItemName { get; set; }
        public decimal Quantity { get; set; }
        public decimal ReOrderPoint { get; set; }
        public int LocationId { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public decimal SafetyStock { get; set; }
        public decimal MaximumInventory { get; set; }
        public Department Department { get; set; }
        public StockEnquiryItem StockItem { get; set; }
        public int MainGroupId { get; set; }
        public int SubGroupId { get; set; }
        public int DepartmentId { get; set; }
        public string StoreLocationName { get; set; }
        public string UOM { get; set; }
        public decimal  ReOrderQuantity { get; set; }
        public long UserId { get; set; }
        public int FilterValue { get; set; }
        public DateTime ExpiryDate { get; set; }
        public int ExpireDays { get; set; }
        public string BatchName { get; set; }
        public int Days { get; set; }
        public bool IsCritical { get; set; }
        public bool IsFirstAdd { get; set; }
        public int ItemCatagoryId { get; set; }
        public int StockBatchId { get; set; }

        public bool IsBatchWiseTracking { get; set; }
        /// <summary>
        /// OtherLocationSourceTypeId is a short, so it holds values from -32768 to 32767, whereas
        /// OtherLocationSourceId is a full int.
        /// </summary>
        public short OtherLocationSourceTypeId { get; set; }
        public int OtherLocationSourceId { get; set; }
        public string SourceType { get; set; }
        public string FirstAid { get; set; }
        public string AmbulanceCode { get; set; }
        public int VendorId {  get; set; }
        public string ItemNameLike {  get; set; }
        public bool IsActive {  get; set; }
        public string TagList {  get; set; }
    }
    public class StockStatusList
    {
        /// <summary>
        /// Creates the list of StockStatus rows empty, so a caller can iterate StockStatusListOut
        /// even when nothing matched.
        /// </summary>
        public StockStatusList()
        {
            StockStatusListOut = new List<StockStatus>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<StockStatus> StockStatusListOut { get; set; }
    }



    #endregion

    #region ItemMaster Dtos

    /// <summary>
    /// Minimal id and title pair for item pickers.
    /// </summary>
    public class ItemMaster
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
    public class ItemMasterList
    {
        public ItemMasterList()
        {
            ItemMasterListOut = new List<ItemMaster>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<ItemMaster> ItemMasterListOut { get; set; }
    }
    #endregion

    /// <summary>
    /// Both members are strings, Id included, so numeric ids arrive as text and must be parsed
    /// before numeric use.
    /// </summary>
    public class TextValue
    {
        public string Id { get; set; }
        public string Code { get; set; }
    }
    public class TextValueList
    {
        public TextValueList()
        {
            TextValueListOut = new List<TextValue>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<TextValue> TextValueListOut { get; set; }
    }

    /// <summary>
    /// Input for prefix lookups: PrefixText is the typed text and ContextKey qualifies it, scoped
    /// by OrgId and LocationId.
    /// </summary>
    public class TextValueQueryString
    {
        public string PrefixText { get; set; }
        public string ContextKey { get; set; }
        public int OrgId { get; set; }
        public int LocationId { get; set; }
    }

    /// <summary>
    /// Othertype and OtherType are two separate properties because C# names are case-sensitive;
    /// setting one leaves the other at 0.
    /// </summary>
    public class BindCommonSearchQueryString
    {
        public int Viewflag { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        
        public string AssetTag { get; set; }

        public string Assetname { get; set; }
        public string AssetTagType { get; set; }
        public int PageIndex { get; set; }
        public string Number { get; set; }
        public long Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string Displaytitle { get; set; }
        public int Othertype { get; set; }
        public string Name { get; set; }
        public int LocationId { get; set; }
        public string Description { get; set; }
        public int OtherType { get; set; }

    }
    /// <summary>
    /// CommonSearchListOut holds a JsonResult, an MVC action result rather than plain data, so the
    /// search result travels already wrapped for an action to return.
    /// </summary>
    public class CommonSearchList
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public JsonResult CommonSearchListOut { get; set; }
    }

    /// <summary>
    /// Autocomplete input; the lowercase count is its own property and, as an int, reads 0 when not
    /// supplied.
    /// </summary>
    public class GetNamesQueryString
    {
        public string PrefixText { get; set; }
        public string ContextKey { get; set; }
        public int count { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public int DocId { get; set; }
        public string AssetTag { get; set; }
        public string Assetname { get; set; }
        public string Number { get; set; }
        public long Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string Displaytitle { get; set; }
        public int Othertype { get; set; }
        public string Name { get; set; }
        public int LocationId { get; set; }
    }
    /// <summary>
    /// Item lookup for purchasing, narrowed by organisation, location and store location with code
    /// or title text.
    /// </summary>
    public class PurchaseItemQueryString
    {
        public int OrgId { get; set; }
        public string ItemCode { get; set; }
        public string ItemTitle { get; set; }
        public int LocationId { get; set; }
        public int StoreLocationId { get; set; }
    }




    #region TransferPickupIssueRequest

    public class StockTransferRequestDetailList
    {
        public StockTransferRequestDetailList()
        {
            // Creates one empty StockTransferRequestDetail object rather than a list, so
            // StockTransferRequestDetailOut is never null unless a caller assigns null.
            StockTransferRequestDetailOut = new StockTransferRequestDetail();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public StockTransferRequestDetail StockTransferRequestDetailOut { get; set; }
    }



    #endregion




    #region stockEnquiryDetail
    /// <summary>
    /// One stock enquiry row for a department. ExpiryDate is nullable, so an item without expiry
    /// carries null; SQuantity is a decimal quantity.
    /// </summary>
    public class StockEnquiryDetailEntity
    {
        public int DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string BatchNumber { get; set; }
        public string UOM { get; set; }
        public string StockItemCode { get; set; }
        public string StockItemName { get; set; }
        public decimal SQuantity { get; set; }
    }

    public class StockEnquiryDetailList
    {
        public StockEnquiryDetailList()
        {
            // Creates the list empty, so a caller can iterate StockEnquiryDetailOut even when the
            // enquiry returns no rows.
            StockEnquiryDetailOut =new List<StockEnquiryDetailEntity>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<StockEnquiryDetailEntity> StockEnquiryDetailOut { get; set; }
    }



    #endregion


    #region AuditActivityLog
    /// <summary>
    /// Outcome of writing an audit log entry, reported as the int AuditActivityLogInserted beside
    /// the status pair.
    /// </summary>
    public class AuditActivityLogList
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public int AuditActivityLogInserted { get; set; }
    }

    #endregion




   
    #region StockInwardRequest
   
    /// <summary>
    /// Stock inward request header used when saving. Id is an int? here but a long? in
    /// StockInwardRequestDataEntity, so ids above int range cannot pass through this class.
    /// CreatedDateTime is non-nullable and reads DateTime.MinValue when unset.
    /// </summary>
    public class StockInwardRequestEntity
    {
        public int? OrgId { get; set; }
        public int? Id { get; set; }
        public string Number { get; set; }
        public int? FromStoreLocationId { get; set; }
        public string RequestedByName { get; set; }
        public string Remark { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long? CreatedUserId { get; set; }
        public int? StatusId { get; set; }
        public string Status { get; set; }
        public int? VendorId { get; set; }
        public string VendorCode { get; set; }
        public string VendorTitle { get; set; }
        /// <summary>
        /// Detail lines for the request as StockInwardRequestDetail objects; not initialized, so it
        /// is null until a caller assigns it.
        /// </summary>
        public List<StockInwardRequestDetail> CheckedStockEnquiryDataList { get; set; }
    }
    public class StockInwardRequestList
    {
        public StockInwardRequestList()
        {
            // Creates the list empty so a caller can iterate StockInwardRequestOut when no
            // requests match.
            StockInwardRequestOut = new List<StockInwardRequest>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<StockInwardRequest> StockInwardRequestOut { get; set; }
    }

    #endregion StockInwardRequest


    #region TIME MANAGEMENT

    public class TimeManagementEntity
    {

    }

    #region LeaveRequest

    /// <summary>
    /// Leave request as sent and shown. Int64 is long, so the ids take the full 64-bit range, while
    /// the period ids, NoOfLeave and StatusId are Int16, whole numbers from -32768 to 32767.
    /// </summary>
    public class LeaveRequestIn
    {
        public Int64 Id { get; set; }
        public Int64 EmployeeId { get; set; }
        public DateTime ReportDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public Int16 FirstDayLeavePeriodId { get; set; }
        public Int16 LastDayLeavePeriodId { get; set; }
        public int LeaveTypeId { get; set; }
        public string LeaveType { get; set; }
        public string LeaveReason { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string FirstDayLeave { get; set; }
        public string LastDayLeave { get; set; }
        /// <summary>
        /// Int16 holds whole numbers only, so a leave count here cannot carry a fraction such as
        /// 1.5 days.
        /// </summary>
        public Int16 NoOfLeave { get; set; }
        public Int16 StatusId { get; set; }
        public string Status { get; set; }
        public string LeaveCancelReason { get; set; }
    }


    /// <summary>
    /// Result of a leave request action, holding only the status pair and no data.
    /// </summary>
    public class LeaveRequestOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }

    #endregion LeaveRequest


    #region LeaveType

    /// <summary>
    /// Leave type record; IsLWP is a plain bool, so an unset value reads as false.
    /// </summary>
    public class LeaveTypeMasterEntity
    {
        public int Id { get; set; }
        public string LeaveTypeCode { get; set; }
        public string LeaveType { get; set; }
        public bool IsLWP { get; set; }
        public int OrgId { get; set; }

    }

    #endregion LeaveType

    #region ShiftChange

    /// <summary>
    /// Shift change request between an employee and a substitute. SubstituteByStatusId and StatusId
    /// are separate ints, so the substitute's answer is tracked apart from the request's own
    /// status.
    /// </summary>
    public class ShiftChangeRequestIn
    {
        public Int64 Id { get; set; }
        public Int64 EmployeeId { get; set; }
        public DateTime ReportDate { get; set; }
        public DateTime FromReportDate { get; set; }
        public DateTime ToReportDate { get; set; }
        public Int64 ShiftRosterId { get; set; }
        public Int64 SubstituteEmployeeId { get; set; }
        public string ShiftChangeReason { get; set; }
        public int SubstituteByStatusId { get; set; }
        public int StatusId { get; set; }
        public string ShiftChangeCancelReason { get; set; }
        public string EmployeeName { get; set; }
        public string SubstituteEmployeeName { get; set; }
        /// <summary>
        /// IsActionByManager and IsActionByAdmin are independent bools; the class does not relate
        /// them, so the reader decides how each combination is handled.
        /// </summary>
        public bool IsActionByManager { get; set; }
        public Int64 SubstituteShiftId { get; set; }
        public bool IsActionByAdmin { get; set; }
        public string SubstituteRejectReason { get; set; }
    }
    #endregion ShiftChange

    #endregion TIME MANAGEMENT
}
