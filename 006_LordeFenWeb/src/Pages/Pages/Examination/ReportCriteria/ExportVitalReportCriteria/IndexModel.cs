/*
 * Returns select-list items as JSON from one of two SQL queries, both limited to non-obsolete rows
 * of the signed-in user's organisation, with a positive EmployeeType adding a filter on that type.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using static LordeFen.Core.Common.clConn;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetGetComboDataDepartment(dynamic Obj)
        {
            // Parsing runs before the try block, so malformed JSON in Obj throws out of the
            // handler without being logged.
            dynamic parseObj = JObject.Parse(Obj.ToString());

            try
            {
                // An EmployeeType of 3 runs the query that also binds @rEmployeeTypeId as 3, while
                // 0 uses the query without that parameter.
                if (parseObj.EmployeeType > 0)
                {
                    string sqTxt = mr.auol.s;

                    var lst = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqTxt, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, parseObj.EmployeeType.ToString()));

                    return new JsonResult(lst);
                }
                else
                {
                    string sqTxt = mr.auok.s;

                    var lst = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqTxt, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                    return new JsonResult(lst);

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the client gets an empty JSON string instead of a list, so callers
                // must handle both shapes.
                return new JsonResult("");
            }
        }
    }
}
