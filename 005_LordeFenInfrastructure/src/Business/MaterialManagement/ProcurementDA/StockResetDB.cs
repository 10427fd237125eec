/*
 * Stock-reset data access: reads reset headers and details through stored procedures, checks
 * entered reset lines, looks up items, units and batches with parameterized inline SQL, and saves
 * resets. Saving can go two ways. Reset_Add creates or finds a batch for each line and then hands
 * the reset to StockResetNewDB. Reset_NewAdd turns all lines into one attribute-per-field markup
 * string and passes it to a single procedure. Every helper property builds a fresh object from the
 * one shared IOptions<ConnectionStrings>. Org, location, store-location and user ids mostly come
 * from SH.SecuritySession.UserProfile rather than from parameters. Most public methods log any
 * exception through Serilog and return the default they started with, so callers see failure only
 * as an empty or unsuccessful result.
 */
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;
using Serilog;
using SH = LordeFen.SessionHelper;
using BE = LordeFen.Core.Business.MaterialManagementBE;
using Common = LordeFen.Core.Common;
using CBE = LordeFen.Core.Application.MasterBE;
using LordeFen.Core;
using LordeFen.Core.Common;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Stateless apart from the injected connection options: each method builds its own parameters
    /// and helpers per call, so one instance can serve repeated calls without carrying data between
    /// them.
    /// </summary>
    public class StockResetDB
    {
        /// <summary>
        /// The only state held; every helper below is constructed from it on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public StockResetDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each access builds a new clConn. GetStockResetDetailList, for example, touches clConnObj
        /// four times (one query call plus three parameter builders) and so creates four instances.
        /// Cache it in a local if construction ever becomes costly.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Like clConnObj, these service properties return a new instance on every read rather than
        /// a shared one.
        /// </summary>
        StockResetNewDB StockResetNewDBServiceClient { get { return new StockResetNewDB(strConnectionString); } }
        StockTakeCycleDB StockTakeCycleServiceClient { get { return new StockTakeCycleDB(strConnectionString); } }
        GoodsReceiptNoteDB GoodsReceiptNoteServiceClient { get { return new GoodsReceiptNoteDB(strConnectionString); } }

        /// <summary>
        /// Public so callers can reach batch queries. It too is rebuilt on each access; ImportData
        /// reads it once per call.
        /// </summary>
        public StockBatchDB _stockBatchDB { get { return new StockBatchDB(strConnectionString); } }

        /// <summary>
        /// Returns the procedure's full DataSet for one reset, matched by org, id and number. If
        /// the call throws, the error is logged and the empty DataSet created below is returned,
        /// with no tables, so callers must check Tables.Count before indexing.
        /// </summary>
        public async Task<DataSet> GetStockResetDetailList(BE.StockReset StockResetData)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sProcurement.pStockResetDetailGet",
                    CommandType.StoredProcedure,
                    new SqlParameter[] {
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockResetData.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, StockResetData.Id.ToString()),
                                        clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, StockResetData.Number)
                    });
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return ds;
        }


        /// <summary>
        /// Maps the procedure rows to BE.StockReset and keeps only the first. A null Number is sent
        /// as an empty string.
        /// </summary>
        public async Task<BE.StockReset> GetStockResetList(BE.StockReset StockResetData)
        {
            BE.StockReset StockTransferRequestObject = new BE.StockReset();
            try
            {
                IEnumerable<BE.StockReset> StockReset = await clConnObj.ExecuteSQLAsync<BE.StockReset>("[sProcurement].[pStockResetGet]",
                    CommandType.StoredProcedure,
                    new SqlParameter[] {
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockResetData.OrgId),
                                        clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, StockResetData.Number ?? ""),
                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, StockResetData.Id.ToString()),
                    });
                // FirstOrDefault replaces the placeholder object, so a procedure that returns no
                // rows makes this method return default(BE.StockReset) rather than the empty
                // instance created above.
                StockTransferRequestObject = StockReset.FirstOrDefault();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return StockTransferRequestObject;
        }

        /// <summary>
        /// Prepares a reset's lines for the freeze check. It normalizes blank expiry dates,
        /// collects the distinct ids of unfrozen items and asks StockTakeCycleDB which of them are
        /// frozen at the target store location. On success the result always holds exactly one
        /// tuple, "StockItemIdDictionary", which is an empty dictionary when there are no lines. A
        /// null detail list throws at the Count check, is logged, and yields an empty result list.
        /// </summary>
        public async Task<List<Tuple<string, object>>> GetStockResetDetails(BE.StockReset StockResetData)
        {
            List<Tuple<string, object>> resultList = new List<Tuple<string, object>>();
            // Keys are stock item ids. Values start at 0 and are whatever
            // GetStockItemFreezeVerification returns for each key.
            Dictionary<int, int> StockItemIdDictionary = new Dictionary<int, int>();
            try
            {
                StockIssueRequestDB StockIssueRequestDBClient = new StockIssueRequestDB(strConnectionString);

                if (StockResetData.StockResetDetailDataList.Count > 0)
                {
                    foreach (var data in StockResetData.StockResetDetailDataList)
                    {
                        // An unset DateTime equals 0001-01-01, which is below SQL Server's
                        // datetime range (it starts in 1753). Such lines are rewritten to
                        // 1900-01-01 in place, so the caller's objects are changed too.
                        if (data.ExpiryDate == DateTime.Parse("0001-01-01 00:00:00.000"))
                        {
                            data.ExpiryDate = DateTime.Parse("1900-01-01 00:00:00.000");
                        }
                    }

                    // Only lines not already marked IsFreezed are checked. Duplicates collapse to
                    // one key: items 5, 5 and 7, with 7 frozen, produce the dictionary {5: 0}.
                    foreach (var StockResetDetailData in StockResetData.StockResetDetailDataList.FindAll(item => item.IsFreezed == false))
                    {
                        if (!StockItemIdDictionary.ContainsKey(StockResetDetailData.StockItemId))
                        {
                            StockItemIdDictionary.Add(StockResetDetailData.StockItemId, 0);
                        }
                    }
                    // Uses the session user's OrgId but the reset's own ToStoreLocationId, so the
                    // check runs against the store being reset, not the user's store.
                    StockItemIdDictionary = await StockTakeCycleServiceClient.GetStockItemFreezeVerification(SH.SecuritySession.UserProfile.OrgId, StockResetData.ToStoreLocationId, StockItemIdDictionary);
                }
                // Added outside the if, so an empty detail list still returns the untouched empty
                // dictionary under the same key.
                resultList.Add(new Tuple<string, object>("StockItemIdDictionary", StockItemIdDictionary));
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return resultList;
        }



        /// <summary>
        /// Collects validation messages as (message, false) tuples. An empty list means the reset
        /// passed. Every entry this method adds carries false, so callers treat any entry as a
        /// failure. It also replaces a null detail list with an empty one on the caller's object,
        /// which lets the save methods loop over it without a null check.
        /// </summary>
        private List<Tuple<string, bool>> ValidateReset(BE.StockReset stockReset)
        {
            List<Tuple<string, bool>> resultList = new List<Tuple<string, bool>>();


            // A zero or negative id counts as no location chosen.
            if (stockReset.ToStoreLocationId <= 0)
            {
                resultList.Add(new Tuple<string, bool>("Select Location", false));
            }

            if (stockReset.StockResetDetailDataList == null)
            {
                stockReset.StockResetDetailDataList = new List<BE.StockResetDetail>();
            }

            if (stockReset.StockResetDetailDataList.Count <= 0)
            {
                resultList.Add(new Tuple<string, bool>("Add Item to the list", false));
            }

            // Expiry checks only apply to lines that carry a non-blank batch number; lines without
            // a batch are never date-checked here.
            foreach (var item in stockReset.StockResetDetailDataList)
            {
                string ItemName = item.StockItemCode;
                string BatchGridTextbox = item.BatchNo;
                // The date becomes text in the current culture. TryParse below reads it back in
                // that same culture, so a real date round-trips.
                string ExpiryDateGridTextbox = item.ExpiryDate.ToString();

                if (!string.IsNullOrEmpty(BatchGridTextbox) && BatchGridTextbox.Trim().Length > 0)
                {
                    if (ExpiryDateGridTextbox.ToString() != "")
                    {

                        DateTime date;
                        if (!DateTime.TryParse(ExpiryDateGridTextbox, out date))
                        {
                            // The message names the offending line by StockItemCode, so several
                            // bad lines give several entries.
                            resultList.Add(new Tuple<string, bool>("ExpiryDate must be Date in Item Name like : " + ItemName, false));
                        }

                    }
                    else
                    {
                        if (DateTime.Parse(ExpiryDateGridTextbox) < DateTime.Now.Date)
                        {
                            resultList.Add(new Tuple<string, bool>("Expiry Date should not be less then todays date", false));
                        }


                    }
                    if (string.IsNullOrEmpty(ExpiryDateGridTextbox))
                    {
                        resultList.Add(new Tuple<string, bool>("Date is required", false));


                    }
                }
            }
            return resultList;
        }


        /// <summary>
        /// Thin wrapper that passes the session OrgId to StockResetNewDB.Reset. On an exception it
        /// returns the newly constructed, default-valued CBE.Result rather than null.
        /// </summary>
        public async Task<CBE.Result> Reset(BE.StockReset stockReset)
        {
            CBE.Result ResultData = new CBE.Result();

            try
            {
                ResultData = await StockResetNewDBServiceClient.Reset(SH.SecuritySession.UserProfile.OrgId, stockReset);
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return ResultData;

        }
        /// <summary>
        /// Saves a reset line by line. It validates first, then for each line looks up whether the
        /// item is batch-tracked, finds or creates a batch in the user's store location, and
        /// finally writes the reset through StockResetNewDB.CreateStockResetData. Failures come
        /// back as tuples whose third value is false. Exceptions are logged and return whatever the
        /// list held at that point, possibly nothing.
        /// </summary>
        public async Task<List<Tuple<string, object, bool>>> Reset_Add(BE.StockReset stockReset)
        {


            List<Tuple<string, object, bool>> resultList = new List<Tuple<string, object, bool>>();
            try
            {

                List<Tuple<string, bool>> validateResult = ValidateReset(stockReset);
                foreach (Tuple<string, bool> item in validateResult)
                {
                    // One tuple is added per failed entry, and each carries the whole validation
                    // list. Two failures give two identical tuples, each holding both messages.
                    if (item.Item2 == false)
                    {
                        resultList.Add(new Tuple<string, object, bool>("", validateResult, false));
                       
                    }
                }
                if(resultList.Count > 0)
                {
                    return resultList;
                }
                // Starts a clean list so the success path returns only its own entries.
                resultList = new List<Tuple<string, object, bool>>();
                BE.StockResetDetail StockResetData = new BE.StockResetDetail();
                BE.StockResetBatch StockResetBatchData = new BE.StockResetBatch();
                BE.StockReset stockResetResult = new BE.StockReset();
                foreach (var item in stockReset.StockResetDetailDataList)
                {

                    string ItemName = item.StockItemName;
                    string BatchGridTextbox = item.BatchNo ?? "";
                    string ExpiryDateGridTextbox = item.ExpiryDate.ToString();
                    decimal ResetQuantityTextBoxGrid = item.ResetQuantity;

                    // Matches the item by title rather than id, within the session LocationId and
                    // among non-obsolete items. The first row's flag is used if titles repeat.
                    string qrycheckIsBatchWiseTracking = "SELECT IsBatchWiseTracking FROM sIp.tStockItemMaster WHERE LocationId = @rLocationId " +
                        " AND IsObsolete=@rIsObsolete AND Title=@rName";
                    DataSet DSChk_IsBatchWiseTracking = await clConnObj.getDataSetAsync(qrycheckIsBatchWiseTracking, CommandType.Text, new SqlParameter[] {
                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString() ),
                      clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SH.SecuritySession.UserProfile.LocationId.ToString() ),
                      clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, UndoReplace(ItemName.Replace("\u00A0", " ")).ToString()),
                    });

                    // When no item row matches, the batch lookup and creation are skipped for this
                    // line, but the line still adds its batch entry below.
                    if (DSChk_IsBatchWiseTracking.Tables[0] != null && DSChk_IsBatchWiseTracking.Tables[0].Rows.Count > 0)
                    {
                        // A bit column's ToString gives "True" or "False", hence the string
                        // comparison.
                        if (DSChk_IsBatchWiseTracking.Tables[0].Rows[0][0].ToString() == "True")
                        {
                            // A blank expiry on a batch-tracked item stops the whole save
                            // immediately, before CreateStockResetData runs.
                            if (string.IsNullOrEmpty(ExpiryDateGridTextbox))
                            {
                                resultList.Add(new Tuple<string, object, bool>("Enter batch information", "", false));
                                return resultList;
                            }
                        }

                        // Looks for an existing non-discarded batch with this number for this item
                        // in the user's store. A NULL stored number compares as an empty string,
                        // so a line with no batch number can match such a row.
                        string qryBatch = "select Id from sProcurement.tStockBatch where ISNULL(Number,'') = @rNumber and isnull(IsDiscard,0)=0 " +
                            " AND StockItemId=@rStockItemId AND StoreLocationId=@rStoreLocationId";
                        DataSet DSbatch = await clConnObj.getDataSetAsync(qryBatch, CommandType.Text, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString() ),
                        clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, BatchGridTextbox.ToString()),
                        clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, item.StockItemId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SH.SecuritySession.UserProfile.StoreLocationId.ToString())
                        });
                        // Stays 0 when no batch exists; that 0 goes to pStockBatchAdd as
                        // @rStock_batchId.
                        int StockbatchId = 0;
                        if (DSbatch.Tables[0] != null && DSbatch.Tables[0].Rows.Count > 0)
                        {
                            StockbatchId = int.Parse(DSbatch.Tables[0].Rows[0][0].ToString());
                        }

                        List<SqlParameter> spList = new List<SqlParameter>();

                        SqlParameter sp = null;
                        sp = new SqlParameter(); sp.ParameterName = "@rStock_batchId"; sp.Value = StockbatchId; sp.SqlDbType = SqlDbType.Int; spList.Add(sp);
                        sp = new SqlParameter(); sp.ParameterName = "@rOrgId"; sp.Value = SH.SecuritySession.UserProfile.OrgId; sp.SqlDbType = SqlDbType.Int; spList.Add(sp);
                        // The reset quantity is passed as the batch's available quantity, and
                        // @rPrice below is always 0.
                        sp = new SqlParameter(); sp.ParameterName = "@rAvailableQuantity"; sp.Value = ResetQuantityTextBoxGrid; sp.SqlDbType = SqlDbType.Decimal; spList.Add(sp);
                        sp = new SqlParameter(); sp.ParameterName = "@rStoreLocationId"; sp.Value = SH.SecuritySession.UserProfile.StoreLocationId; sp.SqlDbType = SqlDbType.Int; spList.Add(sp);
                        sp = new SqlParameter(); sp.ParameterName = "@rStockItemId"; sp.Value = item.StockItemId; sp.SqlDbType = SqlDbType.Int; spList.Add(sp);
                        sp = new SqlParameter(); sp.ParameterName = "@rNumber"; sp.Value = BatchGridTextbox; sp.SqlDbType = SqlDbType.NVarChar; spList.Add(sp);

                        sp = new SqlParameter(); sp.ParameterName = "@rExpiryDate";
                        // A blank expiry falls back to 1900/01/01. Otherwise the culture-formatted
                        // text is sent as a DateTime parameter, so SqlClient converts it when the
                        // command runs.
                        if (string.IsNullOrEmpty(ExpiryDateGridTextbox))
                        {
                            sp.Value = "1900/01/01"; ;
                        }
                        else
                        {
                            sp.Value = ExpiryDateGridTextbox.ToString();
                        }
                        sp.SqlDbType = SqlDbType.DateTime; spList.Add(sp);

                        sp = new SqlParameter(); sp.ParameterName = "@rCreatedUserId"; sp.Value = SH.SecuritySession.UserProfile.UserId; sp.SqlDbType = SqlDbType.BigInt; spList.Add(sp);
                        sp = new SqlParameter(); sp.ParameterName = "@rPrice"; sp.Value = 0; sp.SqlDbType = SqlDbType.Decimal; spList.Add(sp);


                        // Called for every line of a tracked-item lookup, whether or not an
                        // existing batch id was found.
                        DataSet DSbatchresult = await clConnObj.getDataSetAsync("sProcurement.pStockBatchAdd", CommandType.StoredProcedure, spList.ToArray());

                        // The procedure's first cell, when present, replaces the id. An existing
                        // batch 42 returned as 57 becomes 57; no rows leaves 42.
                        if (DSbatchresult.Tables[0] != null && DSbatchresult.Tables[0].Rows.Count > 0)
                        {
                            StockbatchId = int.Parse(DSbatchresult.Tables[0].Rows[0][0].ToString());
                        }

                        StockResetBatchData.StockBatchId = int.Parse(StockbatchId.ToString());



                    }

                    stockResetResult.StockResetBatchData.Add(StockResetBatchData);
                }

              // The original stockReset is saved, not stockResetResult, so batch ids gathered
              // above reach the caller only through the returned tuple.
              long ResetId = await StockResetNewDBServiceClient.CreateStockResetData(stockReset);

                // On success the list holds exactly two tuples: the new reset id under "Reset
                // Successfully" and the object collecting batch entries under "Success".
                resultList.Add(new Tuple<string, object, bool>("Reset Successfully", ResetId, true));
                resultList.Add(new Tuple<string, object, bool>("Success", stockResetResult, true));
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return resultList;
        }


        /// <summary>
        /// Lists a store location's usable batches of one item as id plus display text "Number *
        /// MM/yyyy * quantity". Only batches with a number, a quantity above zero and not discarded
        /// are included. Errors yield an empty DataSet.
        /// </summary>
        private async Task<DataSet> loadBatchNo(long ToLocationId, long itemid)
        {
            DataSet ds = new DataSet();
            try
            {

                // Style 101 renders mm/dd/yyyy, and truncating to nvarchar(2) keeps only the
                // month. A batch B12 expiring in the third month of year Y with 40 available shows
                // as "B12 * 03/Y * 40".
                string qry = " select id,Number + ' * ' + convert(nvarchar(2), ExpiryDate, 101) +'/'+convert(nvarchar(4),YEAR(ExpiryDate))+" +
                            " ' * '+ convert(nvarchar(50),AvailableQuantity) as Number from sProcurement.tStockBatch where StockItemId=@rStockItemId and " +
                            " StoreLocationId=@rStoreLocationId  and isnull(IsDiscard,0)=@rIsObsolete and  Number is not null and AvailableQuantity > 0";
                ds = await clConnObj.getDataSetAsync(qry, CommandType.Text,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString() ),
                        clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, itemid.ToString()),
                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, ToLocationId.ToString())
                    });
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return ds;
        }
        /// <summary>
        /// Builds item-detail results for the UI, with three possible outcomes. No match gives a
        /// single message tuple. A first entry with StockItemId -101 or no stock gives only the
        /// detail list. Otherwise it gives the batch DataSet under "loadBatchNo" followed by the
        /// detail list. There is no try/catch here, so exceptions from either lookup reach the
        /// caller.
        /// </summary>
        public async Task<List<Tuple<string, object>>> SetItemDetails(BE.StockItemDetails stockItemDetails)
        {
            List<Tuple<string, object>> resultList = new List<Tuple<string, object>>();
            // Synchronous call; only the first returned entry decides the outcome and supplies the
            // item id for the batch lookup.
            List<BE.StockItemDetails> StockItemDetailsDataList = GoodsReceiptNoteServiceClient.GetStockDetailsAvailableQuantity(SH.SecuritySession.UserProfile.OrgId, stockItemDetails);

            if (StockItemDetailsDataList.Count == 0)
            {
                resultList.Add(new Tuple<string, object>("Item  name is not Proper ", ""));
                return resultList;
            }

            if (StockItemDetailsDataList[0].StockItemId == -101 || StockItemDetailsDataList[0].AvailableQuantity <= 0)
            {
                resultList.Add(new Tuple<string, object>("StockItemDetailsDataList", StockItemDetailsDataList));
                return resultList;
            }

            // Batches come from the requested StoreLocationId, not the session store location.
            DataSet BatchNoData = await loadBatchNo(stockItemDetails.StoreLocationId, StockItemDetailsDataList[0].StockItemId);
            resultList.Add(new Tuple<string, object>("loadBatchNo", BatchNoData));
            resultList.Add(new Tuple<string, object>("StockItemDetailsDataList", StockItemDetailsDataList));

            return resultList;
        }

        /// <summary>
        /// Runs the reset search procedure with org, number, date range and the session store
        /// location. An exception is logged and an empty DataSet with no tables is returned.
        /// </summary>
        public async Task<DataSet> Search_Button_Click(BE.StockReset StockReset)
        {
            DataSet ds = new DataSet();
            try
            {

                List<SqlParameter> spList = new List<SqlParameter>();

                SqlParameter sp = null;
                sp = new SqlParameter(); sp.ParameterName = "@rOrgId"; sp.Value = SH.SecuritySession.UserProfile.OrgId; sp.SqlDbType = SqlDbType.Int; spList.Add(sp);

                sp = new SqlParameter(); sp.ParameterName = "@rNumber";
                // Null and empty numbers both go as an empty string.
                if (string.IsNullOrEmpty(StockReset.Number))
                {
                    sp.Value = ""; sp.SqlDbType = SqlDbType.NVarChar;
                }
                else
                {
                    sp.Value = StockReset.Number; sp.SqlDbType = SqlDbType.NVarChar;
                }
                spList.Add(sp);

                sp = new SqlParameter(); sp.ParameterName = "@rFromDate";
                // The test is on the date's text form. A value whose ToString is empty falls back
                // to DateTime.MinValue; any other value is sent as is.
                if (!string.IsNullOrEmpty(StockReset.FromDate.ToString()))
                {
                    sp.Value = StockReset.FromDate; sp.SqlDbType = SqlDbType.DateTime;
                }
                else
                {
                    sp.Value = DateTime.MinValue; sp.SqlDbType = SqlDbType.DateTime;

                }
                spList.Add(sp);

                sp = new SqlParameter(); sp.ParameterName = "@rToDate";
                if (!string.IsNullOrEmpty(StockReset.ToDate.ToString()))
                {
                    sp.Value = StockReset.ToDate; sp.SqlDbType = SqlDbType.DateTime;
                }
                else
                {
                    sp.Value = DateTime.MinValue; sp.SqlDbType = SqlDbType.DateTime;

                }
                spList.Add(sp);


                // Always the session user's store location; the StockReset argument has no say in
                // which store is searched.
                sp = new SqlParameter(); sp.ParameterName = "@rStoreLocationId"; sp.Value = SH.SecuritySession.UserProfile.StoreLocationId; sp.SqlDbType = SqlDbType.Int; spList.Add(sp);

                ds = await clConnObj.getDataSetAsync("sProcurement.pStockReset", CommandType.StoredProcedure, spList.ToArray());
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return ds;
        }
        /// <summary>
        /// Saves a whole reset in one procedure call by serializing its lines into a markup string.
        /// It returns a single tuple: (message, payload, success). Validation failures return at
        /// the first failing entry with the full validation list as payload. Line checks stop at
        /// the first bad line, before anything is sent. Any exception, or a result whose first cell
        /// is not "1", ends in the generic "Please try again".
        /// </summary>
        public async Task<Tuple<string, object, bool>> Reset_NewAdd(BE.StockReset stockReset)
        {
            DataSet DS = new DataSet();

            try
            {

                List<Tuple<string, bool>> validateResult = ValidateReset(stockReset);
                foreach (Tuple<string, bool> item in validateResult)
                {
                    if (item.Item2 == false)
                    {
                        return new Tuple<string, object, bool>("", validateResult, false);
                    }
                }
                string Detail = string.Empty;
                StringBuilder sb = new StringBuilder();
                sb.Append("<Table>" + "\r\n");

                if (stockReset.StockResetDetailDataList == null)
                {
                    stockReset.StockResetDetailDataList = new List<BE.StockResetDetail>();
                }
                if (stockReset.StockResetDetailDataList.Count > 0)
                {
                    foreach (var item in stockReset.StockResetDetailDataList)
                    {
                        string BatchGridTextbox = item.BatchNo;
                        string ExpiryDateGridTextbox = item.ExpiryDate.ToString();
                        decimal ResetQuantityTextBoxGrid = item.ResetQuantity;

                        // A line with no reset value but a positive unit cost takes the cost as
                        // its value, and the item object is changed in place. ResetValue 0 with
                        // UnitCost 12.5 is written as 12.5.
                        if (item.ResetValue == 0 && item.UnitCost > 0)
                        {
                            item.ResetValue = item.UnitCost;
                        }
                        decimal UnitCost = item.ResetValue;

                        decimal RequestedQuantity = item.RequestedQuantity;
                        string StockItemName = item.StockItemName;

                        // Quantities below 1 are rejected, including fractions such as 0.5, and
                        // nothing is saved for any line.
                        if (ResetQuantityTextBoxGrid < 1)
                        {
                            return new Tuple<string, object, bool>("Enter Reset Qty ", "", false);
                        }
                        if (UnitCost < 0)
                        {
                            return new Tuple<string, object, bool>("Enter Unit Cost", "", false);
                        }

                        // Each line becomes one self-closing element with single-quoted
                        // attributes, for example <StockReset StockItemId = '5' StockItemName =
                        // '...' ItemBatch = '' ... />. The text attributes go through
                        // ReplaceSpecialChar first, which keeps quotes and angle brackets out of
                        // the values.
                        string PrimaryXmlTag = "StockReset";
                        sb.Append("<" + PrimaryXmlTag + " ");
                        sb.Append("StockItemId = '" + item.StockItemId.ToString() + "' ");
                        sb.Append("StockItemName = '" + ReplaceSpecialChar(StockItemName) + "' ");
                        if (!string.IsNullOrEmpty(BatchGridTextbox) && BatchGridTextbox.Trim() != "")
                        {
                            sb.Append("ItemBatch = '" + ReplaceSpecialChar(BatchGridTextbox) + "' ");
                        }
                        else
                        {
                            sb.Append("ItemBatch = '" + "" + "' ");
                        }
                        if (ExpiryDateGridTextbox != null && ExpiryDateGridTextbox.Trim() != "")
                        {
                            // The expiry text is parsed back and rewritten as MM/dd/yyyy, so the
                            // procedure receives one fixed format whatever the server culture.
                            sb.Append("ItemExpiryDate = '" + System.DateTime.Parse(ExpiryDateGridTextbox).ToString("MM/dd/yyyy") + "' ");
                        }
                        else
                        {
                            sb.Append("ItemExpiryDate = '" + "" + "' ");
                        }

                        // Numbers use the current culture's decimal separator, so the procedure's
                        // parsing must match the server culture.
                        sb.Append("ResetQuantity = '" + ResetQuantityTextBoxGrid.ToString() + "' ");
                        sb.Append("RequestedQuantity = '" + RequestedQuantity.ToString() + "' ");
                        sb.Append("ResetValue = '" + UnitCost.ToString() + "' ");

                        sb.Append("/>" + "\r\n");
                    }
                    // The root is closed only inside this branch. An empty list never reaches
                    // here, because validation has already rejected it.
                    sb.Append("</Table>");
                    Detail = sb.ToString();
                    DS = await clConnObj.getDataSetAsync("[sProcurement].[pStockResetAdd_New]", CommandType.StoredProcedure,
                          new SqlParameter[] {
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SH.SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rResetByName", SqlDbType.NVarChar, stockReset.ResetByName ?? ""),
                            clConnObj.GetSqlParam ("@rToStoreLocationId", SqlDbType.Int, stockReset.ToStoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, stockReset.Remark ?? ""),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SH.SecuritySession.UserProfile.UserId.ToString()),
                            clConnObj.GetSqlParam ("@rDetail", SqlDbType.NVarChar, Detail??""),
                            clConnObj.GetSqlParam ("@rLocationId", SqlDbType.Int, SH.SecuritySession.UserProfile.LocationId.ToString())

                           });
                    // Success requires the procedure's first cell to be "1". Any other value falls
                    // through to "Please try again", and so does a DataSet without tables, whose
                    // indexing throws into the catch.
                    if (DS != null)
                    {
                        if (DS.Tables[0].Rows.Count > 0 && DS.Tables[0].Rows[0][0].ToString() == "1")
                        {
                            return new Tuple<string, object, bool>("Saved Successfully", DS, true);
                        }
                    }
                }
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }


            return new Tuple<string, object, bool>("Please try again", "", false);
        }


        /// <summary>
        /// Escapes the five markup-sensitive characters as #-prefixed tokens instead of standard
        /// &amp; entities, so the value is safe inside a quoted attribute. "A&amp;B's" becomes
        /// "A#amp;B#39;s". Turning the tokens back is left to whatever reads the markup. Null is
        /// returned unchanged and concatenates as an empty string.
        /// </summary>
        string ReplaceSpecialChar(string str)
        {
            if (str != null)
            {
                str = str.Replace("&", "#amp;");
                str = str.Replace(">", "#gt;");
                str = str.Replace("\"", "#quot;");
                str = str.Replace("<", "#lt;");
                str = str.Replace("'", "#39;");

            }
            return str;
        }
        /// <summary>
        /// Builds one display-ready detail line from the submitted detail, with its unit title and
        /// a single batch entry. Nothing is filled unless the unit lookup finds a row, so an
        /// unknown item returns an empty detail object. An exception returns whatever was filled
        /// before it.
        /// </summary>
        public async Task<BE.StockResetDetail> GetReset(BE.StockReset stockReset)
        {
            BE.StockResetBatch StockResetBatchData = new BE.StockResetBatch();
            BE.StockResetDetail StockResetDetailData = new BE.StockResetDetail();
            try
            {

                // The unit comes from the item's IssueStockUomId; stockReset.Id is used as the
                // item master id here.
                string UOM = "select uom.Title from sFinanceCommon.tStockUomMaster uom \n" +
                                 "   INNER JOIN sIp.tStockItemMaster sm on sm.IssueStockUomId =uom.id" +
                                 " Where uom.OrgId=@rOrgId " +
                                 " and sm.Id=@rId ";

                DataSet DSUOM = await clConnObj.getDataSetAsync(UOM, CommandType.Text, new SqlParameter[] {
                                                                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString() ),
                                                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SH.SecuritySession.UserProfile.OrgId.ToString() ),
                                                                      clConnObj.GetSqlParam("@rId", SqlDbType.Int, stockReset.Id.ToString() )
                    });

                if (DSUOM.Tables[0] != null && DSUOM.Tables[0].Rows.Count > 0)
                {
                    StockResetDetailData.UOM = DSUOM.Tables[0].Rows[0][0].ToString();
                    StockResetDetailData.StockItemCode = stockReset.StockResetDetailData.StockItemCode;
                    StockResetDetailData.StockItemId = stockReset.StockResetDetailData.StockItemId;
                    StockResetDetailData.StockItemName = stockReset.StockResetDetailData.StockItemName;
                    // A zero or negative requested quantity is left at its default rather than
                    // copied.
                    if (stockReset.StockResetDetailData.RequestedQuantity > 0)
                    {
                        StockResetDetailData.RequestedQuantity = stockReset.StockResetDetailData.RequestedQuantity;
                    }
                    StockResetDetailData.ResetQuantity = stockReset.StockResetDetailData.ResetQuantity;
                    StockResetBatchData.Quantity = StockResetDetailData.ResetQuantity;
                    StockResetDetailData.ResetValue = stockReset.StockResetDetailData.ResetValue;
                    // UnitCost is set from ResetValue, not from the submitted UnitCost.
                    StockResetDetailData.UnitCost = stockReset.StockResetDetailData.ResetValue;
                    StockResetDetailData.Remark = stockReset.Remark;

                    if (stockReset.StockResetDetailData.IsBatchWiseTracking)
                    {
                        StockResetDetailData.StockResetBatchDataList = new List<BE.StockResetBatch>();
                        StockResetBatchData.Quantity = StockResetDetailData.ResetQuantity;
                        StockResetDetailData.BatchNo = stockReset.StockResetDetailData.BatchNo;

                        // Reads the expiry of the one batch named by stockReset.BatchId for this
                        // item and store. NULL expiry is replaced with 1900-01-01 in SQL.
                        string SQLExpiryDate = "select isnull(ExpiryDate,'1900-01-01 00:00:00.000') as ExpiryDate from   " +
                                                 "sProcurement.tStockBatch   where  StockItemId=@rStcokItemId  " +
                                                 " and StoreLocationId=@rStoreLocationId and Number is not null and isnull" +
                                                 "(IsDiscard,0)=@rIsObsolete  and Id = @rBatchId";

                        DataTable DSExpiryDate = (await clConnObj.getDataSetAsync(SQLExpiryDate, CommandType.Text, new SqlParameter[] {
                                                                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString() ),
                                                                      clConnObj.GetSqlParam("@rBatchId", SqlDbType.Int, stockReset.BatchId.ToString() ),
                                                                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, stockReset.ToStoreLocationId.ToString() ),
                                                                      clConnObj.GetSqlParam("@rStcokItemId", SqlDbType.BigInt, stockReset.StockResetDetailData.StockItemId.ToString() )
                        })).Tables[0];
                        // If no batch row matches, Rows[0] throws and the catch returns the partly
                        // filled detail without its batch list entry.
                        if (DSExpiryDate.Rows[0][0] != DBNull.Value)
                        {
                            StockResetDetailData.ExpiryDate = DateTime.Parse(DSExpiryDate.Rows[0][0].ToString());
                        }
                        StockResetBatchData.StockItemId = StockResetDetailData.StockItemId;
                        StockResetDetailData.IsBatchWiseTracking = true;

                    }
                    else
                    {
                        StockResetDetailData.StockResetBatchDataList = new List<BE.StockResetBatch>();
                        StockResetBatchData.Quantity = StockResetDetailData.ResetQuantity;
                        StockResetBatchData.StockItemId = StockResetDetailData.StockItemId;
                        StockResetBatchData.StockBatchId = stockReset.StockResetDetailData.StockBatchId; ;
                        // Items that are not batch-tracked always get 1900-01-01, which the save
                        // paths treat as a blank expiry.
                        StockResetDetailData.ExpiryDate = DateTime.Parse("1900-01-01 00:00:00.000");
                        StockResetDetailData.IsBatchWiseTracking = false;

                    }

                    // Both branches create a fresh list, so the result always holds exactly one
                    // batch entry.
                    StockResetDetailData.StockResetBatchDataList.Add(StockResetBatchData);

                }
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return StockResetDetailData;

        }

        /// <summary>
        /// Returns the FieldName values registered for the StockReset import, ordered by
        /// ColumnIndex, in one table.
        /// </summary>
        public async Task<DataSet> GetImportData()
        {
            DataSet ds = new DataSet();
            try
            {
                string Query = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName='StockReset' order by ColumnIndex";
                ds = await clConnObj.getDataSetAsync(Query, CommandType.Text, new SqlParameter[] { });

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return ds;

        }

        /// <summary>
        /// Enriches an uploaded sheet in place. For each row it resolves the item by title, fills
        /// id, tracking flag and unit, and for batch-tracked rows with a batch number confirms that
        /// the batch exists and copies its expiry. The first missing batch stops the import with a
        /// failure tuple. Otherwise the caller gets the same DataSet plus batch details from
        /// StockBatchDB.
        /// </summary>
        public async Task<List<Tuple<string, object, bool, object>>> ImportData(DataSet dtExcelData)
        {
            List<Tuple<string, object, bool, object>> Tuple = new List<Tuple<string, object, bool, object>>();
            DataSet dsItemListValue = new DataSet();
            try
            {
                DataTable dt = dtExcelData.Tables[0];
                // These columns are added to the caller's table. If the sheet already has any of
                // these names, Add throws and the method returns an empty list.
                dt.Columns.Add("StockItemId", typeof(int));
                dt.Columns.Add("IsBatchWiseTracking", typeof(bool));
                dt.Columns.Add("UOM", typeof(string));
                // The column was just added empty, so the blank check below sets every row to 0.
                dt.Columns.Add("RequestedQuantity", typeof(int));
                dt.Columns.Add("ExpiryDate", typeof(DateTime));
                List<BE.PurchaseItem> purchaseItemlist = new List<BE.PurchaseItem>();
                // Rows are read by index from both dt and dtExcelData.Tables[0], which are the
                // same table.
                for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                {
                    BE.PurchaseItem purchaseitem = new BE.PurchaseItem();

                    //Binding data to BE's
                    purchaseitem.StockItemName = dtExcelData.Tables[0].Rows[i]["StockItemName"].ToString();
                    purchaseItemlist.Add(purchaseitem);
                    if (dt.Rows[i]["RequestedQuantity"].ToString() == "") { dt.Rows[i]["RequestedQuantity"] = "0"; }
                    // The first column is taken as the item name. The entity forms of the
                    // non-breaking space and apostrophe are turned into plain characters before
                    // UndoReplace and trimming.
                    string ItemName = (dtExcelData.Tables[0].Rows[i][0].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&#39;", "'"));
                    string query = "Select * from sIp.tStockItemMaster where RTRIM(LTRIM(Title))=@rtitle " +
                        "AND LocationId=@rLocationId";
                    DataSet DS_New = await clConnObj.getDataSetAsync(query, CommandType.Text,
                    new SqlParameter[] {
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString() ),
			             clConnObj.GetSqlParam("@rtitle", SqlDbType.VarChar, UndoReplace(ItemName).Trim().ToString()),
                         clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SH.SecuritySession.UserProfile.LocationId.ToString()),
                    });

                    if (DS_New.Tables[0] != null)
                    {
                        if (DS_New != null)
                        {

                            // A title with no match leaves the three new columns as DBNull. Such
                            // rows read as not batch-tracked below and pass without a batch check.
                            if (DS_New.Tables[0].Rows.Count > 0)
                            {
                                string qrySelectUom = "Select UOM.Title from sFinanceCommon.tStockUomMaster UOM " +
                              "  INNER JOIN sIp.tStockItemMaster SM ON SM.IssueStockUomId=UOM.Id Where UOM.OrgId=@rOrgId  ANd SM.Id=@rId";

                                DataSet DSUOM = await clConnObj.getDataSetAsync(qrySelectUom,
                                CommandType.Text,
                                new SqlParameter[] {
                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString() ),
                       clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,  DS_New.Tables[0].Rows[0]["Id"].ToString() ),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SH.SecuritySession.UserProfile.OrgId.ToString()),
                                });


                                // The string values are converted to the int and bool column types
                                // on assignment. A missing unit row makes Rows[0] throw, which
                                // ends the import with an empty list.
                                dt.Rows[i]["StockItemId"] = (string)DS_New.Tables[0].Rows[0]["Id"].ToString();
                                dt.Rows[i]["IsBatchWiseTracking"] = (string)DS_New.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString();
                                dt.Rows[i]["UOM"] = (string)DSUOM.Tables[0].Rows[0]["Title"].ToString();


                            }
                        }
                    }

                    if (dt.Rows[i]["IsBatchWiseTracking"].ToString() == "True")
                    {
                        if (dtExcelData.Tables[0].Rows[i]["BatchNo"].ToString() != "")
                        {
                            string BatchNo = dtExcelData.Tables[0].Rows[i]["BatchNo"].ToString();
                        }

                        // Batch-tracked rows with a blank batch number are accepted without any
                        // batch check.
                        if (dtExcelData.Tables[0].Rows[i]["BatchNo"].ToString() != null && dtExcelData.Tables[0].Rows[i]["BatchNo"].ToString() != "")
                        {



                            // Counts matching non-discarded batches per expiry in the user's
                            // store. Only the first group's count and expiry are read below.
                            string selectqry = " select count(*) as cnt,isnull(ExpiryDate,'1900-01-01 00:00:00.000') as ExpiryDate " +
                              " from sProcurement.tStockBatch " +
                              "  where " +
                              "  StockItemId=@rStockItemId " +
                              "    and StoreLocationId=@rStoreLocationId and Number is not null " +
                              " and Number = @rNumber and isnull(IsDiscard,0)=0 group by ExpiryDate";
                            DataSet DS1 = await clConnObj.getDataSetAsync(selectqry, CommandType.Text,
                          new SqlParameter[] {
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString() ),
                         clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, dt.Rows[i]["StockItemId"].ToString()),
                         clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SH.SecuritySession.UserProfile.StoreLocationId.ToString()),
                         clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, dtExcelData.Tables[0].Rows[i]["BatchNo"].ToString()),

                          });
                            if (DS1 != null)
                            {
                                if (DS1.Tables[0] != null)
                                {
                                    // No group, or a zero count, fails the import. The tuple
                                    // carries the item names collected up to and including this
                                    // row.
                                    if (DS1.Tables[0].Rows.Count == 0 || (DS1.Tables[0].Rows[0][0] != null && Convert.ToInt16(DS1.Tables[0].Rows[0][0]) == 0))
                                    {
                                        Tuple.Add(new Tuple<string, object, bool, object>("In item Name : " + dtExcelData.Tables[0].Rows[i]["StockItemName"]?.ToString() + " Batch No Cannot be Found", "", false, purchaseItemlist));
                                        return Tuple;
                                    }
                                    else
                                    {
                                        if (DS1.Tables[0].Rows[0][1] != null && DS1.Tables[0].Rows[0][1].ToString() != "")
                                        {
                                            // The text is converted back into the DateTime column,
                                            // so the row ends up with the batch's expiry.
                                            dt.Rows[i]["ExpiryDate"] = Convert.ToDateTime(DS1.Tables[0].Rows[0][1]).ToString("yyyy/MM/dd");

                                        }
                                    }
                                }
                            }

                        }
                    }
                }



                // Expects GetBatchList to return at least two tuples, with the second holding a
                // List<BE.StockBatchDetails>. Anything else throws and the method returns an empty
                // list.
                List<BE.StockBatchDetails> StockBatchDetailsDataList = (List<BE.StockBatchDetails>)(await _stockBatchDB.GetBatchList(purchaseItemlist))[1].Item2;
                // The success tuple returns the modified input DataSet itself, together with the
                // batch details as its fourth value.
                Tuple.Add(new Tuple<string, object, bool, object>("Please click on Reset button for save data", dtExcelData, true, StockBatchDetailsDataList));
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            return Tuple;

        }

        /// <summary>
        /// Turns the standard entity forms &amp;amp;, &amp;gt;, &amp;quot; and &amp;lt;, plus the
        /// text "&amp;39;", back into characters. "Nuts &amp;amp; Bolts" becomes "Nuts &amp;
        /// Bolts". It does not undo ReplaceSpecialChar's #-prefixed tokens, and a null argument
        /// throws.
        /// </summary>
        string UndoReplace(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");

            return str;
        }

    }
}
