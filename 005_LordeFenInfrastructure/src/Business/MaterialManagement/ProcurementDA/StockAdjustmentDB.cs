/*
 * Handles stock adjustments: it loads the reason list, looks up stock items and their batches,
 * searches and reads saved adjustments, validates spreadsheet imports and posts new adjustments
 * through stored procedures. Queries run through clConn or through GoodsReceiptNoteDB and
 * StockTakeCycleDB, and each of these is built from the injected connection strings. Organisation,
 * store location, location and user ids come from SecuritySession.UserProfile rather than from
 * parameters, so a signed-in session must exist before any database method is called. Item lookups
 * pass from GetserviceItemDetails to GetItemDetails and then GetBatchDropDownCondition. LoadImport
 * reuses AdjustmentNoChanged, which reaches GetAdjustmentDetail through GetAdjustmentDetails.
 * Every public database method logs its own exceptions with Serilog and returns what it had built
 * so far.
 */
#region References
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using Microsoft.Extensions.Options;
using System.Text.Json;
using System.Net.Http;
using System.Collections;
#endregion

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Holds no per-request state apart from the injected options. All scoping by organisation and
    /// store is read from the session at call time, so one instance can serve repeated calls.
    /// </summary>
    public class StockAdjustmentDB
    {
        #region Private-Data-Members
        public readonly int _IsFirstLocation;
        /// <summary>
        /// The connection options that are handed to every helper this class creates. The same
        /// options are shared by clConn, GoodsReceiptNoteDB and StockTakeCycleDB.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the options. No connection or helper object is created here; each one is
        /// built when a property below is first read in a call.
        /// </summary>
        public StockAdjustmentDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns a fresh clConn on every access. A method that calls clConnObj.GetSqlParam
        /// several times and then ExecuteSQLAsync is working with several separate instances, so no
        /// state is shared between those calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Builds a new GoodsReceiptNoteDB on each access. It is used here only for
        /// GetStockBatchData, the batch lookup shared by the item and batch dropdown methods.
        /// </summary>
        private GoodsReceiptNoteDB _goodsReceiptNoteDB
        {
            get { return new GoodsReceiptNoteDB(strConnectionString); }
        }
        /// <summary>
        /// Builds a new StockTakeCycleDB on each access. ExpiredMedicineClicked uses it to read the
        /// stock detail rows for a store.
        /// </summary>
        private StockTakeCycleDB _stockTakeCycleDB
        {
            get { return new StockTakeCycleDB(strConnectionString); }
        }
        #endregion

        #region Load Reason DropDown
        /// <summary>
        /// Returns Id and Title pairs for the reason dropdown. An empty list is returned when there
        /// are no matches or when the query throws, so callers cannot tell a failure from an empty
        /// result.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadReasonDropdownLists()
        {
          List<CommonIDTitle<int, string>> CommonIDTitle = new  List<CommonIDTitle<int, string>>();
            try
            {
              
                // The query keeps only reasons that are not obsolete, that belong to category 5
                // and that belong to the session organisation. The category value is written into
                // the SQL text, while the other two values are passed as parameters.
                string str = "select Id,Title from sCommon.tReasonMaster where IsObsolete = @rIsObsolete AND  ReasonCategoryId = 5 AND OrgId = @rOrgId";
                // The Id and Title columns are mapped by name onto the generic CommonIDTitle pair.
                // The false flag is sent as its string form and GetSqlParam handles the Bit
                // typing.
                IEnumerable<CommonIDTitle<int, string>> vCommonIDTitle = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(str, CommandType.Text,
                                                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, (false).ToString()),
                                                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                CommonIDTitle = vCommonIDTitle.ToList();
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonIDTitle;
        }
        #endregion Reason DropDown
        #region ItemCodeTitleChanged
        /// <summary>
        /// Resolves an item typed by code or by title for the adjustment screen. It returns a
        /// StockAdjustment that carries the item detail, the batch lists and the tracking flag.
        /// Validation messages are returned in ResultData1 under key "1" or "2". Nothing is looked
        /// up when locationId is not positive or when both search strings are empty, and then an
        /// empty detail and an empty message dictionary are returned.
        /// </summary>
        public async Task<StockAdjustment> ItemCodeTitleChanged(int locationId, string IsSearchByCode, string IsSearchByTitle)
        {
            StockAdjustment stockAdjustment = new StockAdjustment();
            StockAdjustmentDetail StockAdjustmentDetailData = new StockAdjustmentDetail();
            Dictionary<string, string> keyValuePair = new Dictionary<string, string>();
            StockAdjustmentDetail TempStockAdjustmentDetailData = new StockAdjustmentDetail();
            try
            {
                // At least one of code or title must be non-empty. Both strings are trimmed before
                // they are sent to the item lookup.
                if (locationId > 0 && (!string.IsNullOrEmpty(IsSearchByCode) || !string.IsNullOrEmpty(IsSearchByTitle)))
                {
                    // This first lookup only confirms that the item exists and supplies the stock
                    // item id used by the batch check. It searches exactly rather than by
                    // wildcard, in the session store location and location.
                    TempStockAdjustmentDetailData = await GetserviceItemDetails(SecuritySession.UserProfile.OrgId, IsSearchByCode.Trim(), IsSearchByTitle.Trim(), SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                    if (TempStockAdjustmentDetailData != null)
                    {
                        // Batches are searched in the session store location. When the item has no
                        // batches at all, the method returns without an item detail and without
                        // any message, because the branches below are skipped.
                        List<StockBatchDetails> stockBatchDetails = await GetItemDetails(TempStockAdjustmentDetailData);
                        if(stockBatchDetails.Count>0)
                        {
                            // The same lookup runs again with the same arguments. Its result, not
                            // the first one, is what ends up in ItemDetail.
                            StockAdjustmentDetailData = await GetserviceItemDetails(SecuritySession.UserProfile.OrgId, IsSearchByCode.Trim(), IsSearchByTitle.Trim(), SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                            if (StockAdjustmentDetailData != null)
                            {
                                // Fills StockBatchDetailsDataList1, and possibly
                                // StockBatchDetailsDataList2, using the locationId passed by the
                                // caller rather than the session store location.
                                await GetBatchDropDownCondition(locationId, StockAdjustmentDetailData, stockAdjustment);
                                // The tracking flag is read for the session LocationId and the
                                // item id from the first lookup. The whole DataSet is stored, not
                                // a boolean, so callers must read the first cell themselves.
                                var strSqlQuery = "Select IsBatchWiseTracking from sIp.tStockItemMaster WHere LocationId=@rLocationId AND Id=@rID";
                                DataSet ImpDS = await clConnObj.getDataSetAsync(strSqlQuery, CommandType.Text,
                                                                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                                                                       clConnObj.GetSqlParam("@rID", SqlDbType.Int, TempStockAdjustmentDetailData.stockItemId.ToString()));
                                stockAdjustment.IsBatchWiseTracking = ImpDS;
                            }
                            else if(!string.IsNullOrEmpty (IsSearchByCode))
                            {
                                // Key "1" means the item was found at first but not on the second
                                // lookup. The message names the code when one was given and the
                                // title otherwise.
                                keyValuePair.Add("1", string.Format("Entered Item  {0} is not valid", IsSearchByCode));
                            }
                            else
                            {
                                keyValuePair.Add("1", string.Format("Entered Item  {0} is not valid", IsSearchByTitle));
                            }
                        }
                        
                    }
                    else
                    {
                        // Key "2" means the first lookup returned no item. As above, the code is
                        // preferred over the title in the message text.
                        if (!string.IsNullOrEmpty(IsSearchByCode))
                        {
                            keyValuePair.Add("2", string.Format("Entered Item  {0} is not valid", IsSearchByCode));
                        }
                        else
                        {
                            keyValuePair.Add("2", string.Format("Entered Item  {0} is not valid", IsSearchByTitle));
                        }
                    }
                }
            }
            catch (Exception ex)
           {
                Log.Error(ex, ex.Message);
            }
            // These assignments run even after an exception is caught. The caller therefore always
            // gets a non-null message dictionary and the last detail object assigned, which may be
            // the empty one created at the start.
            stockAdjustment.ResultData1 = keyValuePair;
            stockAdjustment.ItemDetail = StockAdjustmentDetailData;
            return stockAdjustment;
        }
        /// <summary>
        /// Loads the batches of one stock item at the given store location and decides which batch
        /// lists to expose. The choice depends on the IsBatchWiseTracking flag of the first batch
        /// row returned.
        /// </summary>
        private async Task GetBatchDropDownCondition(int locationId, StockAdjustmentDetail stockAdjustmentDetail, StockAdjustment stockAdjustment)
        {
            if (locationId > 0)
            {
                int stockItemId = 0;
                int LocationId = 0;
                // A stock item id that is not positive becomes 0, and the batch query is still
                // issued with that id.
                if (stockAdjustmentDetail.stockItemId > 0)
                {
                    stockItemId = stockAdjustmentDetail.stockItemId;
                }
                LocationId = locationId;
                StockBatchDetails stockBatchDetailsData = new StockBatchDetails();
                stockBatchDetailsData.StoreLocationId = LocationId;
                stockBatchDetailsData.StockItemId = stockItemId;
                // GetStockBatchData is filtered here by store location and item only. The batch
                // number and batch id are left unset, so every batch of the item can come back.
                List<StockBatchDetails> stockBatchDetailsDataList = await _goodsReceiptNoteDB.GetStockBatchData(SecuritySession.UserProfile.OrgId, stockBatchDetailsData);
                if (stockBatchDetailsDataList.Count > 0)
                {
                    // Only the first row's flag is checked. For a batch-tracked item, list 1 alone
                    // is set and the user is expected to pick a batch.
                    if (stockBatchDetailsDataList[0].IsBatchWiseTracking == true)
                    {
                        stockAdjustment.StockBatchDetailsDataList1 = stockBatchDetailsDataList;
                    }

                    else
                    {
                        // For an item that is not batch-tracked, list 1 holds the same rows. List
                        // 2 is then filled through BatchNoDropDownListChanged using the detail's
                        // own LocationId, BatchNo and BatchNoId, and it stays empty unless
                        // stockAdjustment.BatchNoDropDownId is positive.
                        stockAdjustment.StockBatchDetailsDataList1 = stockBatchDetailsDataList;
                        List<StockBatchDetails> stockBatchDetailsDataLists = await BatchNoDropDownListChanged(stockAdjustment.BatchNoDropDownId, stockAdjustmentDetail.LocationId, stockAdjustmentDetail.stockItemId, stockAdjustmentDetail.BatchNo, stockAdjustmentDetail.BatchNoId);
                        stockAdjustment.StockBatchDetailsDataList2 = stockBatchDetailsDataLists;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the batch rows that match a chosen batch. codeIDHiddenField is used as the stock
        /// item id. When batchNoDropDownId is zero or negative, nothing is queried and an empty
        /// list is returned.
        /// </summary>
        public async Task<List<StockBatchDetails>> BatchNoDropDownListChanged(int batchNoDropDownId, int locationId, int codeIDHiddenField, string batchNo, int batchNoId)
        {
            List<StockBatchDetails> stockBatchDetails = new List<StockBatchDetails>();
            try
            {
                if (batchNoDropDownId > 0)
                {
                    // All four filters are set on the request: store location, item, batch number
                    // and batch id. GetStockBatchData receives the session organisation alongside
                    // them.
                    StockBatchDetails stockBatchDetailsData = new StockBatchDetails();
                    stockBatchDetailsData.StoreLocationId = locationId;
                    stockBatchDetailsData.StockItemId = codeIDHiddenField;
                    stockBatchDetailsData.Number = batchNo;
                    stockBatchDetailsData.Id = batchNoId;
                    stockBatchDetails = await _goodsReceiptNoteDB.GetStockBatchData(SecuritySession.UserProfile.OrgId, stockBatchDetailsData);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return stockBatchDetails;
        }
        /// <summary>
        /// Works out a stock item id from a looked-up detail and returns that item's batches in the
        /// session store location. An empty list comes back on no batches or on any failure.
        /// </summary>
        private async Task<List<StockBatchDetails>> GetItemDetails(StockAdjustmentDetail stockAdjustment)
        {
            List<StockBatchDetails> StockBatchDetailsDataList = new List<StockBatchDetails>();
            try
            {
                int stockItemId = 0;
                // A positive stockItemId is used first. Otherwise Code is parsed as an integer:
                // Code "1024" with stockItemId 0 gives 1024. A non-numeric code throws
                // FormatException, which is caught and logged, so the method returns an empty
                // list.
                if (!string.IsNullOrEmpty(stockAdjustment.Code))
                {
                    if (stockAdjustment.stockItemId > 0)
                    {
                        stockItemId = stockAdjustment.stockItemId;
                    }
                    else
                    {
                        stockItemId = int.Parse(stockAdjustment.Code);
                    }
                }
                // This block runs after the Code block, so when stockItemId is not positive the
                // parsed Name replaces the value taken from Code. When both strings are empty, the
                // id stays 0.
                if (!string.IsNullOrEmpty(stockAdjustment.Name))
                {
                    if (stockAdjustment.stockItemId > 0)
                    {
                        stockItemId = stockAdjustment.stockItemId;
                    }
                    else
                    {
                        stockItemId = int.Parse(stockAdjustment.Name);
                    }
                }
                StockBatchDetails stockBatchDetailsData = new StockBatchDetails();
                // The session StoreLocationId is used here, not the locationId that
                // ItemCodeTitleChanged received.
                stockBatchDetailsData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                stockBatchDetailsData.StockItemId = stockItemId;
                StockBatchDetailsDataList = await _goodsReceiptNoteDB.GetStockBatchData(SecuritySession.UserProfile.OrgId, stockBatchDetailsData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockBatchDetailsDataList;
        }
        #endregion
        #region ExpiredMedicine Clicked
        /// <summary>
        /// Builds adjustment rows for expired stock in the session store. Every row is given the
        /// same physical quantity and, when ReasonId is positive, the same reason title.
        /// </summary>
        public async Task<List<StockAdjustmentDetail>> ExpiredMedicineClicked(decimal PhysicalQty, int ReasonId, string ReasonTitle)
        {
            List<StockAdjustmentDetail> StockAdjustmentDetailList = new List<StockAdjustmentDetail>();
            try
            {
                StockAdjustmentDetail stockAdjustment = new StockAdjustmentDetail();
                stockAdjustment.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                stockAdjustment.OrgId = SecuritySession.UserProfile.OrgId;
                // Reads every stock detail row for the session store and organisation. The
                // filtering for expiry happens afterwards, in memory.
                List<StockAdjustmentDetail> stockAdjustmentDetail =  await _stockTakeCycleDB.GetStockAdjustDetailList(stockAdjustment);
                for (int i = 0; i < stockAdjustmentDetail.Count; i++)
                {
                    // The adjusted quantity is the physical count minus the system count. With
                    // PhysicalQty 0 and SystemQuantity 12 the row gets -12, which writes off the
                    // whole balance.
                    stockAdjustmentDetail[i].AdjustedQuantity = PhysicalQty - stockAdjustmentDetail[i].SystemQuantity;
                    // Only the title is copied onto the rows. ReasonId itself is not stored on
                    // them, and ReasonTitle is used as given.
                    if (ReasonId > 0)
                    {
                        stockAdjustmentDetail[i].Reason = ReasonTitle;
                    }
                }
                // Three filters are applied in turn. A row survives only if its ExpiryDate is
                // before the current local time, its ExpireDays is not zero and its flag equals 1.
                StockAdjustmentDetailList = stockAdjustmentDetail.Where(x => x.ExpiryDate < DateTime.Now).ToList();
                StockAdjustmentDetailList = StockAdjustmentDetailList.Where(x => x.ExpireDays != 0).ToList();
                StockAdjustmentDetailList = StockAdjustmentDetailList.Where(x => x.flag == 1).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockAdjustmentDetailList;
        }
        #endregion
        #region AdjustmentNoChanged
        /// <summary>
        /// Loads a saved adjustment by its number. The result is wrapped in StockAdjustment1 and
        /// any validation message goes into ResultData1.
        /// </summary>
        public async Task<StockAdjustment> AdjustmentNoChanged(string adjustmentNumber)
        {
            StockAdjustment stockAdjustment = new StockAdjustment();
            Dictionary<string, string> keyValuePair = new Dictionary<string, string>();
            try
            {
                // A null or empty number is not looked up. The message then reads "Number  is not
                // Proper", with nothing between the two words.
                if (string.IsNullOrEmpty(adjustmentNumber))
                {
                    keyValuePair.Add("1", "Number " + adjustmentNumber + " is not Proper");
                }
                else
                {
                    // Passing Id 0 makes the stored procedure search by number. StockAdjustment1
                    // is null when no header row matches, as GetAdjustmentDetail shows.
                    StockAdjustment vStockAdjustment = await GetAdjustmentDetails(0, adjustmentNumber);
                    stockAdjustment.StockAdjustment1 = vStockAdjustment;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // ResultData1 is set on every path. It is empty when a lookup was attempted, even if
            // that lookup found nothing.
            stockAdjustment.ResultData1 = keyValuePair;
            return stockAdjustment;
        }
        #endregion AdjustmentNoChanged
        #region AdjustmentNo, FromDate, ToDate, Numbers Changed
        /// <summary>
        /// Searches saved adjustments by number and date range in the session organisation and
        /// store location. The rows come back from sProcurement.pStockAdjustGet.
        /// </summary>
        public async Task<List<StockAdjustment>> SearchDatas(StockAdjustment stockAdjustment)
        {
            List<StockAdjustment> stockAdjustments = new List<StockAdjustment>();
            try
            {
                // A null AdjustmentNumber makes ToString throw. The exception is caught and
                // logged, and an empty list is returned.
                IEnumerable<StockAdjustment> vStockAdjustment = await clConnObj.ExecuteSQLAsync<StockAdjustment>("sProcurement.pStockAdjustGet", CommandType.StoredProcedure,
                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                       clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, stockAdjustment.AdjustmentNumber.ToString()),
                                                       clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, stockAdjustment.FromDate.ToString("yyyy-MM-dd")),
                                                       clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, stockAdjustment.ToDate.ToString("yyyy-MM-dd")),
                                                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                stockAdjustments = vStockAdjustment.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return stockAdjustments;
        }
        #endregion
        #region AdjustClicked
        /// <summary>
        /// Posts an adjustment through sProcurement.pStockAdjustment_New and returns whatever
        /// result sets the procedure produces. When the call throws, an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> AdjustClicked(StockAdjustment stockAdjustment)
        {
            DataSet ds = new DataSet();
            try
            {
                // The detail lines travel as the XML text in StrXmlDoc, passed as NVarChar. The
                // remark comes from the object, while store location, location and creating user
                // come from the session. A null Remark or StrXmlDoc throws on ToString and ends in
                // the catch.
                ds = await clConnObj.getDataSetAsync("sProcurement.pStockAdjustment_New", CommandType.StoredProcedure,
                                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                     clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, stockAdjustment.Remark.ToString()),
                                                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                     clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                                                     clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, stockAdjustment.StrXmlDoc.ToString())
                                                     );

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #endregion
        #region ReplaceSpecialChar
        /// <summary>
        /// Replaces five characters with '#'-prefixed tokens, &amp; first. For example
        /// "A&amp;B&lt;C" becomes "A#amp;B#lt;C", and "it's" becomes "it#39;s".
        /// </summary>
        public string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");

            return str;
        }
        #endregion ReplaceSpecialChar
        #region ReplaceReverseSpecialChar
        /// <summary>
        /// Maps the '&amp;'-prefixed entity forms back to their characters and then removes any
        /// "amp;" that is left. "A&amp;amp;B" gives "A&amp;B", and "A#amp;B" gives "A#B" through
        /// the last step. LoadImport runs item codes and batch numbers through this before
        /// querying.
        /// </summary>
        public string ReplaceReverseSpecialChar(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            str = str.Replace("amp;", "");
            return str;
        }
        #endregion ReplaceReverseSpecialChar
        #region LoadDataset
        /// <summary>
        /// Returns the FieldName values registered for the StockAdjustment functionality, ordered
        /// by ColumnIndex. When the query fails, an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> LoadDataset()
        {
            DataSet ds = new DataSet();
            try
            {
                string strSqlQuery = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName='StockAdjustment' order by ColumnIndex";
                ds = await clConnObj.getDataSetAsync(strSqlQuery, CommandType.Text);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #endregion
        #region LoadImport
        /// <summary>
        /// Validates an imported sheet and turns its rows into StockAdjustmentDetail objects. The
        /// result is a dictionary with one key: "Success" with the list, "NoRecord", "ExistRecord",
        /// "InValid1", "InValid2" or "ReasonBlank" with a message. Column 0 holds the item code, 2
        /// the batch number, 3 the physical quantity and 4 the reason. The named columns
        /// StockItemCode, StockItemName, Batch, Reason and PhysicalQuantity must also exist in the
        /// sheet.
        /// </summary>
        public async Task<Dictionary<string, object>> LoadImport(DataSet dtExcelData, string AdjustmentNo, string StockAdjustmentIDHiddenField,string Remarks)
        {
            Dictionary<string, object> ResultData = new Dictionary<string, object>();
            try
            {
               
                string Validate = "";
                // The caller's first table is changed in place by adding helper columns. Adding a
                // name that already exists throws DuplicateNameException, which ends in the catch
                // with an empty result. Name lookup on DataColumnCollection falls back to a
                // case-insensitive match, so later reads of "StockItemId" reach the "stockItemId"
                // column added here.
                DataTable dt = dtExcelData.Tables[0];
                dt.Columns.Add("stockItemId", typeof(int));
                dt.Columns.Add("UOM", typeof(string));
                dt.Columns.Add("IsBatchWiseTracking", typeof(bool));
                dt.Columns.Add("StockBatchId", typeof(int));
                dt.Columns.Add("BatchNoId", typeof(int));
                dt.Columns.Add("ExpiryDate", typeof(DateTime));
                dt.Columns.Add("SystemQuantity", typeof(decimal));
                dt.Columns.Add("AdjustedQuantity", typeof(decimal));
                dt.Columns.Add("ReasonId", typeof(int));
                dt.Columns.Add("AdjustmentDetailId", typeof(int));
                dt.Columns.Add("GoodsReceiptNoteBatchId", typeof(int));
                dt.Columns.Add("Code", typeof(string));
                dt.Columns.Add("Name", typeof(string));
                dt.Columns.Add("BatchNo", typeof(string));
                int count = 1;
                int CountBlank = 1;
                int i = 0;
                while (i < dtExcelData.Tables[0].Rows.Count)
                {
                    ///Start Validation
                    ////Code Blank
                    CountBlank = CountBlank + 1;
                    // An empty code adds a "not found" message. Otherwise the sheet's
                    // StockItemName is copied into Name straight away, and it may be replaced
                    // later by the master title.
                    if (dtExcelData.Tables[0].Rows[i][0].ToString() == "")
                    {
                        if (Validate != "")
                        {
                            Validate = Validate + "<br> In line No " + CountBlank + " Item Code for  " + dtExcelData.Tables[0].Rows[i]["StockItemCode"].ToString() + " not found";
                        }
                        else
                        {
                            Validate = Validate + "In line No " + CountBlank + " Item Code for  " + dtExcelData.Tables[0].Rows[i]["StockItemCode"].ToString() + " not found";
                        }
                    }
                    else
                    {
                        dt.Rows[i]["Name"] = dtExcelData.Tables[0].Rows[i]["StockItemName"].ToString();
                    }
                    ///Physical Qty Blank
                    if (dtExcelData.Tables[0].Rows[i][3].ToString() == "")
                    {
                        if (Validate != "")
                        {
                            // Messages are joined with "<br>" after the first one, so the final
                            // text is meant for HTML display.
                            Validate = Validate + "<br> In line No " + CountBlank + " Physical Quantity Cannot be Blank";
                        }
                        else
                        {
                            Validate = Validate + "In line No " + CountBlank + " Physical Quantity Cannot be Blank";
                        }
                    }
                    else
                    {
                        decimal number_e;
                        // decimal.TryParse uses the current culture. "12.5" passes under a culture
                        // that uses '.' as the decimal separator, while "12a" adds the
                        // integer-or-decimal message.
                        if (dtExcelData.Tables[0].Rows[i][3].ToString() != "" && !decimal.TryParse(dtExcelData.Tables[0].Rows[i][3].ToString(), out number_e))
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + CountBlank + " Physical Quantity must be an integer or decimal";
                            }
                            else
                            {
                                Validate = " Line No  " + CountBlank + " Physical Quantity must be an integer or decimal";
                            }
                        }
                    }
                    ////Reason Blank
                    if (dtExcelData.Tables[0].Rows[i][4].ToString() == "")
                    {
                        // A blank reason is reported here, and it also keeps the row out of the
                        // lookup block that follows.
                        if (Validate != "")
                        {
                            Validate = Validate + "<br> In line No " + CountBlank + " Reason Cannot be Blank";
                        }
                        else
                        {
                            Validate = Validate + "In line No " + CountBlank + " Reason Cannot be Blank";
                        }

                    }
                    ///End Validatiom
                    ///Start Not Blank
                    if ((dtExcelData.Tables[0].Rows[i][0].ToString() != null && dtExcelData.Tables[0].Rows[i][0].ToString() != "") && (dtExcelData.Tables[0].Rows[i][3].ToString() != null && dtExcelData.Tables[0].Rows[i][3].ToString() != "") && (dtExcelData.Tables[0].Rows[i][4].ToString() != null && dtExcelData.Tables[0].Rows[i][4].ToString() != ""))
                    {
                        // Only rows with code, quantity and reason reach this block. count then
                        // differs from CountBlank when blank rows come before: if rows 1 and 3 are
                        // filled and row 2 lacks a code, CountBlank gives 2, 3, 4 while count
                        // gives 2 and 3.
                        count = count + 1;
                        // Takes the first item master row with that code at the session
                        // LocationId. The @rIsObsolete parameter is sent but the SQL text does not
                        // use it.
                        var strSqlQuery2 = "Select top 1 * from sIp.tStockItemMaster where Code = @rCode   AND LocationId = @rLocationId";
                        DataSet DS_New = await clConnObj.getDataSetAsync(strSqlQuery2, System.Data.CommandType.Text,
                                                                   clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, (false).ToString()),
                                                                   clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, ReplaceReverseSpecialChar(dtExcelData.Tables[0].Rows[i][0].ToString())),
                                                                   clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()));

                        // On a match, the row receives the master Id, the Title (in both
                        // StockItemName and Name) and the IsBatchWiseTracking flag converted from
                        // its string form.
                        if (DS_New.Tables[0].Rows.Count > 0)
                        {
                            dt.Rows[i]["StockItemId"] = DS_New.Tables[0].Rows[0]["Id"].ToString();
                            dt.Rows[i]["StockItemName"] = DS_New.Tables[0].Rows[0]["Title"].ToString();
                            dt.Rows[i]["Name"] = DS_New.Tables[0].Rows[0]["Title"].ToString();
                            dt.Rows[i]["IsBatchWiseTracking"] = Convert.ToBoolean(DS_New.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString());
                        }
                        else
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + "<br> In line No " + count + " Item Code not found";
                            }
                            else
                            {
                                Validate = Validate + "In line No " + count + " Item Code for not found";
                            }

                        }
                        // batch stays empty when the item was not found, which sends the row to
                        // the "Item Not found" branch below.
                        string batch = string.Empty;
                        if (dtExcelData.Tables[0].Rows[i][2].ToString() != null && dtExcelData.Tables[0].Rows[i][2].ToString() != "")
                        {
                            if (dt.Rows[i]["StockItemId"].ToString() != null && dt.Rows[i]["StockItemId"].ToString() != "")
                            {
                                // With a batch number given, the exact, non-discarded batch with
                                // that number is taken for the item, organisation and store.
                                batch = "Select Top 1  Id,ExpiryDate,AvailableQuantity,Number AS SystemQuantity from sProcurement.tStockBatch  where StockItemId = @rStockItemId AND   OrgId=@rOrgId AND StoreLocationId = @rStoreLocationId  and Number = @rNumber  and Number is not null and isnull(IsDiscard,0)=0 ";
                            }
                        }
                        else
                        {
                            // With no batch number, a batch-tracked item is an error. Any other
                            // item gets zero or empty batch defaults and falls back to the first
                            // non-discarded batch of the item.
                            if(dt.Rows[i]["IsBatchWiseTracking"].ToString().ToUpper() == "TRUE")
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + "<br> In line No " + CountBlank + " Batch Cannot be Blank";
                                }
                                else
                                {
                                    Validate = Validate + "In line No " + CountBlank + " Batch Cannot be Blank";
                                }
                            }                           
                            dt.Rows[i]["StockBatchId"] = 0;
                            dt.Rows[i]["ExpiryDate"] = DateTime.MinValue;
                            dt.Rows[i]["BatchNo"] = string.Empty;
                            dt.Rows[i]["GoodsReceiptNoteBatchId"] = 0;
                            // This row index is only a placeholder. AdjustmentDetailId is set
                            // again when a batch row is found and again when the output rows are
                            // built.
                            dt.Rows[i]["AdjustmentDetailId"] = i;
                            if (dt.Rows[i]["StockItemId"].ToString() != null && dt.Rows[i]["StockItemId"].ToString() != "")
                            {
                                batch = "Select Top 1  Id,ExpiryDate,AvailableQuantity,Number AS SystemQuantity from sProcurement.tStockBatch   where StockItemId = @rStockItemId and isnull(IsDiscard,0)=0  AND   OrgId = @rOrgId AND StoreLocationId = @rStoreLocationId";

                            }
                        }

                        if (batch != "")
                        {
                            DataSet DS_Batch = await clConnObj.getDataSetAsync(batch, System.Data.CommandType.Text,
                                                                   clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, (false).ToString()),
                                                                   clConnObj.GetSqlParam("@rStockItemId", System.Data.SqlDbType.BigInt, dt.Rows[i]["StockItemId"].ToString()),
                                                                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                                                                   clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                                   clConnObj.GetSqlParam("@rNumber", System.Data.SqlDbType.VarChar, ReplaceReverseSpecialChar(dtExcelData.Tables[0].Rows[i][2].ToString())));
                            // Columns are read by position from the SELECT: 0 Id, 1 ExpiryDate, 2
                            // AvailableQuantity, and 3 the batch Number aliased as SystemQuantity.
                            // So AvailableQuantity fills SystemQuantity and the aliased Number
                            // fills BatchNo.
                            if (DS_Batch.Tables[0].Rows.Count > 0)
                            {
                                if (DS_Batch.Tables[0].Rows[0][0] != null && DS_Batch.Tables[0].Rows[0][0].ToString() != "")
                                {
                                    dt.Rows[i]["StockBatchId"] = DS_Batch.Tables[0].Rows[0][0].ToString();
                                    dt.Rows[i]["BatchNoId"] = DS_Batch.Tables[0].Rows[0][0].ToString();
                                }
                                if (DS_Batch.Tables[0].Rows[0][1] != null && DS_Batch.Tables[0].Rows[0][1].ToString() != "")
                                {
                                    // Only the date part of the expiry is kept, so any time of day
                                    // stored with the batch is dropped.
                                    dt.Rows[i]["ExpiryDate"] = Convert.ToDateTime(DS_Batch.Tables[0].Rows[0][1]).Date;
                                }
                                if (DS_Batch.Tables[0].Rows[0][2] != null && DS_Batch.Tables[0].Rows[0][2].ToString() != "")
                                {
                                    dt.Rows[i]["SystemQuantity"] = Convert.ToDecimal(DS_Batch.Tables[0].Rows[0][2]);
                                }
                                if (DS_Batch.Tables[0].Rows[0][3] != null && DS_Batch.Tables[0].Rows[0][3].ToString() != "")
                                {
                                    dt.Rows[i]["BatchNo"] = DS_Batch.Tables[0].Rows[0][3].ToString();
                                }

                                
                                // The batch Id is written to StockBatchId, to BatchNoId and here
                                // to GoodsReceiptNoteBatchId, so all three hold the same value.
                                dt.Rows[i]["GoodsReceiptNoteBatchId"] = DS_Batch.Tables[0].Rows[0]["Id"].ToString();
                                dt.Rows[i]["AdjustmentDetailId"] = 0;
                            }
                            // No batch row means a "batch not Valid" message that names the item
                            // code from the master row found earlier.
                            if (DS_Batch.Tables[0] == null || DS_Batch == null || DS_Batch.Tables[0].Rows.Count <= 0)
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + "<br> In line No " + count + " Item Code " + DS_New.Tables[0].Rows[0]["Code"].ToString() + " batch not Valid";
                                }
                                else
                                {
                                    Validate = Validate + "In line No " + count + " Item Code " + DS_New.Tables[0].Rows[0]["Code"].ToString() + " batch not Valid";
                                }

                            }

                            var strSqlQuery1 = "";
                            // The unit title is taken from the item's IssueStockUomId. It is
                            // looked up even when the batch check above failed.
                            strSqlQuery1 = "Select UOM.Title from sFinanceCommon.tStockUomMaster UOM   INNER JOIN sIp.tStockItemMaster SM ON SM.IssueStockUomId=UOM.Id Where UOM.OrgId=@rOrgId  ANd SM.Id=@rStockItemId";
                            DataSet DS_UOM = await clConnObj.getDataSetAsync(strSqlQuery1, System.Data.CommandType.Text,
                                                                   clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, (false).ToString()),
                                                                   clConnObj.GetSqlParam("@rStockItemId", System.Data.SqlDbType.BigInt, dt.Rows[i]["StockItemId"].ToString()),
                                                                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
                            if (DS_UOM != null && DS_UOM.Tables[0] != null && DS_UOM.Tables[0].Rows.Count > 0)
                            {
                                dt.Rows[i]["UOM"] = DS_UOM.Tables[0].Rows[0]["Title"].ToString();
                            }

                            ///PhysicalQty
                            if (dtExcelData.Tables[0].Rows[i][3].ToString() != null && dtExcelData.Tables[0].Rows[i][3].ToString() != "")
                            {
                                // The quantity is copied into the sheet's own PhysicalQuantity
                                // column, so that column must exist in the imported table.
                                dt.Rows[i]["PhysicalQuantity"] = dtExcelData.Tables[0].Rows[i][3].ToString();
                            }

                            // Computed only when both quantities are present and the physical
                            // value parses. With physical 8 and system 10, AdjustedQuantity
                            // becomes -2.
                            if (dt.Rows[i]["PhysicalQuantity"].ToString() != null && dt.Rows[i]["PhysicalQuantity"].ToString() != "" && decimal.TryParse(dt.Rows[i]["PhysicalQuantity"].ToString(), out _) && dt.Rows[i]["SystemQuantity"].ToString() != null && dt.Rows[i]["SystemQuantity"].ToString() != "")
                            {
                                dt.Rows[i]["AdjustedQuantity"] = decimal.Parse(dt.Rows[i]["PhysicalQuantity"].ToString()) - decimal.Parse(dt.Rows[i]["SystemQuantity"].ToString());
                            }

                            if (dtExcelData.Tables[0].Rows[i][4].ToString() != null && dtExcelData.Tables[0].Rows[i][4].ToString() != "")
                            {
                                // The sheet text is matched with LIKE and no wildcards are added,
                                // so plain text matches titles equal to it under the column's
                                // collation. The first Id is taken, with isnull turning a null Id
                                // into 0.
                                var strSqlQuery3 = "Select top 1 isnull(Id,0) from sCommon.tReasonMaster where   Title like @rTitle AND IsObsolete=@rIsObsolete AND ReasonCategoryId=5 AND OrgId=@rOrgId";
                                DataSet DS_Rsn = await clConnObj.getDataSetAsync(strSqlQuery3, System.Data.CommandType.Text,
                                                                  clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, (false).ToString()),
                                                                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                                                                  clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, dtExcelData.Tables[0].Rows[i][4].ToString()));

                                if (DS_Rsn.Tables[0].Rows.Count > 0)
                                {
                                    dt.Rows[i]["ReasonId"] = DS_Rsn.Tables[0].Rows[0][0].ToString();
                                }
                                // A ReasonId of "0" or an empty one both count as an unknown
                                // reason.
                                if (dt.Rows[i]["ReasonId"].ToString() == "0" || dt.Rows[i]["ReasonId"].ToString() == "")
                                {
                                    if (Validate != "")
                                    {
                                        Validate = Validate + "<br> In line No " + count + " Reason Not Found";

                                    }
                                    else
                                    {
                                        Validate = Validate + "In line No " + count + " Reason Not Found";
                                    }

                                }
                            }
                            else
                            {
                                ResultData.Add("ReasonBlank", "Reason cannot be blank");
                                return ResultData;
                            }
                        }
                        else
                        {
                            // Rows whose item code was not found in the master land here. An empty
                            // StockItemId adds "Item Not found".
                            if (dt.Rows[i]["StockItemId"].ToString() == null || dt.Rows[i]["StockItemId"].ToString() == "")
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + "<br> In line No " + count + " Item Not found";
                                }
                                else
                                {
                                    Validate = Validate + "In line No " + count + " Item Not found";
                                }

                            }
                        }
                    }
                    else
                    {
                        // Rows missing code, quantity or reason are deleted from the table after
                        // their blank messages were recorded.
                        dt.Rows[i].Delete();
                    }
                    i = i + 1;

                }
                // Duplicate checks and object building happen only when no validation message was
                // collected.
                if (Validate == "")
                {
                    string Duplicate = "";
                    if (dt.Rows.Count > 0)
                    {
                        int k = 1;
                        // k numbers rows from 2 in the same way as CountBlank, but it counts over
                        // the rows that remain in the table.
                        for (int j = 0; j <= dt.Rows.Count - 1; j++)
                        {
                            k = k + 1;
                            if (dt.Rows[j]["StockItemCode"].ToString() != "" && dt.Rows[j]["StockItemCode"].ToString().Length > 0)
                            {
                                string Code = dt.Rows[j]["StockItemCode"].ToString();
                                string BatchName = dt.Rows[j]["BatchNo"].ToString();

                                // Rows are compared on code and batch number together. Two rows
                                // with code "A1" and batch "B7" each report "already exists",
                                // while "A1" with batches "B7" and "B8" pass.
                                if (dt.Rows.Cast<DataRow>().Count(row => row["StockItemCode"].ToString() == Code && row["BatchNo"].ToString() == BatchName) > 1)
                                {

                                    if (Duplicate != "")
                                    {
                                        Duplicate = Duplicate + "<br> In line No " + k + " Item Code Like " + dt.Rows[j]["StockItemCode"].ToString() + " already exists";
                                    }
                                    else
                                    {
                                        Duplicate = Duplicate + " In line No " + k + " Item Code Like " + dt.Rows[j]["StockItemCode"].ToString() + " already exists";
                                    }

                                }
                            }



                        }

                    }

                    // Any duplicate stops the import, and only the duplicate messages are
                    // returned.
                    if (Duplicate != "")
                    {
                        ResultData.Add("ExistRecord", Duplicate);
                        return ResultData;
                    }
                    else
                    {
                        if (dt.Rows.Count > 0)
                        {
                            i = 0;
                            int AdjustmentDetailId = 0;
                            // The existing adjustment for AdjustmentNo is loaded so that imported
                            // rows can be given detail ids relative to it.
                            StockAdjustment stockAdjustment = await AdjustmentNoChanged(AdjustmentNo);
                            List<StockAdjustmentDetail> stockAdjustmentDetailsList = new List<StockAdjustmentDetail>();
                            for (int l = 0; l <= dt.Rows.Count - 1; l++)
                            {
                                if (stockAdjustmentDetailsList == null)
                                {
                                    stockAdjustmentDetailsList = new List<StockAdjustmentDetail>();
                                }
                                StockAdjustmentDetail stockAdjustmentDetail = new StockAdjustmentDetail();

                                if (stockAdjustment.StockAdjustment1 != null)
                                {
                                    if (stockAdjustment.StockAdjustment1.StockAdjustmentDetailDataList != null)
                                    {
                                        if (stockAdjustment.StockAdjustment1.StockAdjustmentDetailDataList.Count > 0)
                                        {
                                            // The loop leaves the last detail's id, and 1 is then
                                            // subtracted: details 10, 11 and 12 give 11. The value
                                            // is recomputed the same way for every output row, so
                                            // all rows share it, and it stays 0 when no adjustment
                                            // or detail exists.
                                            for (int m = 0; m <= stockAdjustment.StockAdjustment1.StockAdjustmentDetailDataList.Count - 1; m++)
                                            {
                                                AdjustmentDetailId = stockAdjustment.StockAdjustment1.StockAdjustmentDetailDataList[m].AdjustmentDetailId;


                                                AdjustmentDetailId = int.Parse(AdjustmentDetailId.ToString());
                                            }
                                            AdjustmentDetailId = AdjustmentDetailId - 1;
                                        }

                                    }
                                }
                                stockAdjustmentDetail.AdjustmentDetailId = AdjustmentDetailId;
                                dt.Rows[l]["AdjustmentDetailId"] = AdjustmentDetailId;
                                // A non-numeric hidden id throws FormatException inside the catch,
                                // and the method then returns the dictionary without any key.
                                if (!string.IsNullOrEmpty(StockAdjustmentIDHiddenField))
                                {
                                    stockAdjustmentDetail.StockAdjustmentId = int.Parse(StockAdjustmentIDHiddenField);
                                }
                                else
                                {
                                    stockAdjustmentDetail.StockAdjustmentId = 0;
                                }
                                // StoreLocationId is filled from the session LocationId here, not
                                // from StoreLocationId.
                                stockAdjustmentDetail.StoreLocationId = SecuritySession.UserProfile.LocationId;
                                if (dt.Rows[l]["StockItemId"].ToString() != "" && dt.Rows[l]["StockItemId"].ToString() != null)
                                {
                                    stockAdjustmentDetail.stockItemId = int.Parse(dt.Rows[l]["StockItemId"].ToString());
                                }
                                if (dt.Rows[l]["StockItemName"].ToString() != "" && dt.Rows[l]["StockItemName"].ToString() != null)
                                {
                                    stockAdjustmentDetail.Name = dt.Rows[l]["StockItemName"].ToString();
                                }
                                // Batch-tracked rows take BatchNo from the sheet's Batch column,
                                // while other rows get an empty BatchNo. A row that gets this far
                                // had a batch row found, so StockBatchId and BatchNoId hold ids
                                // that parse.
                                if (dt.Rows[l]["IsBatchWiseTracking"].ToString().ToUpper() == "TRUE")
                                {
                                    stockAdjustmentDetail.BatchNo = dt.Rows[l]["Batch"].ToString();
                                    stockAdjustmentDetail.StockBatchID = int.Parse(dt.Rows[l]["StockBatchId"].ToString());
                                    stockAdjustmentDetail.BatchNoId = int.Parse(dt.Rows[l]["BatchNoId"].ToString());
                                    stockAdjustmentDetail.GoodsReceiptNoteBatchId = int.Parse(dt.Rows[l]["StockBatchId"].ToString());
                                }
                                else
                                {
                                    stockAdjustmentDetail.BatchNo = string.Empty;
                                    stockAdjustmentDetail.StockBatchID = int.Parse(dt.Rows[l]["StockBatchId"].ToString());
                                    stockAdjustmentDetail.BatchNoId = int.Parse(dt.Rows[l]["BatchNoId"].ToString());
                                    stockAdjustmentDetail.GoodsReceiptNoteBatchId = int.Parse(dt.Rows[l]["StockBatchId"].ToString());
                                }
                                // The stored expiry value is converted back to DateTime. A batch
                                // that had no expiry keeps the DateTime.MinValue default set
                                // earlier.
                                if (dt.Rows[l]["ExpiryDate"].ToString() != "" && dt.Rows[l]["ExpiryDate"].ToString() != null)
                                {
                                    stockAdjustmentDetail.ExpiryDate = Convert.ToDateTime(dt.Rows[l]["ExpiryDate"].ToString());
                                }
                                if (dt.Rows[l]["SystemQuantity"].ToString() != "" && dt.Rows[l]["SystemQuantity"].ToString() != null)
                                {
                                    stockAdjustmentDetail.SystemQuantity = decimal.Parse(dt.Rows[l]["SystemQuantity"].ToString());
                                }
                                else
                                {
                                    stockAdjustmentDetail.SystemQuantity = decimal.Zero;
                                }
                                if (dt.Rows[l]["PhysicalQuantity"].ToString() != "" && dt.Rows[l]["PhysicalQuantity"].ToString() != null)
                                {
                                    stockAdjustmentDetail.PhysicalQuantity = decimal.Parse(dt.Rows[l]["PhysicalQuantity"].ToString());
                                }
                                // The adjustment is recomputed from the parsed values. When
                                // PhysicalQuantity is empty, the property keeps its prior value.
                                stockAdjustmentDetail.AdjustedQuantity = (stockAdjustmentDetail.PhysicalQuantity - stockAdjustmentDetail.SystemQuantity);

                                // Reason text comes from the sheet's Reason column and the id from
                                // the lookup above. An empty reason text leaves ReasonId at 0.
                                if (dt.Rows[l]["Reason"].ToString() != "" && dt.Rows[l]["Reason"].ToString() != null)
                                {
                                    stockAdjustmentDetail.Reason = dt.Rows[l]["Reason"].ToString();
                                    stockAdjustmentDetail.ReasonId = int.Parse(dt.Rows[l]["ReasonId"].ToString());
                                }
                                else
                                {
                                    stockAdjustmentDetail.ReasonId = 0;
                                }
                                // The same remark is put on every imported line.
                                stockAdjustmentDetail.Remark = Remarks;

                                if (dt.Rows[l]["UOM"].ToString() != "" && dt.Rows[l]["UOM"].ToString() != null)
                                {
                                    stockAdjustmentDetail.UOM = dt.Rows[l]["UOM"].ToString();
                                }
                                stockAdjustmentDetail.IsFreezed = false;
                                stockAdjustmentDetailsList.Add(stockAdjustmentDetail);

                            }
                            // With rows remaining, the list is always non-empty, so "NoRecord"
                            // would only follow an empty loop.
                            if (stockAdjustmentDetailsList.Count > 0)
                            {
                                ResultData.Add("Success", stockAdjustmentDetailsList);
                            }
                            else
                            {
                                ResultData.Add("NoRecord", "No record found!!!");
                            }
                        }
                        else
                        {
                            // Reached when validation passed but every row was removed. Validate
                            // is empty at this point, so the message under "InValid1" is empty.
                            ResultData.Add("InValid1", Validate);
                            return ResultData;
                        }
                    }
                }
                else
                {
                    // "InValid2" carries the full "<br>"-joined validation text collected from the
                    // rows.
                    ResultData.Add("InValid2", Validate);
                    return ResultData;
                }
            }
            catch (Exception ex)
            {
                // After an exception, the dictionary is returned as it was at that moment, often
                // with no key.
                Log.Error(ex, ex.Message);
            }
            return ResultData;
        }

        /// <summary>
        /// Reads the header and lines of one adjustment for the session organisation and store
        /// location. The adjustment is found either by Id or, when Id is 0, by number, as
        /// AdjustmentNoChanged does.
        /// </summary>
        public async Task<StockAdjustment> GetAdjustmentDetails(int Id, string AdjustmentNumber)
        {
            StockAdjustment StockAdjustmentData = new StockAdjustment();
            try
            {
                StockAdjustmentData = await GetAdjustmentDetail(SecuritySession.UserProfile.OrgId, Id, AdjustmentNumber, SecuritySession.UserProfile.StoreLocationId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockAdjustmentData;
        }

        /// <summary>
        /// Reads a header and its detail lines and returns the header with AdjustmentId,
        /// AdjustmentNumber and StockAdjustmentDetailDataList set. It returns null when no header
        /// matches; the details are then read for id 0 and are not returned.
        /// </summary>
        public async Task<StockAdjustment> GetAdjustmentDetail(int orgId, int AdjustmentId, string AdjustmentNumber, int fromStoreLocationId)
        {
            StockAdjustment StockAdjustmentData = new StockAdjustment();
            try
            {
                StockAdjustment TempStockAdjustmentData = new StockAdjustment();
                List<StockAdjustmentDetail> StockAdjustmentDetailDataList = new List<StockAdjustmentDetail>();
                int StockAdjustmentId = 0;
                // The integer ids are passed with NVarChar parameter types to
                // sProcurement.pStockAdjustmentGet. FirstOrDefault yields null when the procedure
                // returns no header.
                StockAdjustmentData = (await clConnObj.ExecuteSQLAsync<StockAdjustment>("sProcurement.pStockAdjustmentGet", CommandType.StoredProcedure,
                                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                                                      clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar, AdjustmentId),
                                                      clConnObj.GetSqlParam("@rFromStoreLocationId", SqlDbType.NVarChar, fromStoreLocationId),
                                                      clConnObj.GetSqlParam("@rAdjustmentNumber", SqlDbType.NVarChar, AdjustmentNumber)
                                           )).FirstOrDefault();
                if (StockAdjustmentData != null)
                {
                    // StockAdjustmentId stays 0 unless the header has a positive id. That value
                    // decides which detail lines are read next.
                    if (StockAdjustmentData.AdjustmentId > 0)
                    {
                        TempStockAdjustmentData.AdjustmentId = StockAdjustmentData.AdjustmentId;
                        StockAdjustmentId = TempStockAdjustmentData.AdjustmentId;
                    }
                    else
                    {
                        TempStockAdjustmentData.AdjustmentId = 0;
                    }
                    if (!string.IsNullOrEmpty(StockAdjustmentData.AdjustmentNumber))
                    {
                        TempStockAdjustmentData.AdjustmentNumber = StockAdjustmentData.AdjustmentNumber;
                    }
                    else
                    {
                        TempStockAdjustmentData.AdjustmentNumber = "";
                    }
                }

                // Detail lines are read by the header id and the organisation only. The store
                // location is not sent to this procedure.
                List<StockAdjustmentDetail> StockAdjustmentDetailList = (await clConnObj.ExecuteSQLAsync<StockAdjustmentDetail>("sProcurement.pStockAdjustmentDetailGet", CommandType.StoredProcedure,
                                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                                                      clConnObj.GetSqlParam("@rId", SqlDbType.Int, StockAdjustmentId)
                                           )).ToList();
                if (StockAdjustmentDetailList != null)
                {
                    // Each line is copied into a new object. Only the fields below are carried
                    // over, with values that are not positive replaced by 0 and null or empty
                    // strings replaced by empty strings.
                    foreach (StockAdjustmentDetail StockAdjustmentDetail in StockAdjustmentDetailList)
                    {
                        StockAdjustmentDetail TempStockAdjustmentDetail = new StockAdjustmentDetail();
                        // When an id is not positive, the source row is set to 0 and the copy
                        // keeps its default value for that field.
                        if (StockAdjustmentDetail.AdjustmentDetailId > 0)
                        {
                            TempStockAdjustmentDetail.AdjustmentDetailId = StockAdjustmentDetail.AdjustmentDetailId;
                        }
                        else
                        {
                            StockAdjustmentDetail.AdjustmentDetailId = 0;
                        }
                        if (StockAdjustmentDetail.StockAdjustmentId > 0)
                        {
                            TempStockAdjustmentDetail.StockAdjustmentId = StockAdjustmentDetail.StockAdjustmentId;
                        }
                        else
                        {
                            StockAdjustmentDetail.StockAdjustmentId = 0;
                        }
                        if (StockAdjustmentDetail.stockItemId > 0)
                        {
                            TempStockAdjustmentDetail.stockItemId = StockAdjustmentDetail.stockItemId;
                        }
                        else
                        {
                            StockAdjustmentDetail.stockItemId = 0;
                        }
                        if (StockAdjustmentDetail.StoreLocationId > 0)
                        {
                            TempStockAdjustmentDetail.StoreLocationId = StockAdjustmentDetail.StoreLocationId;
                        }
                        else
                        {
                            StockAdjustmentDetail.StoreLocationId = 0;
                        }
                        if (StockAdjustmentDetail.StoreLocationId > 0)
                        {
                            TempStockAdjustmentDetail.StoreLocationId = StockAdjustmentDetail.StoreLocationId;
                        }
                        else
                        {
                            StockAdjustmentDetail.StoreLocationId = 0;
                        }
                        // System and physical quantities that are zero or negative become 0, while
                        // AdjustedQuantity keeps its sign. With system 10 and physical 7, the
                        // stored adjustment of -3 is preserved.
                        if (StockAdjustmentDetail.SystemQuantity > 0)
                        {
                            TempStockAdjustmentDetail.SystemQuantity = StockAdjustmentDetail.SystemQuantity;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.SystemQuantity = 0;
                        }
                        if (StockAdjustmentDetail.PhysicalQuantity > 0)
                        {
                            TempStockAdjustmentDetail.PhysicalQuantity = StockAdjustmentDetail.PhysicalQuantity;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.PhysicalQuantity = 0;
                        }
                        if (StockAdjustmentDetail.AdjustedQuantity != 0)
                        {
                            TempStockAdjustmentDetail.AdjustedQuantity = StockAdjustmentDetail.AdjustedQuantity;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.AdjustedQuantity = 0;
                        }
                        if (StockAdjustmentDetail.StoreLocationId > 0)
                        {
                            TempStockAdjustmentDetail.StoreLocationId = StockAdjustmentDetail.StoreLocationId;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.StoreLocationId = 0;
                        }
                        if (StockAdjustmentDetail.ReasonId > 0)
                        {
                            TempStockAdjustmentDetail.ReasonId = StockAdjustmentDetail.ReasonId;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.ReasonId = 0;
                        }
                        if (!string.IsNullOrEmpty(StockAdjustmentDetail.Code))
                        {
                            TempStockAdjustmentDetail.Code = StockAdjustmentDetail.Code;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.Code = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(StockAdjustmentDetail.Remark))
                        {
                            TempStockAdjustmentDetail.Remark = StockAdjustmentDetail.Remark;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.Remark = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(StockAdjustmentDetail.Name))
                        {
                            TempStockAdjustmentDetail.Name = StockAdjustmentDetail.Name;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.Name = string.Empty;
                        }
                        if (StockAdjustmentDetail.GoodsReceiptNoteBatchId > 0)
                        {
                            TempStockAdjustmentDetail.GoodsReceiptNoteBatchId = StockAdjustmentDetail.GoodsReceiptNoteBatchId;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.GoodsReceiptNoteBatchId = 0;
                        }
                        if (!string.IsNullOrEmpty(StockAdjustmentDetail.BatchNo))
                        {
                            TempStockAdjustmentDetail.BatchNo = StockAdjustmentDetail.BatchNo;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.BatchNo = string.Empty;
                        }
                        // The expiry is converted through Convert.ToDateTime. DateTime.MinValue is
                        // used when its string form is empty.
                        if (!string.IsNullOrEmpty(StockAdjustmentDetail.ExpiryDate.ToString()))
                        {
                            TempStockAdjustmentDetail.ExpiryDate = Convert.ToDateTime(StockAdjustmentDetail.ExpiryDate);
                        }
                        else
                        {
                            TempStockAdjustmentDetail.ExpiryDate = DateTime.MinValue;
                        }
                        if (!string.IsNullOrEmpty(StockAdjustmentDetail.Reason))
                        {
                            TempStockAdjustmentDetail.Reason = StockAdjustmentDetail.Reason;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.Reason = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(StockAdjustmentDetail.UOM))
                        {
                            TempStockAdjustmentDetail.UOM = StockAdjustmentDetail.UOM;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.UOM = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(StockAdjustmentDetail.Location))
                        {
                            TempStockAdjustmentDetail.Location = StockAdjustmentDetail.Location;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.Location = string.Empty;
                        }
                        if (StockAdjustmentDetail.StockBatchID > 0)
                        {
                            TempStockAdjustmentDetail.StockBatchID = StockAdjustmentDetail.StockBatchID;
                        }
                        else
                        {
                            TempStockAdjustmentDetail.StockBatchID = 0;
                        }

                        StockAdjustmentDetailDataList.Add(TempStockAdjustmentDetail);
                    }
                }
                // Only the id, the number and the rebuilt line list are written back onto the
                // header object returned by the procedure.
                if (StockAdjustmentData != null)
                {
                    StockAdjustmentData.AdjustmentId = TempStockAdjustmentData.AdjustmentId;
                    StockAdjustmentData.AdjustmentNumber = TempStockAdjustmentData.AdjustmentNumber;
                    StockAdjustmentData.StockAdjustmentDetailDataList = StockAdjustmentDetailDataList;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockAdjustmentData;
        }
      
        /// <summary>
        /// Finds one stock item by exact code or title in the given store location and location. It
        /// returns null when nothing matches, and an empty detail object when the query throws.
        /// </summary>
        private async Task<StockAdjustmentDetail> GetserviceItemDetails(int orgId, string ItemCode, string ItemTitle, int StoreLocationId, int LocationId)
        {
            StockAdjustmentDetail StockAdjustment = new StockAdjustmentDetail();
            try
            {

                // Maps result columns onto the differently named properties: Id onto stockItemId,
                // Title onto Name, and UomCode onto UOM.
                Dictionary<string, string> CustomMapping = new Dictionary<string, string>
                {
                    {"Id", "stockItemId"}, {"Title", "Name"}, { "UomCode", "UOM" }
                };
                clConnObj.customMapper<StockAdjustmentDetail>(CustomMapping);
                // IsWildCardSearch 0 asks for an exact match. FirstOrDefault replaces the empty
                // object created above with null when the procedure returns no row.
                StockAdjustment = (await clConnObj.ExecuteSQLAsync<StockAdjustmentDetail>("sIp.pStockItemMasterGet", CommandType.StoredProcedure,
                                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                                                      clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ItemCode),
                                                      clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ItemTitle),
                                                      clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.SmallInt, "0"),
                                                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId),
                                                      clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId)
                                           )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockAdjustment;
        }
        #endregion LoadImport

    }
}
