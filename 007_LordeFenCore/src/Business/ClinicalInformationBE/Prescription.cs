/*
 * Holds one prescription record as a plain data object. Private fields behind get/set pairs cover
 * the header: identifiers, patient, doctor, visit, the drug line list and Stat. Auto-properties
 * after them cover item, stock, dosage, frequency and issue details. No member computes, checks or
 * links values, so other code must keep related values consistent. Several names differ only by
 * case, such as PrescriptionID and PrescriptionId, DoctorID and DoctorId, and Flag and flag; C#
 * treats each pair as two separate properties with separate storage.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Prescription
    {
        #region Variables

        private long _PrescriptionID;
        private long _SourceId;
        private string _PID;
        private string _PrescriptionNumber;
        private int _DoctorID;
        private string _DoctorName;
        private string _VisitID;

        /// <summary>
        /// Starts as null rather than an empty list, so a new Prescription has no drug list until
        /// one is assigned; calling Add on PrescriptionDrugDetailsList before that throws
        /// NullReferenceException.
        /// </summary>
        private List<PrescriptionDrugDetails> _PrescriptionDrugDetailsList = null;

        private string _Stat;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets nothing, so numbers start at 0, bools at false, strings and the drug list at null,
        /// and DateTime properties at DateTime.MinValue.
        /// </summary>
        public Prescription()
        {
        }

        #endregion

        #region Properties

        public long PrescriptionID
        {
            get { return _PrescriptionID; }
            set { _PrescriptionID = value; }
        }

        public long SourceId
        {
            get { return _SourceId; }
            set { _SourceId = value; }
        }

        public string PrescriptionNumber
        {
            get { return _PrescriptionNumber; }
            set { _PrescriptionNumber = value; }
        }

        public string PID
        {
            get { return _PID; }
            set { _PID = value; }
        }

        public int DoctorID
        {
            get { return _DoctorID; }
            set { _DoctorID = value; }
        }

        public string DoctorName
        {
            get { return _DoctorName; }
            set { _DoctorName = value; }
        }

        public string VisitID
        {
            get { return _VisitID; }
            set { _VisitID = value; }
        }

        /// <summary>
        /// Returns the stored reference itself, so changes made through the returned list are seen
        /// by this Prescription and by any other holder of the same list.
        /// </summary>
        public List<PrescriptionDrugDetails> PrescriptionDrugDetailsList
        {
            get { return _PrescriptionDrugDetailsList; }
            set { _PrescriptionDrugDetailsList = value; }
        }

        public long CreatedUserId { get; set; }

        public string Stat
        {
            get { return _Stat; }
            set { _Stat = value; }
        }
        public int SourcetypeId { get; set; }
        public int ReturnCode { get; set; }

        #region Before Deciding  Required Drug Information
        /// <summary>
        /// Properties in this region follow the same default rules as the fields above, and none of
        /// them reads or updates the header fields.
        /// </summary>
        public int Id { get; set; }
        public int Number { get; set; }
        public decimal Duration { get; set; }
        public int DurationId { get; set; }
        public long PrescriptiondetailId { get; set; }
        public bool IsDischargePrescription { get; set; }
        public bool IsDispensed { get; set; }
        /// <summary>
        /// Typed long, unlike the int DoctorID above; copying this value into DoctorID needs an
        /// explicit cast, which in an unchecked context drops high bits for values beyond the int
        /// range.
        /// </summary>
        public long DoctorId { get; set; }
        public int StockitemId { get; set; }
        public int DirectIssueCount { get; set; }
        public int DirectIssuedCount { get; set; }
        public int DruginstructionId { get; set; }
        public bool IsDirect { get; set; }
        public string Remark { get; set; }
        public string DrugIstructionName { get; set; }
        public string StockitemName { get; set; }
        public string Title { get; set; }
      
        public bool IsDelete { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsAllowDirectIssue { get; set; }
        public bool IsNotInStore { get; set; }
        public bool IsBatchWiseTracking { get; set; }

        public bool IsGroupItem { get; set; }

        /// <summary>
        /// Nullable, so null (nothing recorded) stays distinct from a dispensed quantity of 0; read
        /// Value only after checking HasValue.
        /// </summary>
        public decimal? DispensedQuantity { get; set; }
        public string StockItemremark { get; set; }

        public decimal NOOfDays { get; set; }

        public decimal Total { get; set; }

        public int PrescriptionFavorateId { get; set; }


        #endregion

        public int OrgId { get; set; }

        public bool Flag { get; set; }

        public int QueueTypeId { get; set; }
        
        public string DrugInstruction { get; set; }
        public string ColorLegend { get; set; }

        public long ParticipantSourceTypeId { get; set; }

        public long ParticipantSourceId { get; set; }

        public long DoctorEmployeeId { get; set; }
        public long EmployeeId { get; set; }
        
        /// <summary>
        /// A second identifier beside PrescriptionID; assigning one leaves the other unchanged.
        /// </summary>
        public long PrescriptionId { get; set; }

        /// <summary>
        /// Non-nullable, so an unset issue date reads as DateTime.MinValue rather than null, and
        /// code testing for a missing date has to compare against that value.
        /// </summary>
        public DateTime DirectIssuedDate { get; set; }

        public int StoreLocationId { get; set; }

        public decimal Dosage { get; set; }
        public int DiseasePrescriptionID { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public decimal IssuedQuantity { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public int DispenseBatchId { get; set; }

        public int LocationId { get; set; }
        public int SubGroupId { get; set; }

        public string DrugReminder { get; set; }
        public string MedicineType { get; set; }
        /// <summary>
        /// This int flag is separate from the bool Flag above, and each keeps its own value.
        /// </summary>
        public int flag { get; set; }

        public decimal DrugQty { get; set; }
        public int DrugFreqId { get; set; }
        public int DrugFreqQty { get; set; }
        public string DrugQtyText { get; set; }
        public string DrugFrequencyText { get; set; }
        public string DrugFrequencyPattern { get; set; }
        public string DrugScheduleText { get; set; }
        public int DrugScheduleId { get; set; }
        public decimal DrugTotal { get; set; }
        public string EmployeeOtherName { get; set; }

        public int UnitId { get; set; }
        public string Unit { get; set; }
        public string UOM { get; set; }


        #endregion
    }
}
