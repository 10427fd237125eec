/*
 * Saves and looks up insurance policy records through the sSupport.pPolicyAdd and
 * sSupport.pPolicyGet stored procedures. Each method turns a PolicyMaster into SqlParameters with
 * string values and runs them on a clConn built from the injected connection strings. Each method
 * logs and then rethrows any exception. Unlike the claim code, the creating and updating user ids
 * and the organisation come from the PolicyMaster passed in rather than from the session.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.ClaimDA
{
    public class PolicyMasterDB
    {
        /// <summary>
        /// Connection strings held for building clConn instances on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
             public PolicyMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Constructs a new clConn on each read.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Runs sSupport.pPolicyAdd as a scalar query and returns the single value it produces as a
        /// long, stored in PId.
        /// </summary>
        public async Task<long>CreatePolicy(PolicyMaster PolicyData)
        {
            long PId=0;
            string procedureName = "sSupport.pPolicyAdd";
            try
            {
                // Convert.ToInt64 turns the scalar into a long: an int 57 becomes 57L, a null
                // reference becomes 0, and DBNull throws, which the catch logs and rethrows. The
                // from and to dates are sent as yyyy-MM-dd strings, so any time of day is dropped.
                PId = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(procedureName,
                        CommandType.StoredProcedure,
                        new SqlParameter[] {
                            clConnObj.GetSqlParam("@rId",SqlDbType.Int,PolicyData.Id.ToString()),
                            clConnObj.GetSqlParam("@rPolicyNumber",SqlDbType.VarChar,PolicyData.PolicyNumber),
                            clConnObj.GetSqlParam("@rFromDate",SqlDbType.DateTime,PolicyData.FromDate.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rCompanyName",SqlDbType.VarChar,PolicyData.CompanyName),
                            clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime,PolicyData.ToDate.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rInsuranceCompanyName",SqlDbType.VarChar,PolicyData.InsuranceCompanyName),
                            clConnObj.GetSqlParam("@rPolicyTypeId",SqlDbType.Int,PolicyData.PolicyTypeId.ToString()),
                            clConnObj.GetSqlParam("@rNoOfLifeCovered",SqlDbType.Int,PolicyData.NoOfLifeCovered.ToString()),
                            clConnObj.GetSqlParam("@rOriginalPremium",SqlDbType.Int,PolicyData.OriginalPremium.ToString()),
                            clConnObj.GetSqlParam("@rAdditionPremium",SqlDbType.Int,PolicyData.AdditionPremium.ToString()),
                            clConnObj.GetSqlParam("@rDeletionPremium",SqlDbType.Int,PolicyData.DeletionPremium.ToString()),
                            clConnObj.GetSqlParam("@rRemark",SqlDbType.VarChar,PolicyData.Remark),
                            clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,PolicyData.CreatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedUserID",SqlDbType.BigInt,PolicyData.UpdatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,PolicyData.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rInActive",SqlDbType.Bit,PolicyData.InActive.ToString()),
                        }));
        }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            // Still 0 here only when the scalar itself was a null reference.
            return PId;
        }
        /// <summary>
        /// Reads policies from sSupport.pPolicyGet by Id, policy number and OrgId. IsWildCardSearch
        /// is forwarded as an Int parameter, and how it affects matching is decided inside the
        /// procedure.
        /// </summary>
        public async Task<List<PolicyMaster>> GetPolicyList(PolicyMaster PolicyData)
        {
            List<PolicyMaster> PolicyInfo = new List<PolicyMaster>();
            string procedureName = "sSupport.pPolicyGet";
            try
            {
                PolicyInfo = (await clConnObj.ExecuteSQLAsync<PolicyMaster>(procedureName,
                        CommandType.StoredProcedure,
                        new SqlParameter[] { 
                            clConnObj.GetSqlParam("@rId",SqlDbType.Int, PolicyData.Id.ToString()),
                            clConnObj.GetSqlParam("@rPolicyNumber", SqlDbType.VarChar, PolicyData.PolicyNumber),
                            clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Int,PolicyData.IsWildCardSearch.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PolicyData.OrgId.ToString()),
                        }
                )).ToList();
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so callers receive the exception rather than an empty list.
                Log.Error(ex, ex.Message);
                throw;
            }
            return PolicyInfo;
        }
    }
}
