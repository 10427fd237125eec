/*
 * Handles a page POST that reads filters from a JSON body, runs a stored procedure for
 * health-index parameters and returns its first result table as JSON. Failed checks and any
 * exception both yield an empty-string JSON result, so callers cannot tell them apart.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Serilog;
using LordeFen.Core.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.Json;
namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostPHealthIndexMissingAsync([FromBody] object Obj)
        {
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                // Round and ExaminationType must both be positive, but only Round is sent to the
                // procedure; ExaminationType is checked here alone.
                if (data.Round > 0
                    && data.ExaminationType > 0)
                {
                    // An empty FromDate or ToDate is passed as null; otherwise the value is parsed
                    // and rewritten as yyyy-MM-dd before binding.
                    DataSet ds = await clConnObj.getDataSetAsync("sExamination.PHelathIndexMissingParameter"
                    , CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, data.Round.ToString())
                    , clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, (data.FromDate.ToString() == "" ? null : Convert.ToDateTime(data.FromDate.ToString()).ToString("yyyy-MM-dd")))
                    , clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, (data.ToDate.ToString() == "" ? null : Convert.ToDateTime(data.ToDate.ToString()).ToString("yyyy-MM-dd")))
                    , clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, data.SubLocation.ToString())
                    );
                    // Only the first table of the returned set is serialized.
                    return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }
    }

}
