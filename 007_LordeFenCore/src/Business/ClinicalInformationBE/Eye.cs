/*
 * Holds one eye-examination record as flat properties. Most findings are a bool paired with a
 * free-text remark, and two enums add area and abnormality level. Nothing ties a remark to its
 * flag, so a remark may be set while the flag is false. Bools default to false and remarks to
 * null.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Eye
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long SourceId { get; set; }
        /// <summary>
        /// SideId is a plain int with no checked range. The class does not relate it to
        /// IsRightEyeAbnormal.
        /// </summary>
        public int SideId { get; set; }
        public bool IsRightEyeAbnormal { get; set; }
        public bool IsVisuaFieldAbnormal { get; set; }
        public string VisuaFieldAbnormalRemark { get; set; }
        public bool IsVisuaLocalizationAbnormal { get; set; }
        public string VisuaLocalizationAbnormalRemark { get; set; }
        public bool IsVisualRecognitionAbnormal { get; set; }
        public string VisualRecognitionAbnormalRemark { get; set; }
        public bool IsMotionPerceptionAbnormal { get; set; }
        public string MotionPerceptionAbnormalRemark { get; set; }
        /// <summary>
        /// These two cataract flags have no remark field and are independent of each other.
        /// </summary>
        public bool IsCataractPresent { get; set; }
        public bool IsCataractOperated { get; set; }
        public bool IsPupilSizeAbnormal { get; set; }
        public string PupilSizeAbnormalRemark { get; set; }
        public bool IsPupilShapeAbnormal { get; set; }
        public string PupilShapeAbnormalRemark { get; set; }
        public bool IsPupilMobilityAbnormal { get; set; }
        public string PupilMobilityAbnormalRemark { get; set; }
        public bool IsPupilLightReflexAbsent { get; set; }
        public string PupilLightReflexAbsentRemark { get; set; }
        public bool IsPupilSwingingLightTestPositive { get; set; }
        public string PupilSwingingLightTestPositiveRemark { get; set; }
        public bool IsPupilAccommodationReactionAbsent { get; set; }
        public string PupilAccommodationReactionAbsentRemark { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
