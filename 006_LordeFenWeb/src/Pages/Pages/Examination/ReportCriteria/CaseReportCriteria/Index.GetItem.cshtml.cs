/*
 * Handles a Razor Pages POST that searches stock items by title and returns matching rows as JSON;
 * the body is re-parsed as a JObject, queried through clConnObj, and any exception is logged and
 * answered with an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json.Linq;
using System.Data;
using Microsoft.Data.SqlClient;
using Serilog;
using LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria;
using ME = LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria;
using System.Text.Json;
using LordeFen.Web.Pages.Pages.Examination.ReportCriteria;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetItemAsync([FromBody] dynamic Obj)
        {
            try
            {
                DataSet? ds = null;
                // Re-parsing the body's text gives dynamic access to the title property.
                dynamic? data = JObject.Parse(Obj.ToString());
                if (data.title.Value != "")
                {
                    // The title goes into LIKE unchanged, so the client must supply any wildcards;
                    // rows come highest Id first.
                    string commandText = "select * from sIp.tStockItemMaster where Title like @Title Order by Id Desc";
                    ds = await clConnObj.getDataSetAsync(commandText, CommandType.Text
                      , clConnObj.GetSqlParam("@Title", SqlDbType.NVarChar, data.title.Value));
                }
                // Only the first result table is serialized.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                // The error is logged with its stack trace, and the caller receives an empty JSON
                // string.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
