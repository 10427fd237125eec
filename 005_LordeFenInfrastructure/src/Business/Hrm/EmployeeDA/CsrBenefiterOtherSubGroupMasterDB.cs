/*
 * Saves, deletes, fetches and lists CSR beneficiary other-sub-group rows through stored procedures
 * in the sHrm schema. Each use of clConnObj builds a new clConn from the injected connection
 * strings. Save and delete clear an in-memory LazyCache entry keyed on the session's OrgId plus a
 * fixed suffix. The list read fills that same entry and then clears it before returning. Location
 * and organisation values are read from SecuritySession.UserProfile, so these methods expect a
 * populated session profile. Save, delete and the dropdown log failures and return a default
 * value, while the single get and the list log the exception and rethrow it.
 */
#nullable disable
using System;
using System.Data;
using System.Linq;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;
using System.Collections.Generic;
using LordeFen.Core.Common;
using LordeFen.Core;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.SessionHelper;
using Serilog;
using LazyCache;
using Microsoft.Extensions.Caching.Memory;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class CsrBenefiterOtherSubGroupMasterDB
    {
        /// <summary>
        /// Injected connection settings; they are handed to every clConn the property below
        /// creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Cache used only for the other-sub-group list, under the key
        /// "&lt;OrgId&gt;_CacheGetOtherSubGroupMasterList".
        /// </summary>
        IAppCache cache = new CachingService();

        public CsrBenefiterOtherSubGroupMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            this._strConnectionString = strConnectionString;
        }
        /// <summary>
        /// A property rather than a field, so each reference yields a separate clConn. One call
        /// below reads it once per GetSqlParam and once more for the execute.
        /// </summary>
        clConn clConnObj { get { return new clConn(this._strConnectionString); } }

        /// <summary>
        /// Create Other Group Master.
        /// New if Id = 0 and not IsObsolete.
        /// Edit if Id >0 and not IsObsolete.
        /// Delete if IsObsolete is true.
        /// </summary>
        /// <param name="OtherSubGroupMaster">CsrBenefiterOtherSubGroupMaster data object</param>
        /// <returns>Status code if less than 0 otherwise > 0</returns>
        public async Task<Int64> CreateorUpdateOtherSubGroupMaster(CsrBenefiterOtherSubGroupMaster OtherSubGroupMaster)
        {
            // Stays 0 when the procedure throws, because the catch only logs.
            Int64 statusCode = 0;
            try
            {
                // Every value is passed as a string with an SqlDbType. LocationId comes from the
                // session profile, not from the object being saved.
                var newStatusCode = await clConnObj.ExecuteSQLScalarAsync(@"[sHrm].[pCsrBenifitOtherSubGroupMasterAdd]", CommandType.StoredProcedure
                                        , clConnObj.GetSqlParam("@rId", SqlDbType.Int, OtherSubGroupMaster.Id.ToString())
                                        , clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, OtherSubGroupMaster.Code)
                                        , clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, OtherSubGroupMaster.Title)
                                        , clConnObj.GetSqlParam("@rOtherMasterId", SqlDbType.BigInt, OtherSubGroupMaster.OtherMasterId.ToString())
                                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OtherSubGroupMaster.OrgId.ToString())
                                        , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, OtherSubGroupMaster.IsObsolete.ToString())
                                        , clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, OtherSubGroupMaster.CreatedUserId.ToString())
                                        , clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                                     );
                // Convert.ToInt64(null) yields 0. A DBNull scalar throws InvalidCastException,
                // which the catch logs, so statusCode also stays 0.
                statusCode = Convert.ToInt64(newStatusCode);
            }
            catch (Exception ex)
            {
                // Log Error
                Log.Error(ex, ex.Message);
            }
            // Remove cache
            this.cache.Remove(key: SecuritySession.UserProfile.OrgId.ToString() + "_CacheGetOtherSubGroupMasterList");
            // The cache entry for the session's organisation is removed whether or not the
            // procedure succeeded. The next list call therefore goes back to the database.
            return statusCode;
        }

        /// <summary>
        /// Delete OtherSubGroupMaster by Id
        /// </summary>
        /// <param name="Id">OtherSubGroupMaster Id</param>
        /// <param name="OrgId">Organisation Id</param>
        /// <returns>Status code returned by the DB</returns>
        public async Task<int> DeleteOtherSubGroupMaster(int Id, int OrgId)
        {
            int statusCode = 0;
            try
            {
                // Here OrgId is passed as an int, not as a string like Id. The scalar the
                // procedure returns is converted with Convert.ToInt32 and becomes the result.
                statusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(@"[sHrm].[pCsrBenifitOtherSubGroupMasterDelete]", CommandType.StoredProcedure
                                        , clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString())
                                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)
                                     ));
            }
            catch (Exception ex)
            {
                // Log Error
                Log.Error(ex, ex.Message);
            }
            // Remove cache
            this.cache.Remove(key: SecuritySession.UserProfile.OrgId.ToString() + "_CacheGetOtherSubGroupMasterList");
            // Returns 0 if the call threw; the cache was already cleared above.
            return statusCode;
        }

        
        // To Get, Search & List functions

        /// <summary>
        /// Get OtherSubGroupMaster from OtherSubGroupMaster Id
        /// </summary>
        /// <param name="Id">OtherSubGroupMaster Id</param>
        /// <returns> OtherSubGroupMaster object</returns>
        public async Task<CsrBenefiterOtherSubGroupMaster> GetOtherSubGroupMaster(int Id, int OrgId)
        {
            // Returned unchanged, with default property values, when the procedure yields no table
            // or no rows.
            var OtherSubGroupMaster = new CsrBenefiterOtherSubGroupMaster();
            try
            {
                var OtherSubGroupMasterTable = await clConnObj.getDataSetAsync(@"[sHrm].[pCsrBenifitOtherSubGroupMasterGet]", CommandType.StoredProcedure
                                                                , clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString())
                                                                , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)
                                                           );
                // Guards against a null DataSet, no tables or an empty first table before indexing
                // Rows[0].
                if (OtherSubGroupMasterTable != null && OtherSubGroupMasterTable.Tables.Count > 0 && OtherSubGroupMasterTable.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is read. A missing column throws ArgumentException, and a
                    // DBNull in Id, OtherMasterId, OrgId or IsObsolete makes Convert throw; both
                    // reach the catch.
                    OtherSubGroupMaster.Id = Convert.ToInt32(OtherSubGroupMasterTable.Tables[0].Rows[0]["Id"]);
                    OtherSubGroupMaster.Code = Convert.ToString(OtherSubGroupMasterTable.Tables[0].Rows[0]["Code"]);
                    OtherSubGroupMaster.Title = Convert.ToString(OtherSubGroupMasterTable.Tables[0].Rows[0]["Title"]);
                    OtherSubGroupMaster.OtherMasterId = Convert.ToInt64(OtherSubGroupMasterTable.Tables[0].Rows[0]["OtherMasterId"]);
                    OtherSubGroupMaster.OrgId = Convert.ToInt16(OtherSubGroupMasterTable.Tables[0].Rows[0]["OrgId"]);
                    OtherSubGroupMaster.IsObsolete = Convert.ToBoolean(OtherSubGroupMasterTable.Tables[0].Rows[0]["IsObsolete"]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The exception is rethrown after logging, so callers of this method must handle
                // database errors themselves.
                throw;
            }
            return OtherSubGroupMaster;
        }

        /// <summary>
        /// Search OtherSubGroupMaster data from DB based on the filter.
        /// </summary>
        /// <param name="OtherSubGroupMaster">OtherSubGroupMaster Data object</param>
        /// <returns>List of OtherSubGroupMaster records</returns>
        public async Task<List<CsrBenefiterOtherSubGroupMaster>> GetOtherSubGroupMasterList(CsrBenefiterOtherSubGroupMaster OtherSubGroupMaster)
        {
            List<CsrBenefiterOtherSubGroupMaster> OtherSubGroupMasterDataList = new List<CsrBenefiterOtherSubGroupMaster>();
            try
            {
                // GetOrAddAsync runs the factory only when the key is absent. The key holds only
                // the session OrgId, so the filter values in the argument do not change which
                // entry is looked up.
                OtherSubGroupMasterDataList = await cache.GetOrAddAsync(key: SecuritySession.UserProfile.OrgId.ToString() + "_CacheGetOtherSubGroupMasterList",  async () =>
                {
                    // The procedure filters by Code, Title, OtherMasterId and the argument's
                    // OrgId, plus LocationId from the session. The rows are mapped onto
                    // CsrBenefiterOtherSubGroupMaster and materialised with ToList.
                    return (await clConnObj.ExecuteSQLAsync<CsrBenefiterOtherSubGroupMaster>(@"[sHrm].[pCsrBenifitOtherSubGroupMasterList]", CommandType.StoredProcedure
                                                                        , clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, OtherSubGroupMaster.Code)
                                                                        , clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, OtherSubGroupMaster.Title)
                                                                        , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                                                                        , clConnObj.GetSqlParam("@rOtherMasterId", SqlDbType.BigInt,OtherSubGroupMaster.OtherMasterId.ToString())
                                                                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (int)OtherSubGroupMaster.OrgId)
                                                                        )).ToList();
                });
            }

            catch (Exception ex)
            {
                // Log Error
                Log.Error(ex, ex.Message);
                OtherSubGroupMasterDataList = null;
                throw;
            }
            // Remove cache
            this.cache.Remove(key: SecuritySession.UserProfile.OrgId.ToString() + "_CacheGetOtherSubGroupMasterList");
            // The entry filled above is removed just before returning. Each call therefore runs
            // the procedure again rather than reusing this list.
            return OtherSubGroupMasterDataList;
        }
        /// <summary>
        /// Builds a CommonUtility request for table tCsrBenifitSubGroupMaster with the row's Id and
        /// OrgId, with IsScreenNameReturn set. It returns whatever CheckForReferalIntigrity reports
        /// for that row. Exceptions are not caught here.
        /// </summary>
        public async Task<bool> IsReffered(CsrBenefiterOtherSubGroupMaster OtherSubGroupMaster)
        {
            var result = false;
            var commonUtilityDB = new Framework.UtilityDA.CommonUtilityDB(this._strConnectionString);
            var utilityBE = new Core.Framework.UtilityBE.CommonUtility();
            utilityBE.TableEnumValue = Core.Framework.DatabaseBE.TableEnum.tCsrBenifitSubGroupMaster;
            utilityBE.IsScreenNameReturn = true;
            utilityBE.OrgId = (int)OtherSubGroupMaster.OrgId;
            utilityBE.TableRowId = Convert.ToInt32(OtherSubGroupMaster.Id);
            result = await commonUtilityDB.CheckForReferalIntigrity(utilityBE);
            return result;
        }
        /// <summary>
        /// Feeds a dropdown by reusing CsrBenefiterOtherSubGroupMaster as the row type, with only
        /// OtherMasterId and Title filled.
        /// </summary>
        public async Task<List<CsrBenefiterOtherSubGroupMaster>> OtherMasterDropDownList()
        {
            var selectListItems = new List<CsrBenefiterOtherSubGroupMaster>();
            try
            {
                // The aliases Id→OtherMasterId and FirstName+' '+LastName→Title make the columns
                // map onto the sub-group type. NOLOCK reads uncommitted rows. Under SQL Server's
                // default CONCAT_NULL_YIELDS_NULL, a NULL first or last name makes Title NULL.
                var query = "select Id as OtherMasterId, FirstName+' '+LastName as Title from sHrm.tCsrBenefiterMaster  WITH (NOLOCK) where OrgId = @rOrgId and LocationId = @rLocationId and IsObsolete = @rIsObsolete";

                // Only non-obsolete rows for the session's organisation and location are returned.
                var items = await clConnObj.ExecuteSQLAsync<CsrBenefiterOtherSubGroupMaster>(query, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                            , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                            , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                            );
                selectListItems = items.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On failure the error is logged and an empty list is returned.
            return selectListItems;
        }

    }
}
