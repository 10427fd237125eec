/*
 * Serves an AJAX post for the vision report criteria page that returns employee types as dropdown
 * items. When an employee type group is chosen, the list is filtered by that group; otherwise all
 * types are returned. Both branches call stored procedures for non-obsolete entries scoped to the
 * signed-in user's organisation.
 */
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using Serilog;
using LordeFen.Core.Common;
using System.Data;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostEmployeeTypeGroup([FromBody] dynamic Obj)
        {
            try
            {
                // The body is turned back into text and parsed as a JObject so that
                // EmployeeTypeGroup can be read by member name.
                dynamic d = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                // A group value of zero or below, for example 0, means no group is chosen and the
                // unfiltered list is used.
                if (d.EmployeeTypeGroup > 0)
                {
                    string lSQL = RI0245.GetEmployeeTypeList;
                    var b = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(lSQL, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", System.Data.SqlDbType.BigInt, d.EmployeeTypeGroup.ToString()));
                    return new JsonResult(b);
                }
                else
                {
                    string lSQL = RI0245.GetEmployeeTypeAllList;
                    var b = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(lSQL, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
                    return new JsonResult(b);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any failure is logged and answered with an empty JSON string instead of a list,
                // so the client must handle both shapes.
                return new JsonResult("");
            }
        }
    }
}
