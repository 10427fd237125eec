namespace LordeFen.Core.Enums
{
    // The master page a screen belongs to, as the audit log records it; the ids are not in the
    // repository, so each carries a negative placeholder.
    public enum MasterPage { HSEQMasterPage = -1 }
}
