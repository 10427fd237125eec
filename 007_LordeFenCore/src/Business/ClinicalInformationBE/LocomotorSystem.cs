/*
 * Stores a locomotor examination: presence flags for pain and for limits on dressing and walking;
 * abnormal flags, each with a remark, for Gate, Posture, Mobility, Deformity, Bones, Joints and
 * the muscle findings; a muscle strength id; strength ids for ten reflexes; and the shared area
 * and intensity enums.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class LocomotorSystem
    {
        public int OrgId { get; set; }
        public Int64 Id { get; set; }
        public Int64 SourceId { get; set; }
        public bool IsPainPresent { get; set; }
        public bool IsDressingCanNotDo { get; set; }
        public bool IsWalkingPainfull { get; set; }
        /// <summary>
        /// Each abnormal flag has its own remark string, and the class neither clears nor requires
        /// the remark when the flag changes.
        /// </summary>
        public bool IsGateAbnormal { get; set; }
        public string GateAbnormalRemark { get; set; }
        public bool IsPostureAbnormal { get; set; }
        public string PostureAbnormalRemark { get; set; }
        public bool IsMobilityAbnormal { get; set; }
        public string MobilityAbnormalRemark { get; set; }
        public bool IsDeformityAbnormal { get; set; }
        public string DeformityAbnormalRemark { get; set; }
        public bool IsBonesAbnormal { get; set; }
        public string BonesAbnormalRemark { get; set; }
        public bool IsJointsAbnormal { get; set; }
        public string JointsAbnormalRemark { get; set; }
        /// <summary>
        /// MuscleStrengthId and the reflex ids are plain ints, so an unrecorded strength reads 0
        /// rather than null.
        /// </summary>
        public int MuscleStrengthId { get; set; }
        public bool IsMuscleBulkAbnormal { get; set; }
        public string MuscleBulkAbnormalRemark { get; set; }
        public bool IsMuscleToneAbnormal { get; set; }
        public string MuscleToneAbnormalRemark { get; set; }
        public bool IsMuscleInvoluntaryMovementsPresent { get; set; }
        public string MuscleInvoluntaryMovementsPresentRemark { get; set; }
        public int PlantorReflexesStrenghtId { get; set; }
        public int AnkleReflexesStrenghtId { get; set; }
        public int KneeReflexesStrenghtId { get; set; }
        public int SupinatorReflexesStrenghtId { get; set; }
        public int BicepReflexesStrenghtId { get; set; }
        public int TricepReflexesStrenghtId { get; set; }
        public int JawReflexesStrenghtId { get; set; }
        public int SuperficialAbdominalReflexesStrenghtId { get; set; }
        public int CornealReflexesStrenghtId { get; set; }
        public int PalatalReflexesStrenghtId { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
