namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria
{
    /// <summary>
    /// Procedure texts of the personal report criteria, found nowhere in this repository: each calls
    /// the procedure it names with exactly the parameters its caller passes.
    /// </summary>
    public static class GlobalCommonVariables
    {
        public static class ExamStoreProc
        {
            public static readonly string sprptGetIndividualForm = "EXEC sprptGetIndividualForm @rIsObsolete = @rIsObsolete, @rSectorId = @rSectorId";
        }
    }
}
