/*
 * Runs three location-level stock checks through stored procedures: a status lookup for a whole
 * store location, the stock rows available for adjustment at a location, and a per-item status for
 * a set of stock items. Each method reaches the database through a fresh clConn built from the
 * injected connection strings. Each logs any exception and returns a default value instead of
 * throwing: 0, an empty list, or a partly filled dictionary. The per-item check first turns the
 * item ids into XML with GetXmlForStockItemDetail and sends that as one XML parameter.
 */
using System.Data;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core;


namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{

    public class StockTakeCycleDB
    {
        #region Variable
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion

        #region Contructor
        public StockTakeCycleDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each read builds a new clConn, so separate uses of clConnObj within one method do not
        /// share an instance.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }
        #endregion

        #region Async Function

        public async Task<int> GetLocationFreezeVerification(int orgId, int StoreLocationId)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsyncWithOutputParameter("[sProcurement].[pStockLocationFreeze]", CommandType.StoredProcedure,
                "@rStatus",

                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rStatus", SqlDbType.Int, "50")

                ));


            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }

            return Result;
        }

        public async Task<List<StockAdjustmentDetail>> GetStockAdjustDetailList(StockAdjustmentDetail StockAdjustDetailData)
        {
            List<StockAdjustmentDetail> StockAdjustDetailList = new List<StockAdjustmentDetail>();
            try
            {
                // Registers name pairs for StockAdjustmentDetail before the query, such as
                // StoreLocationName with Location and Quantity with AvailableQuantity, so the
                // procedure's columns can be bound onto that type.
                clConnObj.customMapper<StockAdjustmentDetail>(new Dictionary<string, string>
                {
                {"StoreLocationName","Location"},
                {"BatchName","BatchNo"},
                {"StockItemId","stockItemId"},
                {"Quantity","AvailableQuantity"},
                {"StockItemCode","Code"},
                {"StockItemName","Name"},
                {"Flag","flag"}

                });

                // Only StoreLocationId of the passed object is used, sent as @rStorelocation. If
                // the call fails, the empty list created above is returned.
                var getResult = await clConnObj.ExecuteSQLAsync<StockAdjustmentDetail>(

                "[sProcurement].[pStockStatusForAdjExpiryGet]",
                  CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, StockAdjustDetailData.StoreLocationId.ToString()));



                StockAdjustDetailList = getResult.ToList();



            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return StockAdjustDetailList;
        }


        /// <summary>
        /// Only the keys of stockItemIdDictionary reach the procedure, inside the XML. The result
        /// maps each returned Id to the Status the procedure reports for it.
        /// </summary>
        public async Task<Dictionary<int, int>> GetStockItemFreezeVerification(int orgId, int storeLocationId, Dictionary<int, int> stockItemIdDictionary)
        {
            Dictionary<int, int> stockItemIdProcessDictionary = new Dictionary<int, int>();
            try
            {
                var getResults = await clConnObj.ExecuteSQLAsync<StockItemFreezeVerification>(
                "[sProcurement].[pStockItemFreezeVerification]",
                 CommandType.StoredProcedure,

                                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, orgId.ToString()),
                                  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, storeLocationId.ToString()),
                                  clConnObj.GetSqlParam("@rStockVerificationDataXML", SqlDbType.Xml, GetXmlForStockItemDetail(stockItemIdDictionary))
                                  );


                foreach (var item in getResults.ToList())
                {
                    // Dictionary.Add throws on a repeated Id. That exception is caught below, and
                    // the method then returns only the entries added before it.
                    stockItemIdProcessDictionary.Add(item.Id, item.Status);
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return stockItemIdProcessDictionary;
        }


        #endregion

        #region Support Functions

        /// <summary>
        /// Builds one StockItemIds root with a StockItemId child per key, and every Status
        /// attribute is fixed at 0. For example, keys 5 and 9 give
        /// &lt;StockItemIds&gt;&lt;StockItemId Id="5" Status="0" /&gt;&lt;StockItemId Id="9"
        /// Status="0" /&gt;&lt;/StockItemIds&gt;. A null dictionary gives only the empty root
        /// element.
        /// </summary>
        private string GetXmlForStockItemDetail(Dictionary<int, int> stockItemIdDictionary)
        {
            System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
            try
            {
                System.Xml.XmlNode root = xDoc.CreateNode(System.Xml.XmlNodeType.Element, "StockItemIds", "");
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                System.Xml.XmlNode? nodeData = null;

                if (stockItemIdDictionary != null)
                {
                    foreach (var x in stockItemIdDictionary)
                    {
                        nodeData = xDoc.CreateNode(System.Xml.XmlNodeType.Element, "StockItemId", "");
                        nodeData.Attributes.Append(xDoc.CreateAttribute("Id"));
                        nodeData.Attributes["Id"].Value = x.Key.ToString();
                        nodeData.Attributes.Append(xDoc.CreateAttribute("Status"));
                        nodeData.Attributes["Status"].Value = "0";
                        root.AppendChild(nodeData);
                    }
                }
                // The root is attached only after all children are built, so an exception thrown
                // earlier leaves the document without a root when InnerXml is read.
                xDoc.AppendChild(root);

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return xDoc.InnerXml;
        }

        #endregion
    }
}
