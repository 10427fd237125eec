/*
 * Records ear findings for one side of a source record: a general abnormality flag and several
 * condition flags. Tympanic membrane, tinnitus and vertigo each have an abnormality flag with its
 * own remark, and the record carries participant area and abnormal intensity tags.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Ear
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long SourceId { get; set; }
        public int SideId { get; set; }
        public bool IsEarAbnormal { get; set; }
        public bool IsEarache { get; set; }
        public bool IsWax { get; set; }
        public bool IsOtitisExterna{ get; set; }
        public bool IsFurunculosis { get; set; }
        public bool IsOtitisMedia { get; set; }
        public bool IsCSOM { get; set; }
        public bool IsNeoplasia { get; set; }
        /// <summary>
        /// OtherRemark holds a bool; the free-text remarks are the string properties paired with
        /// the abnormal flags below.
        /// </summary>
        public bool OtherRemark { get; set; }
        public bool IsTympanicMembraneAbnormal { get; set; }
        public string TympanicMembraneAbnormalRemark { get; set; }
        public bool IsTinnitusAbnormal { get; set; }
        public string TinnitusAbnormalRemark { get; set; }

        public bool IsVertigoAbnormal { get; set; }
        public string VertigoAbnormalRemark { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
