/*
 * Records a manual asset event and then reads it back. SaveAssetRecordEventData runs the add
 * procedure and takes the number reported through the @rNumber output parameter. It passes that
 * number to GetAssetRecordManualEventDataByNumber to load the stored row. Both calls are scoped by
 * the organisation id the caller supplies, not by a field of the event object. Errors are logged
 * with Serilog and rethrown.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Core.Business.FinancialManagementBE;

namespace LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA
{
    public class AssetRecordManualEventDB
    {
        private const string _SaveAssetAuditData = "[sAssetManagement].[pRecordManualEventAdd]";
        private const string _GetAssetRecordManualEventDataByNumber = "[sAssetManagement].[pRecordManualEventGet]";
        /// <summary>
        /// Connection string options, used by clConnObj to build a new clConn on every access.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public AssetRecordManualEventDB(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get
            {

                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Returns the stored event as the database reports it, not the object passed in. The
        /// result can be null when the read-back finds no row.
        /// </summary>
        public async Task<AssetRecordEvent> SaveAssetRecordEventData(int orgId, AssetRecordEvent assetRecordManualEventData)
        {
            AssetRecordEvent result = null;
            try
            {
                // The last entry, @rNumber, is the parameter named as the output of this call. The
                // string the call returns is the event number used for the read-back below. orgId
                // comes from the method argument.
                string number = await clConnObj.ExecuteSQLScalarAsyncWithOutputParameter(_SaveAssetAuditData, CommandType.StoredProcedure, "@rNumber", new SqlParameter[] { // Output Parameter
                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, assetRecordManualEventData.StoreLocationId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, assetRecordManualEventData.CreatedUserId.ToString()),
                                clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, assetRecordManualEventData.AssetId.ToString()),
                                clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, assetRecordManualEventData.StatusId.ToString()),
                                clConnObj.GetSqlParam("@rEventDate", SqlDbType.DateTime, Common.ConvertDateToString(assetRecordManualEventData.EventDate)),
                                clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, assetRecordManualEventData.Remark),
                                //Output Param
                                clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, "30"),
                            });
                // The read-back depends on the number produced by the insert, so it has to run
                // after it.
                result = await GetAssetRecordManualEventDataByNumber(orgId, number);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        public async Task<AssetRecordEvent> GetAssetRecordManualEventDataByNumber(int orgId, string AssetMaintenanceNumber)
        {
            var result = new AssetRecordEvent();
            try
            {
                // FirstOrDefault replaces the empty AssetRecordEvent created above with null when
                // the procedure returns no rows, so callers must handle null. When several rows
                // come back, only the first is kept.
                result = (await clConnObj.ExecuteSQLAsync<AssetRecordEvent>(_GetAssetRecordManualEventDataByNumber, CommandType.StoredProcedure, new SqlParameter[] {
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, AssetMaintenanceNumber),
                 })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }
    }
}
