/*
 * Handles a POST by reading a setup group id and store location id from the posted JSON, passing
 * them to a stored procedure, and returning its first result table as a JSON array.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthAnalysisHierarchy
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetBindRoundByLocationRoundGroupAsync(dynamic Obj)
        {
            try
            {
                DataSet dataSet = null;
                // Obj is re-parsed from its string form, so fields come back as JValue and need
                // .Value.
                dynamic d = JObject.Parse(Obj.ToString());
                dataSet = await clConnObj.getDataSetAsync("sExamination.pBindRoundByLocationRoundGroup", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.BigInt, d.SetupGroupId.Value)
                    , clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt, d.StoreLocationId.Value));

                return new JsonResult(clConnObj.DataTableToJSONArray(dataSet.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On any failure the client gets an empty JSON string instead of an array.
                return new JsonResult("");
            }
        }
    }
}
