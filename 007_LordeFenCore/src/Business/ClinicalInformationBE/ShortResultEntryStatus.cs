/*
 * Default is 0 and is what an unset value holds; Abnormal is 1 and Normal 2.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE;

public enum ShortResultEntryStatus
{
    Default,
    Abnormal,
    Normal
}
