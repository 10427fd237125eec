/*
 * Reads and saves asset audits through three stored procedures in the sAssetManagement schema. A
 * filtered search and a lookup by audit number each register their own alias pairs with
 * customMapper and return AssetAuditDetail lists. SaveAssetAuditData turns the audited asset lines
 * into an XML string, sends it to the add procedure with the audit header, and returns the string
 * read back for "@rNumber". Every method logs a failure and rethrows it, and no state other than
 * the connection options is kept.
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
    /// Each clConnObj read creates a fresh clConn from the injected options, so no connection
    /// object persists between calls.
    /// </summary>
    public class AssetAuditDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        const string _GetAssetAuditList = "[sAssetManagement].[pAssetAuditSearchGet]";
        const string _SaveAssetAuditData = "[sAssetManagement].[pAssetAuditAdd]";
        /// <summary>
        /// The lookup by number reaches the detail-list procedure, so it returns one row per
        /// audited asset line.
        /// </summary>
        const string _GetAssetAuditDataByNumber = "[sAssetManagement].[pAssetAuditDetailListGet]";

        public AssetAuditDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }


        /// <summary>
        /// Most search filters are taken from the passed AssetAuditDetail (store location,
        /// organisation, status, category, code and name), while the location comes from the
        /// separate LocationId argument. AssetCode and AssetName are sent exactly as they are,
        /// including null.
        /// </summary>
        public async Task<List<AssetAuditDetail>> GetAssetAuditListData(AssetAuditDetail assetauditdetailData,int LocationId)
        {
            List<AssetAuditDetail> _assetdetailData = new List<AssetAuditDetail>();
            try
            {
                // These pairs differ from the set used by GetAssetAuditDataByNumber, because the
                // search procedure and the detail-list procedure feed different AssetAuditDetail
                // properties.
                var _aliases = new Dictionary<string, string>
              {
                {"AssetStatusId", "StatusId"},
                {"Title","AssetName"},
                 {"ModelNumber","ModelNo"} ,
                {"Code","AssetCode"}};


                // The alias registration comes before the query and is made on a clConn instance
                // created just for this call.
                clConnObj.customMapper<AssetAuditDetail>(_aliases);

                _assetdetailData = (await clConnObj.ExecuteSQLAsync<AssetAuditDetail>(_GetAssetAuditList, System.Data.CommandType.StoredProcedure,
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                            clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int,assetauditdetailData.StoreLocationId.ToString()),
                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, assetauditdetailData.OrgId.ToString()),
                                                              clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, assetauditdetailData.StatusId.ToString()),
                                                              clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, LocationId.ToString()),
                                                              clConnObj.GetSqlParam("@rAssetCategoryId", System.Data.SqlDbType.Int, assetauditdetailData.AssetCategoryId.ToString()),
                                                              clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, assetauditdetailData.AssetCode),
                                                              clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, assetauditdetailData.AssetName)}))
                                    .ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _assetdetailData;
        }
        /// <summary>
        /// Looks up one audit's lines by number and store location. No organisation id is sent, and
        /// the int StoreLocationId is bound as VarChar. A null number throws in its ToString call,
        /// and that exception is logged and rethrown.
        /// </summary>
        public async Task<List<AssetAuditDetail>> GetAssetAuditDataByNumber(string AssetAuditNumber, int StoreLocationId)
        {
            List<AssetAuditDetail> _assetdetailData = new List<AssetAuditDetail>();
            try
            {
                // AuditedBy is mapped to a property that differs from it only in letter case.
                var _aliases = new Dictionary<string, string>
              {
                {"CategoryId", "AssetCategoryId"},
                {"ModelNumber","ModelNo"},
                 {"AuditedBy","Auditedby"} };


                clConnObj.customMapper<AssetAuditDetail>(_aliases);

                _assetdetailData = (await clConnObj.ExecuteSQLAsync<AssetAuditDetail>(_GetAssetAuditDataByNumber, System.Data.CommandType.StoredProcedure,
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                             clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.VarChar, StoreLocationId.ToString()),
                                                              clConnObj.GetSqlParam("@rNumber",System.Data.SqlDbType.VarChar,AssetAuditNumber.ToString()), }))
                                    .ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _assetdetailData;
        }
        /// <summary>
        /// Saves an audit header with eight parameters and its detail XML in a single call.
        /// CreatedUserId is bound as BigInt and AuditedBy is passed as given.
        /// </summary>
        public async Task<string> SaveAssetAuditData(AssetAudit assetauditData)
        {
            string Result = "";
            try
            {
                // "@rNumber" is passed both as the name of the output the helper reads and in the
                // array with the literal "30". An error while building the XML is logged in the
                // builder and then logged again here.
                Result = await clConnObj.ExecuteSQLScalarAsyncWithOutputParameter(_SaveAssetAuditData, System.Data.CommandType.StoredProcedure,"@rNumber",
                                                        new Microsoft.Data.SqlClient.SqlParameter[] {
                                                             clConnObj.GetSqlParam("@rLocationId",System.Data.SqlDbType.Int,assetauditData.LocationId.ToString()),
                                                              clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int,assetauditData.StoreLocationId.ToString()),
                                                               clConnObj.GetSqlParam("@rStatusId",System.Data.SqlDbType.Int, assetauditData.StatusId.ToString()),
                                                                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, assetauditData.OrgId.ToString()),
                                                                  clConnObj.GetSqlParam("@rNumber", System.Data.SqlDbType.VarChar,"30"),
                                                                    clConnObj.GetSqlParam("@rAuditedBy", System.Data.SqlDbType.VarChar,assetauditData.AuditedBy),
                                                                    clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, assetauditData.CreatedUserId.ToString()),
                                                              clConnObj.GetSqlParam("@rAssetAuditDetailXml", System.Data.SqlDbType.VarChar, GetXmlForStockAuditDetail(assetauditData.AssetAuditDetailList)), });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }



        /// <summary>
        /// Builds an AssetAudit root element with one AssetAuditDetail child per item, each
        /// carrying AssetId and AssetCheck attributes. For example, one item with AssetId 12 gives
        /// &lt;AssetAudit&gt;&lt;AssetAuditDetail AssetId="12" AssetCheck="…"
        /// /&gt;&lt;/AssetAudit&gt;, where AssetCheck is whatever Convert.ToString produces for
        /// that item.
        /// </summary>
        private string GetXmlForStockAuditDetail(List<AssetAuditDetail> assetauditDetailList)
        {
            try
            {
                XmlDocument _xmlDoc = new XmlDocument();
                XmlNode _xmlNod =
                    _xmlDoc.CreateNode(XmlNodeType.Element,
                        "AssetAudit", "");
                StringBuilder xmlStr = new StringBuilder();
                XmlNode _xmlChildNode = default(XmlNode);
                // A null list, like an empty one, leaves the root with no children, so the
                // procedure still receives a well-formed document.
                if (assetauditDetailList != null)
                {
                    foreach (AssetAuditDetail _assetauditDetailData in assetauditDetailList)
                    {
                        _xmlChildNode = _xmlDoc.CreateNode(XmlNodeType.Element, "AssetAuditDetail", "");

                        _xmlChildNode.Attributes.Append(_xmlDoc.CreateAttribute("AssetId"));
                        _xmlChildNode.Attributes["AssetId"].Value = _assetauditDetailData.AssetId.ToString();


                        _xmlChildNode.Attributes.Append(_xmlDoc.CreateAttribute("AssetCheck"));
                        _xmlChildNode.Attributes["AssetCheck"].Value = Convert.ToString(_assetauditDetailData.AssetCheck);

                        _xmlNod.AppendChild(_xmlChildNode);
                    }
                }
                // The root is attached last, as the only top-level element of the document.
                _xmlDoc.AppendChild(_xmlNod);
                // InnerXml returns the markup without an XML declaration and escapes special
                // characters in attribute values.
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
