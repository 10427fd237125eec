/*
 * New 0, Modified 1, Deleted 2, so an unset value reads as New.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE;

public enum RowStatusMode
{
    New,
    Modified,
    Deleted
}
