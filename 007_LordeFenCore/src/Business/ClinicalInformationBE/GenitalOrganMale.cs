/*
 * Stores a male genital examination as three abnormal flags, each paired with a remark string,
 * plus the shared area and intensity enums; each flag and its remark are set independently.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class GenitalOrganMale
    {
        public int OrgId { get; set; }
        public Int64 Id { get; set; }
        public Int64 SourceId { get; set; }
        public bool IsScrotumAbnormal { get; set; }
        public string ScrotumAbnormalRemark { get; set; }
        public bool IsPenisAbnormal { get; set; }
        public string PenisAbnormalRemark { get; set; }
        public bool IsProstateAbnormal { get; set; }
        public string ProstateAbnormalRemark { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
