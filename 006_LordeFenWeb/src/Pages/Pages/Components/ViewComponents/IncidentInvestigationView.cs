using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    public class IncidentInvestigationViewModel
    {
        public int ModuleId { get; set; }
        public int TransModuleId { get; set; }
    }

    /// <summary>
    /// The incident investigation view of the containment-action screen. Nothing on that screen reads
    /// from it, so it holds only the module ids its caller passes.
    /// </summary>
    public class IncidentInvestigationView : ViewComponent
    {
        public async Task<IViewComponentResult> InvokeAsync(int ModuleId, int TransModuleId)
        {
            IncidentInvestigationViewModel objIncidentInvestigationViewModel = new IncidentInvestigationViewModel();
            objIncidentInvestigationViewModel.ModuleId = ModuleId;
            objIncidentInvestigationViewModel.TransModuleId = TransModuleId;
            return View("IncidentInvestigationView", objIncidentInvestigationViewModel);
        }
    }
}
