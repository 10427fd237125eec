namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Examination types whose health index needs a round (Partial also needs dates). Their ids are
    /// not in the repository (placeholders).
    /// </summary>
    public enum ExaminationTypeEnum
    {
        MainExamination = -1,
        Partial = -2,
        Wellness_ElraDor = -3
    }
}
