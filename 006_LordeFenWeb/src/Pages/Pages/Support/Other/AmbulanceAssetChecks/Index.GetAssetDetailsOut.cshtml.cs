/*
 * Handles a Razor Pages POST whose JSON body carries an ambulance id, year and month, passes them
 * as integer parameters to a stored procedure, and returns its single scalar result as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetAssetDetailsOut([FromBody] dynamic str)
        {
            try
            {
                // A missing field makes the .Value read throw, which the catch block handles.
                var input = JObject.Parse(str.ToString());

                var Messages = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAmbulanceAssetParametersChecksGet]",
                    CommandType.StoredProcedure, clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, input.AmbulanceId.Value),
                    clConnObj.GetSqlParam("@rYear", SqlDbType.Int, input.Year.Value),
                    clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, input.Month.Value));

                return new JsonResult(Messages);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any failure returns an empty string with a normal status, so callers must treat
                // an empty result as an error.
                return new JsonResult("");
            }
        }

    }
}
