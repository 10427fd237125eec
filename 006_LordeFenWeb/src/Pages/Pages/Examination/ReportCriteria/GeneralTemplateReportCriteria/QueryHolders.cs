namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class clConstCommon
    {
        public static class CommandText
        {
            public static readonly string GetGeneralTemplateById = "";
        }
    }
    public static class sql
    {
        public static readonly string ListEmployeeType = "";
    }
    public static class Resource
    {
        public static readonly string SQLGetEmployeeType = "";
        public static readonly string SQLGetAllEmployeeType = "";
    }
    public static class mrBaseCore
    {
        public static class mrPortal
        {
            public static readonly string GetGeneralReporttype = "";
        }
    }
    public static class R
    {
        public static class aunn
        {
            public static readonly string s = "";
        }
    }
}
