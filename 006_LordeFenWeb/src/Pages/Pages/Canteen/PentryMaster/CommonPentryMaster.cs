/*
 * Reads and saves canteen pantry master records through stored procedures, taking the store
 * location, user and organisation from the session profile. Request bodies arrive as raw JSON
 * objects and are parsed dynamically, so Code and Title must be present, and saves also need Id
 * and IsObsolete. After a save, the first row of the returned status table decides which audit
 * entry is written, and a cached pantry dropdown entry is removed.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;


namespace LordeFen.Web.Pages.Pages.Canteen.PentryMaster
{
    public class CommonPentryMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// A new clConn is built on every access, so each use within a method works on its own
        /// instance.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);


        public CommonPentryMaster(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Falls back to "0" when no profile is in session, so callers always get a string.
        /// </summary>
        public string GetOrgId()
        {
            string OrgId = "0";

            if (SecuritySession.UserProfile != null)
            {
                OrgId = SecuritySession.UserProfile.OrgId.ToString();

            }
            return OrgId;
        }


        public async Task<IActionResult> GetCanteenData([FromBody] object Obj)
        {
            // Obj.ToString() yields the JSON text, and members are then read dynamically; a
            // missing member makes the following ToString() call throw.
            dynamic jdetails = JObject.Parse((Obj.ToString()));

            // Unlike GetOrgId, there is no null check on the profile here, so an active session is
            // required.
            DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[ptPentryMasterGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, jdetails.Code.ToString()),
                                                                                     clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, jdetails.Title.ToString()),
                                                                                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            // Only the second result set is returned to the client; the first is ignored.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[1], false));
        }


        public async Task<IActionResult> InsertPentryData([FromBody] object Obj)
        {
            // Parsing happens before the try block, so malformed JSON propagates instead of
            // producing the status-0 response.
            dynamic jdetails = JObject.Parse((Obj.ToString()));
            string resStr = string.Empty;

            IAppCache _cache = new CachingService();

            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[pPentryMasterAdd]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, jdetails.Id.ToString()),
                                                                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, jdetails.Code.ToString()),
                                                                                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, jdetails.Title.ToString()),
                                                                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, jdetails.IsObsolete.ToString()),
                                                                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                if (ds != null)
                {
                    resStr = clConnObj.DataTableToJSONArray(ds.Tables[0], false);
                    // Takes the first row of table 0 as string pairs; if the table has no rows,
                    // ServiceValue is null and the indexer below throws, which the catch turns
                    // into a status-0 reply.
                    var ServiceValue = JsonConvert.DeserializeObject<List<JObject>>(resStr).Select(x => x?.ToObject<Dictionary<string, string>>()).FirstOrDefault();

                    // Status "1" is logged as Create and "11" as Update; any other status writes
                    // no audit entry but still clears the cache.
                    if (ServiceValue["Status"] == "1")
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20398, "Create", Convert.ToInt32(jdetails.Id), " Code-" + jdetails.Code
                                                                                                                                                                                                                                                             + " Title-" + jdetails.Title);


                    }
                    else if (ServiceValue["Status"] == "11")
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                                                 SecuritySession.UserProfile.UserId,
                                                                 SecuritySession.UserProfile.SessionId,
                                                                 20398, "Update",
                                                                 Convert.ToInt32(jdetails.Id),
                                                                 "Id-" + Convert.ToInt32(jdetails.Id) + " Code-" + jdetails.Code
                                                                 + " Title-" + jdetails.Title);
                    }

                    // Removing the key makes the next dropdown load query fresh data, covering new
                    // and updated records; it only runs when a DataSet came back.
                    _cache.Remove("LoadPantryDropDown");


                }






            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the try, including those from auditing, become this
                // anonymous object with Status 0 and the exception message.
                var result = new
                {
                    Status = 0,
                    Message = ex.Message
                };
                resStr = JsonConvert.SerializeObject(result);
            }

            // resStr already holds JSON text, so JsonResult sends it as a JSON string value; when
            // ds is null, it stays empty.
            return new JsonResult(resStr);
        }

    }

}
