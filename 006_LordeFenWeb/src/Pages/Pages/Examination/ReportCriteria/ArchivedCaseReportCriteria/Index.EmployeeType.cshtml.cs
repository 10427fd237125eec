/*
 * Returns report-criteria options as JSON select-list items for the signed-in user's organisation,
 * excluding obsolete rows. The request object is parsed as JSON, and its EmployeeType value
 * chooses which query runs and whether an employee-type parameter is bound. Any failure while
 * querying is logged and answered with an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
using System.Web;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ArchivedCaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetEmployeeTypeAsync(object Obj)
        {
            // Parsing happens before the try block, so malformed input is not handled by the catch
            // below.
            dynamic data = JObject.Parse(Obj.ToString());

            try
            {
                // Zero or negative employee types fall through to the unfiltered criteria query.
                if (data.EmployeeType > 0) {
                    string Sql = Queries.GetOILReportCriteriaTran();
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(Sql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, data.EmployeeType.ToString())
                        );

                    return new JsonResult(result);
                }
                else
                {
                    string Sql = Queries.GetReportCriteria();
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(Sql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        );

                    return new JsonResult(result);
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e,e.Message);
                // Callers get a JSON string instead of a list here, so client code must accept
                // both shapes.
                return new JsonResult("");
            }
        }
    }
}
