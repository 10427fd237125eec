namespace LordeFen.Web.Pages
{
    /// <summary>
    /// Marker of the shared screen texts for IStringLocalizer.
    /// </summary>
    public class SharedResources
    {
    }
}

namespace LordeFen.Web.Resources.Resourcefiles
{
    /// <summary>
    /// Markers of the module texts for IStringLocalizer.
    /// </summary>
    public class ClinicalResource
    {
    }

    public class DiagnosisResources
    {
    }

    public class ExamReportCriteria
    {
    }

    public class SafetyResource
    {
    }
}
