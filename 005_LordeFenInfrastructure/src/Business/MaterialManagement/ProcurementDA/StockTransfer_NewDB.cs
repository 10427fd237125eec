/*
 * Data access for stock transfers between store locations: dropdown and lookup queries, search and
 * load of saved transfers, spreadsheet import, and saving a new transfer. Queries run through
 * clOnnObj, which builds a new clConn from the injected connection strings. They scope rows by the
 * organisation, location, store location or user held in SecuritySession.UserProfile. Saving runs
 * ValidateTransfer, then ValidateBatchWise when a request number is given. It then resolves each
 * line's batch, serialises the lines to an XML string and hands it to a stored procedure whose
 * first result cell is mapped to a message. Most methods catch every exception, log it through
 * Serilog and return null, an empty result or a (0, "error", false) tuple instead of throwing.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;


namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Holds only the connection options, and every helper object is created on demand, so an
    /// instance carries no query state from one call to the next.
    /// </summary>
    public class StockTransfer_NewDB
    {

        /// <summary>
        /// Connection settings passed unchanged to each clConn and StockEnquiryDB this class
        /// creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString = default!;


        public StockTransfer_NewDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn, so a method that runs several queries creates several
        /// connection helpers, all from the same options.
        /// </summary>
        public clConn clOnnObj
        {
            get
            {
                return (new clConn(strConnectionString));
            }
        }
        /// <summary>
        /// Created fresh on each access with this class's connection options; only
        /// ExportStockItem_Click uses it.
        /// </summary>
        public StockEnquiryDB stockEnquiryDB
        {
            get
            {
                return new StockEnquiryDB(strConnectionString);
            }
        }

        /// <summary>
        /// Lists the current user's store locations within the session organisation and location,
        /// excluding the session's own StoreLocationId. SubLocationDropDown runs the same query
        /// without that exclusion. Returns null if the query throws.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> ToSubLocationDropDown()
        {
            try
            {
                var sSql = "select Id,Title from sIp.tStoreLocationMaster inner join sSecurity.tUserLocation on StoreLocationId = Id where UserId = @rUserId ANd IsObsolete = @rIsObsolete AND OrgId =@rOrgId AND LocationId = @rLocationId AND Id <> @rStoreLocationId";
                return (await clOnnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sSql, CommandType.Text,
                       clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                       clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                       clOnnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so callers receive null instead of an empty
                // list.
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Searches transfers through sProcurement.pStockTransGet. The input's CreatedDateTime is
        /// sent as the from date and RequestedDate as the to date, each cut to its date part in
        /// yyyy-MM-dd form. Returns null when the call throws, otherwise the list, which may be
        /// empty.
        /// </summary>
        public async Task<List<StockTransfer>> Search_Button_Click(StockTransfer stockTransfer)
        {

            List<StockTransfer> stockTransferList = new List<StockTransfer>();


            try
            {

                stockTransferList = (await clOnnObj.ExecuteSQLAsync<StockTransfer>("sProcurement.pStockTransGet", CommandType.StoredProcedure,
                 clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                 clOnnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, stockTransfer.Number),
                 clOnnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, stockTransfer.CreatedDateTime.ToString("yyyy-MM-dd")),
                 clOnnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, stockTransfer.RequestedDate.ToString("yyyy-MM-dd")),
                 clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                 )).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
            return stockTransferList;
        }

        /// <summary>
        /// Reads the title of the item's issue unit of measure, using StockItemCode as the stock
        /// item master Id. It then runs the batch-tracking lookup for the same item by name. Only
        /// the unit dataset is returned, and null is returned if the unit query throws.
        /// </summary>
        public async Task<DataSet> AddToListButton_Click(StockTransferDetail stockTransferDetailData)
        {

            try
            {

                var sSql = "select uom.Title from sFinanceCommon.tStockUomMaster uom  INNER JOIN sIp.tStockItemMaster sm on sm.IssueStockUomId =uom.id   Where uom.OrgId=@rOrgId and sm.Id=@rId";

                DataSet ds = await clOnnObj.getDataSetAsync(sSql, CommandType.Text,
                        clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rId", SqlDbType.Int, (stockTransferDetailData.StockItemCode).ToString()));


                // RowDataBound catches its own errors and returns null, so a failure there cannot
                // fail this method; its dataset is not returned.
                await StockTransferDetailGridView_RowDataBound(stockTransferDetailData);

                return ds;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads IsBatchWiseTracking for non-obsolete items matched by exact title in the session
        /// location; several items sharing a title give several rows. Returns null on failure.
        /// </summary>
        public async Task<DataSet> StockTransferDetailGridView_RowDataBound(StockTransferDetail stockTransferDetailData)
        {

            try
            {

                var sSql = "SELECT IsBatchWiseTracking FROM sIp.tStockItemMaster WHERE LocationId = @rLocationId AND IsObsolete=@rIsObsolete AND Title=@rname";

                return await clOnnObj.getDataSetAsync(sSql, CommandType.Text,
                        clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                        clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clOnnObj.GetSqlParam("@rname", SqlDbType.NVarChar, stockTransferDetailData.StockItemName));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Saves a transfer and returns (status, message, payload), where status is 1 only when the
        /// procedure's first result cell is "1". When validation fails, the payload is the
        /// validation tuple itself. On invalid batches or a caught exception it is false, and after
        /// the procedure runs it is the result DataSet.
        /// </summary>
        public async Task<Tuple<int, string, object>> Transfer_Add(StockTransferdata stockTransferDetailData)
        {
            try
            {

                var validationResult = ValidateTransfer(stockTransferDetailData);
                // ValidateTransfer stops at the first failing rule, so only one message reaches
                // the caller.
                if (!Convert.ToBoolean(validationResult.Item3))
                {
                    return new Tuple<int, string, object>(validationResult.Item1, validationResult.Item2, validationResult);
                }


                // A null or empty RequestNumber counts as 0 and skips the request batch check. A
                // non-numeric value throws and ends in the generic "error" result.
                if (!string.IsNullOrEmpty(stockTransferDetailData.RequestNumber) && Convert.ToInt32(stockTransferDetailData.RequestNumber) != 0)
                {
                    // Runs before any batch lookup below; the first line whose batch is missing
                    // ends the save with that line's message.
                    validationResult = await ValidateBatchWise(stockTransferDetailData);
                    if (!Convert.ToBoolean(validationResult.Item3))
                    {
                        return new Tuple<int, string, object>(validationResult.Item1, validationResult.Item2, validationResult);
                    }
                }

                string strDetailXML = string.Empty;
                // The lines are sent to the procedure as one XML string shaped like
                // <Root><StockTransferDetail .../>...</Root>, with every attribute value in single
                // quotes.
                System.Text.StringBuilder StrXmlDoc = new System.Text.StringBuilder();

                StrXmlDoc.Append("<Root>\r\n");
                string ssql = "";
                List<string> invalidBatchItems = new List<string>();

                // Every line is checked before returning, so all lines with a missing batch are
                // reported together, for example "Please Enter Valid Batch in Item(s): Gauze,
                // Saline". Lines with no batch add no XML element.
                foreach (StockTransferdata dr in stockTransferDetailData.StockTransferdataList)
                {
                    // Batch-tracked items need a batch with the exact Number. Untracked items
                    // match by Number when one is given, otherwise by any non-discarded batch of
                    // the item at the session store location.
                    if (dr.IsBatchWiseTracking)
                    {
                        ssql = "Select Id,ExpiryDate from sProcurement.tStockBatch where StockItemId= @rStockItemId and isnull(IsDiscard,0)=0 AND StoreLocationId= @rStoreLocationId AND OrgId=@rOrgid AND Number=@rNumber";
                    }
                    else
                    {
                        if (dr.Number != null && dr.Number != "")
                        {
                            ssql = "Select Id,ExpiryDate from  sProcurement.tStockBatch where StockItemId= @rStockItemId and isnull(IsDiscard,0)=0  AND StoreLocationId= @rStoreLocationId AND OrgId=@rOrgid AND Number=@rNumber";
                        }
                        else
                        {
                            ssql = "Select Id,ExpiryDate from sProcurement.tStockBatch where StockItemId=@rStockItemId and isnull(IsDiscard,0)=0 AND StoreLocationId=@rStoreLocationId AND OrgId=@rOrgid";
                        }
                    }

                    // Execute query
                    string BatchGridTextBox = dr.Number ==null ? "" :dr.Number;
                    // A null Number is sent as an empty string; the query without @rNumber does
                    // not refer to that parameter.
                    DataSet dataSet = await clOnnObj.getDataSetAsync(ssql, CommandType.Text,
                        clOnnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, dr.StockItemId.ToString()),
                        clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clOnnObj.GetSqlParam("@rOrgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, BatchGridTextBox.ToString()));

                    // Check if batch is invalid
                    if (dataSet != null && dataSet.Tables[0].Rows.Count == 0)
                    {
                        invalidBatchItems.Add(dr.StockItemName);
                        continue; // Skip this item but continue processing others
                    }
                    #region XMl

                    strDetailXML = "StockTransferDetail";
                    StrXmlDoc.Append("<" + strDetailXML + " ");
                    StrXmlDoc.Append(" StockItemId = '" + dr.StockItemId.ToString() + "'" + " ");
                    // SecurityElement.Escape turns &, <, >, double quote and apostrophe into
                    // entities. A name such as Child's Syrup is therefore written as Child&apos;s
                    // Syrup and cannot end the single-quoted attribute early.
                    StrXmlDoc.Append(" StockItemName = '" + System.Security.SecurityElement.Escape(dr.StockItemName) + "'" + " ");
                    StrXmlDoc.Append(" TransferredQuantity = '" + dr.TransferredQuantity.ToString() + "'" + " ");

                    //constructing the Xml
                    if (dr.Number != "" || dr.Number != null)
                    {
                        StrXmlDoc.Append(" ItemBatch = '" + System.Security.SecurityElement.Escape(dr.Number) + "'" + " ");
                    }
                    else
                    {
                        StrXmlDoc.Append(" ItemBatch = '" + "" + "'" + " ");
                    }
                    StrXmlDoc.Append(" RequestedQuantity = '" + dr.RequestedQuantity.ToString() + "'" + " ");
                    // Both branches write the same StockBatchId attribute, taken from the first
                    // batch row returned.
                    if (string.IsNullOrEmpty(stockTransferDetailData.RequestNumber) || Convert.ToInt32(stockTransferDetailData.RequestNumber) == 0)
                    {
                        StrXmlDoc.Append(" StockBatchId = '" + int.Parse(dataSet.Tables[0].Rows[0]["Id"].ToString()) + "'" + " ");

                    }
                    else
                    {
                        StrXmlDoc.Append("StockBatchId='" + int.Parse(dataSet.Tables[0].Rows[0]["Id"].ToString()) + "'" + " ");
                    }

                    // Check if expiry date exists and add accordingly
                    if (dataSet.Tables[0].Rows[0]["ExpiryDate"].ToString() != null && dataSet.Tables[0].Rows[0]["ExpiryDate"].ToString() != "")
                    {
                        StrXmlDoc.Append(" ExpiryDate = '" + DateTime.Parse(dataSet.Tables[0].Rows[0]["ExpiryDate"].ToString()).ToString("MM/dd/yyyy") + "'" + " ");
                    }
                    else
                    {
                        StrXmlDoc.Append(" ExpiryDate = '01-01-1900'");
                    }

                    // Close XML tag
                    StrXmlDoc.Append("/>\r\n");

                    #endregion
                }

                StrXmlDoc.Append("</Root>");

                // Handle invalid batch items
                if (invalidBatchItems.Count > 0)
                {
                    return new Tuple<int, string, object>(0, "Please Enter Valid Batch in Item(s): " + string.Join(", ", invalidBatchItems), false);
                }

                // Generate XML after processing all items
                strDetailXML = StrXmlDoc.ToString();


                // Sends the session org, location and user, the chosen from and to store
                // locations, the remark and the XML detail. A null or empty RequestNumber reaches
                // the procedure as request id 0, since Convert.ToInt32 of a null string gives 0.
                DataSet Ds_Result = await clOnnObj.getDataSetAsync
               ("[sProcurement].[pStockTransferAdd_New]", CommandType.StoredProcedure,
               clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clOnnObj.GetSqlParam("@rTransferredByName", SqlDbType.NVarChar, stockTransferDetailData.TransferredByName),
               clOnnObj.GetSqlParam("@rFromStoreLocationId", SqlDbType.Int, (stockTransferDetailData.FromLocationId).ToString()),
               clOnnObj.GetSqlParam("@rToStoreLocationId", SqlDbType.Int, (stockTransferDetailData.ToLocationId).ToString()),
               clOnnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, strDetailXML),
               clOnnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, stockTransferDetailData.Remark),
               clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
               clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, (SecuritySession.UserProfile.LocationId).ToString()),
               stockTransferDetailData.RequestNumber != "" ? clOnnObj.GetSqlParam("@rStockTransferRequestId", SqlDbType.Int, (Convert.ToInt32(stockTransferDetailData.RequestNumber)).ToString()) : clOnnObj.GetSqlParam("@rStockTransferRequestId", SqlDbType.Int, (0))
               );

                {


                    // The first cell of the first table is the overall result code, and 1 means
                    // the transfer was saved.
                    if (Ds_Result != null && Ds_Result.Tables[0].Rows.Count > 0 && Ds_Result.Tables[0].Rows[0][0].ToString() == "1")
                    {
                        return new Tuple<int, string, object>(1, "Saved Successfully", Ds_Result);
                    }
                    // Check for invalid execution results
                    if (Ds_Result != null && Ds_Result.Tables[0] != null && Ds_Result.Tables[0].Rows.Count > 0)
                    {
                        // For -101 or -102, every row is scanned, and its Result column files the
                        // row's StockItemName under one of two lists. With rows (-101, Gauze) and
                        // (-102, Saline), the message is the quantity sentence for Gauze, a
                        // newline, then the batch sentence for Saline.
                        if (Ds_Result.Tables[0].Rows[0][0].ToString() == "-101" || Ds_Result.Tables[0].Rows[0][0].ToString() == "-102")
                        {
                            List<string> transferQtyError = new List<string>();
                            List<string> batchNotExistsError = new List<string>();

                            foreach (DataRow row in Ds_Result.Tables[0].Rows)
                            {
                                if (row["Result"].ToString() == "-101")
                                {
                                    transferQtyError.Add(row["StockItemName"].ToString());
                                }
                                if (row["Result"].ToString() == "-102")
                                {
                                    batchNotExistsError.Add(row["StockItemName"].ToString());
                                }
                            }

                            // Construct the full error message
                            string errorMessage = string.Empty;
                            if (transferQtyError.Count > 0)
                            {
                                errorMessage += "Transfer quantity is greater than available quantity in: " + string.Join(", ", transferQtyError);
                            }
                            if (batchNotExistsError.Count > 0)
                            {
                                if (!string.IsNullOrEmpty(errorMessage))
                                {
                                    errorMessage += Environment.NewLine; // Add a line break between messages if both exist
                                }
                                errorMessage += "Batch not exists in this location: " + string.Join(", ", batchNotExistsError);
                            }

                            // Return combined error message
                            return new Tuple<int, string, object>(0, errorMessage, Ds_Result);
                        }
                    }
                    // -300 and -501 map to fixed messages. Any other code, an empty first table or
                    // a null DataSet ends in "Error on Saving".
                    if (Ds_Result != null && Ds_Result.Tables[0] != null && Ds_Result.Tables[0].Rows.Count > 0 && Ds_Result.Tables[0].Rows[0][0].ToString() == "-300")
                    {
                        return new Tuple<int, string, object>(0, "Prefix For Stock Transfer has not been created", Ds_Result);
                    }

                    if (Ds_Result != null && Ds_Result.Tables[0] != null && Ds_Result.Tables[0].Rows.Count > 0 && Ds_Result.Tables[0].Rows[0][0].ToString() == "-501")
                    {
                        return new Tuple<int, string, object>(0, "Status Quantity not match with Transaction closing Quantity", Ds_Result);
                    }
                    return new Tuple<int, string, object>(0, "Error on Saving", Ds_Result);



                }
            }
            catch (Exception ex)
            {
                // Any exception, including a non-numeric RequestNumber or an unparsable batch Id
                // or expiry date, is logged and reported as (0, "error", false).
                Log.Error(ex, ex.Message);
                return new Tuple<int, string, object>(0, "error", false);

            }
        }

        /// <summary>
        /// Synchronous checks in this order: from location set, to location set, the two differ,
        /// then every line's TransferredQuantity above zero. Returns at the first failure with
        /// Item3 false, so FromLocationId 5 and ToLocationId 5 give the "should not be same"
        /// message. An empty line list passes, and exceptions are not caught here.
        /// </summary>
        public Tuple<int, string, object> ValidateTransfer(StockTransferdata stockTransferDetailData)
        {
            if (stockTransferDetailData.FromLocationId <= 0)
            {
                return new Tuple<int, string, object>(0, "Select From Location", false);
            }

            if (stockTransferDetailData.ToLocationId <= 0)
            {
                return new Tuple<int, string, object>(0, "Select To Location", false);
            }

            if (stockTransferDetailData.FromLocationId == stockTransferDetailData.ToLocationId)
            {
                return new Tuple<int, string, object>(0, "From Location and To Location Should not be same", false);

            }
            if (stockTransferDetailData.StockTransferdataList.Count > 0)
            {
                foreach (StockTransferdata dr in stockTransferDetailData.StockTransferdataList)
                {
                    if (!(string.IsNullOrEmpty(dr.TransferredQuantity.ToString())))
                    {
                        if (dr.TransferredQuantity <= 0)
                        {
                            // The message names the line by ItemCode, not by StockItemName.
                            return new Tuple<int, string, object>(0, "Transfer Quantity must be greater than Zero For " + dr.ItemCode, false);
                        }
                    }
                }
            }
            return new Tuple<int, string, object>(1, "Success", true);

        }



        /// <summary>
        /// Runs one batch query per line and stops at the first line with no matching batch,
        /// returning (0, "Batch X not Valid for Item Name Y", false); otherwise it returns (1,
        /// "Success", true). Unlike the lookups in Transfer_Add, these queries do not filter out
        /// discarded batches. Database exceptions propagate to the caller, where Transfer_Add's
        /// catch handles them.
        /// </summary>
        public async Task<Tuple<int, string, object>> ValidateBatchWise(StockTransferdata stockTransferDetailData)
        {


            String sSql = "";
            StockTransferdata StockIssueDetailData = new StockTransferdata();
            List<StockTransferdata> stockIssueDetailList = new List<StockTransferdata>();

            if (stockTransferDetailData.StockTransferdataList.Count > 0)
            {
                foreach (StockTransferdata dr in stockTransferDetailData.StockTransferdataList)
                {
                    string BatchGridTextBox = dr.Number == null ? "" : dr.Number;
                    string StockitemName = dr.StockItemName;

                    // A given batch Number is enforced even for items without batch tracking. With
                    // neither tracking nor a Number, any batch of the item at the session store
                    // location is enough.
                    if (dr.IsBatchWiseTracking || !string.IsNullOrEmpty(BatchGridTextBox))
                    {

                        sSql = "Select Id from sProcurement.tStockBatch where StockItemId=@rStockItemId AND StoreLocationId=@rStoreLocationId AND OrgId=@rOrgid AND Number=@rNumber";

                    }
                    else
                    {
                        sSql = "Select Id from sProcurement.tStockBatch where StockItemId=@rStockItemId AND StoreLocationId=@rStoreLocationId AND OrgId=@rOrgid";
                    }


                    DataSet TblBatchDataset = await clOnnObj.getDataSetAsync(sSql, CommandType.Text,
                        clOnnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, (dr.StockItemId).ToString()),
                        clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clOnnObj.GetSqlParam("@rOrgid", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clOnnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, (BatchGridTextBox).ToString()));

                    // An empty first table fails the line; when no Number was given, the batch
                    // part of the message is blank.
                    if (TblBatchDataset.Tables[0] == null || TblBatchDataset == null || TblBatchDataset.Tables[0].Rows.Count <= 0)
                    {
                        return new Tuple<int, string, object>(0, "Batch " + BatchGridTextBox + " not Valid for Item Name  " + StockitemName, false);

                    }
                    if (TblBatchDataset.Tables[0] != null && TblBatchDataset != null && TblBatchDataset.Tables[0].Rows.Count > 0)
                    {
                        StockIssueDetailData.StockBatchId = Int32.Parse(TblBatchDataset.Tables[0].Rows[0]["Id"].ToString());
                    }

                    stockIssueDetailList.Add(StockIssueDetailData);

                }
            }
            return new Tuple<int, string, object>(1, "Success", true);
        }


        /// <summary>
        /// Reads a batch's available quantity, with NULL read as 0, only when the batch belongs to
        /// an item titled StockItemName; a mismatch gives an empty list. On failure the error is
        /// logged and the empty list is returned rather than null.
        /// </summary>
        public async Task<List<StockTransferDetail>> BatchDropDownList_SelectedIndexChanged(StockTransferDetail stockTransferDetailData)
        {
            List<StockTransferDetail> stockTransferDetailDataList = new();

            try
            {

                string sSql = "select isnull(SB.AvailableQuantity,0) as AvailableQuantity from sProcurement.tStockBatch SB inner join sIp.tStockItemMaster SI on SI.Id= SB.StockItemId  where SB.Id=@rBatchId and SI.Title=@rTitle";
                IEnumerable<StockTransferDetail> result = await clOnnObj.ExecuteSQLAsync<StockTransferDetail>(sSql, CommandType.Text,
                       clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clOnnObj.GetSqlParam("@rBatchId", SqlDbType.Int, stockTransferDetailData.StockBatchId.ToString()),
                        clOnnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, stockTransferDetailData.StockItemName));
                stockTransferDetailDataList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return stockTransferDetailDataList;
        }

        public async Task<List<StockStatus>> ExportStockItem_Click(StockStatus StockStatusData)
        {
            try
            {
                // Delegates the stock status search to StockEnquiryDB with the session
                // organisation; returns null on failure.
                return ((await stockEnquiryDB.GetStockStatusSearchData(SecuritySession.UserProfile.OrgId, StockStatusData))).ToList();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;

            }
        }
        /// <summary>
        /// Loads a saved transfer: the header tables come from pStockTransferGet, and the first
        /// detail table from pStockTransferDetailGet is added to the same DataSet under the name
        /// Table3. Returns null if either call fails.
        /// </summary>
        public async Task<DataSet> SelectButttonData(StockTransferdata stockTransferData)
        {

            DataSet ds = new DataSet();
            DataSet ds1 = new DataSet();
            try
            {

                ds = await clOnnObj.getDataSetAsync(
                    "[sProcurement].[pStockTransferGet]",
                    CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rId", SqlDbType.Int, stockTransferData.Id.ToString()),
                    clOnnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, stockTransferData.Number)
                    );

                ds1 = await clOnnObj.getDataSetAsync(
                    "sProcurement.pStockTransferDetailGet",
                     CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rId", SqlDbType.Int, stockTransferData.Id.ToString()),
                    clOnnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, stockTransferData.Number));

                // Copy is needed because a DataTable still owned by ds1 cannot be added to another
                // DataSet. The rename prevents Add from throwing if ds already holds a table of
                // the same name.
                DataTable Dt = ds1.Tables[0].Copy();
                Dt.TableName = "Table3";
                ds.Tables.Add(Dt);

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;

            }
            return ds;
        }

        /// <summary>
        /// Reads one transfer request by Id for the session organisation and store location. On
        /// failure the error is logged and the empty DataSet created above is returned, not null.
        /// </summary>
        public async Task<DataSet> GetStockTransferRequest(StockTransferRequest stockTransferData)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clOnnObj.getDataSetAsync(
                    "[sProcurement].[pStockTransferRequestGet]",
                    CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rId", SqlDbType.Int, stockTransferData.Id.ToString()),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }


        /// <summary>
        /// Validates the imported spreadsheet rows in ds.Tables[0] and records their resolved ids
        /// in dt. dt must have at least as many rows in the same order, since row i of dt receives
        /// the lookups for row i of ds. The first bad row ends the import with (0, message, false);
        /// on success the payload is a List&lt;StockTransferDetail&gt;.
        /// </summary>
        public async Task<Tuple<int, string, object>> Import(DataTable dt, DataSet ds)
        {

            List<StockTransferDetail> StockTransferDetailDataList = new List<StockTransferDetail>();
            // Count is incremented before each row is checked, so the first data row (i = 0) is
            // reported as Line No 2, the second as 3, and so on.
            int Count = 1;
            try
            {

                // If dt already has a column with one of these names, Add throws
                // DuplicateNameException and the import ends in the generic error tuple.
                dt.Columns.Add("StockItemId", typeof(int));
                dt.Columns.Add("IsBatchWiseTracking", typeof(bool));
                dt.Columns.Add("StockBatchId", typeof(int));
                dt.Columns.Add("UOM", typeof(string));

                var i = 0;
                while (i < ds.Tables[0].Rows.Count)
                {
                    var sRow = "";
                    Count++;
                    if (ds.Tables[0].Rows[i]["StockItemName"].ToString() == "")
                    {
                        return new Tuple<int, string, object>(0, "Enter Stock Item Name In Line No " + Count, false);
                    }
                    // TransferQuantity must parse as an int, so a value such as 12.5 is rejected
                    // even though it is later stored as a decimal.
                    if (ds.Tables[0].Rows[i]["TransferQuantity"].ToString() != "")
                    {
                        var numericTransferQty = 0;
                        if (!int.TryParse(ds.Tables[0].Rows[i]["TransferQuantity"].ToString(), out numericTransferQty))
                        {

                            return new Tuple<int, string, object>(0, "Tranfer Quantity must be integer in Line No " + Count, false);
                        }
                    }
                    else
                    {

                        return new Tuple<int, string, object>(0, "Please Enter Transfer Qty blank In Line No " + Count, false);
                    }

                    // The item is matched by trimmed title within the session location, and the
                    // first matching row supplies Id and IsBatchWiseTracking.
                    sRow = "Select * from sIp.tStockItemMaster where title=@rStckItem  AND LocationId=@rLocationId";

                    DataSet DS_New = await clOnnObj.getDataSetAsync(sRow, CommandType.Text,
                    clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clOnnObj.GetSqlParam("@rStckItem", SqlDbType.VarChar, (ds.Tables[0].Rows[i]["StockItemName"]).ToString().Trim()),
                     clOnnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, (SecuritySession.UserProfile.LocationId).ToString())
                    );
                    if (DS_New.Tables[0] != null && DS_New != null && DS_New.Tables[0].Rows.Count > 0)
                    {
                        // Strings are written into the typed columns and converted by the
                        // DataTable, so the tracking flag reads back as "True" or "False" in the
                        // check below.
                        dt.Rows[i]["StockItemId"] = DS_New.Tables[0].Rows[0]["Id"].ToString();
                        dt.Rows[i]["IsBatchWiseTracking"] = DS_New.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString();

                        string ssql = string.Empty;
                        // Batch-tracked items need the BatchNo from the file. Other items take the
                        // first non-discarded batch of the item at the session store location,
                        // whatever BatchNo holds.
                        if (dt.Rows[i]["IsBatchWiseTracking"].ToString() == "True")
                        {
                            ssql = "Select Id,Number from sProcurement.tStockBatch where StockItemId =@rStockItemId  and isnull(IsDiscard,0)=0  AND OrgId=@rOrgId AND StoreLocationId=@rStoreLocationId AND Number=@Number";
                        }
                        else
                        {
                            ssql = "Select Id,Number from sProcurement.tStockBatch where StockItemId =@rStockItemId  and isnull(IsDiscard,0)=0  AND OrgId=@rOrgId AND StoreLocationId=@rStoreLocationId";
                        }

                        DataSet Batch_Dataset = await clOnnObj.getDataSetAsync(ssql, CommandType.Text,
                        clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, (SecuritySession.UserProfile.StoreLocationId).ToString()),
                        clOnnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, (DS_New.Tables[0].Rows[0][0]).ToString()),
                         clOnnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, (SecuritySession.UserProfile.OrgId).ToString()),
                        clOnnObj.GetSqlParam("@Number", SqlDbType.VarChar, (ds.Tables[0].Rows[i]["BatchNo"]).ToString()),
                            clOnnObj.GetSqlParam("@rStckItem", SqlDbType.VarChar, (ds.Tables[0].Rows[i]["StockItemName"]).ToString().Trim()),
                     clOnnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, (SecuritySession.UserProfile.LocationId).ToString())
                    );

                        string strSQL1 = "Select UOM.Title from sFinanceCommon.tStockUomMaster UOM INNER JOIN sIp.tStockItemMaster SM ON SM.IssueStockUomId=UOM.Id   Where UOM.OrgId=@rOrgId ANd SM.Id=@Id";

                        DataSet ds11 = await clOnnObj.getDataSetAsync(strSQL1, CommandType.Text,
                       clOnnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, (SecuritySession.UserProfile.OrgId).ToString()),
                        clOnnObj.GetSqlParam("@Id", SqlDbType.BigInt, (DS_New.Tables[0].Rows[0]["Id"]).ToString()));
                        // A missing unit title leaves UOM as DBNull, which becomes an empty string
                        // when the detail objects are built below.
                        if (ds11 != null && ds11.Tables[0] != null && ds11.Tables[0].Rows.Count > 0)
                        {
                            dt.Rows[i]["UOM"] = ds11.Tables[0].Rows[0]["Title"].ToString();
                        }

                        // No matching batch row ends the import with that line number.
                        if (Batch_Dataset.Tables[0] != null && Batch_Dataset != null && Batch_Dataset.Tables[0].Rows.Count > 0)
                        {
                            dt.Rows[i]["StockBatchId"] = Batch_Dataset.Tables[0].Rows[0]["Id"].ToString();
                        }
                        else
                        {
                            return new Tuple<int, string, object>(0, "Enter Valid Batch In Line No " + Count, false);

                        }



                    }
                    else
                    {
                        return new Tuple<int, string, object>(0, "In line No " + Count + " Item Name for " + ds.Tables[0].Rows[i]["StockItemName"] + " not found", false);
                    }

                    i = i + 1;

                }

                // lookupTable keeps the resolved ids, while dt is pointed at the raw file rows.
                DataTable lookupTable = dt;
                dt = ds.Tables[0];
                for (int z = 0; z < ds.Tables[0].Rows.Count; z++)
                {
                    if (dt.Rows[z]["StockItemName"].ToString() == "")
                    {
                        return new Tuple<int, string, object>(0, "Remove blank entry from File In Line No " + Count, false);
                    }

                }
               
                DataTable myDataTable = ds.Tables[0];
                // Builds one StockTransferDetail per file row. Name, quantity and BatchNo come
                // from the file, while id, UOM, batch id and tracking flag come from the matching
                // lookupTable row. RequestedQuantity is always 0.
                for (int k = 0; k < myDataTable.Rows.Count; k++)
                {
                    StockTransferDetail taxrate = new StockTransferDetail();
                    StockTransferBatch stockTransferBatch = new StockTransferBatch();
                    taxrate.StockItemId = Convert.ToInt32(lookupTable.Rows[k]["StockItemId"].ToString());
                    taxrate.StockItemName = myDataTable.Rows[k]["StockItemName"].ToString();
                   
                    taxrate.UOM = lookupTable.Rows[k]["UOM"].ToString();
                    taxrate.RequestedQuantity = 0;
                    taxrate.TransferredQuantity = Convert.ToDecimal(myDataTable.Rows[k]["TransferQuantity"].ToString());
                    stockTransferBatch.Quantity = taxrate.TransferredQuantity;
                    taxrate.Number = myDataTable.Rows[k]["BatchNo"].ToString();
                    taxrate.StockBatchId = Convert.ToInt32(lookupTable.Rows[k]["StockBatchId"].ToString());
                    taxrate.IsBatchWiseTracking = Convert.ToBoolean(lookupTable.Rows[k]["IsBatchWiseTracking"].ToString());   
                    StockTransferDetailDataList.Add(taxrate);
                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new Tuple<int, string, object>(0, "error", false);
            }
            return new Tuple<int, string, object>(1, "Successfully ImportData", StockTransferDetailDataList);

        }

        /// <summary>
        /// Reads the field names configured for the StockTrnferNew import, ordered by ColumnIndex.
        /// Returns an empty DataSet if the query throws.
        /// </summary>
        public async Task<DataSet> GetValidData()
        {
            DataSet ds = new DataSet();
            try
            {
                string ssql = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName='StockTrnferNew' order by ColumnIndex";
                ds = await clOnnObj.getDataSetAsync(ssql, CommandType.Text);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// The store locations the current user is assigned to within the session's organisation and
        /// location, the user's own store location included. Returns null if the query fails.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> SubLocationDropDown()
        {
            try
            {
                var sSql = "select Id,Title from sIp.tStoreLocationMaster inner join sSecurity.tUserLocation on StoreLocationId = Id where UserId = @rUserId ANd IsObsolete = @rIsObsolete AND OrgId =@rOrgId AND LocationId = @rLocationId";
                return (await clOnnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sSql, CommandType.Text,
                       clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                       clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                       clOnnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                       clOnnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
    }
}
