/*
 * Returns dropdown items as JSON for a Razor Pages POST handler, reading an employee type group id
 * from the posted JSON. When that id is positive, it runs one query that is filtered by the
 * current user's organisation and that group. Otherwise, it runs another query that is filtered
 * only by organisation. Errors are logged and answered with an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Portal;
using Serilog;
using System.Data;
using Microsoft.AspNetCore.Authorization;
using LordeFen.SessionHelper;
using ClosedXML.Excel;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetGroupAZ(object Obj)
        {
            // Parsing happens before the try block, so posted text that is not a JSON object
            // throws out of the handler instead of reaching the catch below.
            dynamic json = JObject.Parse(Obj.ToString());
            try
            {
                // A group id of 5 takes this branch, while 0 or a negative id falls through to the
                // organisation-only query.
                if (json.EmployeeTypeGroup > 0)
                {
                    string strQuery = mr.auhx.s;
                    // The organisation id comes from the session profile rather than the request.
                    var rec = await clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", System.Data.SqlDbType.BigInt, json.EmployeeTypeGroup.ToString()));
                    var value = new JsonResult(rec);
                    return value;
                }
                else
                {
                    string strQuery = mr.auhw.s;
                    // This call passes only the obsolete flag and organisation parameters, with no
                    // group parameter.
                    var rec = await clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
                    var value = new JsonResult(rec);
                    return value;
                }
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                // Callers must handle an empty string here instead of an item array.
                var value = new JsonResult("");
                return value;
            }
        }
    }
}
