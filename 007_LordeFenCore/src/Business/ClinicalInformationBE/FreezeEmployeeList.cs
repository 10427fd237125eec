/*
 * Groups request and reply shapes for stock status, item lookups, text-value lookups, common
 * search, stock transfer, audit logging and stock inward requests. They are all nested inside
 * FreezeEmployeeList, which declares no members of its own, so callers name them as, for example,
 * FreezeEmployeeList.StockStatusQueryString. The *QueryString classes carry filters and paging
 * inputs in. The *List classes carry a StatusCode, a StatusMessage and a payload out. Some
 * wrappers create their payload in the constructor, while other reference-type members stay null
 * until assigned. CommonSearchList stores an ASP.NET Core MVC JsonResult, which is what the Mvc
 * import serves.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.MaterialManagementBE;
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class FreezeEmployeeList
    {
        #region  request string

        /// <summary>
        /// This class extends DataTableSearchModel and adds its own AjaxPostModel property. Nothing
        /// here copies values between the inherited members and AjaxPostModel.
        /// </summary>
        public class StockStatusQueryString : DataTableSearchModel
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
            /// <summary>
            /// Department and StockItem are object references left null unless a caller sets them,
            /// unlike the scalar ids beside them.
            /// </summary>
            public Department Department { get; set; }
            public StockEnquiryItem StockItem { get; set; }
            public int MainGroupId { get; set; }
            public int SubGroupId { get; set; }
            public string SubGroup { get; set; }
            public int DepartmentId { get; set; }
            public string StoreLocationName { get; set; }
            public string UOM { get; set; }
            public decimal ReOrderQuantity { get; set; }
            public long UserId { get; set; }
            public int FilterValue { get; set; }
            /// <summary>
            /// ExpiryDate is a DateTime, while FromDate and ToDate further down are strings. Only
            /// those two need parsing, and their format is set by whoever fills them.
            /// </summary>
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
            /// This is an Int16, so it holds only -32768 to 32767. Copying it into an int widens
            /// implicitly, but copying an int into it needs a cast.
            /// </summary>
            public Int16 OtherLocationSourceTypeId { get; set; }
            public int OtherLocationSourceId { get; set; }
            public string SourceType { get; set; }
            public string FirstAid { get; set; }
            public string AmbulanceCode { get; set; }
            public int VendorId { get; set; }
            public string ItemNameLike { get; set; }
            public bool IsActive { get; set; }
            public bool IsZero { get; set; }
            public string TagList { get; set; }
            public int DisplayRecord { get; set; }
            /// <summary>
            /// CountOverTotalRecord and ROWNUMBER are Int64 here, but ROWNUMBER is an int in
            /// ExaminationEntities.
            /// </summary>
            public Int64 CountOverTotalRecord { get; set; }
            public Int64 ROWNUMBER { get; set; }
            public DataTableAjaxPostModel AjaxPostModel { get; set; }
            public string FromDate { get; set; }
            public string ToDate { get; set; }
            public string ItemTitle { get; set; }
            public string ItemCode { get; set; }
            public decimal BalanceQty { get; set; }
            public int ExpiringinInDays { get; set; }
            public int ItemSubGroupId { get; set; }
            public int ItemGroupMainId { get; set; }
            public int ItemCategory { get; set; }
            public int TagMasterId { get; set; }
            public int HospitalStoreId { get; set; }
            public string PrefixText { get; set; }
            public string SortName { get; set; }
            public string SortOrder { get; set; }
            /// <summary>
            /// page and rows are nullable, so null can mean "not supplied" as distinct from 0.
            /// SortName and SortOrder are free strings with no checked values.
            /// </summary>
            public int? page { get; set; }
            public int? rows { get; set; }
        }

        #endregion

        #region  Out

        public class StockStatusList
        {
            /// <summary>
            /// The constructor creates an empty StockStatusListOut. StockStatusEntity is not
            /// created and stays null until assigned, and RecordCount is kept apart from the list's
            /// length.
            /// </summary>
            public StockStatusList()
            {
                StockStatusListOut = new List<StockStatus>();
            }

            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public long RecordCount { get; set; }
            public List<StockStatus> StockStatusListOut { get; set; }
            public StockStatusEntity StockStatusEntity { get; set; }
        }

        public class ItemMaster
        {
            public int Id { get; set; }
            public string Title { get; set; }
        }

        public class ItemMasterList
        {
            /// <summary>
            /// ItemMasterListOut starts empty, but ItemMasterEntity, also a list, starts as null.
            /// </summary>
            public ItemMasterList()
            {
                ItemMasterListOut = new List<ItemMaster>();
            }

            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public List<ItemMaster> ItemMasterListOut { get; set; }
            public List<ItemMasterEntity> ItemMasterEntity { get; set; }
        }

        public class TextValue
        {
            /// <summary>
            /// Id is a string here, not a number, so comparing it with numeric ids needs a
            /// conversion.
            /// </summary>
            public string Id { get; set; }
            public string Code { get; set; }
        }

        public class TextValueList
        {
            /// <summary>
            /// TextValueListOut is created empty by the constructor.
            /// </summary>
            public TextValueList()
            {
                TextValueListOut = new List<TextValue>();
            }

            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public List<TextValue> TextValueListOut { get; set; }
        }

        public class TextValueQueryString
        {
            public string PrefixText { get; set; }
            public string ContextKey { get; set; }
            public int OrgId { get; set; }
            public int LocationId { get; set; }
        }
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
            /// <summary>
            /// Othertype and OtherType are distinct properties because C# names are case-sensitive,
            /// so setting one does not set the other.
            /// </summary>
            public int OtherType { get; set; }
            public bool IsIndividualWithOpd { get; set; }
            public string commonSearchSQLSP { get; set; }
        }
        /// <summary>
        /// CommonSearchListOut holds an already-built MVC JsonResult rather than raw rows. There is
        /// no constructor, so both payload members are null until set.
        /// </summary>
        public class CommonSearchList
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public JsonResult CommonSearchListOut { get; set; }
            public CommonSearchEntity CommonSearchEntity { get; set; }

        }

        /// <summary>
        /// Many members match BindCommonSearchQueryString, but the two classes share no base, so
        /// values must be copied member by member. count is lower-case and defaults to 0.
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
            public int Viewflag { get; set; }
            public string CommonGetSQLSP { get; set; }

        }
        /// <summary>
        /// PageNo and PageSize are plain ints defaulting to 0, and the three date members are
        /// strings. Any default page size or date format is applied by whoever reads them.
        /// </summary>
        public class PurchaseItemQueryString
        {
            public int OrgId { get; set; }
            public string ItemCode { get; set; }
            public string ItemTitle { get; set; }
            public int LocationId { get; set; }
            public int StoreLocationId { get; set; }          
            public string RequestDate { get; set; }
            public string FromDate { get; set; }
            public string ToDate { get; set; }
            public int StoreId { get; set; }
            public int ItemTagId { get; set; }
            public int ItemId { get; set; }
            public int PageNo { get; set; }
            public int PageSize { get; set; }
            public string StockItemCode { get; set; }
            public string StockItemName { get; set; }
        }


        public class StockTransferRequestDetailList
        {
            /// <summary>
            /// The constructor creates a single StockTransferRequestDetail object, not a
            /// collection. StockTransferRequestDetailEntity is not created and stays null until
            /// set.
            /// </summary>
            public StockTransferRequestDetailList()
            {
                StockTransferRequestDetailOut = new StockTransferRequestDetail();
            } 

            #region mandatory properties

            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public StockTransferRequestDetail StockTransferRequestDetailOut { get; set; }
            public StockTransferRequestDetailEntity StockTransferRequestDetailEntity { get; set; }
            #endregion

           
        }



        /// <summary>
        /// This holds a status pair and an int AuditActivityLogInserted, with no collection and no
        /// constructor.
        /// </summary>
        public class AuditActivityLogList
        {  
                public int StatusCode { get; set; }
                public string StatusMessage { get; set; }
                public int AuditActivityLogInserted { get; set; }
                    
        }
        /// <summary>
        /// Most ids here are nullable, so a missing value stays null. HospitalStoreId and
        /// EmployeeId are not nullable and default to 0, and CheckedStockEnquiryDataList is not
        /// created, so it starts as null.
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
            public bool IsSendMail { get; set; }
            public long EmployeeId { get; set; }
            public string Email { get; set; }
            /// <summary>
            /// Email and CombinedEmails are separate strings, and the class does not build one from
            /// the other.
            /// </summary>
            public string CombinedEmails { get; set; }
            /// <summary>
            /// TotalInwardQuantity is text, not a number, so any arithmetic on it needs parsing
            /// first.
            /// </summary>
            public string TotalInwardQuantity { get; set; }
            public List<StockInwardRequestDetail> CheckedStockEnquiryDataList { get; set; }
            public int HospitalStoreId { get; set; }
            public long? UserId { get; set; }
            public int? LocationId { get; set; }
            public bool IsButtonSubmit { get; set; }
        }
        public class StockInwardRequestList
        {
            /// <summary>
            /// The constructor creates an empty StockInwardRequestOut, so readers get an empty list
            /// rather than null until rows are added.
            /// </summary>
            public StockInwardRequestList()
            {
                StockInwardRequestOut = new List<StockInwardRequest>();
            }

            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public List<StockInwardRequest> StockInwardRequestOut { get; set; }
        }

        #endregion
    }

}
