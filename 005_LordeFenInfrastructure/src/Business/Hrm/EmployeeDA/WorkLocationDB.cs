/*
 * Reads, inserts and updates work location master rows through three stored procedures. Each
 * method builds SqlParameters from its arguments, runs the procedure on a new clConn and converts
 * the outcome; exceptions are logged and swallowed, so the insert and update return 0 and the read
 * returns an empty list when anything fails.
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
    public class WorkLocationDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _GetEmployeeDesignationMasterData = "sHrm.pWorkLocationMasterGet";
        private const string _InsertEmployeeDesignationMasterData = "sHrm.pWorkLocationMasterAdd";
        private const string _UpdateEmployeeDesignationMasterData = "sHrm.pWorkLocationMasterModify";

        public WorkLocationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn per read; each parameter built below constructs its own.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

     

        /// <summary>
        /// Insert in WorkLocation Master
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="WorkLocation"></param>
        /// <returns></returns>
        public async Task<int> InsertEmployeeDesignationMaster(int orgId, WorkLocation WorkLocation)
        {
            // Stays 0 if the call throws, so a caller cannot tell a failure from a procedure that
            // returned 0.
            int ReturnValue = 0;
            try
            {
                // Code and Title are dereferenced with ToString, so a null Code or Title throws
                // before the procedure runs and the method returns 0.
                SqlParameter[] paraMeters = new SqlParameter[] {

                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, WorkLocation.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, WorkLocation.Title.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, WorkLocation.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, WorkLocation.CreatedUserId.ToString()),

                };

                // The scalar comes back as text and goes through Convert.ToInt32: a null string
                // becomes 0, while non-numeric text throws FormatException, which the catch logs
                // and turns into 0.
                string ScalarValue = await clConnObj.ExecuteSQLScalarAsync(_InsertEmployeeDesignationMasterData, CommandType.StoredProcedure, paraMeters);
                ReturnValue = Convert.ToInt32(ScalarValue);
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Update in WorkLocation Master
        /// </summary>
        /// <param name="WorkLocation"></param>
        /// <returns></returns>
        public async Task<int> UpdateEmployeeDesignationMaster(WorkLocation WorkLocation)
        {
            int ReturnValue = 0;
            try
            {
                // Same fields as the insert except that @rId identifies the row, @rUpdatedUserId
                // replaces the creator, and no organisation id is sent.
                SqlParameter[] paraMeters = new SqlParameter[] {

                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, WorkLocation.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, WorkLocation.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, WorkLocation.Title.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, WorkLocation.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, WorkLocation.UpdatedUserId.ToString()),

                };

                string ScalarValue = await clConnObj.ExecuteSQLScalarAsync(_UpdateEmployeeDesignationMasterData, CommandType.StoredProcedure, paraMeters);
                ReturnValue = Convert.ToInt32(ScalarValue);
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return ReturnValue;
        }
        /// <summary>
        /// Filters by organisation, id, code and title; Code and Title go through as given, without
        /// ToString, so a null value does not throw here as it does in the insert.
        /// </summary>
        public async Task<List<WorkLocation>> GetWorkLocationMasterDetails(int orgId, int WorkLocationId, string Code,string Title)
        {
            // Initialised to an empty list so a failed query still returns a non-null, empty
            // result.
            List<WorkLocation> WorkLocationList = new List<WorkLocation>();
            try
            {
                SqlParameter[] paraMeters = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, WorkLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                     clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title)
                };

                WorkLocationList = (await clConnObj.ExecuteSQLAsync<WorkLocation>(_GetEmployeeDesignationMasterData, CommandType.StoredProcedure, paraMeters)).ToList();
                
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }
            return WorkLocationList;

        }

    }
}
