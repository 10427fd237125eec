/*
 * Reads, validates, imports and saves stock issues against the database through clConn, with most
 * queries scoped by the session's OrgId, LocationId, StoreLocationId and UserId. SaveClicked first
 * runs ValidateIssue. When a request number is set it also runs ValidateBatchWise. It then
 * resolves a batch for each line, builds an XML detail string and passes it to pStockIssueAdd_New,
 * whose status code it turns into a message. Import checks spreadsheet rows against the item
 * master, batches and UOMs and turns them into StockIssueDetail objects. Most methods log
 * exceptions and return an empty DataSet, an empty list or a tuple whose Item1 is 0;
 * GetIssueReturn and GetBatches log and rethrow.
 */
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Holds only the injected connection options. Several methods also create GoodsReceiptNoteDB,
    /// StockIssueRequestDB or StockTakeCycleDB with the same options to reuse their lookups.
    /// </summary>
    public class StockIssueDB
    {
        /// <summary>
        /// Passed to every clConn built by clConnObj and to the other DB classes created in this
        /// class, so all of them use the same connection settings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public StockIssueDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property constructs a new clConn. A single call such as the one in
        /// GetStockIssue therefore creates one instance for the query and one for each GetSqlParam
        /// argument.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Runs pStockIssueGet for the session organisation, filtered by the issue's Id and Number.
        /// On failure the DataSet returned has no tables, so callers must check Tables.Count before
        /// reading Tables[0].
        /// </summary>
        public async Task<DataSet> GetStockIssue(StockIssue stockIssueData)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockIssueGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, stockIssueData.Id.ToString()),
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, stockIssueData.Number)
                );
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, which is why an empty DataSet reaches the
                // caller instead of an error.
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        /// <summary>
        /// Finds IsBatchWiseTracking for non-obsolete items in the session location that match the
        /// given code and/or title. It returns two named entries: "IsBatchWiseTracking" with the
        /// raw DataSet and "LoadBatchNoDetails" with the batches of StockItemId. If the query
        /// throws, the list comes back empty. If the batch load throws, it is caught inside
        /// LoadBatchNoDetails and the second entry holds an empty list.
        /// </summary>
        public async Task<List<Tuple<string, Object>>> StockItemCodechanged(string vCode, string vTitle, int StockItemId)
        {
            DataSet ds = new DataSet();
            List<Tuple<string, object>> tplList = new List<Tuple<string, object>>();
            try
            {
                // Each filter turns itself off when its parameter is empty: ISNULL(@rCode,'')=''
                // is true for '' so every code matches. For example, vCode "A1" with a null vTitle
                // matches on code alone, and both empty returns every non-obsolete item in the
                // location.
                string Query = "SELECT IsBatchWiseTracking FROM sIp.tStockItemMaster WHERE LocationId = @rLocationId AND IsObsolete=@rIsObsolete " +
                "AND (Code=@rCode OR ISNULL(@rCode,'')='') AND (Title=@rTitle OR ISNULL(@rTitle,'')='') ";

                // A null or empty code or title is sent as an empty VarChar rather than NVarChar.
                // Either way the value is '', which the query above treats as "no filter".
                ds = await clConnObj.getDataSetAsync(Query, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt,SecuritySession.UserProfile.LocationId.ToString()),
                    !string.IsNullOrEmpty(vCode) ? clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, vCode.ToString()) : clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ""),
                    !string.IsNullOrEmpty(vTitle) ? clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, vTitle.ToString()) : clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ""));

                // The whole DataSet is stored under this key, not the boolean itself, so the
                // caller has to read Tables[0] and the IsBatchWiseTracking column on its own.
                tplList.Add(new Tuple<string, object>("IsBatchWiseTracking", ds));

                // The batch lookup is keyed only by the StockItemId argument, so it does not
                // depend on which item the code/title query matched.
                List<StockBatchDetails> lStockBatchDetails = await LoadBatchNoDetails(ds, StockItemId);
                tplList.Add(new Tuple<string, object>("LoadBatchNoDetails", lStockBatchDetails));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return tplList;
        }

        /// <summary>
        /// Builds a StockBatchDetails filter from the session store location and the item id, then
        /// delegates to GoodsReceiptNoteDB.GetStockBatchData for the session organisation. Any
        /// failure yields an empty list.
        /// </summary>
        private async Task<List<StockBatchDetails>> LoadBatchNoDetails(DataSet ds, int StockItemId)
        {
            List<StockBatchDetails> StockBatchDetailsDataList = new List<StockBatchDetails>();
            try
            {
                GoodsReceiptNoteDB GoodsReceiptServiceObject = new GoodsReceiptNoteDB(strConnectionString);

                StockBatchDetails objStockBatchDetails = new StockBatchDetails();
                objStockBatchDetails.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                objStockBatchDetails.StockItemId = StockItemId;
                StockBatchDetailsDataList = await GoodsReceiptServiceObject.GetStockBatchData(SecuritySession.UserProfile.OrgId, objStockBatchDetails);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return StockBatchDetailsDataList;
        }

        /// <summary>
        /// Returns the field names configured for the 'StockissueNew' import, ordered by
        /// ColumnIndex, so position n in the result corresponds to the nth configured column.
        /// </summary>
        public async Task<DataSet> GetValidData()
        {
            DataSet ds = new DataSet();
            try
            {

                string query = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName='StockissueNew' order by ColumnIndex";
                ds = await clConnObj.getDataSetAsync(query, CommandType.Text);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Validates the rows of ds.Tables[0] and returns either (0, message, false) for the first
        /// failing row or (1, message, list of StockIssueDetail). The first loop writes the
        /// looked-up item id, name, tracking flag, batch id and UOM into dt by row index i. The
        /// later loops read those same columns back from ds.Tables[0]. Both tables must therefore
        /// line up row for row, and the added columns must be present in ds.Tables[0]; when dt is
        /// that same table they are.
        /// </summary>
        public async Task<Tuple<int, string, Object>> Import(DataTable dt, DataSet ds)
        {
            List<StockIssueDetail> objStockIssueDetailInd = new List<StockIssueDetail>();

            int count = 1;
            try
            {
                // Columns.Add throws if dt already has a column with this name; the catch then
                // reports "Error on Import". StockItemName is not added here, so dt must already
                // carry it for the write further down.
                dt.Columns.Add("StockItemId", typeof(System.Int32));
                dt.Columns.Add("IsBatchWiseTracking", typeof(System.Boolean));
                dt.Columns.Add("StockBatchId", typeof(System.Int32));
                dt.Columns.Add("UOM", typeof(System.String));


                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {


                    count++;
                    // A DBNull cell converts to "" through ToString, so an empty spreadsheet cell
                    // counts as a missing code.
                    if (ds.Tables[0].Rows[i]["StockItemCode"].ToString() == "")
                    {
                        return new Tuple<int, string, Object>(0, "Enter Stock Item Code In Line No " + count.ToString() + "", false);
                    }
                    int j;
                    if (ds.Tables[0].Rows[i]["IssuedQuantity"].ToString() != "")
                    {
                        // Only whole numbers pass: "5" is accepted, while "3.5" or "5 kg" is
                        // rejected with this line number. The value is later read again as a
                        // decimal.
                        if (!int.TryParse(ds.Tables[0].Rows[i]["IssuedQuantity"].ToString(), out j))
                        {
                            return new Tuple<int, string, Object>(0, "Issued Quantity must be integer In Line No " + count.ToString() + "", false);
                        }
                    }
                    else
                    {
                        return new Tuple<int, string, Object>(0, "Please Enter Issue Quantity In Line No " + count.ToString() + "", false);
                    }

                    // The code is trimmed before matching and only the session location is
                    // searched. When several master rows match, only the first row is used below.
                    var Qry_Req = "Select * from sIp.tStockItemMaster where Code=@rStckItem  AND LocationId=@rLocationId";
                    DataSet DS_New = await clConnObj.getDataSetAsync(Qry_Req, CommandType.Text,
                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                       clConnObj.GetSqlParam("@rStckItem", SqlDbType.VarChar, ds.Tables[0].Rows[i]["StockItemCode"].ToString().Trim()),
                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()));


                    // An item code with no master row in the location stops the import with the
                    // "not found" message in the else branch below.
                    if (DS_New.Tables[0] != null && DS_New != null)
                    {
                        if (DS_New.Tables[0].Rows.Count > 0)
                        {

                            // Writes the master Id, Title and tracking flag into the typed columns
                            // added at the top. The Title overwrites whatever name the file
                            // supplied.
                            dt.Rows[i]["StockItemId"] = DS_New.Tables[0].Rows[0]["Id"].ToString();
                            dt.Rows[i]["StockItemName"] = DS_New.Tables[0].Rows[0]["Title"].ToString();
                            dt.Rows[i]["IsBatchWiseTracking"] = DS_New.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString();
                           

                            string Qry_Req_Batch = string.Empty;
                            // The flag was stored as a Boolean, whose ToString is "True" or
                            // "False". Batch-tracked items must match the row's BatchNo exactly.
                            // Other items accept any non-discarded batch of the item in the
                            // session organisation and store location.
                            if (dt.Rows[i]["IsBatchWiseTracking"].ToString() == "True")
                            {
                                Qry_Req_Batch = "Select Id,Number from sProcurement.tStockBatch where StockItemId =@rStockItemId" +
                               "  and isnull(IsDiscard,0)=0  AND OrgId=@rOrgId AND StoreLocationId=@rStoreLocationId AND Number=@Number";
                            }
                            else
                            {
                                Qry_Req_Batch = "Select Id,Number from sProcurement.tStockBatch where StockItemId =@rStockItemId" +
                                  "  and isnull(IsDiscard,0)=0  AND OrgId=@rOrgId AND StoreLocationId=@rStoreLocationId";
                            }

                           
                            // Reads BatchNo and StockItemName from the source rows, so
                            // ds.Tables[0] needs both columns even for items that are not
                            // batch-tracked.
                            DataSet Batch_Dataset = await clConnObj.getDataSetAsync(Qry_Req_Batch, CommandType.Text,
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                 clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, DS_New.Tables[0].Rows[0][0].ToString()),
                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                                 clConnObj.GetSqlParam("@Number", SqlDbType.VarChar, ds.Tables[0].Rows[i]["BatchNo"].ToString()),
                                 clConnObj.GetSqlParam("@rStckItem", SqlDbType.VarChar, ds.Tables[0].Rows[i]["StockItemName"].ToString().Trim()),
                                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())
                                 );

                            string Qry_Req_Uom = "";
                            // Resolves the item's issue UOM title through IssueStockUomId, limited
                            // to the session organisation.
                            Qry_Req_Uom = "Select UOM.Title from sFinanceCommon.tStockUomMaster UOM INNER JOIN sIp.tStockItemMaster SM ON SM.IssueStockUomId=UOM.Id " +
                                "  Where UOM.OrgId=@rOrgId ANd SM.Id=@Id";

                            DataSet Uom_Dataset = await clConnObj.getDataSetAsync(Qry_Req_Uom, CommandType.Text,
                           new SqlParameter[2]{clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,
                            SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@Id", SqlDbType.BigInt, DS_New.Tables[0].Rows[0]["Id"].ToString()) });

                            // A missing UOM is not an error; the UOM cell simply stays unset for
                            // that row.
                            if (Uom_Dataset != null && Uom_Dataset.Tables[0] != null)
                            {
                                if (Uom_Dataset.Tables[0].Rows.Count > 0)
                                {
                                    dt.Rows[i]["UOM"] = Uom_Dataset.Tables[0].Rows[0]["Title"].ToString();
                                }

                            }

                            // The first matching batch Id is stored. No matching batch, for
                            // example a tracked item whose BatchNo is not in this store, stops the
                            // import with "Enter Valid Batch".
                            if (Batch_Dataset.Tables[0] != null && Batch_Dataset != null)
                            {
                                if (Batch_Dataset.Tables[0].Rows.Count > 0)
                                {
                                    dt.Rows[i]["StockBatchId"] = Batch_Dataset.Tables[0].Rows[0]["Id"].ToString();

                                }
                                else
                                {
                                    return new Tuple<int, string, Object>(0, "Enter Valid Batch In Line No " + count.ToString() + "", false);
                                }

                            }
                        }
                        else  
                        {
                            return new Tuple<int, string, Object>(0, "In line No " + count.ToString() + " Item Code for " + ds.Tables[0].Rows[i]["StockItemCode"]?.ToString() + " not found", false);
                        }
                    }



                }

                // From here on dt refers to ds.Tables[0], so the following checks and the object
                // mapping read the source table directly.
                dt = ds.Tables[0];



                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Rows that passed the first loop got StockItemName from the master Title, so
                    // a blank here means an empty name in that table.
                    if (dt.Rows[i]["StockItemName"].ToString()== "")
                    {
                        return new Tuple<int, string, Object>(0, "Remove blank entry from File In Line No " + count.ToString() + "", false);
                    }
                }


                // Groups rows by the pair of item code and batch number. Two rows "X"/"B1" are
                // duplicates, while "X"/"B1" and "X"/"B2" are not. Any duplicate pair rejects the
                // whole file.
                var duplicates = (from r in dt.AsEnumerable()
                                  group r by new { StockItemCode = r["StockItemCode"].ToString(), BatchNo = r["BatchNo"].ToString() } into gr
                                  where gr.Count() > 1
                                  select gr.Key);

                // The LINQ query is deferred: it runs once for ToList and again when the names are
                // built. The message lists each duplicated code once and says "Codes" when there
                // is more than one.
                if (duplicates != null && duplicates.ToList().Count > 0)
                {
                    var dupnames = duplicates.Select(k => k.StockItemCode).Distinct();
                    return new Tuple<int, string, Object>(0, "Stock Item Code" + (dupnames.Count() > 1 ? "s" : "") + " Duplicated: " + string.Join(", ", dupnames), false);
                }


                // Builds one StockIssueDetail per row from the enriched columns. RequestedQuantity
                // is fixed at 0 because imported lines are not tied to a request.
                DataTable dtExcelData = ds.Tables[0];
                for (int i = 0; i < dtExcelData.Rows.Count; i++)
                {
                    StockIssueDetail objStockIssueDetail = new StockIssueDetail();
                    StockIssueBatch objStockIssueBatch = new StockIssueBatch();

                    // These Convert calls throw on empty cells. The exception is logged and the
                    // import is reported as failed.
                    objStockIssueDetail.StockItemId = Convert.ToInt32(dtExcelData.Rows[i]["StockItemId"].ToString());
                    // An unset UOM cell becomes "" through ToString, so lines without a UOM still
                    // import.
                    objStockIssueDetail.StockItemName = dtExcelData.Rows[i]["StockItemName"].ToString();
                    objStockIssueDetail.UOM = dtExcelData.Rows[i]["UOM"].ToString();
                    objStockIssueDetail.RequestedQuantity = 0;
                    // IssuedQuantity already passed the integer check, so this conversion keeps
                    // the whole number as a decimal.
                    objStockIssueDetail.IssuedQuantity = Convert.ToDecimal(dtExcelData.Rows[i]["IssuedQuantity"].ToString());
                    objStockIssueBatch.Quantity= objStockIssueDetail.IssuedQuantity;
                    objStockIssueBatch.Number= dtExcelData.Rows[i]["BatchNo"].ToString();
                    objStockIssueBatch.BatchNo = dtExcelData.Rows[i]["BatchNo"].ToString();
                    objStockIssueDetail.BatchNo= dtExcelData.Rows[i]["BatchNo"].ToString();
                    objStockIssueDetail.StockBatchId = Convert.ToInt32(dtExcelData.Rows[i]["StockBatchId"].ToString());
                    // Convert.ToBoolean accepts the "True"/"False" text produced from the Boolean
                    // column.
                    objStockIssueDetail.IsBatchWiseTracking= Convert.ToBoolean(dtExcelData.Rows[i]["IsBatchWiseTracking"].ToString());


                    objStockIssueDetailInd.Add(objStockIssueDetail);
                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any exception in the steps above, including a missing column or a failed
                // conversion, collapses into this one generic message; the details are only in the
                // log.
                return new Tuple<int, string, Object>(0, "Error on Import", false);
            }

            // On success Item3 carries the detail list rather than a boolean, so callers should
            // branch on Item1.
            return new Tuple<int, string, Object>(1, "Successfully ImportData", objStockIssueDetailInd);
        }



        /// <summary>
        /// Returns the choices for the destination selected by firstAidId: 1, 2 and 3 list rows the
        /// session user has access to under SourceTypeId 120, 121 and 122, and 5 lists group items
        /// at the session store's location. These are the same numbers SaveClicked and Search_Data
        /// send as the source type. Any other value leaves the query text empty.
        /// </summary>
        public async Task<DataSet> FirstAidDropDownChanged(int firstAidId)
        {
            DataSet ds = new DataSet();
            try
            {
                string strQuery = string.Empty;
                if (firstAidId == 1)
                {
                    // The UNION adds every obsolete first-aid entry of the store location, whether
                    // or not the user has access to it, and removes rows that appear in both
                    // halves.
                    strQuery = "SELECT FA.Id,FA.Title,FA.IsObsolete FROM sCommon.tFirstAidMaster FA INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId = FA.Id "
                        + "WHERE   StoreLocationId = @rStoreLocationId  AND UA.SourceTypeId=120 AND UA.UserId=@rUserId "
                      + "union  SELECT FA.Id,FA.Title,FA.IsObsolete FROM sCommon.tFirstAidMaster FA  WHERE StoreLocationId = @rStoreLocationId AND FA.IsObsolete = 1";
                }
                else if (firstAidId == 2)
                {
                    strQuery = "SELECT AM.Id,AM.AmbulanceCode as Title FROM sSupport.tAmbulanceMaster AM  INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId = AM.Id "
                        + "WHERE IsObsolete = 0 AND   StoreLocationId = @rStoreLocationId  AND UA.SourceTypeId=121 AND UA.UserId=@rUserId";
                }
                else if (firstAidId == 3)
                {
                    strQuery = "SELECT  OL.Id, OL.Title FROM sProcurement.tOtherStockLocationMaster OL" +
                     "   INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId = OL.Id WHERE IsObsolete = @rIsObsolete AND " +
                     "  StoreLocationId = @rStoreLocationId   AND UA.SourceTypeId=122 AND UA.UserId=@rUserId";
                }
                else if (firstAidId == 5)
                {
                    strQuery = "SELECT SIM.Id, SIM.Title FROM sIp.tStockItemMaster SIM " +
                        " INNER JOIN sIp.tStoreLocationMaster SLM ON SLM.LocationId = SIM.LocationId " +
                        " WHERE SIM.IsGroupItem = 1 AND SIM.IsObsolete = @rIsObsolete AND SLM.Id = @rStoreLocationId";
                }
                // All three parameters are supplied for every branch. Each query text uses only
                // the ones it names.
                ds = await clConnObj.getDataSetAsync(strQuery, CommandType.Text,
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                   );

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Validates and saves one stock issue. It returns (1, "Saved Successfully", DataSet) on
        /// success, (0, message, ...) for a validation or database status failure, and (0, "", "")
        /// when an exception occurred or nothing was saved. When validation fails, Item3 is the
        /// validation tuple itself rather than a boolean.
        /// </summary>
        public async Task<Tuple<int, string, Object>> SaveClicked(StockIssue stockIssue)
        {
            try
            {
                // ValidateIssue puts true or false in Item3, so Convert.ToBoolean turns that
                // payload into the pass/fail flag.
                Tuple<int, string, Object> tpl = ValidateIssue(stockIssue);
                if (!Convert.ToBoolean(tpl.Item3))
                {
                    return new Tuple<int, string, object>(tpl.Item1, tpl.Item2, tpl);
                }
                // Only request-based issues run ValidateBatchWise. It writes
                // StockIssueRequestDetailId onto each line, so it must run before the XML below
                // reads those ids.
                if (!String.IsNullOrEmpty(stockIssue.RequestNumber))
                {
                    tpl = await ValidateBatchWise(stockIssue);
                    if (!Convert.ToBoolean(tpl.Item3))
                    {
                        return new Tuple<int, string, object>(tpl.Item1, tpl.Item2, tpl);
                    }
                }
                string strXmlDoc = string.Empty;
                StringBuilder StrXmlDoc = new StringBuilder();
                // The detail XML is assembled by string concatenation with single-quoted
                // attributes. The item name is escaped by ReplaceSpecialChar and the batch number
                // by SecurityElement.Escape. Numbers use their default ToString, which follows the
                // current culture's decimal separator.
                StrXmlDoc.Append("<Table>\r\n");

                string Qry = string.Empty;

                // Stays 0, so every line's RequestedQuantity attribute is written as '0'.
                decimal ReqestQauntityLabel = 0;



                //Save Data
                if (stockIssue.StockIssueDetailDataList.Count > 0)
                {
                    for (int intRow = 0; intRow < stockIssue.StockIssueDetailDataList.Count; intRow++)
                    {
                        var ListDetail = stockIssue.StockIssueDetailDataList;
                        var StockitemName = stockIssue.StockIssueDetailDataList[intRow].StockItemName;
                        var BatchGridTextbox = stockIssue.StockIssueDetailDataList[intRow].BatchNo;
                        var _ItemIssueQty = stockIssue.StockIssueDetailDataList[intRow].IssuedQuantity;
                        var _BatchId = stockIssue.StockIssueDetailDataList[intRow].StockBatchId;

                        // This check is stricter than ValidateIssue: any quantity below 1 is
                        // rejected, so 0.5 fails here even though it passed the "greater than
                        // zero" check.
                        if (stockIssue.StockIssueDetailDataList[intRow].IssuedQuantity < 1)
                        {
                            return new Tuple<int, string, Object>(0, "Enter Issue Quantity", false);
                        }
                        // A visible batch field with no batch number stops the save before any
                        // database lookup for that line.
                        if (stockIssue.StockIssueDetailDataList[intRow].IsBatchNoVisible == true && string.IsNullOrEmpty(stockIssue.StockIssueDetailDataList[intRow].BatchNo))
                        {
                            return new Tuple<int, string, Object>(0, "Enter Batch Number", false);
                        }
                        // With a batch number, the line must match that batch. Without one, any
                        // non-discarded batch of the item in the session store and organisation is
                        // accepted, and the first Id returned is written into the XML.
                        if (!string.IsNullOrEmpty(BatchGridTextbox))
                        {
                            Qry = "Select Id from sProcurement.tStockBatch where StockItemId=@rStockItemId" +
                            "  and isnull(IsDiscard,0)=0  AND StoreLocationId=@rStoreLocationId AND OrgId=@rOrgId AND Number=@rNumber";
                        }
                        else
                        {
                            Qry = "Select Id from sProcurement.tStockBatch where StockItemId=@rStockItemId" +
                            "  and isnull(IsDiscard,0)=0  AND StoreLocationId=@rStoreLocationId AND OrgId=@rOrgId";
                        }
                        DataSet fetch_batch = await clConnObj.getDataSetAsync(Qry, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, stockIssue.StockIssueDetailDataList[intRow].StockItemId.ToString()),
                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, BatchGridTextbox));
                        if (fetch_batch != null)
                        {
                            // No matching batch aborts the whole save and names the item. Lines
                            // already checked are not saved.
                            if (fetch_batch.Tables[0].Rows.Count == 0)
                            {
                                return new Tuple<int, string, Object>(0, "Please Enter Valid Batch in Item Name like " + stockIssue.StockIssueDetailDataList[intRow].StockItemName + " ", false);
                            }
                        }

                        // Each line becomes one self-closing element, for example <StockIssue
                        // StockItemId = '12' StockItemName = 'A#amp;B' IssuedQuantity = '5'
                        // RequestedQuantity = '0' StockIssueRequestDetailId = '...' ItemBatch = ''
                        // StockBatchId = '7' />.
                        var strRow = "StockIssue";
                        StrXmlDoc.Append("<" + strRow + " ");
                        StrXmlDoc.Append("StockItemId = '" + stockIssue.StockIssueDetailDataList[intRow].StockItemId + "' ");
                        StrXmlDoc.Append("StockItemName = '" + ReplaceSpecialChar(stockIssue.StockIssueDetailDataList[intRow].StockItemName) + "' ");
                        StrXmlDoc.Append("IssuedQuantity = '" + stockIssue.StockIssueDetailDataList[intRow].IssuedQuantity + "' ");
                        StrXmlDoc.Append("RequestedQuantity = '" + ReqestQauntityLabel + "' ");

                        // ListDetail is the list being iterated, so the request detail id is
                        // written for every line, including the line's own value when the issue is
                        // not request-based.
                        if (ListDetail != null)
                        {
                            StrXmlDoc.Append("StockIssueRequestDetailId = '" + ListDetail[intRow].StockIssueRequestDetailId + "' ");
                        }
                        // A null batch number is not equal to "", so it takes the first branch;
                        // SecurityElement.Escape returns null for null, and an empty value ends up
                        // between the quotes.
                        if (BatchGridTextbox != "")
                        {
                            StrXmlDoc.Append("ItemBatch = '" + SecurityElement.Escape(BatchGridTextbox) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("ItemBatch = '' ");
                        }
                        // Uses the first batch row found above for this line. This is the batch id
                        // the stored procedure receives, whatever batch the client had set on the
                        // line.
                        StrXmlDoc.Append("StockBatchId = '" + int.Parse(fetch_batch.Tables[0].Rows[0]["Id"].ToString()) + "' ");
                        StrXmlDoc.Append("/>\r\n");
                    }

                    StrXmlDoc.Append("</Table>");

                    strXmlDoc = StrXmlDoc.ToString();
                    int tableId = 0;
                    // Maps the destination choice to the source type id sent to the procedure,
                    // using the same mapping as Search_Data. Any value other than 1, 2, 3 or 5
                    // sends 0.
                    if (stockIssue.FirstAidId == 1)
                    {
                        tableId = 120;
                    }
                    else if (stockIssue.FirstAidId == 2)
                    {
                        tableId = 121;
                    }
                    else if (stockIssue.FirstAidId == 3)
                    {
                        tableId = 122;
                    }
                    else if (stockIssue.FirstAidId == 5)
                    {
                        tableId = 10170;
                    }
                    // Optional ids are sent as "0" when they are not set: FirstAidDetailId when it
                    // is not positive, the request id when there is no request number, and the
                    // issue type when it is not positive.
                    DataSet ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockIssueAdd_New]", CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rIssuedByName", SqlDbType.NVarChar, stockIssue.IssuedByName),
                            clConnObj.GetSqlParam("@rToOrganizationDepartmentId", SqlDbType.Int, stockIssue.ToOrganizationDepartmentId.ToString()),
                            clConnObj.GetSqlParam("@rFromStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, stockIssue.Remark),
                             clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                            clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, strXmlDoc),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rOtherLocationSourceTypeId", SqlDbType.SmallInt, tableId.ToString()),
                            stockIssue.FirstAidDetailId > 0 ? clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.Int, stockIssue.FirstAidDetailId.ToString()) :
                            clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.Int, "0"),
                            !String.IsNullOrEmpty(stockIssue.RequestNumber) ? clConnObj.GetSqlParam("@rStockIssueRequestId", SqlDbType.Int, stockIssue.StockIssueRequestId) :
                            clConnObj.GetSqlParam("@rStockIssueRequestId", SqlDbType.Int, "0"),
                            stockIssue.StockIssueTypeId > 0 ? clConnObj.GetSqlParam("@rStockIssueTypeId", SqlDbType.Int, stockIssue.StockIssueTypeId) :
                            clConnObj.GetSqlParam("@rStockIssueTypeId", SqlDbType.Int, "0")
                            );


                    // The first cell of the first result row is a status code. "1" means success;
                    // the negative codes are turned into the messages below. For -101, -102 and
                    // -103 the second column supplies the name inserted into the message.
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        if (ds.Tables[0].Rows[0][0].ToString() == "1") //Success
                        {
                            return new Tuple<int, string, Object>(1, "Saved Successfully", ds);
                        }
                        else if (ds.Tables[0].Rows[0][0].ToString() == "-101")
                        {
                            return new Tuple<int, string, Object>(0, "Issue Quantity is more than available quantity in " + ds.Tables[0].Rows[0][1].ToString(), ds);
                        }
                        else if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && (ds.Tables[0].Rows[0][0].ToString() == "-102"))
                        {
                            return new Tuple<int, string, Object>(0, "Batch not exists in this Location for item " + ds.Tables[0].Rows[0][1].ToString(), ds);
                        }
                        else if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && (ds.Tables[0].Rows[0][0].ToString() == "-300"))
                        {
                            return new Tuple<int, string, Object>(0, "Prefix For Stock Issue has not beed created", ds);
                        }
                        else if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && (ds.Tables[0].Rows[0][0].ToString() == "-501"))
                        {
                            return new Tuple<int, string, Object>(0, "Status Quantity not match with Transaction closing Quantity", ds);
                        }
                        else if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && (ds.Tables[0].Rows[0][0].ToString() == "-103"))
                        {
                            return new Tuple<int, string, Object>(0, "Batch Already Expired for Stock Item : " + ds.Tables[0].Rows[0][1].ToString() + "", ds);
                        }
                        else
                        {
                            // An unrecognised status code still returns the DataSet, so the caller
                            // can inspect what the procedure sent back.
                            return new Tuple<int, string, Object>(0, "Error on Saving", ds);
                        }
                    }
                    // Reached when the procedure returns no rows in its first table.
                    return new Tuple<int, string, Object>(0, "Error on Saving", ds);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached after a logged exception or when the detail list is empty, with an empty
            // message and an empty-string payload.
            return new Tuple<int, string, Object>(0, "", "");
        }


        /// <summary>
        /// Reads the tracking flag for one item id, limited to the session location. Whether the
        /// item is obsolete is not checked by this query.
        /// </summary>
        public async Task<DataSet> GetIsBatchWiseTracking(int StockItemId)
        {
            DataSet ds = new DataSet();
            try
            {

                var Qry_Req = "Select IsBatchWiseTracking from sIp.tStockItemMaster where id=@rId AND LocationId=@rLocationId";

                ds = await clConnObj.getDataSetAsync(Qry_Req, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, StockItemId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())
                    );

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns the ids of all non-discarded batches of the item in the session store and
        /// organisation, without a batch-number filter, like the no-batch branch of SaveClicked.
        /// </summary>
        public async Task<DataSet> GetNonBatchWiseBatch(int StockItemId)
        {
            DataSet ds = new DataSet();
            try
            {

                var Qry_Req = "Select Id from sProcurement.tStockBatch where StockItemId=@rStockItemId" +
                        "  and isnull(IsDiscard,0)=0  AND StoreLocationId=@rStoreLocationId AND OrgId=@rOrgId";

                ds = await clConnObj.getDataSetAsync(Qry_Req, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, StockItemId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Loads a stock issue request and turns it into a prefilled StockIssue. It returns named
        /// entries "StockIssueData" and, when there are lines, "StockItemIdDictionary" holding the
        /// freeze check. When the request cannot be found, the list comes back empty.
        /// </summary>
        public async Task<List<Tuple<string, Object>>> GetStockIssueRequest(StockIssueRequest stockIssueRequest)
        {
            List<Tuple<string, object>> tpl = new List<Tuple<string, object>>();
            StockIssue StockIssueData = null;
            try
            {
                StockIssueRequestDB StockIssueRequestServiceObject = new StockIssueRequestDB(strConnectionString);
                StockIssueRequest StockIssueRequestData = null;
                //---Fetch StockIssueRequestId with StockIssueRequest Number-------
                if (!string.IsNullOrEmpty(stockIssueRequest.StockIssueRequestNumber))
                {
                    // Overwrites stockIssueRequestId on the caller's object with the id resolved
                    // from the number. A number that resolves to 0 or less skips the load.
                    stockIssueRequest.stockIssueRequestId = await StockIssueRequestServiceObject.FetchStockIssueRequestId(stockIssueRequest);
                }
                if (stockIssueRequest.stockIssueRequestId > 0)
                {
                    StockIssueRequestData = await StockIssueRequestServiceObject.GetStockIssueRequest(stockIssueRequest);
                }
                if (StockIssueRequestData != null)
                {
                    // MapObjects creates the StockIssue through the ref parameter; StockIssueData
                    // stays null when no request was loaded.
                    MapObjects(SecuritySession.UserProfile.OrgId, ref StockIssueData, StockIssueRequestData);
                }
                if (StockIssueData != null)
                {
                    tpl.Add(new Tuple<string, object>("StockIssueData", StockIssueData));
                }
                if (StockIssueData != null && StockIssueData.StockIssueDetailDataList != null)
                {
                    Dictionary<int, int> StockItemDictionary = new Dictionary<int, int>();
                    // Dictionary.Add throws on a repeated key. Two non-frozen lines for the same
                    // item therefore end in the catch, and only "StockIssueData" is returned.
                    foreach (StockIssueDetail item in StockIssueData.StockIssueDetailDataList.FindAll(item => !item.IsFreezed))
                    {
                        StockItemDictionary.Add(item.StockItemId, 0);
                    }
                    StockTakeCycleDB StockTakeCycleServiceObject = new StockTakeCycleDB(strConnectionString);
                    // Every id is entered with value 0, and the dictionary returned by
                    // StockTakeCycleDB replaces this one.
                    StockItemDictionary = await StockTakeCycleServiceObject.GetStockItemFreezeVerification(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, StockItemDictionary);
                    tpl.Add(new Tuple<string, object>("StockItemIdDictionary", StockItemDictionary));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return tpl;
        }
        /// <summary>
        /// Builds a StockIssue from a request. The new object is assigned to the ref parameter
        /// first, so if a later step throws, the caller still gets a partly filled issue and the
        /// error is only logged. Available quantities are fetched once for all items and then
        /// matched per line.
        /// </summary>
        private void MapObjects(int orgId, ref StockIssue StockIssueData, StockIssueRequest StockIssueRequestData)
        {
            try
            {
                StockIssueData = new StockIssue();
                StockIssueData.StockIssueRequestId = StockIssueRequestData.Id;
                StockIssueData.RequestNumber = StockIssueRequestData.Number;
                StockIssueData.UserId = StockIssueRequestData.CreatedUserId;
                StockIssueData.FromStoreLocationId = StockIssueRequestData.FromStoreLocationId;
                StockIssueData.RequestedDate = StockIssueRequestData.CreatedDateTime;
                StockIssueData.RequestedBy = StockIssueRequestData.RequestedByName;
                StockIssueData.ToOrganizationDepartmentId = StockIssueRequestData.ToDepartmentId;
                StockIssueData.FirstAidId = StockIssueRequestData.FirstAidId;

                StockIssueData.StockIssueDetailDataList = new List<StockIssueDetail>();
                StockIssueDetail issueDetail = null;
                if (StockIssueRequestData.StockIssueRequestDetailDictionary != null)
                {
                    GoodsReceiptNoteDB GoodsReceiptServiceObject = new GoodsReceiptNoteDB(strConnectionString);
                    StockItemDetails itemDetail = new StockItemDetails();
                    // The same variable is reused below to hold each Find result, so after the
                    // fetch it no longer refers to this filter object.
                    itemDetail.StockBatchId = -1;

                    // A synchronous call inside an otherwise asynchronous flow. It returns
                    // availability rows that are filtered per line below.
                    List<StockItemDetails> StockItemsAvailableDetails = GoodsReceiptServiceObject.GetStockDetailsAvailableQuantity(orgId, itemDetail);
                    foreach (StockIssueRequestDetail item in StockIssueRequestData.StockIssueRequestDetailDictionary.Values)
                    {
                        issueDetail = new StockIssueDetail();
                        issueDetail.StockItemCode = item.ItemCode;
                        issueDetail.StockItemName = item.ItemTitle;
                        issueDetail.StockItemId = item.StockItemId;
                        issueDetail.Remark = item.Remark;
                        issueDetail.RequestedQuantity = item.RequestedQuantity;
                        issueDetail.UOM = item.UomCode;
                        issueDetail.IsBatchWiseTracking = item.IsBatchWiseTracking;
                        issueDetail.IsCSSD = item.IsCSSD;
                        issueDetail.IsLinen = item.IsLinen;
                        // Matches on both item id and the request's FromStoreLocationId. Find
                        // returns the first match or null, and a null leaves AvailableQuantity
                        // unset and adds no batch list.
                        itemDetail = StockItemsAvailableDetails.Find(i => i.StockItemId == item.StockItemId && i.StoreLocationId == StockIssueRequestData.FromStoreLocationId);
                        if (itemDetail != null)
                        {
                            issueDetail.AvailableQuantity = itemDetail.AvailableQuantity;
                            // Items without batch tracking get one batch entry prefilled with the
                            // requested quantity. The available row's batch id is used as the
                            // from, to and stock batch. Batch-tracked items get no entry, so a
                            // batch has to be chosen for them.
                            if (issueDetail.IsBatchWiseTracking == false)
                            {
                                issueDetail.StockIssueBatchDataList = new List<StockIssueBatch>();
                                StockIssueBatch issueBatchDetail = new StockIssueBatch();
                                issueBatchDetail.FromStockBatchId = itemDetail.StockBatchId;
                                issueBatchDetail.Quantity = item.RequestedQuantity;
                                issueBatchDetail.StockItemId = item.StockItemId;

                                issueBatchDetail.StockBatchId = itemDetail.StockBatchId;
                                issueBatchDetail.ToStockBatchId = itemDetail.StockBatchId;

                                issueDetail.StockIssueBatchDataList.Add(issueBatchDetail);
                            }
                        }

                        StockIssueData.StockIssueDetailDataList.Add(issueDetail);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Replaces XML-significant characters with #-prefixed tokens. For example, "A&lt;B &amp;
        /// 'C'" becomes "A#lt;B #amp; #39;C#39;". These tokens are not XML entities, so the XML
        /// carries them literally. A null input is returned as null.
        /// </summary>
        private string ReplaceSpecialChar(string str)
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
        /// Runs for request-based issues and checks that each line's batch exists in the session
        /// store. It also copies a request detail id onto each caller line. It returns (0, message,
        /// false) only for a batch that is not found. It returns (1, "Success", true) otherwise,
        /// including after a logged exception.
        /// </summary>
        private async Task<Tuple<int, string, Object>> ValidateBatchWise(StockIssue stockIssue)
        {
            try
            {
                string Qry = "";
                int RequestId = 0;

                List<StockIssueDetail> lstissueDetail = new List<StockIssueDetail>();
                if (stockIssue.StockIssueDetailDataList.Count > 0)
                {
                    RequestId = Convert.ToInt32(stockIssue.StockIssueRequestId);
                    string fetch_requests = "Select Id from sProcurement.tStockIssueRequestDetail where StockIssueRequestId =@rStockIssueRequestId";
                    // Loads the request's detail ids in the order the database returns them. The
                    // per-line assignment below matches lines to these rows by position.
                    DataSet ds_Req = await clConnObj.getDataSetAsync(fetch_requests, CommandType.Text,
                        clConnObj.GetSqlParam("@rStockIssueRequestId", SqlDbType.Int, RequestId.ToString()));

                    for (int intRow = 0; intRow < stockIssue.StockIssueDetailDataList.Count; intRow++)
                    {
                        // Each line gets the id of the request detail row at the same position, or
                        // of the first row when the request has fewer detail rows.
                        // This mutates the caller's lines, and those ids are written into the XML
                        // by SaveClicked.
                        stockIssue.StockIssueDetailDataList[intRow].StockIssueRequestDetailId = Convert.ToInt32(ds_Req.Tables[0].Rows[intRow < ds_Req.Tables[0].Rows.Count ? intRow : 0][0]);
                        StockIssueDetail issueDetail = new StockIssueDetail();

                        var BatchGridTextBox = stockIssue.StockIssueDetailDataList[intRow].BatchNo;
                        var StockitemName = stockIssue.StockIssueDetailDataList[intRow].StockItemName;
                        // The batch-number filter is applied when the batch field is visible or a
                        // number was typed. Otherwise any non-discarded batch of the item in the
                        // store and organisation counts as valid.
                        if (stockIssue.StockIssueDetailDataList[intRow].IsBatchNoVisible || !String.IsNullOrEmpty(BatchGridTextBox))
                        {
                            Qry = "Select Id from sProcurement.tStockBatch where StockItemId=@rStockItemId" +
                           "  and isnull(IsDiscard,0)=0  AND StoreLocationId=@rStoreLocationId AND OrgId=@rOrgId AND Number=@rNumber";


                        }
                        else
                        {
                            Qry = "Select Id from sProcurement.tStockBatch where StockItemId=@rStockItemId" +
                          "  and isnull(IsDiscard,0)=0  AND StoreLocationId=@rStoreLocationId AND OrgId=@rOrgId";
                        }


                        DataSet ds_Batch = await clConnObj.getDataSetAsync(Qry, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, stockIssue.StockIssueDetailDataList[intRow].StockItemId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, BatchGridTextBox)
                            );
                        // An empty result names the batch and item in the message, ends the check
                        // and leaves the remaining lines unchecked.
                        if (ds_Batch.Tables[0] != null && ds_Batch.Tables[0].Rows.Count <= 0 && ds_Batch != null)
                        {

                            return new Tuple<int, string, Object>(0, "Batch " + BatchGridTextBox + " not Valid for Item" + StockitemName + "", false);
                        }

                        else
                        {
                            if (ds_Batch.Tables[0] != null && ds_Batch != null)
                            {
                                if (ds_Batch.Tables[0].Rows.Count > 0)
                                {
                                    issueDetail.StockBatchId = int.Parse(ds_Batch.Tables[0].Rows[0]["Id"].ToString());
                                }

                            }
                            // Builds a separate detail object that is not returned. An index past
                            // the request's rows throws inside the inner try and is only logged.
                            if (ds_Req.Tables[0] != null && ds_Req != null && ds_Req.Tables[0].Rows.Count > 0 && ds_Batch.Tables[0].Rows.Count > 0)
                            {
                                try
                                {
                                    issueDetail.StockIssueRequestDetailId = Convert.ToInt32(ds_Req.Tables[0].Rows[intRow]["Id"].ToString());
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex.ToString());
                                }
                            }

                        }
                        lstissueDetail.Add(issueDetail);
                    }
                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string, Object>(1, "Success", true);
        }

        /// <summary>
        /// Checks run in this order, and the first failure is returned: issue type chosen, at least
        /// one line, a first-aid detail when a first-aid destination is chosen, then each line's
        /// quantity and batch. An exception, such as a null line list, is logged and the method
        /// returns success.
        /// </summary>
        private Tuple<int, string, Object> ValidateIssue(StockIssue stockIssue)
        {
            try
            {
                if (stockIssue.StockIssueTypeId <= 0)
                {
                    return new Tuple<int, string, Object>(0, "Please Select  Issue Type", false);
                }
                if (stockIssue.StockIssueDetailDataList.Count < 1)
                {

                    return new Tuple<int, string, Object>(0, "Add Item to the list", false);
                }
                if (stockIssue.FirstAidId > 0 && stockIssue.FirstAidDetailId < 1)
                {
                    return new Tuple<int, string, Object>(0, "Select first Aid Detail", false);
                }
                foreach (StockIssueDetail item in stockIssue.StockIssueDetailDataList)
                {
                    string StockitemName = item.StockItemName;
                    decimal _ItemIssueQty = item.IssuedQuantity;
                    // decimal.ToString never returns an empty string, so this condition reduces to
                    // quantity <= 0.
                    if (!String.IsNullOrEmpty(_ItemIssueQty.ToString()) && _ItemIssueQty <= 0)
                    {
                        return new Tuple<int, string, Object>(0, "Issue Quantity must be greater than Zero For " + StockitemName + "", false);
                    }
                    else
                    {
                        // Only an empty-string batch fails here; a null BatchNo passes.
                        // SaveClicked later checks batch presence through IsBatchNoVisible
                        // instead.
                        if (item.IsBatchWiseTracking == true && item.BatchNo == "")
                        {
                            return new Tuple<int, string, Object>(0, "Batch not Valid for item " + StockitemName + "", false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string, Object>(1, "Success", true);
        }

        /// <summary>
        /// Searches issues through pStockIssGet within the session organisation and store location.
        /// The optional number, issue type and destination filters are sent as "" or 0 when they
        /// are not set. Dates are formatted by Common.ConvertDateToString before being sent as
        /// DateTime parameters.
        /// </summary>
        public async Task<DataSet> Search_Data(StockIssue stockIssue)
        {
            DataSet ds = new DataSet();
            try
            {
                // Uses the same destination-to-source-type mapping as SaveClicked: 1 gives 120, 2
                // gives 121, 3 gives 122, 5 gives 10170, and anything else gives 0.
                int tableId = 0;
                if (stockIssue.FirstAidId == 1)
                {
                    tableId = 120;
                }
                else if (stockIssue.FirstAidId == 2)
                {
                    tableId = 121;
                }
                else if (stockIssue.FirstAidId == 3)
                {
                    tableId = 122;
                }
                else if (stockIssue.FirstAidId == 5)
                {
                    tableId = 10170;
                }
                ds = await clConnObj.getDataSetAsync("sProcurement.pStockIssGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, !String.IsNullOrEmpty(stockIssue.RequestNumber) ? stockIssue.RequestNumber : ""),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(stockIssue.FromDate)),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(stockIssue.ToDate)),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    stockIssue.ddlSerchissueType > 0 ? clConnObj.GetSqlParam("@rStockIssuId", SqlDbType.Int, stockIssue.ddlSerchissueType.ToString()) : clConnObj.GetSqlParam("@rStockIssuId", SqlDbType.Int, 0),
                    clConnObj.GetSqlParam("@rOtherLocationSourceTypeId", SqlDbType.Int, tableId.ToString()),
                     stockIssue.DetailSearchDropDown > 0 ? clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.Int, stockIssue.DetailSearchDropDown.ToString()) : clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.Int, 0)
                    );

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        /// <summary>
        /// Loads issue lines as StockIssueDetail objects. Unlike GetStockIssue, it uses the OrgId
        /// carried by the argument, not the session. An exception yields an empty list.
        /// </summary>
        public async Task<List<StockIssueDetail>> GetStockIssueDetail(StockIssue StockIssueData)
        {
            List<StockIssueDetail> StockIssueList = new List<StockIssueDetail>();
            try
            {
                // Maps result columns to property names: StockIssueBatchId to StockBatchId,
                // IssueQuantity to IssuedQuantity and "Batch No" to BatchNo. customMapper is
                // called before the query, and each call goes through its own clConn from
                // clConnObj.
                Dictionary<string, string> dic = new Dictionary<string, string>()
                {
                    { "StockIssueBatchId","StockBatchId"},
                    {"IssueQuantity","IssuedQuantity"  },
                    {"Batch No","BatchNo"}
                };
                clConnObj.customMapper<StockIssueDetail>(dic);

                var result = await clConnObj.ExecuteSQLAsync<StockIssueDetail>("sProcurement.pStockIssueDetailGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, StockIssueData.Id.ToString()),
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, StockIssueData.Number));


                StockIssueList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockIssueList;
        }
        /// <summary>
        /// Reads request headers with pStockIssueRequestGet using the organisation and id carried
        /// by the argument.
        /// </summary>
        public async Task<DataSet> GetStockIssueRequests(StockIssueRequest StockIssueRequestData)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockIssueRequestGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueRequestData.orgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, StockIssueRequestData.Id.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Loads an issue return from two result sets: the first is mapped to IssueReturn as
        /// Object1 and the second to IssueReturnDetail as Object2. When Object1 is null, a new
        /// empty IssueReturn is returned. Unlike most methods here, errors are logged and rethrown.
        /// </summary>
        public async Task<IssueReturn> GetIssueReturn(IssueReturn issueReturnData)
        {
            IssueReturn IssueReturnData = new IssueReturn();
            try
            {
                List<MapItem> mapList = new List<MapItem>()
                {
                    new MapItem(typeof(IssueReturn), "ToList", "Object1"),
                    new MapItem(typeof(IssueReturnDetail), "ToList", "Object2")
                };

                dynamic returnRes = await clConnObj.ExecuteQueryMultipleAsync("sOrderEntry.pIssueReturnGet", CommandType.StoredProcedure, mapList,
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, issueReturnData.IssueReturnNumber));


                dynamic issueReturn = returnRes.Object1;
                dynamic IssueDetail = returnRes.Object2;

                if (issueReturn != null)
                {
                    // Each field is an explicit cast on a dynamic value, so a NULL or differently
                    // typed column makes the cast throw at run time. EmployeeId fills
                    // ParticipantSourceId, and the detail list is assigned as returned.
                    IssueReturnData = new IssueReturn
                    {
                        IssueReturnId = (long)issueReturn.IssueReturnId,
                        IssueReturnNumber = (string)issueReturn.IssueReturnNumber,
                        IssueReturnDate = (DateTime)issueReturn.IssueReturnDate,
                        ReturnedByName = (string)issueReturn.ReturnedByName,
                        Remarks = (string)issueReturn.Remarks,
                        ToStoreLocationId = (int)issueReturn.ToStoreLocationId,
                        CreatedUserId = (long)issueReturn.CreatedUserId,
                        Code = (string)issueReturn.Code,
                        ParticipantSourceId = (long)issueReturn.EmployeeId,
                        ReturnQuantity = (decimal)issueReturn.ReturnQuantity,
                        ReturnedQuantity = (decimal)issueReturn.ReturnedQuantity,
                        ItemCode = (string)issueReturn.ItemCode,
                        ItemName = (string)issueReturn.ItemName,
                        DispenseBatchId = (long)issueReturn.DispenseBatchId,
                        IssueReturnDetailId = (long)issueReturn.IssueReturnDetailId,
                        ItemId = (int)issueReturn.ItemId,
                        BatchId = (int)issueReturn.BatchId,

                        IssueReturnDetailDataList = IssueDetail
                    };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return IssueReturnData;
        }

        /// <summary>
        /// Returns the batch numbers of an item code in the session location. It lists
        /// non-discarded batches with a non-null number in the session organisation and store,
        /// whatever the item's tracking flag. An unknown code or an item with no batches gives an
        /// empty list. A null Code throws and is rethrown after logging.
        /// </summary>
        public async Task<List<string>> GetBatches(string Code)
        {
            List<string> BatchList = new List<string>();
            try
            {
                var Qry_Req = "Select * from sIp.tStockItemMaster where Code=@rStckItem  AND LocationId=@rLocationId";
                DataSet DS_New = await clConnObj.getDataSetAsync(Qry_Req, CommandType.Text,
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                   clConnObj.GetSqlParam("@rStckItem", SqlDbType.VarChar, Code.ToString().Trim()),
                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()));
                string Qry_Req_Batch = string.Empty;
                if (DS_New.Tables[0] != null && DS_New != null)
                {
                    if (DS_New.Tables[0].Rows.Count > 0)
                    {
                        var checkbatchWise = DS_New.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString();
                        Qry_Req_Batch = "Select Id,Number from sProcurement.tStockBatch where StockItemId =@rStockItemId" +
                                  "  and isnull(IsDiscard,0)=0  AND OrgId=@rOrgId AND StoreLocationId=@rStoreLocationId AND Number IS NOT NULL";
                        
                        // Rows[0][0] takes the first column of SELECT *, which this code treats as
                        // the item id.
                        DataSet Batch_Dataset = await clConnObj.getDataSetAsync(Qry_Req_Batch, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                             clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, DS_New.Tables[0].Rows[0][0].ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()));
                        if (Batch_Dataset != null && Batch_Dataset.Tables[0] != null)
                        {
                                if (Batch_Dataset.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow item in Batch_Dataset.Tables[0].Rows)
                                    {
                                        // Column 1 is Number in the SELECT list above, so only
                                        // batch numbers are returned, not their ids.
                                        BatchList.Add(item[1].ToString());
                                    }

                                }
                                else
                                {
                                    return BatchList;
                                }

                        }
                    }

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return BatchList;

        }
    }
}
