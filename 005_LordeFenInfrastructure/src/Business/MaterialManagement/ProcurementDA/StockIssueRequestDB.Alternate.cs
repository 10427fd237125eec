/*
 * Stores and reads stock issue requests by calling stored procedures through clConn. To create a
 * request, CreatedStockIssueRequest turns the detail dictionary into XML with
 * GetXmlForStockIssueRequestDetail, runs the add procedure, and reads back the new id from the
 * @rId output. It writes that id onto the caller's object and passes the object to
 * GetStockIssueRequests, which reloads the request as a DataSet. Other methods look up a stock
 * item, turn a request number into an id, read one request as an object, and search requests by
 * number and date range. Each public method catches exceptions, logs them through Serilog, and
 * returns its default value instead of throwing.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.OccudexBE.AdminMaster;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class StockIssueRequestDB
    {
        /// <summary>
        /// Injected connection settings, kept so a clConn can be built from them whenever one is
        /// needed.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region Protected Methods
        /// <summary>
        /// Execute the stored procedure to db connection
        /// </summary>
        private const string _CreatedStockIssueRequest = "[sProcurement].[pStockIssueRequestAdd]";
        /// <summary>
        /// Shared by GetStockIssueRequest, which maps the first row to an object, and by
        /// GetStockIssueRequests, which returns the raw DataSet.
        /// </summary>
        private const string _GetStockIssueRequest = "[sProcurement].[pStockIssueRequestGet]";
        /// <summary>
        /// The item lookup procedure is in the sIp schema, not sProcurement like the others.
        /// </summary>
        private const string _FetchStockIssueRequestDetailItemData = "[sIp].[pStockItemMasterGet]";
        private const string _FetchStockIssueRequestId = "[sProcurement].[pStockIssueRequestIdGet]";

        /// <summary>
        /// Gets the crt conn object.        
        /// </summary>
        /// <value>The CLN connection object.</value>
        private clConn clConnObj
        {
            // Builds a new clConn from the stored options on every access, so each use of
            // clConnObj in a method works on its own instance.
            get
            {

                return new clConn(strConnectionString);
            }
        }
        public StockIssueRequestDB(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Add StockIssue Request
        /// </summary>
        /// <param name="StockIssueRequestData">StockIssueRequestData.</param>
        public async Task<DataSet> CreatedStockIssueRequest(StockIssueRequest StockIssueRequestData)
        {
            // Holds the @rId output value as text until it is converted to the new request id.
            string action = "";
            // Starts as an empty DataSet, so a failure anywhere returns an empty set rather than
            // null.
            DataSet ds = new DataSet();
            try
            {
                // The third argument names @rId as the output parameter whose value is returned.
                // The detail XML is built before the procedure runs. Numeric fields are passed as
                // strings because GetSqlParam takes them in that form here.
                action = await clConnObj.ExecuteSQLScalarAsyncWithOutputParameter(_CreatedStockIssueRequest, CommandType.StoredProcedure, "@rId",
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueRequestData.orgId.ToString()),
                    clConnObj.GetSqlParam("@rFromStoreLocationId", SqlDbType.Int, StockIssueRequestData.FromStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rToDepartmentId", SqlDbType.Int, StockIssueRequestData.ToDepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rFirstAidId", SqlDbType.Int, StockIssueRequestData.FirstAidId.ToString()),
                    clConnObj.GetSqlParam("@rRequestedByName", SqlDbType.NVarChar, StockIssueRequestData.RequestedByName),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, StockIssueRequestData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rStockIssueRequestXml", SqlDbType.NVarChar, GetXmlForStockIssueRequestDetail(StockIssueRequestData.StockIssueRequestDetailDictionary)),
                    clConnObj.GetSqlParam("@rId", SqlDbType.VarChar, "10"));
                // Changes the caller's object; the reload on the next line depends on this id.
                // Output that is not numeric throws FormatException, the catch handles it, and the
                // empty DataSet is returned.
                StockIssueRequestData.Id = Convert.ToInt32(action);       
                // Reads the saved request back with the same org id and the new id.
                ds = await GetStockIssueRequests(StockIssueRequestData);             
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// use to fetch StockIssue Request DetailItem Data
        /// on related searched item
        /// </summary>
        /// <param name="StockIssueRequestData">StockIssueRequestData.</param>
        public async Task<StockIssueRequestDetail> FetchStockIssueRequestDetailItemData(StockIssueRequest StockIssueRequestData)
        {
            // Stays null when the lookup fails or returns no rows.
            StockIssueRequestDetail StockIssueRequestDetailObject = null;
            try
            {
                // Pairs the names Id, Code and Title with StockItemId, ItemCode and ItemTitle for
                // customMapper.
                Dictionary<string, string> mapper = new Dictionary<string, string>{
                    { "Id", "StockItemId"},
                    { "Code", "ItemCode"},
                    { "Title", "ItemTitle"},
                };
                clConnObj.customMapper<StockIssueRequestDetail>(mapper);
                // The wildcard search flag is fixed at 0. Store location and location narrow the
                // item lookup.
                IEnumerable<StockIssueRequestDetail> model = await clConnObj.ExecuteSQLAsync<StockIssueRequestDetail>(_FetchStockIssueRequestDetailItemData, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueRequestData.orgId.ToString()),
                   clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, StockIssueRequestData.ItemCode),
                   clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, StockIssueRequestData.ItemTitle),
                   clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.SmallInt, 0),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StockIssueRequestData.StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, StockIssueRequestData.LocationId.ToString()));
                // Only the first matching item is used; any further rows are ignored.
                StockIssueRequestDetailObject = model.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockIssueRequestDetailObject;
        }

        /// <summary>
        /// FetchStockIssueRequestId
        /// </summary>
        /// <param name="StockIssueRequestData">StockIssueRequestData.</param>
        public async Task<int> FetchStockIssueRequestId(StockIssueRequest StockIssueRequestData)
        {
            // Returned unchanged when the call or the conversion fails, so 0 signals that no id
            // was obtained.
            int StockIssueRequestId = 0;
            try
            {
                Dictionary<string, string> mapper = new Dictionary<string, string>{
                    { "Id", "StockIssueRequestId"},
                   
                };
                clConnObj.customMapper<int>(mapper);
                // Finds the id from the request number within the given org and store location.
                string action = await clConnObj.ExecuteSQLScalarAsync(_FetchStockIssueRequestId, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueRequestData.orgId.ToString()),
                    clConnObj.GetSqlParam("@rStockIssueRequestNumber", SqlDbType.NVarChar, StockIssueRequestData.StockIssueRequestNumber),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StockIssueRequestData.StoreLocationId.ToString())
                    );
                // A scalar that is not numeric throws here; the catch handles it and 0 is
                // returned.
                StockIssueRequestId = Convert.ToInt32(action);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockIssueRequestId;
        }

        /// <summary>
        /// Get StockIssue Request Details by StockIssue Request Id
        /// </summary>
        /// <param name="StockIssueRequestData">StockIssueRequestData.</param>
        public async Task<StockIssueRequest> GetStockIssueRequest(StockIssueRequest StockIssueRequestData)
        {
            // Returned as an empty object only if an exception occurs; when the query returns no
            // rows, FirstOrDefault makes the result null.
            StockIssueRequest StockIssueRequestObject = new StockIssueRequest();
            try
            {
                IEnumerable<StockIssueRequest> model = await clConnObj.ExecuteSQLAsync<StockIssueRequest>(_GetStockIssueRequest, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueRequestData.orgId.ToString()),
                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, StockIssueRequestData.Id.ToString()));
                StockIssueRequestObject = model.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockIssueRequestObject;
        }
        #endregion

        #region Private Methods
        #region To Read Name
        /// <summary>
        /// To Get Stock Issue Request Detail Xml
        /// </summary>
        /// <param name="StockIssueRequestDetailList">StockIssueRequestDetailList List.</param>
        public string GetXmlForStockIssueRequestDetail(IDictionary<int, StockIssueRequestDetail> stockIssueRequestDetailList)
        {
            // Builds the XML for @rStockIssueRequestXml. For example, one entry with StockItemId
            // 7, RequestedQuantity 2, Remark null and UpdatedUserId 5 gives
            // <StockIssueRequest><StockIssueRequestDetail StockItemId="7" RequestedQuantity="2"
            // Remark="" UpdatedUserID="5" /></StockIssueRequest>.
            XmlDocument doc = new XmlDocument();
            try
            {
                XmlNode StockIssueRequestElement = doc.CreateNode(XmlNodeType.Element, "StockIssueRequest", "");

                XmlNode StockIssueRequestDetailElement = null;
                // Only the dictionary values are written; the int keys never appear in the XML.
                // Elements follow the dictionary's enumeration order, and an empty dictionary
                // gives a root element with no children.
                foreach (KeyValuePair<int, StockIssueRequestDetail> detailData in stockIssueRequestDetailList)
                {
                    StockIssueRequestDetailElement = doc.CreateNode(XmlNodeType.Element, "StockIssueRequestDetail", "");
                    // Each attribute is created, appended, and then looked up by name to set its
                    // value. Because XML names are case-sensitive, the spelling must match what
                    // the procedure reads.
                    StockIssueRequestDetailElement.Attributes.Append(doc.CreateAttribute("StockItemId"));
                    StockIssueRequestDetailElement.Attributes["StockItemId"].Value = detailData.Value.StockItemId.ToString();
                    StockIssueRequestDetailElement.Attributes.Append(doc.CreateAttribute("RequestedQuantity"));
                    StockIssueRequestDetailElement.Attributes["RequestedQuantity"].Value = detailData.Value.RequestedQuantity.ToString();
                    StockIssueRequestDetailElement.Attributes.Append(doc.CreateAttribute("Remark"));
                    // A null Remark is written as an empty attribute value.
                    StockIssueRequestDetailElement.Attributes["Remark"].Value = detailData.Value.Remark?.ToString() ?? string.Empty;
                    // This attribute is spelled UpdatedUserID with a capital D, unlike the
                    // UpdatedUserId property it is read from.
                    StockIssueRequestDetailElement.Attributes.Append(doc.CreateAttribute("UpdatedUserID"));
                    StockIssueRequestDetailElement.Attributes["UpdatedUserID"].Value = detailData.Value.UpdatedUserId.ToString();
                    StockIssueRequestElement.AppendChild(StockIssueRequestDetailElement);
                }
                // The root is attached only after the loop finishes. If an exception is thrown
                // earlier, for example on a null dictionary, the document stays empty and its
                // OuterXml is returned.
                doc.AppendChild(StockIssueRequestElement);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return doc.OuterXml;
        }


        /// <summary>
        /// serachList.
        /// </summary>
        /// <param name="stockIssueRequest">stockIssueRequest.</param>
        public async Task<List<StockIssueRequest>> serachList(StockIssueRequest stockIssueRequest)
        {
            // Starts as an empty list, so a failed search returns no rows instead of null.
            List<StockIssueRequest> stockIssueRequestList = new List<StockIssueRequest>();
            try
            {
                // Org and store location come from SecuritySession.UserProfile, not from the
                // argument. Only the request number and dates are taken from stockIssueRequest,
                // and a null ReqNo is sent as an empty string.
                IEnumerable<StockIssueRequest> model = await clConnObj.ExecuteSQLAsync<StockIssueRequest>("sProcurement.pStockIssReqGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, stockIssueRequest.ReqNo??""),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Convert.ToDateTime(stockIssueRequest.FromDate).ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Convert.ToDateTime(stockIssueRequest.ToDate).ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rstorelocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                    );
                // Materializes the results so the returned list does not depend on the enumerable
                // from clConn.
                stockIssueRequestList = model.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return stockIssueRequestList;
        }

        /// <summary>
        /// Get StockIssue Request Details by StockIssue Request Id
        /// </summary>
        /// <param name="StockIssueRequestData">StockIssueRequestData.</param>
        public async Task<DataSet> GetStockIssueRequests(StockIssueRequest StockIssueRequestData)
        {
            // Returns every table the procedure produces, where GetStockIssueRequest keeps only
            // the first mapped row. An empty DataSet is returned on failure.
            DataSet ds = new DataSet();
            try
            {
                // Uses the same procedure and parameters as GetStockIssueRequest, so both methods
                // depend on orgId and Id being set on the argument.
                ds = await clConnObj.getDataSetAsync(_GetStockIssueRequest, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueRequestData.orgId.ToString()),
                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, StockIssueRequestData.Id.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #endregion
        #endregion
    }
}
