/*
 * Holds a meeting's start and join URLs, each empty rather than null until set.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class TeamMeetingResponse
    {
        public string starturl { get; set; } = string.Empty;
        public string joinurl { get; set; } = string.Empty;
    }
}
