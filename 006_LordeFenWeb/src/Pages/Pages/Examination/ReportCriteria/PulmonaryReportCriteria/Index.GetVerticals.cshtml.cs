/*
 * Handles a posted JSON body. When its Vertical value is above zero, it runs a SQL text command
 * with that id and a false obsolete flag, and returns the rows as SelectListItem JSON. Otherwise
 * it returns an empty-string JSON result.
 */
using System;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using System.Data;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Security.Cryptography;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetVerticalsAsync(object Obj)
        {
            // Parsing runs before the try block, so malformed input is not caught or logged here.
            dynamic jsonObject = JObject.Parse(Obj.ToString());
            try
            {
                // Zero or negative values skip the query. For example, Vertical 0 goes to the else
                // branch.
                if (jsonObject.Vertical > 0)
                {
                    var sp = mr.auod.s;
                    var verticalInfo = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(sp, CommandType.Text,
                    this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    this.clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, jsonObject.Vertical.ToString())
                    );

                    var json = new JsonResult(verticalInfo);
                    return json;
                }
                else
                {
                    var json = new JsonResult("");
                    return json;
                }
            }
            catch (Exception ex)
            {
                // A failed query gives the same empty-string result as a non-positive Vertical, so
                // the caller cannot tell the two cases apart.
                Serilog.Log.Error(ex, ex.Message);
                var json = new JsonResult("");
                return json;
            }
        }
    }
}
