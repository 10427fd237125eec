namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    /// <summary>
    /// Query holder the pulmonary criteria read, like the holders of mr; its text is not in this
    /// repository, so it holds none.
    /// </summary>
    public static class nSqlIndex
    {
        public static readonly string s = "";
    }
}
