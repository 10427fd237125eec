/*
 * Reads and saves canteen master records for the signed-in user's store location. The handlers
 * return the current organization id, fetch canteens filtered by code and title, and add or update
 * a canteen, replying with JSON in each case. Each database call takes user profile values from
 * the session and passes them as stored procedure parameters, together with fields from the posted
 * body. The add/update handler reads a status from the first result row to pick an audit action,
 * then evicts the cached canteen dropdown.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenMaster
{
    public class CommonCanteenMaster
    {
        readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;

        public CommonCanteenMaster(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        /// <summary>
        /// A new clConn is built on every access, so each call within a handler works with its own
        /// instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public JsonResult OnPostGetOrgId()
        {
            // Falls back to "0" when the session has no user profile, so the caller still gets a
            // string instead of an exception.
            string OrgId = "0";
            if (SecuritySession.UserProfile != null)
            {
                OrgId = SecuritySession.UserProfile.OrgId.ToString();
            }
            return new JsonResult(OrgId);
        }


        public async Task<IActionResult> OnPostGetCanteenData([FromBody] object Obj)
        {
            IActionResult response;
            try
            {
                // A body without a Code or Title property makes obj.Code null, so ToString throws
                // and the catch returns the exception message as the JSON result.
                dynamic obj = JObject.Parse(Obj.ToString());
                DataSet setDs = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenMasterGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, obj.Code.ToString()), clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, obj.Title.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));

                // Only the second result set from the procedure is returned; on error the reply is
                // a bare message string, not a status object.
                response = new JsonResult(clConnObj.DataTableToJSONArray(setDs.Tables[1]));
            }
            catch (Exception ex)
            {
                response = new JsonResult(ex.Message);
            }
            return response;
        }
        public async Task<IActionResult> OnPostInsertCanteenData([FromBody] object Obj)
        {
            IActionResult response;
            IAppCache cache = new CachingService();
            string data = string.Empty;
            DataSet setDs = new DataSet();
            try
            {
                dynamic obj = JObject.Parse(Obj.ToString());
                setDs = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenMasterAdd]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, obj.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, obj.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, obj.Title.ToString()),
                     clConnObj.GetSqlParam("@rAgencyName", SqlDbType.NVarChar, obj.AgencyName.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, obj.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                if (setDs != null && setDs.Tables.Count > 0)
                {
                    data = clConnObj.DataTableToJSONArray(setDs.Tables[0]);
                    // Turns the first row of the first table into a string dictionary, for example
                    // [{"Status":"1"}] gives dict["Status"] == "1"; an empty table leaves dict
                    // null, so the indexing below throws into the catch.
                    Dictionary<string, string> dict = JsonConvert.DeserializeObject<List<JObject>>(data).Select(x => x?.ToObject<Dictionary<string, string>>()).FirstOrDefault();
                    // Status "1" logs a Create audit and "11" an Update audit; any other status
                    // logs nothing.
                    if (dict["Status"] == "1")
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20391, "Create", Convert.ToInt32(obj.Id), " Code-" + obj.Code + " Title-" + obj.Title);
                    }
                    else if (dict["Status"] == "11")
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20391, "Update", Convert.ToInt32(obj.Id), "Id-" + Convert.ToInt32(obj.Id) + " Code-" + obj.Code + " Title-" + obj.Title);
                    }
                    // Runs whenever a result set came back, whatever the status, so the dropdown
                    // is reloaded on its next use.
                    cache.Remove("LoadCanteenDropDown");
                }
            }
            catch (Exception ex)
            {
                // Errors reply with Status 0 and the message, so the client can check Status the
                // same way it does for a successful result row.
                var message = new { Status = 0, message = ex.Message };
                data = JsonConvert.SerializeObject(message);
            }

            // data is already a JSON string, so JsonResult encodes it again and the client
            // receives it as a JSON string value.
            response = new JsonResult(data);
            return response;
        }
    }
}
