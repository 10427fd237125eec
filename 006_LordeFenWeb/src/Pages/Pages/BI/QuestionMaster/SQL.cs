/*
 * Nests the question master's SQL text constants under SQL.QCLSQL, internal to this assembly.
 */
namespace LordeFen.Web.Pages.Pages.BI.QuestionMaster
{
    internal static class SQL
    {
        internal static class QCLSQL
        {
            internal const string LoadQuestionSubGroup = "";
            internal const string LoadQuestionAnswerType = "";
        }
    }
}
