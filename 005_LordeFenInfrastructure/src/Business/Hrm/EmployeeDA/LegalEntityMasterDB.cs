/*
 * Stores and reads legal entity master records through SQL Server stored procedures. Insert,
 * modify and a filtered get each call their own procedure, while delete goes through the shared
 * sCommon.pRecordRemove procedure with the legal entity table name. Every method builds a fresh
 * clConn from the injected connection-string options and passes its values as typed SqlParameters.
 * Each method catches and logs any exception with Serilog instead of letting it escape. Write
 * methods report the procedure's scalar result as an int, where 0 stands for both a zero result
 * and a caught failure. The read method returns an empty list on failure.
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
    /// Legal entity master class
    /// </summary>
    public class LegalEntityMasterDB
    {
        /// <summary>
        /// Connection-string options handed to every clConn this class creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Procedure that returns legal entity rows filtered by organization, id, code and title.
        /// </summary>
        private const string _GetEmployeeLegalEntityMasterData = "[sHrm].[pLegalEntityMasterGet]";
        /// <summary>
        /// Procedure for new rows; its scalar result is what InsertLegalEntityMaster returns.
        /// </summary>
        private const string _InsertEmployeeLegalEntityMasterData = "[sHrm].[pLegalEntityMasterAdd]";
        private const string _UpdateEmployeeLegalEntityData = "[sHrm].[pLegalEntityMasterModify]";

        /// <summary>Initializes a new instance of the <see cref="LegalEntityMasterDB"/> class.</summary>
        /// <param name="_strConnectionString">The string connection string.</param>
        public LegalEntityMasterDB(IOptions<ConnectionStrings> _strConnectionString)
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
        /// Inserts the legal entity master.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="LegalEntityMaster">The legal entity master.</param>
        /// <returns>
        /// Return Id of legal entity
        /// </returns>
        public async Task<int> InsertLegalEntityMaster(int orgId, LegalEntitymasterBE LegalEntityMaster)
        {
            // Stays 0 if the procedure call or the conversion throws, so 0 signals failure to
            // callers.
            int ReturnValue = 0;
            try
            {
                // Code, Title and Emailids are passed through ToString, so a null reference in any
                // of them throws inside the try and the method returns 0. The org id and user id
                // are likewise sent as strings alongside their SqlDbType.
                var o = await clConnObj.ExecuteSQLScalarAsync(_InsertEmployeeLegalEntityMasterData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, LegalEntityMaster.Code.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, LegalEntityMaster.Title.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, LegalEntityMaster.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, LegalEntityMaster.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rEmailids", SqlDbType.NVarChar, LegalEntityMaster.Emailids.ToString())
                    });
                // Convert.ToInt32 turns a null scalar into 0 and a scalar such as "17" into 17. A
                // value that is not numeric throws and is caught below, which also leaves 0.
                ReturnValue = Convert.ToInt32(o);
            }
            catch (Exception ex)
            {
                // Logged but not rethrown, so the caller sees only the 0 result.
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }

        // Updates
        /// <summary>
        /// Updates the legal entity master.
        /// </summary>
        /// <param name="LegalEntityMaster">The legal entity master.</param>
        /// <returns>
        /// Return 1 if updated succussfully
        /// </returns>
        public async Task<int> UpdateLegalEntityMaster(LegalEntitymasterBE LegalEntityMaster)
        {
            int ReturnValue = 0;
            try
            {
                // Unlike the insert, no org id is sent: the row is identified only by @rId, and
                // UpdatedUserId takes the place of CreatedUserId.
                var returnobj = await clConnObj.ExecuteSQLScalarAsync(_UpdateEmployeeLegalEntityData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, LegalEntityMaster.Id.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, LegalEntityMaster.Code.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, LegalEntityMaster.Title.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, LegalEntityMaster.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, LegalEntityMaster.UpdatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rEmailids", SqlDbType.NVarChar, LegalEntityMaster.Emailids.ToString())
                    });
                // The procedure's scalar becomes the result; a null scalar and a caught exception
                // both give 0.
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
        /// Gets the legal entity master master details.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="CompanyMasterId">The legal entity master identifier.</param>
        /// <returns>LegalEntitymasterBE</returns>
        public async Task<List<LegalEntitymasterBE>> GetCompanyMasterMasterDetails(int orgId, int CompanyMasterId, string Code, string Title)
        {
            // Returned as an empty list when the query fails, so callers never receive null from
            // this method.
            List<LegalEntitymasterBE> LegalEntityMasterList = new();
            try
            {
                // Code and Title are passed as given, without ToString, so null filter values
                // reach GetSqlParam unchanged.
                var o = await clConnObj.ExecuteSQLAsync<LegalEntitymasterBE>(_GetEmployeeLegalEntityMasterData, CommandType.StoredProcedure,
                                                    new SqlParameter[]
                                                    {
                                                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId.ToString()),
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, CompanyMasterId.ToString()),
                                                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title),
                                                    });
                // ToList copies the returned rows into the list handed back to the caller.
                LegalEntityMasterList = o.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return LegalEntityMasterList;
        }

        /// <summary>
        /// Deletes the legal entity master.
        /// </summary>
        /// <param name="LegalEntityMasterId">The legal entity master identifier.</param>
        /// <returns>
        /// Return 1 if deleted suceessfully
        /// </returns>
        public async Task<int> DeleteLegalEntityMaster(int LegalEntityMasterId)
        {
            int ReturnCode = 0;
            try
            {
                // Deletion uses the shared sCommon.pRecordRemove procedure, which takes the target
                // table by name. Only the row id and the table sHrm.tEmployeeLegalEntitymaster are
                // sent, with no organization or user id.
                var o = await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure,
                                                     new SqlParameter[]
                                                    {
                                                    clConnObj.GetSqlParam("@rId",SqlDbType.Int,LegalEntityMasterId.ToString()),
                                                    clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sHrm.tEmployeeLegalEntitymaster")
                                                    });
                // The procedure's scalar becomes the return code, with 0 also standing for a null
                // result or a caught exception.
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
