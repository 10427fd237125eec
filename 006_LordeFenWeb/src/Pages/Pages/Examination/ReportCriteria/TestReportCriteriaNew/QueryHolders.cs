namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class SPInfo
    {
        public static readonly string ReportExamination_TestReportFetch = "";
    }
    public static class clsLIS
    {
        public static class SP
        {
            public static class ExamResult
            {
                public static class DropDown
                {
                    public static readonly string cClinicProcedures = "";
                }
            }
        }
    }
    public static class StoredProcedure
    {
        public static readonly string RTestReportCriteriaNew = "";
    }
}
