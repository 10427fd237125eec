/*
 * Runs the stock live-data stored procedure with filter, sort and paging values taken from a
 * StockStatusQueryString, and wraps the returned rows in a StockStatusList with a status code. The
 * status codes are 1 when rows come back, 3 when the call succeeds with no rows, and -1 when
 * anything throws. An exception is logged, and a generic message goes back instead of the error
 * text.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using System.Data;
using System.Reflection.Emit;
using System.Security.Cryptography;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public partial class StockStatusDB
    {
        /// <summary>
        /// The caller reads the outcome from StatusCode rather than from an exception, because
        /// every failure inside the call is caught and turned into a result object.
        /// </summary>
        public async Task<StockStatusList> GetStockstatus(StockStatusQueryString stockStatusQueryString)
        {
            StockStatusList StockStatusList = new StockStatusList();
            List<StockStatus> StockEnquirySearchList = new List<StockStatus>();
            DataTable StockEnquirySearchData = null;

            try
            {
                // Null or empty text filters are sent as "" rather than null. The stock item id is
                // always sent as 0. Item name filters on code, name, item name and tags, and
                // group, category and vendor ids, are passed as given. Single quotes in
                // ItemNameLike are doubled, so O'Neil is sent as O''Neil.
                var result = await clConnObj.ExecuteSQLAsync<StockStatus>("sProcurement.pStockLiveDataGet", CommandType.StoredProcedure,
                                      clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, stockStatusQueryString.OrgId.ToString()),
                                      clConnObj.GetSqlParam("@rStorelocation", System.Data.SqlDbType.BigInt, stockStatusQueryString.StoreLocationId.ToString()),
                                      clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.NVarChar, stockStatusQueryString.LocationId),
                                      clConnObj.GetSqlParam("@rStockItemId", System.Data.SqlDbType.Int, 0),
                                      clConnObj.GetSqlParam("@rStockItemCode", System.Data.SqlDbType.VarChar, string.IsNullOrEmpty(stockStatusQueryString.StockItemCode) ? "" : stockStatusQueryString.StockItemCode),
                                       clConnObj.GetSqlParam("@rStockItemName", System.Data.SqlDbType.VarChar, string.IsNullOrEmpty(stockStatusQueryString.StockItemName) ? "" : stockStatusQueryString.StockItemName),
                                      clConnObj.GetSqlParam("@rMainGroup", System.Data.SqlDbType.Int, stockStatusQueryString.MainGroupId),
                                      clConnObj.GetSqlParam("@rSubGroup", System.Data.SqlDbType.Int, stockStatusQueryString.SubGroupId),
                                     clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, stockStatusQueryString.UserId.ToString()),
                                      clConnObj.GetSqlParam("@rIsCritical", System.Data.SqlDbType.Bit, stockStatusQueryString.IsCritical.ToString()),
                                      clConnObj.GetSqlParam("@rIsFirstAdd", System.Data.SqlDbType.Bit, stockStatusQueryString.IsFirstAdd.ToString()),
                                       clConnObj.GetSqlParam("@rItemCatagory", System.Data.SqlDbType.Int, stockStatusQueryString.ItemCatagoryId),
                                      clConnObj.GetSqlParam("@rVendorId", System.Data.SqlDbType.Int, stockStatusQueryString.VendorId),
                                      clConnObj.GetSqlParam("@rItemName", System.Data.SqlDbType.VarChar, string.IsNullOrEmpty(stockStatusQueryString.ItemNameLike) ? "" : stockStatusQueryString.ItemNameLike.Replace("'", "''")),
                                      clConnObj.GetSqlParam("@rIsActive", System.Data.SqlDbType.Bit, stockStatusQueryString.IsActive.ToString()),
                                      clConnObj.GetSqlParam("@rTagIds", System.Data.SqlDbType.VarChar, string.IsNullOrEmpty(stockStatusQueryString.TagList) ? "" : stockStatusQueryString.TagList.ToString()),
                                      //Searchcritaria
                                      clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, stockStatusQueryString.SortColumnName),
                                      clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, stockStatusQueryString.IsAscendingOrder? "1" : "0" ),
                                      clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, stockStatusQueryString.PageNumber.ToString()),
                                      clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, stockStatusQueryString.PageSize.ToString())
                                      , clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, stockStatusQueryString.GlobalSearch));
                // Copies the returned rows into a list, so the emptiness check below can use
                // Count.
                await Task.Run(() =>
                {
                    StockEnquirySearchList = result.ToList();
                }
                );
                // Success is set before the emptiness check. An empty result later replaces code 1
                // with code 3, but StockStatusListOut keeps the empty list.
                StockStatusList.StatusCode = 1;
                StockStatusList.StatusMessage = "Success";
                StockStatusList.StockStatusListOut = StockEnquirySearchList;

            }
            catch (Exception e)
            {

                // Only the log gets the exception details. StockStatusListOut is left at whatever
                // the new StockStatusList holds by default.
                Serilog.Log.Error(e, e.Message);
                StockStatusList.StatusCode = -1;
                StockStatusList.StatusMessage = "Request failure, please contact to system administrator.";
                return StockStatusList;
            }

            // This check is reached only after a successful call, because the catch block returns
            // early. Zero rows give code 3, for example when a filter matches nothing or
            // PageNumber is past the last page.
            if (StockEnquirySearchList.Count <= 0)
            {
                StockStatusList.StatusCode = 3;
                StockStatusList.StatusMessage = "No Record Found";
                return StockStatusList;
            }


            // Reached only when at least one row came back, so the result still carries code 1 and
            // the row list.
            return StockStatusList;

        }
    }
}
