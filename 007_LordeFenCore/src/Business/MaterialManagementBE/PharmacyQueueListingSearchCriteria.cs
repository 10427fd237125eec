/*
 * Holds the filters for the pharmacy queue: queue type, prescribed date, employee code, patient
 * name, doctor, a date range, dispense date and user, setup, and four flags choosing which
 * dispense states to show.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class PharmacyQueueListingSearchCriteria
    {
        public int QueueType { get; set; }
        public DateTime PrescribedDateTime { get; set; }
        public string EmployeeCode { get; set; }
        public string PatientName { get; set; }
        public long DoctorEmplyeeId { get; set; }
        public bool IsShowDispensed { get; set; }
        public bool IsShowVoid { get; set; }
        public bool IsShowPartiallyDispensed { get; set; }
        public bool IsShowTobeDispensed { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        /// <summary>
        /// DispenseDate is the only nullable date here, so it can be left unset. FromDate and
        /// ToDate fall back to DateTime.MinValue.
        /// </summary>
        public DateTime? DispenseDate { get; set; }
        public int SetupId { get; set; }

        public string DispenseBy { get; set; }
    }
}
