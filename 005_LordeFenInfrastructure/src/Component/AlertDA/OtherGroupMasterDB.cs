/*
 * Saves and reads other groups: a master record (code, title, obsolete flag, creating user, org)
 * and detail entries sent as XML strings. CreateOtherGroupMaster inserts the master first. Only
 * when the master returns a positive id and the list has items does it pass that id to
 * CreateOtherGroupDetail, which posts one XML string per item. Two read methods return OtherGroup
 * lists from the detail and master get procedures, and one method deletes by Id. Exceptions are
 * logged and swallowed, and defaults are returned.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Component.AlertDA
{
    public class OtherGroupMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _CustomTemplateAdd = "sAlert.pOtherGroupMasterAdd";
        private const string _OtherGroupDetailAdd = "sAlert.pOtherGroupDetailAdd";
        /// <summary>
        /// The bracketed and unbracketed forms both name a schema-qualified procedure, and SQL
        /// Server accepts either.
        /// </summary>
        private const string _OtherGroupDetailGet = "[sAlert].[pOtherGroupDetailGet]";
        private const string _OtherGroupMasterGet = "[sAlert].[pOtherGroupMasterGet]";
        private const string _OtherGroupMasterDelete = "sAlert.pOtherGroupMasterDelete";

        public OtherGroupMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// The master's scalar reply is taken as the group id. Example: a reply of "57" with two
        /// list items gives StatusCode 57, and the details are posted under 57. The method returns
        /// 57 whatever the detail calls reply.
        /// </summary>
        public async Task<long> CreateOtherGroupMaster(OtherGroup OtherGroupMasterData, List<OtherGroup> OtherGroupMasterList)
        {
            long StatusCode = 0;
            try
            {
                string strResult = await clConnObj.ExecuteSQLScalarAsync(_CustomTemplateAdd, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, OtherGroupMasterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, OtherGroupMasterData.Code),
                    clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar, OtherGroupMasterData.Title),
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, OtherGroupMasterData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, OtherGroupMasterData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OtherGroupMasterData.OrgId.ToString()),
                    });
                StatusCode = Convert.ToInt64(strResult);

                // A zero or negative reply skips the detail step. A null list throws here after
                // StatusCode is already set, so the catch logs it and the master id is still
                // returned.
                if (StatusCode > 0 && OtherGroupMasterList.Count > 0)
                {
                    await CreateOtherGroupDetail(OtherGroupMasterList, StatusCode);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// This method is public, so it can also be called on its own with an existing group id.
        /// Items are posted one at a time in list order, each in its own procedure call.
        /// </summary>
        public async Task<long> CreateOtherGroupDetail(List<OtherGroup> otherGroupMasterList, long OtherGroupId)
        {
            long StatusCode = 0;
            try
            {
                // An empty list skips the loop, and the method returns 0 rather than OtherGroupId.
                foreach (OtherGroup otherGroup in otherGroupMasterList)
                {

                    StatusCode = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_OtherGroupDetailAdd, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOtherGroupId", SqlDbType.Int, OtherGroupId.ToString()),
                    clConnObj.GetSqlParam("@rStrXml",SqlDbType.NVarChar, otherGroup.XMLString),
                         }));
                    // A reply of -101 stops the loop at once and is returned. Items after the
                    // failing one are not sent, and items before it stay posted. Example: with
                    // three items where the second replies -101, two calls are made and the result
                    // is -101.
                    if (StatusCode == -101)
                    {
                        return StatusCode;
                    }
                    // Any other reply is replaced by the group id, so a full run returns
                    // OtherGroupId. If a later item throws, the catch returns the value left by
                    // the previous item: OtherGroupId, or 0 if the first item failed.
                    StatusCode = OtherGroupId;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Runs the procedure held in _OtherGroupDetailGet, filtered only by
        /// setupObject.OtherGroupId.
        /// </summary>
        public async Task<List<OtherGroup>> GetOtherGroupMasterList(OtherGroup setupObject)
        {
            List<OtherGroup> OtherGroupMasterList = new List<OtherGroup>();
            try
            {
                IEnumerable<OtherGroup> resultList = await clConnObj.ExecuteSQLAsync<OtherGroup>(_OtherGroupDetailGet, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOtherGroupId", SqlDbType.Int, setupObject.OtherGroupId.ToString()),
                });
                OtherGroupMasterList = resultList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return OtherGroupMasterList;
        }
        /// <summary>
        /// Runs the procedure held in _OtherGroupMasterGet, filtered by Code, Title and OrgId.
        /// </summary>
        public async Task<List<OtherGroup>> GetOtherGroupDetailList(OtherGroup setupObject)
        {
            List<OtherGroup> OtherGroupMasterList = new List<OtherGroup>();
            try
            {
                IEnumerable<OtherGroup> resultList = await clConnObj.ExecuteSQLAsync<OtherGroup>(_OtherGroupMasterGet, CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, setupObject.Code),
                clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar, setupObject.Title),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, setupObject.OrgId.ToString()),
                });
                OtherGroupMasterList = resultList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return OtherGroupMasterList;
        }
        /// <summary>
        /// Only setupObject.Id is sent, with no OrgId. Convert.ToInt32 makes 0 cover both a null
        /// reply and any failure.
        /// </summary>
        public async Task<int> DeleteOtherGroupMaster(OtherGroup setupObject)
        {
            int StatusCode = 0;
            try
            {
                string strResult = await clConnObj.ExecuteSQLScalarAsync(_OtherGroupMasterDelete, CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rId",SqlDbType.Int, setupObject.Id.ToString())
                });
                StatusCode = Convert.ToInt32(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
    }
}
