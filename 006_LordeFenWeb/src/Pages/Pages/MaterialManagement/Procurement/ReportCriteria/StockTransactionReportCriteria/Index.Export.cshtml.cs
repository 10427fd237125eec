/*
 * Builds a stock transaction report description from a posted request and hands it to the page's
 * shared report-data method. OnPostExport creates an empty ReportDetail, and GetReportDetail fills
 * it in place before the data call. GetReportDetail picks one of three stored procedures and
 * dataset types from the posted Filter and Report values. Every branch gives a single-procedure,
 * normal, landscape report stamped with the session user and store location.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;


namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockTransactionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Fills the supplied reportDetailData instead of returning a new one. StockTransactionObj
        /// is dynamic, so its Filter and Report members are resolved only at runtime.
        /// </summary>
        public async Task GetReportDetail(ReportDetail reportDetailData, dynamic StockTransactionObj)
        {
            // Reloads the page's subgroup, item category and filter dropdown lists before the
            // report branch is chosen.
            ddlSubGroup = await StockSubGroupDropDowns();
            ddlStockItemCategory = await StockMainItemCategoryDropDowns();
            ddlFilter = await FilterDropDowns();

            // This test takes priority over Report: a request with Filter 16 and Report 10115
            // still gets Id 20471 and the debit procedure, not the summary one.
            if (StockTransactionObj.Filter == 16 || StockTransactionObj.Report == 20471)
            {
                reportDetailData.Id = 20471;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc reportSProc = new ReportSProc();
                reportDetailData.DataSetName = "ItemWiseTransactionDebit";
                reportSProc.Name = "[sProcurement].[pRptStockItemWiseTransactionDebit]";
                reportSProc.TableName = "pRptStockItemWiseTransactionDebit";
                // Each branch builds the procedure parameters from the same posted object, so only
                // the procedure, table and dataset type differ between branches.
                reportSProc.Parameters = GetParameters(this, StockTransactionObj);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(Report.Datasets.MaterialManagement.Procurement.ItemWiseTransactionDebit);
                reportDetailData.ReportType = ReportType.Normal;
                reportDetailData.ReportOrientation = ReportOrientation.Landscape;

                // Printed-by and store location come from the session profile, not from the posted
                // data.
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }
            else
            {
                // Outside the debit case, the posted Report value becomes the Id, and any value
                // other than 10115 falls through to the item-wise procedure below.
                reportDetailData.Id = StockTransactionObj.Report;
                if (reportDetailData.Id == 10115)
                {
                    reportDetailData.SProc = new List<ReportSProc>();
                    ReportSProc reportSProc = new ReportSProc();
                    reportDetailData.DataSetName = "StockItemWiseTransaction_SummaryWise";
                    reportSProc.Name = "sProcurement.pRptStockItemWiseTransaction_SummaryWise";
                    reportSProc.TableName = "pRptStockItemWiseTransaction_SummaryWise";
                    reportSProc.Parameters = GetParameters(this, StockTransactionObj);
                    reportDetailData.SProc.Add(reportSProc);
                    reportDetailData.DataSetType = typeof(Report.Datasets.MaterialManagement.Procurement.StockItemWiseTransaction_SummaryWise);
                    reportDetailData.ReportType = ReportType.Normal;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;

                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                else
                {
                    reportDetailData.SProc = new List<ReportSProc>();
                    ReportSProc reportSProc = new ReportSProc();
                    reportDetailData.DataSetName = "ItemWiseTransaction";
                    reportSProc.Name = "sProcurement.pRptStockItemWiseTransaction";
                    reportSProc.TableName = "pRptStockItemWiseTransaction";
                    reportSProc.Parameters = GetParameters(this, StockTransactionObj);
                    reportDetailData.SProc.Add(reportSProc);
                    reportDetailData.DataSetType = typeof(Report.Datasets.MaterialManagement.Procurement.ItemWiseTransaction);
                    reportDetailData.ReportType = ReportType.Normal;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;

                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
            }
        }

        public async Task<JsonResult> OnPostExport([FromBody] dynamic fromdata)
        {
            ReportDetail reportDetail = new ReportDetail();
            await GetReportDetail(reportDetail, fromdata);
            // The result of the shared report-data call is returned directly as the JSON response.
            return await OnPostReportDataAsync(reportDetail);
        }
    }
}
