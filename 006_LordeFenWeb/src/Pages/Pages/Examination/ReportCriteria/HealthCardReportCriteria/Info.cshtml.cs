/*
 * Declares two property bags with no behaviour: a checkable row holding string identifiers and a
 * date range, and a holder for one report address string.
 */
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.HealthCardReportCriteria
{
    public class Datalistitem
    {
        public bool IsChecked { get; set; }
        public string? EmployeeId { get; set; }
        public string? RoundId { get; set; }
        public string? ExaminationTypeId { get; set; }
        public string? BusinessId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? EmployeeCode { get; set; }
        /// <summary>
        /// Both dates are kept as unparsed strings.
        /// </summary>
        public string? FromDate { get; set; }
        public string? Todate { get; set; }
        public string? TargetGroupId { get; set; }
    }

    public class ReportList
    {
        public string lstReportURL { get; set; }
    }
}
