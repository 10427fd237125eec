namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class Sps
    {
        public static readonly string sEXAMINATION_MEDICAL_REPORT = "";
    }
    public static class mStoreProceders
    {
        public static class Report
        {
            public static readonly string spRPT_GetExaminationStatusCategories = "EXEC spRPT_GetExaminationStatusCategories @rIsObsolete = @rIsObsolete, @rVerticalId = @rVerticalId";
        }
    }
    public static class DatabaseSchemas
    {
        public static readonly string System = "";
    }
    public static class SQLStatement
    {
        public static readonly string ssql_701433 = "";
        public static readonly string ssql_701434 = "";
    }
    public static class _Sq
    {
        public static readonly string doctor = "";
        public static readonly string users = "";
    }
}
