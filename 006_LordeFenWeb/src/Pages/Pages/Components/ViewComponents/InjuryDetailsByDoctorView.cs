using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    /// <summary>
    /// Copies the injury listing's employee, report and log parameters and the user's name into the
    /// model for the doctor's injury details view. Called with no arguments, every value keeps its default.
    /// </summary>
    public class InjuryDetailsByDoctorView : ViewComponent
    {
        public async Task<IViewComponentResult> InvokeAsync(int? viewflag, string? viewName, long EmployeeId, long LogId, long ReportId, int RoleId, int status, string? UserName)
        {
            if (viewflag == null)
            {
                viewflag = 0;
            }
            InjuryDetailsByDoctorViewModel objInjuryDetailsByDoctorViewModel = new InjuryDetailsByDoctorViewModel();
            objInjuryDetailsByDoctorViewModel.viewflag = viewflag.Value;
            objInjuryDetailsByDoctorViewModel.viewName = viewName;
            objInjuryDetailsByDoctorViewModel.EmployeeId = EmployeeId;
            objInjuryDetailsByDoctorViewModel.LogId = LogId;
            objInjuryDetailsByDoctorViewModel.ReportId = ReportId;
            objInjuryDetailsByDoctorViewModel.RoleId = RoleId;
            objInjuryDetailsByDoctorViewModel.status = status;
            objInjuryDetailsByDoctorViewModel.UserName = UserName;
            return View("InjuryDetailsByDoctorView", objInjuryDetailsByDoctorViewModel);
        }
    }
}
