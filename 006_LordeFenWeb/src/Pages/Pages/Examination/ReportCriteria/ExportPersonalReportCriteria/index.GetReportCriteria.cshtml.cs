/*
 * Returns a dropdown list of report criteria for a chosen vertical. The posted object is parsed as
 * JSON. When its Vertical value is positive, the query text from mr.auod.s runs through the page's
 * connection object, and the rows come back as SelectListItem JSON. Otherwise it returns an empty
 * string.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Web.Pages;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region GetReportCriteria

        public async Task<JsonResult> OnPostGetReportCriteria(object Obj)
        {
            // Deserialize JSON
            dynamic obj = JObject.Parse(Obj.ToString());

            // Parsing happens before this try, so malformed JSON is not caught here and escapes
            // the handler.
            try
            {
                // A zero or negative vertical skips the database and falls through to the empty
                // result.
                if (obj.Vertical > 0)
                {
                    string sqlQuery = mr.auod.s;

                    // Both values are passed as strings; false.ToString() yields "False", which is
                    // sent as a Bit parameter, so only non-obsolete rows for that vertical id are
                    // requested.
                    var result1 = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(
                        sqlQuery,
                        CommandType.Text,
                        this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        this.clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, obj.Vertical.ToString())
                    );

                    return new JsonResult(result1);
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // Log exception and return empty payload
                Log.Error(ex, ex.Message);
                // A failed query gives the caller the same empty string as having no vertical.
                return new JsonResult("");
            }
        }

        #endregion GetReportCriteria
    }
}
