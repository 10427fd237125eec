/*
 * One row of the pharmacy queue. It holds the patient and participant sources, prescribing doctor
 * and store location, and the prescription id, number and date. It also holds setup and status,
 * examination and prescribed times, department, visit and registration details, dispensed
 * quantity, direct-issue counts with the last direct-issue date, and who dispensed and when.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class PharmacyQueueListing
    {
        public long ParticipantSourceTypeId { get; set; }
        public long ParticipantSourceId { get; set; }
        public long DoctorEmployeeId { get; set; }        
        public long CreatedUserId { get; set; }        
        /// <summary>
        /// StoreLocationId and PrescriptionId are long here, while DrugDispense holds
        /// StoreLocationId as int.
        /// </summary>
        public long StoreLocationId { get; set; }
        public long PrescriptionId { get; set; }        
        public int SetupId { get; set; }
        public int StatusId { get; set; }
        public DateTime ExaminationDate { get; set; }
        public long SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public string PatientName { get; set; }
        public string EmployeeCode { get; set; }
        public string VisitNumber { get; set; }
        public string WardRoomBedInfo { get; set; }
        public string EmployeeName { get; set; }
        public DateTime PrescribedTime { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        public int VisitStatus { get; set; }
        public decimal DispensedQuantity { get; set; }
        public string RegistraionNumber { get; set; }

        public int RegistrationStatusId { get; set; }

        public string Relation { get; set; }

        public int DirectIssueCount { get; set; }
        public int DirectIssuedCount { get; set; }
        /// <summary>
        /// DirectIssuedDate is nullable, so a row with no direct issue can carry null. The
        /// non-nullable dates here default to DateTime.MinValue instead.
        /// </summary>
        public DateTime? DirectIssuedDate { get; set; }
        public DateTime PrescriptionDate { get; set; }
        public long PrescriptionNumber { get; set; }
        public long RecordSourceId { get; set; }

        /// <summary>
        /// DispenseDate is a string, not a DateTime, so it travels as already formatted text.
        /// </summary>
        public string DispenseDate { get; set; }

        public string DispenseBy { get; set; }
    }
}
