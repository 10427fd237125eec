
/*
 * Plain property bag for one findings record, with no logic. Each assessed item is a bool flag,
 * mostly paired with a free-text remark string, alongside org, record and source keys and the
 * shared area and intensity enums. Unset flags read false and unset remarks read null.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class NerveCentral
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long SourceId { get; set; }
        /// <summary>
        /// Each flag and its remark are set independently, and nothing here clears the remark when
        /// the flag is false.
        /// </summary>
        public bool IsAppearanceAbnormal { get; set; }
        public string AppearanceAbnormalRemark { get; set; }
        public bool IsBehaviourAbnormal { get; set; }
        public string BehaviourAbnormalRemark { get; set; }
        public bool IsEmotionalStatusAbnormal { get; set; }
        public string EmotionalStatusAbnormalRemark { get; set; }
        public bool IsOrientationAbnormal { get; set; }
        public string OrientationAbnormalRemark { get; set; }
        public bool IsMemoryStatusAbnormal { get; set; }
        public string MemoryStatusAbnormalRemark { get; set; }
        public bool IsConsciousLevelAbnormal { get; set; }
        public string ConsciousLevelAbnormalRemark { get; set; }
        public bool IsLocalisationAbnormal { get; set; }
        public string LocalisationAbnormalRemark { get; set; }
        public bool IsDiscriminationAbnormal { get; set; }
        public string DiscriminationAbnormalRemark { get; set; }
        /// <summary>
        /// These two flags have no paired remark, so only true or false is stored for them.
        /// </summary>
        public bool IsPositionSenseAbnormal { get; set; }
        public bool IsVibrationAbnormal { get; set; }
        public int SensorySystemPainTypeId { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
