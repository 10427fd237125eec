/*
 * Values start at 1, so a default zero is not a member.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE;

public enum ExaminationBulkOperation
{
    Pending = 1,
    Started,
    Completed,
    Failed,
    NotProcessed
}
