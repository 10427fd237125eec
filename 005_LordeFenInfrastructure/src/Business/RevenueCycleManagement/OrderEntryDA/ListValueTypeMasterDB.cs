/*
 * Saves and reads a two-level list structure: a type header and its value rows.
 * CreateListValueTypeMasterAdd saves the header first. Only when that returns a positive id does
 * it pass the id to CreateListValueMasterAdd, which sends each value row as a separate procedure
 * call under that id. Reads come back mapped into ListValueTypeMaster or ListValueMaster lists.
 * The two delete methods return the procedure's scalar as an int, and every method logs and
 * rethrows failures.
 */
using LazyCache;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    public class ListValueTypeMasterDB
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// These procedure names are shared by the methods below. The two Add procedures run in
        /// sequence inside CreateListValueTypeMasterAdd.
        /// </summary>
        const string _ListValueMasterAdd = "sOrderEntry.pListValueMasterAdd";
        const string _ListValueTypeMasterAdd = "sOrderEntry.pListValueTypeMasterAdd";
        const string _ListValueTypeMasterGet = "sOrderEntry.pListValueTypeMasterGet";
        const string _ListValueMasterGet = "sOrderEntry.pListValueMasterGet";
        public ListValueTypeMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// A null Code or Name on the header makes ToString throw before any call is made; the
        /// exception is logged and rethrown.
        /// </summary>
        public long CreateListValueTypeMasterAdd(List<ListValueMaster> ListValueTypeDataList, ListValueTypeMaster ListValueTypeMasterData)
        {
            long ListValueMasterId = 0;
            long ListValueTypeMasterId = 0;
            try
            {
                ListValueMasterId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(_ListValueTypeMasterAdd, clConnObj.GetSqlParam("@rId", SqlDbType.Int, ListValueTypeMasterData.Id.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ListValueTypeMasterData.Code.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ListValueTypeMasterData.Name.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ListValueTypeMasterData.IsObsolete.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ListValueTypeMasterData.CreatedUserId.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ListValueTypeMasterData.OrgId.ToString())));
                // Only a positive header id is used as the parent for the rows. Otherwise no rows
                // are sent, and ListValueTypeMasterId is set to 1.
                if(ListValueMasterId > 0)
                {
                    ListValueTypeMasterId = CreateListValueMasterAdd(ListValueTypeDataList, ListValueMasterId);
                }
                else
                {
                    ListValueTypeMasterId = 1;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            // The else branch sets ListValueTypeMasterId to 1, so this condition holds on both
            // paths and the header procedure's value comes back as is. For example, 42 returns 42
            // whatever the row calls returned, and 0 returns 0.
            return (ListValueMasterId > 0 || ListValueTypeMasterId > 0) ? ListValueMasterId:-1;
        }

        /// <summary>
        /// Each row is sent with its own Id, Code, Name, IsObsolete and OrgId under ListValueId.
        /// The return value is the scalar from the last row only, or 0 for an empty list. Rows sent
        /// before a failing call are not undone here.
        /// </summary>
        public long CreateListValueMasterAdd(List<ListValueMaster> ListValueMasterDataList,long ListValueId)
        {
            long ListValueMasterId = 0;
            try
            {
                foreach(var item in ListValueMasterDataList)
                {
                    ListValueMasterId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(_ListValueMasterAdd,clConnObj.GetSqlParam("@rListValueTypeId", SqlDbType.Int, ListValueId.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, item.Code.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, item.Name.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rListValueMasterId", SqlDbType.Int, item.Id.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rIsDelete", SqlDbType.Int, item.IsObsolete.ToString()),
                                                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, item.OrgId.ToString())));
                }                                                        
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ListValueMasterId;
        }

        public List<ListValueTypeMaster> GetListValueTypeMaster(ListValueTypeMaster ListValueTypeMasterDataobject)
        {
            List<ListValueTypeMaster> ListValueMasterDataList = new List<ListValueTypeMaster>();
            try
            {
                // Pairs ListValueTypeId, ListValueTypeCode and ListValueTypeName with Id, Code and
                // Name on ListValueTypeMaster, registered before the query runs.
                Dictionary<string, string> customMap = new Dictionary<string, string>
                {
                    { "ListValueTypeId", "Id" },
                    { "ListValueTypeCode", "Code" },
                    { "ListValueTypeName", "Name" }
                };
                clConnObj.customMapper<ListValueTypeMaster>(customMap);

                // Filters by Code, by Name (sent as @rTitle) and by OrgId. A null Code or Name
                // throws at ToString before the call.
                ListValueMasterDataList = clConnObj.ExecuteSQL<ListValueTypeMaster>(_ListValueTypeMasterGet, clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ListValueTypeMasterDataobject.Code.ToString()),
                                                                                  clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ListValueTypeMasterDataobject.Name.ToString()),
                                                                                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ListValueTypeMasterDataobject.OrgId.ToString())) ;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ListValueMasterDataList;
        }

        public List<ListValueMaster> GetListValueTypeMasterDetail(int ListValueTypeMasterId)
        {
            List<ListValueMaster> ListValueMasterDataList = new List<ListValueMaster>();
            try
            {
                // Returns the value rows stored under one type id, as saved by
                // CreateListValueMasterAdd.
                ListValueMasterDataList = clConnObj.ExecuteSQL<ListValueMaster>(_ListValueMasterGet, clConnObj.GetSqlParam("@rId", SqlDbType.Int, ListValueTypeMasterId.ToString()));
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ListValueMasterDataList;
        }

        public int DeleteRecord(int id)
        {
            int RetValue = 0;
            try
            {
                // Passes the row id and the fixed table name sOrderEntry.tListValueMaster to the
                // shared sCommon.pRecordRemove procedure. Its scalar is returned as int, with null
                // becoming 0.
                RetValue = Convert.ToInt32(clConnObj.ExecuteSQLScalar("sCommon.pRecordRemove", clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                                                                                                clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sOrderEntry.tListValueMaster")));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return RetValue;
        }

        public int ListValueMasterDelete(int id)
        {
            int RetValue = 0;
            try
            {
                // Uses the dedicated list-value delete procedure instead of the shared removal one
                // above.
                RetValue = Convert.ToInt32(clConnObj.ExecuteSQLScalar("sOrderEntry.pListValueMasterDelete", clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return RetValue;
        }
    }
}
