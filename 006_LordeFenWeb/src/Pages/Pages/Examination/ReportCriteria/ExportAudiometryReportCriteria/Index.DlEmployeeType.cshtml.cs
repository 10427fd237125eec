/*
 * Returns employee type options as JSON for a dropdown on the audiometry export criteria page. The
 * posted object is parsed as JSON, and the query is scoped to the signed-in user's organisation
 * from the session. It adds a group filter when a positive group id is sent. Errors are logged,
 * and an empty string is returned.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetdlEmployeeType(object Obj)
        {
            // Parsing runs before the try block, so text that is not JSON throws to the caller
            // instead of being logged.
            dynamic data = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                // A group id of zero or below sends no group parameter, so the query gets only the
                // obsolete flag and the organisation id.
                if (data.EmployeeTypeGroup > 0)
                {
                    string RunSP = ProAssetManagesSP.spGetEmployeeType;
                    // Each returned row maps onto a SelectListItem.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(RunSP, System.Data.CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId", System.Data.SqlDbType.Int, data.EmployeeTypeGroup.ToString()));
                    return new JsonResult(result);
                }
                else
                {
                    string RunSP = ProAssetManagesSP.spGetEmployeeType;
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(RunSP, System.Data.CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                    return new JsonResult(result);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // On failure the client receives an empty string, not an empty list.
                return new JsonResult("");
            }
        }
    }
}
