/*
 * Looks up designations for the signed-in user's organization and returns them as JSON. The
 * request body is parsed as JSON, and its designationcode and designationname values go to a
 * shared stored procedure with a fixed context key. Query errors are logged rather than rethrown.
 */
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Threading.Tasks;
using Serilog;
using System.Data;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Controllers
{
    public partial class CommonController : CommonBaseController
    {

        public async Task<JsonResult> getDesignation(object str)
        {
            var dsDesig = new DataSet();
            dynamic _object_new = JObject.Parse(str.ToString());

            try
            {
                dynamic code = _object_new.designationcode.Value;
                dynamic title = _object_new.designationname.Value;
                // The context key "DesignationMaster" selects designation data in the shared
                // procedure, and the organization id comes from the session profile.
                var task = clConnObj.getDataSetAsync("[sCommon].[pCommonControllerGet]", CommandType.StoredProcedure , clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, code), clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, title), clConnObj.GetSqlParam("@contextKey", SqlDbType.NVarChar, "DesignationMaster"), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (SecuritySession.UserProfile.OrgId).ToString()));
                dynamic resultSet = await task;


                dsDesig = resultSet;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Only the first table of the result set is converted to the JSON array.
            return  new JsonResult(clConnObj.DataTableToJSONArray(dsDesig.Tables[0], false));
        }
    }
}
