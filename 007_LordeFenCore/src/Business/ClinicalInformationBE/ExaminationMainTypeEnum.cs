/*
 * Examination kinds with explicit values 1 to 7; zero, the default, matches no member.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE;

public enum ExaminationMainTypeEnum
{
    ExaminationPeriodic = 1,
    ExaminationPreEmployeement = 2,
    ExaminationPrePlacement = 3,
    ExaminationPreRitirement = 4,
    ExaminationPostSickness = 5,
    ExaminationExecutive = 6,
    ExaminationCSR = 7
}
