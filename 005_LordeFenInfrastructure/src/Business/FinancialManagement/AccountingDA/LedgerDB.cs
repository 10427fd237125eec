/*
 * Reads and writes ledger groups and ledgers in the sAccounting schema by calling stored
 * procedures through clConn. Each create-or-update method sends the fields of a Ledger as typed
 * parameters to an Add procedure and returns that procedure's scalar result as an int. Each list
 * method sends a subset of a Ledger as filter parameters to a Get procedure and returns the rows
 * as Ledger objects. The one Ledger type serves both groups and ledgers: LedgerGroupId or LedgerId
 * is used as the identity, depending on the procedure. Every method logs a failure with Serilog
 * and rethrows it, so callers receive the original exception.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.FinancialManagement.AccountingDA
{
    /// <summary>
    /// The only instance state is the injected connection options, so no query results or
    /// connections are kept between calls.
    /// </summary>
    public class LedgerDB
    {
        #region Constructor

        /// <summary>
        /// Options come from dependency injection and are passed unchanged to every clConn that
        /// clConnObj creates.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public LedgerDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        #endregion
        /// <summary>
        /// A new clConn is built on every read, so each use of clConnObj in a method, including
        /// each GetSqlParam call, works on its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #region  Add_Update_Ledger_Group_Master 
        /// <summary>
        /// Add Update Ledger Group Master method.
        /// </summary>
        /// <param name="LedgerGroupMasterData"></param>
        /// <returns></returns>
        public async Task<int> CreateOrUpdateLedgerGroupMaster(Ledger LedgerGroupMasterData)
        {
            int Result = 0;
            // The same procedure is called for both create and update; this method has no branch
            // between the two, and LedgerGroupId is simply sent as @rId with the other fields.
            string CommandText = "sAccounting.pLedgerGroupMasterAdd";
            try
            {
                // The procedure's scalar is converted with Convert.ToInt32, so a null value gives
                // 0 and non-numeric text throws FormatException, which the catch logs and
                // rethrows.
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(CommandText, CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, LedgerGroupMasterData.LedgerGroupId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LedgerGroupMasterData.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rLedgerMainGroupId", SqlDbType.Int, LedgerGroupMasterData.LedgerMainGroupId.ToString()),
                                clConnObj.GetSqlParam("@rAccountingYearId", SqlDbType.Int, LedgerGroupMasterData.AccountingYearId.ToString()),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, LedgerGroupMasterData.IsObsolete.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, LedgerGroupMasterData.Title),
                                clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, LedgerGroupMasterData.Code),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, LedgerGroupMasterData.CreatedUserId.ToString()),
                                clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, LedgerGroupMasterData.UpdatedUserId.ToString())));
            }
            catch (Exception ex)
            {
                // Logging the exception object keeps its stack trace in the log. The bare throw
                // then rethrows it unchanged, so Result is only returned when the call succeeds.
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }
        #endregion

        #region get_Ledger_GroupMaster 
        /// <summary>
        /// get Ledger GroupMaster method.
        /// </summary>
        /// <param name="LedgerGroupMasterData"></param>
        /// <returns></returns>
        public async Task<List<Ledger>> GetLedgerGroupMasterList(Ledger LedgerGroupMasterData)
        {
            List<Ledger> lst = new List<Ledger>();
            string CommandText = "sAccounting.pLedgerGroupMasterGet";
            try
            {
                // custom mapper logic
                var defaultProperties = new Dictionary<string, string>
                {
                    { "Id", "LedgerGroupId" },
                };

                // Passes the pairing of Id with LedgerGroupId to customMapper for Ledger before
                // the query runs; this call uses a separate clConn instance from the one that
                // executes the query.
                clConnObj.customMapper<Ledger>(defaultProperties);

                // Only the id, organisation, main group, title and code are sent as filters. The
                // accounting year, obsolete flag and user ids on the argument are not passed, and
                // the returned rows are copied into a List.
                lst = (await clConnObj.ExecuteSQLAsync<Ledger>(CommandText, CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, LedgerGroupMasterData.LedgerGroupId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LedgerGroupMasterData.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rLedgerMainGroupId", SqlDbType.Int, LedgerGroupMasterData.LedgerMainGroupId.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, LedgerGroupMasterData.Title),
                                clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, LedgerGroupMasterData.Code))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lst;
        }
        #endregion

        #region  Add_Update_Ledger_Master 
        /// <summary>
        /// Add Update Ledger Master method.
        /// </summary>
        /// <param name="LedgerMasterData"></param>
        /// <returns></returns>
        public async Task<int> CreateOrUpdateLedgerMaster(Ledger LedgerMasterData)
        {
            int Result = 0;
            // Unlike the group version, the ledger's own LedgerId is sent as @rId and its parent
            // LedgerGroupId as @rLedgerGroupId; LedgerTypeId and OpeningBalance (as Decimal) are
            // also sent.
            string CommandText = "sAccounting.pLedgerMasterAdd";
            try
            {
                // The conversion rules match the group method: a null scalar gives 0, and
                // non-numeric text throws FormatException, which is logged and rethrown.
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(CommandText, CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, LedgerMasterData.LedgerId.ToString()),
                                clConnObj.GetSqlParam("@rLedgerGroupId", SqlDbType.Int, LedgerMasterData.LedgerGroupId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LedgerMasterData.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rLedgerTypeId", SqlDbType.Int, LedgerMasterData.LedgerTypeId.ToString()),
                                clConnObj.GetSqlParam("@rAccountingYearId", SqlDbType.Int, LedgerMasterData.AccountingYearId.ToString()),
                                clConnObj.GetSqlParam("@rOpeningBalance", SqlDbType.Decimal, LedgerMasterData.OpeningBalance.ToString()),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, LedgerMasterData.IsObsolete.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, LedgerMasterData.Title),
                                clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, LedgerMasterData.Code),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, LedgerMasterData.CreatedUserId.ToString()),
                                clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, LedgerMasterData.UpdatedUserId.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }
        #endregion

        #region get_Ledger_Master 
        /// <summary>
        /// get Ledger Master method.
        /// </summary>
        /// <param name="LedgerMasterData"></param>
        /// <returns></returns>
        public async Task<List<Ledger>> GetLedgerMasterList(Ledger LedgerMasterData)
        {
            List<Ledger> lst = new List<Ledger>();
            string CommandText = "sAccounting.pLedgerMasterGet";
            try
            {
                // custom mapper logic
                var defaultProperties = new Dictionary<string, string>
                {
                    { "Id", "LedgerId" },
                };

                // This uses the same mapping step as the group list, except that Id is paired with
                // LedgerId instead of LedgerGroupId.
                clConnObj.customMapper<Ledger>(defaultProperties);

                // The filters are narrower than in the group list: no OrgId or main-group id is
                // sent, only LedgerId, LedgerGroupId, Title and Code.
                lst = (await clConnObj.ExecuteSQLAsync<Ledger>(CommandText, CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, LedgerMasterData.LedgerId.ToString()),
                                clConnObj.GetSqlParam("@rLedgerGroupId", SqlDbType.Int, LedgerMasterData.LedgerGroupId.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, LedgerMasterData.Title),
                                clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, LedgerMasterData.Code))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lst;
        }
        #endregion
    }
}
