/*
 * Inserts, modifies, reads and deletes sector master records through SQL Server stored procedures.
 * Add, modify and the filtered get each call the sector procedure named in a constant, while
 * delete passes the sector table name to the shared sCommon.pRecordRemove procedure. Every method
 * creates its clConn from the injected connection-string options and sends values as typed
 * SqlParameters. Each method logs any exception with Serilog instead of rethrowing it. Write
 * methods return the procedure's scalar converted to int, where 0 covers both a zero result and a
 * caught failure; the read returns an empty list on failure.
 */
namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.Data.SqlClient;
    using Microsoft.Extensions.Options;
    using LordeFen.Core;
    using LordeFen.Core.Business.Hrm.EmployeeBE;
    using LordeFen.Core.Common;

    using Serilog;



    /// <summary>
    /// Sector master class
    /// </summary>
    public class SectorMasterDB
    {
        /// <summary>
        /// Connection-string options used for each clConn the class constructs.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Sector procedure called by GetSectorMasterMasterDetails.
        /// </summary>
        private const string _GetEmployeeDesignationMasterData = "sHrm.pSectorMasterGet";
        /// <summary>
        /// Sector procedure called by InsertSectorMaster; its scalar result becomes that method's
        /// return value.
        /// </summary>
        private const string _InsertEmployeeDesignationMasterData = "sHrm.pSectorMasterAdd";
        /// <summary>
        /// Sector procedure called by UpdateSectorMaster with the row id and the new values.
        /// </summary>
        private const string _UpdateEmployeeDesignationMasterData = "sHrm.pSectorMasterModify";

        /// <summary>Initializes a new instance of the <see cref="SectorMasterDB"/> class.</summary>
        /// <param name="_strConnectionString">The string connection string.</param>
        public SectorMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Clcons the object.
        /// </summary>
        /// <value>
        /// The cl connection object.
        /// </value>
        private clConn clConnObj => new clConn(strConnectionString);

        // Inserts

        /// <summary>
        /// Inserts the sector master.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="SectorMaster">The sector master.</param>
        /// <returns>
        /// Return 1 if inserted succussfully
        /// </returns>
        public async Task<int> InsertSectorMaster(int orgId, SectorMaster SectorMaster)
        {
            // Remains 0 when the call or the conversion fails, which callers must read as failure.
            int ReturnValue = 0;
            try
            {
                // Code and Title are passed through ToString, so a null reference in either throws
                // inside the try and the method returns 0. No email list is sent for sectors.
                var o = await clConnObj.ExecuteSQLScalarAsync(_InsertEmployeeDesignationMasterData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, SectorMaster.Code.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, SectorMaster.Title.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, SectorMaster.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SectorMaster.CreatedUserId.ToString())
                    });
                // Convert.ToInt32 maps a null scalar to 0 and a string such as "5" to 5;
                // non-numeric text throws and is caught, leaving 0.
                ReturnValue = Convert.ToInt32(o);
            }
            catch (Exception ex)
            {
                // Logged without rethrowing, so failures surface only as the 0 result.
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }

        // Updates
        /// <summary>
        /// Updates the sector master.
        /// </summary>
        /// <param name="SectorMaster">The sector master.</param>
        /// <returns>
        /// Return 1 if updated succussfully
        /// </returns>
        public async Task<int> UpdateSectorMaster(SectorMaster SectorMaster)
        {
            int ReturnValue = 0;
            try
            {
                // The row is identified by @rId alone and the editing user goes in
                // @rUpdatedUserId; no organization id is sent.
                var returnobj = await clConnObj.ExecuteSQLScalarAsync(_UpdateEmployeeDesignationMasterData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, SectorMaster.Id.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, SectorMaster.Code.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, SectorMaster.Title.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, SectorMaster.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, SectorMaster.UpdatedUserId.ToString())
                    });
                // A null scalar and a caught exception both produce 0.
                ReturnValue = Convert.ToInt32(returnobj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }

        // List Read
        /// <summary>
        /// Gets the sector master master details.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="SectorMasterId">The sector master identifier.</param>
        /// <returns> SectorMaster List</returns>
        public async Task<List<SectorMaster>> GetSectorMasterMasterDetails(int orgId, int SectorMasterId, string Code, string Title)
        {
            // Starts empty so a failed query returns an empty list, never null.
            List<SectorMaster> SectorMasterList = new();
            try
            {
                // Code and Title go in as given, so null filter values reach GetSqlParam
                // unchanged.
                var o = await clConnObj.ExecuteSQLAsync<SectorMaster>(_GetEmployeeDesignationMasterData, CommandType.StoredProcedure,
                                                    new SqlParameter[]
                                                    {
                                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId.ToString()),
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, SectorMasterId.ToString()),
                                                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title),
                                                    });
                // Copies the mapped rows into the list returned to the caller.
                SectorMasterList = o.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return SectorMasterList;
        }

        /// <summary>
        /// Deletes the sector master.
        /// </summary>
        /// <param name="SectorMasterId">The sector master identifier.</param>
        /// <returns>Return 1 if deleted suceessfully</returns>
        public async Task<int> DeleteSectorMaster(int SectorMasterId)
        {
            int ReturnCode = 0;
            try
            {
                // Deletion goes through the shared sCommon.pRecordRemove procedure with the row id
                // and the table name sHrm.tSectorMaster; no organization or user id is passed.
                var o = await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure,
                                                     new SqlParameter[]
                                                    {
                                                    clConnObj.GetSqlParam("@rId",SqlDbType.Int,SectorMasterId.ToString()),
                                                    clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sHrm.tSectorMaster")
                                                    });
                // The scalar becomes the return code, with 0 for a null result or a caught
                // exception.
                ReturnCode = Convert.ToInt32(o);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

    }
}
