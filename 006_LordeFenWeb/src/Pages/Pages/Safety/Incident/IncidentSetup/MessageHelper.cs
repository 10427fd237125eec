/*
 * A message prefix; its trailing colon and space precede whatever text the caller appends.
 */
namespace LordeFen.Web.Pages.Pages.Safety.Incident.IncidentSetup
{
    public static class MessageHelper
    {
        public const string CONFIG_ALREADY_EXIST = "Configuration already exists: ";
    }
}
