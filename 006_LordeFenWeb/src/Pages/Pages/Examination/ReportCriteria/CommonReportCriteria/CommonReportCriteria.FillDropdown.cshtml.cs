/*
 * Parses a JSON payload and, when its Vertical value is positive, runs a lookup stored procedure
 * and returns the rows as SelectListItem JSON. Otherwise, or on any exception, it returns an empty
 * JSON string.
 */
using Serilog;

using System;
using System.Data;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

using Microsoft.Data.SqlClient;

using LordeFen.Core.Common;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region FillDropdown method
        public async Task<JsonResult> OnGetFillDropdown(object Obj)
        {
            // Parsing sits outside the try, so malformed input throws instead of being logged.
            dynamic d = JObject.Parse(Obj.ToString());
            try
            {
                // A Vertical of zero or less skips the query and returns an empty string, not an
                // empty list.
                if (d.Vertical > 0)
                {
                    var spName = "SPVwGetLookupValue";
                    var dataResult = await clConnObj.ExecuteSQLAsync<SelectListItem>(spName, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, d.Vertical.ToString()));
                    return new JsonResult(dataResult);
                }
                else
                    return new JsonResult("");

            }
            catch (Exception ex)
            {
                // The caller gets the same empty string as in the non-positive case, so it cannot
                // tell a failure from no selection.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion
    }
}
