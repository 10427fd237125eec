/*
 * Carries one pulmonary examination result as a data object. Most measures have a nullable
 * Predicted and Observed value and a percentage field. The class also holds broncho readings,
 * reversibility details, participant and setup identifiers, and result text. Nothing in the class
 * computes a percentage or result; each is stored as assigned, so code that changes an observed
 * value must also set the matching percentage itself. A record can also carry lists of further
 * Pulmonary records and PulmonaryPredicting entries, an ImportFile, and counts and a row number.
 */
using System.Collections.Generic;
using LordeFen.Core.Application.UploadFileBE;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Pulmonary
    {
        public long Id { get; set; }

        public int SourceTypeId { get; set; }

        public int DepartmentGroupId { get; set; }

        public int DepartmentId { get; set; }

        public int MainTypeId { get; set; }

        public string EmployeeCode { get; set; }

        public string PatientName { get; set; }
        public string PulmonaryIntensity { get; set; }
        /// <summary>
        /// Null until assigned, and an empty array is a different state from null for any code that
        /// reads it.
        /// </summary>
        public int[] ColumnSelectionCheckBoxList { get; set; }
        public long SourceId { get; set; }
        public int OrgId { get; set; }
        public int SetupId { get; set; }

        /// <summary>
        /// Nullable decimals let a measure that was not taken stay null instead of 0, so readers
        /// must check HasValue rather than treat a missing reading as zero.
        /// </summary>
        public decimal? FVCPredicted { get; set; }
        public decimal? FVCObserved { get; set; }
        public decimal? PerOfPredictedFVC { get; set; }
        public decimal? FEV5Predicted { get; set; }
        public decimal? FEV5Observed { get; set; }
        public decimal? PerOfFEV5 { get; set; }

        public decimal? FEV1Predicted { get; set; }
        public decimal? FEV1Observed { get; set; }
        public decimal? PerOfFEV1 { get; set; }

        public decimal? FEV3Predicted { get; set; }
        public decimal? FEV3Observed { get; set; }
        public decimal? PerOfFEV3 { get; set; }

        public decimal? PEFRPredicted { get; set; }
        public decimal? PEFRObserved { get; set; }
        public decimal? PerPEFR { get; set; }

        public decimal? FEF2575Predicted { get; set; }
        public decimal? FEF2575Observed { get; set; }
        public decimal? PerOfFEF2575 { get; set; }

        public decimal? FEF212Predicted { get; set; }
        public decimal? FEF212Observed { get; set; }
        public decimal? PerOfFEF212 { get; set; }

        public decimal? FEF25Predicted { get; set; }
        public decimal? FEF25Observed { get; set; }
        public decimal? PerOfFEF25 { get; set; }

        public decimal? FEF50Predicted { get; set; }
        public decimal? FEF50Observed { get; set; }
        public decimal? PerOfFEF50 { get; set; }

        public decimal? FEF75Predicted { get; set; }
        public decimal? FEF75Observed { get; set; }
        public decimal? PerOfFEF75 { get; set; }

        /// <summary>
        /// This ratio has only a percentage field and no Predicted/Observed pair; Fev1ByFVCObserved
        /// further down is a separate property.
        /// </summary>
        public decimal? PerOfFEV1ByFVC { get; set; }

        public decimal? FEV6Predicted { get; set; }
        public decimal? FEV6Observed { get; set; }
        public decimal? PerOfFEV6 { get; set; }

        /// <summary>
        /// Only an observed value and a percentage exist for this ratio, with no predicted field.
        /// </summary>
        public decimal? FEV1FEV6Observed { get; set; }
        public decimal? PerOfFEV1FEV6 { get; set; }

        public decimal? MVVPredicted { get; set; }
        public decimal? MVVObserved { get; set; }
        public decimal? PerOfMVV { get; set; }

        /// <summary>
        /// The broncho readings have only observed values in this group; their percentages are the
        /// separate PerOfBroncho fields further down.
        /// </summary>
        public decimal? BronchoFEV1Observed { get; set; }
        public decimal? BronchoFVCObserved { get; set; }
        public decimal? BronchoPEFRObserved { get; set; }

        public decimal? Fev1ByFVCObserved { get; set; }

        /// <summary>
        /// Nullable, so a missing reversibility test id stays null and is not confused with an id
        /// of 0.
        /// </summary>
        public int? ReversibilityTestId { get; set; }

        public string Reason { get; set; }
        public string Remark { get; set; }

        public decimal? SVCPredicted { get; set; }
        public decimal? SVCObserved { get; set; }
        public decimal? PerOfSVC { get; set; }

        public decimal? PerOfBronchoFEV1 { get; set; }
        public decimal? PerOfBronchoFVC { get; set; }
        public decimal? PerOfBronchoPEFR { get; set; }

        /// <summary>
        /// A plain int, so it holds whole numbers only and reads 0 when unset.
        /// </summary>
        public int Height { get; set; }

        public int StoreLocationId { get; set; }
        /// <summary>
        /// Three states: true, false, and null when not recorded; IsDone below is a plain bool and
        /// defaults to false.
        /// </summary>
        public bool? IsDoneManually { get; set; }

        public string ParticipantCode { get; set; }
        public string ParticipantName { get; set; }
        public string PulmonaryResult { get; set; }
        public string Result { get; set; }

        public decimal? PerOfFEV1ByFEV5 { get; set; }

        public bool IsDone { get; set; }
        public int ExaminationStatusId { get; set; }

        public List<Pulmonary> GetPulmonariesList { get; set; }

        public List<PulmonaryPredicting> PulmonaryPredictingList { get; set; }

        public ImportFile ImportFileData { get; set; }

        /// <summary>
        /// RecordCount, CountOverTotalRecord and ROWNUMBER are plain stored numbers; the class does
        /// not derive them from GetPulmonariesList.
        /// </summary>
        public long RecordCount { get; set; }

        public long CountOverTotalRecord { get; set; }

        public int ROWNUMBER { get; set; }
    }
}
