/*
 * Reads an Id from a posted JSON body, runs pTipsViewEmployeeFields with it and the session user's
 * Id, and returns the first result table as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetEmployeeHelathFindings([FromBody] object _str)
        {
            try
            {
                // Expects a body shaped like {"Value":{"Id":...}}; a missing property throws here
                // and reaches the catch.
                dynamic obj = JObject.Parse(_str.ToString());

                DataSet objds = await clConnObj.getDataSetAsync("[sExamination].[pTipsViewEmployeeFields]",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, obj.Value.Id.ToString()),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                return new JsonResult(clConnObj.DataTableToJSON(objds.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Parse or database failures return an empty JSON string, not an error status.
                return new JsonResult("");
            }
        }
    }
}
