namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    // Names the injury form hands to the audit log; the source type id is not in the repository.
    public static class UtilityBE
    {
        public enum Operation { Update = -1, Delete = -2, Create = -3 }
        public enum SourceType { WEB = -1 }
    }

    // Return codes of the delete procedures (1 deleted, 0 not found, -101 referred elsewhere).
    public enum DatabaseReturnValue { OK = 1, RecordNotFound = 0, ChildRecordExists = -101 }

    // The safety module and incident type ids the injury listing mails are looked up by; not in the repository.
    public static class CEnumSafety
    {
        public enum SafetyModuleId { Safety = -1 }
        public enum IncidentType { Safety = -1 }
    }
}
