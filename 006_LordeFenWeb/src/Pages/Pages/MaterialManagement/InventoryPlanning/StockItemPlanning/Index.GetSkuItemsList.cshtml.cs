/*
 * Handles a POST that looks up stock item master rows by title and returns the first result table
 * as a JSON array; any exception is logged and answered with an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemPlanning
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetSkuItemsList(dynamic Obj)
        {
            try
            {
                DataSet _dataSet = null;
                // The posted object is turned back into text and parsed, so its title field can be
                // read dynamically.
                dynamic RequestObj = JObject.Parse(Obj.ToString());
                if (RequestObj.title.Value != "")
                {
                    // No wildcards are added, so the sent title is used as the LIKE pattern as it
                    // stands.
                    string query = @"select * from sIp.tStockItemMaster where Title like @Title";
                    _dataSet = await clConnObj.getDataSetAsync(query, CommandType.Text,
                        clConnObj.GetSqlParam("@Title", SqlDbType.NVarChar, RequestObj.title.Value));
                }
                return new JsonResult(
                    clConnObj.DataTableToJSONArray(_dataSet.Tables[0], false)
                );
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }

    }
}
