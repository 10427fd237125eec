namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class ProAssetManagesSP
    {
        public static readonly string spGetEmployeeType = "";
    }
    public static class common
    {
        public static readonly string usp_GetEmployeeType = "usp_GetEmployeeType";
        public static readonly string usp_GetEmployeeEenTypeByOrg = "usp_GetEmployeeEenTypeByOrg";
    }
    public static class SqlQuery
    {
        public static readonly string GetSpForDdlExamType = "";
    }
    public static class clQuery
    {
        public static class FillDepartmentLocationWise
        {
            public static readonly string rFunctionDepartment = "";
        }
    }
}
