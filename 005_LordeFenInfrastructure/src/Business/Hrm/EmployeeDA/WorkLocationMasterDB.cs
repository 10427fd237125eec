/*
 * Maintains employee location master rows: insert, search and update run dedicated stored
 * procedures, while delete goes through a generic record-removal procedure that is told which
 * table to act on. Every method logs and swallows exceptions; the int-returning methods then yield
 * 0 and the search yields null. The int results come from ExecuteSQLScalarAsync text converted
 * with Convert.ToInt32, so their meaning is whatever value the procedure selects.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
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
    public class WorkLocationMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _InsertEmployeeLocationMaster = "sCommon.pEmployeeLocationMasterAdd";
        private const string _GetEmployeeLocationMaster = "sCommon.pEmployeeLocationMasterGet";
        private const string _UpdateEmployeeLocationMaster = "sCommon.pEmployeeLocationMasterModify";

        public WorkLocationMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn on every read; nothing is shared between calls.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Insert into Employee Location
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="employeeLocationMasterData"></param>
        /// <returns></returns>
        public async Task<int> InsertWorkLocationMaster(int orgId, EmployeeLocationMaster employeeLocationMasterData)
        {
            // Stays 0 when the procedure call or conversion throws, so 0 covers both a failure and
            // a zero scalar.
            int locationId = 0;
            try
            {
                // Besides code, title and obsolete flag, each location carries a StateId; Code and
                // Title are dereferenced with ToString, so null values throw and end in a return
                // of 0.
                SqlParameter[] paraMeters = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, employeeLocationMasterData.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, employeeLocationMasterData.Title.ToString()),
                    clConnObj.GetSqlParam("@rStateId", SqlDbType.Int, employeeLocationMasterData.StateId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, employeeLocationMasterData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, employeeLocationMasterData.CreatedUserId.ToString()),

                };

                string ScalarValue = await clConnObj.ExecuteSQLScalarAsync(_InsertEmployeeLocationMaster, CommandType.StoredProcedure, paraMeters);
                // Convert.ToInt32 turns a null scalar into 0 and throws FormatException for
                // non-numeric text, which the catch logs.
                locationId = Convert.ToInt32(ScalarValue);
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return locationId;
        }


        /// <summary>
        /// fetch data from employee location
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="code"></param>
        /// <param name="title"></param>
        /// <param name="IsWildCardSearch"></param>
        /// <returns></returns>
        public async Task<List<EmployeeLocationMaster>> GetWorkLocationMaster(int orgId, string code, string title,bool IsWildCardSearch)
        {
            // Starts as null and is only replaced on success, so unlike WorkLocationDB's read this
            // search returns null, not an empty list, when it fails.
            List<EmployeeLocationMaster> EmployeeLocationList = null;
            try
            {
                // code and title are passed as given, null included; IsWildCardSearch is sent via
                // bool.ToString, giving "True" or "False" for the Bit parameter.
                SqlParameter[] paraMeters = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, title),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()),
                };

                EmployeeLocationList = (await clConnObj.ExecuteSQLAsync<EmployeeLocationMaster>(_GetEmployeeLocationMaster, CommandType.StoredProcedure, paraMeters)).ToList();
                
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return EmployeeLocationList;

        }



        /// <summary>
        /// Update Employee Location
        /// </summary>
        /// <param name="employeeLocationMasterData"></param>
        /// <returns></returns>
        public async Task<int> UpdateWorkLocationMaster(EmployeeLocationMaster employeeLocationMasterData)
        {
            int StatusCode = 0;
            try
            {

                // Identifies the row by @rId and records @rUpdatedUserId; no organisation id is
                // sent, and a null Code or Title throws before the call and yields 0.
                SqlParameter[] paraMeters = new SqlParameter[] {
                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, employeeLocationMasterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, employeeLocationMasterData.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, employeeLocationMasterData.Title.ToString()),
                    clConnObj.GetSqlParam("@rStateId", SqlDbType.Int, employeeLocationMasterData.StateId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, employeeLocationMasterData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, employeeLocationMasterData.UpdatedUserId.ToString()),

                };
                // The returned text becomes the status code via Convert.ToInt32; this method
                // passes it through without interpreting it.
                string ScalarValue = await clConnObj.ExecuteSQLScalarAsync(_UpdateEmployeeLocationMaster, CommandType.StoredProcedure, paraMeters);

                StatusCode = Convert.ToInt32(ScalarValue);
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Deletes one location by id; no organisation id is sent.
        /// </summary>
        public async Task<int> DeleteEmployeeLocationMaster(int Locationid)
        {
            int ReturnCode = 0;
            try
            {

                // The generic removal procedure receives the target table name as an NVarChar
                // parameter value, here sHrm.tEmployeeLocationMaster, while the other methods call
                // sCommon location procedures.
                SqlParameter[] paraMeters = new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int, Locationid.ToString()),
                        clConnObj.GetSqlParam("@rTableName",SqlDbType.NVarChar, "sHrm.tEmployeeLocationMaster"),
                 };
                string ScalarValue = await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, paraMeters);
                ReturnCode = Convert.ToInt32(ScalarValue);
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }

            // 0 when the call throws; otherwise whatever code pRecordRemove selected, converted to
            // int.
            return ReturnCode;


        }
    }
}
