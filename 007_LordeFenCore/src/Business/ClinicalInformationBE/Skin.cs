/*
 * Records one skin examination: an abnormal flag, yes/no flags for listed conditions, a TeniaId
 * detail, an other-remark flag with its text, and the participant area and abnormal level enums.
 */
using LordeFen.Core.Business.ClinicalInformationBE;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Skin
    {
        public int OrgId { get; set; }

        public long Id { get; set; }

        public long SourceId { get; set; }

        public bool IsSkinAbnormal { get; set; }

        public bool IsDermatitis { get; set; }

        public bool IsTenia { get; set; }

        /// <summary>
        /// Stored independently of IsTenia; the class does not clear it when that flag is false.
        /// </summary>
        public int TeniaId { get; set; }

        public bool IsVitiligo { get; set; }

        public bool IsUrticaria { get; set; }

        public bool IsPsoriasis { get; set; }

        public bool IsOtherRemark { get; set; }

        public string OtherRemark { get; set; }

        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
