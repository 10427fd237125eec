/*
 * Holds one gastrointestinal examination record as a plain property bag: yes/no symptom and
 * finding flags, free-text remarks beside several findings, hernia sub-type flags, and the shared
 * area and intensity classification. It has no logic, so nothing here links a flag to its remark
 * or checks that the hernia sub-type fields agree with IsHerniaPresent.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class GITract
    {
        public int OrgId { get; set; }
        /// <summary>
        /// Int64 is the same type as long, so Id and SourceId take the same 64-bit keys that other
        /// classes in this namespace declare as long.
        /// </summary>
        public Int64 Id { get; set; }
        public Int64 SourceId { get; set; }
        public bool IsDysphagiaPresent { get; set; }
        public bool IsHeartBurnPresent { get; set; }
        public bool IsIndigestionPresent { get; set; }
        public bool IsFlatulencePresent { get; set; }
        public bool IsHiccupPresent { get; set; }
        public bool IsVomitingPresent { get; set; }
        public bool IsConstipationPresent { get; set; }
        public bool IsDiarroheaPresent { get; set; }
        public bool IsHeamatimesisPresent { get; set; }
        public bool IsAbdominalpainPresent { get; set; }
        public bool IsRectalBleedingPresent { get; set; }
        public bool IsAbdomenAbnormal { get; set; }
        public string AbdomenAbnormalRemark { get; set; }
        public bool IsLiverPalpable { get; set; }
        public bool IsAscitisPresent { get; set; }
        public bool IsHerniaPresent { get; set; }
        public bool IsUmbilical { get; set; }
        public bool IsInscisional { get; set; }
        public bool IsInguinal { get; set; }
        /// <summary>
        /// This is a plain int, so it reads 0 when no inguinal type has been chosen, and nothing
        /// here clears it when IsInguinal is false.
        /// </summary>
        public int HerniaInguinalTypeId { get; set; }
        public bool IsFemoral { get; set; }
        public string HerniaPresentOtherRemark { get; set; }
        public bool IsHydrocelePresent { get; set; }
        public string HydrocelePresentRemark { get; set; }
        public bool IsPilesPresent { get; set; }
        public string PilesPresentRemark { get; set; }
        public bool IsFissurePresent { get; set; }
        public string FissurePresentRemark { get; set; }
        public bool IsFistulaPresent { get; set; }
        public string FistulaPresentRemark { get; set; }
        public bool IsSinusPresent { get; set; }
        public string SinusPresentRemark { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
