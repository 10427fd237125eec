/*
 * Groups small input shapes for the AI suggestion and diagnosis-analysis lookups. Each class
 * carries only the keys its lookup needs, such as employee, organisation, source type or LLM
 * reference. None sets defaults, so any numeric field left unset arrives as zero.
 */
namespace LordeFen.Core.Business.AIBE
{
    public class ExaminationAiSuggestionRequest
    {
        public long EmployeeId { get; set; }
        public short SourceTypeId { get; set; }
        public long SearchBySourceId { get; set; }
        public short SearchType { get; set; }
        public short OrgId { get; set; }
    }

    public class FetchExaminationAiSuggestionRequest
    {
        public long EmployeeId { get; set; }
        public short OrgId { get; set; }
    }


    public class ExaminationRecordSearch
    {
        public long EmployeeId { get; set; }
        public short SourceTypeId { get; set; }
        public short OrgId { get; set; }       
    }

    public class LLMConfigurationSearch
    {
        public int LLMReferenceId { get; set; }
        public short OrgId { get; set; }
    }

    public class SearchFilterForAIOpinion
    {

    }

    /// <summary>
    /// Its five ids match the id fields of FetchDiagnosisAnalysisAiResponse, which pairs each id
    /// with a display name.
    /// </summary>
    public class DiagnosisAnalysisSearch
    {
        public int ExaminationTypeId { get; set; }
        public int RoundGroupId { get; set; }
        public int SubLocId { get; set; }
        public int RoundId { get; set; }
        public int TypeId { get; set; }
    }
}
