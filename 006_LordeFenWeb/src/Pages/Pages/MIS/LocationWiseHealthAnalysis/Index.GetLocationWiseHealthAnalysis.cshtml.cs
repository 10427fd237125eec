/*
 * Handles a POST whose body is parsed as JSON. When its Vertical value is positive, it runs the
 * SQL text in Sp0414 through clConnObj and returns the rows as select-list items in JSON.
 * Otherwise, or when an error is logged, it returns an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Security.Claims;
using LordeFen.Core.Common;
using System.Data;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using static System.Runtime.InteropServices.JavaScript.JSType;
using Serilog;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        [HttpPost]
        public async Task<JsonResult> Get_LocationWiseHealthAnalysis(object Obj)
        {
            // Parsing happens before the try block, so malformed JSON is not caught here.
            dynamic request = JObject.Parse(Obj.ToString());

            try
            {
                if (request.Vertical > 0)
                {
                    string sp = Sp0414;

                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                        sp,
                        CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, request.Vertical.ToString())
                    );

                    return new JsonResult(result);
                }

                // Non-positive verticals get an empty string, not an empty list.
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new JsonResult("");
            }
        }
    }
}
