/*
 * Loads, validates and saves stock adjustments (changes that move a stock item's recorded system
 * quantity to a counted physical quantity) through SQL text and stored procedures. The
 * screen-facing methods (reason list, item lookup, batch lists, expired stock, search, load by
 * number, save, spreadsheet import) read the organisation and location ids from
 * SecuritySession.UserProfile. They build their results from private helpers and from
 * GoodsReceiptNoteDB and StockTakeCycleDB. ItemCodeTitleChanged runs an item lookup, then a batch
 * check, then a second item lookup that fills the batch lists. LoadImport validates every sheet
 * row before it reuses AdjustmentNoChanged and GetAdjustmentDetail to number the new detail rows.
 * Apart from the two text helpers, each public method catches exceptions, logs them with Serilog
 * and returns whatever it had built, usually an empty object or collection.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Keeps only the connection options as state and passes them to every helper it creates, so
    /// one instance can serve concurrent calls without sharing any query results.
    /// </summary>
    public class StockAdjustmentDB
    {
        public readonly int _IsFirstLocation;
        /// <summary>
        /// Options used to build each clConn, GoodsReceiptNoteDB and StockTakeCycleDB; they are not
        /// read directly anywhere else.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public StockAdjustmentDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;

        }
        /// <summary>
        /// Each read builds a new clConn from the stored options and caches nothing, so two uses in
        /// one method, even on consecutive lines, work on two separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Builds a new GoodsReceiptNoteDB on each access. GetBatchDropDownCondition,
        /// BatchNoDropDownListChanged and GetItemDetails use its GetStockBatchData for all batch
        /// lookups, and each passes a StockBatchDetails filter.
        /// </summary>
        private Infrastructure.Business.MaterialManagement.ProcurementDA.GoodsReceiptNoteDB _goodsReceiptNoteDB
        {
            get { return new GoodsReceiptNoteDB(strConnectionString); }
        }
        /// <summary>
        /// Builds a new StockTakeCycleDB on each access. Only ExpiredMedicineClicked reads from it.
        /// </summary>
        private Infrastructure.Business.MaterialManagement.ProcurementDA.StockTakeCycleDB _stockTakeCycleDB
        {
            get { return new StockTakeCycleDB(strConnectionString); }
        }
        /// <summary>
        /// Returns the non-obsolete reasons with ReasonCategoryId 5 for the session organisation as
        /// Id/Title pairs. On any error it logs and returns the empty list, so a failed query looks
        /// the same as an organisation with no reasons.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadReasonDropdownLists()
        {
            List<CommonIDTitle<int, string>> CommonIDTitle = new List<CommonIDTitle<int, string>>();
            try
            {
                var CommonIDTitle1 = new CommonIDTitle<int, string>();


                // The category number is written into the SQL text, while obsolete flag and
                // organisation are parameters; LoadImport's reason lookup filters on the same
                // category, so both queries have to change together.
                var query = "select Id,Title from sCommon.tReasonMaster where IsObsolete = @rIsObsolete AND " +
     " ReasonCategoryId = 5 AND OrgId = @rOrgId";

                IEnumerable<CommonIDTitle<int, string>> listTypes = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query,
                     System.Data.CommandType.Text,
                     new SqlParameter[]
                     {
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString()),
                     });
                // The list is replaced only after the query succeeds, so an exception leaves the
                // empty list created at the start.
                CommonIDTitle = listTypes.ToList();

            }

            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return CommonIDTitle;
        }

        /// <summary>
        /// Looks up a stock item by code or title, checks that it has at least one batch in the
        /// session store location, then fills the item detail, the batch lists and the
        /// batch-tracking flag on a new StockAdjustment. Error text goes into ResultData1: key "2"
        /// when the first lookup finds no item, key "1" when the second lookup finds none. When the
        /// item exists but has no batches, the result carries a blank ItemDetail and no message at
        /// all.
        /// </summary>
        public async Task<StockAdjustment> ItemCodeTitleChanged(int locationId, string IsSearchByCode, string IsSearchByTitle)
        {
            StockAdjustment StockAdjustment = new StockAdjustment();
            StockAdjustmentDetail StockAdjustmentDetailData = new StockAdjustmentDetail();
            Dictionary<string, string> ResultData1 = new Dictionary<string, string>();
            StockAdjustmentDetail TempStockAdjustmentDetailData = new StockAdjustmentDetail();
            List<StockBatchDetails> StockBatchDetailsDataList1 = new List<StockBatchDetails>();
            try
            {
                // Nothing is queried when locationId is zero or negative or when both search
                // strings are null or empty. The caller then gets an empty ResultData1 and a blank
                // ItemDetail.
                if (locationId > 0 && (!string.IsNullOrEmpty(IsSearchByCode) || !string.IsNullOrEmpty(IsSearchByTitle)))
                {
                    // Null search values become empty strings and both are trimmed, so " A1 " is
                    // searched as "A1". The item is matched with the session organisation, store
                    // location and location; the locationId argument is used only later for the
                    // batch lists.
                    TempStockAdjustmentDetailData = await GetserviceItemDetails(SecuritySession.UserProfile.OrgId, (IsSearchByCode ?? string.Empty).Trim(), (IsSearchByTitle ?? string.Empty).Trim(), SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                    if (TempStockAdjustmentDetailData != null)
                    {

                        // GetItemDetails resolves the item id from the lookup result and asks for
                        // its batches in the session store location. A non-numeric fallback code
                        // or name makes it return an empty list, and this branch is then skipped.
                        List<StockBatchDetails> stockBatchDetailsData = await GetItemDetails(TempStockAdjustmentDetailData);
                        if (stockBatchDetailsData.Count > 0)
                        {

                            // The item is fetched again with identical arguments. This second copy
                            // becomes ItemDetail on the result, while the first copy still
                            // supplies the id for the tracking query below.
                            StockAdjustmentDetailData = await GetserviceItemDetails(SecuritySession.UserProfile.OrgId, (IsSearchByCode ?? string.Empty).Trim(), (IsSearchByTitle ?? string.Empty).Trim(), SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                            if (StockAdjustmentDetailData != null)
                            {

                                // Fills StockBatchDetailsDataList1, and for items without
                                // batch-wise tracking also StockBatchDetailsDataList2, on the
                                // StockAdjustment being returned.
                                await GetBatchDropDownCondition(locationId, StockAdjustmentDetailData, StockAdjustment);


                                string GetBatchDetails = "";
                                // The whole DataSet returned by this query is stored on the
                                // result, not a bool, so readers must take the flag from its first
                                // table and row. The location comes from the session, not from
                                // locationId.
                                GetBatchDetails = "Select IsBatchWiseTracking from sIp.tStockItemMaster WHere LocationId=@rLocationId AND Id=@rID";
                                DataSet IsBatchWise = await clConnObj.getDataSetAsync(GetBatchDetails, System.Data.CommandType.Text, new SqlParameter[]
                         {

                         clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rID", System.Data.SqlDbType.Int,TempStockAdjustmentDetailData.stockItemId.ToString()),
                         });
                                StockAdjustment.IsBatchWiseTracking = IsBatchWise;
                            }
                            else
                            {
                                // Key "1" is added only when the first lookup found the item but
                                // the second did not. The message quotes the code when one was
                                // given and the title otherwise.
                                if (!string.IsNullOrEmpty(IsSearchByCode))
                                { ResultData1.Add("1", string.Format("Entered Item  {0} is not valid", IsSearchByCode)); }
                                else
                                {
                                    ResultData1.Add("1", string.Format("Entered Item  {0} is not valid", IsSearchByTitle));
                                }

                            }
                        }
                    }
                    else
                    {

                        // Key "2" marks an item that was not found at all. As above, the code is
                        // preferred over the title in the message text.
                        if (!string.IsNullOrEmpty(IsSearchByCode))
                        { ResultData1.Add("2", string.Format("Entered Item  {0} is not valid", IsSearchByCode)); }
                        else
                        {
                            ResultData1.Add("2", string.Format("Entered Item  {0} is not valid", IsSearchByTitle));
                        }
                    }

                }
            }
            catch (Exception e)
            {

                // After an exception, the messages and detail gathered so far are still attached
                // and returned, so callers may get a partly filled result.
                Log.Error(e, e.Message);

            }
            StockAdjustment.ResultData1 = ResultData1;
            StockAdjustment.ItemDetail = StockAdjustmentDetailData;
            return StockAdjustment;
        }
        /// <summary>
        /// Loads the batches of the item in the given location and decides which batch lists the
        /// StockAdjustment receives. It has no try/catch of its own, so any failure surfaces in
        /// ItemCodeTitleChanged's catch.
        /// </summary>
        private async Task GetBatchDropDownCondition(int locationId, StockAdjustmentDetail stockAdjustmentDetail, StockAdjustment stockAdjustment)
        {
            if (locationId > 0)
            {
                int codeIDHiddenField = 0; int locationIdHiddenField = 0;
                // A missing item id stays 0 and is still sent to GetStockBatchData as the item
                // filter.
                if (stockAdjustmentDetail.stockItemId > 0)
                {
                    codeIDHiddenField = stockAdjustmentDetail.stockItemId;
                }

                locationIdHiddenField = locationId;

                StockBatchDetails stockBatchDetails = new StockBatchDetails();
                stockBatchDetails.StoreLocationId = locationIdHiddenField;
                stockBatchDetails.StockItemId = codeIDHiddenField;
                List<StockBatchDetails> stockBatchDetailsData = await this._goodsReceiptNoteDB.GetStockBatchData(SecuritySession.UserProfile.OrgId, stockBatchDetails);




                // Only the first row's IsBatchWiseTracking decides how the whole list is handled;
                // rows after it are not consulted.
                if (stockBatchDetailsData.Count > 0)
                {
                    // For batch-tracked items only the full batch list is stored, and
                    // StockBatchDetailsDataList2 is left as it was.
                    if (stockBatchDetailsData[0].IsBatchWiseTracking)
                    {
                        stockAdjustment.StockBatchDetailsDataList1 = stockBatchDetailsData;
                    }
                    else
                    {
                        stockAdjustment.StockBatchDetailsDataList1 = stockBatchDetailsData;
                        // For untracked items a second, narrower lookup runs. It uses the
                        // BatchNoDropDownId of the StockAdjustment passed in, which
                        // ItemCodeTitleChanged has just constructed, together with the detail's
                        // own LocationId rather than the locationId argument.
                        // BatchNoDropDownListChanged only queries when that id is above 0.
                        List<StockBatchDetails> StockBatchDetailsDataList = await BatchNoDropDownListChanged(stockAdjustment.BatchNoDropDownId, stockAdjustmentDetail.LocationId, stockAdjustmentDetail.stockItemId, stockAdjustmentDetail.BatchNo, stockAdjustmentDetail.BatchNoId);
                        stockAdjustment.StockBatchDetailsDataList2 = StockBatchDetailsDataList;

                    }

                }


            }




        }
        /// <summary>
        /// Builds a batch filter from store location, item id, batch number and batch id, and
        /// returns GetStockBatchData's rows for it. When batchNoDropDownId is zero or negative, no
        /// query runs and an empty list is returned. Errors are logged and also give an empty list.
        /// </summary>
        public async Task<List<StockBatchDetails>> BatchNoDropDownListChanged(int batchNoDropDownId, int locationId, int codeIDHiddenField, string batchNo, int batchNoId)
        {
            List<StockBatchDetails> StockBatchDetailsDataList = new List<StockBatchDetails>();
            try
            {
                int BatchNoDropDownid = batchNoDropDownId;
                int locationIdHiddenField;
                int codeIDHidden;
                // The drop-down id acts only as a gate; it is not part of the filter sent to
                // GetStockBatchData.
                if (BatchNoDropDownid > 0)
                {
                    locationIdHiddenField = locationId;
                    codeIDHidden = codeIDHiddenField;
                    string BatchNo = batchNo;

                    int batchNoId1 = batchNoId;
                    StockBatchDetails stockBatchDetails = new StockBatchDetails();
                    stockBatchDetails.StoreLocationId = locationIdHiddenField;
                    stockBatchDetails.StockItemId = codeIDHidden;
                    stockBatchDetails.Number = BatchNo;
                    stockBatchDetails.Id = batchNoId1;
                    StockBatchDetailsDataList = await this._goodsReceiptNoteDB.GetStockBatchData(SecuritySession.UserProfile.OrgId, stockBatchDetails);

                }

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return StockBatchDetailsDataList;

        }
        /// <summary>
        /// Finds the stock item id for a looked-up item and returns that item's batches in the
        /// session store location. The id comes from stockItemId when it is positive; otherwise the
        /// Code or Name text itself is parsed as an integer.
        /// </summary>
        private async Task<List<StockBatchDetails>> GetItemDetails(StockAdjustmentDetail stockAdjustment)
        {
            List<StockBatchDetails> StockBatchDetailsDataList = new List<StockBatchDetails>();
            try
            {
                int codeIDHiddenField = 0;
                // The Code branch runs first and the Name branch second, so when both are set and
                // stockItemId is 0, the parsed Name wins. Example: Code "12", Name "15",
                // stockItemId 0 gives 15. When both are empty, the id stays 0.
                if (!string.IsNullOrEmpty(stockAdjustment.Code))
                {
                    if (stockAdjustment.stockItemId > 0)
                    {
                        codeIDHiddenField = stockAdjustment.stockItemId;
                    }
                    else
                    {
                        // Parsing fails for any non-numeric text. For example, stockItemId 0 with
                        // Code "PARA500" throws FormatException, which is caught below, and the
                        // method returns an empty list, so ItemCodeTitleChanged treats the item as
                        // having no batches.
                        codeIDHiddenField = int.Parse(stockAdjustment.Code);
                    }
                }
                if (!string.IsNullOrEmpty(stockAdjustment.Name))
                {

                    if (stockAdjustment.stockItemId > 0)
                    {
                        codeIDHiddenField = stockAdjustment.stockItemId;
                    }
                    else
                    {
                        codeIDHiddenField = int.Parse(stockAdjustment.Name);
                    }

                }
                StockBatchDetails stockBatchDetails = new StockBatchDetails();
                // The store location comes from the session here, whereas
                // GetBatchDropDownCondition uses the locationId passed to ItemCodeTitleChanged.
                stockBatchDetails.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                stockBatchDetails.StockItemId = codeIDHiddenField;
                StockBatchDetailsDataList = await this._goodsReceiptNoteDB.GetStockBatchData(SecuritySession.UserProfile.OrgId, stockBatchDetails);


                return StockBatchDetailsDataList;

            }
            catch (Exception e)
            {

                Log.Error(e, e.Message);
            }
            return StockBatchDetailsDataList;

        }
        /// <summary>
        /// Loads the stock adjustment detail rows of the session store and organisation and sets
        /// every row's adjusted quantity to PhysicalQty minus its system quantity. It then keeps
        /// only rows that are expired, have ExpireDays not equal to 0 and have flag 1. All rows are
        /// computed before filtering, so dropped rows are also changed in the list
        /// GetStockAdjustDetailList returned.
        /// </summary>
        public async Task<List<StockAdjustmentDetail>> ExpiredMedicineClicked(decimal PhysicalQty, int ReasonId, string ReasonTitle)
        {
            List<StockAdjustmentDetail> StockAdjustmentDetailList = new List<StockAdjustmentDetail>();
            try
            {
                StockAdjustmentDetail StockAdjustmentDetails = new StockAdjustmentDetail();
                StockAdjustmentDetails.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                StockAdjustmentDetails.OrgId = SecuritySession.UserProfile.OrgId;
                List<StockAdjustmentDetail> StockAdjustmentData = await this._stockTakeCycleDB.GetStockAdjustDetailList(StockAdjustmentDetails);
                for (int i = 0; i < StockAdjustmentData.Count; i++)
                {
                    // The same physical quantity is applied to every row. Example: PhysicalQty 0
                    // and SystemQuantity 12 give AdjustedQuantity -12, which writes the whole
                    // quantity off.
                    StockAdjustmentData[i].AdjustedQuantity = PhysicalQty - StockAdjustmentData[i].SystemQuantity;
                    // ReasonId is only a gate: rows receive the reason title, and the id itself is
                    // not copied onto them.
                    if (ReasonId > 0)
                    {
                        StockAdjustmentData[i].Reason = ReasonTitle;
                    }
                }
                // Expiry is compared with local DateTime.Now, including the time of day, so a row
                // expiring at midnight today already counts as expired.
                StockAdjustmentDetailList = StockAdjustmentData.Where(x => x.ExpiryDate < DateTime.Now).ToList();
                StockAdjustmentDetailList = StockAdjustmentDetailList.Where(x => x.ExpireDays != 0).ToList();
                StockAdjustmentDetailList = StockAdjustmentDetailList.Where(x => x.flag == 1).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockAdjustmentDetailList;

        }
        /// <summary>
        /// Loads a saved adjustment by its number and nests it in StockAdjustment1 of an otherwise
        /// blank result. A null or empty number only adds a key "1" message. LoadImport calls this
        /// to find the last existing detail id.
        /// </summary>
        public async Task<StockAdjustment> AdjustmentNoChanged(string adjustmentNumber)
        {
            StockAdjustment StockAdjustment = new StockAdjustment();
            Dictionary<string, string> ResultData = new Dictionary<string, string>();
            try
            {
                string AdjustNo;
                if (string.IsNullOrEmpty(adjustmentNumber))
                {
                    // The number is null or empty at this point, so the message reads "Number  is
                    // not Proper" with nothing between the two words.
                    ResultData.Add("1", "Number " + adjustmentNumber + " is not Proper");

                }
                else
                {
                    AdjustNo = adjustmentNumber;
                    // Passing id 0 makes GetAdjustmentDetail rely on the number alone. When no
                    // adjustment matches, StockAdjustment1 ends up null.
                    StockAdjustment tempStockAdjustment = await GetAdjustmentDetails(0, AdjustNo);
                    StockAdjustment.StockAdjustment1 = tempStockAdjustment;

                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            StockAdjustment.ResultData1 = ResultData;
            return StockAdjustment;
        }
        /// <summary>
        /// Searches saved adjustments by number and date range through
        /// sProcurement.pStockAdjustGet, restricted to the session organisation and store location.
        /// A null AdjustmentNumber throws on ToString; that error is logged and an empty list is
        /// returned.
        /// </summary>
        public async Task<List<StockAdjustment>> SearchDatas(StockAdjustment stockAdjustment)
        {
            List<StockAdjustment> StockAdjustmentDataList = new List<StockAdjustment>();
            try
            {
                IEnumerable<StockAdjustment> StockAdjustmentlListTypes = await clConnObj.ExecuteSQLAsync<StockAdjustment>("sProcurement.pStockAdjustGet",
                                  System.Data.CommandType.StoredProcedure,
                                  new SqlParameter[]
                                 {
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rNumber",System.Data.SqlDbType.NVarChar,stockAdjustment.AdjustmentNumber.ToString() ),
                clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, stockAdjustment.FromDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, stockAdjustment.ToDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                                 });
                StockAdjustmentDataList = StockAdjustmentlListTypes.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockAdjustmentDataList;
        }
        /// <summary>
        /// Saves an adjustment through sProcurement.pStockAdjustment_New, sending remark, store
        /// location, user, location and the StrXmlDoc text as the detail payload, and returns the
        /// DataSet the procedure produces. A null Remark or StrXmlDoc throws before the call, so
        /// nothing is saved and an empty DataSet comes back.
        /// </summary>
        public async Task<DataSet> AdjustClicked(StockAdjustment stockAdjustment)
        {
            DataSet ds = new DataSet();
            try
            {

                ds = await clConnObj.getDataSetAsync("sProcurement.pStockAdjustment_New", System.Data.CommandType.StoredProcedure, new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar,stockAdjustment.Remark.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rDetail", System.Data.SqlDbType.NVarChar, stockAdjustment.StrXmlDoc.ToString())

                    });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Swaps five characters for '#'-prefixed tokens. '&amp;' is handled first, and since no
        /// replacement contains another target character the order of the later steps does not
        /// change the result. Example: "A&amp;B&lt;C" becomes "A#amp;B#lt;C". A null argument
        /// throws.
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
        /// <summary>
        /// Turns the '&amp;'-prefixed texts back into characters in the order shown, then deletes
        /// any leftover "amp;". Example: "X&amp;amp;amp;Y" becomes "X&amp;amp;Y" after the first
        /// step and "X&amp;Y" after the last. LoadImport runs item codes and batch numbers through
        /// it before using them as query parameters.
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
        /// <summary>
        /// Returns the field names set up for the StockAdjustment import, one row each, ordered by
        /// ColumnIndex. On error it returns an empty DataSet with no tables, so callers indexing
        /// Tables[0] will fail.
        /// </summary>
        public async Task<DataSet> LoadDataset()
        {
            DataSet ds = new DataSet();
            try
            {


                string ImportLoadDataset = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName='StockAdjustment' order by ColumnIndex";
                ds = await clConnObj.getDataSetAsync(ImportLoadDataset, System.Data.CommandType.Text);

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ds;
        }
        /// <summary>
        /// Validates an uploaded sheet and turns it into StockAdjustmentDetail rows. The outcome
        /// key in the result dictionary is "Success" (the list), "InValid2" (row messages),
        /// "ExistRecord" (duplicate code and batch), "InValid1" (no rows left) or "NoRecord".
        /// Positions 0, 2, 3 and 4 of each row are read as item code, batch number, physical
        /// quantity and reason. The named columns StockItemCode, StockItemName, PhysicalQuantity,
        /// Batch and Reason must also exist. Any exception is logged and returns whatever keys were
        /// added, usually none.
        /// </summary>
        public async Task<Dictionary<string, object>> LoadImport(DataSet dtExcelData, string AdjustmentNo, string StockAdjustmentIDHiddenField, string Remarks)
        {
            Dictionary<string, object> ResultData = new Dictionary<string, object>();

            try
            {


                string Validate = "";
                // dt is the same DataTable as dtExcelData.Tables[0], not a copy, so the columns
                // and values added below also change the caller's DataSet.
                DataTable dt = dtExcelData.Tables[0];
                // If the sheet already has a column of one of these names, Add throws and the
                // method returns an empty dictionary. Later lookups such as "StockItemId" find
                // this "stockItemId" column because DataTable column names are matched
                // case-insensitively when there is no exact match.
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
                int count = 1; int CountBlank = 1;
                for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                {
                    CountBlank = CountBlank + 1;
                    // Empty cells, including DBNull, read as "" through ToString, so both count as
                    // blank. For rows that do have a code, Name is filled from StockItemName for
                    // now and replaced by the database title once the item is found.
                    if (dtExcelData.Tables[0].Rows[i][0].ToString() == "")
                    {
                        if (Validate != "")
                        {
                            Validate = Validate + "<br> In line No " + CountBlank.ToString() + " Item Code for  " + dtExcelData.Tables[0].Rows[i]["StockItemCode"].ToString() + " not found";

                        }
                        else
                        {
                            Validate = Validate + "In line No " + CountBlank.ToString() + " Item Code for  " + dtExcelData.Tables[0].Rows[i]["StockItemCode"].ToString() + " not found";

                        }
                    }
                    else
                    {
                        dt.Rows[i]["Name"] = dtExcelData.Tables[0].Rows[i]["StockItemName"].ToString();
                    }
                    // A filled quantity must parse as a decimal in the current culture. For
                    // example, "12.5" passes where '.' is the decimal separator, and "12a" adds a
                    // message.
                    if (dtExcelData.Tables[0].Rows[i][3].ToString() == "")
                    {
                        if (Validate != "")
                        {
                            Validate = Validate + "<br> In line No " + CountBlank.ToString() + " Physical Quantity Cannot be Blank";

                        }
                        else
                        {
                            Validate = Validate + "In line No " + CountBlank.ToString() + " Physical Quantity Cannot be Blank";

                        }
                    }
                    else
                    {
                        decimal QtyReceivedVal;
                        if (dtExcelData.Tables[0].Rows[i][3].ToString() != "" && !decimal.TryParse(dtExcelData.Tables[0].Rows[i][3].ToString(), out QtyReceivedVal))
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + CountBlank.ToString() + " Physical Quantity must be an integer or decimal";
                            }
                            else
                            {
                                Validate = " Line No  " + CountBlank.ToString() + " Physical Quantity must be an integer or decimal";
                            }
                        }
                    }
                    // Every row reaching the final else branch has already added one of the
                    // blank-code, blank-quantity or blank-reason messages above, so such a sheet
                    // always ends as "InValid2".
                    if (dtExcelData.Tables[0].Rows[i][4].ToString() == "")
                    {
                        if (Validate != "")
                        {
                            Validate = Validate + "<br> In line No " + CountBlank.ToString() + " Reason Cannot be Blank";

                        }
                        else
                        {
                            Validate = Validate + "In line No " + CountBlank.ToString() + " Reason Cannot be Blank";

                        }
                    }

                    // Database checks run only for rows with code, quantity and reason all
                    // present.
                    if (dtExcelData.Tables[0].Rows[i][0].ToString() != null && dtExcelData.Tables[0].Rows[i][0].ToString() != "" &&
                         dtExcelData.Tables[0].Rows[i][3].ToString() != null && dtExcelData.Tables[0].Rows[i][3].ToString() != "" &&
                        dtExcelData.Tables[0].Rows[i][4].ToString() != null && dtExcelData.Tables[0].Rows[i][4].ToString() != "" && dtExcelData.Tables[0].Rows[i][4].ToString() != null)
                    {
                        count++;
                        // The item is matched by exact code within the session location after
                        // ReplaceReverseSpecialChar; TOP 1 takes a single row when a code repeats.
                        string CheckItemCode = "Select top 1 * from sIp.tStockItemMaster where Code = @rCode   AND LocationId = @rLocationId";
                        DataSet DS_New = await clConnObj.getDataSetAsync(CheckItemCode, System.Data.CommandType.Text,
                            new SqlParameter[] {
                       clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar,  ReplaceReverseSpecialChar(dtExcelData.Tables[0].Rows[i][0].ToString())),
                         clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.BigInt,SecuritySession.UserProfile.LocationId.ToString()),

                            });

                        // When the item is found, its id, title and batch-tracking flag are
                        // written into the row for the batch, UOM and conversion steps below.
                        if (DS_New.Tables[0].Rows.Count > 0)
                        {
                            dt.Rows[i]["StockItemId"] = DS_New.Tables[0].Rows[0]["Id"].ToString();
                            dt.Rows[i]["StockItemName"] = DS_New.Tables[0].Rows[0]["Title"].ToString();
                            dt.Rows[i]["Name"] = DS_New.Tables[0].Rows[0]["Title"].ToString();
                            dt.Rows[i]["IsBatchWiseTracking"] = Convert.ToBoolean(DS_New.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString());
                        }
                        else
                        {
                            // When the item is missing, StockItemId stays empty, so no batch query
                            // is prepared, and the else-if branch further down adds a second "Item
                            // Not found" message for the same row.
                            if (Validate != "")
                            {
                                Validate = Validate + "<br> In line No " + count.ToString() + " Item Code not found";
                            }
                            else
                            {
                                Validate = Validate + "In line No " + count.ToString() + " Item Code for not found";

                            }
                        }
                        string SQL = string.Empty;
                        // With a batch number in column 2 and a known item, one non-discarded
                        // batch with that number is looked up.
                        if ((dtExcelData.Tables[0].Rows[i][2].ToString() != null) && (dtExcelData.Tables[0].Rows[i][2].ToString() != ""))
                        {
                            if ((dt.Rows[i]["StockItemId"].ToString() != null) && (dt.Rows[i]["StockItemId"].ToString() != ""))
                            {

                                // The result is read by position: 0 is the batch id, 1 the expiry,
                                // 2 the available quantity (stored as SystemQuantity) and 3 the
                                // batch number, even though that column is aliased SystemQuantity
                                // in the query.
                                SQL = "Select Top 1  Id,ExpiryDate,AvailableQuantity,Number AS SystemQuantity from sProcurement.tStockBatch " +
                                " where StockItemId = @rStockItemId AND   OrgId=@rOrgId AND StoreLocationId = @rStoreLocationId  and Number = @rNumber  and Number is not null and isnull(IsDiscard,0)=0 ";

                            }
                        }
                        else
                        {
                            // A blank batch is an error only for batch-tracked items. Untracked
                            // items fall through to a lookup of any non-discarded batch of the
                            // item.
                            if (dt.Rows[i]["IsBatchWiseTracking"].ToString().ToUpper() == "TRUE")
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + "<br> In line No " + CountBlank.ToString() + " Batch Cannot be Blank";

                                }
                                else
                                {
                                    Validate = Validate + "In line No " + CountBlank.ToString() + " Batch Cannot be Blank";

                                }
                            }
                            // Defaults give a blank-batch row values for the later conversions.
                            // AdjustmentDetailId = i is temporary: it is reset to 0 when a batch
                            // is found and always overwritten before the list is built.
                            dt.Rows[i]["StockBatchId"] = 0;
                            dt.Rows[i]["ExpiryDate"] = DateTime.MinValue;
                            dt.Rows[i]["BatchNo"] = string.Empty;
                            dt.Rows[i]["GoodsReceiptNoteBatchId"] = 0;
                            dt.Rows[i]["AdjustmentDetailId"] = i;
                            if ((dt.Rows[i]["StockItemId"].ToString() != null) && (dt.Rows[i]["StockItemId"].ToString() != ""))
                            {
                                // TOP 1 with no ORDER BY, so which of the item's batches supplies
                                // id, expiry and quantity is left to the database.
                                SQL = "Select Top 1  Id,ExpiryDate,AvailableQuantity,Number AS SystemQuantity from sProcurement.tStockBatch " +
                                      "  where StockItemId = @rStockItemId and isnull(IsDiscard,0)=0  AND   OrgId = @rOrgId AND StoreLocationId = @rStoreLocationId";


                            }
                        }

                        if (SQL != "")
                        {
                            DataSet ds = await clConnObj.getDataSetAsync(SQL, System.Data.CommandType.Text, new SqlParameter[]
                          {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rStockItemId", System.Data.SqlDbType.BigInt,dt.Rows[i]["StockItemId"].ToString()),
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt,SecuritySession.UserProfile.StoreLocationId.ToString()),
                              clConnObj.GetSqlParam("@rNumber", System.Data.SqlDbType.VarChar,ReplaceReverseSpecialChar(dtExcelData.Tables[0].Rows[i][2].ToString())),

                          });
                            // When the batch is found, the row receives its id as StockBatchId,
                            // BatchNoId and GoodsReceiptNoteBatchId, plus its expiry, available
                            // quantity and number.
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (ds.Tables[0].Rows[0][0] != null && ds.Tables[0].Rows[0][0].ToString() != "")
                                {
                                    dt.Rows[i]["StockBatchId"] = ds.Tables[0].Rows[0][0].ToString();
                                    dt.Rows[i]["BatchNoId"] = ds.Tables[0].Rows[0][0].ToString();
                                }
                                if (ds.Tables[0].Rows[0][1] != null && ds.Tables[0].Rows[0][1].ToString() != "")
                                {
                                    dt.Rows[i]["ExpiryDate"] = Convert.ToDateTime(ds.Tables[0].Rows[0][1]);
                                }
                                if (ds.Tables[0].Rows[0][2] != null && ds.Tables[0].Rows[0][2].ToString() != "")
                                {
                                    dt.Rows[i]["SystemQuantity"] = Convert.ToDecimal(ds.Tables[0].Rows[0][2]);
                                }
                                if (ds.Tables[0].Rows[0][3] != null && ds.Tables[0].Rows[0][3].ToString() != "")
                                {
                                    dt.Rows[i]["BatchNo"] = ds.Tables[0].Rows[0][3].ToString();
                                }
                                dt.Rows[i]["GoodsReceiptNoteBatchId"] = ds.Tables[0].Rows[0]["Id"].ToString();
                                dt.Rows[i]["AdjustmentDetailId"] = 0;
                            }
                            // A missing batch adds a message that quotes the code from DS_New.
                            // DS_New has a row here because SQL is only set once the item was
                            // found.
                            if (ds.Tables[0] == null || ds == null || ds.Tables[0].Rows.Count <= 0)
                            {
                                if (Validate != "")
                                {
                                    Validate = Validate + "<br> In line No " + count.ToString() + " Item Code " + DS_New.Tables[0].Rows[0]["Code"].ToString() + " batch not Valid";
                                }
                                else
                                {
                                    Validate = Validate + "In line No " + count.ToString() + " Item Code " + DS_New.Tables[0].Rows[0]["Code"].ToString() + " batch not Valid";

                                }
                            }
                            string SQL_Q = "";
                            // Gets the title of the item's issue unit of measure in the session
                            // organisation. Nothing is recorded when no unit is linked.
                            SQL_Q = "Select UOM.Title from sFinanceCommon.tStockUomMaster UOM   INNER JOIN sIp.tStockItemMaster SM ON SM.IssueStockUomId=UOM.Id Where UOM.OrgId=@rOrgId  ANd SM.Id=@rStockItemId";
                            DataSet DS_Q1 = await clConnObj.getDataSetAsync(SQL_Q, System.Data.CommandType.Text, new SqlParameter[]
                           {
                       clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rStockItemId", System.Data.SqlDbType.BigInt,dt.Rows[i]["StockItemId"].ToString()),
                         clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString()),

                           });

                            if (DS_Q1 != null && DS_Q1.Tables[0] != null && DS_Q1.Tables[0].Rows.Count > 0)
                            {
                                dt.Rows[i]["UOM"] = DS_Q1.Tables[0].Rows[0]["Title"].ToString();
                            }





                            // The quantity text is copied into the sheet's PhysicalQuantity
                            // column; if the sheet has no such column, the write throws and the
                            // import returns an empty result.
                            if (dtExcelData.Tables[0].Rows[i][3].ToString() != null && dtExcelData.Tables[0].Rows[i][3].ToString() != "")
                            {
                                dt.Rows[i]["PhysicalQuantity"] = dtExcelData.Tables[0].Rows[i][3].ToString();
                            }

                            if (dt.Rows[i]["PhysicalQuantity"].ToString() != null && dt.Rows[i]["PhysicalQuantity"].ToString() != "" &&
                            dt.Rows[i]["SystemQuantity"].ToString() != null && dt.Rows[i]["SystemQuantity"].ToString() != "")
                            {
                                // Example: physical "8" and system quantity 10 give an
                                // AdjustedQuantity of -2. This column is informational only,
                                // because the detail list recomputes the value.
                                if (decimal.TryParse(dt.Rows[i]["PhysicalQuantity"].ToString(), out decimal physicalQty))
                                {
                                    dt.Rows[i]["AdjustedQuantity"] = physicalQty - decimal.Parse(dt.Rows[i]["SystemQuantity"].ToString());
                                }

                            }

                            if (dtExcelData.Tables[0].Rows[i][4].ToString() != null && dtExcelData.Tables[0].Rows[i][4].ToString() != "")
                            {
                                // The title is compared with LIKE, so '%' or '_' in the cell act
                                // as wildcards. Only non-obsolete category-5 reasons of the
                                // session organisation match.
                                string StockTypeCheck = "Select top 1 isnull(Id,0) from sCommon.tReasonMaster where   Title like @rTitle AND IsObsolete=@rIsObsolete AND ReasonCategoryId=5 AND OrgId = @rOrgId";
                                DataSet DS_New_Stock = await clConnObj.getDataSetAsync(StockTypeCheck, System.Data.CommandType.Text, new SqlParameter[]
                                 {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar,dtExcelData.Tables[0].Rows[i][4].ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString()),

                                 });
                                if (DS_New_Stock.Tables[0].Rows.Count > 0)
                                {
                                    dt.Rows[i]["ReasonId"] = DS_New_Stock.Tables[0].Rows[0][0].ToString();
                                }
                                // A reason id that is still empty or 0 after the lookup counts as
                                // not found and adds a message using the count line number.
                                if (dt.Rows[i]["ReasonId"].ToString() == "0" || dt.Rows[i]["ReasonId"].ToString() == "")
                                {
                                    if (Validate != "")
                                    {
                                        Validate = Validate + "<br> In line No " + count.ToString() + " Reason Not Found";
                                    }
                                    else
                                    {
                                        Validate = Validate + "In line No " + count.ToString() + " Reason Not Found";

                                    }
                                }

                            }
                            else
                            {
                                ResultData.Add("ReasonBlank", "Reason cannot be blank");

                                return ResultData;
                            }
                        }

                        else if (dt.Rows[i]["StockItemId"].ToString() == null || dt.Rows[i]["StockItemId"].ToString() == "")
                        {
                            if (Validate != "")
                            {
                                Validate = Validate + "<br> In line No " + count.ToString() + " Item Not found";
                            }
                            else
                            {
                                Validate = Validate + "In line No " + count.ToString() + " Item Not found";

                            }
                        }
                    }
                    else
                    {
                        dt.Rows[i].Delete();
                    }

                }

                // Rows are converted only when no validation message exists. That is why the
                // int.Parse calls below can rely on item, batch and reason ids being present for
                // every row.
                if (Validate == string.Empty)
                {
                    string ExistRecord = "";
                    if (dt.Rows.Count > 0)
                    {
                        int count_New = 1;
                        for (int i = 0; i <= dt.Rows.Count - 1; i++)
                        {
                            count_New++;
                            if (dt.Rows[i]["StockItemCode"].ToString() != "" && dt.Rows[i]["StockItemCode"].ToString().Length > 0)
                            {
                                string Code = dt.Rows[i]["StockItemCode"].ToString();
                                string BatchName = dt.Rows[i]["BatchNo"].ToString();
                                if (dt.Rows.Cast<DataRow>().Count(row => row["StockItemCode"].ToString() == Code && row["BatchNo"].ToString() == BatchName) > 1)
                                {
                                    if (ExistRecord != "")
                                    {
                                        ExistRecord = ExistRecord + "<br> In line No " + count_New.ToString() + " Item Code Like " + dt.Rows[i]["StockItemCode"].ToString() + " already exists";
                                    }
                                    else
                                    {
                                        ExistRecord = ExistRecord + " In line No " + count_New.ToString() + " Item Code Like " + dt.Rows[i]["StockItemCode"].ToString() + " already exists";
                                    }
                                }
                            }
                        }
                    }
                    if (ExistRecord != "")
                    {
                        ResultData.Add("ExistRecord", ExistRecord);
                        return ResultData;
                    }
                    // When Validate is empty and no rows are left, the method returns "InValid1"
                    // carrying an empty message.
                    if (dt.Rows.Count > 0)
                    {
                        int AdvRowId = 0;
                        // The existing adjustment is loaded by number only to find its last detail
                        // id. An empty or unknown number leaves StockAdjustment1 null, and the id
                        // stays 0.
                        StockAdjustment tempStockAdjustment = await AdjustmentNoChanged(AdjustmentNo);
                        List<StockAdjustmentDetail> StockAdjustmentDetailDataList = new List<StockAdjustmentDetail>();
                        for (int i = 0; i <= dt.Rows.Count - 1; i++)
                        {
                            if (StockAdjustmentDetailDataList == null)
                            {
                                StockAdjustmentDetailDataList = new List<StockAdjustmentDetail>();
                            }
                            StockAdjustmentDetail stockAdjustmentDetail = new StockAdjustmentDetail();

                            if ((tempStockAdjustment.StockAdjustment1 != null) && tempStockAdjustment.StockAdjustment1.StockAdjustmentDetailDataList != null && tempStockAdjustment.StockAdjustment1.StockAdjustmentDetailDataList.Count > 0)
                            {

                                // The loop keeps the id of the last detail in the list order, and
                                // one is then subtracted. Because this runs again for each
                                // imported row from the same list, every row gets the same value.
                                // Example: existing ids 40, 41 and 42 give 41 for all rows.
                                for (int j = 0; j <= tempStockAdjustment.StockAdjustment1.StockAdjustmentDetailDataList.Count - 1; j++)
                                {
                                    AdvRowId = tempStockAdjustment.StockAdjustment1.StockAdjustmentDetailDataList[j].AdjustmentDetailId;
                                }
                                AdvRowId = (int.Parse(AdvRowId.ToString()) - 1);
                            }
                            stockAdjustmentDetail.AdjustmentDetailId = AdvRowId;
                            dt.Rows[i]["AdjustmentDetailId"] = AdvRowId;
                            // The hidden id text must be numeric when it is present; otherwise
                            // int.Parse throws and the method returns an empty dictionary.
                            if (!string.IsNullOrEmpty(StockAdjustmentIDHiddenField))
                            {
                                stockAdjustmentDetail.StockAdjustmentId = int.Parse(StockAdjustmentIDHiddenField);
                            }

                            else
                            {
                                stockAdjustmentDetail.StockAdjustmentId = 0;
                            }

                            // The detail's StoreLocationId is filled from the session LocationId,
                            // not from its StoreLocationId.
                            stockAdjustmentDetail.StoreLocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
                            if (dt.Rows[i]["StockItemId"].ToString() != "" && dt.Rows[i]["StockItemId"].ToString() != null)
                            {
                                stockAdjustmentDetail.stockItemId = int.Parse(dt.Rows[i]["StockItemId"].ToString());


                            }
                            if (dt.Rows[i]["StockItemName"].ToString() != "" && dt.Rows[i]["StockItemName"].ToString() != null)
                            {
                                stockAdjustmentDetail.Name = dt.Rows[i]["StockItemName"].ToString();
                            }
                            // Batch-tracked items take BatchNo from the sheet's "Batch" column;
                            // untracked items get an empty batch number. In both cases the three
                            // batch ids come from the batch row found during validation.
                            if (dt.Rows[i]["IsBatchWiseTracking"].ToString().ToUpper() == "TRUE")
                            {
                                stockAdjustmentDetail.BatchNo = dt.Rows[i]["Batch"].ToString();
                                stockAdjustmentDetail.StockBatchID = int.Parse(dt.Rows[i]["StockBatchId"].ToString());
                                stockAdjustmentDetail.BatchNoId = int.Parse(dt.Rows[i]["BatchNoId"].ToString());
                                stockAdjustmentDetail.GoodsReceiptNoteBatchId = int.Parse(dt.Rows[i]["StockBatchId"].ToString());

                            }
                            else
                            {

                                stockAdjustmentDetail.BatchNo = string.Empty;
                                stockAdjustmentDetail.StockBatchID = int.Parse(dt.Rows[i]["StockBatchId"].ToString());
                                stockAdjustmentDetail.BatchNoId = int.Parse(dt.Rows[i]["BatchNoId"].ToString());
                                stockAdjustmentDetail.GoodsReceiptNoteBatchId = int.Parse(dt.Rows[i]["StockBatchId"].ToString());
                            }

                            // The expiry is converted only when the cell has text. Rows whose
                            // batch had no expiry keep the detail's initial value.
                            if (dt.Rows[i]["ExpiryDate"].ToString() != "" && dt.Rows[i]["ExpiryDate"].ToString() != null)
                            {
                                stockAdjustmentDetail.ExpiryDate = Convert.ToDateTime(dt.Rows[i]["ExpiryDate"].ToString());
                            }
                            if (dt.Rows[i]["SystemQuantity"].ToString() != "" && dt.Rows[i]["SystemQuantity"].ToString() != null)
                            {
                                // An empty SystemQuantity becomes 0, so the adjustment then equals
                                // the whole physical quantity.
                                stockAdjustmentDetail.SystemQuantity = decimal.Parse(dt.Rows[i]["SystemQuantity"].ToString());
                            }
                            else
                            {
                                stockAdjustmentDetail.SystemQuantity = 0;
                            }
                            if (dt.Rows[i]["PhysicalQuantity"].ToString() != "" && dt.Rows[i]["PhysicalQuantity"].ToString() != null)
                            {
                                stockAdjustmentDetail.PhysicalQuantity = decimal.Parse(dt.Rows[i]["PhysicalQuantity"].ToString());
                            }

                            // Computed from the parsed values. Example: physical 5 and system 7.5
                            // give -2.5.
                            stockAdjustmentDetail.AdjustedQuantity = stockAdjustmentDetail.PhysicalQuantity - stockAdjustmentDetail.SystemQuantity;
                            if (dt.Rows[i]["Reason"].ToString() != "" && dt.Rows[i]["Reason"].ToString() != null)
                            {
                                // The reason text comes from the sheet's "Reason" column, while
                                // its id is the one found by the LIKE lookup.
                                stockAdjustmentDetail.Reason = dt.Rows[i]["Reason"].ToString();
                                stockAdjustmentDetail.ReasonId = int.Parse(dt.Rows[i]["ReasonId"].ToString());
                            }
                            else
                            {
                                stockAdjustmentDetail.ReasonId = 0;
                            }
                            stockAdjustmentDetail.Remark = Remarks;
                            if (dt.Rows[i]["UOM"].ToString() != "" && dt.Rows[i]["UOM"].ToString() != null)
                            {
                                stockAdjustmentDetail.UOM = dt.Rows[i]["UOM"].ToString();
                            }
                            stockAdjustmentDetail.IsFreezed = false;
                            StockAdjustmentDetailDataList.Add(stockAdjustmentDetail);
                        }
                        if (StockAdjustmentDetailDataList.Count > 0)
                        {
                            // "Success" carries the list itself, so callers must cast the
                            // dictionary value back to List<StockAdjustmentDetail>.
                            ResultData.Add("Success", StockAdjustmentDetailDataList);
                        }
                        else
                        {
                            ResultData.Add("NoRecord", "No record found!!!");

                        }
                    }
                    else
                    {
                        ResultData.Add("InValid1", Validate);
                        return ResultData;
                    }
                }
                else
                {
                    ResultData.Add("InValid2", Validate);
                    return ResultData;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ResultData;
        }

        /// <summary>
        /// Loads an adjustment through GetAdjustmentDetail using the session organisation and store
        /// location. The result is null when no header matches. It is a new blank object only if
        /// the call throws before returning.
        /// </summary>
        public async Task<StockAdjustment> GetAdjustmentDetails(int Id, string AdjustmentNumber)
        {
            StockAdjustment StockAdjustmentData = new StockAdjustment();
            try
            {

                StockAdjustmentData = await GetAdjustmentDetail(SecuritySession.UserProfile.OrgId, Id, AdjustmentNumber, SecuritySession.UserProfile.StoreLocationId);

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);

            }
            return StockAdjustmentData;
        }
        /// <summary>
        /// Reads one adjustment header through sProcurement.pStockAdjustmentGet (the first row, or
        /// null) and then its detail rows through sProcurement.pStockAdjustmentDetailGet. Each
        /// detail is copied into a fresh object with defaults for missing values, and the list is
        /// attached to the header. When no header row comes back, the details are still fetched
        /// with id 0 but discarded, and null is returned.
        /// </summary>
        public async Task<StockAdjustment> GetAdjustmentDetail(int orgId, int AdjustmentId, string AdjustmentNumber, int fromStoreLocationId)
        {
            StockAdjustment StockAdjustmentData = new StockAdjustment();
            try
            {
                StockAdjustment TempStockAdjustmentData = new StockAdjustment();
                List<StockAdjustmentDetail> StockAdjustmentDetailDataList = new List<StockAdjustmentDetail>();
                int StockAdjustmentId = 0;
                // Matching is by id or by number; callers pass id 0 when they search by number
                // only.
                StockAdjustmentData = (await clConnObj.ExecuteSQLAsync<StockAdjustment>("sProcurement.pStockAdjustmentGet",
                                   System.Data.CommandType.StoredProcedure,
                                  new SqlParameter[]
                                {
                     clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId),
                     clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.NVarChar,AdjustmentId),
                     clConnObj.GetSqlParam("@rFromStoreLocationId",System.Data.SqlDbType.NVarChar,fromStoreLocationId ),

                     clConnObj.GetSqlParam("@rAdjustmentNumber", System.Data.SqlDbType.NVarChar, AdjustmentNumber),

                                })).FirstOrDefault();
                if (StockAdjustmentData != null)
                {
                    // The header id feeds the detail query only when it is positive; otherwise the
                    // detail query runs with id 0.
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
                // The detail procedure is called with the header id found above and the
                // organisation, not with the adjustment number.
                List<StockAdjustmentDetail> tempStockAdjustmentDetailList = (await clConnObj.ExecuteSQLAsync<StockAdjustmentDetail>("sProcurement.pStockAdjustmentDetailGet",
                            System.Data.CommandType.StoredProcedure,
                            new SqlParameter[]
                            {
                     clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId),
                     clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, StockAdjustmentId)

                            })).ToList();
                if (tempStockAdjustmentDetailList != null)
                {
                    foreach (StockAdjustmentDetail tempStockAdjustmentDetail in tempStockAdjustmentDetailList)
                    {
                        StockAdjustmentDetail StockAdjustmentDetailData = new StockAdjustmentDetail();
                        // For the id fields a non-positive value is not copied, and the else
                        // branches zero the source row instead, so the new object keeps its
                        // initial value for that field.
                        if (tempStockAdjustmentDetail.AdjustmentDetailId > 0)
                        {
                            StockAdjustmentDetailData.AdjustmentDetailId = tempStockAdjustmentDetail.AdjustmentDetailId;
                        }
                        else
                        {
                            tempStockAdjustmentDetail.AdjustmentDetailId = 0;
                        }
                        if (tempStockAdjustmentDetail.StockAdjustmentId > 0)
                        {
                            StockAdjustmentDetailData.StockAdjustmentId = tempStockAdjustmentDetail.StockAdjustmentId;
                        }
                        else
                        {
                            tempStockAdjustmentDetail.StockAdjustmentId = 0;
                        }
                        if (tempStockAdjustmentDetail.stockItemId > 0)
                        {
                            StockAdjustmentDetailData.stockItemId = tempStockAdjustmentDetail.stockItemId;
                        }
                        else
                        {
                            tempStockAdjustmentDetail.stockItemId = 0;
                        }
                        if (tempStockAdjustmentDetail.StoreLocationId > 0)
                        {
                            StockAdjustmentDetailData.StoreLocationId = tempStockAdjustmentDetail.StoreLocationId;
                        }
                        else
                        {
                            tempStockAdjustmentDetail.StoreLocationId = 0;
                        }
                        if (tempStockAdjustmentDetail.StoreLocationId > 0)
                        {
                            StockAdjustmentDetailData.StoreLocationId = tempStockAdjustmentDetail.StoreLocationId;
                        }
                        else
                        {
                            tempStockAdjustmentDetail.StoreLocationId = 0;
                        }
                        // Negative system or physical quantities are replaced by 0. A negative
                        // AdjustedQuantity is kept, so a row with system 10 and physical 7 keeps
                        // -3.
                        if (tempStockAdjustmentDetail.SystemQuantity > 0)
                        {
                            StockAdjustmentDetailData.SystemQuantity = tempStockAdjustmentDetail.SystemQuantity;
                        }
                        else
                        {
                            StockAdjustmentDetailData.SystemQuantity = 0;
                        }
                        if (tempStockAdjustmentDetail.PhysicalQuantity > 0)
                        {
                            StockAdjustmentDetailData.PhysicalQuantity = tempStockAdjustmentDetail.PhysicalQuantity;
                        }
                        else
                        {
                            StockAdjustmentDetailData.PhysicalQuantity = 0;
                        }
                        if (tempStockAdjustmentDetail.AdjustedQuantity != 0)
                        {
                            StockAdjustmentDetailData.AdjustedQuantity = tempStockAdjustmentDetail.AdjustedQuantity;
                        }
                        else
                        {
                            StockAdjustmentDetailData.AdjustedQuantity = 0;
                        }


                        if (tempStockAdjustmentDetail.StoreLocationId > 0)
                        {
                            StockAdjustmentDetailData.StoreLocationId = tempStockAdjustmentDetail.StoreLocationId;
                        }
                        else
                        {
                            StockAdjustmentDetailData.StoreLocationId = 0;
                        }

                        if (tempStockAdjustmentDetail.ReasonId > 0)
                        {
                            StockAdjustmentDetailData.ReasonId = tempStockAdjustmentDetail.ReasonId;
                        }
                        else
                        {
                            StockAdjustmentDetailData.ReasonId = 0;
                        }
                        if (!string.IsNullOrEmpty(tempStockAdjustmentDetail.Code))
                        {
                            StockAdjustmentDetailData.Code = tempStockAdjustmentDetail.Code;
                        }
                        else
                        {
                            StockAdjustmentDetailData.Code = string.Empty;

                        }

                        if (!string.IsNullOrEmpty(tempStockAdjustmentDetail.Remark))
                        {
                            StockAdjustmentDetailData.Remark = tempStockAdjustmentDetail.Remark;
                        }
                        else
                        {
                            StockAdjustmentDetailData.Remark = string.Empty;

                        }

                        if (!string.IsNullOrEmpty(tempStockAdjustmentDetail.Name))
                        {
                            StockAdjustmentDetailData.Name = tempStockAdjustmentDetail.Name;
                        }
                        else
                        {
                            StockAdjustmentDetailData.Name = string.Empty;

                        }
                        if (tempStockAdjustmentDetail.GoodsReceiptNoteBatchId > 0)
                        {
                            StockAdjustmentDetailData.GoodsReceiptNoteBatchId = tempStockAdjustmentDetail.GoodsReceiptNoteBatchId;
                        }
                        else
                        {
                            StockAdjustmentDetailData.GoodsReceiptNoteBatchId = 0;
                        }
                        if (!string.IsNullOrEmpty(tempStockAdjustmentDetail.BatchNo))
                        {
                            StockAdjustmentDetailData.BatchNo = tempStockAdjustmentDetail.BatchNo;
                        }
                        else
                        {
                            StockAdjustmentDetailData.BatchNo = string.Empty;

                        }
                        // An ExpiryDate whose text is empty is replaced by DateTime.MinValue; any
                        // other value is converted and copied.
                        if (!string.IsNullOrEmpty(tempStockAdjustmentDetail.ExpiryDate.ToString()))
                        {
                            StockAdjustmentDetailData.ExpiryDate = Convert.ToDateTime(tempStockAdjustmentDetail.ExpiryDate);
                        }
                        else
                        {
                            StockAdjustmentDetailData.ExpiryDate = DateTime.MinValue;

                        }

                        if (!string.IsNullOrEmpty(tempStockAdjustmentDetail.Reason))
                        {
                            StockAdjustmentDetailData.Reason = tempStockAdjustmentDetail.Reason;
                        }
                        else
                        {
                            StockAdjustmentDetailData.Reason = string.Empty;

                        }
                        if (!string.IsNullOrEmpty(tempStockAdjustmentDetail.UOM))
                        {
                            StockAdjustmentDetailData.UOM = tempStockAdjustmentDetail.UOM;
                        }
                        else
                        {
                            StockAdjustmentDetailData.UOM = string.Empty;

                        }
                        if (!string.IsNullOrEmpty(tempStockAdjustmentDetail.Location))
                        {
                            StockAdjustmentDetailData.Location = tempStockAdjustmentDetail.Location;
                        }
                        else
                        {
                            StockAdjustmentDetailData.Location = string.Empty;

                        }
                        if (tempStockAdjustmentDetail.StockBatchID > 0)
                        {
                            StockAdjustmentDetailData.StockBatchID = tempStockAdjustmentDetail.StockBatchID;
                        }
                        else
                        {
                            StockAdjustmentDetailData.StockBatchID = 0;
                        }

                        // Only the fields copied above reach the result list; any other field the
                        // procedure returns is dropped.
                        StockAdjustmentDetailDataList.Add(StockAdjustmentDetailData);
                    }
                }

                // The header's id and number are overwritten with the normalised values, so a
                // non-positive id reads 0 and a missing number reads "".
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
        /// Looks up a single stock item by exact code and/or title through sIp.pStockItemMasterGet,
        /// with wildcard search turned off, and returns the first row or null when nothing matches.
        /// It returns a new blank object only when the call throws before the assignment.
        /// </summary>
        private async Task<StockAdjustmentDetail> GetserviceItemDetails(int orgId, string ItemCode, string ItemTitle, int StoreLocationId, int LocationId)
        {
            StockAdjustmentDetail StockAdjustment = new StockAdjustmentDetail();

            try
            {
                // Maps the procedure's Id, Title and UomCode columns onto the detail's
                // stockItemId, Name and UOM properties.
                Dictionary<string, string> propertyMapping = new Dictionary<string, string>()
                    {
                        { "Id", "stockItemId" },
                        { "Title", "Name" },
                         { "UomCode", "UOM" } ,
                    };
                // This clConnObj read creates a different clConn from the one that runs the query
                // on the next statement, because every read of the property constructs a new
                // instance.
                clConnObj.customMapper<StockAdjustmentDetail>(propertyMapping);
                StockAdjustment = (await clConnObj.ExecuteSQLAsync<StockAdjustmentDetail>("sIp.pStockItemMasterGet",
                                   System.Data.CommandType.StoredProcedure,
                                  new SqlParameter[]
                                {
                     clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId),
                     clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, ItemCode),
                     clConnObj.GetSqlParam("@rTitle",System.Data.SqlDbType.NVarChar,ItemTitle ),
                     clConnObj.GetSqlParam("@rIsWildCardSearch", System.Data.SqlDbType.SmallInt, "0"),

                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,StoreLocationId),
                   clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int,LocationId),

                                })).FirstOrDefault();


            }
            catch (Exception e)
            {

                Log.Error(e, e.Message);
            }

            return StockAdjustment;
        }



    }



}
