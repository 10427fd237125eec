/*
 * Reads stock data for procurement screens from the database. Two methods page through stock
 * status rows by calling stored procedures, and two load the active item main groups and, for one
 * main group, its sub groups with inline parameterised queries. Every method takes the same
 * StockStatusQueryString, reads only the fields it needs, and makes its database call through the
 * clConnObj member. Each wraps its rows in a list object whose StatusCode gives the outcome: 1
 * with the rows on success, 3 when the call succeeded but returned no rows, and -1 when an
 * exception was logged and swallowed.
 */
#region References
using LordeFen.Core;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
#endregion

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// class Stock status DB
    /// </summary>
    public partial class StockStatusDB
    {
        /// <summary>
        /// Used to get stock enquiry list
        /// </summary>
        /// <param name="stockStatusQueryString">StockStatusQueryString</param>
        /// <returns>StockStatusList</returns>
        public async Task<StockStatusList> GetStockEnquiryListAsync(StockStatusQueryString stockStatusQueryString)
        {
            List<StockStatus> StockEnquirySearchList = new List<StockStatus>();
            StockStatusList stockStatusList = new StockStatusList();
            StockEnquirySearchList = new List<StockStatus>();
            DataSet StockEnquirySearchData = null;
            // Runs the pStockStatusGet stored procedure. Filters, sorting and paging are all
            // passed as parameters, so the procedure, not this code, decides which rows and which
            // page come back.
            string strSQL = "[sProcurement].[pStockStatusGet]";

            try
            {
                // Null or empty item code, item name and tag list are bound as an empty string,
                // while ItemNameLike, SortColumnName and GlobalSearch are passed through
                // unchanged. @rStockItemId is always 0 whatever the input. Booleans are bound in
                // two forms: IsCritical, IsFirstAdd and IsActive as bool.ToString() text such as
                // "True", and IsAscendingOrder as "1" or "0".
                IEnumerable<StockStatus> Result = await clConnObj.ExecuteSQLAsync<StockStatus>(strSQL, CommandType.StoredProcedure,
                                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockStatusQueryString.OrgId),
                                              clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, 0),
                                              clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.VarChar, string.IsNullOrEmpty(stockStatusQueryString.StockItemCode) ? "" : stockStatusQueryString.StockItemCode),
                                              clConnObj.GetSqlParam("@rStockItemName", SqlDbType.VarChar, string.IsNullOrEmpty(stockStatusQueryString.StockItemName) ? "" : stockStatusQueryString.StockItemName),
                                              clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, stockStatusQueryString.LocationId),
                                              clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, stockStatusQueryString.StoreLocationId),
                                              clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, stockStatusQueryString.MainGroupId),
                                              clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, stockStatusQueryString.SubGroupId),
                                              clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, stockStatusQueryString.UserId.ToString()),
                                              clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, stockStatusQueryString.IsCritical.ToString()),
                                              clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, stockStatusQueryString.IsFirstAdd.ToString()),
                                              clConnObj.GetSqlParam("@rItemCatagory", SqlDbType.Int, stockStatusQueryString.ItemCatagoryId),
                                              clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, stockStatusQueryString.VendorId),
                                              clConnObj.GetSqlParam("@rItemName", SqlDbType.VarChar, stockStatusQueryString.ItemNameLike),
                                              clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, stockStatusQueryString.IsActive.ToString()),
                                              clConnObj.GetSqlParam("@rTagIds", SqlDbType.VarChar, string.IsNullOrEmpty(stockStatusQueryString.TagList) ? "" : stockStatusQueryString.TagList),
                                              clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, stockStatusQueryString.SortColumnName),
                                              clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, stockStatusQueryString.IsAscendingOrder ? "1" : "0"),
                                              clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, stockStatusQueryString.PageNumber.ToString()),
                                              clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, stockStatusQueryString.PageSize.ToString()),
                                              clConnObj.GetSqlParam("@rFilterValue", SqlDbType.Int, stockStatusQueryString.FilterValue.ToString()),
                                              clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, stockStatusQueryString.GlobalSearch)
                                              );

                // ToList runs inside the awaited task, so the rows are materialised before
                // StockEnquirySearchList is read below. An exception from enumeration or ToDataSet
                // comes back through the await and is handled by the catch block.
                await Task.Run(async () =>
                {
                    StockEnquirySearchList = Result.ToList();
                    StockEnquirySearchData = await clConnObj.ToDataSet(StockEnquirySearchList.ToArray());
                });

                // StatusCode 1 is set here and changed to 3 below if the list is empty, so an
                // empty result still carries the empty list in StockStatusListOut.
                stockStatusList.StatusCode = 1;
                stockStatusList.StatusMessage = "Success";
                stockStatusList.StockStatusListOut = StockEnquirySearchList;
            }
            catch (Exception ee)
            {
                // Any failure is logged with its exception and reported as StatusCode -1 with a
                // generic message. The early return skips the empty-list check, so a failure never
                // reads as 3.
                Log.Error(ee, ee.Message);
                stockStatusList.StatusCode = -1;
                stockStatusList.StatusMessage = "Request failure, please contact to system administrator.";
                return stockStatusList;
            }
            // Reached only after a successful call. For example, a page request that returns 0
            // rows ends with StatusCode 3 and "No Record Found", while one that returns 25 rows
            // keeps StatusCode 1 and "Success".
            if (StockEnquirySearchList.Count() <= 0)
            {
                stockStatusList.StatusCode = 3;
                stockStatusList.StatusMessage = "No Record Found";
                return stockStatusList;
            }

            return stockStatusList;
        }

        /// <summary>
        /// Used to get stock status expiry list
        /// </summary>
        /// <param name="stockStatusQueryString">StockStatusQueryString</param>
        /// <returns>StockStatusList</returns>
        public async Task<StockStatusList> GetStockStatusExpiryListAsync(StockStatusQueryString stockStatusQueryString)
        {
            List<StockStatus> StockEnquirySearchList = new List<StockStatus>();
            StockStatusList stockStatusList = new StockStatusList();
            StockEnquirySearchList = new List<StockStatus>();
            DataSet StockEnquirySearchData = null;
            // Same flow as GetStockEnquiryListAsync, but against pStockStatusExpiryGet. It adds
            // @rDays and leaves out the critical, first-add, category, vendor, item-name, active
            // and filter-value parameters.
            string strSQL = "[sProcurement].[pStockStatusExpiryGet]";

            try
            {
                // Unlike the enquiry call, OrgId and StoreLocationId are bound here as BigInt from
                // their string form, and LocationId as Int from its string. @rStockItemId is again
                // fixed at 0, and Days is passed as given. Null or empty code, name and tag list
                // become an empty string.
                IEnumerable<StockStatus> Result = await clConnObj.ExecuteSQLAsync<StockStatus>(strSQL, CommandType.StoredProcedure,
                                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, stockStatusQueryString.OrgId.ToString()),
                                              clConnObj.GetSqlParam("@rStorelocation", SqlDbType.BigInt, stockStatusQueryString.StoreLocationId.ToString()),
                                              clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, stockStatusQueryString.LocationId.ToString()),
                                              clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, 0),
                                              clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.VarChar, string.IsNullOrEmpty(stockStatusQueryString.StockItemCode) ? "" : stockStatusQueryString.StockItemCode),
                                              clConnObj.GetSqlParam("@rStockItemName", SqlDbType.VarChar, string.IsNullOrEmpty(stockStatusQueryString.StockItemName) ? "" : stockStatusQueryString.StockItemName),
                                              clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, stockStatusQueryString.MainGroupId),
                                              clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, stockStatusQueryString.SubGroupId),
                                              clConnObj.GetSqlParam("@rDays", SqlDbType.Int, stockStatusQueryString.Days),
                                              clConnObj.GetSqlParam("@rTagIds", SqlDbType.VarChar, string.IsNullOrEmpty(stockStatusQueryString.TagList) ? "" : stockStatusQueryString.TagList.ToString()),
                                              clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar,  stockStatusQueryString.SortColumnName),
                                              clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit,  stockStatusQueryString.IsAscendingOrder ? "1" : "0"),
                                              clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, stockStatusQueryString.PageNumber.ToString()),
                                              clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, stockStatusQueryString.PageSize.ToString()),
                                              clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar,  stockStatusQueryString.GlobalSearch),
                                              clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, stockStatusQueryString.UserId.ToString())
                                              );

                // The rows are materialised inside the awaited task, so the count check below sees
                // the final list.
                await Task.Run(async () =>
                {
                    StockEnquirySearchList = Result.ToList();
                    StockEnquirySearchData = await clConnObj.ToDataSet(StockEnquirySearchList.ToArray());
                });

                stockStatusList.StatusCode = 1;
                stockStatusList.StatusMessage = "Success";
                stockStatusList.StockStatusListOut = StockEnquirySearchList;
            }
            catch (Exception ee)
            {
                Log.Error(ee, ee.Message);
                stockStatusList.StatusCode = -1;
                stockStatusList.StatusMessage = "Request failure, please contact to system administrator.";
                return stockStatusList;
            }
            // Zero rows after a successful call turn StatusCode 1 into 3. An exception has already
            // returned -1 above.
            if (StockEnquirySearchList.Count() <= 0)
            {
                stockStatusList.StatusCode = 3;
                stockStatusList.StatusMessage = "No Record Found";
                return stockStatusList;
            }

            return stockStatusList;
        }

        /// <summary>
        /// Used to get stock main group
        /// </summary>
        /// <param name="stockStatusQueryString">StockStatusQueryString</param>
        /// <returns>ItemMasterList</returns>
        public async Task<ItemMasterList> GetStockMainGroupAsync(StockStatusQueryString stockStatusQueryString)
        {
            List<ItemMaster> ItemMasterOutList = new List<ItemMaster>();
            ItemMasterList itemMasterList = new ItemMasterList();
            ItemMasterOutList = new List<ItemMaster>();
            DataSet ItemMasterData = null;
            // The inline query binds @OrgId instead of concatenating input. It returns only rows
            // with IsObsolete = 0 for the caller's organisation, ordered by Title ascending. It
            // selects only Id and Title, so those are the only columns DataSetToList has to fill
            // ItemMaster from.
            string strSQL = "select Id,Title from sIp.tItemMainGroupMaster where IsObsolete = 0 and OrgId = @OrgId Order by Title asc";

            try
            {
                // Only OrgId is read from the query string; the paging, sorting and search fields
                // are ignored here.
                DataSet ds = await clConnObj.getDataSetAsync(strSQL, CommandType.Text,
                                   clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, stockStatusQueryString.OrgId));

                // The DataSet is converted into ItemMaster objects inside the awaited task. A
                // conversion error is rethrown by the await and handled by the catch below.
                await Task.Run(() =>
                {
                    ItemMasterData = ds;
                    ItemMasterOutList = clConnObj.DataSetToList<ItemMaster>(ds);
                });

                itemMasterList.StatusCode = 1;
                itemMasterList.StatusMessage = "Success";
                itemMasterList.ItemMasterListOut = ItemMasterOutList;
            }
            catch (Exception ee)
            {
                // Errors give StatusCode -1 and return before the empty check runs.
                Log.Error(ee, ee.Message);
                itemMasterList.StatusCode = -1;
                itemMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return itemMasterList;
            }
            // An organisation with no active main groups gets StatusCode 3, with ItemMasterListOut
            // already set to the empty list.
            if (ItemMasterOutList.Count() <= 0)
            {
                itemMasterList.StatusCode = 3;
                itemMasterList.StatusMessage = "No Record Found";
                return itemMasterList;
            }

            return itemMasterList;
        }

        /// <summary>
        /// Used to get stock sub group
        /// </summary>
        /// <param name="stockStatusQueryString">StockStatusQueryString</param>
        /// <returns>ItemMasterList</returns>
        public async Task<ItemMasterList> GetStockSubGroupAsync(StockStatusQueryString stockStatusQueryString)
        {
            List<ItemMaster> ItemMasterOutList = new List<ItemMaster>();
            ItemMasterList itemMasterList = new ItemMasterList();
            ItemMasterOutList = new List<ItemMaster>();
            DataSet ItemMasterData = null;
            // Same as the main-group query, plus a match on ItemMainGroupId, so the result is
            // limited to one main group of one organisation. For example, MainGroupId 4 with OrgId
            // 1 returns only non-obsolete sub groups under group 4 for organisation 1, sorted by
            // Title.
            string strSQL = "select Id,Title from sIp.tItemSubGroupMaster where IsObsolete = 0 and ItemMainGroupId=@MainGroupId  and OrgId = @OrgId Order by Title asc";

            try
            {
                // Only MainGroupId and OrgId are read from the query string. Each value is bound
                // under the parameter name used in the SQL text.
                DataSet ds = await clConnObj.getDataSetAsync(strSQL, CommandType.Text,
                                   clConnObj.GetSqlParam("@MainGroupId", SqlDbType.Int, stockStatusQueryString.MainGroupId),
                                   clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, stockStatusQueryString.OrgId));

                // The conversion runs inside the awaited task, so ItemMasterOutList holds the
                // converted rows before the status is set.
                await Task.Run(() =>
                {
                    ItemMasterData = ds;
                    ItemMasterOutList = clConnObj.DataSetToList<ItemMaster>(ds);
                });

                itemMasterList.StatusCode = 1;
                itemMasterList.StatusMessage = "Success";
                itemMasterList.ItemMasterListOut = ItemMasterOutList;
            }
            catch (Exception ee)
            {
                // Errors give StatusCode -1 and return before the empty check runs.
                Log.Error(ee, ee.Message);
                itemMasterList.StatusCode = -1;
                itemMasterList.StatusMessage = "Request failure, please contact to system administrator.";
                return itemMasterList;
            }
            // A main group with no active sub groups, or an Id that matches nothing, returns no
            // rows and so StatusCode 3, not an error.
            if (ItemMasterOutList.Count() <= 0)
            {
                itemMasterList.StatusCode = 3;
                itemMasterList.StatusMessage = "No Record Found";
                return itemMasterList;
            }

            return itemMasterList;
        }

    }
}
