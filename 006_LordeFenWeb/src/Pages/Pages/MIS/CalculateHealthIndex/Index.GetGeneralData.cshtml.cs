/*
 * Handles a Razor Pages POST that reads filter values from a JSON body, passes them to a stored
 * procedure along with the signed-in user's organisation and user id, and returns the first result
 * table as JSON, or an empty JSON string after logging any failure.
 */
using System.Data;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

using LordeFen.Core.Common;
using LordeFen.SessionHelper;


using Quartz;
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        
        public async Task<JsonResult> OnPostGetGeneralDataAsync([FromBody] object _str)
        {
            try
            {
                // A field missing from the body makes its later .Value access throw, which the
                // catch below handles.
                dynamic jsonData = JObject.Parse(_str.ToString());
                DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetEmployeeDataOnStatusSelect]"
                            , CommandType.StoredProcedure
                            , clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, jsonData.MaINTypeId.Value)
                            , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                            , clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jsonData.SetupGroupId.Value)
                            , clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, jsonData.SetupId.Value)
                            , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, jsonData.StoreLocationId.Value)
                            , clConnObj.GetSqlParam("@rColumnName", SqlDbType.VarChar, jsonData.ColumnName.Value)
                            , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                                );

                // Only the first result table is returned, and a result with no tables throws here
                // into the catch.
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[ 0 ]));
            }
            catch ( Exception errMsg )
            {
                Serilog.Log.Error(errMsg, errMsg.Message);
                // Callers get an empty string with a normal response rather than an error status.
                return new JsonResult("");
            }
        }
    }
}
