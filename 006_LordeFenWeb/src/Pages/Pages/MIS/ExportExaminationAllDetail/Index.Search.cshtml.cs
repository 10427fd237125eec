/*
 * Two POST handlers on this Razor page each read a location from a JSON request body and run a
 * stored procedure scoped to the signed-in user's organisation and user id. Each returns the
 * procedure's first table as JSON text. They differ only in how the obsolete flag is typed and in
 * the argument passed to DataTableToJSONArray. On any failure both log the error and return an
 * empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;

namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The result is a one-element list holding the key/value pair whose key is 1, so the
        /// client reads entry 1 for the rows.
        /// </summary>
        public async Task<IActionResult> OnPostSearchAsync(
         [FromBody] object Obj)
        {
            try
            {
                dynamic postData = JObject.Parse(Obj.ToString());

                // If ddlLocation is missing or not numeric, this line throws and the handler
                // returns the catch block's empty result.
                int LocationId = Convert.ToInt32(postData.ddlLocation.ToString());
                DataSet dtSet = new DataSet();
                string SpN = mr.avfw.s;
                // Org and user come from the session profile, never from the body, so the client
                // only chooses the location. Each value is sent as text, such as "True" or
                // "False".
                dynamic res = await clConnObj.getDataSetAsync(SpN, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, true.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()));

                dtSet = res;

                Dictionary<int, string> dctSet = new Dictionary<int, string>();
                // Only the first returned table is used; a result with no tables throws here. The
                // value is JSON text nested as a string inside the response.
                dctSet.Add(1, clConnObj.DataTableToJSONArray(dtSet.Tables[0], false));

                return new JsonResult(dctSet.ToList());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers receive an empty JSON string rather than an error status, so they must
                // check for it.
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostSearchNoActiveHealthAsync(
         [FromBody] object Obj)
        {
            try
            {
                dynamic postData = JObject.Parse(Obj.ToString());

                int LocationId = Convert.ToInt32(postData.ddlLocation.ToString());
                DataSet dtSet = new DataSet();
                string SpN = mr.avfw.s;
                dynamic res = await clConnObj.getDataSetAsync(SpN, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, true.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()));

                dtSet = res;

                Dictionary<int, string> dctSet = new Dictionary<int, string>();
                // This call omits the second argument that the search handler passes as false.
                dctSet.Add(1, clConnObj.DataTableToJSONArray(dtSet.Tables[0]));

                return new JsonResult(dctSet.ToList());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
