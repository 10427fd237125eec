/*
 * AI search kinds; the values are 1 and 3, and 2 is left undefined.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public enum AISearchType
    {
        ReportAnalysis = 1,
        RecommendProgrammeAndSuggestion = 3
    }
}
