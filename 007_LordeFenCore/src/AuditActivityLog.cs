namespace LordeFen.Core
{
    // Audit-log arguments of the HR screens; the ids are not in the repository, so each carries a
    // negative placeholder.
    public static class AuditActivityLog
    {
        public enum AuditScreenEnum { HRScreens = -1 }
        public enum ScreenOperationEnum { EmployeeManagement = -1 }
    }
}
