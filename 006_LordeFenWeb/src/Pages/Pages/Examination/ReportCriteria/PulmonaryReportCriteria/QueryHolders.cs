namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class PEmpReport
    {
        public static readonly string GetEmployeeTypeByEmployeeTypeGroup = "";
        public static readonly string EmptyListQuery = "";
    }
    public static class n7QdS1JgCmuUX0n6gh
    {
        public static readonly string s = "";
    }
    public static class mrs
    {
        public static readonly string usp_CompanyGroup_frm07 = "EXEC usp_CompanyGroup_frm07 @rIsObsolete = @rIsObsolete, @rCompanyGroupId = @rCompanyGroupId";
    }
}
