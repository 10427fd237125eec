using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    /// <summary>
    /// The risk rating matrix of the initial incident log: frequency 1-4 by severity 1-5, each cell named
    /// from IncidentRiskRatingEnum (tens digit the frequency, units digit the severity). A chosen cell
    /// fills the screen's hdnRiskRatingX (frequency), hdnRiskRatingY (severity) and txtRiskRating.
    /// </summary>
    public class InitialRiskRatingView : ViewComponent
    {
        public async Task<IViewComponentResult> InvokeAsync()
        {
            return View("InitialRiskRatingView");
        }
    }
}
