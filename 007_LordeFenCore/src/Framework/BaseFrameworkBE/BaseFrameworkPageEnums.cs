namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    // Names the BaseFramework and Components pages hand to the audit log; their ids are not in the
    // repository, so each carries a negative placeholder.
    public enum AuditLogStatus { Success = -1 }
    public enum ActionClass { Workflow = -1 }
}

namespace LordeFen.Core.Common
{
    public enum EventType { Add = -1 }
}
