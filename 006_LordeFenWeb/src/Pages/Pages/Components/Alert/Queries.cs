namespace LordeFen.Web.Pages.Pages.Components.Alert
{
    public static class Queries
    {
        public static class AlertQry
        {
            public const string SelectAlertMode = "SELECT Id AS Value, Title AS Text FROM sAlert.tAlertMode WITH (NOLOCK) WHERE IsObsolete = @rIsObsolete ORDER BY Id";
        }
    }

    // The audit record kind the event template save writes; its id is not in the repository
    // (placeholder).
    public enum ActivityType { Confirmation = -1 }
}
