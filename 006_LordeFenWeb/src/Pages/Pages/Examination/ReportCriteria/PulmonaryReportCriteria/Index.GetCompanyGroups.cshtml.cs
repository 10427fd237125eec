/*
 * Handles a POST that takes a JSON payload with a company group id, runs a query for that group
 * and returns the resulting select-list items as JSON, or an empty string otherwise.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using System.Data;
using LordeFen.Core.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetCompanyGroupsAsync(object Obj)
        {
            // Parsing happens before the try block, so malformed JSON escapes this handler instead
            // of yielding the empty result.
            dynamic ObjData = JObject.Parse(Obj.ToString());

            try
            {
                // Only a positive id runs the query; zero or negative ids fall through to the
                // empty result.
                if(ObjData.CompanyGroup > 0)
                {
                    // Both parameters are passed as strings: obsolete is set to false, and the
                    // group id comes from the payload.
                    var dt0 = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                    mrs.usp_CompanyGroup_frm07,
                    CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ObjData.CompanyGroup.ToString())
                    );

                    return new JsonResult(dt0);
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // Errors are logged, and the caller gets the same empty string as the no-group
                // case.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
