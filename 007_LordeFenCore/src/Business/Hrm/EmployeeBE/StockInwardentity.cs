/*
 * Groups the stock-inward data shapes as nested classes of one container. Query-string classes
 * carry filters in, and entity classes carry inward headers, detail lines, batches, item masters
 * and inward requests. List and response classes wrap results with a StatusCode and StatusMessage.
 * A header such as StockInwardEntity or StockInwardRequestDataEntity carries its lines as a child
 * list, so one object can describe a whole document. The static using directive lets code in this
 * file name the nested types without qualification. The only logic is in constructors that create
 * empty result lists.
 */
using System;
using System.Collections.Generic;
using static LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity;
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    /// <summary>
    /// StockInwardentity has no data members, only nested types, so code elsewhere names each one
    /// as StockInwardentity.X unless it adds its own static using.
    /// </summary>
    public class StockInwardentity
    {

        /// <summary>
        /// The nullable ids and dates let an absent filter be told apart from zero. Status and the
        /// three Is flags are plain bools, so they always carry a value and default to false.
        /// </summary>
        public class StockInwardQueryString
        {
            public string InwardNo { get; set; }
            public DateTime? FromDate { get; set; }
            public DateTime? ToDate { get; set; }
            public string POReference { get; set; }
            public string InvoiceReference { get; set; }
            public bool Status { get; set; }
            public int? StockItemId { get; set; }
            public int? LocationId { get; set; }
            public int? OrgId { get; set; }
            public int? StoreLocationId { get; set; }
            public int? VendorId { get; set; }
            public long? Id { get; set; }
            public string Number { get; set; }
            public bool IsFromImportButtonClick { get; set; }
            public bool IsBeforeImportClick { get; set; }
            public bool IsForGeneral { get; set; }
            public string StockInwardRequestNumber { get;set; }
        }
        /// <summary>
        /// Id, UserId and the location ids are nullable, so they can be absent rather than zero.
        /// StatusId is a plain int that defaults to 0.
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
            public int? venderId { get; set; }
            public string VendorCode { get; set; }
            public string venderName { get; set; }
            public string ItemName { get; set; }
            public string ItemCode { get; set; }
            public int? VendorId { get; set; }               
            /// <summary>
            /// StockInwardDetailDataList has no initialiser, so it stays null until assigned and
            /// readers must check for null before iterating.
            /// </summary>
            public List<StockInwardDetailEntity> StockInwardDetailDataList { get; set; } 
            public string StockBatchDetailXml { get; set; }
            public string RecordDetail { get; set; }
            public int StatusId { get; set; }
            public bool IsCompleteRequest { get; set; }
        }

        /// <summary>
        /// The constructor creates an empty StockInwardListOut, so a new instance reports zero rows
        /// instead of a null list; StatusCode and StatusMessage start as 0 and null.
        /// </summary>
        public class StockInwardList
        {
            public StockInwardList()
            {
                StockInwardListOut = new List<StockInwardEntity>();
            }
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public List<StockInwardEntity> StockInwardListOut { get; set; }

        }
        /// <summary>
        /// Quantities, prices and costs are decimal, so fractional amounts such as 2.5 units keep
        /// exact base-10 precision. TotalInwardQuantity is the only nullable decimal in this class,
        /// and ExpiryDate and ManufacturingDate are nullable dates.
        /// </summary>
        public class StockInwardDetailEntity
        {

            public long Id { get; set; }
            public long StockInwardId { get; set; }
            public long? StockInwardRequestDetailId { get; set; }
            public int StockItemId { get; set; }
            public int StockBatchId { get; set; }
            public decimal InwardQuantity { get; set; }
            public decimal AvailableQuantity { get; set; }
            public string Remark { get; set; }
            public string StockItemCode { get; set; }
            public long StockInwardBatchId { get; set; }

            public string StockItemName { get; set; }
            public string ItemSubGroupName { get; set; }
            public decimal? TotalInwardQuantity { get; set; }

            public string UOM { get; set; }
            public decimal RequestedQuantity { get; set; }
            public decimal Quantity { get; set; }
            public decimal WeightedAverageCost { get; set; }  
            public bool IsFreezed { get; set; }
            public bool IsBatchWiseTracking { get; set; }
            public string BatchName { get; set; }
            public bool IsCSSD { get; set; }
            public bool IsLinen { get; set; }
            public decimal InwardValue { get; set; }
            public decimal UnitPrice { get; set; }
            public decimal TotalInwardValue { get; set; }

            public bool Selected { get; set; }

            public int OrgId { get; set; }
            public long CreatedUserId { get; set; }
            public DateTime? ExpiryDate { get; set; }
            public DateTime? ManufacturingDate { get; set; }
            public string POReference { get; set; }

            public string InvoiceReference { get; set; }
            /// <summary>
            /// BatchNo is a string here but an int on StockBatchEntity, so copying between the two
            /// needs a numeric parse that fails on text such as "B12".
            /// </summary>
            public string BatchNo { get; set; }

           
            public int VendorId { get; set; }
           
            public string VendorCode { get; set; } 
           
            public string venderName { get; set; }

            public string CanEdit { get; set; }
            /// <summary>
            /// GST is an int, so a fractional rate such as 2.5 cannot be stored here without
            /// rounding first.
            /// </summary>
            public int GST { get; set; }

        }
        /// <summary>
        /// The ids and flags are non-nullable, so unset values read as 0 or false. SafetyStock,
        /// DrawSize and DurgDosageQty are decimals.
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
            public int StockItemCategoryId { get; set; }
            public bool IsBatchWiseTracking { get; set; }
            public int IssueStockUomId { get; set; }
            public int ItemSubGroupId { get; set; }
            public string ItemSubGroupName { get; set; }
            public decimal SafetyStock { get; set; }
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
            public bool IsDangerousDrug{ get; set; }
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
            public StockItemMasterList()
            {
                StockItemMasterEntityOut = new List<StockItemMasterEntity>();
            }
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public List<StockItemMasterEntity> StockItemMasterEntityOut { get; set; }

        }
        /// <summary>
        /// ColumnIndex gives a field's position and IsRequired marks whether a value must be
        /// present; this class stores both but enforces neither.
        /// </summary>
        public class ImportFieldMasterEntity
        {
            public int Id { get; set; }
            public string FunctionalityName { get; set; }
            public string FieldName { get; set; }
            public int ColumnIndex { get; set; }
            public bool IsRequired { get; set; }
        }
        public class ImportFieldMasterList
        {
            public ImportFieldMasterList()
            {
                ImportFieldMasterEntityOut = new List<ImportFieldMasterEntity>();
            }
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public List<ImportFieldMasterEntity> ImportFieldMasterEntityOut { get; set; }

        }

        /// <summary>
        /// StockInwardRequestId is a non-nullable long, so if it is never set it reads as 0, which
        /// cannot be told apart from an id of zero.
        /// </summary>
        public class StockInwardRequestIdRes
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public long StockInwardRequestId { get; set; }
        }
        /// <summary>
        /// StockInwardRequestDetail has no initialiser, so it is null until assigned. StatusID is
        /// numeric and Status is text, and no code here links the two.
        /// </summary>
        public class StockInwardRequestDataEntity
        {
            public long? Id { get; set; }
            public string Number { get; set; }
            public int  FromStoreLocationId { get; set; }
            public string  RequestedByName { get; set; }
            public string Remark { get; set; }
            public DateTime? CreatedDateTime { get; set; }
            public long? CreatedUserId { get; set; }
            public int StatusID { get; set; }
            public string Status { get; set; }
            public int VendorId { get; set; }
            public string VendorCode { get; set; }
            public string VendorTitle { get; set; }
            public List<StockInwardRequestDetailDataEntity> StockInwardRequestDetail { get; set; }
        }

        /// <summary>
        /// RequestedQuantity, StockQuantity and TotalInwardQuantity are decimals, with only the
        /// total nullable. IssueStockUomId is nullable, so an item can lack a unit id.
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
           
            public string ItemSubGroupName { get; set; }
            public string UomCode { get; set; }
            public string UomTitle { get; set; }
            public int? IssueStockUomId { get; set; }
            public bool IsBatchWiseTracking { get; set; }
            public bool IsCSSD { get; set; }
            public bool IsLinen { get; set; }
            public decimal? TotalInwardQuantity { get; set; }
        }
        public class StockInwardRequestDataList
        {
            public StockInwardRequestDataList()
            {
                StockInwardRequestEntityOut = new List<StockInwardRequestDataEntity>();
            }
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public List<StockInwardRequestDataEntity> StockInwardRequestEntityOut { get; set; }

        }
        /// <summary>
        /// Every field is non-nullable, so ExpiryDate and ManufactureDate always hold a real
        /// DateTime. A null ExpiryDate from StockInwardDetailEntity cannot be copied across without
        /// choosing a value for it.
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
            public int BatchNo{ get; set; }
            public int StockInwardDetailId { get; set; }
        }

        /// <summary>
        /// This class and the two response classes after it each carry one result value besides
        /// StatusCode and StatusMessage. IsStockItemFreezed is an int, not a bool, so it can hold
        /// values other than 0 and 1.
        /// </summary>
        public class StockBatchAddUpdateList
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public int StockBatchAddUpdateLogInserted { get; set; }
        }

        public class StockInwardInsertResponse
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public string StockInwardInserted { get; set; }
        }

        public class StockItemFreezeRes
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public int IsStockItemFreezed { get; set; }
        }

        /// <summary>
        /// Remark is declared string?, an annotation that affects only nullable analysis and does
        /// not change how null is stored at run time.
        /// </summary>
        public class StockInwardRequestDetailEntity
        {
            public long? Id { get; set; }
            public long? StockInwardRequestId { get; set; }
            public int StockItemId { get; set; }
            public decimal RequestedQuantity { get; set; }
            public string? Remark { get; set; }
            public decimal InwardQuantity { get; set; }
            public long? UpdatedUserId { get; set; }
            public DateTime? UpdatedDateTime { get; set; }
            public int OrgId { get; set; }
        }

        /// <summary>
        /// RequestNo is a nullable long, so null means the query supplied no request.
        /// </summary>
        public class StockInwardRequestDetailQueryString
        {
            public long? RequestNo { get; set; }
        }

        public class StockInwardRequestDetailList
        {
            public StockInwardRequestDetailList()
            {
                StockInwardRequestDetailEntityOut = new List<StockInwardRequestDetailEntity>();
            }
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public List<StockInwardRequestDetailEntity> StockInwardRequestDetailEntityOut { get; set; }
        }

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
        /// ItemIdDictionary is a List, not a dictionary, so it keeps insertion order, allows
        /// repeated Id values and is null until assigned.
        /// </summary>
        public class StockItemFreezeVerificationQueryString
        {
            public int OrgId { get; set; }
            public int StoreLocationId { get; set; }
            public List<StockItemFreezeVerificationEntity> ItemIdDictionary { get; set; }
        }

        /// <summary>
        /// Every field is a string, so an imported row keeps its cell text as read. An
        /// InwardQuantity of "12.5" must be parsed to 12.5m before it can fill
        /// StockInwardDetailEntity.InwardQuantity, and text that fails to parse has no typed slot
        /// here.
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
        /// TxtCopied and, below, StockInwardDetail each carry data as a single string; neither
        /// class splits it into rows or typed fields.
        /// </summary>
        public class StockInwardPasteToGridFromString
        {
            public string TxtCopied { get; set; }
        }
        
        public class StockInwardDetailData
        {
            public string StockInwardDetail { get; set; }
        }

        /// <summary>
        /// The ids are non-nullable ints, so an omitted id arrives as 0 rather than null, while
        /// ItemCode and ItemTitle may be null.
        /// </summary>
        public class StockItemDetailGetQuerystring
        {
            public int StoreLocationId { get; set; }
            public int StockBatchId { get; set; }
            public int StockItemId { get; set; }
            public string ItemCode { get; set; }
            public string ItemTitle { get; set; }
        }
    }
}
