namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class mrSQL
    {
        public static readonly string spSelectCompanyByCompanyGroup = "EXEC spSelectCompanyByCompanyGroup @rIsObsolete = @rIsObsolete, @rCompanyGroupId = @rCompanyGroupId";
    }
    public static class SqlQueries
    {
        public static class BusinessBySector
        {
            public static readonly string Sql = "";
        }
    }
    public static class mrHYPoint
    {
        public static readonly string ddlComplianceReportDepartmentGroup = "";
        public static readonly string ddlComplianceReportEmployeeType = "";
        public static readonly string ddlComplianceReportFunction = "";
        public static readonly string ddlComplianceReportNewJob = "";
    }
    public static class mrRound
    {
        public static readonly string dllRoundList = "";
    }
    public static class Utility
    {
        public static readonly string ExaminationType = "";
    }
    public static class m
    {
        public static readonly string Sql = "";
        public static readonly string _DepartmentGroupByLocationQrt = "";
    }
}
