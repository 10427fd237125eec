/*
 * Two-state mode: New is 0, the default, and Edit is 1.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE;

public enum PrescriptionMode
{
    New,
    Edit
}
