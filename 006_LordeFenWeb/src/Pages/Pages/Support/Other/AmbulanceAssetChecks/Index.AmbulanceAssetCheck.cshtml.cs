/*
 * Handles a POST that looks up an ambulance's asset-check value for one year and month through a
 * stored procedure and returns that single scalar as JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostAmbulanceAssetCheck([FromBody] object str)
        {
            try
            {
                // Parsing into a dynamic JObject means a missing AmbulanceId, Year or Month
                // property throws when its Value is read, which lands in the catch below.
                dynamic jsonData = JObject.Parse(str.ToString());

                var result = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAmbulanceAssetChecksGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, jsonData.AmbulanceId.Value),
                    clConnObj.GetSqlParam("@rYear", SqlDbType.Int, jsonData.Year.Value),
                    clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, jsonData.Month.Value));

                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any failure yields an empty string, so callers must tell it apart from a real
                // result.
                return new JsonResult("");
            }
        }
    }
}
