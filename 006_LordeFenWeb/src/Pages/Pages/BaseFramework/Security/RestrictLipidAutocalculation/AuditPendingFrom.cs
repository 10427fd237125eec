namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.RestrictLipidAutocalculation
{
    // The source the screen hands to the audit log; its id is not in the repository (placeholder).
    public enum AuditPendingFrom { Lordefen = -1 }
}
