/*
 * Carries one drug dispense line between layers. It holds source and participant identifiers,
 * store location and queue type, and the prescribed drug with dosage, duration and frequency. It
 * also holds quantities, prices, discount, tax and batch-tracking state. It can nest a
 * Prescription and lists of BatchUpdationDetails and OrderEntryDetail, so one instance can move a
 * dispense together with its batches and order entries. No member is computed: every quantity and
 * amount is whatever the caller assigns.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class DrugDispense
    {
        public long SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public long ParticipantSourceTypeId { get; set; }
        public long ParticipantSourceId { get; set; }
        public int StoreLocationId { get; set; }
        public int QueueTypeId { get; set; }
        /// <summary>
        /// Remark and DrugInstruction are declared as nullable strings, unlike DrugCode, DrugName
        /// and Frequency, so readers should expect null in them.
        /// </summary>
        public string? Remark { get; set; }
        public bool IsNotInStore { get; set; }
        public bool IsAllowDirectIssue { get; set; }
        public long DrugDispenseId { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal DiscountAmount { get; set; }
        public int TaxGroupId { get; set; }
        public decimal TaxRate { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        public bool Isobsolete { get; set; }
        public int StockBatchId { get; set; }
        public int Flag { get; set; }
        public int DropDownIndex { get; set; }
        public bool btnVisible { get; set; }
        public long PrescriptionDetailId { get; set; }
        public int DrugStockItemId { get; set; }
        public string DrugCode { get; set; }
        public string DrugName { get; set; }
        public decimal Dosage { get; set; }
        public decimal Duration { get; set; }
        public string Frequency { get; set; }
        public decimal PrescriptionQuantity { get; set; }
        public decimal DispensedQuantity { get; set; }
        /// <summary>
        /// PendingQuantity is stored, not derived from PrescriptionQuantity and DispensedQuantity.
        /// For example, 10 prescribed and 4 dispensed shows 6 pending only if a caller assigns 6.
        /// </summary>
        public decimal PendingQuantity { get; set; }
        public decimal PrescriptionAmount { get; set; }
        public decimal NetAmount { get; set; }
        public decimal StandardPrice { get; set; }
        public bool IsDispensed { get; set; }
        public long DoctorEmployeeId { get; set; }
        public string? DrugInstruction { get; set; }
       
        /// <summary>
        /// These three reference members are nullable and have no initializer, so they are null
        /// until set and must be checked before use.
        /// </summary>
        public Prescription? PrescriptionData { get; set; }
        public List<BatchUpdationDetails>? BatchUpdationDetailsList { get; set; }
        public List<OrderEntryDetail>? OrderEntryDetailList { get; set; }
    }
}
