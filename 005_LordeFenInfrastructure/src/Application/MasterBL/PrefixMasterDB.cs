/*
 * Searches, adds, modifies and deletes prefix records for an organisation and store location
 * through stored procedures. Create and update ignore the scalar the procedure returns and report
 * only whether an exception was thrown, while delete returns the scalar as an int. Every method
 * logs its own exceptions through Serilog instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Application.MasterBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class PrefixMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public PrefixMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        const string _PrefixMasterAdd = "sCommon.pPrefixMasterAdd";
        const string _PrefixMasterGet = "sCommon.pPrefixMasterGet";
        const string _PrefixMasterModify = "sCommon.pPrefixMasterModify";
        const string _PrefixMasterDelete = "sCommon.pPrefixMasterDelete";
        #endregion

        /// <summary>
        /// All six filters are always sent; what each value, such as 0 for an id, means as a filter
        /// is decided by the procedure.
        /// </summary>
        public async Task<List<PrefixMaster>> GetAvailablePrefix(int id, string prefix, int prefixFunctionalityId, bool isWildCardSearch, int orgId, int storeLocationId)
        {
            // Null until the query succeeds, so a failure returns null rather than an empty list.
            List<PrefixMaster> PrefixList = null;
            try
            {
                PrefixList = (await clConnObj.ExecuteSQLAsync<PrefixMaster>
                            (_PrefixMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                            clConnObj.GetSqlParam("@rPrefix", SqlDbType.NVarChar, prefix),
                            clConnObj.GetSqlParam("@rPrefixFunctionalityId", SqlDbType.Int, prefixFunctionalityId.ToString()),
                            clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, isWildCardSearch.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, storeLocationId.ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return PrefixList;
        }

        public async Task<bool> CreatePrefix(PrefixMaster prefixMaster)
        {
            try
            {
                // The procedure's scalar is discarded, so a procedure that reports a rejection
                // through its result still gives true here. EffectiveDate is sent as text to whole
                // seconds, so for example 14:05:09.750 is saved as 14:05:09.
                await clConnObj.ExecuteSQLScalarAsync(
                            _PrefixMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, prefixMaster.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rPrefixFunctionalityId", SqlDbType.Int, prefixMaster.PrefixFunctionalityId.ToString()),
                            clConnObj.GetSqlParam("@rPrefix", SqlDbType.NVarChar, prefixMaster.Prefix),
                            clConnObj.GetSqlParam("@rCurrentPrefix", SqlDbType.NVarChar, prefixMaster.CurrentPrefix),
                            clConnObj.GetSqlParam("@rEffectiveDate", SqlDbType.DateTime, prefixMaster.EffectiveDate.ToString("yyyy-MM-dd HH:mm:ss")),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, prefixMaster.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, prefixMaster.CreatedBy.ToString()));
                // True means only that no exception was thrown.
                return true;
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
                // Any exception, including one raised while building the parameters, gives false
                // after it is logged.
                return false;
            }
        }

        public async Task<bool> UpdatePrefix(PrefixMaster prefixMaster)
        {
            try
            {
                // Differs from creation by adding Id, the obsolete flag and UpdatedBy in place of
                // CreatedBy.
                await clConnObj.ExecuteSQLScalarAsync(
                            _PrefixMasterModify,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, prefixMaster.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, prefixMaster.Id.ToString()),
                            clConnObj.GetSqlParam("@rPrefixFunctionalityId", SqlDbType.Int, prefixMaster.PrefixFunctionalityId.ToString()),
                            clConnObj.GetSqlParam("@rPrefix", SqlDbType.NVarChar, prefixMaster.Prefix),
                            clConnObj.GetSqlParam("@rCurrentPrefix", SqlDbType.NVarChar, prefixMaster.CurrentPrefix),
                            clConnObj.GetSqlParam("@rEffectiveDate", SqlDbType.DateTime, prefixMaster.EffectiveDate.ToString("yyyy-MM-dd HH:mm:ss")),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, prefixMaster.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, prefixMaster.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, prefixMaster.UpdatedBy.ToString()));
                return true;
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the procedure's scalar as an int, or 0 when the call throws or the scalar is
        /// null.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId, int id)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _PrefixMasterDelete,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }
    }
}
