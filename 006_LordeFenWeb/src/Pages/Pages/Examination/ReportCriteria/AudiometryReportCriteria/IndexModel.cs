/*
 * Parses the query object as JSON and, for a positive Vertical id, runs a stored procedure to
 * fetch select-list items for that vertical, returning them as JSON; any other case yields an
 * empty string.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetAsync([FromServices] IConfiguration configuration, object Obj)
        {
            try
            {
                // Obj.ToString() must be JSON object text; a parse failure lands in the catch
                // below.
                dynamic reqObj = JObject.Parse(Obj.ToString());

                // A zero or negative Vertical skips the database call entirely.
                if (reqObj.Vertical > 0)
                {
                    string Sql = "VER_AUDIOGRAMREPORTTYPE_CRUD";
                    // The bit parameter is sent as the string of false, limiting results to rows
                    // not flagged obsolete.
                    dynamic rst = await clConnObj.ExecuteSQLAsync<SelectListItem>(Sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, reqObj.Vertical.ToString()));

                    return new JsonResult(rst);
                }
                else
                {
                    return new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The error response matches the no-vertical response, so callers cannot tell the
                // two apart.
                return new JsonResult("");
            }
        }
    }
}
