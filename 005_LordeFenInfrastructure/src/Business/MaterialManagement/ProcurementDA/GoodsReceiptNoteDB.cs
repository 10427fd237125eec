/*
 * Reads stock batch data and available stock quantities from SQL Server stored procedures for
 * procurement screens. Both methods take the org Id separately from a filter object and turn the
 * filter's fields into SqlParameters. They run the query through a clConn built by clConnObj. The
 * batch read is asynchronous, while the quantity read calls the synchronous ExecuteSQL. Any
 * exception is logged and an empty list is returned.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class GoodsReceiptNoteDB
    {

        /// <summary>
        /// Connection options handed to every clConn that clConnObj creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public GoodsReceiptNoteDB(IOptions<ConnectionStrings> _strConnectionString) 
        { 
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every access rather than keeping one instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public async Task<List<StockBatchDetails>> GetStockBatchData(int orgId, StockBatchDetails stockBatchDetailsData)
        {
            List<StockBatchDetails> StockBatchDetailsDataList = new List<StockBatchDetails>();
            try
            {
                SqlParameter[] sqlParameters =
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, stockBatchDetailsData.Id.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, stockBatchDetailsData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, stockBatchDetailsData.StockItemId.ToString())
                };
                var result = await clConnObj.ExecuteSQLAsync<StockBatchDetails>("sProcurement.pStockBatchForAdjustmentGet", CommandType.StoredProcedure, sqlParameters);
                StockBatchDetailsDataList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockBatchDetailsDataList;
        }

        public List<StockItemDetails> GetStockDetailsAvailableQuantity(int orgId, StockItemDetails stockItemDetailsData)
        {
            List<StockItemDetails> StockItemDetailsDataList = new List<StockItemDetails>();
            try
            {
                Dictionary<string, string> customMapper = new Dictionary<string, string>
                {
                    { "Code", "ItemCode" },
                    { "Title", "ItemTitle" }
                };
                clConnObj.customMapper<StockItemDetails>(customMapper);
                SqlParameter[] sqlParameters =
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, stockItemDetailsData.StockBatchId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, stockItemDetailsData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, stockItemDetailsData.StockItemId.ToString()),
                    clConnObj.GetSqlParam("@rStockItemCode", SqlDbType.NVarChar, stockItemDetailsData.ItemCode),
                    clConnObj.GetSqlParam("@rStockItemTitle", SqlDbType.NVarChar, stockItemDetailsData.ItemTitle),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, stockItemDetailsData.LocationId.ToString())
                };

                // Replaces the empty list only when the call returns. If it throws, the initial
                // empty list is what the method returns.
                StockItemDetailsDataList = clConnObj.ExecuteSQL<StockItemDetails>("sProcurement.pStockAvailableQuantityGet", sqlParameters);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockItemDetailsDataList;
        }
    }
}
