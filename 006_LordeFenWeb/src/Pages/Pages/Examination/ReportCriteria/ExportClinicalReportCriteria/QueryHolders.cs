namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class ExamQry
    {
        public static readonly string lstUsers = "";
        public static readonly string lstUserswithlocation = "";
    }
    public static class Constants
    {
        public static class SQLString
        {
            public static readonly string ddl_UserJobGroupByEmpTypeGrp = "";
        }
    }
    public static class JobGroupConstants
    {
        public static readonly string ddl_UserJobGroup = "";
    }
    public static class Pms
    {
        public static class sypComFunctionSql
        {
            public static readonly string sqlComCompanyGroupGetListForExportClinicalReport = "";
        }
    }
    public static class mc254156
    {
        public static readonly string CALL = "";
    }
}
