/*
 * Serves an AJAX POST that returns, as JSON, the select-list items of one department group, read
 * through the "GetDepartmentList" stored procedure. A group id that is not positive, or a query
 * error (which is logged), yields an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetDepartment(object Obj)
        {
            // Parsing happens before the try block, so an exception here is not handled by the
            // catch below.
            dynamic JObj = JObject.Parse(Obj.ToString());

            try
            {
                // Only a positive group id runs the query; for example, 0 returns the empty
                // result.
                if (JObj.DepartmentGroup > 0)
                {
                    // Both parameters are sent as strings, so the bit flag gets "False".
                    dynamic RDepartment = await clConnObj.ExecuteSQLAsync<SelectListItem>("GetDepartmentList", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, JObj.DepartmentGroup.ToString()));
                    return new JsonResult(RDepartment);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The client gets the same empty string as for a non-positive group.
                return new JsonResult("");
            }
        }
    }
}
