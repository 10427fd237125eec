/*
 * Handles the stock item detail grid's save post. The posted JSON array is walked row by row, and
 * each row goes to the sIp.pStockItemDetailBulkupdate stored procedure with the org and updating
 * user taken from the session. The result set of the final procedure call decides between a
 * success reply with an audit entry and a reply asking for a selection. Any exception along the
 * way is logged and turned into an error reply.
 */
using LordeFen.SessionHelper;
using LordeFen.Infrastructure;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Data;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemDetailUpdate
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Saves the posted grid rows and answers with a JSON string: "Success", "Please select
        /// atleast one record" or "Error", and "" to a user without the screen's edit right. Org and
        /// user ids come from the session, never from the posted rows.
        /// </summary>
        public async Task<IActionResult> OnPostSaveGridData([FromBody] object Obj)
        {                       
                // The edit-right check comes before any database work, so a user without the right
                // causes no queries and no writes.
                if (!AllowEdit)
                {
                    return new JsonResult("");
                }
                try
                {
                    DataSet ds = await clConnObj.getDataSetAsync("select id,Title from sIp.tStockItemMaster where OrgId = @rOrgId and LocationId=@rLocationId",
                        CommandType.Text,                       
                        clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));

                    DataSet dsCode = await clConnObj.getDataSetAsync("select id,Code from sIp.tStockItemMaster where OrgId = @rOrgId and LocationId=@rLocationId",
                        CommandType.Text, 
                        clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));

                    // The body is re-read as text and parsed into dynamic JSON, so each row's
                    // fields are resolved by name at run time. A row without one of the fields
                    // read below makes the procedure call throw, and the catch answers with the
                    // error reply.
                    dynamic data = JsonConvert.DeserializeObject(Obj.ToString());
                    DataSet dsUpdatedData = new DataSet();
                    
                    // Each row is sent in its own procedure call, and every call replaces
                    // dsUpdatedData. With three rows, only the third call's result reaches the
                    // check below.
                    foreach (var dr in data)
                    {
                        dsUpdatedData = await clConnObj.getDataSetAsync("sIp.pStockItemDetailBulkupdate", CommandType.StoredProcedure,                             
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, dr.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, dr.Code.ToString()),
                            clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, dr.Title.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedUserId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                            clConnObj.GetSqlParam("@rIsDrug", System.Data.SqlDbType.Bit, dr.IsDrug.ToString()),
                            clConnObj.GetSqlParam("@rIsBatchWiseTracking", System.Data.SqlDbType.Bit, dr.IsBatchWise.ToString()),
                            clConnObj.GetSqlParam("@rIsCritical", System.Data.SqlDbType.Bit, dr.IsCritical.ToString()),
                            clConnObj.GetSqlParam("@rIsBlockedForIssue", System.Data.SqlDbType.Bit, dr.IsBlockedForIssue.ToString()),
                            clConnObj.GetSqlParam("@rIsFirstAdd", System.Data.SqlDbType.Bit, dr.IsFirstAdd.ToString()),
                            clConnObj.GetSqlParam("@rIsNotInStore", System.Data.SqlDbType.Bit, dr.IsNotInStore.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, dr.IsObsolete.ToString()),                            
                            clConnObj.GetSqlParam("@rIssueInSingleUnitCheckBox", System.Data.SqlDbType.Bit, dr.IssueInSingleUnit.ToString()));
                    }
                    



                    // An empty posted array leaves dsUpdatedData as the freshly created set with
                    // no tables, so the else branch runs. The same happens when the last call
                    // returns no rows.
                    if (dsUpdatedData.Tables.Count > 0 && dsUpdatedData.Tables[0].Rows.Count > 0)
                    {

                        // The audit entry is written only when the session carries an id. The
                        // success reply is returned whether or not it is written.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20433, "update", 0, "", 3, 2023, false, false, null);
                        }

                        return new JsonResult("Success"); 
                    }
                    else
                    {
                        // The dropdowns are reloaded before the selection reply is returned.
                        await LoadDropDowns();
                        return new JsonResult("Please select atleast one record");
                    }
                }
                catch (Exception e)
                {
                    Serilog.Log.Error(e, e.Message);
                    // TempData keeps the message for a later request, while the caller of this
                    // post only receives the JSON reply.
                    TempData["Message"] = "Error In Saving";
                    return new JsonResult("Error");
                }

            
        }

    }
}
