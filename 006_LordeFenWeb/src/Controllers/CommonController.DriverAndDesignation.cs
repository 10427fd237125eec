/*
 * Two POST lookups for paged search grids, each parsing the JSON request body with dynamic member
 * access. Each passes its search fields and page index to a stored procedure, adding the location
 * and organisation ids from the signed-in user's session profile. Each returns the first result
 * table as a JSON array. The driver search runs synchronously on the shared clConnObj, while the
 * designation search opens its own clConn and awaits the query.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;


namespace LordeFen.Web.Controllers
{
    public partial class CommonController : CommonBaseController
    {
        [HttpPost]
        public JsonResult BindDriverEmployeeDetails([FromBody] Object str)
        {
            DataSet dsDriverEmployees = new DataSet();

            dynamic sreturn = JObject.Parse(str.ToString());
            try
            {
                // Location and org ids come from SecuritySession rather than the request body, so
                // the result is scoped to the caller's profile. Every value is passed as a string,
                // with the SqlDbType telling GetSqlParam the column type.
                dsDriverEmployees = clConnObj.getDataSet("[sSupport].[pDriverBindEmployees]", clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.NVarChar, sreturn.empcode.Value), clConnObj.GetSqlParam("@rEmpFirstName", System.Data.SqlDbType.NVarChar, sreturn.empfname.Value), clConnObj.GetSqlParam("@rPageIndex", System.Data.SqlDbType.Int, sreturn.pageindex.Value.ToString()), clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Only the first result set is serialized; any further tables the procedure returns
            // are ignored.
            return new JsonResult(clConnObj.DataTableToJSONArray(dsDriverEmployees.Tables[0]));
        }

        //for Badge
        [HttpPost]
        public async Task<JsonResult> BindDesignationDetails([FromBody] Object str)
        {
            DataSet dsDesignation = new DataSet();
            dynamic sreturn = JObject.Parse(str.ToString());
            try
            {
                // A new clConn is built from _strConnectionString on each call instead of reusing
                // clConnObj.
                LordeFen.Core.Common.clConn objconndb = new LordeFen.Core.Common.clConn(_strConnectionString);
               
                var sqlparams = new Microsoft.Data.SqlClient.SqlParameter[]{
                    objconndb.GetSqlParam("@rDesignationCode", System.Data.SqlDbType.NVarChar, Convert.ToString(sreturn.designationcode)),
                    objconndb.GetSqlParam("@rDesignationName", System.Data.SqlDbType.NVarChar, Convert.ToString(sreturn.designationname)),
                    objconndb.GetSqlParam("@rPageIndex", System.Data.SqlDbType.Int, Convert.ToString(sreturn.pageindex)),
                    objconndb.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    objconndb.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    };

                // The await is inside the try, so errors from the async query reach the catch
                // below.
                DataTable dt = (await objconndb.getDataSetAsync("[sBadge].[pBindDesignation]", CommandType.StoredProcedure, sqlparams)).Tables[0];
                return new JsonResult(objconndb.DataTableToJSONArray(dt));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the error is logged and the action returns null instead of a JSON
                // array.
                return null;
            }
            
        }
    }
}
