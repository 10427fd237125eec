/*
 * Creates, reads, updates and removes company-group rows through stored procedures, using the
 * connection-string options injected at construction. Insert and update send the entity's fields
 * as text parameters and turn the procedure's scalar reply into an int. The list query maps result
 * rows straight into CompanyGroupMaster objects. Removal uses a shared remover procedure that is
 * told the target table by name. Each method catches any exception, logs it with Serilog and
 * returns its starting value, so callers see 0 or an empty list on failure.
 */
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;

using System.Linq;

using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class CompanyGroupMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CompanyGroupMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is built on every access, so each GetSqlParam call and the execute call in
        /// one statement get separate instances; only the options object is shared.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }

        const string _GetEmployeeDesignationMasterData = "sHrm.pCompanyGroupMasterGet";
        const string _InsertEmployeeDesignationMasterData = "sHrm.pCompanyGroupMasterAdd";
        const string _UpdateEmployeeDesignationMasterData = "sHrm.pCompanyGroupMasterModify";

        /// <summary>
        /// The procedure's scalar comes back as a string and goes through Convert.ToInt32. A null
        /// string yields 0, and non-numeric text throws and is caught, so a 0 result cannot tell an
        /// empty reply from a failure. A null Code or Title throws on ToString before the procedure
        /// runs, which also ends as 0.
        /// </summary>
        public async Task<int> InsertCompanyGroupMaster(int orgId, CompanyGroupMaster CompanyGroupMaster)
        {
            int ReturnValue = 0;
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_InsertEmployeeDesignationMasterData, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CompanyGroupMaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CompanyGroupMaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, CompanyGroupMaster.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CompanyGroupMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CompanyGroupMaster.CreatedUserId.ToString())
                );
                ReturnValue = Convert.ToInt32(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        /// <summary>
        /// Follows the same flow as InsertCompanyGroupMaster, but the row is picked by Id and no
        /// org id is sent.
        /// </summary>
        public async Task<int> UpdateCompanyGroupMaster(CompanyGroupMaster CompanyGroupMaster)
        {
            int ReturnValue = 0;
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_UpdateEmployeeDesignationMasterData, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, CompanyGroupMaster.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CompanyGroupMaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CompanyGroupMaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, CompanyGroupMaster.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CompanyGroupMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, CompanyGroupMaster.UpdatedUserId.ToString())
                );
                ReturnValue = Convert.ToInt32(returnValue);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ReturnValue;
        }
        /// <summary>
        /// Code and Title are passed as given, without ToString, so null filters reach GetSqlParam
        /// unchanged. Any failure leaves the empty list created up front.
        /// </summary>
        public async Task<List<CompanyGroupMaster>> GetCompanyGroupMasterMasterDetails(int orgId, int CompanyGroupMasterId, string Code, string Title, int VerticalId)
        {
            List<CompanyGroupMaster> CompanyGroupMasterList = new List<CompanyGroupMaster>();
            try
            {
                CompanyGroupMasterList = (await clConnObj.ExecuteSQLAsync<CompanyGroupMaster>(_GetEmployeeDesignationMasterData, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, CompanyGroupMasterId.ToString()),
                     clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                      clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title)
                       )).ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return CompanyGroupMasterList;
        }

        public async Task<int> DeleteCompanyGroupMaster(int CompanyGroupMasterId)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, CompanyGroupMasterId.ToString()),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sHrm.tCompanyGroupMaster")
                ));

            }

            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ReturnCode;
        }


    }
}
