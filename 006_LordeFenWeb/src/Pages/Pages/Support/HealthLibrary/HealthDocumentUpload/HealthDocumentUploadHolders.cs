namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.HealthDocumentUpload
{
    /// <summary>
    /// Named SQL texts of the sub-category drop-down. Their text is not in this repository, so each holds none.
    /// </summary>
    public static class Queries
    {
        public static string GetHealthLibrarySubCategoryMaster(string tableName) => string.Empty;
    }

    public static class SQLHealth
    {
        public static readonly string SQLHealthLibrarySubCategory = string.Empty;
    }

    // Audit-log source and program ids of the upload screen; not in this repository (placeholders below 0).
    public enum LogSource { AuditLog = -1 }

    public enum LogProgramType { Support = -1 }
}
