/*
 * Records a female genital examination as four abnormal flags, each with its own remark, plus the
 * shared area and intensity enums; the class only stores values and does not require a remark when
 * a flag is set.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class GenitalOrganFemale
    {
        public int OrgId { get; set; }
        public Int64 Id { get; set; }
        public Int64 SourceId { get; set; }
        public bool IsVaginaAbnormal { get; set; }
        public string VaginaAbnormalRemark { get; set; }
        public bool IsCervixAbnormal { get; set; }
        public string CervixAbnormalRemark { get; set; }
        public bool IsUterusAbnormal { get; set; }
        public string UterusAbnormalRemark { get; set; }
        public bool IsOvaryAbnormal { get; set; }
        public string OvaryAbnormalRemark { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
