/*
 * Reads and writes stock issue requests by calling SQL Server stored procedures through clConn,
 * passing each value as a SqlParameter built by GetSqlParam. Creation turns the request's item
 * dictionary into one XML string with GetXmlForStockIssueRequestDetail and sends it along with the
 * header fields. It reads the new id back through an output parameter, writes that id into the
 * passed object and then reloads the saved request as a DataSet through GetStockIssueRequests. The
 * other methods are single lookups or searches that map result rows to entity objects or lists.
 * Organisation and store scope come from the caller's argument, except in serachList, which takes
 * them from SecuritySession.UserProfile.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Text;
using System.Xml;
using System.Linq;
using System.Threading.Tasks;
using System.Security.Cryptography;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Data access for stock issue requests. Every public method except
    /// GetXmlForStockIssueRequestDetail catches and logs its own exceptions and returns an empty
    /// or default value instead of throwing.
    /// </summary>
    public class StockIssueRequestDB
    {
        /// <summary>
        /// Injected connection settings, kept only so that clConnObj can build a connection helper
        /// from them on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Stored procedure names used by the methods below; the Get procedure is shared by
        /// GetStockIssueRequest, which maps rows to objects, and GetStockIssueRequests, which
        /// returns raw result sets.
        /// </summary>
        private const string _CreatedStockIssueRequest = "[sProcurement].[pStockIssueRequestAdd]";
        private const string _GetStockIssueRequest = "[sProcurement].[pStockIssueRequestGet]";
        private const string _FetchStockIssueRequestDetailItemData = "[sIp].[pStockItemMasterGet]";
        private const string _FetchStockIssueRequestId = "[sProcurement].[pStockIssueRequestIdGet]";
        private const string _pGetStockStatusForStockIssueRequest = "[sProcurement].[pGetStockStatusForStockIssueRequest]";

        /// <summary>
        /// The options object is stored as given; no connection is opened here.
        /// </summary>
        public StockIssueRequestDB(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn from the stored options on every access, so each GetSqlParam call
        /// and each execute call in a method goes through its own instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Saves a new request with its item lines and returns the saved request as a DataSet, or
        /// an empty DataSet if any step fails.
        /// </summary>
        public async Task<DataSet> CreatedStockIssueRequest(StockIssueRequest StockIssueRequestData)
        {
            // Despite the name, this holds the value read back from the @rId output parameter,
            // which is the new request id.
            string strErrMessages = "";
            DataSet ds = new DataSet();
            try
            {
                // The detail XML is built while the parameter array is assembled, before the
                // procedure runs, so an error while building it reaches the catch below and the
                // procedure is never called. The last parameter names the output parameter, and
                // its value "10" is the initial string handed to GetSqlParam for it.
                strErrMessages = await clConnObj.ExecuteSQLScalarAsyncWithOutputParameter(_CreatedStockIssueRequest,
                                                                                CommandType.StoredProcedure, "@rId",
                                                                                 new SqlParameter[] {
                                                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, StockIssueRequestData.orgId.ToString()),
                                                                                        clConnObj.GetSqlParam("@rFromStoreLocationId", SqlDbType.Int, StockIssueRequestData.FromStoreLocationId.ToString()),
                                                                                        clConnObj.GetSqlParam("@rToDepartmentId", SqlDbType.Int, StockIssueRequestData.ToDepartmentId.ToString()),
                                                                                        clConnObj.GetSqlParam("@rFirstAidId", SqlDbType.Int, StockIssueRequestData.FirstAidId.ToString()),
                                                                                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, StockIssueRequestData.SourceTypeId.ToString()),
                                                                                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.Int, StockIssueRequestData.SourceId.ToString()),
                                                                                        clConnObj.GetSqlParam("@rRequestedByName", SqlDbType.NVarChar, StockIssueRequestData.RequestedByName),
                                                                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, StockIssueRequestData.CreatedUserId.ToString()),
                                                                                        clConnObj.GetSqlParam("@rStockIssueRequestXml", SqlDbType.NVarChar, GetXmlForStockIssueRequestDetail(StockIssueRequestData.StockIssueRequestDetailDictionary)),
                                                                                        clConnObj.GetSqlParam("@rId", SqlDbType.VarChar, "10")
                                                                                  });
                // Overwrites the caller's Id with the new id, which the reload below relies on. A
                // null output gives 0 through Convert.ToInt32, and a non-numeric one throws and
                // ends in the catch with an empty DataSet.
                StockIssueRequestData.Id = Convert.ToInt32(strErrMessages);
                // Reloads the request just created, using the caller's orgId and the id that was
                // just written.
                ds = await GetStockIssueRequests(StockIssueRequestData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Looks up one stock item by organisation, code, title, store location and location, and
        /// returns the first matching row or null when nothing matches or an error is logged.
        /// </summary>
        public async Task<StockIssueRequestDetail> FetchStockIssueRequestDetailItemData(StockIssueRequest StockIssueRequestData)
        {
            StockIssueRequestDetail StockIssueRequestDetailObject;
            StockIssueRequestDetailObject = null;
            try
            {

                // Column mapping pairs handed to customMapper for StockIssueRequestDetail before
                // the query.
                Dictionary<string, String> myDict = new Dictionary<string, string>();
                myDict.Add("Id", "StockItemId");

                myDict.Add("Code", "ItemCode");
                myDict.Add("Title", "ItemTitle");
                clConnObj.customMapper<StockIssueRequestDetail>(myDict);

                var StockIssueRequestDetailIEObject = await clConnObj.ExecuteSQLAsync<StockIssueRequestDetail>(_FetchStockIssueRequestDetailItemData,
                                                                                CommandType.StoredProcedure,
                                                                                  new SqlParameter[] {
                                                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueRequestData.orgId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,StockIssueRequestData.ItemCode),
                                                                                       clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,StockIssueRequestData.ItemTitle),
                                                                                       clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.SmallInt, 0),
                                                                                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,StockIssueRequestData.StoreLocationId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, StockIssueRequestData.LocationId.ToString())
                                                                                  });
                // Only the first row is kept; any further matches are dropped.
                StockIssueRequestDetailObject = StockIssueRequestDetailIEObject.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockIssueRequestDetailObject;
        }

        /// <summary>
        /// Resolves a request number within an organisation and store location to its numeric id.
        /// </summary>
        public async Task<int> FetchStockIssueRequestId(StockIssueRequest StockIssueRequestData)
        {
            int StockIssueRequestId;
            StockIssueRequestId = 0;
            try
            {

                Dictionary<string, String> myDict = new Dictionary<string, string>();
                myDict.Add("Id", "StockIssueRequestId");
                clConnObj.customMapper<int>(myDict);

                var strStockIssueRequestId = await clConnObj.ExecuteSQLScalarAsync(_FetchStockIssueRequestId,
                                                                                CommandType.StoredProcedure,
                                                                                  new SqlParameter[] {
                                                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueRequestData.orgId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rStockIssueRequestNumber", SqlDbType.NVarChar,StockIssueRequestData.StockIssueRequestNumber),
                                                                                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StockIssueRequestData.StoreLocationId.ToString())
                                                                                  });
                // Convert.ToInt32 turns a null scalar into 0. A value it cannot convert throws and
                // ends in the catch, so 0 is returned both when nothing matches and when an error
                // is logged.
                StockIssueRequestId = Convert.ToInt32(strStockIssueRequestId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockIssueRequestId;
        }

        /// <summary>
        /// Loads a single request by organisation and id.
        /// </summary>
        public async Task<StockIssueRequest> GetStockIssueRequest(StockIssueRequest StockIssueRequestData)
        {
            // The blank object is returned only when the query throws; if the query succeeds but
            // finds no row, FirstOrDefault below replaces it with null. A caller therefore gets
            // null for a missing id and a blank object after an error.
            StockIssueRequest StockIssueRequestObject = new StockIssueRequest();
            try
            {
                var StockIssueRequestIEObject = await clConnObj.ExecuteSQLAsync<StockIssueRequest>(_GetStockIssueRequest,
                                                                                CommandType.StoredProcedure,
                                                                                  new SqlParameter[] {
                                                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueRequestData.orgId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rId", SqlDbType.Int, StockIssueRequestData.Id.ToString())
                                                                                  }
                  );
                StockIssueRequestObject = StockIssueRequestIEObject.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockIssueRequestObject;
        }

        /// <summary>
        /// Returns the stock status rows that match the search filter, or an empty list on error;
        /// all eight filter values come from the search object, including the user and organisation
        /// ids.
        /// </summary>
        public async Task<List<StockStatusForStockIssueRequest>> GetStockStatusForStockIssueRequest(StockStatusForStockIssueRequestSearch StockStatusForStockIssueRequestSearch)
        {
            List<StockStatusForStockIssueRequest> StockIssueRequestObject = new List<StockStatusForStockIssueRequest>();
            try
            {
                var StockIssueRequestIEObject = await clConnObj.ExecuteSQLAsync<StockStatusForStockIssueRequest>(_pGetStockStatusForStockIssueRequest,
                                                                                CommandType.StoredProcedure,
                                                                                  new SqlParameter[] {
                                                                                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, StockStatusForStockIssueRequestSearch.LocationId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.Int, StockStatusForStockIssueRequestSearch.StorelocationId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rMainGroupId", SqlDbType.Int, StockStatusForStockIssueRequestSearch.MainGroupId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rSubGroupId", SqlDbType.Int, StockStatusForStockIssueRequestSearch.SubGroupId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rOtherLocationSourceTypeId", SqlDbType.SmallInt, StockStatusForStockIssueRequestSearch.OtherLocationSourceTypeId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.Int, StockStatusForStockIssueRequestSearch.OtherLocationSourceId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, StockStatusForStockIssueRequestSearch.UserId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, StockStatusForStockIssueRequestSearch.OrgId.ToString())
                                                                                  }
                  );
                // Materialises the results so that the list returned is independent of the
                // enumerable the helper produced.
                StockIssueRequestObject = StockIssueRequestIEObject.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockIssueRequestObject;
        }

        /// <summary>
        /// Serialises the item lines into a single StockIssueRequest root element with one
        /// StockIssueRequestDetail child per dictionary value. Dictionary keys are not written. For
        /// example, one entry with StockItemId 5, RequestedQuantity 2, no remark and UpdatedUserId
        /// 7 yields a root containing one child with StockItemId="5" RequestedQuantity="2"
        /// Remark="" UpdatedUserID="7". An empty dictionary yields an empty root element.
        /// </summary>
        public string GetXmlForStockIssueRequestDetail(IDictionary<int, StockIssueRequestDetail> stockIssueRequestDetailList)
        {
            XmlDocument xmlStockIssueRequestDetailDoc = new XmlDocument();
            try
            {
                XmlNode StockIssueRequestDetailNode = xmlStockIssueRequestDetailDoc.CreateNode(XmlNodeType.Element, "StockIssueRequest", "");

                StringBuilder strStockIssueRequestDetail = new StringBuilder();

                XmlNode StockIssueRequestDetailParameters = null;

                // A null dictionary throws here, and the exception is logged and rethrown by the
                // catch below.
                foreach (KeyValuePair<int, StockIssueRequestDetail> kv in stockIssueRequestDetailList)
                {

                    // Each attribute is first appended empty and then filled by looking it up by
                    // name in the node's attribute collection.
                    StockIssueRequestDetailParameters = xmlStockIssueRequestDetailDoc.CreateNode(XmlNodeType.Element, "StockIssueRequestDetail", "");
                    StockIssueRequestDetailParameters.Attributes.Append(xmlStockIssueRequestDetailDoc.CreateAttribute("StockItemId"));
                    StockIssueRequestDetailParameters.Attributes["StockItemId"].Value = kv.Value.StockItemId.ToString();


                    StockIssueRequestDetailParameters.Attributes.Append(xmlStockIssueRequestDetailDoc.CreateAttribute("RequestedQuantity"));
                    StockIssueRequestDetailParameters.Attributes["RequestedQuantity"].Value = kv.Value.RequestedQuantity.ToString();

                    StockIssueRequestDetailParameters.Attributes.Append(xmlStockIssueRequestDetailDoc.CreateAttribute("Remark"));
                    // A null remark is written as an empty attribute so that the attribute is
                    // always present.
                    StockIssueRequestDetailParameters.Attributes["Remark"].Value = kv.Value.Remark?.ToString() ?? "";


                    // The attribute name is written with a capital ID, while the property read for
                    // its value is UpdatedUserId.
                    StockIssueRequestDetailParameters.Attributes.Append(xmlStockIssueRequestDetailDoc.CreateAttribute("UpdatedUserID"));
                    StockIssueRequestDetailParameters.Attributes["UpdatedUserID"].Value = kv.Value.UpdatedUserId.ToString();


                    StockIssueRequestDetailNode.AppendChild(StockIssueRequestDetailParameters);

                }

                // The root is attached to the document only after all children are added; OuterXml
                // then returns the whole tree as one string.
                xmlStockIssueRequestDetailDoc.AppendChild(StockIssueRequestDetailNode);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            // If building fails, the error is logged and rethrown, so no request is created
            // without its item lines.
            return xmlStockIssueRequestDetailDoc.OuterXml;
        }

        /// <summary>
        /// Searches requests by number and date range within the signed-in user's organisation and
        /// store location; an empty list is returned when nothing matches or on error.
        /// </summary>
        public async Task<List<StockIssueRequest>> serachList(StockIssueRequest stockIssueRequest)
        {
            List<StockIssueRequest> stockIssueRequestList = new List<StockIssueRequest>();
            try
            {
                var stockIssueRequestIEList = await clConnObj.ExecuteSQLAsync<StockIssueRequest>("sProcurement.pStockIssReqGet",
                                                        CommandType.StoredProcedure,
                                                        new SqlParameter[] {
                                                               clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                               clConnObj.GetSqlParam("@rNumber",System.Data.SqlDbType.NVarChar, stockIssueRequest.ReqNo?? ""),
                                                               clConnObj.GetSqlParam("@rFromDate",System.Data.SqlDbType.DateTime,Convert.ToDateTime(stockIssueRequest.FromDate).ToString("yyyy/MM/dd")),
                                                               clConnObj.GetSqlParam("@rToDate",System.Data.SqlDbType.DateTime, Convert.ToDateTime(stockIssueRequest.ToDate).ToString("yyyy/MM/dd")),
                                                               clConnObj.GetSqlParam("@rstorelocationId",System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                                                        });
                 stockIssueRequestList = stockIssueRequestIEList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return stockIssueRequestList;
        }



        /// <summary>
        /// Runs the same Get procedure as GetStockIssueRequest but returns every result set as a
        /// DataSet; CreatedStockIssueRequest uses it to return the request it just saved.
        /// </summary>
        public async Task<DataSet> GetStockIssueRequests(StockIssueRequest StockIssueRequestData)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync(_GetStockIssueRequest,
                                                                               CommandType.StoredProcedure,
                                                                                  new SqlParameter[] {
                                                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StockIssueRequestData.orgId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rId", SqlDbType.Int, StockIssueRequestData.Id.ToString())
                                                                                  }
                 );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On error this returns the empty DataSet created above rather than null.
            return ds;
        }
    }
}
