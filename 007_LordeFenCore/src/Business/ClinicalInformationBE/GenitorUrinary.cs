/*
 * Records urinary symptoms as nine presence flags and one free-text OtherRemark, plus the shared
 * area and intensity enums. Bools default to false, so a new object reports every symptom as
 * absent until one is set.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class GenitorUrinary
    {
        public int OrgId { get; set; }
        public Int64 Id { get; set; }
        public Int64 SourceId { get; set; }
        public bool IsHematuriaPresent { get; set; }
        public bool IsOliguriaPresent { get; set; }
        public bool IsPolyureaPresent { get; set; }
        public bool IsFrequencyPresent { get; set; }
        public bool IsNocturiaPresent { get; set; }
        public bool IsDysuriaPresent { get; set; }
        public bool IsSlowStreamPresent { get; set; }
        public bool IsDribblingPresent { get; set; }
        public bool IsUrethralDischargePresent { get; set; }
        public string OtherRemark { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
