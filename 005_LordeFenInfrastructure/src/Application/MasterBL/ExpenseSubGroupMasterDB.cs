/*
 * Reads, inserts and updates expense sub groups through sAccounting procedures. The query turns a
 * partly filled ExpenseSubGroupMaster into filter parameters and returns the matching rows. Insert
 * and update send the full record and return the procedure's scalar as a long. A write that throws
 * returns -1 after logging, so a caller can tell a failure apart from a scalar of 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Application.MasterBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class ExpenseSubGroupMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Every read constructs a new clConn; no connection helper is shared between calls.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public ExpenseSubGroupMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        const string _ExpenseSubGroupMasterAdd = "sAccounting.pExpenseSubGroupMasterAdd";
        const string _ExpenseSubGroupMasterGet = "sAccounting.pExpenseSubGroupMasterGet";
        const string _ExpenseSubGroupMasterModify = "sAccounting.pExpenseSubGroupMasterModify";
        #endregion

        /// <summary>
        /// Null Code and Title are replaced with empty strings before being sent; insert and update
        /// make no such substitution. The list is null when the call throws.
        /// </summary>
        public async Task<List<ExpenseSubGroupMaster>> GetExpenseSubGroupInfo(ExpenseSubGroupMaster expenseSubGroup)
        {
            List<ExpenseSubGroupMaster> ExpenseSubGroupList = null;
            try
            {
                ExpenseSubGroupList = (await clConnObj.ExecuteSQLAsync<ExpenseSubGroupMaster>
                            (_ExpenseSubGroupMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, expenseSubGroup.Code ?? ""),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, expenseSubGroup.Title ?? ""),
                            clConnObj.GetSqlParam("@rExpenseGroupId", SqlDbType.BigInt, expenseSubGroup.ExpenseGroupId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, expenseSubGroup.OrgId.ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return ExpenseSubGroupList;
        }

        /// <summary>
        /// Returns the converted scalar straight from inside the try, with no default variable in
        /// between. Convert.ToInt64 turns a null scalar into 0, while a thrown exception reaches
        /// the catch and yields -1.
        /// </summary>
        public async Task<long> InsertExpenseSubGroupInfo(ExpenseSubGroupMaster expenseSubGroup)
        {
            try
            {
                return Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(
                            _ExpenseSubGroupMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, expenseSubGroup.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rExpenseGroupId", SqlDbType.BigInt, expenseSubGroup.ExpenseGroupId.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, expenseSubGroup.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, expenseSubGroup.Title),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, expenseSubGroup.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, expenseSubGroup.CreatedUserId.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
                // This -1 is the only failure signal the method gives; any other value is the
                // procedure's own scalar.
                return -1;
            }
        }

        public async Task<long> UpdateExpenseSubGroupInfo(ExpenseSubGroupMaster expenseSubGroup)
        {
            try
            {
                return Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(
                            _ExpenseSubGroupMasterModify,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, expenseSubGroup.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, expenseSubGroup.Id.ToString()),
                            clConnObj.GetSqlParam("@rExpenseGroupId", SqlDbType.BigInt, expenseSubGroup.ExpenseGroupId.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, expenseSubGroup.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, expenseSubGroup.Title),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, expenseSubGroup.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, expenseSubGroup.UpdateduserId.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
                // Same failure value as the insert, so callers can handle both writes alike.
                return -1;
            }
        }
    }
}
