/*
 * Handles a POST from the page: it parses the JSON body, runs a stored procedure for the employee
 * id in its Id property, and returns the first result table as JSON, or an empty string after
 * logging any error.
 */
using Microsoft.AspNetCore.Mvc;
using Serilog;
using System.Data;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetRowsAsync([FromBody] object _str)
        {
            try
            {
                dynamic param;
                // If the body has no Id property, param.Id is null and reading Value throws, which
                // the catch handles.
                param = JObject.Parse(_str.ToString());
                DataSet ds = await clConnObj.getDataSetAsync("[sMaster].[pGet_CalHealthIndex]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmpId", SqlDbType.Int, param.Id.Value));
                // Only the first table is serialized, and a result with no tables throws here.
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The client gets an empty string instead of an error status, so failures look
                // like an empty result.
                return new JsonResult("");
            }
        }
    }
}
