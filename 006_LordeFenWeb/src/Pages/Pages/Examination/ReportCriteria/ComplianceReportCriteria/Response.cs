namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    /// <summary>
    /// The reply the compliance criteria's placeholder handlers return; nothing fills it.
    /// </summary>
    public class Response
    {
    }
}
