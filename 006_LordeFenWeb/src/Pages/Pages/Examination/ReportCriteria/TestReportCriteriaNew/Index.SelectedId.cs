namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew
{
    public partial class IndexModel
    {
        /// <summary>
        /// The id a dropdown change posts; 0 when the text is not a number.
        /// </summary>
        private static int fetchInt(string value) => int.TryParse(value?.Trim().Trim('"'), out int id) ? id : 0;
    }
}
