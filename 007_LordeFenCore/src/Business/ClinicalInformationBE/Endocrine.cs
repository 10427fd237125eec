/*
 * Records endocrine findings for one source record: symptom flags, hair growth and intolerance
 * ids, and participant area and abnormal intensity tags.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
   public class Endocrine
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long SourceId { get; set; }
        public bool IsPolydypsia { get; set; }
        public bool IsPolyuria { get; set; }
        public bool IsWightLoss { get; set; }
        public bool IsFineDistalTremor { get; set; }
        /// <summary>
        /// HairGrowthId and IntoleranceId stay 0 when not set.
        /// </summary>
        public int HairGrowthId { get; set; }
        public int IntoleranceId { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
