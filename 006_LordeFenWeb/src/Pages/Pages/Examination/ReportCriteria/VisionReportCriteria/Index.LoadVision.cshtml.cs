/*
 * Returns, for a page request, the select-list items for one department group as JSON, read by a
 * parameterised SQL query. The client gets an empty-string JSON result both when no positive group
 * is sent and when the query fails.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using System.Data;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetLoadVisionAsync(object Obj)
        {
            dynamic jsonObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

            try
            {
                // DepartmentGroup is read dynamically from the parsed JSON, so a value of 0 or
                // less skips the query entirely.
                if (jsonObj.DepartmentGroup > 0)
                {
                    var sSQL1 = mr.aunn.s;
                    // Runs the SQL text held in mr.aunn.s, binding the obsolete flag to false and
                    // the group id passed through as a string.
                    var distinctVTs = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL1, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonObj.DepartmentGroup.ToString()));

                    return new JsonResult(distinctVTs);
                }
                else
                {
                    return new JsonResult("");
                }
                
            }
            catch (Exception ex)
            {
                // The error is only logged, so the caller sees the same empty result as for a
                // missing group.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
