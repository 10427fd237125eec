/*
 * Carries one auditory result as a flat set of properties with no logic. It holds participant
 * identity, per-side flags and result ids for left and right, Ac and Bc values, nine nullable
 * readings per side, text remarks and paging counts. Left and right are kept as mirrored pairs of
 * members rather than as a per-side object, so any change to one side's members needs the matching
 * change on the other.
 */
using LordeFen.Core.Business;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Auditory
    {
        public string ParticipantName { get; set; }
        public string ParticipantCode { get; set; }
        public int OrgId{ get; set; }
        public long Id{ get; set; }
        public long DetailId{ get; set; }
        public int SourceTypeId{ get; set; }
        public long SourceId{ get; set; }
        public ParticipantAreaEnum ParticipantArea{ get; set; } 
        public AbnormalLevelEnum AbnormalIntensity{ get; set; }
        /// <summary>
        /// SideId and the result and remark ids are int?, so null marks a value not given, distinct
        /// from 0.
        /// </summary>
        public int? SideId{ get; set; }
        public bool IsByRuleLeft{ get; set; }
        public bool IsByExaminationLeft{ get; set; }
        public bool IsDoneLeft { get; set; }
        public int? AudiomentryAcResultLeftId{ get; set; }
        public int? AudiomentryBcResultLeftId{ get; set; }
        public int? AudiometryResultRemarkLeftId{ get; set; }
        public bool IsByRuleRight{ get; set; }
        public bool IsByExaminationRight{ get; set; }
        public bool IsDoneRight{ get; set; }
        public int? AudiomentryAcResultRightId{ get; set; }
        public int? AudiomentryBcResultRightId{ get; set; }
        public int? AudiometryResultRemarkRightId { get; set; }
        public int? AcvalueLeft{ get; set; }
        public int? BcvalueLeft{ get; set; }
        public int? AcvalueRight{ get; set; }
        public int? BcvalueRight { get; set; }
        public int FrequencyId { get; set; }
        public string FrequencyName { get; set; }

        /// <summary>
        /// Each side has nine nullable ints with the suffixes 250, 500, 1000, 1500, 2000, 3000,
        /// 4000, 6000 and 8000. The L set here and the R set below use the same suffixes, so adding
        /// a suffix to one set needs the same on the other.
        /// </summary>
        public int? LAC250 { get; set; }
        public int? LAC500 { get; set; }
        public int? LAC1000 { get; set; }
        public int? LAC1500 { get; set; }
        public int? LAC2000 { get; set; }
        public int? LAC3000 { get; set; }
        public int? LAC4000 { get; set; }
        public int? LAC6000 { get; set; }
        public int? LAC8000 { get; set; }

        //Right
        public int? RAC250 { get; set; }
        public int? RAC500 { get; set; }
        public int? RAC1000 { get; set; }
        public int? RAC1500 { get; set; }
        public int? RAC2000 { get; set; }
        public int? RAC3000 { get; set; }
        public int? RAC4000 { get; set; }
        public int? RAC6000 { get; set; }
        public int? RAC8000 { get; set; }
        public string Result{ get; set; }
        public string LeftManualRemark { get; set; }
        public string RightManualRemark { get; set; }
        public string LeftAcOshaResult { get; set; }
        public string RightAcOshaResult { get; set; }
        /// <summary>
        /// IsDoneManuallyLeft and IsDoneManuallyRight are bool? and so have three states, true,
        /// false and null; IsDoneLeft and IsDoneRight are plain bools that read false until set.
        /// </summary>
        public bool? IsDoneManuallyLeft { get; set; }
        public bool? IsDoneManuallyRight { get; set; }
        public int ExaminationStatusId { get; set; }
        /// <summary>
        /// RecordCount, CountOverTotalRecord and ROWNUMBER are set from outside, and nothing in
        /// this class computes them or checks them against each other.
        /// </summary>
        public long RecordCount { get; set; }
        public long CountOverTotalRecord { get; set; }
        public int ROWNUMBER { get; set; }
    }
}
