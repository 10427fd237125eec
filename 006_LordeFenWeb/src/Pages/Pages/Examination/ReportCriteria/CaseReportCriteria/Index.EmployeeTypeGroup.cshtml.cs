/*
 * Serves a GET handler that returns employee type group options as JSON select-list items,
 * choosing the query from a JSON argument. A non-positive EmployeeTypeGroup runs the group list
 * query for the signed-in user's organisation, while a positive value runs the by-id query with
 * that id as well. Any error is logged and answered with an empty string.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using System.Data;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetEmployeeTypeGroupAsync(object Obj)
        {
            try
            {
                // The argument is turned into text and parsed as a JSON object, so malformed input
                // throws and is handled by the catch below.
                dynamic jObject = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                // For example, 0 or -1 takes the list branch, while 5 takes the by-id branch.
                if (jObject.EmployeeTypeGroup <= 0)
                {
                    string Sql = SQLStatement.EmployeeTypeGroupDataSource;
                    var results = await clConnObj.ExecuteSQLAsync<SelectListItem>(Sql, CommandType.Text,
                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.TinyInt, false.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                    return new JsonResult(results);
                }
                else
                {

                    string Sql = SQLStatement.EmployeeTypeGrpByIdDataSource;
                    var results = await clConnObj.ExecuteSQLAsync<SelectListItem>(Sql, CommandType.Text,
                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.TinyInt, false.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, jObject.EmployeeTypeGroup.ToString()));
                    return new JsonResult(results);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // An empty JSON string is returned instead of a list, so the error response has a
                // different shape from the success response.
                return new JsonResult("");
            }
        }
    }            
}
