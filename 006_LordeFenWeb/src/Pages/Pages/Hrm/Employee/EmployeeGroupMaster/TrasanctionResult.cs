namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeGroupMaster
{
    // The save procedure answers 11 for an update, -102 for a duplicate code and -103 for a
    // duplicate title (the other Hrm master screens read the same numbers).
    public enum TrasanctionResult { Updated = 11, DuplicateCode = -102, DuplicateTitle = -103 }
    public static class AuditModeConstants
    {
        public const string Create = "Create";
        public const string Update = "Update";
        public const string Delete = "Delete";
    }
    // Audit-log arguments whose ids are not in the repository: negative placeholders.
    public enum HrModuleId { HumanResourceManagement = -1 }
    public enum GeneralMasters { EmployeeGroupMasterCategory = -1 }
}
