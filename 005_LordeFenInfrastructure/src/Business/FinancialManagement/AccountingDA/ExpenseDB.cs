/*
 * Stores and reads expense records through stored procedures in the sAccounting schema, plus a
 * generic removal procedure pointed at the expense table. Create, update and delete send their
 * values as strings typed by SqlDbType and parse the scalar reply with int.Parse, so a null or
 * non-numeric reply throws. The list query maps result rows straight into Expense objects. Every
 * method logs any exception with Serilog and rethrows it, leaving the handling to the caller.
 * clConnObj builds a fresh clConn on each access.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Core.Business.FinancialManagementBE;

namespace LordeFen.Infrastructure.Business.FinancialManagement.AccountingDA
{
    public class ExpenseDB
    {
        /// <summary>
        /// Connection string options, kept for building a clConn on every clConnObj access.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public ExpenseDB(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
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

        #region <<SqlCRUD>>
        /// <summary>
        /// The create, update and list calls take their procedure names from these constants.
        /// Removal names its procedure inline.
        /// </summary>
        private const string _CreateExpense = "sAccounting.pExpenseAdd";
        private const string _UpdateExpense = "sAccounting.pExpenseModify";
        private const string _GetExpense = "sAccounting.pExpenseGet";

        #endregion
        #region Service
        public async Task<int> CreateExpense(Expense ExpenseObject)
        {
            // The initial 0 is returned only after a successful parse, because every failure path
            // rethrows.
            var result = 0;
            try
            {
                // Create sends no @rId. CreatedBy goes out under the name @rCreatedUserId.
                // int.Parse throws on a null reply or on text that is not an integer, and the
                // catch below logs that and rethrows it.
                result = int.Parse(await clConnObj.ExecuteSQLScalarAsync(_CreateExpense, CommandType.StoredProcedure, new SqlParameter[]
                  {
                        clConnObj.GetSqlParam("@rExpenseGroupId", SqlDbType.Int,ExpenseObject.ExpenseGroupId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,ExpenseObject.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,ExpenseObject.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rExpenseDate", SqlDbType.DateTime, Common.ConvertDateToString(ExpenseObject.ExpenseDate)),
                       clConnObj.GetSqlParam("@rAmount", SqlDbType.Decimal, ExpenseObject.Amount.ToString()),
                       clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, ExpenseObject.Remark),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,ExpenseObject.CreatedBy.ToString()),
                  }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }

        public async Task<int> UpdateExpense(Expense ExpenseObject)
        {
            int result = 0;

            try
            {

                // Update selects the row with @rId and sends IsObsolete as a Bit from
                // bool.ToString(), which gives "True" or "False". UpdatedBy is sent as
                // @rUpdatedUserId.
                result = int.Parse(await clConnObj.ExecuteSQLScalarAsync(_UpdateExpense, CommandType.StoredProcedure, new SqlParameter[]
                  {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,ExpenseObject.Id.ToString()),
                        clConnObj.GetSqlParam("@rExpenseGroupId", SqlDbType.Int,ExpenseObject.ExpenseGroupId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,ExpenseObject.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,ExpenseObject.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rExpenseDate", SqlDbType.DateTime, Common.ConvertDateToString(ExpenseObject.ExpenseDate)),
                       clConnObj.GetSqlParam("@rAmount", SqlDbType.Decimal, ExpenseObject.Amount.ToString()),
                       clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, ExpenseObject.Remark),
                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ExpenseObject.IsObsolete.ToString()),
                       clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt,ExpenseObject.UpdatedBy.ToString())
                  }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Every filter value comes from the one Expense object: group, id, org, location, a
        /// FromDate to ToDate range and the remark.
        /// </summary>
        public async Task<List<Expense>> GetExpenseList(Expense ExpenseObject, bool IsWildCardSearch)
        {
            var resultList = new List<Expense>();

            try
            {

                // Rows are mapped straight to Expense. The procedure's result is turned into a
                // list before being returned.
                resultList = (await clConnObj.ExecuteSQLAsync<Expense>(_GetExpense, CommandType.StoredProcedure, new SqlParameter[]
                  {
                      clConnObj.GetSqlParam("@rExpenseGroupId", SqlDbType.Int,ExpenseObject.ExpenseGroupId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,ExpenseObject.Id.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,ExpenseObject.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExpenseObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Common.ConvertDateToString(ExpenseObject.ToDate)),
                       clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(ExpenseObject.FromDate)),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, ExpenseObject.Remark),
                  })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return resultList;
        }

        /// <summary>
        /// Removes an expense by id within one organisation through sCommon.pRecordRemove, with the
        /// table name fixed to sAccounting.tExpense. The reply is parsed with int.Parse and
        /// returned.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId, int id)
        {
            var result = 0;
            try
            {

                result = int.Parse(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new SqlParameter[] {
                         clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                         clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sAccounting.tExpense")
                     }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }
        #endregion
    }
}
