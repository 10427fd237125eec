/*
 * Holds one cardiovascular examination entry as settable properties with no logic. It carries type
 * ids for pulse rate, rhythm and heart sounds, several abnormal flags of which some are paired
 * with a type id, blood pressure both as text and as two numbers, an examination date, and the
 * area and intensity enum values.
 */
using System;
using LordeFen.Core.Business;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Cardiovascular
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long SourceId { get; set; }
        public int PulseRateId { get; set; }
        public string PulseRateOtherRemark { get; set; }
        /// <summary>
        /// BloodPressure is a separate string from BloodPressureUpper and BloodPressureLower, so
        /// nothing keeps the text in step with the numbers; those two are int?, so null means not
        /// entered.
        /// </summary>
        public string BloodPressure { get; set; }
        public int RhythmTypeId { get; set; }
        public bool IsApexBitAbnormal { get; set; }
        public int ApexBitAbnormalType { get; set; }
        public bool IsHeartSoundFirstAbnormal { get; set; }
        public int HeartSoundFirstAbnormalTypeId { get; set; }
        public bool IsHeartSoundSecondAbnormal { get; set; }
        public int HeartSoundSecondAbnormalTypeId { get; set; }
        public bool IsAbnormalHeartSoundPresent { get; set; }
        public int AbnormalHeartSoundTypeId { get; set; }
        public int AbnormalHeartSoundMurmurTypeId { get; set; }
        public bool IsAbnormalHeartSoundFrictionRubPresent { get; set; }
        public bool IsAbnormalHeartSoundVenousHumPresent { get; set; }
        public int BloodPressureId { get; set; }
        public int? BloodPressureUpper { get; set; }
        public int? BloodPressureLower { get; set; }
        public DateTime ExaminationDate { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
