namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ChangeLocation
{
    // Audit-log argument ids the change-location screen hands on; their values are not in the
    // repository, so each carries a negative placeholder.
    public enum AuditActionType { Master = -1 }
    public enum AuditSubActionType { Recruitment = -1 }
}
