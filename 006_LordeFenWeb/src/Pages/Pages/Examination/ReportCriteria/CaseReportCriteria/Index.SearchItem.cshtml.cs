/*
 * Answers a search by item code: the posted JSON's code value is matched against the stock item
 * master, newest rows first, and the matching rows come back as a JSON array, while any exception
 * is logged and answered with an empty JSON string.
 */
using Serilog;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<IActionResult> OnPostSearchItemAsync([FromBody] object Obj)
        {
            try
            {
                DataSet ds = null;
                dynamic obj = JObject.Parse(Obj.ToString());
                if (obj.code.Value != "")
                {
                    // The code is passed as a parameter and used as the LIKE pattern unchanged, so
                    // wildcards apply only if the caller sends them.
                    string query = "select * from sIp.tStockItemMaster where Code like @code Order by Id Desc";
                    ds = await clConnObj.getDataSetAsync(query, CommandType.Text, clConnObj.GetSqlParam("@code", SqlDbType.NVarChar, obj.code.Value));
                }
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
    }
}
