/*
 * Lists report output modes; PDF is the only one and is implicitly zero.
 */
namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysis
{
    public enum ReportGenerationMode
    {
        PDF
    }
}
