/*
 * Saves, lists and deletes reason records for an organisation through stored procedures. Create
 * and update both go through SaveReason and differ only in the procedure name and which user id,
 * creator or updater, is sent as @rUserId. Exceptions are logged and swallowed, giving 0 for
 * writes and an empty list for searches.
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
    public class ReasonMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public ReasonMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        const string _ReasonMasterAdd = "sCommon.pReasonMasterAdd";
        const string _ReasonMasterModify = "sCommon.pReasonMasterModify";
        const string _ReasonMasterGet = "sCommon.pReasonMasterGet";
        const string _ReasonMasterDelete = "sCommon.pReasonMasterDelete";
        #endregion

        public async Task<int> CreateReason(Reason reason)
        {
            // On add, the creating user becomes @rUserId.
            return await SaveReason(_ReasonMasterAdd, reason, reason.CreatedBy);
        }

        public async Task<int> UpdateReason(Reason reason)
        {
            // On modify, the updating user becomes @rUserId.
            return await SaveReason(_ReasonMasterModify, reason, reason.UpdatedBy);
        }

        /// <summary>
        /// Both procedures get the same seven parameters, including Id and IsObsolete, so each must
        /// accept them even if it does not use them.
        /// </summary>
        private async Task<int> SaveReason(string procedure, Reason reason, long userId)
        {
            int Result = 0;
            try
            {
                // The scalar becomes the return value; a null scalar, or an exception caught
                // below, leaves 0.
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            procedure,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, reason.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, reason.Id.ToString()),
                            clConnObj.GetSqlParam("@rCategoryId", SqlDbType.Int, reason.CategoryId.ToString()),
                            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, reason.Name),
                            clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, reason.Remark),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, reason.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        public async Task<List<Reason>> GetReasonList(Reason reason, bool IsWildCardSearch)
        {
            // Pre-built empty list, so a failed query returns an empty list rather than null.
            List<Reason> ReasonList = new List<Reason>();
            try
            {
                ReasonList = (await clConnObj.ExecuteSQLAsync<Reason>
                            (_ReasonMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, reason.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, reason.Id.ToString()),
                            clConnObj.GetSqlParam("@rCategoryId", SqlDbType.Int, reason.CategoryId.ToString()),
                            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, reason.Name),
                            clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return ReasonList;
        }

        /// <summary>
        /// The organisation id goes with the record id, so the procedure finds the row only within
        /// that organisation; the result is 0 when the call throws.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId, int id)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _ReasonMasterDelete,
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
