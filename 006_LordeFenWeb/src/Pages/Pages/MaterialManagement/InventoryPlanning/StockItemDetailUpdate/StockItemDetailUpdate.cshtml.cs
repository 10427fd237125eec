/*
 * Accepts a posted JSON body, passes it to the stock item detail update operation, and returns the
 * resulting DataSet serialized as JSON.
 */
using LordeFen.Portal;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemDetailUpdate;

public partial class IndexModel : MasterPageModel
{
    public async Task<IActionResult> OnPostUpdateDetails([Microsoft.AspNetCore.Mvc.FromBody] object Obj)
    {
        // The operation returns its DataSet directly, so this call finishes before the handler
        // returns.
        DataSet ds = 
            Invoke_operation(NestedOperations.Update_Stock_Item_Details, Obj);
        // Completes at once and gives the async handler an await.
        await Task.CompletedTask;
        return Json(ds);
    }
}
