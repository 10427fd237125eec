/*
 * Maintains list value types and the list values under them for order entry.
 * CreateListValueTypeMasterAdd writes the type header first. Only when that returns a positive id
 * does it pass the id to CreateListValueMasterAdd, which writes the value rows with one procedure
 * call each. Two read methods return types matched by code, title and organisation, or the values
 * of one type id. Two delete methods remove a list value: one through a generic record-remove
 * procedure, the other through a dedicated procedure. Each method logs and rethrows exceptions.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Transactions;

namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    public class ListValueTypeMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region ListValueTypeMaster Consts
        private const string _ListValueMasterAdd = "sOrderEntry.pListValueMasterAdd";
        private const string _ListValueTypeMasterAdd = "sOrderEntry.pListValueTypeMasterAdd";
        private const string _ListValueTypeMasterGet = "sOrderEntry.pListValueTypeMasterGet";
        private const string _ListValueMasterGet = "sOrderEntry.pListValueMasterGet";
        #endregion

        public ListValueTypeMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Returns the scalar of the header procedure as a long. When it is positive, it serves as
        /// the type id for every value row and is also the return value.
        /// </summary>
        public long CreateListValueTypeMasterAdd(List<ListValueMaster> ListValueTypeDataList, ListValueTypeMaster ListValueTypeMasterData)
        {
            long RetStatus = 0;
            long listValueRetStatus = 0;

            try
            {
                // Code and Name go through ToString, so a null in either throws before the
                // procedure runs. Name is sent as @rTitle.
                RetStatus = Convert.ToInt64(clConnObj.ExecuteSQLScalar(_ListValueTypeMasterAdd,
                                                  clConnObj.GetSqlParam("@rId", SqlDbType.Int, ListValueTypeMasterData.Id.ToString()),
                                                  clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ListValueTypeMasterData.Code.ToString()),
                                                  clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ListValueTypeMasterData.Name.ToString()),
                                                  clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ListValueTypeMasterData.IsObsolete.ToString()),
                                                  clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ListValueTypeMasterData.CreatedUserId.ToString()),
                                                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ListValueTypeMasterData.OrgId.ToString())
                                                 ));
                if (RetStatus > 0)
                {
                    // The status of the value rows is used only in the condition below.
                    listValueRetStatus = CreateListValueMasterAdd(ListValueTypeDataList, RetStatus);
                }
                else
                {
                    // Trace for a header result of 0: listValueRetStatus becomes 1, so the
                    // condition below is true and 0 is returned unchanged. A result of -5 would
                    // likewise be returned as -5.
                    listValueRetStatus = 1;
                }
                if (RetStatus > 0 || listValueRetStatus > 0)
                {
                    return RetStatus;
                }
                else
                {
                    return -1;
                }

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                throw;
            }
        }

        public long CreateListValueMasterAdd(List<ListValueMaster> ListValueMasterDataList, long ListValueId)
        {
            long lngRetVal = 0;
            try
            {
                foreach (ListValueMaster ListValueMasterData in ListValueMasterDataList)
                {
                    lngRetVal = Convert.ToInt64(clConnObj.ExecuteSQLScalar(_ListValueMasterAdd,
                                       clConnObj.GetSqlParam("@rListValueTypeId", SqlDbType.Int, ListValueId.ToString()),
                                       clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ListValueMasterData.Code.ToString()),
                                       clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ListValueMasterData.Name.ToString()),
                                       clConnObj.GetSqlParam("@rListValueMasterId", SqlDbType.Int,ListValueMasterData.Id.ToString()),
                                       clConnObj.GetSqlParam("@rIsDelete", SqlDbType.Int,ListValueMasterData.IsObsolete.ToString()),
                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ListValueMasterData.OrgId.ToString())
                                      ));
                }
                return lngRetVal;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Filters types by code, title and organisation. The mapper renames the columns
        /// ListValueTypeId, ListValueTypeCode and ListValueTypeName to Id, Code and Name. Code and
        /// Name must be non-null because of their ToString calls.
        /// </summary>
        public List<ListValueTypeMaster> GetListValueTypeMaster(ListValueTypeMaster ListValueTypeMasterDataobject)
        {
            List<ListValueTypeMaster> ListValueTypeMasterDataList = new List<ListValueTypeMaster>();
            try
            {
                var ResultMapper = new Dictionary<string, string> { { "ListValueTypeId", "Id" }, { "ListValueTypeCode", "Code" }, { "ListValueTypeName", "Name" } };
                clConnObj.customMapper<LordeFen.Core.Business.RevenueCycleManagementBE.ListValueTypeMaster>(ResultMapper);
                ListValueTypeMasterDataList = clConnObj.ExecuteSQL<ListValueTypeMaster>(_ListValueTypeMasterGet,
                                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ListValueTypeMasterDataobject.Code.ToString()),
                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ListValueTypeMasterDataobject.Name.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,ListValueTypeMasterDataobject.OrgId.ToString()));
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                throw;
            }
            return ListValueTypeMasterDataList;
        }
        public List<ListValueMaster> GetListValueTypeMasterDetail(int ListValueTypeMasterId)
        {
            List<ListValueMaster> ListValueTypeMasterDataList = new List<ListValueMaster>();
            try
            {
                ListValueTypeMasterDataList = clConnObj.ExecuteSQL<ListValueMaster>(_ListValueMasterGet,
                                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, ListValueTypeMasterId.ToString()));
                return ListValueTypeMasterDataList;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                throw;
            }
           
        }
        /// <summary>
        /// Removes a row by id through the shared sCommon.pRecordRemove procedure, with the table
        /// name fixed to sOrderEntry.tListValueMaster. Returns the scalar as an int, which is 0
        /// when the scalar is null.
        /// </summary>
        public int DeleteRecord(int id)
        {
            int returnCode = 0;
            try
            {
                returnCode = Convert.ToInt32(clConnObj.ExecuteSQLScalar("sCommon.pRecordRemove",
                                                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                                                     clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sOrderEntry.tListValueMaster")));
               
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                throw;
            }
            return returnCode;
        }        
        /// <summary>
        /// Deletes a list value through its own procedure. It takes the same id parameter and
        /// returns an int status in the same way.
        /// </summary>
        public int ListValueMasterDelete(int id)
        {
            var returnCode = 0;
            try
            {
                 returnCode = Convert.ToInt32(clConnObj.ExecuteSQLScalar("sOrderEntry.pListValueMasterDelete",
                                                      clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString())));
               
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                throw;
            }
            return returnCode;
        }
       

    }
}
