/*
 * Reloads the select-list entries for a chosen department group in response to an AJAX post. It
 * runs a stored procedure through the page's shared connection object and returns the rows as
 * JSON. An empty JSON string comes back when no group is chosen or the call fails.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using System;
using System.Data;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostRefreshTraffic(object Obj)
        {
            // The posted body arrives as a plain object, so its text is parsed as JSON and read
            // dynamically.
            dynamic objResult = JObject.Parse(Obj.ToString());
            try
            {
                // A DepartmentGroup of zero or less skips the database call.
                if(objResult.DepartmentGroup > 0)
                {
                    string commandText = "usp_Report_GetExportVitalList";
                    // Parameter values are passed as strings, with the obsolete flag fixed to
                    // false.
                    var objList = await clConnObj.ExecuteSQLAsync<SelectListItem>(commandText, CommandType.StoredProcedure,
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                             clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, objResult.DepartmentGroup.ToString())
                             );
                    return new JsonResult(objList);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // The client gets the same empty result as for an unselected group, so a failure
                // shows only in the log.
                return new JsonResult("");
            }
        }
    }
}
