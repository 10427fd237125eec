namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.SurveyTemplateMaster
{
    /// <summary>
    /// The drop-down queries that the template master appends to its answer type look-up. Their
    /// text is not in this repository, so each holds none.
    /// </summary>
    public static class HealthSurveyStaticCS
    {
        public static readonly string SelectCommonQry_AnswerType = string.Empty;
        public static readonly string SelectCommonQry_QuestionType = string.Empty;
        public static readonly string SelectCommonQry_Gender = string.Empty;
    }
}
