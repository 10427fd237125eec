/*
 * Stores a diagnosis remark and English, national and local recommendations for one source record
 * within an organisation. It is tagged with participant area and abnormal intensity and flags
 * whether the case is under observation.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Diagnosis
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long SourceId { get; set; }
        public string DiagnosisRemark { get; set; }
        public string RecommendationEnglish { get; set; }
        public string RecommendationNational { get; set; }
        public string RecommendationLocal { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
        public bool IsUnderObservation { get; set; }
    }
}
