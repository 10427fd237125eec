namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// The participant of an examination, with the source type ids of ParticipantSourceTypeEnum.
    /// </summary>
    public enum ParticipantType
    {
        Employee = (int)ParticipantSourceTypeEnum.Employee,
        Other = (int)ParticipantSourceTypeEnum.Other
    }

    /// <summary>
    /// Examination main types whose ids are not in this repository (placeholders).
    /// </summary>
    public enum MainTypeSetup
    {
        ExaminationFitness = -1,
        ExaminationAppointment = -2
    }
}
