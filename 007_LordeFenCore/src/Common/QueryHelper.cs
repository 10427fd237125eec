namespace LordeFen.Core.Common
{
    /// <summary>
    /// Query holders the employee test report criteria reads. Their text is not in this repository,
    /// so each holds none (like the holders of mr that are missing).
    /// </summary>
    public static partial class QueryHelper
    {
        public static class ExaminationEmployeeTestReportCriteria
        {
            public static class aujt { public static readonly string s = ""; }
            public static class aqop { public static readonly string s = ""; }
            public static class aqok { public static readonly string s = ""; }
            public static class aunp { public static readonly string s = ""; }
        }
    }
}
