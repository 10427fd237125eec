/*
 * Stores one respiratory examination as plain values: integer ids for each finding, free-text
 * remarks for the other and asymmetrical choices, and the participant area and abnormal level
 * enums.
 */
using LordeFen.Core.Business.ClinicalInformationBE;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Respiratory
    {
        public int OrgId { get; set; }

        public long Id { get; set; }

        public long SourceId { get; set; }

        public int RespiratoryRateId { get; set; }

        public int BreathingTypeId { get; set; }

        public int ChestShapeId { get; set; }

        public string ChestShapeOtherRemark { get; set; }

        public int ChestMovementId { get; set; }

        public string ChestMovementAsymmetricalRemark { get; set; }

        public int TracheaId { get; set; }

        public int PercussionId { get; set; }

        public int BreathSoundId { get; set; }

        public int AddedSoundId { get; set; }

        public string AddedsoundOtherRemark { get; set; }

        /// <summary>
        /// Unless assigned, each enum property holds the value 0, whichever member that is.
        /// </summary>
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
