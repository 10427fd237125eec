/*
 * Describes one drug line on a point-of-sale bill. It holds the drug and its codes, batch
 * tracking, privilege and service charge, and the prescription link with dosage, frequency and
 * duration as both ids and text. It also holds tax group and rates, prescribed and sold
 * quantities, prices, discounts, taxes and the batch breakdown. Quantities are int here, so they
 * cannot hold fractions, unlike the decimal quantities on DrugDispense. Every amount and total is
 * stored as given. None is derived from Quantity and UnitPrice inside the class.
 */
using LordeFen.Core.Business.MaterialManagementBE;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class PointOfSaleDrugDetail
    {
        public int Id { get; set; }
        public int PointOfSaleId { get; set; }
        public int DrugId { get; set; }
        public string DrugCode { get; set; }
        public string DrugDescription { get; set; }
        public string UniversalProductCode { get; set; }
        public int DrugSourceTypeId { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        public bool IsDrug { get; set; }
        public int PrivilegeId { get; set; }
        public int ServiceChargeTypeId { get; set; }
        public int PrescriptionDetailId { get; set; }
        public int DosageId { get; set; }
        public string Dosage { get; set; }
        public int FrequencyId { get; set; }
        public string Frequency { get; set; }
        public int DurationId { get; set; }
        public string Duration { get; set; }
        public bool IsPrivilegeCovered { get; set; }
        public int TaxGroupId { get; set; }
        public int RateTypeId { get; set; }
        public decimal TaxRate { get; set; }
        public decimal StandardPrice { get; set; }
        public decimal LuxuryTaxRate { get; set; }
        public int PrescribedQuantity { get; set; }
        public int Quantity { get; set; }
        public decimal LastPurchasePrice { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal TotalDiscountAmount { get; set; }
        public decimal TotalTaxAmount { get; set; }
        public decimal NetPrice { get; set; }
        public decimal Amount { get; set; }
        public decimal NetAmount { get; set; }
        /// <summary>
        /// Batches appear twice, as PointOfSaleDrugBatchDetail entries and as BatchUpdationDetails
        /// entries. Both lists are null until assigned.
        /// </summary>
        public List<PointOfSaleDrugBatchDetail> PointOfSaleDrugBatchDetailDataList { get; set; }
        public List<BatchUpdationDetails> BatchUpdationDetailsDataList { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }

   

}
