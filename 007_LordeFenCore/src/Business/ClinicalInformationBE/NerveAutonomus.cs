/*
 * Records four nerve tests (OrthostaticHypoTension, DeepBreath, HandGrip and Valsalva) as abnormal
 * flags, each with a remark, plus the shared area and intensity enums; each flag and its remark
 * are set independently.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class NerveAutonomus
    {
        public int OrgId { get; set; }
        public Int64 Id { get; set; }
        public Int64 SourceId { get; set; }
        public bool IsOrthostaticHypoTensionAbnormal { get; set; }
        public string OrthostaticHypoTensionAbnormalRemark { get; set; }
        public bool IsDeepBreathAbnormal { get; set; }
        public string DeepBreathAbnormalRemark { get; set; }
        public bool IsHandGripAbnormal { get; set; }
        public string HandGripAbnormalRemark { get; set; }
        public bool IsValsalvaAbnormal { get; set; }
        public string ValsalvaAbnormalRemark { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
