/*
 * Creates, lists, updates and removes company rows through stored procedures, sending each field
 * as text with an explicit SQL type. A company row carries a group id and an e-mail field besides
 * code and title, and both go to insert and update. Write methods read back one scalar and convert
 * it to an int. Reads map rows straight into CompanyMaster objects. Any exception is logged with
 * Serilog and swallowed, so 0 or an empty list is returned instead of an error reaching the
 * caller.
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
    public class CompanyMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CompanyMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A fresh clConn comes from the stored options on each access, so no connection object
        /// outlives a single call.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }

        const string _GetEmployeeDesignationMasterData = "sHrm.pCompanyMasterGet";
        const string _InsertEmployeeDesignationMasterData = "sHrm.pCompanyMasterAdd";
        const string _UpdateEmployeeDesignationMasterData = "sHrm.pCompanyMasterModify";

        /// <summary>
        /// The scalar string is turned into the result by Convert.ToInt32: null gives 0, digits
        /// give their value, anything else throws and is caught, leaving 0. Callers therefore
        /// cannot separate a zero reply from a failed insert.
        /// </summary>
        public async Task<int> InsertCompanyMaster(int orgId, CompanyMaster CompanyMaster)
        {
            int ReturnValue = 0;
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_InsertEmployeeDesignationMasterData, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CompanyMaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CompanyMaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.NVarChar, CompanyMaster.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CompanyMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CompanyMaster.CreatedUserId.ToString()),
                     clConnObj.GetSqlParam("@rEmailids", SqlDbType.NVarChar, CompanyMaster.Emailids.ToString())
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
        /// Identifies the row by Id and records UpdatedUserId instead of an org id and creator.
        /// Otherwise the parameters and result handling match InsertCompanyMaster.
        /// </summary>
        public async Task<int> UpdateCompanyMaster(CompanyMaster CompanyMaster)
        {
            int ReturnValue = 0;
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_UpdateEmployeeDesignationMasterData, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, CompanyMaster.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CompanyMaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CompanyMaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.NVarChar, CompanyMaster.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CompanyMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, CompanyMaster.UpdatedUserId.ToString()),
                     clConnObj.GetSqlParam("@rEmailids", SqlDbType.NVarChar, CompanyMaster.Emailids.ToString())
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
        /// Filters are forwarded unchanged for Code and Title and as text for the numeric ids. Rows
        /// are materialised with ToList. On any exception the list allocated first is returned
        /// empty.
        /// </summary>
        public async Task<List<CompanyMaster>> GetCompanyMasterMasterDetails(int orgId, int CompanyMasterId, string Code, string Title, int CompanyGroupId)
        {
            List<CompanyMaster> CompanyMasterList = new List<CompanyMaster>();
            try
            {
                CompanyMasterList = (await clConnObj.ExecuteSQLAsync<CompanyMaster>(_GetEmployeeDesignationMasterData, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, CompanyMasterId.ToString()),
                     clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                      clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.NVarChar, CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title)
                       )).ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return CompanyMasterList;
        }

        public async Task<int> DeleteCompanyMaster(int CompanyMasterId)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, CompanyMasterId.ToString()),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sHrm.tEmployeeCompanyMaster")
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
