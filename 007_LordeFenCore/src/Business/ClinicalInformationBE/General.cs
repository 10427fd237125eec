/*
 * Carries the general physical examination findings for one record: flags for signs noted on
 * inspection, remarks paired with several of them, an oedema type with pitting and non-pitting
 * locations, an IsNormal flag, and the shared area and intensity enums. The class holds data only,
 * and IsNormal is set by callers rather than worked out from the other flags.
 */
using System;
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class General
    {
        public int OrgId { get; set; }
        public Int64 Id { get; set; }
        public Int64 SourceId { get; set; }
        public bool IsPolarPresent { get; set; }
        public bool IsIcterusPresent { get; set; }
        public bool IsCynosisPresent { get; set; }
        public bool IsOedemaPresent { get; set; }
        public int OedemaTypeId { get; set; }
        /// <summary>
        /// The pitting location is stored as an id but the non-pitting location is free text, so
        /// the two are kept in different shapes.
        /// </summary>
        public int OedemaPittingLocationId { get; set; }
        public string OedemaNonPittingLocation { get; set; }
        public bool IsLymphnodeEnlargementPresent { get; set; }
        public string LymphnodeEnlargementPresentRemark { get; set; }
        public bool IsTonsillerEnlargementPresent { get; set; }
        public string TonsillerEnlargementPresentRemark { get; set; }
        public bool IsTongueAbnormal { get; set; }
        public string TongueAbnormalRemark { get; set; }
        public bool IsBuccalMucasaAbnormal { get; set; }
        public string BuccalMucasaAbnormalRemark { get; set; }
        public bool IsPigmentationPresent { get; set; }
        public string PigmentationPresentRemark { get; set; }
        public bool IsNormal { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
