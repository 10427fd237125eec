/*
 * Handles an AJAX POST by reading a company group id from a JSON body and running a text SQL query
 * with that id and a false obsolete flag as parameters. It returns the rows, shaped as select-list
 * items, as JSON. A non-positive group or any failure yields an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
using Serilog;
using System.Data;
using LordeFen.Portal;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetReportCriteriaList([FromBody] object Obj)
        {
            // Parsing happens before the try, so a malformed body is not caught or logged here.
            dynamic oJson = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                if (oJson.CompanyGroup > 0)
                {
                    string Query = mr.auog.s;
                    // The group id is sent as text, e.g. 7 becomes "7".
                    dynamic dynRow = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, Convert.ToString(oJson.CompanyGroup)));
                    return new JsonResult(dynRow);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The error returns the same empty string as the non-positive case, so the caller
                // cannot tell them apart.
                return new JsonResult("");
            }

        }
    }
}
