/*
 * Records asset issues and returns, and lists issued items, through stored procedures in the
 * sAssetManagement schema. The two create methods send a prepared XML payload taken from an
 * AssetIssueReturn and convert the scalar result to an int. The two readers call the same
 * issued-items procedure with different parameter sets. Unlike the sibling data classes, every
 * method here logs an exception and then carries on. The create methods return 0 and the readers
 * return an empty list, so a caller cannot tell a failure from a zero result or an empty one.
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
    public class AssetIssueReturnDB
    {
        /// <summary>
        /// Only the connection options are stored; clConnObj builds a new clConn from them on every
        /// access.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;

        public AssetIssueReturnDB(IOptions<ConnectionStrings> _strConnectionString)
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
        /// Sends the issue XML with organisation, creating user and store location to
        /// pAssetIssueAdd. A null AssetIssueXML is replaced by an empty string before it is bound
        /// as NVarChar.
        /// </summary>
        public async Task<int> CreateIssues(AssetIssueReturn AssetMasterData)
        {
            int Result = 0;
            try
            {


                var iResult = await clConnObj.ExecuteSQLScalarAsync("sAssetManagement.pAssetIssueAdd", System.Data.CommandType.StoredProcedure,
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                                clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,AssetMasterData.OrgId.ToString()),
                                                                clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, AssetMasterData.CreatedUserId.ToString()),
                                                                clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, AssetMasterData.StoreLocationId.ToString()),
                                                                clConnObj.GetSqlParam("@rAssetIssueXML", System.Data.SqlDbType.NVarChar, AssetMasterData.AssetIssueXML ?? ""),});
                // Convert.ToInt32 of a null scalar gives 0. A DBNull or any other value that
                // cannot be converted throws, and the catch below turns that into 0 as well.
                Result = Convert.ToInt32(iResult);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so Result keeps its starting value of 0.
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        public async Task<int> CreateReturns(AssetIssueReturn AssetMasterData)
        {
            int Result = 0;
            try
            {


                var iResult = await clConnObj.ExecuteSQLScalarAsync("[sAssetManagement].[pAssetIssueUpdate]", System.Data.CommandType.StoredProcedure,
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                                clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,AssetMasterData.OrgId.ToString()),
                                                            clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, AssetMasterData.CreatedUserId.ToString()),
                                                            clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, AssetMasterData.StoreLocationId.ToString()),
                                                                clConnObj.GetSqlParam("@rAssetIssueXML", System.Data.SqlDbType.NVarChar, AssetMasterData.AssetIssueReturnXML ?? ""),});


                Result = Convert.ToInt32(iResult);
            }
            catch (Exception ex)
            {
                // The exception is swallowed here too, so any failure comes back as 0.
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Searches issued items by store location, organisation, location, id, code, employee,
        /// category, title, and both issue-date and return-date ranges. The organisation sent is
        /// AssetMasterData.OrgId. Null Code and Title become empty strings, while CategoryId is
        /// bound as VarChar.
        /// </summary>
        public async Task<List<AssetIssueReturn>> Get(int orgId, AssetIssueReturn AssetMasterData)
        {
            List<AssetIssueReturn> assetMastersList = new List<AssetIssueReturn>();
            try
            {
                // Each date is formatted as a two-digit day, two-digit month and four-digit year
                // joined by slashes, with no time part, before being bound as DateTime. This is a
                // different path from the Common.ConvertDateToString call used in the other asset
                // classes.
                var _assetmastersList = await clConnObj.ExecuteSQLAsync<AssetIssueReturn>("[sAssetManagement].[pAssetIssuedItemsGet]", System.Data.CommandType.StoredProcedure,
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                            clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, AssetMasterData.StoreLocationId.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, AssetMasterData.OrgId.ToString()),
                                                            clConnObj.GetSqlParam("@rLocationId",System.Data.SqlDbType.Int, AssetMasterData.LocationId.ToString()),
                                                            clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.Int,AssetMasterData.Id.ToString()),
                                                            clConnObj.GetSqlParam("@rCode",System.Data.SqlDbType.VarChar,AssetMasterData.Code??""),
                                                            clConnObj.GetSqlParam("@rEmployeeId",System.Data.SqlDbType.BigInt, AssetMasterData.EmployeeId.ToString()),
                                                            clConnObj.GetSqlParam("@rFromIssueDate",System.Data.SqlDbType.DateTime, AssetMasterData.FromIssueDate.ToString("dd/MM/yyyy")),
                                                            clConnObj.GetSqlParam("@rToIssueDate",System.Data.SqlDbType.DateTime, AssetMasterData.ToIssueDate.ToString("dd/MM/yyyy")),
                                                            clConnObj.GetSqlParam("@rFromReturnDate",System.Data.SqlDbType.DateTime, AssetMasterData.FromReturnDate.ToString("dd/MM/yyyy")),
                                                            clConnObj.GetSqlParam("@rToReturnDate",System.Data.SqlDbType.DateTime, AssetMasterData.ToReturnDate.ToString("dd/MM/yyyy")),
                                                            clConnObj.GetSqlParam("@rAssetCategoryId",System.Data.SqlDbType.VarChar, AssetMasterData.CategoryId.ToString()),
                                                            clConnObj.GetSqlParam("@rTitle",System.Data.SqlDbType.VarChar, AssetMasterData.Title??"")});

                // A successful call with no rows gives an empty list, which looks the same as the
                // failure path below.
                assetMastersList = _assetmastersList.ToList();
            }
            catch (Exception ex)
            {
                // Nothing is rethrown here, so the empty list created at the top is returned.
                Log.Error(ex, ex.Message);
            }
            return assetMastersList;
        }
        public async Task<List<AssetIssueReturn>> GetReturnData(AssetIssueReturn AssetMasterData)
        {
            List<AssetIssueReturn> assetMastersList = new List<AssetIssueReturn>();
            try
            {
                var _assetmastersList = await clConnObj.ExecuteSQLAsync<AssetIssueReturn>("[sAssetManagement].[pAssetIssuedItemsGet]", System.Data.CommandType.StoredProcedure,
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                            clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, AssetMasterData.StoreLocationId.ToString()),                                                           
                                                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, AssetMasterData.OrgId.ToString()),
                                                            clConnObj.GetSqlParam("@rIsReturned", System.Data.SqlDbType.Int,"0"),
                                                             clConnObj.GetSqlParam("@rAssetCategoryId", System.Data.SqlDbType.Int, AssetMasterData.CategoryId.ToString()),
                                                           });

                assetMastersList = _assetmastersList.ToList();
            }
            catch (Exception ex)
            {
                // As in the other readers in this class, a failure is logged and an empty list is
                // returned.
                Log.Error(ex, ex.Message);
            }
            return assetMastersList;
        }

    }
}
