/*
 * Serves a client request for the businesses in one sector. It parses the JSON payload and, when
 * it carries a positive Business value, runs a parameterized query and returns the rows as
 * select-list items in JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetBaseOnSectorAsync(object Obj)
        {
            dynamic obj = JObject.Parse(Obj.ToString());
            try
            {
                // Only a positive Business value runs the query. For example, 0 or -3 goes to the
                // else branch and returns an empty JSON string, not an empty list.
                if (obj.Business > 0)
                {
                    string sSql = SqlQueries.BusinessBySector.Sql;
                    // The Business value is sent as the integer @rSectorId parameter, with
                    // @rIsObsolete passed as false.
                    var lSector = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, obj.Business.ToString()));
                    return new JsonResult(lSector);
                }
                else
                {
                    return new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                // The error is logged, and the caller gets the same empty string it would get for
                // a non-positive id.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
