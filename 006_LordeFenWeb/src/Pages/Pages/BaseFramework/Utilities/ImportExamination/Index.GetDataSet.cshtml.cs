/*
 * Handles a POST whose JSON body names a setup, round group and store location, runs a stored
 * procedure with the long command timeout, and returns its first result table as a JSON list; any
 * failure is logged and answered with null.
 */
using System.Data;
using System.Text.Json;

using Microsoft.AspNetCore.Mvc;

using Newtonsoft.Json.Linq;

using LordeFen.Core.Common;

using Serilog;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportExamination;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostGetDataSetAsync([FromBody] object str)
    {
        try
        {
            dynamic jsonstr = JObject.Parse(str.ToString());
            // A missing SetupId, RoundGroupId or StoreLocationId key throws on .Value, which the
            // catch turns into a null result.
            DataSet ds = await clConnObj.getLongDataSetAsync("sExamination.PHelathIndexMissingParameterNew", CommandType.StoredProcedure, appset.Value.LongCommandTimeOut, clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, jsonstr.SetupId.Value.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, jsonstr.RoundGroupId.Value.ToString()), clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, jsonstr.StoreLocationId.Value.ToString()));
            return new JsonResult(DatasetTolist(ds.Tables[0]));
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // Callers get a null JSON result on error, not an error status.
            return new JsonResult(null);
        }
    }
}
