namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentLog
{
    // Alerts and the audit-log kind the initial incident log update hands on; the ids are not in
    // the repository, so each carries a negative placeholder.
    public enum NotificationEventTypeProcess
    {
        SafetyInitialIncidentReportCreateConfirmationIncidentOrUnacceptableRisk = -1,
        SafetyInitialIncidentReportCreateBusinessManager = -2
    }
    public enum AuditType { Safety = -1 }
}
