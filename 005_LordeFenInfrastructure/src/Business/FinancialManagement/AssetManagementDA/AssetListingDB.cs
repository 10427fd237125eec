/*
 * Reads the asset register through two stored procedures in the sAssetManagement schema.
 * GetAssetListData registers alias pairs with customMapper and returns every AssetListing row that
 * matches a broad set of filters taken from a template object. FetchAssetItemData returns the
 * first AssetMaster row that matches a code or title within one store location, or null when no
 * row matches. Both methods log a failure and rethrow it.
 */
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;

namespace LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA
{
    /// <summary>
    /// The only stored state is the connection options; every clConnObj access returns a new
    /// clConn.
    /// </summary>
    public class AssetListingDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        const string _GetAssetMaster = "[sAssetManagement].[pAssetMasterListGet]";
        const string _GetPurchaseItemData = "[sAssetManagement].[pAssetMasterGet]";

        public AssetListingDB(IOptions<ConnectionStrings> _strConnectionString)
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
        /// Takes the organisation from orgId and every other filter from the _AssetListing
        /// template, so a caller fills only the properties it wants to filter on and leaves the
        /// rest at their defaults.
        /// </summary>
        public async Task<List<AssetListing>> GetAssetListData(int orgId, AssetListing _AssetListing)
        {
            List<AssetListing> _assetdetailData = new List<AssetListing>();
            try
            {
                // Four alias pairs are registered for AssetListing, including one that differs
                // only in letter case.
                var _aliases = new Dictionary<string, string>
              {
                  {"NextMaintenanceDate", "LastMaintenenceData"},
                {"NextDate","NextMaintenenceDate"},
                 {"lastDate","LastMaintenenceDate"} ,
                {"Iscritical","IsCritical"}};


                // The pairs are registered on a clConn instance created for this call, before the
                // query runs.
                clConnObj.customMapper<AssetListing>(_aliases);

                // The maintenance-date range is taken from NextMaintenenceDate as @rFromDate and
                // LastMaintenenceDate as @rToDate, and @rTag is taken from Group1. A null ModelNo
                // becomes an empty string, while Code, AssetDescription and Manufacturer are
                // passed as they are.
                _assetdetailData = (await clConnObj.ExecuteSQLAsync<AssetListing>(_GetAssetMaster, System.Data.CommandType.StoredProcedure,
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                            clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int,_AssetListing.StoreLocationId.ToString()),
                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString()),
                                                              clConnObj.GetSqlParam("@rStatusId",System.Data.SqlDbType.Int, _AssetListing.StatusId.ToString()),
                                                              clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, _AssetListing.LocationId.ToString()),
                                                              clConnObj.GetSqlParam("@rCategoryId", System.Data.SqlDbType.Int, _AssetListing.CategoryId.ToString()),
                                                              clConnObj.GetSqlParam("@rTag", System.Data.SqlDbType.Int, _AssetListing.Group1.ToString()),
                                                              clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, Common.ConvertDateToString(_AssetListing.NextMaintenenceDate)),
                                                              clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, Common.ConvertDateToString(_AssetListing.LastMaintenenceDate)),
                                                              clConnObj.GetSqlParam("@rIsCritical", System.Data.SqlDbType.Bit, _AssetListing.IsCritical.ToString()),
                                                              clConnObj.GetSqlParam("@rAssetTag", System.Data.SqlDbType.Int, _AssetListing.AssetTag.ToString()),
                                                              clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, _AssetListing.Code),
                                                              clConnObj.GetSqlParam("@rAssetDescription", System.Data.SqlDbType.VarChar, _AssetListing.AssetDescription),
                                                              clConnObj.GetSqlParam("@rModelNo", System.Data.SqlDbType.VarChar, _AssetListing.ModelNo==null?"": _AssetListing.ModelNo),
                                                              clConnObj.GetSqlParam("@rManufacturer", System.Data.SqlDbType.VarChar, _AssetListing.Manufacturer),
                                                             }))
                                    .ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The exception is rethrown after logging, so callers see the failure rather than
                // an empty list.
                throw;
            }
            return _assetdetailData;
        }
        public async Task<AssetMaster> FetchAssetItemData(int orgId, string ItemCode, string ItemTitle,int StoreLocationId)
        {
           AssetMaster result = null;
            try
            {
                // FirstOrDefault keeps only the first returned row and gives null when the
                // procedure returns none, so callers must check the result for null.
                result = (await clConnObj.ExecuteSQLAsync<AssetMaster>(_GetPurchaseItemData, System.Data.CommandType.StoredProcedure,
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                             clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StoreLocationId.ToString()),
                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString()),
                                                             clConnObj.GetSqlParam("@rID", System.Data.SqlDbType.Int, "0"),
                                                             clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, ItemCode),
                                                             clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, ItemTitle)}))
                                                             .FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            // The result is returned unchanged, and is null when nothing matched.
            var _assetMasterItem = result;
            return _assetMasterItem;
        }
    }
}
