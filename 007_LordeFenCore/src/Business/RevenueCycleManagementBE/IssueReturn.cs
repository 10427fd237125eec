/*
 * Carries an issue return: items handed out earlier that are now being returned to a store
 * location. IssueReturn is the header, with number, date, returner, target location and remarks.
 * It also holds single-item fields and a list of IssueReturnDetail rows. Each detail row pairs an
 * issued quantity with a return quantity for one batch and item, along with reason and expiry.
 * Item is a separate lookup of an item's type, category, department, prices and tax settings. None
 * of the classes calculates or checks anything, so totals and limits are left to the code that
 * fills them.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.RevenueCycleManagementBE
{
   public class IssueReturn
    {
        public long IssueReturnId { get; set; }
        public long SourceId { get; set; }
        public long IssueReturnDetailId { get; set; }
        public string IssueReturnNumber { get; set; }
        public DateTime IssueReturnDate { get; set; }
        public string ReturnedByName { get; set; }
        public int ToStoreLocationId { get; set; }
        public string ToStoreLocationName { get; set; }
        public string Remarks { get; set; }
        public long CreatedUserId { get; set; }
        public int RegistrationId { get; set; }
        public long ParticipantSourceId { get; set; }
        public int ParticipantSourceTypeId { get; set; }
        public string Code { get; set; }

        public decimal ReturnQuantity { get; set; }
        public decimal ReturnedQuantity { get; set; }
        public string ItemCode {  get; set; }
        public string ItemName {  get; set; }
        public long DispenseBatchId { get; set; }
        public long PrescriptionId { get; set; }
        public int ItemId { get; set; }

        public int BatchId { get; set; }
        /// <summary>
        /// This list is null until it is assigned. It holds the detail rows that belong to this
        /// header.
        /// </summary>
        public List<IssueReturnDetail> IssueReturnDetailDataList { get; set; }
        public int OrgId { get; set; }
    }


    public class IssueReturnDetail
    {
        public long IssueReturnDetailId { get; set; }
        public long IssueReturnId { get; set; }
        public long DispenseBatchId { get; set; }
        public int OrderEntryId { get; set; }
        /// <summary>
        /// Nothing in this class keeps ReturnQuantity within IssuedQuantity. A row with 5 issued
        /// and 7 returned is stored as given.
        /// </summary>
        public decimal IssuedQuantity { get; set; }
        public decimal ReturnQuantity { get; set; }
        public int ReasonId { get; set; }
        public int ItemId { get; set; }
        public string ItemCode {  get; set; }
        public string ItemName {  get; set; }
        public int ItemSourceTypeId { get; set; }
        public string BatchNumber { get; set; }
        public int BatchId { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string ReasonName { get; set; }
        /// <summary>
        /// These totals are plain fields. They are not summed from other rows here, so they only
        /// stay in step with the rows if the caller keeps them so.
        /// </summary>
        public decimal TotalIssuedQuantity { get; set; }
        public decimal TotalReturnQuantity { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        public int ConsignmentLocationId { get; set; }
        public long PrescriptionID { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public int StoreLocationId { get; set; }
        public long CreatedUserId { get; set; }
        public int StockItemId { get; set; }
        public int StockBatchId { get; set; }
        public int OrgId { get; set; }
    }

    public class Item
    {
        public int ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public int ItemSourceTypeId { get; set; }

        public int ItemTypeId { get; set; }
        public string ItemTypeCode { get; set; }
        public string ItemTypeDescription { get; set; }

        /// <summary>
        /// A plain flag, false unless it is set.
        /// </summary>
        public bool IsBatchWiseTrackingAvailableForStockItem { get; set; }

        public int ItemCategoryId { get; set;  }
        public string ItemCategoryCode { get; set; }
        public string ItemCategoryDescription { get; set; }

        public decimal StandardPrice { get; set; }

        /// <summary>
        /// These sit beside StandardPrice with no rule here that ties the three together. Each must
        /// be filled on its own.
        /// </summary>
        public decimal PriceInPatient { get; set; }
        public decimal PriceOutPatient { get; set; }

        public int TaxGroupId { get; set;  }
        public int RateTypeId { get; set;  }
        public decimal LuxuryTaxRate { get; set; }


        public int DepartmentId { get; set;}
        public string DepartmentCode { get; set; }
        public string DepartmentDescription { get; set; }
    }

}
