namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class EmployeeConfigurationProcedureNames
    {
        public static readonly string GetEmployeeTypeListCombobox = "GetEmployeeTypeListCombobox";
    }
    public static class MyWebAppInfo
    {
        public static readonly string sqlSelectEmployeeList = "";
        public static readonly string sqlSelectUserList = "";
    }
    public static class ThisPageObject
    {
        public static class function
        {
            public static readonly string ReportSQL = "";
            public static readonly string ReportSQLInLocation = "";
        }
    }
    public static class Resource
    {
        public static readonly string BRItemDropdown = "";
    }
}
