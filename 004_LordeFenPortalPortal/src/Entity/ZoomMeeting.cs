/*
 * Data for joining a Zoom meeting: the redirect request with meeting and API credentials, the
 * reply with a signature, API key and redirect URL, and the inputs for building that signature.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class ZoomMeetingRedirectIn
    {
        public string Type { get; set; }
        public string IntegrationType { get; set; }
        public string MeetingId { get; set; }
        public string MeetingPassword { get; set; }
        public string UserName { get; set; }
        public string APIKey { get; set; }
        public string APISecret { get; set; }
    }

    public class ZoomMeetingRedirectOut
    {
        public string Signature { get; set; }
        public string APIKey { get; set; }
        public string RedirectUrl { get; set; }
    }

    public class ZoomSignature
    {
        public string ApiKey { get; set; }
        public string ApiSecret { get; set; }
        /// <summary>
        /// Held as a long here, whereas ZoomMeetingRedirectIn carries the meeting id as a string.
        /// </summary>
        public long MeetingNumber { get; set; }
        public int Role { get; set; }
    }
}
