/*
 * View component that copies its call arguments into an OccupationalAuthorityViewModel and renders
 * the view of the same name.
 */
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    /// <summary>
    /// Copies the injury listing's report and log parameters into the model for the occupational
    /// authority view.
    /// </summary>
    public class OccupationalAuthorityView : ViewComponent
    {
        /// <summary>
        /// Every argument except viewflag is a non-nullable value or a string, so any the caller
        /// omits arrive as their defaults: 0, false or null.
        /// </summary>
        public async Task<IViewComponentResult> InvokeAsync(int? viewflag, string? viewName, long LogId, long ReportId, int Status, bool IsViewDetail, int IsReportPrepDone)
        {
            // A missing viewflag becomes 0 here, so the viewflag.Value read below can't throw. For
            // example, calling without viewflag yields a model whose viewflag is 0.
            if (viewflag == null)
            {
                viewflag = 0;
            }
            OccupationalAuthorityViewModel objOccupationalAuthorityViewModel = new OccupationalAuthorityViewModel();
            objOccupationalAuthorityViewModel.viewflag = viewflag.Value;
            objOccupationalAuthorityViewModel.viewName = viewName;
            objOccupationalAuthorityViewModel.LogId = LogId;
            objOccupationalAuthorityViewModel.ReportId = ReportId;
            objOccupationalAuthorityViewModel.Status = Status;
            objOccupationalAuthorityViewModel.IsViewDetail = IsViewDetail;
            objOccupationalAuthorityViewModel.IsReportPrepDone = IsReportPrepDone;
            // The view name is given explicitly, so the view file must be named
            // OccupationalAuthorityView.
            return View("OccupationalAuthorityView", objOccupationalAuthorityViewModel);
        }
    }
}
