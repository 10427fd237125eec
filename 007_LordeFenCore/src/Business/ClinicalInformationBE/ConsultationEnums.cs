namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Where an uploaded document is kept, as the upload configuration maps it ("Local Drive" 1, "Different Drive" 2, else Azure 3).
    /// </summary>
    public enum AttachmentType
    {
        Local = 1,
        Different = 2,
        Azure = 3
    }

    /// <summary>
    /// The data-entry setups: OPD is examination type 8; the wellness consultation's id is not in this repository (placeholder).
    /// </summary>
    public enum DataEntryType
    {
        OPD = 8,
        WellnessConsultation = -1
    }
}
