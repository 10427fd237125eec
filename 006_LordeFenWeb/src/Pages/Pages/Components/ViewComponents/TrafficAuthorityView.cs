/*
 * Passes the caller's report and log identifiers, status flags and the signed-in user's full name
 * to the TrafficAuthorityView view. It does this through a plain model. Values are copied as
 * given; the only change is that a missing viewflag is turned into 0.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    /// <summary>
    /// Holds the values the view reads. Numeric fields default to 0, and the strings stay null
    /// unless set.
    /// </summary>
    public class TrafficAuthorityViewModel
    {
        public int viewflag { get; set; } = 0;
        public string? viewName { get; set; }
        public int EnvironmentId { get; set; } = 0;
        public long LogId { get; set; } = 0;
        public long ReportId { get; set; } = 0;
        public int Status { get; set; } = 0;
        [BindProperty]
        public string? UserName { get; set; }

        public int IsReportPrepDone { get; set; } = 0;
    }

    public class TrafficAuthorityView : ViewComponent
    {
        public async Task<IViewComponentResult> InvokeAsync(int? viewflag, string? viewName, int EnvironmentId, long LogId, long ReportId, int Status, int IsReportPrepDone)
        {
            // A null viewflag becomes 0, so viewflag.Value below cannot throw.
            if (viewflag == null)
            {
                viewflag = 0;
            }
            TrafficAuthorityViewModel objVehicleRecordViewModel = new TrafficAuthorityViewModel();
            objVehicleRecordViewModel.viewflag = viewflag.Value;
            objVehicleRecordViewModel.viewName = viewName;
            objVehicleRecordViewModel.EnvironmentId = EnvironmentId;
            objVehicleRecordViewModel.LogId = LogId;
            objVehicleRecordViewModel.ReportId = ReportId;
            objVehicleRecordViewModel.Status = Status;
            objVehicleRecordViewModel.IsReportPrepDone = IsReportPrepDone;
            // UserName comes from the session profile, not from the caller.
            objVehicleRecordViewModel.UserName = SecuritySession.UserProfile.UserFullName;
            return View("TrafficAuthorityView", objVehicleRecordViewModel);
        }
    }
}
