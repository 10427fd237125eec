/*
 * Five levels, 0 to 4, with upper-case aliases sharing the same values.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE;

public enum AbnormalLevelEnum
{
    None,
    Normal,
    Low,
    Medium,
    High,
    NORMAL = Normal,
    MILD = Low,
    MODERATE = Medium,
    SEVERE = High
}
