namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.ContainmentAction
{
    // Audit-log argument ids the containment action screen hands on; their values are not in the
    // repository, so each carries a negative placeholder.
    public static class AuditEnums
    {
        public enum AuditActions { Add_ContainmentAction_Record_as_Save = -1 }
        public enum AuditModuleType { HSEQ = -1 }
    }
}
