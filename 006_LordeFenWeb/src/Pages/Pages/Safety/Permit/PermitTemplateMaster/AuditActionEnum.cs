namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitTemplateMaster
{
    // Audit-log arguments the permit template screens hand on; the ids are not in the
    // repository, so each carries a negative placeholder.
    public enum AuditActionEnum { Edit = -1 }
    public enum AuditLogModuleIdEnum { Safety = -1 }
}
