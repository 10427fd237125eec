/*
 * Answers a page POST with select-list items for a department group, read from the posted JSON's
 * DepartmentGroup value and passed with an obsolete flag of false. A zero or negative group, or
 * any failure in the query, yields an empty-string JSON result.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostGetHireFromBillingClientFromCriteriaAsync(object Obj)
    {
        // Parsing sits outside the try, so malformed JSON throws to the caller instead of
        // returning the empty result.
        dynamic jsonObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
        try
        {
            if (jsonObj.DepartmentGroup > 0)
            {
                var sql = mr.aunn.s;
                // Both parameter values are passed as strings.
                var hireFromBillingClient = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonObj.DepartmentGroup.ToString()));
                return new JsonResult(hireFromBillingClient);
            }
            else
            {
                return new JsonResult("");
            }
        }
        catch (Exception ex)
        {
            // The exception is logged and swallowed.
            Log.Error(ex, ex.Message);
            return new JsonResult("");
        }

    }
}
