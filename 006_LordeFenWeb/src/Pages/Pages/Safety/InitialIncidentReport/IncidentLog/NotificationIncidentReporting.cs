namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentLog
{
    // The alert the initial incident report sends when it is logged; its id is not in the
    // repository, so it carries a negative placeholder.
    public enum NotificationIncidentReporting { InitialIncidentReport = -1 }
}
