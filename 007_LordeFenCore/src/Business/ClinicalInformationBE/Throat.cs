/*
 * Throat examination record: symptom flags, optional remarks for neck lump and teeth findings,
 * plus participant area and abnormality level as enum values.
 */
using System.ComponentModel.DataAnnotations;
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Throat
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long SourceId { get; set; }
        public bool IsPain { get; set; }
        public bool IsDisphagia { get; set; }
        public bool IsDisphonia { get; set; }
        public bool IsLumpInNeckPresent { get; set; }
        /// <summary>
        /// Remarks are nullable and sit beside their flags; nothing here requires a remark when a
        /// flag is set.
        /// </summary>
        public string? LumpInNeckPresentRemark { get; set; }
        public bool IsTeethAbnormal { get; set; }
        public string? TeethAbnormalRemark { get; set; }
        public ParticipantAreaEnum ParticipantArea   { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
