/*
 * Holds employee, appointment, status and file name values as settable properties with no logic or
 * checks; AppointmentDate is a string, so no date format is enforced.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class AssignEmployeeReview
    {
        public long Id { get; set; }
        public long ProviderAppointmentId { get; set; }
        public long PatientSourceId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int StatusTypeId { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
        public long RoundGroupId { get; set; }
        public string AppointmentNumber { get; set; }
        public string ProviderName { get; set; }
        public string AppointmentDate { get; set; }
        public int configId { get; set; }
        public string FileName { get; set; }
    }
}
