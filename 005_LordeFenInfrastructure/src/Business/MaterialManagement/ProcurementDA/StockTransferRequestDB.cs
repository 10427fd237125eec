/*
 * Data access for stock transfer requests, built on clConn calls to stored procedures and one
 * inline query. Creating a request turns its detail dictionary into an XML string, runs the add
 * procedure, and reloads the saved request by the id it returns. Other methods look up stock
 * items, request ids, destination store locations and search results, and add a detail line to an
 * in-memory request. Most methods log exceptions with Serilog and return an empty or default
 * result. LoadToLocationDropDownLists instead rethrows, and several methods read the org, user and
 * location ids from SecuritySession.UserProfile.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using LordeFen.Core.Business.FrontOfficeBE;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class StockTransferRequestDB
    {
        /// <summary>
        /// Connection options held so that a new clConn, or a new instance of this class, can be
        /// built on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public StockTransferRequestDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A property with `new`, so each read makes a new clConn; one method call may use several
        /// instances.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Each read makes a new instance that shares the same options; AddButtonClicked uses it
        /// for the item lookup.
        /// </summary>
        private StockTransferRequestDB _stockTransferRequestDB => new StockTransferRequestDB(strConnectionString);
        /// <summary>
        /// Returns the reloaded request and its new id. On an exception the DataSet stays empty;
        /// the id is 0 unless the failure came after the conversion.
        /// </summary>
        public async Task<Tuple<DataSet, int>> CreatedStockTransferRequest(int orgId, StockTransferRequest StockTransferRequestData)
        {
            string StockTransferRequestId = "";
            int requestId = 0;
            DataSet ds = new DataSet();
            try
            {
                clConn cl = this.clConnObj;
                var parameter = new[]
              {
                 clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId),
                 clConnObj.GetSqlParam("@rFromStoreLocationId",SqlDbType.Int, StockTransferRequestData.FromStoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@rToStoreLocationId",SqlDbType.Int, StockTransferRequestData.ToStoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@rRequestedByName",SqlDbType.NVarChar, StockTransferRequestData.RequestedByName?.ToString()?? ""),
                 clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt , StockTransferRequestData.CreatedUserId.ToString()),
                 clConnObj.GetSqlParam("@rStockTransferRequestXml",SqlDbType.NVarChar, await GetXmlForStockTransferRequestDetail(StockTransferRequestData.StockTransferRequestDetailDictionary)),
                 clConnObj.GetSqlParam("@rId",SqlDbType.Int,"10"),
              };

                // The procedure's id comes back as a string through the @rId output parameter.
                StockTransferRequestId = await cl.ExecuteSQLScalarAsyncWithOutputParameter("[sProcurement].[pStockTransferRequestAdd]", CommandType.StoredProcedure, "@rId", parameter);
                // If that string is not numeric, the resulting exception is caught below and
                // requestId stays 0.
                requestId = Convert.ToInt32(StockTransferRequestId);
                // The reload uses the request's From store location as the store location filter.
                ds = await GetStockTransferRequest(orgId, requestId, StockTransferRequestData.FromStoreLocationId);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Tuple.Create(ds, requestId);
        }
        /// <summary>
        /// Looks up one stock item for the given org, store location and location by code and
        /// title; AddButtonClicked passes an empty title.
        /// </summary>
        public async Task<StockTransferRequestDetail> FetchStockTransferRequestDetailItemData(int orgId, string ItemCode, string ItemTitle, int StoreLocationId, int LocationId)
        {
            StockTransferRequestDetail StockTransferRequestDetailObject = new StockTransferRequestDetail();
            try
            {
                // Pairs the names Code and Title with ItemCode and ItemTitle for customMapper,
                // which is called before the query runs.
                Dictionary<string, string> map = new Dictionary<string, string>
                {
                    { "Code", "ItemCode" },
                    { "Title","ItemTitle" },
                };
                clConnObj.customMapper<StockTransferRequestDetail>(map);
                // FirstOrDefault returns null when no row matches, so the caller gets null for
                // "not found". It gets a blank object only when an exception stops the assignment.
                StockTransferRequestDetailObject = (await clConnObj.ExecuteSQLAsync<StockTransferRequestDetail>("sIp.pStockItemMasterGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ItemCode),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ItemTitle),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.SmallInt, "0"),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockTransferRequestDetailObject;
        }
        /// <summary>
        /// Returns 0 on any caught failure. A null request number counts as one, because Trim is
        /// called on it.
        /// </summary>
        public async Task<int> FetchStockTransferRequestId(int orgId, string StockTransferRequestNumber, int storeLocationId)
        {
            int StockTransferRequestId = 0;
            try
            {
                StockTransferRequestId = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sProcurement.pStockTransferRequestIdGet", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                   clConnObj.GetSqlParam("@rStockTransferRequestNumber", SqlDbType.NVarChar, StockTransferRequestNumber.Trim()),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, storeLocationId)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockTransferRequestId;
        }
        /// <summary>
        /// Returns the procedure's result sets as they come back, or an empty DataSet if the call
        /// throws.
        /// </summary>
        public async Task<DataSet> GetStockTransferRequest(int orgId, int StockTransferRequestId, int storeLocationId)
        {
            DataSet ds = new DataSet();
            try
            {

                ds = await clConnObj.getDataSetAsync("[sProcurement].[pStockTransferRequestGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, StockTransferRequestId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, storeLocationId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Builds one StockTransferRequest root with a StockTransferRequestDetail child per entry.
        /// Each child has StockItemId, RequestedQuantity and Remark attributes; the dictionary keys
        /// are not written. An empty dictionary gives a root with no children.
        /// </summary>
        private async Task<string> GetXmlForStockTransferRequestDetail(IDictionary<int, StockTransferRequestDetail> stockTransferRequestDetailList)
        {
            XmlNode detailNode;
            XmlNode rootNode;
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                rootNode = xmlDoc.CreateNode(XmlNodeType.Element, "StockTransferRequest", "");
                detailNode = null;
                // The loop runs on a thread-pool task and is awaited, so an exception inside it
                // reaches the catch below.
                await Task.Run(() =>
                {
                    foreach (KeyValuePair<int, StockTransferRequestDetail> StockTransferRequest in stockTransferRequestDetailList)
                    {
                        detailNode = xmlDoc.CreateNode(XmlNodeType.Element, "StockTransferRequestDetail", "");
                        XmlAttribute attributeItemId = xmlDoc.CreateAttribute("StockItemId");
                        detailNode.Attributes.Append(attributeItemId);
                        detailNode.Attributes["StockItemId"].Value = StockTransferRequest.Value.StockItemId.ToString();
                        XmlAttribute attributeRequestedQty = xmlDoc.CreateAttribute("RequestedQuantity");
                        detailNode.Attributes.Append(attributeRequestedQty);
                        detailNode.Attributes["RequestedQuantity"].Value = StockTransferRequest.Value.RequestedQuantity.ToString();
                        XmlAttribute attributeReamrk = xmlDoc.CreateAttribute("Remark");
                        detailNode.Attributes.Append(attributeReamrk);
                        // A null remark is written as an empty attribute.
                        detailNode.Attributes["Remark"].Value = StockTransferRequest.Value.Remark ?? "";
                        rootNode.AppendChild(detailNode);
                    }
                    // The root joins the document only after the loop finishes. An exception
                    // mid-loop returns a document with no root and so no XML.
                    xmlDoc.AppendChild(rootNode);
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return xmlDoc.InnerXml;
        }
        /// <summary>
        /// Lists the store locations linked to the current user in the user's org and location,
        /// excluding obsolete ones and the user's current store location, ordered by title.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadToLocationDropDownLists()
        {
            try
            {
                // Every filter value is passed as a parameter, and all of them come from the
                // session profile.
                string query = "select Id,Title from sIp.tStoreLocationMaster inner join sSecurity.tUserLocation on StoreLocationId = Id where UserId = @rUserId ANd IsObsolete =  @rIsObsolete AND OrgId = @rOrgId AND LocationId = @rLocationId AND Id <> @rId Order by Title asc ";

                return (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the other methods, the exception is rethrown after logging, so callers
                // must handle it.
                throw;
            }
        }
        /// <summary>
        /// Searches requests by number and date range within the session's org and store location.
        /// Any exception, such as a null Number, yields an empty list.
        /// </summary>
        public async Task<List<StockTransferRequest>> SearchDatas(StockTransferRequest stockTransferRequest)
        {
            List<StockTransferRequest> stockTransferRequestList = new List<StockTransferRequest>();
            List<StockTransferRequest> ResultLists = new List<StockTransferRequest>();
            try
            {
                string pStockTransferRequestGet = "sProcurement.pStockTransferReqGet";
                stockTransferRequestList = (await clConnObj.ExecuteSQLAsync<StockTransferRequest>(pStockTransferRequestGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, stockTransferRequest.Number.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(stockTransferRequest.FromDate)),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Common.ConvertDateToString(stockTransferRequest.ToDate)),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()))).ToList();
                // Assigned only after the query succeeds, so a failure returns the empty list
                // created above.
                ResultLists = stockTransferRequestList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ResultLists;
        }
        /// <summary>
        /// Validates the item code on the request's current detail line and, if valid, adds a new
        /// line to StockTransferRequestDetailDictionary in place. The returned dictionary stays
        /// empty when the code is empty, the item is not found, or an exception occurs.
        /// </summary>
        public async Task<Dictionary<string, string>> AddButtonClicked(StockTransferRequest stockTransferRequest)
        {
            Dictionary<string, string> resultsDict = new Dictionary<string, string>();
            try
            {
                if (!string.IsNullOrEmpty(stockTransferRequest.StockTransferRequestDetail.ItemCode))
                {
                    StockTransferRequestDetail itemData = await _stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, stockTransferRequest.StockTransferRequestDetail.ItemCode.Trim(), "", SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                    if (itemData != null)
                    {
                        // Duplicate check: an exact, case-sensitive match of the raw entered code
                        // against each stored ItemCode. Stored codes come from the item master, so
                        // an input differing only in case is not caught here.
                        foreach (KeyValuePair<int, StockTransferRequestDetail> StockTransferRequestList in stockTransferRequest.StockTransferRequestDetailDictionary)
                        {
                            if (StockTransferRequestList.Value.ItemCode == stockTransferRequest.StockTransferRequestDetail.ItemCode)
                            {
                                // Returns at once with the single key ExistsRecord1; no line is
                                // added.
                                resultsDict.Add("ExistsRecord1", "Already Exists");
                                return resultsDict;
                            }
                        }

                        // The dictionary key is a random non-negative int. If it collides with an
                        // existing key, Add throws, and the exception is logged and an empty
                        // result returned.
                        Random random = new Random();
                        int randomNumber = random.Next();
                        StockTransferRequestDetail StockTransferRequestDetail = new StockTransferRequestDetail();
                        StockTransferRequestDetail.Id = randomNumber;
                        StockTransferRequestDetail.StockItemId = itemData.Id;
                        StockTransferRequestDetail.ItemCode = itemData.ItemCode;
                        // A null Remark on the entered line throws here, which is caught below
                        // with nothing added.
                        StockTransferRequestDetail.Remark = stockTransferRequest.StockTransferRequestDetail.Remark.Trim();
                        StockTransferRequestDetail.RequestedQuantity = stockTransferRequest.StockTransferRequestDetail.RequestedQuantity;
                        stockTransferRequest.StockTransferRequestDetailDictionary.Add(StockTransferRequestDetail.Id, StockTransferRequestDetail);

                        // The value is Dictionary's ToString, which gives its type name, so
                        // callers read the new entries from the mutated argument.
                        resultsDict.Add("Success", stockTransferRequest.StockTransferRequestDetailDictionary.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return resultsDict;
        }
    }
}
