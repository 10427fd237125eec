namespace LordeFen.Core
{
    // The kind of activity the audit log records; the ids are not in the repository, so each
    // carries a negative placeholder.
    public enum ActivityTypeEnum { Add = -1 }
}
