namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeSearchAll
{
    /// <summary>
    /// The SQL texts EmployeeSearchAllCommon reads for its lists. Their texts are not in this
    /// repository, so each holds none.
    /// </summary>
    public static class HrmMast
    {
        public static string frds() => string.Empty;
        public static string frfa() => string.Empty;
        public static string fris() => string.Empty;
        public static string frpz() => string.Empty;
        public static string frua() => string.Empty;
        public static string fruf() => string.Empty;
        public static string fruu() => string.Empty;
        public static string fruv() => string.Empty;
        public static string fryw() => string.Empty;
    }

    public static class HrMast
    {
        public static string fxcz() => string.Empty;
        public static string fxdt() => string.Empty;
    }
}
