// The menu, category and entity ids the examination status report hands to the audit log; they are not
// in the repository, so each carries a negative placeholder.
namespace LordeFen.SessionHelper
{
    public static class AuditLog
    {
        public enum MenuList { View_Report = -1 }
    }

    public static class MenuEntities
    {
        public enum MenuEntitiesMap { Examination = -1 }
    }
}

namespace LordeFen.Infrastructure.Helper
{
    public static class AuditLogEnums
    {
        public enum AuditLogCategory { Info = -1 }
    }
}
