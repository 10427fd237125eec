/*
 * Areas number from Personal at 1 up to Blood at 20, while Examination is set apart at -1 and zero
 * matches no member.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE;

public enum ParticipantAreaEnum
{
    Personal = 1,
    HabitHygine,
    ExposureHazardPPE,
    Disease,
    General,
    Cardiovascular,
    Respiratory,
    GITract,
    Ear,
    Nose,
    Throat,
    Ophthalmology,
    Skin,
    Locomotor,
    Nervous,
    Endocrine,
    GenitorUrinary,
    GenitalOrgansMale,
    GenitalOrgansFemale,
    Blood,
    Examination = -1
}
