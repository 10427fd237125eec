/*
 * Stores and reads back stock reset records by calling SQL Server stored procedures through
 * clConn. Reset sends the header fields and the detail lines, serialized to XML, to the add
 * procedure. It reads back a result code, id and number, and on success reloads the record through
 * GetStockResetList, which in turn calls GetStockResetDetail. CreateStockResetData saves through a
 * different procedure and returns the scalar it gets back. Every method logs exceptions with
 * Serilog and returns what it has built so far instead of throwing.
 */
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class StockResetNewDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public StockResetNewDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read builds a new clConn from the stored options, so every GetSqlParam and query
        /// call in a method gets its own instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Besides returning the procedure's result, this writes Id and Number back onto
        /// StockResetData. On success it also writes OrgId and replaces the detail list with the
        /// rows read back.
        /// </summary>
        public async Task<Result> Reset(int orgId, StockReset StockResetData)
        {
            Result ResultData = new Result();
            var retval = new StockReset();
            try
            {
                // The whole detail list goes as one NVarChar XML string in @rDetail. Numeric ids
                // are converted to strings, and ToStoreLocationId is sent as NVarChar here, unlike
                // the Int used in CreateStockResetData.
                DataSet StockReset = clConnObj.getDataSet("[sProcurement].[pStockResetAdd]", new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                    clConnObj.GetSqlParam("@rStockResetRequestId", SqlDbType.BigInt, Convert.ToString(StockResetData.StockResetRequestId)),
                    clConnObj.GetSqlParam("@rResetByName", SqlDbType.NVarChar, StockResetData.ResetByName ?? ""),
                    clConnObj.GetSqlParam("@rToStoreLocationId", SqlDbType.NVarChar, Convert.ToString(StockResetData.ToStoreLocationId)),
                     clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, StockResetData.Remark ?? ""),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.NVarChar, Convert.ToString(StockResetData.UserId)),
                     clConnObj.GetSqlParam("@rPOReference", SqlDbType.NVarChar, StockResetData.POReference ?? ""),
                     clConnObj.GetSqlParam("@rInvoiceReference", SqlDbType.NVarChar, StockResetData.InvoiceReference ?? ""),
                    clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, XMLHelper.CreateXMLDocFrmList<StockResetDetail>(StockResetData.StockResetDetailDataList)),
                });


                // Only the first row of the first table is read. If the procedure returns no rows,
                // the indexing throws and is caught below, and ResultData keeps whatever was
                // assigned before the failure.
                ResultData.Code = Convert.ToInt32(StockReset.Tables[0].Rows[0]["Result"]);
                ResultData.Id = Convert.ToInt32(StockReset.Tables[0].Rows[0]["Id"]);
                ResultData.DocumentNumber = StockReset.Tables[0].Rows[0]["Number"].ToString();

                // A positive code triggers a reload by OrgId, Id and Number. The list
                // GetStockResetList returns is discarded, so the only lasting effect is its
                // replacement of StockResetData.StockResetDetailDataList.
                if (ResultData.Code > 0)
                {
                    StockResetData.Id = ResultData.Id;
                    StockResetData.Number = ResultData.DocumentNumber;
                    StockResetData.OrgId = orgId;
                    await GetStockResetList(StockResetData);
                }
                else
                {
                    // With a zero or negative code, the returned Id and Number are still copied,
                    // but no reload happens and OrgId is left as the caller set it.
                    StockResetData.Id = ResultData.Id;
                    StockResetData.Number = ResultData.DocumentNumber;
                }


            }
            catch (Exception ex)
            {
                // The error is swallowed, so callers can only detect failure through the returned
                // Code and Id.
                Log.Error(ex, ex.Message);
            }
            return ResultData;
        }
        /// <summary>
        /// Expects OrgId, Id and Number to be set on the input. Returns the header rows as new
        /// objects and writes the detail rows onto the input object.
        /// </summary>
        public async Task<List<StockReset>> GetStockResetList(StockReset StockResetData)
        {
            var StockResetList = new List<StockReset>();
            var retval = new StockReset();
            try
            {
                // These pair the two result sets with StockReset and StockResetDetail under the
                // names Object1 and Object2, which are read just below.
                List<MapItem> lstMap = new List<MapItem>() {
                    new MapItem( typeof( StockReset), "ToList", "Object1"),
                    new MapItem( typeof( StockResetDetail), "ToList", "Object2")
                    };
                dynamic Result = await (Task<dynamic>)clConnObj.ExecuteQueryMultipleAsync("[sProcurement].[pStockResetGet]", CommandType.StoredProcedure, lstMap, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(StockResetData.OrgId)),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Convert.ToString(StockResetData.Id)),
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, StockResetData.Number),
                 });
                dynamic Customer = Result.Object1;
                dynamic Items = Result.Object2;

                // Properties are bound at run time, so a column missing from a row throws a
                // RuntimeBinderException, which the catch below logs, returning the rows built so
                // far.
                foreach (dynamic item in Customer)
                {
                    // Only these fields are copied, so every other property of each new StockReset
                    // keeps its default.
                    retval = new StockReset
                    {
                        Id = item.Id,
                        Number = item.Number,
                        ResetByName = item.ResetByName,
                        ResetDate = item.ResetDate,
                        ToStoreLocationId = item.ToStoreLocationId,
                        ToStoreLocationCode = item.ToStoreLocationCode,
                        Remark = item.Remark,
                        UserId = item.UserId,
                    };

                    StockResetList.Add(retval);
                }
                // The details come from a separate procedure call and are set on the input, not on
                // the entries in StockResetList.
                StockResetData.StockResetDetailDataList = await GetStockResetDetail(StockResetData);
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockResetList;
        }
        /// <summary>
        /// Looks up detail rows by the same OrgId, Id and Number as the header query, and returns
        /// an empty list if the call fails.
        /// </summary>
        public async Task<List<StockResetDetail>> GetStockResetDetail(StockReset StockResetData)
        {
            var StockResetDetailList = new List<StockResetDetail>();
            try
            {
                var customersData = await clConnObj.ExecuteSQLAsync<StockResetDetail>("sProcurement.pStockResetDetailGet", CommandType.StoredProcedure, new SqlParameter[] {
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(StockResetData.OrgId)),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Convert.ToString(StockResetData.Id)),
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, StockResetData.Number),
                 });
                StockResetDetailList = customersData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockResetDetailList;
        }
        /// <summary>
        /// Returns the scalar from pStockReset_Add as an Int64, or 0 when any exception occurs.
        /// Some values here are passed as raw objects rather than strings.
        /// </summary>
        public async Task<Int64> CreateStockResetData(StockReset StockResetData)
        {
            Int64 Result = 0;
            try
            {
                string ReceiveResult = await clConnObj.ExecuteSQLScalarAsync("sProcurement.pStockReset_Add", CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, StockResetData.Number ?? ""),
                    clConnObj.GetSqlParam("@rResetByName", SqlDbType.NVarChar, StockResetData.ResetByName ?? ""),
                     clConnObj.GetSqlParam("@rToStoreLocationId", SqlDbType.Int, StockResetData.ToStoreLocationId),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, StockResetData.Remark ?? ""),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, Convert.ToString(StockResetData.UserId)),
                    clConnObj.GetSqlParam("@rStockResetRequestId", SqlDbType.Int, Convert.ToString(StockResetData.StockResetRequestId)),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, StockResetData.OrgId),
                     clConnObj.GetSqlParam("@rPOReference", SqlDbType.NVarChar, StockResetData.POReference ?? ""),
                     clConnObj.GetSqlParam("@rInvoiceReference", SqlDbType.NVarChar, StockResetData.InvoiceReference ?? ""),
                     clConnObj.GetSqlParam("@rVendorId", SqlDbType.Int, StockResetData.venderId),

                    });
                // Convert.ToInt64 turns "42" into 42 and a null string into 0. Text that is not
                // numeric throws FormatException, which leaves Result at 0.
                Result = Convert.ToInt64(ReceiveResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;

        }
    }
}
