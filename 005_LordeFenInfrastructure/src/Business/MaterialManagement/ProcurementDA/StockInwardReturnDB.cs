/*
 * Reads and writes stock inward requests and stock inward returns for procurement by calling
 * stored procedures through clConn. A request is created in three steps: its detail dictionary is
 * turned into XML, the add procedure returns the new id, and GetStockInwardRequest then reloads
 * the full request from two result sets. For returns, SaveClicked first runs ValidateForSave,
 * which checks each batch row against StockBatchQuantityCheck. It then writes the batch rows into
 * hand-built XML and turns the add procedure's status code into a message. Store location, user,
 * location and organisation mostly come from SecuritySession.UserProfile rather than from
 * arguments. Each method catches its own exceptions, logs them through Serilog and returns a
 * default, empty or failure value instead of throwing.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Holds no state besides the connection options, so one instance can serve any number of
    /// calls.
    /// </summary>
    public class StockInwardReturnDB
    {
        /// <summary>
        /// Injected options passed to every clConn this class creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public StockInwardReturnDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn from the stored options, so nothing is cached or shared
        /// between calls, or between two uses inside one method.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        #region Code related to Stock Inward Request for Return

        /// <summary>
        /// This method is used to create a Stock Inward Request
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="StockInwardRequestData"></param>
        /// <returns></returns>
        public async Task<StockInwardRequest> CreatedStockInwardRequest(int orgId, StockInwardRequest StockInwardRequestData)
        {
            // Stays null if the add call, the id parsing or the reload throws, so callers receive
            // null on any failure here.
            StockInwardRequest StockInwardRequestObject = null;
            try
            {
                // The detail dictionary is sent as one XML string built by
                // GetXmlForStockInwardRequestDetail. The call names @rId as the output parameter,
                // and its returned value comes back as the string id. A null RequestedByName is
                // sent as an empty string.
                string id = await clConnObj.ExecuteSQLScalarAsyncWithOutputParameter("[sProcurement].[pStockInwardRequestAdd]", CommandType.StoredProcedure, "@rId",
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rFromStoreLocationId", SqlDbType.Int, StockInwardRequestData.FromStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rReturnByName", SqlDbType.NVarChar, StockInwardRequestData.RequestedByName ?? ""),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, StockInwardRequestData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rStockInwardRequestXml", SqlDbType.NVarChar, GetXmlForStockInwardRequestDetail(StockInwardRequestData.StockInwardRequestDetailDictionary)),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, "10"),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, StockInwardRequestData.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, StockInwardRequestData.VendorId.ToString()));
                // The request is reloaded instead of returning the input, so the caller gets the
                // values the procedure assigned or joined, such as Number, CreatedDateTime and the
                // vendor code and title. Int64.Parse throws on a null or non-numeric id, and the
                // catch below then logs it.
                StockInwardRequestObject = await GetStockInwardRequest(orgId, Int64.Parse(id));
            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
            }
            return StockInwardRequestObject;
        }

        public async Task<StockInwardRequest> GetStockInwardRequest(int orgId, long StockInwardRequestId)
        {
            // Starts as an empty object, so a missing header row or a failure still yields a
            // non-null request with default values and no detail dictionary.
            StockInwardRequest StockInwardRequestObject = new StockInwardRequest();
            try
            {
                // Maps the procedure's first result set to StockInwardRequest rows as Object1 and
                // its second to detail rows as Object2. The list order must match the order in
                // which the procedure returns its result sets.
                List<MapItem> objMap = new()
                {
                    new(typeof(StockInwardRequest), "ToList", "Object1"),
                    new(typeof(StockInwardRequestDetail), "ToList", "Object2")
                };
                dynamic DynamicReportsData = await clConnObj.ExecuteQueryMultipleAsync("[sProcurement].[pStockInwardRequestGet]", CommandType.StoredProcedure, objMap,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, StockInwardRequestId.ToString())
                );
                // If several header rows come back, each one replaces the object and resets its
                // dictionary, so only the last row survives.
                foreach (var objReports in DynamicReportsData.Object1)
                {
                    StockInwardRequestObject = new StockInwardRequest()
                    {
                        Id = objReports.Id,
                        Number = objReports.Number,
                        FromStoreLocationId = objReports.FromStoreLocationId,
                        RequestedByName = objReports.RequestedByName,
                        CreatedDateTime = Convert.ToDateTime(objReports.CreatedDateTime),
                        StatusId = objReports.StatusId,
                        VendorId = objReports.VendorId,
                        VendorCode = objReports.VendorCode,
                        VendorTitle = objReports.VendorTitle
                    };

                    // Details can only be added after a header row has created this dictionary.
                    // With no header row, the first Add below throws and is logged, and the empty
                    // object is returned.
                    StockInwardRequestObject.StockInwardRequestDetailDictionary = new Dictionary<long, StockInwardRequestDetail>();
                }

                foreach (var Reps in DynamicReportsData.Object2)
                {
                    // Dates and the batch-tracking flag go through Convert because the dynamic row
                    // values are not typed as DateTime or bool.
                    StockInwardRequestDetail StockInwardrequestDetail = new()
                    {
                        Id = Reps.Id,
                        StockItemId = Reps.StockItemId,
                        RequestedQuantity = Reps.RequestedQuantity,
                        Remark = Reps.Remark,
                        UpdatedUserId = Reps.UpdatedUserId,
                        UpdatedDateTime = Convert.ToDateTime(Reps.UpdatedDateTime),
                        ItemCode = Reps.ItemCode,
                        ItemTitle = Reps.ItemTitle,
                        UomCode = Reps.UomCode,
                        UomTitle = Reps.UomTitle,
                        IssueStockUomId = Reps.IssueStockUomId,
                        IsBatchWiseTracking = Convert.ToBoolean(Reps.IsBatchWiseTracking)
                    };
                    // Details are keyed by their own Id. A repeated Id makes Dictionary.Add throw,
                    // which stops the loop with only the earlier details kept.
                    StockInwardRequestObject.StockInwardRequestDetailDictionary.Add(StockInwardrequestDetail.Id, StockInwardrequestDetail);
                }

            }
            catch (Exception ExceptionObj)
            {
                Log.Error(ExceptionObj, ExceptionObj.Message);
            }
            return StockInwardRequestObject;
        }

        /// <summary>
        /// Produces a StockInwardRequest root with one StockInwardRequestDetail child per entry,
        /// carrying the StockItemId, RequestedQuantity, Remark and UpdatedUserID attributes. The
        /// dictionary key itself is not written. For example, one entry with item 7 and quantity 2
        /// gives a single child whose StockItemId is "7" and RequestedQuantity is "2".
        /// </summary>
        private string GetXmlForStockInwardRequestDetail(IDictionary<long, StockInwardRequestDetail> StockInwardRequestDetailList)
        {
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                XmlNode xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, "StockInwardRequest", "");
                XmlNode xmlNodeItem = null;
                foreach (KeyValuePair<long, StockInwardRequestDetail> item in StockInwardRequestDetailList)
                {
                    // Values are set through XmlDocument attributes, so the document escapes any
                    // markup characters in Remark when InnerXml is produced.
                    xmlNodeItem = xmlDoc.CreateNode(XmlNodeType.Element, "StockInwardRequestDetail", "");
                    xmlNodeItem.Attributes.Append(xmlDoc.CreateAttribute("StockItemId"));
                    xmlNodeItem.Attributes["StockItemId"].Value = item.Value.StockItemId.ToString();
                    xmlNodeItem.Attributes.Append(xmlDoc.CreateAttribute("RequestedQuantity"));
                    xmlNodeItem.Attributes["RequestedQuantity"].Value = item.Value.RequestedQuantity.ToString();
                    xmlNodeItem.Attributes.Append(xmlDoc.CreateAttribute("Remark"));
                    // A null Remark is written as an empty attribute value.
                    xmlNodeItem.Attributes["Remark"].Value = item.Value.Remark?.ToString() ?? "";
                    xmlNodeItem.Attributes.Append(xmlDoc.CreateAttribute("UpdatedUserID"));
                    xmlNodeItem.Attributes["UpdatedUserID"].Value = item.Value.UpdatedUserId.ToString();
                    xmlNode.AppendChild(xmlNodeItem);
                }
                // The root is attached only after its children are filled. An empty dictionary
                // therefore still yields an empty StockInwardRequest element.
                xmlDoc.AppendChild(xmlNode);

            }
            catch (Exception ExceptionObj)
            {
                Log.Error(ExceptionObj, ExceptionObj.Message);
            }
            return xmlDoc.InnerXml;
        }

        #endregion

        #region Stock Inward Return (No. 8, 10, 13, 18, 28)

        #region No. 8

        /// <summary>
        /// This method is used to fetch the stock Inward return data
        /// </summary>
        /// <param name="StockInwardReturnData"></param>
        /// <returns></returns>
        public async Task<DataSet> GetStockInwardReturn(StockInwardReturn StockInwardReturnData)
        {
            // An empty DataSet is returned if the procedure call throws.
            DataSet ds = new DataSet();
            try
            {
                // Only Number comes from the argument; the store location is taken from the
                // signed-in user's session profile.
                SqlParameter[] objparam = { clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                                            clConnObj.GetSqlParam("@rNumber", (SqlDbType.NVarChar), StockInwardReturnData.Number),
                                            };
                ds = await clConnObj.getDataSetAsync("sProcurement.pStockInwardReturnDataGet", CommandType.StoredProcedure, objparam);
            }
            catch (Exception ExceptionObj)
            {
                Log.Error(ExceptionObj, ExceptionObj.Message);
            }
            return ds;
        }

        #endregion

        #region No. 10

        /// <summary>
        /// This method is used to validate on save
        /// </summary>
        /// <param name="StockInwardReturnData"></param>
        /// <returns></returns>
        public async Task<Tuple<int, string, bool>> ValidateForSave(StockInwardReturn StockInwardReturnData)
        {
            try
            {
                // Rejects before any database call when no inward number is chosen. Item1 is 0 and
                // Item3 is false in every failure tuple.
                if (string.IsNullOrEmpty(StockInwardReturnData.InwardNumber))
                {
                    return new Tuple<int, string, bool>(0, "Select Inward No", false);
                }
                // Stops at the first failing row, and each row costs one StockBatchQuantityCheck
                // round trip.
                foreach (var item in StockInwardReturnData.StockInwardReturnBatchDataList)
                {
                    long stockInwardBatchId = item.StockInwardBatchId;
                    // If the procedure returns no row, batchQuantityCheck is null. Reading
                    // StockItemName then throws, and the catch turns that into "Error on saving".
                    var batchQuantityCheck = await StockBatchQuantityCheck(stockInwardBatchId, SecuritySession.UserProfile.StoreLocationId);
                    // Rejects when this return plus earlier returns exceed what was received.
                    // Example: inward 10, already returned 6, new quantity 5 gives 11, which is
                    // more than 10, so the row is refused.
                    if (item.InwardQuantity < (item.Quantity + item.ReturnedQuantity))
                        return new Tuple<int, string, bool>(0, "Return Quantity Can not be Greater than Inward Quantity Of the Item : " + batchQuantityCheck.StockItemName, false);
                    // Also refuses a return larger than the batch's current available quantity at
                    // the session's store location.
                    if (batchQuantityCheck.AvailableQuantity < item.Quantity)
                        return new Tuple<int, string, bool>(0, "This Sublocation have not available Quantity of the Item : " + batchQuantityCheck.StockItemName, false);
                }
            }
            catch (Exception ExceptionObj)
            {
                Log.Error(ExceptionObj, ExceptionObj.Message);
                return new Tuple<int, string, bool>(0, "Error on saving", false);
            }
            // Reached only when every row passes, giving code 1 with Item3 true.
            return new Tuple<int, string, bool>(1, "Success", true);
        }

        /// <summary>
        /// This method is used to check the quantity of stock batch
        /// </summary>
        /// <param name="stockInwardBatchId"></param>
        /// <param name="storeLocationId"></param>
        /// <returns></returns>
        private async Task<StockInwardReturn> StockBatchQuantityCheck(long stockInwardBatchId, int storeLocationId)
        {
            // Replaced by the first row the procedure returns, or by null when it returns none.
            StockInwardReturn StockInwardReturnData = new();
            try
            {
                StockInwardReturnData = (await clConnObj.ExecuteSQLAsync<StockInwardReturn>("[sProcurement].[pStockBatchQuantityCheck]",
                    CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStockInwardBatchId", SqlDbType.BigInt, stockInwardBatchId.ToString()),
                                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, storeLocationId.ToString()))).FirstOrDefault();
            }
            catch (Exception ExceptionObj)
            {
                Log.Error(ExceptionObj, ExceptionObj.Message);
            }
            return StockInwardReturnData;
        }

        #endregion

        #region No. 13

        /// <summary>
        /// This method is used to Adds the stock return data to the database 
        /// </summary>
        /// <param name="stockInwardReturn"></param>
        /// <returns></returns>
        public async Task<Tuple<int, string, object>> SaveClicked(StockInwardReturn stockInwardReturn)
        {
            bool IsValidate = true;
            // Validation runs before the try block; ValidateForSave handles its own exceptions, so
            // a failure there still comes back as a tuple.
            Tuple<int, string, bool> validteData = await ValidateForSave(stockInwardReturn);
            IsValidate = validteData.Item3;
            try
            {
                if (IsValidate)
                {
                    string BatchXml = string.Empty;
                    StringBuilder sbBatchXml = new StringBuilder();

                    // The detail XML is built by string concatenation, so the free-text
                    // StockItemName goes through ReplaceSpecialChar before insertion.
                    sbBatchXml.Append("<Table>\r\n");
                    // An empty batch list skips the whole save and falls through to the generic
                    // "Error on saving" result at the end.
                    if (stockInwardReturn.StockInwardReturnBatchDataList.Count > 0)
                    {
                        int totalCount = 0;
                        int countQuantityZero = 0;
                        foreach (var item in stockInwardReturn.StockInwardReturnBatchDataList)
                        {
                            totalCount++;
                            decimal quantity = item.Quantity;
                            // Zero or negative rows are left out of the XML but counted, so the
                            // check after the loop can tell when every row was skipped.
                            if (quantity.ToString() == "" || quantity <= 0)
                            {
                                countQuantityZero++;
                                continue;
                            }

                            string RowName = "StockInwardReturnDetail";
                            sbBatchXml.Append("<" + RowName + " ");
                            sbBatchXml.Append("StockInwardBatchId= '" + item.StockInwardBatchId.ToString() + "' ");
                            sbBatchXml.Append("Quantity=' " + item.Quantity.ToString() + "' ");
                            sbBatchXml.Append("ReasonId=' " + item.ReasonId.ToString() + "' ");
                            sbBatchXml.Append("StockItemId=' " + item.StockItemId.ToString() + "' ");
                            // ToString on a null StockItemName throws here, and the outer catch
                            // then returns the generic save error.
                            sbBatchXml.Append("StockItemName=' " + ReplaceSpecialChar((item.StockItemName).ToString()) + "' ");
                            sbBatchXml.Append("StockBatchId=' " + item.StockBatchId.ToString() + "' ");
                            sbBatchXml.Append("/>");

                            sbBatchXml.Append("\r\n");
                        }
                        sbBatchXml.Append("</Table>");
                        // Example: three rows all with quantity 0 give totalCount 3 and
                        // countQuantityZero 3, so nothing is saved and the user is asked for a
                        // positive quantity.
                        if (totalCount == countQuantityZero)
                        {
                            return new Tuple<int, string, object>(0, "Please Enter More then zero Return Quantity", false);
                        }
                        BatchXml = sbBatchXml.ToString();

                        // User, location, organisation and source store location come from the
                        // session. Only the remark, the inward id, the return-by name and the
                        // batch XML come from the argument.
                        DataSet ds = await clConnObj.getDataSetAsync("sProcurement.pStockInwardReturnAdd_New", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, stockInwardReturn.Remark),
                                       clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                       clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, BatchXml),
                                       clConnObj.GetSqlParam("@rLocationId", (SqlDbType.Int), SecuritySession.UserProfile.LocationId.ToString()),
                                       clConnObj.GetSqlParam("@rOrgId", (SqlDbType.Int), SecuritySession.UserProfile.OrgId.ToString()),
                                       clConnObj.GetSqlParam("@rFromStoreLocationId", (SqlDbType.Int), SecuritySession.UserProfile.StoreLocationId.ToString()),
                                       clConnObj.GetSqlParam("@rStockInwardId", (SqlDbType.Int), stockInwardReturn.StockInwardId.ToString()),
                                       clConnObj.GetSqlParam("@rReturnByName", (SqlDbType.NVarChar), stockInwardReturn.ReturnByName));

                        // The first cell of the first row is a status code. 1 returns the whole
                        // DataSet as Item3, -300 and -501 map to their messages, and any other
                        // code falls through to the generic failure at the end.
                        if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                        {
                            if (ds.Tables[0].Rows[0][0].ToString() == "1")
                                return new Tuple<int, string, object>(1, "Saved Successfully", ds);
                            else if (ds.Tables[0].Rows[0][0].ToString() == "-300")
                                return new Tuple<int, string, object>(0, "Prefix for stock Inward return has not been created", false);
                            else if (ds.Tables[0].Rows[0][0].ToString() == "-501")
                                return new Tuple<int, string, object>(0, "Status Quantity not match with Transaction Closing Quantity", false);
                        }
                        else
                        {
                            return new Tuple<int, string, object>(0, "Error on loading data", false);
                        }
                    }
                }
                else
                {
                    // Passes the validation code and message through, with the boolean result
                    // boxed as the object item.
                    return new Tuple<int, string, object>(validteData.Item1, validteData.Item2, validteData.Item3);
                }
            }
            catch (Exception ExceptionObj)
            {
                Log.Error(ExceptionObj, ExceptionObj.Message);
            }
            // Reached after an exception, an empty batch list or an unrecognised status code.
            return new Tuple<int, string, object>(0, "Error on saving", false);
        }
        #endregion

        #region No. 18

        /// <summary>
        /// This method is used to search the stock return data
        /// </summary>
        /// <param name="number"></param>
        /// <param name="toDate"></param>
        /// <param name="fromDate"></param>
        /// <returns></returns>
        public async Task<DataSet> SearchClicked(string number, DateTime toDate, DateTime fromDate)
        {
            // An empty DataSet is returned if the search call throws.
            DataSet ds = new DataSet();
            try
            {
                SqlParameter[] objParam = {
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rNumber",SqlDbType.NVarChar,number),
                clConnObj.GetSqlParam("@rFromDate",SqlDbType.DateTime,fromDate.ToString("yyyy/MM/dd")),
                clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime,toDate.ToString("yyyy/MM/dd")),
                clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString())
                };
                ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockInwardReturnGet]", CommandType.StoredProcedure, objParam);
            }
            catch (Exception ExceptionObj)
            {
                Log.Error(ExceptionObj, ExceptionObj.Message);
            }
            return ds;
        }

        #endregion

        #region No. 28
        /// <summary>
        /// This method is used to fetch the stock Inward return data by Number
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="StoreLocationId"></param>
        /// <param name="Number"></param>
        /// <returns></returns>
        public async Task<List<StockInwardReturn>> GetStockInwardDataByNumber(long Id, int StoreLocationId, string Number)
        {
            List<StockInwardReturn> StockInwardReturnlDataList = new List<StockInwardReturn>();
            try
            {
                // Pairs the column name StockInwardDetailId with the property Id for the mapper.
                var MapItems = new Dictionary<string, string>()
                {
                    { "StockInwardDetailId","Id" }
                };
                clConnObj.customMapper<StockInwardReturn>(MapItems);
                StockInwardReturnlDataList = (await clConnObj.ExecuteSQLAsync<StockInwardReturn>("[sProcurement].[pStockInwardNumberGet]",
                    CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", (SqlDbType.BigInt), Id.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId", (SqlDbType.Int), StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, Number))).ToList();
                // No matching rows give null, while an exception gives an empty list, so callers
                // need to handle both results.
                if (StockInwardReturnlDataList.Count <= 0)
                {
                    return null;
                }
            }

            catch (Exception ExceptionObj)
            {
                Log.Error(ExceptionObj, ExceptionObj.Message);
            }
            return StockInwardReturnlDataList;
        }

        #endregion

        #endregion

        #region Helpers
        /// <summary>
        /// Rewrites ampersand, greater-than, double quote, less-than and apostrophe as tokens
        /// beginning with '#', so a name cannot end the single-quoted attribute or start markup in
        /// the hand-built XML.
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }
        #endregion
    }
}
