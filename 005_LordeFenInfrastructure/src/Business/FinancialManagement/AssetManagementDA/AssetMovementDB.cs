/*
 * Reads and writes asset movements in SQL Server through stored procedures and one inline query,
 * using a clConn built from the injected connection strings. On save, SaveAssetMovement passes the
 * header fields as parameters and uses GetMovementDetailXml to turn the detail dictionary into one
 * XML string, then returns the output @rId as a string. On read, GetAssetMovement registers
 * column-to-property maps and runs a procedure that returns two result sets, then copies the
 * header and each detail row into a new AssetMovement. FetchAssetMovementId resolves an id from an
 * org and a number, and GetAssetMovementEmployee looks up one owner row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.FinancialManagementBE;
using System.Xml;

namespace LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA
{
    public class AssetMovementDB
    {
        #region "Constructors"

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public AssetMovementDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion

        #region "Commands SPs"
        private const string _MovementAdd = "[sAssetManagement].[pMovementAdd]";
        private const string _MovementGet = "[sAssetManagement].[pMovementGet]";
        private const string _FetchMovementId = "[sAssetManagement].[pFetchMovementId]";
        #endregion

        #region "Public"
        /// <summary>
        /// Each read builds a new clConn, so the several uses inside one method may run on
        /// different instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public async Task<int> FetchAssetMovementId(int orgId, string Number)
        {
            int Result = 0;
            try
            {
                var strId = await clConnObj.ExecuteSQLScalarAsync(_FetchMovementId, CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, Number)});

                // A scalar that is not an integer string makes int.Parse throw; the catch logs it
                // and rethrows, so callers never get the 0 default from a failed parse.
                Result = int.Parse(strId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }
        public async Task<AssetMovement> GetAssetMovementEmployee(int orgId, long AssetMovementId, string AssetCodeName)
        {
            AssetMovement Result = new();
            try
            {
                // The employee is matched on Id, OrgId and EmployeeName at once, bound to
                // AssetMovementId and AssetCodeName. The aliases shape the row into the OwnerId
                // and OwnerName properties of AssetMovement.
                const string _Employee_Select_All = "SELECT Id AS OwnerId, EmployeeName AS OwnerName " +
                               " From sCommon.vEmployeeMaster where Id=@rId and OrgId=@rOrgId and EmployeeName=@rEmployeeName";

                // FirstOrDefault returns null when no employee matches, and this replaces the
                // empty instance created above.
                Result = (await clConnObj.ExecuteSQLAsync<AssetMovement>(_Employee_Select_All, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AssetMovementId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, AssetCodeName)})).FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown, so a failed query returns the empty
                // AssetMovement created at the start.
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }
        public async Task<AssetMovement> GetAssetMovement(int orgId, int AssetMovementId)
        {
            AssetMovement Result = new();
            AssetMovementDetail _AssetMovementDetailResult = new();

            try
            {
                // The header reads below use FromDepartmentId, ToDepartmentId and OwnerName, and
                // they rely on these column-to-property pairs.
                Dictionary<string, string> _AssetMovementMap = new Dictionary<string, string>()
                {
                    {"EmployeeName","OwnerName"},
                    {"FromLocationId","FromDepartmentId" },
                    {"ToLocationId","ToDepartmentId" }
                };
                clConnObj.customMapper<AssetMovement>(_AssetMovementMap);
                // AssetId is paired with StatusId, so the detail loop takes each asset's id from
                // StatusId. For example, a row with AssetId 42 yields AssetMaster.Id 42.
                Dictionary<string, string> _AssetMovementDetailMap = new Dictionary<string, string>()
                {
                    {"ModelNumber","ModalNumber"},{"AssetId","StatusId" }
                };
                clConnObj.customMapper<AssetMaster>(_AssetMovementDetailMap);
                // The order must match the procedure's result sets: the first is read as a single
                // AssetMovement into Object1, the second as a list of AssetMaster into Object2.
                List<MapItem> lstMapping = new List<MapItem>();
                lstMapping.Add(new MapItem(typeof(AssetMovement), "Single", "Object1"));
                lstMapping.Add(new MapItem(typeof(AssetMaster), "ToList", "Object2"));

                dynamic Objs = await clConnObj.ExecuteQueryMultipleAsync(_MovementGet, CommandType.StoredProcedure, lstMapping, new SqlParameter[] {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, AssetMovementId.ToString())});

                var AssetMovementTemp = Objs.Object1;
                var AssetMovementDetailTemp = Objs.Object2;

                // When the procedure returns no header, Result stays the empty instance created at
                // the start of the method.
                var _isValid = AssetMovementTemp != null;
                if (_isValid)
                {
                    AssetMovement _result = new AssetMovement();
                    _result.Id = AssetMovementTemp.Id;
                    _result.MovementDate = AssetMovementTemp.MovementDate;
                    _result.Number = AssetMovementTemp.Number;
                    _result.FromLocation = new AssetLocation()
                    {
                        Id = AssetMovementTemp.FromDepartmentId
                    };
                    _result.ToLocation = new AssetLocation()
                    {
                        Id = AssetMovementTemp.ToDepartmentId
                    };
                    _result.OwnerId = AssetMovementTemp.OwnerId;
                    _result.OwnerName = AssetMovementTemp.OwnerName;
                    _result.Remark = AssetMovementTemp.Remark;
                    // A fresh dictionary keyed by detail Id. The Add below throws on a repeated
                    // Id, and that exception is logged and rethrown.
                    _result.AssetMovementDetailList = new Dictionary<int, AssetMovementDetail>();

                    Result = _result;
                }
                // Each detail row becomes an AssetMovementDetail whose AssetMaster gets the asset
                // id (carried in StatusId), code, title and model number.
                foreach (var AssetMovementDetail in AssetMovementDetailTemp)
                {
                    _AssetMovementDetailResult = new();
                    _AssetMovementDetailResult.Id = AssetMovementDetail.Id;
                    _AssetMovementDetailResult.AssetMaster = new AssetMaster()
                    {
                        Id = AssetMovementDetail.StatusId,
                        Code = AssetMovementDetail.Code,
                        Title = AssetMovementDetail.Title,
                        ModalNumber = AssetMovementDetail.ModalNumber
                    };

                    Result.AssetMovementDetailList.Add(_AssetMovementDetailResult.Id, _AssetMovementDetailResult);

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }

        public async Task<string> SaveAssetMovement(AssetMovement AssetMovementData)
        {
            string _Result;
            try
            {
                // @rId is named as the output parameter and also appears in the parameter list;
                // its value after the procedure runs becomes the returned string.
                _Result = await clConnObj.ExecuteSQLScalarAsyncWithOutputParameter(_MovementAdd, CommandType.StoredProcedure, "@rId",
                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AssetMovementData.StoreLocationId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AssetMovementData.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, AssetMovementData.CreatedUserId.ToString()),
                                clConnObj.GetSqlParam("@rOwnerId", SqlDbType.BigInt, AssetMovementData.OwnerId.ToString()),
                                clConnObj.GetSqlParam("@rFromLocationId", SqlDbType.Int, AssetMovementData.FromLocation.Id.ToString()),
                                clConnObj.GetSqlParam("@rToLocationId", SqlDbType.Int, AssetMovementData.ToLocation.Id.ToString()),
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, "100"),
                clConnObj.GetSqlParam("@rMovementDate", SqlDbType.DateTime, Common.ConvertDateToString(AssetMovementData.MovementDate)),
                                clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, AssetMovementData.Remark),
                                clConnObj.GetSqlParam("@rMovementDetailXml", SqlDbType.VarChar, GetMovementDetailXml(AssetMovementData.AssetMovementDetailList))
                            );



            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return _Result;
        }
        /// <summary>
        /// Builds one MovementDetail element per detail, holding only AssetMaster.Id; the
        /// dictionary keys are not used. For example, details with asset ids 7 and 9 give
        /// &lt;AssetManagement&gt;&lt;MovementDetail AssetId="7" /&gt;&lt;MovementDetail
        /// AssetId="9" /&gt;&lt;/AssetManagement&gt;, and an empty dictionary gives
        /// &lt;AssetManagement /&gt;.
        /// </summary>
        public string GetMovementDetailXml(Dictionary<int, AssetMovementDetail> AssetMovementDetailDictionaryData)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode assetNode = doc.CreateNode(XmlNodeType.Element, "AssetManagement", "");
            XmlNode Node = null;
            foreach (AssetMovementDetail AssetMovementDetailData in AssetMovementDetailDictionaryData.Values)
            {
                Node = doc.CreateNode(XmlNodeType.Element, "MovementDetail", "");

                // The attribute is appended first and then set through the indexer, which finds it
                // by name.
                Node.Attributes.Append(doc.CreateAttribute("AssetId"));
                Node.Attributes["AssetId"].Value = AssetMovementDetailData.AssetMaster.Id.ToString();

                assetNode.AppendChild(Node);
            }
            // The root is attached only after all children are added. The output has no XML
            // declaration, since InnerXml serializes just the nodes.
            doc.AppendChild(assetNode);
            return doc.InnerXml;
        }
        #endregion


    }
}
