/*
 * Links a disease to a relationship id within an examination for one organisation, tagged with
 * participant area and abnormal intensity.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DiseaseFamily
    {
        public int OrgId { get; set; }
        public long Id { get; set; }        
        public long ExaminationId { get; set; }        
        public int RelationshipId { get; set; }
        public int DiseaseId  { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
