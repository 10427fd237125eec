
/*
 * Plain property bag with keys, an overall abnormal flag with a type id, four flag and remark
 * pairs, and the shared area and intensity enums.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Nose
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long SourceId { get; set; }
        /// <summary>
        /// Nothing ties NoseAbnormalTypeId to IsNoseAbnormal, and the type id stays 0 if unset.
        /// </summary>
        public bool IsNoseAbnormal { get; set; }
        public int NoseAbnormalTypeId { get; set; }
        public bool IsNasalSeptumAbnormal { get; set; }
        public string NasalSeptumAbnormalRemark { get; set; }
        public bool IsInferiorTurbinate { get; set; }
        public string InferiorTurbinateRemark { get; set; }
        public bool IsMiddleTurbinate { get; set; }
        public string MiddleTurbinateRemark { get; set; }
        public bool IsPostNasalSpace { get; set; }
        public string PostNasalSpaceRemark { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
