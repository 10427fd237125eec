/*
 * Looks up an employee's family-name relation rows through a stored procedure and returns the
 * first result table to the caller as a JSON array.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System.Data;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace LordeFen.Web.Controllers
{
    public partial class CommonController : CommonBaseController
    {
        private async Task<IActionResult> getJSONArrayResultAsync(object str)
        {
            // The input must parse as a JSON object with EmployeeId and ParticipantSourceTypeId,
            // because reading .Value on a missing property throws at runtime.
            dynamic combineData = JObject.Parse(str.ToString());

            // The store location is taken from the session's user profile, not from the request
            // payload.
            DataSet ds = await clConnObj.getDataSetAsync("[sHrm].[pEmployeeFamilyNameRelationGetN]",
                CommandType.StoredProcedure, 
                clConnObj.GetSqlParam("@rEmployeeId",SqlDbType.BigInt,combineData.EmployeeId.Value.ToString()), 
                clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,4,combineData.ParticipantSourceTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4,  LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                
                );    
            
            // Only the first result table is serialized; any further tables are ignored.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
    }
}
