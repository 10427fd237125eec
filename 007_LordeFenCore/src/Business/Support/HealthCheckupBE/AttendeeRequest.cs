/*
 * Carries an attendee's address and name, either of which may be null.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class AttendeeRequest
    {
        public string? Address { get; set; }
        public string? Name { get; set; }
    }
}
