/*
 * Parses a JSON request body, reads its EmployeeTypeGroup value and returns the matching
 * select-list items as JSON. A value above zero runs a query filtered by that group and the user's
 * organisation; any other value runs a query filtered by organisation only. Errors while querying
 * are logged and answered with an empty string.
 */
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetEmployeeTypeGroupAsync([FromBody] object Obj)
        {
            // Parsing sits outside the try block, so a body that is not valid JSON throws to the
            // caller instead of being logged here.
            dynamic objectReq = JObject.Parse(Obj.ToString());
            try
            {
                if (objectReq.EmployeeTypeGroup > 0)
                {
                    var query = mr.auhy.s;
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, objectReq.EmployeeTypeGroup.ToString()));
                    return (JsonResult)new JsonResult(result);
                }
                else
                {
                    var query = mr.auhz.s;
                    IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                    return (JsonResult)new JsonResult(result);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers get an empty JSON string rather than an empty list, so client code must
                // handle both shapes.
                return (JsonResult)new JsonResult((object)"");
            }
        }
    }
}
