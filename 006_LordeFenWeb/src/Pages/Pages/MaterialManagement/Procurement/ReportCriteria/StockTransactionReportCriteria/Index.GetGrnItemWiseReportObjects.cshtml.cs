/*
 * Exports a report workbook for an AJAX post. The posted JSON is parsed and filled into a
 * ReportDetail by GetReportDetail, and the first stored-procedure entry's parameters become
 * SqlParameters. A fixed procedure then runs with those parameters, and its first two result
 * tables are turned into an Excel file by DataTableToExcel. The file is returned Base64-encoded
 * inside a JSON object.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockTransactionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region "Export Object"
        public async Task<JsonResult> OnPostGetGrnItemWiseReportObjectsAsync(object fromdata)
        {
            try
            {
                dynamic Obj = JsonConvert.DeserializeObject(fromdata.ToString());
                var objReportDetail = new ReportDetail();
                await GetReportDetail(objReportDetail, Obj);
                var sqlParameterList = new List<SqlParameter>();
                // GetReportDetail must leave at least one SProc entry. If it doesn't, indexing
                // throws and the caller gets the empty catch-path result.
                if (objReportDetail.SProc[0].Parameters.Count > 0)
                {
                    foreach (var item in objReportDetail.SProc[0].Parameters)
                    {
                        // JValue wrappers are unwrapped to their raw value, and nulls become
                        // DBNull.Value so the procedure receives SQL NULL.
                        sqlParameterList.Add(new SqlParameter
                        {
                            ParameterName = item.Name,
                            DbType = item.Type,
                            Value = item.Value is JValue jValue ? jValue.Value ?? DBNull.Value : (object)item.Value ?? DBNull.Value
                        });
                    }
                }
                var spName = "[sIp].[pGroupItemWiseReportGet]";
                DataSet dsreceipt = await clConnObj.getDataSetAsync(spName, CommandType.StoredProcedure, sqlParameterList.ToArray());
                // Both tables need rows. Rows in the first table but none in the second still
                // gives "No Records Found!".
                if (dsreceipt != null && dsreceipt.Tables[0] != null && dsreceipt.Tables[0].Rows.Count > 0 && dsreceipt.Tables[1] != null && dsreceipt.Tables[1].Rows.Count > 0)
                {
                    var result = await DataTableToExcel(dsreceipt.Tables[0], dsreceipt.Tables[1]);
                    var fileContentResult = result as FileContentResult;
                    // Base64 lets the binary workbook travel inside JSON, so the client must
                    // decode it.
                    var objfilecontent = Convert.ToBase64String(fileContentResult.FileContents);
                    return new JsonResult(new { Success = true, Message = "Exported Successfully!", FileName = fileContentResult.FileDownloadName, File = objfilecontent });

                }
                else
                {
                    return new JsonResult(new { Success = false, Message = "No Records Found!" });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // After an exception, the caller gets an empty string with no Success field.
            return new JsonResult("");
        }

        #endregion
    }
}
