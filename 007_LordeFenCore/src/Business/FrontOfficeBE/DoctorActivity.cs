/*
 * A settable record of one doctor activity on ActivityDate, typed by ActivityId, with creating and
 * updating users.
 */
namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class DoctorActivity
    {
        public DateTime ActivityDate { get; set; }
        public long DoctorId { get; set; }
        /// <summary>
        /// Start and end times are strings, not TimeSpan values.
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public int OrgId { get; set; }
        public long CreatedBy { get; set; }
        public int ActivityId { get; set; }
        public bool IsObsolete { get; set; }
        public long UpdatedBy { get; set; }
        public long DoctorActivityId { get; set; }
    }
}
