using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.Common.ViewComponents.EmployeeView
{
    /// <summary>
    /// The employee view that the injury-listing, containment-action, incident-log and survey-assignment
    /// screens place above their forms. Its callers pass no arguments and read nothing from it, so it
    /// shows no more than its name.
    /// </summary>
    public class EmployeeView : ViewComponent
    {
        public async Task<IViewComponentResult> InvokeAsync()
        {
            return View("EmployeeView");
        }
    }
}
