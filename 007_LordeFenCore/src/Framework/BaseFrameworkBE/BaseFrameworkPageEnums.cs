namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    // Names the BaseFramework and Components pages hand to the audit log; their ids are not in the
    // repository, so each carries a negative placeholder.
    public enum AuditLogStatus { Success = -1 }
    public enum ActionClass { Workflow = -1 }
    public enum AuditEvent { Modify = -1 }
    public enum AuditSubEvent { Create = -1 }
    public enum AuditActivityMaster { PageMaster = -1 }
    public enum PageName { ChangePassword = -1 }

    // The results SecurityDB.ChangePassword answers.
    public enum OPERATION_RESULT
    {
        SUCCESSFULLY_UPDATED = 1,
        FAILED = 0,
        INVALID_OLD_PASSWORD = -201
    }
}

namespace LordeFen.Core.Common
{
    public enum EventType { Add = -1 }
}
