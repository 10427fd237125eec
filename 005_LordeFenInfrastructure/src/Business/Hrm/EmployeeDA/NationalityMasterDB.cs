/*
 * Saves, deletes and reads nationality master records through SQL Server stored procedures, and
 * checks whether a nationality is still referenced elsewhere. Create-or-update and delete
 * translate the procedure's numeric result into a (code, message) tuple, giving callers a status
 * for logic and a text for display. Both of these methods turn exceptions into a fixed message.
 * The two read methods log and rethrow instead, so their callers must handle database errors
 * themselves. The reference check builds a request for CommonUtilityDB rather than running SQL
 * here.
 */
#region NationalityMasterDB
namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    using Microsoft.Data.SqlClient;
    using Microsoft.Extensions.Options;
    using LordeFen.Core;
    using LordeFen.Core.Business.Hrm.EmployeeBE;
    using LordeFen.Core.Common;
    using LordeFen.Core.Framework.DatabaseBE;
    using LordeFen.Core.Framework.UtilityBE;
    using LordeFen.Infrastructure.Framework.UtilityDA;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;
    /// <summary>
    /// Nationality master class
    /// </summary>
    public class NationalityMasterDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public NationalityMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// A new clConn is constructed on each access, so every GetSqlParam and execute call in a
        /// method uses its own instance.
        /// </summary>
        private clConn ClConnObj => new(_strConnectionString);
        /// <summary>
        /// One procedure, pNationalityMasterAddUpdate, receives the Id alongside the other fields
        /// for both adding and changing a row.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateNationalityMaster(NationalityMaster NationalityMaster)
        {
            int statusCode = 0;
            // Left unassigned here: every branch of the status chain and the catch block assign
            // it, which the compiler requires before the return.
            string statusMessage;
            try
            {
                string Nationalityres = await ClConnObj.ExecuteSQLScalarAsync("[sHrm].[pNationalityMasterAddUpdate]", CommandType.StoredProcedure,
                   new SqlParameter[]
                   {
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int,NationalityMaster.Id.ToString()),
                        ClConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,NationalityMaster.Code),
                        ClConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,NationalityMaster.Title),
                        ClConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,NationalityMaster.IsObsolete.ToString()),
                        ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,NationalityMaster.OrgId.ToString()),
                        ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,NationalityMaster.CreatedUserId.ToString()),

                   });
                // The procedure's status arrives as a string. Convert.ToInt32 turns null into 0,
                // which falls to the "Error in Saving" branch.
                statusCode = Convert.ToInt32(Nationalityres);
                // Any positive value is success; -101, -102 and -103 map to fixed messages, and
                // every other value, including 0, maps to "Error in Saving". For example, a result
                // of "-102" yields (-102, "Code already exist").
                if (statusCode > 0)
                    statusMessage = "Success";
                else if (statusCode == -101)
                    statusMessage = "No record found!!!";
                else if (statusCode == -102)
                    statusMessage = "Code already exist";
                else if (statusCode == -103)
                    statusMessage = "Name already exist";
                else
                    statusMessage = "Error in Saving";

            }
            catch (Exception ex)
            {
                // statusCode is still 0 here because nothing after its assignment can throw, so a
                // failure returns (0, this message).
                statusMessage = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
              
            }


            return new Tuple<int, string>(statusCode, statusMessage);
        }
        public async Task<Tuple<int, string>> DeleteNationalityMaster(int Id, int OrgId)
        {
            int statusCode = 0;
            string statusMessage;
            try
            {
                // This GetSqlParam overload takes the int values directly rather than their string
                // form.
                string delres = await ClConnObj.ExecuteSQLScalarAsync("[sHrm].[pNationalityMasterDelete]", CommandType.StoredProcedure,
                        new SqlParameter[]
                        {
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int,Id),
                        ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                        }); ;
                statusCode = Convert.ToInt32(delres);
                // Positive means deleted and -101 means the row was not found. Anything else,
                // including a null result read as 0, reports "Error in Deleting".
                if (statusCode > 0)
                    statusMessage = "Success";
                else if (statusCode == -101)
                    statusMessage = "No record found!!!";
                else
                    statusMessage = "Error in Deleting";
            }

            catch (Exception ex)
            {
                statusMessage = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
              
            }

            return new Tuple<int, string>(statusCode, statusMessage);
        }
        public async Task<NationalityMaster> GetNationalityMaster(int Id, int OrgId)
        {
            NationalityMaster NationalityMaster = new();
            try
            {
                DataSet dtRecord = await ClConnObj.getDataSetAsync("[sHrm].[pNationalityMasterGet]", CommandType.StoredProcedure,
                                                       new SqlParameter[]
                                                       {
                                                            ClConnObj.GetSqlParam("@rId", SqlDbType.Int,Id),
                                                            ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId)
                                                       });
                // When the procedure returns no table or no row, the method returns the freshly
                // created object with default field values rather than null.
                if (dtRecord != null && dtRecord.Tables.Count > 0 && dtRecord.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is read. Convert.ToInt32 and Convert.ToBoolean throw on a
                    // DBNull column, which reaches the catch and is rethrown; Convert.ToString
                    // turns DBNull into an empty string.
                    NationalityMaster.Id = Convert.ToInt32(dtRecord.Tables[0].Rows[0]["Id"]);
                    NationalityMaster.Code = Convert.ToString(dtRecord.Tables[0].Rows[0]["Code"]);
                    NationalityMaster.Title = Convert.ToString(dtRecord.Tables[0].Rows[0]["Title"]);
                    NationalityMaster.IsObsolete = Convert.ToBoolean(dtRecord.Tables[0].Rows[0]["IsObsolete"]);
                    // OrgId goes through Convert.ToInt16, so the stored value must fit in a 16-bit
                    // integer or the call throws.
                    NationalityMaster.OrgId = Convert.ToInt16(dtRecord.Tables[0].Rows[0]["OrgId"]);

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown after logging, so the caller sees the original exception.
                throw;
            }
            return NationalityMaster;
        }

        public async Task<List<NationalityMaster>> GetNationalityMasterList(NationalityMaster NationalityMaster)
        {
            List<NationalityMaster> NationalityMasterList = new();
            try
            {
                // Filters by code, title and organization only; the object's Id is not sent.
                var result = await ClConnObj.ExecuteSQLAsync<NationalityMaster>("[sHrm].[pNationalityMasterGetList]", CommandType.StoredProcedure,
                                                       new SqlParameter[]
                                                       {                                    ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,NationalityMaster.Code),
                                                       ClConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,NationalityMaster.Title),
                                                       ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,(int)NationalityMaster.OrgId),                                 
                                                       });
                NationalityMasterList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return NationalityMasterList;
        }

        public async Task<bool> IsReffered(NationalityMaster NationalityMaster)
        {
            CommonUtilityDB commonUtilityDB = new(_strConnectionString);

            // Describes the row to check: the nationality table, its organization and its row id,
            // with IsScreenNameReturn set on the request.
            CommonUtility commonUtility = new()
            {
                TableEnumValue = TableEnum.tNationalityMaster,
                IsScreenNameReturn = true,
                OrgId = (int)NationalityMaster.OrgId,
                TableRowId = Convert.ToInt32(NationalityMaster.Id),
            };
            // There is no try/catch here, so exceptions from the check propagate to the caller;
            // the bool is returned unchanged.
            return await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
        }
    }
}
#endregion
