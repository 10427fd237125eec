/*
 * A settable record of a doctor's absence from StartDate to EndDate with a reason; nothing here
 * checks that the range is ordered.
 */
namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class DoctorAbsent
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public long DoctorId { get; set; }
        public string Reason { get; set; }
        public long CreatedBy { get; set; }
        public bool IsObsolete { get; set; }
        public int OrgId { get; set; }
        public long DoctorAbsentId { get; set; }
    }
}
