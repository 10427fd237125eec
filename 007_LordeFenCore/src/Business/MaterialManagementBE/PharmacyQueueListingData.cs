/*
 * Holds a short pharmacy queue entry: id, code, patient and employee names, relation, and an
 * examination number with a nullable examination date.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class PharmacyQueueListingData
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string PatientName { get; set; }
        public string EmployeeName { get; set; }
        public string Relation { get; set; }
        public DateTime? ExaminationDate { get; set; }
        public string ExaminationNumber { get; set; }
    }
}
