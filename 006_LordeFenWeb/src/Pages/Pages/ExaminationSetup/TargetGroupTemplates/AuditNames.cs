namespace LordeFen.Web.Pages.Pages.ExaminationSetup.TargetGroupTemplates
{
    // Audit-log arguments of the target group templates; the category id is not in this repository (placeholder below 0).
    public enum AuditActivityType { Save }

    public enum AuditLogCategory { Efficiency = -1 }
}
