/*
 * Copies the caller's view flag, view name, employee, log and report identifiers into a model and
 * renders the TrafficRestAdvisedByDoctorView view. Nothing is loaded or checked here, apart from
 * turning a null view flag into 0.
 */
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    /// <summary>
    /// Holds the values the view reads; every numeric field defaults to 0.
    /// </summary>
    public class TrafficRestAdvisedByDoctorViewModel
    {
        public int viewflag { get; set; } = 0;
        public string? viewName { get; set; }
        public long LogId { get; set; } = 0;
        public long ReportId { get; set; } = 0;
        public int Status { get; set; } = 0;
        public long EmployeeId { get; set; } = 0;
    }


    public class TrafficRestAdvisedByDoctorView : ViewComponent
    {
        /// <summary>
        /// Unlike TrafficAuthorityView, this takes an EmployeeId and no status, environment or user
        /// name.
        /// </summary>
        public async Task<IViewComponentResult> InvokeAsync(int? viewflag, string? viewName, long EmployeeId, long LogId, long ReportId)
        {
            // A null viewflag is replaced by 0 before .Value is read.
            if (viewflag == null)
            {
                viewflag = 0;
            }
            TrafficRestAdvisedByDoctorViewModel objTrafficRestAdvisedByDoctorViewModel = new TrafficRestAdvisedByDoctorViewModel();
            objTrafficRestAdvisedByDoctorViewModel.viewflag = viewflag.Value;
            objTrafficRestAdvisedByDoctorViewModel.viewName = viewName;
            objTrafficRestAdvisedByDoctorViewModel.EmployeeId = EmployeeId;
            objTrafficRestAdvisedByDoctorViewModel.LogId = LogId;
            objTrafficRestAdvisedByDoctorViewModel.ReportId = ReportId;
            return View("TrafficRestAdvisedByDoctorView", objTrafficRestAdvisedByDoctorViewModel);
        }
    }
}
