/*
 * Carries one order entry line for billing. It holds item, pricing, discount, tax, corporate and
 * patient shares, doctor, departments and audit data. It links to its batch draws through
 * OrderEntryBatchDetail rows. It also links to material batch data through BatchUpdationDetails,
 * from the material management namespace imported here. No amount is worked out in the class;
 * every price, tax and total is stored as the caller sets it. The copy constructor clones a line
 * for reuse, which is the only behaviour the class has.
 */
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.RevenueCycleManagementBE
{
    public class OrderEntryDetail
    {
        #region Dproperty 
        /// <summary>
        /// SourceTypeId and SourceId together name the record this line belongs to.
        /// OrderSourceTypeId and OrderSourceId below name where the order itself came from.
        /// </summary>
        public int SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public bool IsOutSource { get; set; }
        public long Id { get; set; }
        public int CorporateId { get; set; }
        public int PrivilegeId { get; set; }
        public int ServiceChargeTypeId { get; set; }
        public int OrderSourceScreenId { get; set; }
        public int OrderSourceTypeId { get; set; }
        public long OrderSourceId { get; set; }
        public int ItemId { get; set; }
        public int ItemSourceTypeId { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public bool IsBilled { get; set; }
        public bool IsFromIssueReurn { get; set; }
        public int TaxId { get; set; }
        public int RateTypeId { get; set; }
        public decimal StandardPrice { get; set; }
        public decimal LuxuryTaxRate { get; set; }
        /// <summary>
        /// Quantity is a whole number, but FPSQuantity further down is a decimal. Any fractional
        /// amount can only live in the latter.
        /// </summary>
        public int Quantity { get; set; }
        public bool IsDebtorCovered { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal TotalDiscountAmount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal TotalTaxAmount { get; set; }
        public decimal TaxRate { get; set; }
        /// <summary>
        /// NettUnitPrice, Amount, NettAmount and the Total fields are not derived here from
        /// UnitPrice, Quantity, discount or tax. Changing one value leaves the others as they were.
        /// </summary>
        public decimal NettUnitPrice { get; set; }
        public decimal Amount { get; set; }
        public decimal NettAmount { get; set; }
        public decimal TotalNettAmount { get; set; }
        public bool DisplayDiscountAmountOnBill { get; set; }
        /// <summary>
        /// These split the line between corporate and patient. Nothing in the class checks that the
        /// two parts add up to an amount.
        /// </summary>
        public decimal CorporateOrderEntryAmount { get; set; }
        public decimal PatientOrderEntryAmount { get; set; }
        public decimal CorporateOrderEntryAmountWithDiscount { get; set; }
        public decimal PatientOrderEntryAmountWithDiscount { get; set; }
        public decimal TotalCorporateOrderEntryAmount { get; set; }
        public decimal TotalPatientOrderEntryAmount { get; set; }
        public long DoctorEmployeeId { get; set; }
        public string DoctorCode { get; set; }
        public string DoctorName { get; set; }
        public int OrderDepartmentId { get; set; }
        public string OrderDepartmentCode { get; set; }
        public string OrderDepartmentName { get; set; }
        public int ServiceDepartmentId { get; set; }
        public string ServiceDepartmentCode { get; set; }
        public string ServiceDepartmentName { get; set; }
        public string Remarks { get; set; }
        public int DeleteReasonId { get; set; }
        public string DeleteReason { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsObsoleteFromOrderEntry { get; set; }
        /// <summary>
        /// A plain flag with no tie to whether the batch list below holds any rows.
        /// </summary>
        public bool IsBatchDetailsAvialble { get; set; }        
        /// <summary>
        /// Both lists are null until assigned.
        /// </summary>
        public List<OrderEntryBatchDetail> OrderEntryBatchDetailDataList { get; set; }
        public List<BatchUpdationDetails> BatchUpdationDetailsDataList { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public decimal FPSQuantity { get; set; }
        #endregion
        public OrderEntryDetail()
        {
        }

        /// <summary>
        /// Builds a new line from the properties assigned below. IsOutSource, IsFromIssueReurn,
        /// DisplayDiscountAmountOnBill, IsBatchDetailsAvialble, ServiceDepartmentId,
        /// ServiceDepartmentCode, ServiceDepartmentName and BatchUpdationDetailsDataList are not
        /// among them, so they keep their defaults in the copy. A null argument throws
        /// NullReferenceException at the first read.
        /// </summary>
        public OrderEntryDetail(OrderEntryDetail OrderDetailEntryObject)
        {
            this.Id = OrderDetailEntryObject.Id;
            this.SourceTypeId = OrderDetailEntryObject.SourceTypeId;
            this.SourceId = OrderDetailEntryObject.SourceId;
            this.CorporateId = OrderDetailEntryObject.CorporateId;
            this.PrivilegeId = OrderDetailEntryObject.PrivilegeId;
            this.ServiceChargeTypeId = OrderDetailEntryObject.ServiceChargeTypeId;
            this.OrderSourceScreenId = OrderDetailEntryObject.OrderSourceScreenId;
            this.OrderSourceTypeId = OrderDetailEntryObject.OrderSourceTypeId;
            this.OrderSourceId = OrderDetailEntryObject.OrderSourceId;
            this.ItemId = OrderDetailEntryObject.ItemId;
            this.ItemSourceTypeId = OrderDetailEntryObject.ItemSourceTypeId;
            this.ItemCode = OrderDetailEntryObject.ItemCode;
            this.ItemDescription = OrderDetailEntryObject.ItemDescription;
            this.IsBilled = OrderDetailEntryObject.IsBilled;
            this.TaxId = OrderDetailEntryObject.TaxId;
            this.RateTypeId = OrderDetailEntryObject.RateTypeId;
            this.StandardPrice = OrderDetailEntryObject.StandardPrice;
            this.LuxuryTaxRate = OrderDetailEntryObject.LuxuryTaxRate;
            this.Quantity = OrderDetailEntryObject.Quantity;
            this.IsDebtorCovered = OrderDetailEntryObject.IsDebtorCovered;
            this.UnitPrice = OrderDetailEntryObject.UnitPrice;
            this.DiscountPercentage = OrderDetailEntryObject.DiscountPercentage;
            this.DiscountAmount = OrderDetailEntryObject.DiscountAmount;
            this.TotalDiscountAmount = OrderDetailEntryObject.TotalDiscountAmount;
            this.TaxAmount = OrderDetailEntryObject.TaxAmount;
            this.TotalTaxAmount = OrderDetailEntryObject.TotalTaxAmount;
            this.TaxRate = OrderDetailEntryObject.TaxRate;
            this.NettUnitPrice = OrderDetailEntryObject.NettUnitPrice;
            this.Amount = OrderDetailEntryObject.Amount;
            this.NettAmount = OrderDetailEntryObject.NettAmount;
            this.TotalNettAmount = OrderDetailEntryObject.TotalNettAmount;
            this.CorporateOrderEntryAmount = OrderDetailEntryObject.CorporateOrderEntryAmount;
            this.PatientOrderEntryAmount = OrderDetailEntryObject.PatientOrderEntryAmount;
            this.TotalCorporateOrderEntryAmount = OrderDetailEntryObject.TotalCorporateOrderEntryAmount;
            this.TotalPatientOrderEntryAmount = OrderDetailEntryObject.TotalPatientOrderEntryAmount;
            this.DoctorEmployeeId = OrderDetailEntryObject.DoctorEmployeeId;
            this.DoctorCode = OrderDetailEntryObject.DoctorCode;
            this.DoctorName = OrderDetailEntryObject.DoctorName;
            this.OrderDepartmentId = OrderDetailEntryObject.OrderDepartmentId;
            this.OrderDepartmentCode = OrderDetailEntryObject.OrderDepartmentCode;
            this.OrderDepartmentName = OrderDetailEntryObject.OrderDepartmentName;
            this.Remarks = OrderDetailEntryObject.Remarks;
            this.DeleteReasonId = OrderDetailEntryObject.DeleteReasonId;
            this.DeleteReason = OrderDetailEntryObject.DeleteReason;
            this.IsObsolete = OrderDetailEntryObject.IsObsolete;
            this.IsObsoleteFromOrderEntry = OrderDetailEntryObject.IsObsoleteFromOrderEntry;
            this.CreatedUserId = OrderDetailEntryObject.CreatedUserId;
            this.CreatedDateTime = OrderDetailEntryObject.CreatedDateTime;
            this.UpdatedUserId = OrderDetailEntryObject.UpdatedUserId;
            this.UpdatedDateTime = OrderDetailEntryObject.UpdatedDateTime;
            this.CorporateOrderEntryAmountWithDiscount = OrderDetailEntryObject.CorporateOrderEntryAmountWithDiscount;
            this.PatientOrderEntryAmountWithDiscount = OrderDetailEntryObject.PatientOrderEntryAmountWithDiscount;
            this.FPSQuantity = OrderDetailEntryObject.FPSQuantity;
            // Only the list reference is copied, so both lines share one list object. Adding a
            // batch row through the copy also shows up in the source line.
            this.OrderEntryBatchDetailDataList = OrderDetailEntryObject.OrderEntryBatchDetailDataList;
        }
    }
}
