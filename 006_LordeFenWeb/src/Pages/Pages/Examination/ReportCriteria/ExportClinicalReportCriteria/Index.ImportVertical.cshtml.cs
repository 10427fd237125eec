/*
 * Serves a GET page handler that reads a Vertical id from a JSON object and returns, as JSON, the
 * select-list items a SQL text query yields for it. It returns an empty string when the id is not
 * positive or the query throws.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetImportVerticalAsync(Object Obj)
        {
            // Parsing runs before the try, so input that is not valid JSON is not caught or logged
            // here.
            dynamic data = JObject.Parse(Obj.ToString());

            try
            {
                if (data.Vertical > 0)
                {
                    string ssql = mc254156.CALL;
                    // The obsolete flag is fixed to false, and both values are passed as strings
                    // with their SQL types.
                    Object result = await clConnObj.ExecuteSQLAsync<SelectListItem>(ssql,
                                      CommandType.Text,
                                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                                      clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, data.Vertical.ToString())
                                     );

                    return new JsonResult(result);
                }
                else
                {
                    return new JsonResult("");
                }

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);

                // A failed query gives the same empty string as a non-positive id, so callers
                // cannot tell the two apart.
                return new JsonResult("");
            }
        }

    }
}
