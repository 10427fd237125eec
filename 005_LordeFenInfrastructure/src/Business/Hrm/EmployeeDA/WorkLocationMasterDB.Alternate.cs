/*
 * Adds, searches and modifies employee location master rows through sCommon procedures. It deletes
 * a row through a generic record-removal procedure that takes the table name. Each method creates
 * a new clConn from the stored connection options, converts every argument to a string for
 * GetSqlParam, and logs and then swallows any exception. Write and delete methods return the
 * scalar converted to int, or 0 on failure. The search returns null on failure, so callers must
 * check for null as well as for an empty list.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class WorkLocationMasterDB
    {
        #region Member Variables

        private const string _InsertEmployeeLocationMaster = "sCommon.pEmployeeLocationMasterAdd";
        private const string _GetEmployeeLocationMaster = "sCommon.pEmployeeLocationMasterGet";
        private const string _UpdateEmployeeLocationMaster = "sCommon.pEmployeeLocationMasterModify";

        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion Member Variables

        #region Constructors
        public WorkLocationMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion
        /// <summary>
        /// Each read returns a new clConn; nothing is shared between calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// StateId is sent along with code and title. The add procedure's scalar is returned as the
        /// location id, or 0 when the call throws, which includes a null Code or Title making
        /// ToString fail.
        /// </summary>
        public async Task<int> InsertWorkLocationMaster(int orgId, EmployeeLocationMaster employeeLocationMasterData)
        {
            int locationId = 0;
            try
            {
                var ReturnCode = await clConnObj.ExecuteSQLScalarAsync
                (
                     _InsertEmployeeLocationMaster,
                     CommandType.StoredProcedure,
                     new SqlParameter[] {
                                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId.ToString()),
                                        clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,employeeLocationMasterData.Code.ToString()),
                                        clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,employeeLocationMasterData.Title.ToString()),
                                        clConnObj.GetSqlParam("@rStateId",SqlDbType.Int,employeeLocationMasterData.StateId.ToString()),
                                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,employeeLocationMasterData.IsObsolete.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,employeeLocationMasterData.CreatedUserId.ToString()) }
                );
                locationId = Convert.ToInt32(ReturnCode);
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return locationId;
        }
        /// <summary>
        /// IsWildCardSearch is sent as a bit, using the string form of the bool ("True" or
        /// "False"); code and title are passed unchanged.
        /// </summary>
        public async Task<List<EmployeeLocationMaster>> GetWorkLocationMaster(int orgId, string code, string title, bool IsWildCardSearch)
        {
            // Starts as null, so a failed query returns null instead of an empty list, unlike
            // WorkLocationDB.GetWorkLocationMasterDetails.
            List<EmployeeLocationMaster> EmployeeLocationList = null;
            try
            {
                EmployeeLocationList = (await clConnObj.ExecuteSQLAsync<EmployeeLocationMaster>
                (
                    _GetEmployeeLocationMaster,
                    CommandType.StoredProcedure,
                    new SqlParameter[]{
                                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId.ToString()),
                                        clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,code),
                                        clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,title),
                                        clConnObj.GetSqlParam("@rIsWildCardSearch",SqlDbType.Bit,IsWildCardSearch.ToString())}
                )).ToList<EmployeeLocationMaster>();
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return EmployeeLocationList;
        }
        /// <summary>
        /// The row is identified by Id and UpdatedUserId is recorded; no organisation is sent. The
        /// result is the procedure's scalar as an int, or 0 on failure.
        /// </summary>
        public async Task<int> UpdateWorkLocationMaster(EmployeeLocationMaster employeeLocationMasterData)
        {
            int StatusCode = 0;
            try
            {
                var ReturnCode = await clConnObj.ExecuteSQLScalarAsync
                (
                    _UpdateEmployeeLocationMaster,
                    CommandType.StoredProcedure,
                    new SqlParameter[] {
                                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,employeeLocationMasterData.Id.ToString()),
                                        clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,employeeLocationMasterData.Code.ToString()),
                                        clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,employeeLocationMasterData.Title.ToString()),
                                        clConnObj.GetSqlParam("@rStateId",SqlDbType.Int,employeeLocationMasterData.StateId.ToString()),
                                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,employeeLocationMasterData.IsObsolete.ToString()),
                                        clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt,employeeLocationMasterData.UpdatedUserId.ToString()) }
                );
                StatusCode = Convert.ToInt32(ReturnCode);
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return StatusCode;
        }
        public async Task<int> DeleteEmployeeLocationMaster(int Locationid)
        {
            int ReturnCode = 0;
            try
            {
                // Removal goes through the shared sCommon.pRecordRemove procedure with the target
                // table named as a string, so the id must belong to sHrm.tEmployeeLocationMaster.
                // For example, Locationid 15 sends "15" along with that table name, and the scalar
                // result is returned as an int.
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync
                    (
                         "sCommon.pRecordRemove",
                         CommandType.StoredProcedure,
                         new SqlParameter[] { clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, Locationid.ToString()),
                             clConnObj.GetSqlParam("@rTableName", System.Data.SqlDbType.NVarChar, "sHrm.tEmployeeLocationMaster") }));
            }
            catch (Exception dt)
            {
                // Errors are logged and the method returns 0.
                Log.Error(dt, dt.Message);
            }
            return ReturnCode;
        }
    }
}
