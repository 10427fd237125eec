/*
 * Answers a POSTed JSON body carrying a title by querying vendor master rows that match it within
 * the signed-in user's location, returning them as a JSON array.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemDetailUpdate
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostAutoFillSubstoreAsync([FromBody] object Obj)
        {
            try
            {
                DataSet DS = null;
                dynamic OBJ = JObject.Parse(Obj.ToString());
                if (OBJ.title.Value != "")
                {
                    // The title is passed to LIKE unchanged, so any % or _ wildcards must already
                    // be in the caller's text.
                    string SQL = "select * from  sProcurement.tVendorMaster where Title like @title and LocationId = @LocationId";
                    DS = await clConnObj.getDataSetAsync(SQL, CommandType.Text,clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()), clConnObj.GetSqlParam("@title", SqlDbType.NVarChar, OBJ.title.Value));
                }

                // Only the first table of the result set is serialized.
                return new JsonResult(clConnObj.DataTableToJSONArray(DS.Tables[0], false));
            }
            catch (Exception TryEx)
            {
                // Any failure, including a malformed body, is logged and answered with an empty
                // JSON string instead of an error status.
                Serilog.Log.Error(TryEx, TryEx.Message);
                return new JsonResult("");
            }

        }
    }
}
