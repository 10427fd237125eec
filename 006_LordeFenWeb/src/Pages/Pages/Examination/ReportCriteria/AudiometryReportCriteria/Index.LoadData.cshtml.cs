/*
 * Handles a POST that returns select-list items as JSON, picking one of two stored procedures by
 * the posted employee type group. Both calls ask for non-obsolete rows in the signed-in user's
 * organisation; only the grouped call also filters by group id.
 */
using Newtonsoft.Json.Linq;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostLoadData(object Obj)
        {
            // Parsing happens before the try, so malformed input throws to the caller instead of
            // being logged.
            dynamic JsonObj = JObject.Parse(Obj.ToString());
            try
            {
                // A group of zero or less takes the unfiltered branch, so 3 filters by group 3 but
                // 0 returns the whole organisation's list.
                if (JsonObj.EmployeeTypeGroup > 0)
                {
                    string sSQL = mr.auhy.s;
                    var ds = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, JsonObj.EmployeeTypeGroup.ToString()));
                    return new JsonResult(ds);
                }
                else
                {
                    string sSQL = mr.auhz.s;
                    var ds = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                    return new JsonResult(ds);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On any database error the client gets an empty JSON string rather than a list,
                // so callers must handle both shapes.
                return new JsonResult("");
            }
        }
    }
}
