/*
 * Saves edited stock item planning rows posted from the page as a JSON array, calling the update
 * stored procedure once per row through clConnObj. The DataSet returned by the last call decides
 * the reply. A non-empty first table yields "Success", plus an audit log entry when a session id
 * is present. Otherwise the dropdowns are reloaded and a selection prompt is returned. Any
 * exception is logged and answered with "Error".
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemPlanning
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> onUpdate(object Obj,object hiddenid)
        {
            try
            {
                dynamic jsonObj = JsonConvert.DeserializeObject(Obj.ToString());

                DataSet dt = new DataSet();
                foreach (var item in jsonObj)
                {
                    // Each row's label and textbox values are bound to the procedure's int and
                    // float parameters; dt is replaced on every pass, so only the final call's
                    // result reaches the check below.
                    dt= await clConnObj.getDataSetAsync("sIp.pStockItemPlanningUpdate", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, item.IdLabel.Value),
                        clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, item.StockItemIdLabel.Value),
                        clConnObj.GetSqlParam("@rMaximumInventory", SqlDbType.Float, item.MaximumInventory.Value), 
                        clConnObj.GetSqlParam("@rReOrderPoint", SqlDbType.Float, item.ReOrderPoint.Value),
                        clConnObj.GetSqlParam("@rSafetyStock", SqlDbType.Float, item.SafetyStock.Value),
                        clConnObj.GetSqlParam("@rStandardPrice", SqlDbType.Float, item.StandardPrice.Value),
                        clConnObj.GetSqlParam("@rWeightedAverageCost", SqlDbType.Float, item.WeightedAverageCostTextBox.Value),
                        clConnObj.GetSqlParam("@rLastPurchasePrice", SqlDbType.Float, item.LastPurchasePriceTextBox.Value),
                        clConnObj.GetSqlParam("@rReOrderQuantity", SqlDbType.Float, item.ReOrderQuantity.Value), 
                        clConnObj.GetSqlParam("@rDQAL", SqlDbType.Float, item.DQAL.Value));
                }
                // An empty posted array never enters the loop, which leaves dt with no tables, so
                // the request lands in the else branch.
                if (dt.Tables.Count > 0 && dt.Tables[0].Rows.Count > 0)
                {
                    // Without a session id the audit write is skipped, but the save still reports
                    // success.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(
                        SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId,
                        20272,
                        "Save",
                        0,
                        "",
                        3,
                        2023

                    );

                    }

                    return new JsonResult("Success");
                }
                else
                {
                    await this.LoadDropDowns();
                    return new JsonResult("Please select atleast one record");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                // TempData carries this message to a later request, while the caller here only
                // receives the JSON "Error".
                TempData["Message"] = "Error In Saving";
                return new JsonResult("Error");
            }
        }
    }
}
