namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class QueryConstant
    {
        public static readonly string SelectDDLDepartmentGroupListQc = "";
    }
    public static class clsEnq
    {
        public static readonly string rExportCriteriaListUserMaintenance = "";
    }
}
