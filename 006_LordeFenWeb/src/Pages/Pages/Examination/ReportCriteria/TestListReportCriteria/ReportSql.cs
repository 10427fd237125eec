/*
 * Dropdown queries of the test list criteria, returning Value/Text rows.
 */
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestListReportCriteria
{
    public static class sReportSetup
    {
        public static class oSelect
        {
            public const string ForCriteria = "SELECT Id AS Value, Title AS Text FROM sCommon.tReport WHERE IsObsolete = @rIsObsolete ORDER BY Title";
        }
    }

    public static class sTest
    {
        public static class oSelect
        {
            public const string ForExamination = "SELECT Id AS Value, Title AS Text FROM sOrderEntry.tTestMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
        }
    }
}
