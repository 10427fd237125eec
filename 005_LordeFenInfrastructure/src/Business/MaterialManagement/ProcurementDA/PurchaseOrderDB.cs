/*
 * Looks up stock item master data for purchasing by calling a stored procedure and returns the
 * rows as a DataSet. The clConnObj property builds a fresh connection helper from the injected
 * connection strings on every access. FetchPurchaseItemData hands its filters to that procedure as
 * SQL parameters, with 0 passed for @rIsWildCardSearch.
 */
using Comn = LordeFen.Core.Common;
using Core = LordeFen.Core;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class PurchaseOrderDB
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        public PurchaseOrderDB(IOptions<Core.ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each get creates a new clConn, so the single fetch below uses seven separate instances:
        /// one for the query and one per parameter.
        /// </summary>
        private Comn.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }

        public async Task<DataSet> FetchPurchaseItemData(int orgId, String ItemCode, String ItemTitle, int LocationId, int StoreLocationId)
        {
            DataSet ds = new DataSet();

            try
            {
                // Integer arguments are turned into strings because GetSqlParam takes its value as
                // a string alongside the SqlDbType.
                ds = await clConnObj.getDataSetAsync("sIp.pStockItemMasterGet", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ItemCode),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ItemTitle),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString())
                });

            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so after a failure ds is still the empty
                // DataSet created above, and that is what the caller receives.
                Serilog.Log.Error(e, e.Message);
            }

            return ds;
        }
    }
}
