/*
 * Returns, as JSON, the select-list items that a query yields for the company group id in the
 * posted body, limited by an obsolete flag of false. A group id of zero or less, or an exception
 * inside the try, yields an empty-string JSON result.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using System;
using System.Text.Json.Nodes;
using System.Text.Json;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportPersonalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostAsync([FromBody] Object Obj)
        {
            // Parsing runs before the try, so its exceptions are not logged by the catch below.
            dynamic jsonObject = JObject.Parse(Obj.ToString());

            try
            {
                if (jsonObject.CompanyGroup > 0)
                {
                    string strSQL = clsEnq.rExportCriteriaListUserMaintenance;

                    // Both parameter values are passed as strings, the bit as "False".
                    var result = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text,
                                                            this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                            this.clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, jsonObject.CompanyGroup.ToString()));

                    return new JsonResult(result);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // Logs the exception, then returns the same empty-string result as the zero-group
                // case.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
