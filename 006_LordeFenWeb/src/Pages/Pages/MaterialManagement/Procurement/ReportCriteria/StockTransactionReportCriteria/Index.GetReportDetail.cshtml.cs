/*
 * Handles an AJAX post by parsing the submitted form JSON into a ReportDetail, filling it through
 * GetReportDetail, adding the view mode and having commonFunction build the report text, which is
 * returned as JSON. Failures are logged and yield an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockTransactionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetReportDetailAsync(object fromdata)
        {
            try
            {
                // The posted object is turned back into text and parsed as dynamic JSON, so
                // missing fields only fail at runtime.
                dynamic fdata = JsonConvert.DeserializeObject(fromdata.ToString());
                ReportDetail reportDetail = new ReportDetail();

                await GetReportDetail(reportDetail, fdata);
                // Assigned after the helper runs, so this value is the one passed on.
                reportDetail.ViewMode = fdata.ViewMode;

                string retreport = await commonFunction.GetReportDetail(reportDetail, Report);

                // Reached only when report generation succeeded, since any exception skips
                // straight to the catch.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                SecuritySession.UserProfile.SessionId, 9049, "View Report", 0,
                 "View Report", 3, 2023, false, false);
                return new JsonResult(retreport);
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers get an empty JSON string rather than an error status.
                return new JsonResult("");
            }
        }
    }
}
