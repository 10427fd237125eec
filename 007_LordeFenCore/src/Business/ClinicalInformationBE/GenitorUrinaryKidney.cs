/*
 * Holds one kidney and bladder examination entry for the side given by SideId, with four finding
 * flags and the shared area and intensity enums; SideId is a plain int that reads 0 until set.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class GenitorUrinaryKidney
    {
        public int OrgId { get; set; }
        public Int64 Id { get; set; }
        public Int64 SourceId { get; set; }
        public int SideId { get; set; }
        public bool IsTendernessPresent { get; set; }
        public bool IsRadiatingPainPresent { get; set; }
        public bool IsPalpableMassPresent { get; set; }
        public bool IsBladderDistended { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
