/*
 * Parses a posted JSON report request, builds a ReportDetail from it, fetches the report text
 * through commonFunction, writes an audit entry and returns the text as JSON; failures are logged
 * instead of thrown.
 */
using Dapper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;


namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {



        public async Task<JsonResult> OnPostGetSelectedReportData([FromForm] object fromdata)
        {
            string result = "";
            try
            {
                // ToString gives the raw JSON, and dynamic lets later lines read ViewMode and
                // Report by name.
                dynamic repCriteria = JsonConvert.DeserializeObject(fromdata.ToString());

                Core.Framework.BaseFrameworkBE.ReportDetail objReportDetail = new Core.Framework.BaseFrameworkBE.ReportDetail();
                GetReportDetail(objReportDetail, repCriteria);

                objReportDetail.ViewMode = repCriteria.ViewMode;

                // Report goes through string to int, so a missing or non-numeric value throws and
                // lands in the catch.
                result = await commonFunction.GetReportDetail(objReportDetail, Convert.ToInt32(Convert.ToString(repCriteria.Report)));

                // Save audit information
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                                                        SecuritySession.UserProfile.SessionId, 20651, "View Report", 0, "View Report",
                                                                    3, 2023, false, false, null);
            }
            catch (Exception ex)
            {
                // If only the audit call fails, result still holds the report; otherwise it stays
                // "".
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(result);
        }
    }
}
