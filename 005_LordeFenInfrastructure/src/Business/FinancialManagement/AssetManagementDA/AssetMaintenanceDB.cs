/*
 * Reads and writes asset maintenance and restoration records through SQL Server stored procedures.
 * Each public method builds its parameters as strings with clConn.GetSqlParam and runs one
 * procedure through clConn.ExecuteSQLAsync. It returns the first mapped AssetMaintenance row, or
 * null when the procedure returns no rows. Both save methods also send an XML fragment built by
 * GetXmlForAssetMaintenanceDetail. Any failure is logged through Serilog and rethrown unchanged.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using System.Text;
using System.Xml;

namespace LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA
{
    public class AssetMaintenanceDB
    {
        /// <summary>
        /// Connection settings injected once through the constructor; every clConn this class
        /// creates is built from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Despite its name, this constant holds the maintenance-add procedure and is used only by
        /// SaveAssetMaintenanceData.
        /// </summary>
        private const string _SaveAssetAuditData = "[sAssetManagement].[pMaintenenceAdd]";
        private const string _GetAssetMaintenanceDataByNumber = "[sAssetManagement].[pAssetMaintenanceDetailGet]";
        private const string _RestorationAdd = "[sAssetManagement].[pRestorationAdd]";
        private const string _AssetRestorationDetailGet = "[sAssetManagement].[pAssetRestorationDetailGet]";

        /// <summary>
        /// Each read of this property builds a new clConn, so one call below creates several
        /// instances: one for ExecuteSQLAsync and one for each GetSqlParam.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }

        public AssetMaintenanceDB(IOptions<ConnectionStrings> _strConnectionString)
        { strConnectionString = _strConnectionString; }

        /// <summary>
        /// This method is used to save asset maintenance data
        /// </summary>
        /// <param name="assetMaintenanceData">AssetMaintenance object</param>
        /// <returns>Task of AssetMaintenance object</returns>
        public async Task<AssetMaintenance> SaveAssetMaintenanceData(AssetMaintenance assetMaintenanceData)
        {
            AssetMaintenance oAssetMaintenance = null;
            try
            {
                // Every value goes to GetSqlParam as text with its SQL type, so numbers are turned
                // into strings here and dates go through Common.ConvertDateToString. @rNumber
                // always receives the literal "30", not a value taken from assetMaintenanceData.
                // FirstOrDefault gives null when the procedure returns no row.
                oAssetMaintenance = (await clConnObj.ExecuteSQLAsync<AssetMaintenance>(_SaveAssetAuditData,
                                                 CommandType.StoredProcedure,
                                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, assetMaintenanceData.StoreLocationId.ToString()),
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, assetMaintenanceData.OrgId.ToString()),
                                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, assetMaintenanceData.CreatedUserId.ToString()),
                                                clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, assetMaintenanceData.AssetId.ToString()),
                                                clConnObj.GetSqlParam("@rMaintenenceBy", SqlDbType.VarChar, assetMaintenanceData.MaintenenceBy),
                                                clConnObj.GetSqlParam("@rMaintenenceDate", SqlDbType.DateTime, Common.ConvertDateToString(assetMaintenanceData.MaintenenceDate)),
                                                clConnObj.GetSqlParam("@rMaintenenceReason", SqlDbType.VarChar, assetMaintenanceData.MaintenenceReason),
                                                clConnObj.GetSqlParam("@rMaintenenceCost", SqlDbType.Decimal, assetMaintenanceData.MaintenenceCost.ToString()),
                                                clConnObj.GetSqlParam("@rNextMaintenenceDate", SqlDbType.DateTime, Common.ConvertDateToString(assetMaintenanceData.NextMaintenenceDate)),
                                                clConnObj.GetSqlParam("@rDocumentDate", SqlDbType.DateTime, Common.ConvertDateToString(assetMaintenanceData.DocumentDate)),
                                                clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, "30"),
                                                 clConnObj.GetSqlParam("@rAssetMaintenanceDetailXml", SqlDbType.VarChar, GetXmlForAssetMaintenanceDetail(assetMaintenanceData)),
                                                clConnObj.GetSqlParam("@rDocumentNo", SqlDbType.VarChar, assetMaintenanceData.DocumentNo)
                                             )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                // The bare throw rethrows the original exception with its stack trace, so the
                // caller still sees the failure after it is logged.
                Log.Error(ex, ex.Message);
                throw;
            }

            return oAssetMaintenance;
        }

        /// <summary>
        /// Looks up one maintenance record by organisation id and number; returns null when no row
        /// matches and rethrows after logging on failure.
        /// </summary>
        public async Task<AssetMaintenance> GetAssetMaintenanceDataByNumber(int orgId, string AssetMaintenanceNumber)
        {
            AssetMaintenance oGoodsDispatch;
            try
            {
                oGoodsDispatch = (await clConnObj.ExecuteSQLAsync<AssetMaintenance>(_GetAssetMaintenanceDataByNumber, CommandType.StoredProcedure,
                                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                          clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, AssetMaintenanceNumber)

                                )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return oGoodsDispatch;
        }
        private string GetXmlForAssetMaintenanceDetail(AssetMaintenance assetMaintenanceDetail)
        {
            try
            {
                XmlDocument xdDoc = new XmlDocument();
                XmlNode xnCart = xdDoc.CreateNode(XmlNodeType.Element, "AssetMaintenance", "");
                StringBuilder _stringBuilder = new StringBuilder();
                XmlNode xnCartItem = null;

                // Only one detail element is ever written, taken from the same object that
                // supplies the header parameters.
                if (assetMaintenanceDetail != null)
                {
                    xnCartItem = xdDoc.CreateNode(XmlNodeType.Element, "AssetMaintenanceDetail", "");
                    // Each attribute is appended first and then looked up by name to set its
                    // value; the names must match between the two calls or the indexer returns
                    // null.
                    xnCartItem.Attributes.Append(xdDoc.CreateAttribute("LocationId"));
                    xnCartItem.Attributes["LocationId"].Value = assetMaintenanceDetail.LocationId.ToString();
                    xnCartItem.Attributes.Append(xdDoc.CreateAttribute("AssetCategoryId"));
                    xnCartItem.Attributes["AssetCategoryId"].Value = assetMaintenanceDetail.AssetCategoryId.ToString();
                    xnCartItem.Attributes.Append(xdDoc.CreateAttribute("AssetModelNo"));
                    xnCartItem.Attributes["AssetModelNo"].Value = assetMaintenanceDetail.AssetModelNo;
                    xnCart.AppendChild(xnCartItem);
                }

                // The root is attached to the document only after its child is added. The document
                // has no XML declaration, so InnerXml holds only the element markup.
                xdDoc.AppendChild(xnCart);
                string strXml = xdDoc.InnerXml;
                return (strXml);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }


        /// <summary>
        /// This method is used to save asset restoration data
        /// </summary>
        /// <param name="assetRestorationData">AssetMaintenance object</param>
        /// <returns>Task of AssetMaintenance object</returns>
        public async Task<AssetMaintenance> SaveAssetRestorationData(AssetMaintenance assetRestorationData)
        {
            // Saves a restoration through a separate procedure with mostly the same parameters as
            // SaveAssetMaintenanceData. It sends no next-maintenance date and formats dates itself
            // as yyyy-MM-dd instead of using Common.ConvertDateToString.
            AssetMaintenance oAssetMaintenance = null;
            try
            {
                string documentdate = null; // This will be passed to the SQL parameter
                // Check if the document date is not the default value
                if (assetRestorationData.DocumentDate.ToString("yyyy-MM-dd") != "0001-01-01")
                {
                    documentdate = assetRestorationData.DocumentDate.ToString("yyyy-MM-dd");
                }
                oAssetMaintenance = (await clConnObj.ExecuteSQLAsync<AssetMaintenance>(_RestorationAdd,
                                                 CommandType.StoredProcedure,
                                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, assetRestorationData.StoreLocationId.ToString()),
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, assetRestorationData.OrgId.ToString()),
                                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, assetRestorationData.CreatedUserId.ToString()),
                                                clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, assetRestorationData.AssetId.ToString()),
                                                clConnObj.GetSqlParam("@rMaintenenceBy", SqlDbType.VarChar, assetRestorationData.MaintenenceBy),
                                                clConnObj.GetSqlParam("@rMaintenenceDate", SqlDbType.DateTime, assetRestorationData.MaintenenceDate.ToString("yyyy-MM-dd")),
                                                clConnObj.GetSqlParam("@rMaintenenceReason", SqlDbType.VarChar, assetRestorationData.MaintenenceReason),
                                                clConnObj.GetSqlParam("@rMaintenenceCost", SqlDbType.Decimal, assetRestorationData.MaintenenceCost.ToString()),
                                                clConnObj.GetSqlParam("@rDocumentDate", SqlDbType.DateTime, documentdate),
                                                clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, "30"),
                                                 clConnObj.GetSqlParam("@rAssetMaintenanceDetailXml", SqlDbType.VarChar, GetXmlForAssetMaintenanceDetail(assetRestorationData)),
                                                clConnObj.GetSqlParam("@rDocumentNo", SqlDbType.VarChar, assetRestorationData.DocumentNo)
                                             )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return oAssetMaintenance;
        }

        /// <summary>
        /// Restoration counterpart of GetAssetMaintenanceDataByNumber. It runs the restoration
        /// detail procedure with the same two parameters and returns the first row or null.
        /// </summary>
        public async Task<AssetMaintenance> GetAssetRestorationData(int orgId, string AssetRestorationNumber)
        {
            AssetMaintenance oGoodsDispatch;
            try
            {
                oGoodsDispatch = (await clConnObj.ExecuteSQLAsync<AssetMaintenance>(_AssetRestorationDetailGet, CommandType.StoredProcedure,
                                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                          clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, AssetRestorationNumber)

                                )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return oGoodsDispatch;
        }
    }
}
