/*
 * Wraps the stored procedures that add, modify, look up and remove item sub-group master records.
 * Every method reads a fresh clConn from the clConnObj property and sends each entity field as a
 * typed SQL parameter. Any exception is logged through Serilog and swallowed, so callers only ever
 * get a default result: 0 from the add, update and delete methods, or an empty list from the
 * search.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System.Linq;
using System.Data;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA
{
    public class ItemSubGroupDB
    {
        /// <summary>
        /// Options handed to clConn on each access of clConnObj.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _UpdateItemSubGroup = "sIp.pItemSubGroupMasterModify";
        private const string _GetItemSubGroup = "sIp.pItemSubGroupMasterGet";
        private const string _RecordRemove = "sCommon.pRecordRemove";
        public ItemSubGroupDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Every read of this property constructs a new clConn from the stored connection options.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Runs sIp.pItemSubGroupMasterUpdate once per list entry, one awaited call at a time. The
        /// returned status is the scalar from the last entry, so an empty list yields 0.
        /// </summary>
        public async Task<long> CreateItemSubGroup(List<ItemSubGroup> ItemSubGroupList)
        {
            long StatusCode = 0;
            string _CanteenMasterAdd = "sIp.pItemSubGroupMasterUpdate";
            // If one entry throws, the loop stops. Entries already sent are not rolled back here,
            // and the status from the last successful entry is returned.
            try
            {
                foreach (ItemSubGroup ItemSubGroup in ItemSubGroupList)
                {
                    var resultObject = await clConnObj.ExecuteSQLScalarAsync(_CanteenMasterAdd, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, ItemSubGroup.Id),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, ItemSubGroup.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ItemSubGroup.Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ItemSubGroup.Name),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ItemSubGroup.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ItemSubGroup.CreatedBy.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, ItemSubGroup.UpdatedBy.ToString()),
                        clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.Int, ItemSubGroup.ItemMainGroupId.ToString()),
                        clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, ItemSubGroup.OrderIndex.ToString())
                    );
                    // Overwrites the status on every pass rather than accumulating it. Earlier
                    // results are lost.
                    StatusCode = System.Convert.ToInt64(resultObject);
                }
              }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Sends only the editable fields to pItemSubGroupMasterModify. OrgId, creator and order
        /// index are not passed, unlike the add path.
        /// </summary>
        public async Task<int> UpdateItemSubGroup(ItemSubGroup ItemSubGroupObject)
        {
            int StatusCode = 0;
            try
            {
                var resultObject = await clConnObj.ExecuteSQLScalarAsync(_UpdateItemSubGroup, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, ItemSubGroupObject.Id),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ItemSubGroupObject.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ItemSubGroupObject.Name),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ItemSubGroupObject.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, ItemSubGroupObject.UpdatedBy.ToString()),
                    clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.Int, ItemSubGroupObject.ItemMainGroupId.ToString())
                );
                // Converts the scalar through Common.CheckNullInt. The status stays 0 if the call
                // throws.
                StatusCode = Common.CheckNullInt((object)resultObject);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Searches sub-groups by org, id, code, title and main group. IsWildCardSearch is sent as
        /// a bit so the procedure can choose between matching modes.
        /// </summary>
        public async Task<List<ItemSubGroup>> GetItemSubGroupList(int orgId, ItemSubGroup ItemSubGroupObject, bool IsWildCardSearch)
        {
            List<ItemSubGroup> ReturnListObject = new List<ItemSubGroup>();
            try
            {
                // Registers a Title/Name pairing for ItemSubGroup, because the entity property is
                // Name while the procedure uses Title.
                Dictionary<string, string> myDict = new Dictionary<string, string>() {
                                   { "Title", "Name" }
                               };
                clConnObj.customMapper<ItemSubGroup>(myDict);
                var resultObject = await clConnObj.ExecuteSQLAsync<ItemSubGroup>(_GetItemSubGroup, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, ItemSubGroupObject.Id),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ItemSubGroupObject.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ItemSubGroupObject.Name),
                    clConnObj.GetSqlParam("@rItemSubGroupId", SqlDbType.Int, ItemSubGroupObject.ItemMainGroupId),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString())
                );
                ReturnListObject = resultObject.ToList();
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ReturnListObject;
        }

        /// <summary>
        /// Deletes through the shared sCommon.pRecordRemove procedure. The target table name is
        /// passed as a parameter and scoped by org and id.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId, int id)
        {
            int ReturnCode = 0;
            try
            {
                var resultObject = await clConnObj.ExecuteSQLScalarAsync(_RecordRemove, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sIp.tItemSubGroupMaster"),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())
                );
                // Returns the procedure's status as an int, or 0 when an exception was logged.
                ReturnCode = Common.CheckNullInt((object)resultObject);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ReturnCode;
        }
    }
}
