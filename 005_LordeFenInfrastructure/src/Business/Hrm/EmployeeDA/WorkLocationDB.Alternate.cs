/*
 * Reads, adds and modifies work location master rows through three stored procedures in the sHrm
 * schema. Each method builds a new clConn from the injected connection options and passes every
 * value as a string through GetSqlParam. It then either reads a scalar result code or maps the
 * result rows into WorkLocation objects. Failures are logged and swallowed: the write methods
 * return 0 and the read returns an empty list, so callers cannot tell an error apart from a zero
 * result or from no rows.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.DataAccess;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class WorkLocationDB
    {
        private const string _GetEmployeeDesignationMasterData = "sHrm.pWorkLocationMasterGet";
        private const string _InsertEmployeeDesignationMasterData = "sHrm.pWorkLocationMasterAdd";
        private const string _UpdateEmployeeDesignationMasterData = "sHrm.pWorkLocationMasterModify";
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public WorkLocationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read builds a fresh clConn, so a single method call may create several.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Returns the add procedure's scalar converted to int, or 0 if anything throws. Calling
        /// ToString on Code or Title throws when either is null, which is caught and also yields 0.
        /// </summary>
        public async Task<int> InsertEmployeeDesignationMaster(int orgId, WorkLocation WorkLocation)
        {
            int ReturnValue = 0;
            try
            {
                var ReturnCode = await clConnObj.ExecuteSQLScalarAsync
                (
                     _InsertEmployeeDesignationMasterData,
                     CommandType.StoredProcedure,
                     new SqlParameter[] {
                                                     clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId.ToString()),
                                                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, WorkLocation.Code.ToString()),
                                                    clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, WorkLocation.Title.ToString()),
                                                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, WorkLocation.IsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, WorkLocation.CreatedUserId.ToString()) }
                );
                // Convert.ToInt32 turns a null scalar into 0 and a numeric value such as 7 into 7;
                // a value it cannot convert throws and is logged.
                ReturnValue = Convert.ToInt32(ReturnCode);
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ReturnValue;
        }

        /// <summary>
        /// No organisation id is sent: the row is identified by WorkLocation.Id, and UpdatedUserId
        /// is recorded instead of CreatedUserId. The scalar comes back as the status, or 0 on
        /// failure.
        /// </summary>
        public async Task<int> UpdateEmployeeDesignationMaster(WorkLocation WorkLocation)
        {
            int ReturnValue = 0;
            try
            {
                var ReturnCode = await clConnObj.ExecuteSQLScalarAsync
                (
                     _UpdateEmployeeDesignationMasterData,
                     CommandType.StoredProcedure,
                     new SqlParameter[] {
                                                       clConnObj.GetSqlParam("@rId",SqlDbType.Int,WorkLocation.Id.ToString()),
                                                       clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, WorkLocation.Code.ToString()),
                                                       clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, WorkLocation.Title.ToString()),
                                                       clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, WorkLocation.IsObsolete.ToString()),
                                                        clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt ,WorkLocation.UpdatedUserId.ToString()) }
                );
                ReturnValue = Convert.ToInt32(ReturnCode);
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Code and Title are passed without ToString, so null values reach GetSqlParam unchanged;
        /// together with orgId and WorkLocationId they are the procedure's search inputs.
        /// </summary>
        public async Task<List<WorkLocation>> GetWorkLocationMasterDetails(int orgId, int WorkLocationId, string Code, string Title)
        {
            List<WorkLocation> WorkLocationList = new List<WorkLocation>();
            try
            {
                WorkLocationList = (await clConnObj.ExecuteSQLAsync<WorkLocation>
                (
                        _GetEmployeeDesignationMasterData,
                        CommandType.StoredProcedure,
                        new SqlParameter[]{
                                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId.ToString()),
                                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,WorkLocationId.ToString()),
                                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,Code),
                                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,Title) }

                )).ToList<WorkLocation>();
            }
            catch (Exception dt)
            {
                // On failure, the empty list created above is returned, not null.
                Log.Error(dt, dt.Message);
            }
            return WorkLocationList;
        }
    }
}
