/*
 * Reads pharmacy dispensing data through stored procedures. One method returns a stock batch's
 * available quantity as a decimal, and the others return DataSets for medicine types, stock items
 * and prescription grids. Each method builds its parameter array, runs one procedure through a
 * clConn created on the spot, and logs any exception with Serilog instead of rethrowing it. The
 * only state is the injected connection-string options, so the methods are independent and can be
 * called in any order.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.MaterialManagement.PharmacyDA
{
    public class DrugDispenseAllDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Builds a new clConn from the stored options on every access. A single call such as
        /// GetAvailableQuantity therefore creates five of them: one to run the procedure and one
        /// for each of its four parameters.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }

        public DrugDispenseAllDB(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        public async Task<decimal> GetAvailableQuantity(int StockItemId, int StoreLocationId, int OrgId, int StockBatchId)
        {
            // Stays 0 when the procedure throws or its result cannot be parsed, so a returned 0
            // looks the same whether the batch has no stock or the lookup failed.
            decimal AvailableQuantity = 0;
            try
            {
                // The scalar result is passed to decimal.Parse under the current culture; a null
                // or non-numeric value throws there and is caught below. The int arguments are
                // turned into strings before being sent as BigInt.
                AvailableQuantity = decimal.Parse(await clConnObj.ExecuteSQLScalarAsync("[sProcurement].[pStockBatchAvailableQuantity]", CommandType.StoredProcedure, new[]
                        {
                        clConnObj.GetSqlParam("@rStockItemId",SqlDbType.BigInt, StockItemId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.BigInt, StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.BigInt, OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStockBatchId",SqlDbType.BigInt, StockBatchId.ToString())
                        }));


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return AvailableQuantity;
        }
        public async Task<DataSet> BindMedicineDropDown(int orgId, int days)
        {
            DataSet ds = new DataSet();
            try
            {
                // Unlike the other methods, orgId and days are handed to GetSqlParam as raw ints
                // rather than as strings.
                ds = await clConnObj.getDataSetAsync("[sPharmacy].[pGetMedicineType_New]",

                     CommandType.StoredProcedure, new[]
                   {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId),
                        clConnObj.GetSqlParam("@rdays",SqlDbType.Int,days),

                  });
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            // If the procedure call throws, this is the empty DataSet created at the start, not
            // null.
            return ds;
        }

        public async Task<DataSet> BindStockItem(int OrgId, int mid, int locationid, Int64 UserId, string code)
        {
            DataSet ds = new DataSet();
            try
            {
                // Ids go as Int and UserId as BigInt, all converted to strings first; code is
                // passed through unchanged as NVarChar.
                ds = await clConnObj.getDataSetAsync("[sPharmacy].[pGetStockItemByMedicineType_New]", CommandType.StoredProcedure, new[]
                        {
                             clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, OrgId.ToString()),
                             clConnObj.GetSqlParam("@rmid",SqlDbType.Int, mid.ToString()),
                              clConnObj.GetSqlParam("@rlocationid",SqlDbType.Int, locationid.ToString()),
                              clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, UserId.ToString()),
                              clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, code)

                         });
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return ds;

        }
        /// <summary>
        /// Ten values are sent, all as Int except userId, which goes as BigInt. With a
        /// stored-procedure command the parameters bind by name, so their order in this array does
        /// not matter.
        /// </summary>
        public async Task<DataSet> BindPrescriptionGrid(int orgId, int mid, int sid, int locationId, int days, int qty, int freq, int sch, int storeLocationId, Int64 userId)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sPharmacy].[pBindPrescriptionGrid_New]",

                      CommandType.StoredProcedure, new[]
                   {
                     clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rmid",SqlDbType.Int, mid.ToString()),
                     clConnObj.GetSqlParam("@rsid",SqlDbType.Int, sid.ToString()),
                     clConnObj.GetSqlParam("@rlocationid",SqlDbType.Int, locationId.ToString()),
                     clConnObj.GetSqlParam("@rdays",SqlDbType.Int, days.ToString()),
                     clConnObj.GetSqlParam("@rqty",SqlDbType.Int, qty.ToString()),
                     clConnObj.GetSqlParam("@rfreq",SqlDbType.Int, freq.ToString()),
                     clConnObj.GetSqlParam("@rsch",SqlDbType.Int, sch.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, storeLocationId.ToString()),
                     clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, userId.ToString())
                   });
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return ds;
        }

        public async Task<DataSet> BindPrescriptionsGrid(int orgId, Int64 pid)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pPrescriptionDetailGet_Dispense]",
                        CommandType.StoredProcedure, new[]
                  {
                        clConnObj.GetSqlParam("@rRegId",SqlDbType.BigInt, pid.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, orgId.ToString())
                    });
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return ds;


        }
    }
}
