/*
 * Handles an AJAX post that finds stock item master rows whose code matches a client-supplied
 * pattern and returns them as a JSON array.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.RateLimiting;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;


namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemPlanning;

public partial class IndexModel : MasterPageModel
{
    public async Task<IActionResult> OnPostSearchStockItem([FromBody] Object Obj)
    {
        try
        {
            DataSet Data = null;
            dynamic jsonObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            if (jsonObj.code.Value != "")
            {
                // The value goes to LIKE unchanged, so any wildcards must come from the caller.
                var sql = "select * from sIp.tStockItemMaster where Code like @code";
                Data = await clConnObj.getDataSetAsync(sql, System.Data.CommandType.Text, clConnObj.GetSqlParam("@code", System.Data.SqlDbType.NVarChar, jsonObj.code.Value));
            }
            // With an empty code, Data stays null, this access throws, and the catch returns an
            // empty JSON string.
            return new JsonResult(clConnObj.DataTableToJSONArray(Data.Tables[0], false));
        }
        catch (Exception e)
        {
            Serilog.Log.Error(e, e.Message);
            return new JsonResult("");
        }
    }
}
