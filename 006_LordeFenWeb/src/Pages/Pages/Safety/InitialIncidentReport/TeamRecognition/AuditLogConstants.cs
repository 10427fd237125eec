namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.TeamRecognition
{
    // Audit-log arguments the team recognition screen hands on; the ids are not in the
    // repository, so each carries a negative placeholder.
    public static class AuditLogConstants
    {
        public static class Enums
        {
            public enum Screens { TeamRecognition = -1 }
            public enum AuditActivityType { IncidentLog = -1 }
            public enum Modules { Safety = -1 }
        }
    }
}
