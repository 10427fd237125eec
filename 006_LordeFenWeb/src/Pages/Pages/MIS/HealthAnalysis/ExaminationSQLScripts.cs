namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysis
{
    /// <summary>
    /// Named SQL texts that this screen reads. Their text is not in this repository, so each holds none.
    /// </summary>
    public static class ExaminationSQLScripts
    {
        public static readonly string GetRoundByRoundGroupIdWithStoreloc = string.Empty;
        public static readonly string GetRoundGroupByMaintypeId = string.Empty;
        public static readonly string GetRoundRecheckByRoundGroupIdWithStoreloc = string.Empty;
        public static readonly string HealthAnalysisddlExaminationType = string.Empty;
        public static readonly string HealthAnalysisddlStoreLocation = string.Empty;
    }
}
