namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    /// <summary>
    /// A Teams meeting to create in the host employee's calendar: times are texts in TimeZone.
    /// </summary>
    public class RequestTeamsMeeting
    {
        public long HostEmployeeId { get; set; }
        public long OrgId { get; set; }
        public string Subject { get; set; }
        public string BodyContent { get; set; }
        public string StartDateTime { get; set; }
        public string EndDateTime { get; set; }
        public string TimeZone { get; set; }
        public string Location { get; set; }
        public List<MeetingAttendee> Attendees { get; set; } = new List<MeetingAttendee>();
    }

    public class MeetingAttendee
    {
        public string Address { get; set; }
        public string Name { get; set; }
    }
}
