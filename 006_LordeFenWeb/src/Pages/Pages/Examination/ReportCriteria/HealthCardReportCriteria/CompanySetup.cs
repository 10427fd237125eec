namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.HealthCardReportCriteria
{
    public static class CompanySetup
    {
        public static class p
        {
            /// <summary>
            /// The company mail of an employee; the caller appends the organisation id and the employee filter.
            /// </summary>
            public const string ternp = "SELECT EM.CompanyEmail FROM sHrm.tEmployeeMaster EM WHERE EM.OrgId = ";
        }
    }
}
