/*
 * Holds one diagnosis setup row for an organisation and group: two sets of strings, F1, C1, V1 and
 * F2, C2, V2, with an AndOr string between them. It also carries the diagnosis remark, English,
 * local and national recommendation texts, the attach texts, an obsolete flag, and the participant
 * area and abnormal intensity tags.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DiagnosisSetup
    {
        public int Id { get; set; }
        public int OrgId { get; set; }
        public int GroupId { get; set; }
        public string F1 { get; set; }
        public string C1 { get; set; }
        public string V1 { get; set; }
        public string AndOr { get; set; }
        public string F2 { get; set; }
        public string C2 { get; set; }
        public string V2 { get; set; }
        public string DiagnosisRemark { get; set; }
        public string RecommendationEnglish { get; set; }
        public string RecommendationLocal { get; set; }
        public string RecommendationNational { get; set; }
        public string AttachRecommendation { get; set; }
        public string AttachDiagnosis { get; set; }
        public bool IsObsolete { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
