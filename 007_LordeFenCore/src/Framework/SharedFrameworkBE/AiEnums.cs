namespace LordeFen.Core.Framework.SharedFrameworkBE
{
    /// <summary>
    /// Kinds of AI suggestion. The diagnosis analysis stores its request as type 3 and writes the
    /// answer back into that same record under this name.
    /// </summary>
    public enum AiSearchType
    {
        RecommendProgrammeAndSuggestion = 3
    }

    /// <summary>
    /// Requests whose token use is recorded; the id is not in the repository (placeholder).
    /// </summary>
    public enum TokenUtilizationRequestType
    {
        RecommendProgrammeAndSuggestion = -1
    }
}
