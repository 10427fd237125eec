namespace LordeFen.Core.Business.ClinicalInformationBE;

/// <summary>
/// Ids of the examination's document source, area and hearing side. Their values are not in this repository.
/// </summary>
public enum DocumentSourceTypeEnum
{
    Examination = -1
}

public enum ExaminationIdEnum
{
    BioData = -1
}

public enum HearingExaminationSideEnum
{
    LeftSide = -1,
    RightSide = -2
}
