/*
 * Handles a posted report export: the payload is parsed as JSON, a ReportDetail is filled by
 * GetReportDetail, and one report id takes a separate branch. On that branch the first stored
 * procedure runs with parameters built from the report, and its first table is pivoted, turned
 * into an Excel file and returned as base64 inside JSON. Every other id gets its view mode set,
 * its output built by commonFunction.GetReportDetail and an audit entry written. Exceptions are
 * logged, and whatever clog holds is returned.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostExportReportDetailAsync(object fromdata)
        {
            string clog = "";
            try
            {
                // The payload is turned into text and parsed as dynamic JSON, so members such as
                // ViewMode are resolved only at runtime.
                dynamic fecthdata = JsonConvert.DeserializeObject(fromdata.ToString());
                var reportDetail = new ReportDetail();
                await GetReportDetail(reportDetail, fecthdata);

                // Check if reportDetail.Id matches the condition for Pivot logic
                if (reportDetail.Id == 20687)
                {
                    try
                    {
                        var syncedCmpCodesParam = new List<SqlParameter>();

                        if (reportDetail.SProc[0].Parameters.Count > 0)
                        {
                            foreach (var param in reportDetail.SProc[0].Parameters)
                            {
                                // Values taken from JSON arrive wrapped in JValue, so the raw
                                // value is unwrapped; a null in either form becomes DBNull.Value
                                // so the provider sends SQL NULL.
                                syncedCmpCodesParam.Add(new SqlParameter
                                {
                                    ParameterName = param.Name,
                                    DbType = param.Type,
                                    Value = param.Value is JValue jValue ? jValue.Value ?? DBNull.Value : param.Value ?? DBNull.Value
                                });
                            }
                        }

                        // Only the first entry of SProc is run on this branch.
                        var dset = await clConnObj.getDataSetAsync(reportDetail.SProc[0].Name, CommandType.StoredProcedure,
                                syncedCmpCodesParam.ToArray());

                        // An empty first table produces a failure message instead of an empty
                        // workbook.
                        if (dset != null && dset.Tables[0] != null && dset.Tables[0].Rows.Count > 0)
                        {
                            DataTable pivotTable = PivotExaminationRecordsKeepStrings(dset.Tables[0]);
                            var getExcelResult = await BMIDataTableToExcel(pivotTable);
                            var fileResult = getExcelResult as FileContentResult;
                            // The file bytes are base64-encoded so they can travel in the JSON
                            // body along with the download name.
                            string base64 = Convert.ToBase64String(fileResult.FileContents);
                            return new JsonResult(new { status = true, message = "Exported Successfully!", filename = fileResult.FileDownloadName, content = base64 });
                        }
                        else
                        {
                            return new JsonResult(new { status = false, message = "No Records Found!" });
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                else
                {
                    // Continue with the original logic if not a case record export
                    reportDetail.ViewMode = fecthdata.ViewMode;

                    // The returned text becomes the response body for this branch.
                    clog = await commonFunction.GetReportDetail(reportDetail, Report);

                    // The audit entry is written only after the report is built, and never on the
                    // pivot branch.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, Convert.ToInt32(MasterPage.Audit.Enums.FrameworkAuditEvents.ViewReport), "View Report", 0,
                        "View Report", 3, 2023);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // clog is still empty if an exception was thrown before it was assigned.
            return new JsonResult(clog);
        }
    }
}
