/*
 * Reads and saves check item group records by calling two stored procedures in the sSupport schema
 * through clConn. Both methods build the same nine parameters from one CheckItemGroupMaster,
 * turning every value into a string and replacing a null Code or Title with an empty string. The
 * read method returns the rows mapped back to CheckItemGroupMaster. The save method returns the
 * procedure's scalar result as an int. Any database error is logged through Serilog and then
 * rethrown to the caller.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.CheckItemGroup;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.Support.CheckItemGroupDA
{
    public class CheckItemGroupDB
    {
        /// <summary>
        /// Options holder kept only so that each clConnObj read can build a connection helper from
        /// it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Every read constructs a new clConn from the stored options, so nothing is cached between
        /// calls; within one method, the GetSqlParam calls and the execute call each use their own
        /// instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }
        }
        public CheckItemGroupDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// The same object serves as the search filter: every field, including Id, OrderIndex and
        /// IsObsolete, is sent to pCheckItemGroupGet, and the resulting sequence is copied into a
        /// List.
        /// </summary>
        public async Task<List<CheckItemGroupMaster>> GetCheckItemGroupMasterList(CheckItemGroupMaster checkItemGroupMaster)
        {
            var result = new List<CheckItemGroupMaster>();
            string strSql = "sSupport.pCheckItemGroupGet";
            try
            {
                // Numeric and bool values go as strings, with bools written as "True" or "False"
                // for the Bit parameter, so GetSqlParam has to turn text into each declared
                // SqlDbType.
                result = (await clConnObj.ExecuteSQLAsync<CheckItemGroupMaster>(strSql, CommandType.StoredProcedure,
                    [clConnObj.GetSqlParam("@rId", SqlDbType.Int, checkItemGroupMaster.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, checkItemGroupMaster.Code ?? ""),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, checkItemGroupMaster.Title ?? ""),
                     clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, checkItemGroupMaster.OrderIndex.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, checkItemGroupMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, checkItemGroupMaster.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, checkItemGroupMaster.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, checkItemGroupMaster.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, checkItemGroupMaster.OrgId.ToString())
                    ])).ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged before the rethrow so the caller still sees the failure;
                // the list above is never returned in that case.
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }
        /// <summary>
        /// Sends the full record to pCheckItemGroupAddOrUpdate and returns whatever single value
        /// that procedure selects, converted to int.
        /// </summary>
        public async Task<int> CreateorUpdateCheckItemGroup(CheckItemGroupMaster checkItemGroupMaster)
        {
            int result = 0;

            string strSql = "sSupport.pCheckItemGroupAddOrUpdate";
            try
            {
                // Convert.ToInt32 turns a null scalar into 0, so a procedure that selects nothing
                // yields 0 here.
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(strSql, CommandType.StoredProcedure,
                          [
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, checkItemGroupMaster.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, checkItemGroupMaster.Code ?? ""),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, checkItemGroupMaster.Title ?? ""),
                     clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, checkItemGroupMaster.OrderIndex.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, checkItemGroupMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, checkItemGroupMaster.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, checkItemGroupMaster.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, checkItemGroupMaster.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, checkItemGroupMaster.OrgId.ToString())
                          ]));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }
    }
}
