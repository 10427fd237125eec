/*
 * Fixed, non-sequential values, so a member's number cannot be inferred from its order.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE;

public enum ParticipantSourceTypeEnum
{
    Employee = 95,
    Dependent = 1001,
    Other = 1009
}
