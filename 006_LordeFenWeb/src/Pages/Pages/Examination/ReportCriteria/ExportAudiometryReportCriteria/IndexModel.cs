/*
 * Returns, as JSON, a company select list for a department group by running a stored procedure,
 * and returns an empty JSON string when the group is not positive or anything fails.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetCompanyAsync(object Obj)
        {
            try
            {
                // The argument's string form must parse as a JSON object; dynamic access resolves
                // DepartmentGroup at runtime.
                dynamic obj = JObject.Parse(Obj.ToString());
                if (obj.DepartmentGroup > 0)
                { 
                    // The obsolete flag is passed as false, and the group id goes in as a string
                    // typed Int.
                    var UserResult = await clConnObj.ExecuteSQLAsync<SelectListItem>("LordeFen_spExportAudiometryReportCriteriaCompanySelect", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bool.FalseString), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, obj.DepartmentGroup.ToString()));
                    return new JsonResult(UserResult);
                }
                else { return new JsonResult(""); }
            }
            catch (Exception ex)
            {
                // Parse and query failures alike end here, so the caller sees the same empty
                // string as for a non-positive group.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
