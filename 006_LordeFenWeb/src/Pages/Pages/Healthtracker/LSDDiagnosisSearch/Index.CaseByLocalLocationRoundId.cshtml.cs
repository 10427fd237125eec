/*
 * Reads SetupGroupId and StoreLocationId from a JSON request string, passes them as integer
 * parameters to a stored procedure that binds rounds, and returns the first result table as JSON.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.HealthTracker.LSDDiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetCaseByLocalLocationRoundIdAsync(object _str)
        {
            // Invalid JSON makes JObject.Parse throw.
            dynamic json = JObject.Parse(_str.ToString());

            DataSet _ds = await clConnObj.getDataSetAsync($"sExamination.pBindRoundByLocationRoundGroup", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, json.SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, json.StoreLocationId.ToString()));

            // Only the first result table is returned; any further tables are ignored.
            return new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
        }
    }

}
