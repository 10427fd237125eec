namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public static class SQLHelper
    {
        /// <summary>
        /// Report list of the organisation: rows come back as Value/Text.
        /// </summary>
        public static string ReportMasterGet() => "SELECT Id AS Value, Title AS Text FROM sCommon.tReport WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
    }
}
