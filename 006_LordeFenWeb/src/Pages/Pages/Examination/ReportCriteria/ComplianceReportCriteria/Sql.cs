namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public static class Sql
    {
        public static class Examination
        {
            /// <summary>
            /// Dropdown queries of the compliance report criteria: rows come back as Value/Text.
            /// </summary>
            public static class ReportCriteria
            {
                public const string ReportList = "SELECT Id AS Value, Title AS Text FROM sCommon.tReport WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
                public const string ReportProcessTypeList = "SELECT Id AS Value, Title AS Text FROM sCommon.tProcessTypeMaster WHERE IsObsolete = @rIsObsolete ORDER BY Title";
            }
        }
    }
}
