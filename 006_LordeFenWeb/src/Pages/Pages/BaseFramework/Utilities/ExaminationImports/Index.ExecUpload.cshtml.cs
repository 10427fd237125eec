/*
 * Parses a JSON payload, runs a stored procedure with its setup, round-group and store-location
 * ids, and returns the first result table as JSON.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
using Microsoft.IdentityModel.Tokens;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ExaminationImports
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnExecUpload(object str)
        {
            try
            {
                // The payload must carry SetupId, RoundGroupId and StoreLocationId; if one is
                // missing, the dynamic access throws and control goes to the catch.
                dynamic dt = JObject.Parse(str.ToString());

                // Uses the configured long command timeout.
                DataSet hDataHraIndexMissingParameter = await clConnObj.getLongDataSetAsync(
                    "sExamination.PHelathIndexMissingParameterNew", CommandType.StoredProcedure, appset.Value.LongCommandTimeOut,
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, dt.SetupId.Value.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, dt.RoundGroupId.Value.ToString()),
                    clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, dt.StoreLocationId.Value.ToString()));

                // Only Tables[0] is converted; any later tables are ignored.
                return new JsonResult(DatasetTolist(hDataHraIndexMissingParameter.Tables[0]));

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            // Failures are logged, not rethrown, so the client gets a null JSON result.
            return new JsonResult(null);
        }
    }
}
