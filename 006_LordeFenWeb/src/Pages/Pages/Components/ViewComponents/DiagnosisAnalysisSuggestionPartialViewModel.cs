/*
 * Model handed to the diagnosis analysis suggestion view: five ids that identify one analysis,
 * plus the earlier AI responses for it.
 */
using LordeFen.Core.Business.AIBE;

namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    public class DiagnosisAnalysisSuggestionPartialViewModel
    {
        public int ExaminationTypeId { get; set; }
        public int RoundGroupId { get; set; }
        public int SubLocId { get; set; }
        public int RoundId { get; set; }
        public int TypeId { get; set; }
        /// <summary>
        /// Starts as an empty list, so the view can loop over it without a null check.
        /// </summary>
        public List<FetchDiagnosisAnalysisAiResponse> fetchDiagnosisAnalysisAiResponses { get; set; } = new List<FetchDiagnosisAnalysisAiResponse>();
    }
}
