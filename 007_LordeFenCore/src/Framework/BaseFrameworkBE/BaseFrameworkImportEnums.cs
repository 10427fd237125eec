namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    // Log kinds the BaseFramework import screens hand to the audit log; their ids are not in the
    // repository, so each carries a negative placeholder.
    public enum LogTypes { CRUD = -1 }
    public enum LogFeatures { User = -1 }
    public enum SystemMasterTypeId { UserStatus = -1 }
}

namespace LordeFen.Core.HRMS.EmployeeMasterBE
{
    // The audit activity names the stock import screen logs (by nameof).
    public static class EmployeeMasterActivity
    {
        public enum AuditLog { Import = -1 }
    }
}
