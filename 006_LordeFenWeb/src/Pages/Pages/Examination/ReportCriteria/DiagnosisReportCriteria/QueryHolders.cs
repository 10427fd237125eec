namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class clstblSectorlib
    {
        public static readonly string uspGetSectorList_SQL = "EXEC uspGetSectorList @rIsObsolete = @rIsObsolete, @rSectorId = @rSectorId";
    }
    public static class clstblCompanylib
    {
        public static readonly string uspGetCompanyListForDiagReport_SQL = "uspGetCompanyListForDiagReport";
    }
    public static class GetSpNameByStoredVertical
    {
        public static class Ins
        {
            public static readonly string id = "";
        }
    }
    public static class TableNames
    {
        public static readonly string spGetCompany = "spGetCompany";
        public static readonly string spGetCompanyReporting = "spGetCompanyReporting";
        public static readonly string spGetCompanyReportingUnit = "spGetCompanyReportingUnit";
        public static readonly string spGetIndustrySector1 = "spGetIndustrySector1";
        public static readonly string spGetIndustryValues = "spGetIndustryValues";
        public static readonly string spGetPlan = "spGetPlan";
        public static readonly string spGetRuleDepartmentGroup = "spGetRuleDepartmentGroup";
        public static readonly string spGetRuleFunction = "spGetRuleFunction";
    }
    public static class mrc
    {
        public static class DLLEmployeeTypeGroup_Get
        {
            public static readonly string s = "";
        }
        public static class GetEmployeeTypeGroupById_Get
        {
            public static readonly string s = "";
        }
    }
    public static class mrSql
    {
        public static readonly string spGetSelectListStr = "";
    }
}
