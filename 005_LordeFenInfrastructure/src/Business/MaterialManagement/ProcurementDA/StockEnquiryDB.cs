/*
 * Reads stock status, stock enquiry and stock batch data, and updates or deletes single batches,
 * mostly through stored procedures and once through an inline SQL query, all run via clConn. Each
 * method builds its parameters from a StockStatus or StockEnquiry filter object, the session's
 * user profile or plain arguments. It then awaits one database call and returns either a list of
 * StockStatus rows or a raw DataSet. Every method catches any exception, logs it with Serilog and
 * returns the empty list or DataSet it created before the call, so a failed call looks the same to
 * the caller as an empty result. The class keeps no state between calls beyond the injected
 * connection options.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class StockEnquiryDB
    {
        #region CONSTRUCTOR

        /// <summary>
        /// Injected connection string options and the only field the class has; clConnObj reads it
        /// every time a connection helper is built.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public StockEnquiryDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access builds a new clConn from the stored options, so every GetSqlParam call and
        /// every query in a method gets its own instance and nothing is cached or shared.
        /// </summary>
        clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #endregion

        public async Task<List<StockStatus>> GetStockStatusSearch(int orgId, StockStatus StockEnquiryData)
        {
            // Created before the try so the caller gets an empty list rather than null when the
            // call throws.
            List<StockStatus> StockEnquirySearchList = new List<StockStatus>(); 
            try
            {
                // A null StockItemCode or StockItemName becomes "". BatchName and ItemNameLike are
                // passed as they stand. Days is passed as its own value rather than as a string.
                // ExpiryDate is first turned into text by Common.ConvertTimeToString.
                StockEnquirySearchList = (await clConnObj.ExecuteSQLAsync<StockStatus>("sProcurement.pOtherStockStatusGet", CommandType.StoredProcedure
                       , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())
                       , clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, StockEnquiryData.StoreLocationId.ToString())
                       , clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, StockEnquiryData.LocationId.ToString())
                       , clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, "0")
                       , clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, StockEnquiryData.StockItemCode == null ? "" : StockEnquiryData.StockItemCode)
                       , clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, StockEnquiryData.StockItemName == null ? "" : StockEnquiryData.StockItemName)
                       , clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, StockEnquiryData.MainGroupId.ToString())
                       , clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, StockEnquiryData.SubGroupId.ToString())
                       , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                       , clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, StockEnquiryData.IsCritical.ToString())
                       , clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, StockEnquiryData.IsFirstAdd.ToString())
                       , clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, StockEnquiryData.IsActive.ToString())
                       , clConnObj.GetSqlParam("@rItemCatagory", SqlDbType.Int, StockEnquiryData.ItemCatagoryId.ToString())
                       , clConnObj.GetSqlParam("@rOtherLocationSourceTypeId", SqlDbType.SmallInt, StockEnquiryData.OtherLocationSourceTypeId.ToString())
                       , clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.Int, StockEnquiryData.OtherLocationSourceId.ToString())
                       , clConnObj.GetSqlParam("@rBatchName", SqlDbType.NVarChar, StockEnquiryData.BatchName)                       
                       , clConnObj.GetSqlParam("@rDays", SqlDbType.Int, StockEnquiryData.Days)
                       , clConnObj.GetSqlParam("@rExpiryDate", SqlDbType.Date, Common.ConvertTimeToString(StockEnquiryData.ExpiryDate))
                       , clConnObj.GetSqlParam("@rItemName", SqlDbType.NVarChar, StockEnquiryData.ItemNameLike))).ToList<StockStatus>();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so execution falls through to return
                // whatever list is held at this point.
                Log.Error(ex, ex.Message);
            }

            return StockEnquirySearchList;
        }

        public async Task<List<StockStatus>> GetOtherStockNearExpirySearch(int monthId)
        {
            List<StockStatus> StockEnquirySearchList = new List<StockStatus>();
            try
            {
                StockEnquirySearchList = (await clConnObj.ExecuteSQLAsync<StockStatus>("sProcurement.pOtherStockStatusNearExpiryGet", CommandType.StoredProcedure
                         , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                         , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                         , clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, monthId)
                         )).ToList<StockStatus>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return StockEnquirySearchList;
        }

        public async Task<List<StockStatus>> GetStockStatusSearchData(int orgId, StockStatus StockEnquiryData)
        {
            List<StockStatus> StockStatusList = new List<StockStatus>();
            try
            {
                // Null text filters become "", so the procedure always receives a value. For
                // example, a null TagList sends string.Empty as @rTagIds, and a null ItemNameLike
                // sends "" as @rItemName.
                StockStatusList = (await clConnObj.ExecuteSQLAsync<StockStatus>("[sProcurement].[pStockStatusGet]", CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                       clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, StockEnquiryData.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, StockEnquiryData.LocationId.ToString()),
                       clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, "0"),
                       clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, StockEnquiryData.StockItemCode == null ? "" : StockEnquiryData.StockItemCode),
                       clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, StockEnquiryData.StockItemName == null ? "" : StockEnquiryData.StockItemName),
                       clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, StockEnquiryData.MainGroupId.ToString()),
                       clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, StockEnquiryData.SubGroupId.ToString()),
                       clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                       clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, StockEnquiryData.IsCritical.ToString()),
                       clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, StockEnquiryData.IsFirstAdd.ToString()),
                       clConnObj.GetSqlParam("@rItemCatagory", SqlDbType.Int, StockEnquiryData.ItemCatagoryId.ToString()),
                       clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, StockEnquiryData.VendorId.ToString()),
                       clConnObj.GetSqlParam("@rItemName", SqlDbType.NVarChar, StockEnquiryData.ItemNameLike == null ? "" : (StockEnquiryData.ItemNameLike).Replace("'", "''")),                       
                       clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, StockEnquiryData.IsActive.ToString())
                       , StockEnquiryData.TagList != null ? clConnObj.GetSqlParam("@rTagIds", SqlDbType.NVarChar, StockEnquiryData.TagList) : clConnObj.GetSqlParam("@rTagIds", SqlDbType.NVarChar, string.Empty)
                       )).ToList<StockStatus>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return StockStatusList;
        }
        /// <summary>
        /// Stock enquiry search returning the procedure's raw DataSet. The department filter is the
        /// session user's StoreLocationId, not anything in StockEnquiryData, while the user id
        /// comes from the filter object.
        /// </summary>
        public async Task<DataSet> GetStockEnquirySearchData(int orgId, StockEnquiry StockEnquiryData)
        {
            DataSet ds = new DataSet();
            try
            {
                // StockItem may be null. Code and name then become "", @rLocationId becomes "" and
                // @rInActive becomes "0". A negative LocationId also sends "": for example, -1
                // sends "" while 0 sends "0".
                ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockEnquirySearchGet]", CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                       clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, "0"),
                       clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, StockEnquiryData.StockItem == null || StockEnquiryData.StockItem.StockItemCode == null ? "" : StockEnquiryData.StockItem.StockItemCode),
                       clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, StockEnquiryData.StockItem == null || StockEnquiryData.StockItem.StockItemName == null ? "" : StockEnquiryData.StockItem.StockItemName),
                       clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, StockEnquiryData.UserId.ToString()),
                       clConnObj.GetSqlParam("@rItemName", SqlDbType.NVarChar, StockEnquiryData.ItemNameLike == null ? "" : (StockEnquiryData.ItemNameLike).Replace("'", "''")),
                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, StockEnquiryData.StockItem == null || StockEnquiryData.StockItem.LocationId < 0 ? "" : StockEnquiryData.StockItem.LocationId.ToString()),
                       clConnObj.GetSqlParam("@rInActive", SqlDbType.Int, StockEnquiryData.StockItem != null && StockEnquiryData.StockItem.InActive.ToString() != null ? StockEnquiryData.StockItem.InActive.ToString() : "0")
                       );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }
        /// <summary>
        /// Builds exactly the same parameter set as GetStockEnquirySearchData and differs only in
        /// calling pStockEnquiryDetailExport. A filter added to one method needs adding to the
        /// other if both are to stay aligned.
        /// </summary>
        public async Task<DataSet> GetStockEnquiryExportData(int orgId, StockEnquiry StockEnquiryData)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockEnquiryDetailExport]", CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                       clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, "0"),
                       clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, StockEnquiryData.StockItem == null || StockEnquiryData.StockItem.StockItemCode == null ? "" : StockEnquiryData.StockItem.StockItemCode),
                       clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, StockEnquiryData.StockItem == null || StockEnquiryData.StockItem.StockItemName == null ? "" : StockEnquiryData.StockItem.StockItemName),
                       clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, StockEnquiryData.UserId.ToString()),
                       clConnObj.GetSqlParam("@rItemName", SqlDbType.NVarChar, StockEnquiryData.ItemNameLike == null ? "" : (StockEnquiryData.ItemNameLike).Replace("'", "''")),
                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, StockEnquiryData.StockItem == null || StockEnquiryData.StockItem.LocationId < 0 ? "" : StockEnquiryData.StockItem.LocationId.ToString()),
                       clConnObj.GetSqlParam("@rInActive", SqlDbType.Int, StockEnquiryData.StockItem != null && StockEnquiryData.StockItem.InActive.ToString() != null ? StockEnquiryData.StockItem.InActive.ToString() : "0")
                       );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }
        /// <summary>
        /// Detail rows for one department, where the caller supplies the department id directly
        /// instead of it coming from the session. A null ItemCode or ItemName is sent as "".
        /// </summary>
        public async Task<DataSet> GetStockEnquiryDetailList(int orgId, int DeptId, string ItemCode, string ItemName)
        {
            DataSet ds = new DataSet();
            try
            {              

                ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockEnquiryDetailGet]", CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                       clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, DeptId.ToString()), 
                       clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, ItemCode == null ? "" : ItemCode),
                       clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, ItemName == null ? "" : ItemName));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }
        public async Task<List<StockStatus>> GetStockSearchData(int orgId, StockStatus StockEnquiryData)
        {
            List<StockStatus> StockStatusList = new List<StockStatus>();
            try
            {
                var customMapFields = new Dictionary<string, string> {
                    {"ExpiryDate", "FormatedExpiryDate1"},    // mapping with Property
                    {"IsbatchWiseTracking", "IsBatchWiseTracking"}
                };
                clConnObj.customMapper<StockStatus>(customMapFields);

                // Null code, name, batch and item-name filters are each replaced by "" before the
                // call. The bit flags go in as "True" or "False".
                StockStatusList = (await clConnObj.ExecuteSQLAsync<StockStatus>("sProcurement.pStockStatusBatchGet", CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId)
                        , clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, StockEnquiryData.StoreLocationId.ToString())
                        , clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, StockEnquiryData.LocationId.ToString())
                        , clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, "0")
                        , clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, StockEnquiryData.StockItemCode == null ? "" : StockEnquiryData.StockItemCode)
                        , clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, StockEnquiryData.StockItemName == null ? "" : StockEnquiryData.StockItemName)
                        , clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, StockEnquiryData.MainGroupId.ToString())
                        , clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, StockEnquiryData.SubGroupId.ToString())
                        , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, StockEnquiryData.UserId.ToString())
                        , clConnObj.GetSqlParam("@rIsCritical", SqlDbType.Bit, StockEnquiryData.IsCritical.ToString())
                        , clConnObj.GetSqlParam("@rIsFirstAdd", SqlDbType.Bit, StockEnquiryData.IsFirstAdd.ToString())
                        , clConnObj.GetSqlParam("@rItemCatagory", SqlDbType.Int, StockEnquiryData.ItemCatagoryId.ToString())
                        , clConnObj.GetSqlParam("@rBatch", SqlDbType.NVarChar, StockEnquiryData.BatchName == null ? "" : StockEnquiryData.BatchName)
                        , clConnObj.GetSqlParam("@rDate", SqlDbType.DateTime, Common.ConvertTimeToString(StockEnquiryData.ExpiryDate))
                        , clConnObj.GetSqlParam("@rItemName", SqlDbType.NVarChar, StockEnquiryData.ItemNameLike == null ? "" : (StockEnquiryData.ItemNameLike).Replace("'", "''"))
                        , clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, StockEnquiryData.IsActive.ToString())
                       )).ToList<StockStatus>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockStatusList;
        }
        #region Batch

        /// <summary>
        /// Expiry listing through pStockStatusExpiryGet, filtered by store location, location,
        /// groups, tag list and a day count. StockItemCode, StockItemName and TagList are passed
        /// with no null-to-empty substitution, unlike the other searches in this class.
        /// </summary>
        public async Task<List<StockStatus>> GetStockStatusForExpireData(int orgId, StockStatus StockEnquiryData)
        {
            List<StockStatus> StockStatusList = new List<StockStatus>();
            try
            {
                var customMapFields = new Dictionary<string, string> {
                    {"DepartmentId", "StoreLocationId"},    // mapping with Property
                    {"GoodsReceiptNoteBatchId", "StockBatchId"}
                };
                clConnObj.customMapper<StockStatus>(customMapFields);
                // Days is converted with ToString, and @rStockItemId is fixed at "0" as in every
                // search here.
                StockStatusList = (await clConnObj.ExecuteSQLAsync<StockStatus>("[sProcurement].[pStockStatusExpiryGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                   clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, StockEnquiryData.StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, StockEnquiryData.LocationId.ToString()),
                   clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, "0"),
                   clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, StockEnquiryData.StockItemCode),
                   clConnObj.GetSqlParam("@rStockItemName", SqlDbType.NVarChar, StockEnquiryData.StockItemName),
                   clConnObj.GetSqlParam("@rMainGroup", SqlDbType.Int, StockEnquiryData.MainGroupId.ToString()),
                   clConnObj.GetSqlParam("@rSubGroup", SqlDbType.Int, StockEnquiryData.SubGroupId.ToString()),
                   clConnObj.GetSqlParam("@rDays", SqlDbType.Int, StockEnquiryData.Days.ToString()),
                          clConnObj.GetSqlParam("@rTagIds", SqlDbType.NVarChar, StockEnquiryData.TagList)
                   )).ToList<StockStatus>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return StockStatusList;
        }

        /// <summary>
        /// Changes one batch's number and expiry date. The batch is identified by stock item, store
        /// location and batch id. A null BatchName is sent as "", and the DataSet holds whatever
        /// pStockBatchUpdate returns.
        /// </summary>
        public async Task<DataSet> UpdateStockData(StockStatus stockStatus)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sProcurement.pStockBatchUpdate", CommandType.StoredProcedure,
                           clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, stockStatus.StockItemId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, stockStatus.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rStockBatchId", SqlDbType.Int, stockStatus.StockBatchId.ToString()),
                           clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, stockStatus.BatchName == null ? "" : stockStatus.BatchName),
                           clConnObj.GetSqlParam("@rExpiryDate", SqlDbType.DateTime, Common.ConvertTimeToString(stockStatus.ExpiryDate))
                           );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }
        /// <summary>
        /// Looks for other batches of the same stock item that already use this batch number. Any
        /// row in the result means a clash, and an empty table means the number is free. BatchName
        /// must not be null: Trim would throw inside the try, and the caller would then receive the
        /// empty DataSet.
        /// </summary>
        public async Task<DataSet> Validate(StockStatus stockStatus)
        {
            DataSet ds = new DataSet();
            try
            {
                // Matches case-insensitively by upper-casing the stored Number on the server and
                // the input on the client. Null numbers and a single space are left out, and the
                // batch being edited is left out by its own id. For example, input " ab12" becomes
                // "AB12" and matches a stored "Ab12" on another batch of the same item. Grouping
                // by id yields one row for each matching batch id.
                string querySql= "select Count(*),Id from sProcurement.tStockBatch where StockItemId = @rStockItemId "
                            + " and Number is not null and Number not in (' ') and Upper(Number)=@rNumber "
                            + " and id Not in (@rStockBatchId)"
                            + " group by id";
                // The batch number is sent as VarChar after Trim and ToUpper, so it compares with
                // Upper(Number) on the same terms.
                ds = await clConnObj.getDataSetAsync(querySql, CommandType.Text, 
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, stockStatus.StockItemId.ToString()),
                                            clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, stockStatus.BatchName.Trim().ToUpper()),
                                            clConnObj.GetSqlParam("@rStockBatchId", SqlDbType.BigInt, stockStatus.StockBatchId.ToString())
                                            );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Deletes one batch, identified by org, stock item, store location and batch id, all taken
        /// from the StockStatus argument rather than the session. The DataSet carries whatever
        /// pStockBatchDelete returns.
        /// </summary>
        public async Task<DataSet> DeleteStockData(StockStatus stockStatus)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sProcurement.pStockBatchDelete", CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockStatus.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, stockStatus.StockItemId.ToString()),
                           clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, stockStatus.StoreLocationId.ToString()),
                           clConnObj.GetSqlParam("@rStockBatchId", SqlDbType.Int, stockStatus.StockBatchId.ToString())
                           );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }
        #endregion
    }
}
