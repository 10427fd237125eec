namespace LordeFen.Web.Pages.Pages.Common.Enums
{
    // The database a record belongs to, as the audit log records it; the ids are not in the
    // repository, so each carries a negative placeholder.
    public enum DatabaseType { HR = -1 }
}
