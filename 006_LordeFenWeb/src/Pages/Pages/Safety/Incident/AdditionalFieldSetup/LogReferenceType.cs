namespace LordeFen.Web.Pages.Pages.Safety.Incident.AdditionalFieldSetup
{
    // Audit-log arguments this screen hands on; the ids are not in the repository, so each
    // carries a negative placeholder.
    public enum LogReferenceType { Organization = -1 }
    public enum BaseframeworkModuleId { Security = -1 }
}
