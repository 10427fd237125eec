/*
 * Answers a posted JSON body with select-list items from a stored procedure, keyed by its Business
 * value; a non-positive value or any exception yields an empty JSON string instead.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using Microsoft.Data.SqlClient;
using System.Data;
using static LordeFen.Core.Common.clConn;
using Newtonsoft.Json.Converters;
using Microsoft.AspNetCore.Http;
using Serilog;

using SelectListItem = Microsoft.AspNetCore.Mvc.Rendering.SelectListItem;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostCompanyDepartmentCascadingAsync([FromBody] object Obj)
    {
        try
        {
            // The body is re-serialised to text and parsed so its fields can be read dynamically.
            dynamic Data = JObject.Parse(Obj.ToString());
            // Business is sent as @rSectorId, with @rIsObsolete fixed to false.
            if (Data.Business > 0) //Check for Company
                return new JsonResult(await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.auou.s, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, Data.Business.ToString())));
            else
                return new JsonResult("");//Returning empty Json for Departments
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // Failures return the same empty result as a non-positive Business, so callers cannot
            // tell them apart.
            return new JsonResult("");
        }
    }
}
