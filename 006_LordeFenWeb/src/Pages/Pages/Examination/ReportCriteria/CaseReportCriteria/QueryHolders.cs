namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class cnVariables
    {
        public static readonly string mrNotSelected = "";
    }
    public static class ExaminationSQL
    {
        public static readonly string FunctionDepartmentQuery = "";
        public static readonly string FunctionDepartmentLocationQuery = "";
    }
}
