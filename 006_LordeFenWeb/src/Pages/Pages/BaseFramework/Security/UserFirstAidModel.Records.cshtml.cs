/*
 * Two POST handlers on a partial page model each parse a JSON body, call a stored procedure
 * through the shared clConnObj and return JSON. The fill handler picks one of four list procedures
 * by EntityId and returns the first result table as a JSON array. The CRUD handler sends first-aid
 * fields with the caller's CallType to one procedure and returns the first cell of the first
 * result table. Both take OrgId from SecuritySession rather than the body. On any exception both
 * log through Serilog and return an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class UserFirstAidModel : MasterPageModel
    {
        /// <summary>
        /// Reads EntityId, UserId, DetailId and SubLocationId from the posted body.
        /// </summary>
        public async Task<IActionResult> OnPostFillUserFirstAid([FromBody] object Obj)
        {
            try
            {
                // The bound object is turned back into text and parsed so its fields can be read
                // by name; a body that is not valid JSON throws here and ends in the catch.
                dynamic filter = JObject.Parse(Obj.ToString());

                CommonFunction objCommon = new CommonFunction(strConnectionStrings, configuration);
                // Starts with no tables, so an EntityId outside 1 to 4 leaves ds empty,
                // ds.Tables[0] throws, and the caller gets the empty-string result.
                DataSet ds = new DataSet();

                // Every branch passes the same four parameters, and only the procedure name
                // changes. A DetailId or SubLocationId of zero or less is sent as "0"; for
                // example, DetailId 12 sends "12" and DetailId -3 sends "0".
                if (filter.EntityId == 1)
                {
                    ds = await clConnObj.getDataSetAsync("sSecurity.pUserFirstAidListGet", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, filter.UserId.ToString()),
                    ((filter.DetailId > 0) ? clConnObj.GetSqlParam("@rDetailsId", SqlDbType.BigInt, filter.DetailId.ToString()) : clConnObj.GetSqlParam("@rDetailsId", SqlDbType.BigInt, "0")),
                    ((filter.SubLocationId > 0) ? clConnObj.GetSqlParam("@rSublocationId", SqlDbType.BigInt, filter.SubLocationId.ToString()) : clConnObj.GetSqlParam("@rSublocationId", SqlDbType.BigInt, "0"))
                    );
                }
                else if (filter.EntityId == 2)
                {
                    ds = await clConnObj.getDataSetAsync("sSecurity.pAmbulanceListGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, filter.UserId.ToString()),
                    ((filter.DetailId > 0) ? clConnObj.GetSqlParam("@rDetailsId", SqlDbType.BigInt, filter.DetailId.ToString()) : clConnObj.GetSqlParam("@rDetailsId", SqlDbType.BigInt, "0")),
                    ((filter.SubLocationId > 0) ? clConnObj.GetSqlParam("@rSublocationId", SqlDbType.BigInt, filter.SubLocationId.ToString()) : clConnObj.GetSqlParam("@rSublocationId", SqlDbType.BigInt, "0"))
                    );
                }
                else if (filter.EntityId == 3)
                {
                    ds = await clConnObj.getDataSetAsync("sSecurity.pUserOtherStockLocationListGet", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, filter.UserId.ToString()),
                    ((filter.DetailId > 0) ? clConnObj.GetSqlParam("@rDetailsId", SqlDbType.BigInt, filter.DetailId.ToString()) : clConnObj.GetSqlParam("@rDetailsId", SqlDbType.BigInt, "0")),
                    ((filter.SubLocationId > 0) ? clConnObj.GetSqlParam("@rSublocationId", SqlDbType.BigInt, filter.SubLocationId.ToString()) : clConnObj.GetSqlParam("@rSublocationId", SqlDbType.BigInt, "0"))
                    );
                }
                else if (filter.EntityId == 4)
                {
                    ds = await clConnObj.getDataSetAsync("sSecurity.pUserCompanyListGet", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, filter.UserId.ToString()),
                    ((filter.DetailId > 0) ? clConnObj.GetSqlParam("@rDetailsId", SqlDbType.BigInt, filter.DetailId.ToString()) : clConnObj.GetSqlParam("@rDetailsId", SqlDbType.BigInt, "0")),
                    ((filter.SubLocationId > 0) ? clConnObj.GetSqlParam("@rSublocationId", SqlDbType.BigInt, filter.SubLocationId.ToString()) : clConnObj.GetSqlParam("@rSublocationId", SqlDbType.BigInt, "0"))
                    );
                }
                // Only the first result table is serialized, and any further tables the procedure
                // returns are ignored.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception er)
            {
                // The caller receives "" instead of an array, so the client has to treat a string
                // result as failure.
                Serilog.Log.Error(er, er.Message);
                return new JsonResult("");
            }
        }


        /// <summary>
        /// Reads CallType, DetailId, AidId, TypeId and Value from the posted object.
        /// </summary>
        public async Task<IActionResult> OnPostUserFirstAidCrud(object Obj)
        {
            try
            {
                dynamic dyObj = JObject.Parse(Obj.ToString());
                DataSet ds = new DataSet();

                // The two branches send identical parameters, including CallType itself, so the
                // procedure distinguishes the operations. Any other CallType leaves ds empty, and
                // the later Tables[0] access falls into the catch.
                if (dyObj.CallType == 1)
                {
                    ds = await clConnObj.getDataSetAsync("sSecurity.pUserFirstAidCrud", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDetailId", SqlDbType.BigInt, dyObj.DetailId.ToString()),
                    clConnObj.GetSqlParam("@rCallId", SqlDbType.BigInt, string.IsNullOrEmpty(dyObj.AidId.ToString()) ? "0" : dyObj.AidId.ToString()),
                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.NVarChar, dyObj.TypeId.ToString()),
                    clConnObj.GetSqlParam("@rValueId", SqlDbType.NVarChar, dyObj.Value.ToString()),
                    clConnObj.GetSqlParam("@rCallType", SqlDbType.Int, dyObj.CallType.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    );
                }
                else if (dyObj.CallType == 0)
                {
                    ds = await clConnObj.getDataSetAsync("sSecurity.pUserFirstAidCrud", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDetailId", SqlDbType.BigInt, dyObj.DetailId.ToString()),
                    clConnObj.GetSqlParam("@rCallId", SqlDbType.BigInt, string.IsNullOrEmpty(dyObj.AidId.ToString()) ? "0" : dyObj.AidId.ToString()),
                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.NVarChar, dyObj.TypeId.ToString()),
                    clConnObj.GetSqlParam("@rValueId", SqlDbType.NVarChar, dyObj.Value.ToString()),
                    clConnObj.GetSqlParam("@rCallType", SqlDbType.Int, dyObj.CallType.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    );
                }
                // Returns only the single value in the first row and column; if the first table
                // has no rows, this throws and the empty-string result is returned.
                return new JsonResult(ds.Tables[0].Rows[0][0]);
            }
            catch (Exception er)
            {
                Serilog.Log.Error(er, er.Message);
                return new JsonResult("");
            }
        }
    }
}
