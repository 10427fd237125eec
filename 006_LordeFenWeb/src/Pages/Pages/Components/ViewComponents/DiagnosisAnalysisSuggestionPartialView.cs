using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    /// <summary>
    /// The earlier AI insights of the diagnosis analysis made for one examination type, round group,
    /// sub-location, round and type, as DiagnosisAnalysis's OnGetOpenDiagnosisAnalysislPartialView
    /// hands them over.
    /// </summary>
    public class DiagnosisAnalysisSuggestionPartialView : ViewComponent
    {
        public Task<IViewComponentResult> InvokeAsync(DiagnosisAnalysisSuggestionPartialViewModel model)
        {
            return Task.FromResult<IViewComponentResult>(View(model));
        }
    }
}
