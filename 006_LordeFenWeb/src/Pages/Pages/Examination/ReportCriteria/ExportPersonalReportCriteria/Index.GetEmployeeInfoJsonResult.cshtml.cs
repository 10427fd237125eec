/*
 * Returns employees of the signed-in user's organization as JSON select-list items for a page
 * POST. The posted object is read as JSON; a positive EmployeeTypeGroup runs the command in
 * mr.auhx.s with that group id added, otherwise the command in mr.auhw.s runs with only the
 * obsolete flag and organization id. Failures are logged and answered with an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetEmployeeInfoJsonResult(dynamic Obj)
        {

            // Parsing happens before the try block, so malformed JSON is not caught or logged
            // below.
            dynamic arrValue = JObject.Parse(Obj.ToString());
            try
            {
                // A group id of zero or less takes the unfiltered branch.
                if (arrValue.EmployeeTypeGroup > 0)
                {
                    string SPName = mr.auhx.s;
                    var EmployeeList = await clConnObj.ExecuteSQLAsync<SelectListItem>(SPName, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, arrValue.EmployeeTypeGroup.ToString()));
                    return new JsonResult(EmployeeList);
                }
                else
                {
                    string SPName = mr.auhw.s;
                    var EmployeeList = await clConnObj.ExecuteSQLAsync<SelectListItem>(SPName, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                    return new JsonResult(EmployeeList);

                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers get an empty JSON string here rather than an array, so they must handle
                // both shapes.
                return new JsonResult("");
            }
        }
    }
}
