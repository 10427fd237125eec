
/*
 * Plain property bag for one findings record with no logic. It holds org, record and source keys,
 * a side id, and a run of Is…Abnormal flags, each paired with a free-text …Remark string. It ends
 * with the same area and intensity enums used by the sibling entities. Unset flags read false and
 * unset remarks read null.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class NerveCentralCranial
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long SourceId { get; set; }
        /// <summary>
        /// SideId is a plain int with no validation here, and it stays 0 unless a caller sets it.
        /// </summary>
        public int SideId { get; set; }
        /// <summary>
        /// Every flag below has a matching remark property, and the two are never kept in step by
        /// this class.
        /// </summary>
        public bool IsOlfactoryAbnormal { get; set; }
        public string OlfactoryAbnormalRemark { get; set; }
        public bool IsOpticAbnormal { get; set; }
        public string OpticAbnormalRemark { get; set; }
        public bool IsOcculumotorAbnormal { get; set; }
        public string OcculumotorAbnormalRemark { get; set; }
        public bool IsTrochlearAbnormal { get; set; }
        public string TrochlearAbnormalRemark { get; set; }
        public bool IsAbducentAbnormal { get; set; }
        public string AbducentAbnormalRemark { get; set; }
        public bool IsOpthalmicTrigeminalAbnormal { get; set; }
        public string OpthalmicTrigeminalAbnormalRemark { get; set; }
        public bool IsMaxillaryTrigeminalAbnormal { get; set; }
        public string MaxillaryTrigeminalAbnormalRemark { get; set; }
        public bool IsMandibularTrigeminalAbnormal { get; set; }
        public string MandibularTrigeminalAbnormalRemark { get; set; }
        public bool IsFacialAbnormal { get; set; }
        public string FacialAbnormalRemark { get; set; }
        public bool IsVestibuloCochlearAbnormal { get; set; }
        public string VestibuloCochlearAbnormalRemark { get; set; }
        public bool IsGlossopharangealAbnormal { get; set; }
        public string GlossopharangealAbnormalRemark { get; set; }
        public bool IsVagusAbnormal { get; set; }
        public string VagusAbnormalRemark { get; set; }
        public bool IsAccessoryAbnormal { get; set; }
        public string AccessoryAbnormalRemark { get; set; }
        public bool IsHypoglossalAbnormal { get; set; }
        public string HypoglossalAbnormalRemark { get; set; }
        /// <summary>
        /// Both enum properties hold the enum's zero value until assigned, since nothing here
        /// initialises them.
        /// </summary>
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
