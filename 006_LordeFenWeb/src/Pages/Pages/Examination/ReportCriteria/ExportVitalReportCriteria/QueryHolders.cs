namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria
{
    /// <summary>
    /// Query holders the criteria pieces of this screen read, found nowhere in this repository:
    /// their texts are not here, so each holds none, but where the holder names a procedure the
    /// caller runs (its name, or a call passing exactly the caller's parameters).
    /// </summary>
    public static class MasterBLLDto
    {
        public static readonly string GetDDLSetUpMaster = "";
    }
    public static class clsVitalRepo
    {
        public static readonly string sprVitalReportCriteriaObj = "";
    }
    public static class Resource
    {
        public static readonly string uspCheckSector = "EXEC uspCheckSector @rIsObsolete = @rIsObsolete, @rSectorId = @rSectorId";
    }
    public static class ARCommonConstant
    {
        public static readonly string SpGetEmployee = "EXEC SpGetEmployee @rIsObsolete = @rIsObsolete, @rVerticalId = @rVerticalId";
    }
}
