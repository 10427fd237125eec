namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public static class V
    {
        public static class Qureys
        {
            /// <summary>
            /// The MIS examination columns the user saved (pUpdateMISExaminationCustomColumn keeps them).
            /// </summary>
            public const string MISExamination = "SELECT TOP 1 ColumnIds FROM sExamination.tMISExaminationCustomColumn WHERE UserId = @rUserId AND OrgId = @rOrgId";
        }
    }
}
