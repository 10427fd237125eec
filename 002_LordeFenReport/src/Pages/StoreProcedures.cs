namespace LordeFen.Report.Pages
{
    /// <summary>
    /// The SQL that the report program runs to read what the web program stored for a report link.
    /// </summary>
    public static class StoreProcedures
    {
        public const string UP_GET_REPORT_DETAIL_DATA = "select ReportDetail from sCommon.tReportDetail where Id = @rId";
        public const string UP_GET_REPORT_PATH = "select ReportPath from sCommon.tReport where Id = @rReportId";
    }
}
