namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ReportCriteria.CommonReportCriteriaLocationWise
{
    /// <summary>
    /// The SQL text the location-wise report criteria read for the training types. Its text is not
    /// in this repository, so it holds none.
    /// </summary>
    public static class DropDownMasterQueryHelper
    {
        public static readonly string FillTrainingTypeDropDownList = string.Empty;
    }
}
