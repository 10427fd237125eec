/*
 * Records the answers of one respiratory symptom check. It holds yes/no flags for cough, sputum,
 * breathlessness, wheezing, allergy, chest pain, and loss of weight and appetite, each with its
 * own id or remark details. It also holds free-text summaries, the examination date, and the area
 * and level enums. The class does not tie details to their flags, so an id can stay set while its
 * flag is false.
 */
using System;
using LordeFen.Core.Business.ClinicalInformationBE;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class RespiratorySymptom
    {
        public int OrgId { get; set; }
        public long Id { get; set; }
        public long SourceId { get; set; }

        public bool IsCoughPresent { get; set; }
        public int CoughTimeId { get; set; }
        public int CoughSeasonId { get; set; }
        /// <summary>
        /// Nullable, so a duration that was not given stays null instead of 0;
        /// BreathlessnessDurationInYears follows the same rule.
        /// </summary>
        public int? CoughDuration { get; set; }
        public bool IsCoughBeginsWithWork { get; set; }

        public bool IsSputumPresent { get; set; }

        public int SputumColorId { get; set; }

        public string SputumColorOtherRemark { get; set; }

        public int SputumQuantityId { get; set; }

        public bool IsSputumFoulSmelling { get; set; }

        public bool IsSputumHeamaptosis { get; set; }

        public bool IsBreathlessnessPresent { get; set; }

        public int BreathlessnessTimeId { get; set; }

        public int BreathlessnessSeasonId { get; set; }

        public int? BreathlessnessDurationInYears { get; set; }

        public int BreathlessnessWalkingAtId { get; set; }

        public bool IsWheezing { get; set; }
        public bool IsWheezingWithCold { get; set; }

        public int WheezingTimeId { get; set; }

        public bool IsWheezingRelatedToBreathing { get; set; }

        public bool IsAlergy { get; set; }

        public string AlergyRemark { get; set; }

        public bool IsPainInChest { get; set; }

        public bool IsLossOfWeight { get; set; }

        public bool IsLossOfAppetite { get; set; }

        public string Cought { get; set; }
        public string Sputam { get; set; }
        public string Wheezing { get; set; }
        public string PainChest { get; set; }

        /// <summary>
        /// Non-nullable, so an unset examination date reads as DateTime.MinValue.
        /// </summary>
        public DateTime ExaminationDate { get; set; }
        public ParticipantAreaEnum  ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
    }
}
