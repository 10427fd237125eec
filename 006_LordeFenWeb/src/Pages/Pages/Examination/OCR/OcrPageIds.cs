namespace LordeFen.Web.Pages.Pages.Examination.OCR
{
    /// <summary>
    /// Audit module and form ids the OCR page logs under; the OCR reader page logs the same
    /// entries with 3 and 2023.
    /// </summary>
    public enum ModuleENUM
    {
        ClinicalInformation = 3
    }

    public enum ClinicalENUM
    {
        OCReader = 2023
    }
}
