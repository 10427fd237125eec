/*
 * Answers a Razor Pages GET request with a lookup list of select items as JSON, read from the
 * database for the signed-in user's organisation. The request's JSON argument picks the query: a
 * positive EmployeeType runs the employee list query filtered by that type, otherwise the user
 * list query runs. Failures are logged and turned into an empty-string result.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetLoadLkpEmp(object Obj)
        {
            // Parsing happens outside the try, so a malformed argument throws out of the handler
            // instead of reaching the logged fallback.
            dynamic RObj = JObject.Parse(Obj.ToString());
            try
            {
                string strSQL;
                // Zero or negative EmployeeType, for example 0, falls through to the unfiltered
                // user list.
                if (RObj.EmployeeType > 0)
                {
                    strSQL = MyWebAppInfo.sqlSelectEmployeeList;
                    // Only non-obsolete rows of the current organisation with the requested type
                    // id are bound as parameters.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, System.Data.CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, RObj.EmployeeType.ToString())
                    );
                    return new JsonResult(result);
                }
                else //Select All
                {
                    // This query binds no employee type parameter.
                    strSQL = MyWebAppInfo.sqlSelectUserList;
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    );
                    return new JsonResult(result);
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers receive a JSON string "" instead of a list, so they must handle both
                // shapes.
                return new JsonResult("");
            }
        }
    }
}
