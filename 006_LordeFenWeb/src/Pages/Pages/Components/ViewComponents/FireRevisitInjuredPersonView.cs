using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    /// <summary>
    /// Copies the injury listing's employee, report and log parameters into the model for the revisit
    /// of an injured person.
    /// </summary>
    public class FireRevisitInjuredPersonView : ViewComponent
    {
        public async Task<IViewComponentResult> InvokeAsync(int? viewflag, string? viewName, long EmployeeId, long LogId, long ReportId)
        {
            if (viewflag == null)
            {
                viewflag = 0;
            }
            FireRevisitInjuredPersonViewModel objFireRevisitInjuredPersonViewModel = new FireRevisitInjuredPersonViewModel();
            objFireRevisitInjuredPersonViewModel.viewflag = viewflag.Value;
            objFireRevisitInjuredPersonViewModel.viewName = viewName;
            objFireRevisitInjuredPersonViewModel.EmployeeId = EmployeeId;
            objFireRevisitInjuredPersonViewModel.LogId = LogId;
            objFireRevisitInjuredPersonViewModel.ReportId = ReportId;
            return View("FireRevisitInjuredPersonView", objFireRevisitInjuredPersonViewModel);
        }
    }
}
