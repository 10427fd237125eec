/*
 * Reads and writes accounting year records through stored procedures in the sAccounting schema.
 * One method inserts a year and returns the procedure's scalar reply as an int. The other queries
 * years by id, title and code and maps the rows into AccountingYear objects. Each call builds its
 * SqlParameter array through clConnObj, passing every value as a string alongside its SqlDbType.
 * Any exception is logged with Serilog and rethrown, so callers still receive it.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Core.Business.FinancialManagementBE;

namespace LordeFen.Infrastructure.Business.FinancialManagement.AccountingDA
{
    public class AccountingYearDB
    {
        /// <summary>
        /// Connection string options, injected once and handed to every clConn that clConnObj
        /// creates.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public AccountingYearDB(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each get builds a new clConn from the stored options, so one method body uses a separate
        /// instance for every access, including each GetSqlParam call.
        /// </summary>
        public clConn clConnObj
        {
            get
            {

                return new clConn(strConnectionString);
            }
        }
        public async Task<int> CreateAccountingYearMaster(AccountingYear AccountingYearMasterData)
        {
            int result = 0;
            string spName = "sAccounting.pAccountingYearMasterAdd";
            try
            {
                // Convert.ToInt32 turns a null scalar into 0 instead of throwing, while
                // non-numeric text throws and is logged and rethrown below. The dates are sent as
                // yyyy-MM-dd text, so any time of day on FromDate or ToDate is dropped before the
                // procedure sees it.
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(spName, CommandType.StoredProcedure, new SqlParameter[]
                    {  clConnObj.GetSqlParam("@rId", SqlDbType.Int, AccountingYearMasterData.AccountingYearId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,AccountingYearMasterData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, AccountingYearMasterData.FromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, AccountingYearMasterData.ToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,AccountingYearMasterData.Title),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,AccountingYearMasterData.Code),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,AccountingYearMasterData.CreatedUserId.ToString()),
                         clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt,AccountingYearMasterData.UpdatedUserId.ToString()),
                    }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }
        public async Task<List<AccountingYear>> GetAccountingYearMasterList(AccountingYear AccountingYearMasterData)
        {
            List<AccountingYear> resultList = new List<AccountingYear>();
            string spName = "sAccounting.pAccountingYearMasterGet";
            try
            {
                // Pairs the result column name Id with the AccountingYearId property. The map is
                // handed to customMapper before the query runs, so it is registered ahead of
                // ExecuteSQLAsync.
                var columnMap = new Dictionary<string, string>() {
                    { "Id", "AccountingYearId" }};
                clConnObj.customMapper<AccountingYear>(columnMap);
                // The same AccountingYear object serves as the filter, supplying AccountingYearId,
                // Title and Code. The procedure decides what a zero id or an empty title matches.
                resultList = (await clConnObj.ExecuteSQLAsync<AccountingYear>(spName, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, AccountingYearMasterData.AccountingYearId.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,AccountingYearMasterData.Title),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,AccountingYearMasterData.Code)                     
                    })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return resultList;
        }
    }
}
