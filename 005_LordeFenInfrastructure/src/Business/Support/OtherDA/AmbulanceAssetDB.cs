/*
 * Maps ambulance asset and asset-parameter records to stored procedures in the sSupport schema,
 * using AmbulanceMaster both for the values sent and as the row type of every read. Each method
 * takes a clConn from clConnObj and turns the fields it needs into typed SQL parameters with
 * GetSqlParam. Adds and the delete await a scalar call whose result is converted to long; lists
 * await a row query and are materialised with ToList. The only state kept is the injected
 * connection-string options. Errors are logged through Serilog, and every method except
 * DeleteAmbulanceAsset then returns its default of 0 or an empty list instead of throwing.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public class AmbulanceAssetDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public AmbulanceAssetDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;

        }

        /// <summary>
        /// Returns a new clConn on every read, so each GetSqlParam call and the Execute call in one
        /// method each work on a separate instance built from the same options.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Sends seven fields of the asset to pAmbulanceAssetAdd and returns the procedure's scalar
        /// result as a long.
        /// </summary>
        public async Task<long> CreateAmbulanceAsset(AmbulanceMaster AmbulanceData)
        {
            // Result starts at 0 and is overwritten only on success, so 0 is what the caller gets
            // when anything in the try throws.
            long Result = 0; string strproc = "sSupport.pAmbulanceAssetAdd";
            try
            {
                var strResult = await clConnObj.ExecuteSQLScalarAsync(strproc, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, AmbulanceData.Id.ToString()),
                    clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AmbulanceData.AmbulanceId.ToString()),
                        clConnObj.GetSqlParam("@rUnits", SqlDbType.VarChar, AmbulanceData.Units),
                        clConnObj.GetSqlParam("@rAssetName", SqlDbType.VarChar, AmbulanceData.AssetName),
                          clConnObj.GetSqlParam("@rAmbulanceCategoryId", SqlDbType.VarChar, AmbulanceData.AmbulanceCategoryId),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, AmbulanceData.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AmbulanceData.OrgId.ToString()));
                // Convert.ToInt64 turns a null scalar into 0 and throws on a value it cannot read
                // as a number; that throw lands in the catch below and leaves Result at 0.
                Result = Convert.ToInt64(strResult);
            }
            catch (Exception ex)
            {
                // Logs and swallows the exception, so the caller learns of a failed insert only
                // through the 0 return value.
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Follows the same pattern as CreateAmbulanceAsset for a single VehicleParameter value
        /// tied to AmbulanceId, sending five parameters.
        /// </summary>
        public async Task<long> CreateAssetParameter(AmbulanceMaster AmbulanceData)
        {
            long Result = 0; string strproc = "[sSupport].[pAssetParameterAdd]";
            try
            {
                var strResult = await clConnObj.ExecuteSQLScalarAsync(strproc, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, AmbulanceData.Id.ToString()),
                    clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AmbulanceData.AmbulanceId.ToString()),
                        clConnObj.GetSqlParam("@rVehicleParameter", SqlDbType.VarChar, AmbulanceData.VehicleParameter),
                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, AmbulanceData.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AmbulanceData.OrgId.ToString()));
                Result = Convert.ToInt64(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Filters by AmbulanceId alone; OrgId is not sent here, unlike the two static lookups
        /// further down.
        /// </summary>
        public async Task<List<AmbulanceMaster>> GetAmbulanceAssetList(AmbulanceMaster AmbulanceAssetListObject)
        {
            List<AmbulanceMaster> AmbulanceAssetList = new List<AmbulanceMaster>(); string strproc = "sSupport.pAmbulanceAssetGet";
            try
            {
                var lstAmbulanceAsset = await clConnObj.ExecuteSQLAsync<AmbulanceMaster>(strproc, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AmbulanceAssetListObject.AmbulanceId.ToString()));
                AmbulanceAssetList = lstAmbulanceAsset.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The list is created before the try, so a failed query yields an empty list rather
            // than null, the same as an ambulance with no assets.
            return AmbulanceAssetList;
        }

        /// <summary>
        /// Mirrors GetAmbulanceAssetList against pAssetParameterGet, returning parameter rows for
        /// the given AmbulanceId.
        /// </summary>
        public async Task<List<AmbulanceMaster>> GetAssetParameterList(AmbulanceMaster AmbulanceAssetListObject)
        {
            List<AmbulanceMaster> AmbulanceAssetList = new List<AmbulanceMaster>(); string strproc = "[sSupport].[pAssetParameterGet]";
            try
            {
                var lstAmbulanceAsset = await clConnObj.ExecuteSQLAsync<AmbulanceMaster>(strproc, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AmbulanceAssetListObject.AmbulanceId.ToString()));
                AmbulanceAssetList = lstAmbulanceAsset.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AmbulanceAssetList;
        }
        /// <summary>
        /// Removes one asset by Id and returns the procedure's scalar as a long.
        /// </summary>
        public async Task<long> DeleteAmbulanceAsset(AmbulanceMaster AmbulanceData)
        {
            long ReturnCode = 0; string strproc = "[sSupport].[pAmbulanceAssetRemove]";
            try
            {
                var strResult = await clConnObj.ExecuteSQLScalarAsync(strproc, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, AmbulanceData.Id.ToString()));
                ReturnCode = Convert.ToInt64(strResult);
            }
            catch (Exception ex)
            {
                // Unlike the other methods in this class, this one rethrows after logging; the
                // bare throw keeps the original stack trace, so callers must handle the exception
                // and the return below is reached only on success.
                Log.Error(ex, ex.Message);throw ;
            }
            return ReturnCode;
        }

        /// <summary>
        /// This lookup and the next both pass AmbulanceId and OrgId; this one reads through
        /// pAmbulanceStaticAssetParameterGet and the next through pAmbulanceStaticAssetGet, and
        /// each returns an empty list on failure.
        /// </summary>
        public async Task<List<AmbulanceMaster>> GetAmbulanceMasterList(AmbulanceMaster AmbulanceAssetListObject)
        {
            List<AmbulanceMaster> AmbulanceAssetList = new List<AmbulanceMaster>(); string strproc = "sSupport.pAmbulanceStaticAssetParameterGet";
            try
            {
                var lstAmbulanceAsset = await clConnObj.ExecuteSQLAsync<AmbulanceMaster>(strproc, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AmbulanceAssetListObject.AmbulanceId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AmbulanceAssetListObject.OrgId.ToString()));
                AmbulanceAssetList = lstAmbulanceAsset.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AmbulanceAssetList;
        }
        public async Task<List<AmbulanceMaster>> GetAmbulanceAssetNameList(AmbulanceMaster AmbulanceAssetListObject)
        {
            List<AmbulanceMaster> AmbulanceAssetList = new List<AmbulanceMaster>(); string strproc = "sSupport.pAmbulanceStaticAssetGet";
            try
            {
                var lstAmbulanceAsset = await clConnObj.ExecuteSQLAsync<AmbulanceMaster>(strproc, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AmbulanceAssetListObject.AmbulanceId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AmbulanceAssetListObject.OrgId.ToString()));
                AmbulanceAssetList = lstAmbulanceAsset.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AmbulanceAssetList;
        }

    }
}
