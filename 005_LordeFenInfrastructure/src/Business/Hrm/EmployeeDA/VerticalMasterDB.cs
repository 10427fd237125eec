/*
 * Inserts, updates, lists and deletes vertical master records through stored procedures, building
 * a new clConn helper on each use. Insert, update and delete return the procedure's scalar
 * converted to an int. Every method logs exceptions and falls back to 0 or an empty list instead
 * of throwing. Deletion goes through a shared record-removal procedure that takes the table name.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Serilog;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class VerticalMasterDB
    {
        /// <summary>
        /// Procedure names used by the read, insert and update methods below.
        /// </summary>
        private const string _GetEmployeeDesignationMasterData = "sHrm.pVerticalMasterGet";
        private const string _InsertEmployeeDesignationMasterData = "sHrm.pVerticalMasterAdd";
        private const string _UpdateEmployeeDesignationMasterData = "sHrm.pVerticalMasterModify";


        private readonly IOptions<ConnectionStrings> strConnectionString;

        public VerticalMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        private clConn clConnObj => new clConn(strConnectionString);

        public async Task<int> InsertVerticalMaster(int orgId, VerticalMaster VerticalMaster)
        {
            int ReturnValue = 0;
            try
            {
                // The organisation comes from the orgId argument rather than the object, and
                // SectorId is sent as NVarChar text. Calling ToString on a null Code or Title
                // throws, and the catch turns that into a 0 result.
                var returnvalue = await clConnObj.ExecuteSQLScalarAsync(_InsertEmployeeDesignationMasterData, CommandType.StoredProcedure, new SqlParameter[]
                {

                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, VerticalMaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, VerticalMaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, VerticalMaster.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, VerticalMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, VerticalMaster.CreatedUserId.ToString())

                });
                // A null scalar also converts to 0, the same value a caught exception leaves, so 0
                // alone does not tell the caller which happened.
                ReturnValue = System.Convert.ToInt32(returnvalue);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }

        public async Task<int> UpdateVerticalMaster(VerticalMaster VerticalMaster)
        {
            int ReturnValue = 0;
            try
            {
                // Identifies the row by Id and records UpdatedUserId; no organisation is sent.
                var returnvalue = await clConnObj.ExecuteSQLScalarAsync(_UpdateEmployeeDesignationMasterData, CommandType.StoredProcedure, new SqlParameter[]
                  {
                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, VerticalMaster.Id.ToString()),
                     clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, VerticalMaster.Code.ToString()),
                     clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, VerticalMaster.Title.ToString()),
                     clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, VerticalMaster.SectorId.ToString()),
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, VerticalMaster.IsObsolete.ToString()),
                     clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, VerticalMaster.UpdatedUserId.ToString())
                });
                ReturnValue = System.Convert.ToInt32(returnvalue);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        /// <summary>
        /// All five filters are sent every time: the id and SectorId as text, Code and Title as
        /// given. On an exception the empty list created first is returned.
        /// </summary>
        public async Task<List<VerticalMaster>> GetVerticalMasterMasterDetails(int orgId, int VerticalMasterId, string Code, string Title ,int SectorId)
        {

            List<VerticalMaster> VerticalMasterList = new List<VerticalMaster>();
            try
            {
                VerticalMasterList = (await clConnObj.ExecuteSQLAsync<VerticalMaster>(_GetEmployeeDesignationMasterData,
                    CommandType.StoredProcedure, new SqlParameter[]
            {
                                
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, VerticalMasterId.ToString()),
                                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                                clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, SectorId.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title)
            })).ToList();
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return VerticalMasterList;
        }

        public async Task<int> DeleteVerticalMaster(int VerticalMasterId)
        {
            int ReturnCode = 0;
            try
            {
                // The shared procedure receives only the id and a fixed table name; no
                // organisation or user is passed.
                var returnvalue = await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, VerticalMasterId.ToString()),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sHrm.tVerticalMaster")
                });
                // The scalar becomes the return code; 0 covers both a zero result and a caught
                // exception.
                ReturnCode = System.Convert.ToInt32(returnvalue);
            }

            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

    }
}
