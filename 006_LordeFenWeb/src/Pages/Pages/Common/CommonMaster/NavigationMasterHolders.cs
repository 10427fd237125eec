namespace LordeFen.Web.Pages.Pages.Common.CommonMaster
{
    /// <summary>
    /// SQL texts that the navigation masters read. Their text is not in this repository, so each
    /// holds none.
    /// </summary>
    public static class MasterRegistrationSqlStatements
    {
        public static readonly string getMenuId = string.Empty;
        public static readonly string columnsMaxLengthPart1 = string.Empty;
        public static readonly string columnsMaxLengthPart2 = string.Empty;
        public static readonly string columnsMaxLengthPart3 = string.Empty;
        public static readonly string columnsMaxLengthPart4 = string.Empty;
        public static readonly string columnsMaxLengthPart5 = string.Empty;
    }

    public static class Queries
    {
        public static readonly string GetMenuIdByScreenId = string.Empty;
    }

    // Ids that the navigation masters name and no file holds: values below 0 match no stored id.
    public enum enumActivityTypes { Create = -1, Search = -2 }
    public enum enumModule { Admin = -1 }
    public enum TaskActivities { UpdateTask = -1 }
    public static class MenuEnum
    {
        public const int VisitType = -1;
        public const int SourceType = -2;
    }
}
