/*
 * Reads and writes asset adjustment records through three stored procedures in the
 * sAssetManagement schema. The two read methods first pass the same four alias pairs to
 * customMapper. They then turn the rows of either a filtered search or a lookup by adjustment
 * number into AssetAdjustmentDetail lists. SaveAssetAdjustmentData flattens the detail lines into
 * one XML string and sends it to the add procedure together with the header values, then returns
 * the string the output-parameter call yields. Every method logs a failure through Serilog and
 * rethrows it, so callers still receive the original exception.
 */
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System.Text;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Xml;
using Microsoft.Extensions.Options;

namespace LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA
{
    /// <summary>
    /// Keeps only the injected connection options between calls; each database step builds its own
    /// clConn from them, so no clConn instance is held as state.
    /// </summary>
    public class AssetAdjustmentDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        const string _GetAssetAdjustmentList = "[sAssetManagement].[pAssetAdjustmentSearchGet]";
        const string _SaveAssetAdjustmentData = "[sAssetManagement].[pAssetAdjustmentAdd]";
        const string _GetAssetAdjustmentDataByNumber = "[sAssetManagement].[pAssetAdjustmentGet]";

        public AssetAdjustmentDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every read, so the customMapper call and the query that follows
        /// it in one method run on two separate instances created from the same options.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }


        /// <summary>
        /// Filters adjustments by store location, organisation, date range, location, category,
        /// asset tag and asset name. Both dates pass through Common.ConvertDateToString before
        /// binding. LocationId and CategoryId arrive as ints but are bound as VarChar. AssetTag and
        /// AssetName are passed exactly as given, including null.
        /// </summary>
        public async Task<List<AssetAdjustmentDetail>> GetAssetAdjustmentListData(int orgId, int StoreLocationId, DateTime FromDate, DateTime ToDate,int LocationId,int CategoryId,string AssetTag, string AssetName)
        {
            List<AssetAdjustmentDetail> _assetdetailData = new List<AssetAdjustmentDetail>();
            try
            {
                var _aliases = new Dictionary<string, string>
              {
                {"StoreLocation", "LocationCode"},
                {"Description","AssetName"},
                 {"ModelNumber","ModelNo"},
                {"AssetTag","AssetCode"} };


                // Hands the alias pairs for AssetAdjustmentDetail to customMapper before the query
                // is run.
                clConnObj.customMapper<AssetAdjustmentDetail>(_aliases);

                // ToList materialises the awaited rows, so a search that matches nothing returns
                // an empty list rather than null.
                _assetdetailData = (await clConnObj.ExecuteSQLAsync<AssetAdjustmentDetail>(_GetAssetAdjustmentList, System.Data.CommandType.StoredProcedure,
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                            clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int,StoreLocationId.ToString()),
                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString()),
                                                              clConnObj.GetSqlParam("@rFromDate",System.Data.SqlDbType.DateTime,Common.ConvertDateToString(FromDate)),
                                                              clConnObj.GetSqlParam("@rToDate",System.Data.SqlDbType.DateTime,Common.ConvertDateToString(ToDate)),
                                                              clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.VarChar, LocationId.ToString()),
                                                              clConnObj.GetSqlParam("@rCategoryId", System.Data.SqlDbType.VarChar, CategoryId.ToString()),
                                                              clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, AssetTag),
                                                              clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, AssetName)}))
                                    .ToList();
            }
            catch (Exception ex)
            {
                // A bare throw after logging keeps the original stack trace for the caller.
                Log.Error(ex, ex.Message);
                throw;
            }
            return _assetdetailData;
        }
        /// <summary>
        /// Fetches the detail rows of one adjustment by its number within an organisation. A null
        /// AssetAdjustmentNumber makes the ToString call throw, and that exception is logged and
        /// rethrown like any other.
        /// </summary>
        public async Task<List<AssetAdjustmentDetail>> GetAssetAdjustmentDataByNumber(int orgId, string AssetAdjustmentNumber)
        {
            List<AssetAdjustmentDetail> _assetdetailData = new List<AssetAdjustmentDetail>();
            try
            {
                // These pairs match those in GetAssetAdjustmentListData, since both methods read
                // AssetAdjustmentDetail rows.
                var _aliases = new Dictionary<string, string>
               {
                {"StoreLocation", "LocationCode"},
                {"Description","AssetName"},
                 {"ModelNumber","ModelNo"} ,
                 {"AssetTag","AssetCode"}};


                clConnObj.customMapper<AssetAdjustmentDetail>(_aliases);

                _assetdetailData = (await clConnObj.ExecuteSQLAsync<AssetAdjustmentDetail>(_GetAssetAdjustmentDataByNumber, System.Data.CommandType.StoredProcedure,
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString()),
                                                              clConnObj.GetSqlParam("@rNumber",System.Data.SqlDbType.VarChar,AssetAdjustmentNumber.ToString()), }))
                                    .ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _assetdetailData;
        }
        public async Task<string> SaveAssetAdjustmentData(int orgId, AssetAdjustment assetAdjustmentData)
        {
            string Result = "";
            try
            {
                // "@rNumber" is named as the output to read and also appears in the array with the
                // literal "30". The XML is built while the array is being filled, so an error
                // there is logged twice, once in the builder and once here, before it reaches the
                // caller.
                Result = await clConnObj.ExecuteSQLScalarAsyncWithOutputParameter(_SaveAssetAdjustmentData, System.Data.CommandType.StoredProcedure, "@rNumber",
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                              clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int, assetAdjustmentData.StoreLocationId.ToString()),
                                                               clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, orgId.ToString()),
                                                                 clConnObj.GetSqlParam("@rNumber",System.Data.SqlDbType.VarChar,"30"),
                                                                    clConnObj.GetSqlParam("@rCreatedUserId",System.Data.SqlDbType.VarChar,assetAdjustmentData.CreatedUserId.ToString()),
                                                              clConnObj.GetSqlParam("@rAssetAdjustmentDetailXml", System.Data.SqlDbType.VarChar, GetXmlForStockAdjustmentDetail(assetAdjustmentData.AssetAdjustmentDetailList)), });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }



        /// <summary>
        /// Builds one AssetAdjustment root element with one AssetAdjustmentDetail child per list
        /// item, each carrying four attributes. For example, a single item with AssetAuditDetailId
        /// 5, Remark "ok", StatusId 1 and ReasonId 2 gives
        /// &lt;AssetAdjustment&gt;&lt;AssetAdjustmentDetail AssetAuditDetailId="5" Remark="ok"
        /// StatusId="1" ReasonId="2" /&gt;&lt;/AssetAdjustment&gt;.
        /// </summary>
        private string GetXmlForStockAdjustmentDetail(List<AssetAdjustmentDetail> assetAdjustmentDetailList)
        {
            try
            {
                XmlDocument _xmlDoc = new XmlDocument();
                XmlNode _xmlNod =
                    _xmlDoc.CreateNode(XmlNodeType.Element,
                        "AssetAdjustment", "");
                StringBuilder xmlStr = new StringBuilder();
                XmlNode _xmlChildNode = default(XmlNode);
                // A null list, like an empty one, leaves the root with no children, so the
                // procedure still receives a well-formed document.
                if (assetAdjustmentDetailList != null)
                {
                    foreach (AssetAdjustmentDetail _assetadjustmentdetailData in assetAdjustmentDetailList)
                    {
                        _xmlChildNode = _xmlDoc.CreateNode(XmlNodeType.Element, "AssetAdjustmentDetail", "");

                        // Each attribute is created and appended first and then looked up by name
                        // to set its value, so the attribute name in each pair of lines must match
                        // exactly.
                        _xmlChildNode.Attributes.Append(_xmlDoc.CreateAttribute("AssetAuditDetailId"));
                        _xmlChildNode.Attributes["AssetAuditDetailId"].Value = _assetadjustmentdetailData.AssetAuditDetailId.ToString();


                        _xmlChildNode.Attributes.Append(_xmlDoc.CreateAttribute("Remark"));
                        // Remark goes through Convert.ToString rather than ToString.
                        _xmlChildNode.Attributes["Remark"].Value = Convert.ToString(_assetadjustmentdetailData.Remark);

                        _xmlChildNode.Attributes.Append(_xmlDoc.CreateAttribute("StatusId"));
                        _xmlChildNode.Attributes["StatusId"].Value = _assetadjustmentdetailData.StatusId.ToString();

                        _xmlChildNode.Attributes.Append(_xmlDoc.CreateAttribute("ReasonId"));
                        _xmlChildNode.Attributes["ReasonId"].Value = _assetadjustmentdetailData.ReasonId.ToString();

                        _xmlNod.AppendChild(_xmlChildNode);
                    }
                }
                // The root is attached only after all its children have been added, and it is the
                // document's only top-level element.
                _xmlDoc.AppendChild(_xmlNod);
                // InnerXml serialises the tree without an XML declaration, because none was added.
                // Characters such as & or quotes inside a remark come out escaped.
                return _xmlDoc.InnerXml;
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
    }
}
