namespace Zalsalor.Controllers
{
    /// <summary>
    /// Named SQL texts of the version update log drop-downs. Their text is not in this repository, so each holds none.
    /// </summary>
    public static class SqlQueryHelper
    {
        public static readonly string GetRoleDropDown = string.Empty;
        public static readonly string GetJobCommentUserDropDown = string.Empty;
        public static readonly string GetDocumentType = string.Empty;
        public static readonly string GetVersionType = string.Empty;
    }
}

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.VersionUpdateLog
{
    // Audit source ids of the version and data update logs; not in this repository (placeholders below 0).
    public static class SupportScreen
    {
        public const int VersionLog = -1;
        public const int DataLog = -2;
    }

    // Rule-failure codes of pVersionUpdateLogAdd/pDataUpdateLogAdd (success is zero or more); -103 is the
    // duplicate-name code sibling code shows, the others are placeholders.
    public enum VersionUpdateLogErrorCode { DocumentAlreadyExists = -1, TitleAlreadyExists = -103 }

    public enum DataUpdateLogErrorCode { CheckTemplate = -2 }
}
