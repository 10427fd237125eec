/*
 * Builds the report request for the stock report criteria page. GetReportDetail reads the report
 * id from a dynamic criteria object and matches it against fixed ids. For a matching id it fills a
 * ReportDetail with the stored procedure to run, the table name its results load into, the dataset
 * type, and PDF landscape output stamped with the current user. SecuritySession supplies the store
 * location and the printing user, and GetParameters builds the procedure parameters from the same
 * criteria object. Any exception is logged with Serilog and not rethrown, so the caller receives
 * whatever was filled in before the failure.
 */
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.DependencyInjection;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement;
using Serilog;
using System.Collections.Generic;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        #region [- Report -]
        /// <summary>
        /// Fills reportDetailData in place instead of returning a value, so the caller must pass an
        /// existing instance. StockReport is dynamic, so its Report member and every comparison are
        /// bound at runtime. A missing member raises a binder exception, which the catch below
        /// logs. The ids tested are all distinct and each matching branch returns, so at most one
        /// branch runs. For an id no branch tests, only Id, StoreLocationId and an empty SProc list
        /// are set.
        /// </summary>
        private void GetReportDetail(dynamic StockReport, ReportDetail reportDetailData)
        {
            try
            {
                // Id and StoreLocationId are assigned before any id check, so they are set even
                // when no branch matches.
                reportDetailData.Id = StockReport.Report;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                //initialize the detail
                reportDetailData.SProc = new List<ReportSProc>();
                // A single ReportSProc is created up front and is added to the list only inside a
                // matching branch. Each configured report therefore carries exactly one procedure.
                ReportSProc proc = new ReportSProc();

                //stock item listing
                if (StockReport.Report == 10070
                    || StockReport.Report == 10131)
                {
                    // DataSetName is set here and in most branches, but not in the inward (10130)
                    // or reset (10229) branches, which leave it at whatever the instance already
                    // held.
                    reportDetailData.DataSetName = "StockItemListing";
                    //Stock Details
                    proc.Name = "[sProcurement].[pRptStockItemListing]";
                    // TableName is the procedure name without schema or brackets; for example,
                    // [sProcurement].[pRptStockItemListing] becomes pRptStockItemListing.
                    proc.TableName = "pRptStockItemListing";
                    // Every branch passes the whole criteria object to GetParameters, so any
                    // per-report differences in parameters have to come from that method.
                    proc.Parameters = GetParameters(StockReport);

                    reportDetailData.SProc.Add(proc);

                    // This dataset type comes from the Sapphire namespace. The batch, cost
                    // analysis and issue reports use the LordeFen one.
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockItemListing);

                    // Output settings are identical in every branch: PDF, landscape, and PrintedBy
                    // taken from the session user id.
                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

                    // Returning here skips the remaining id checks.
                    return;
                }

                //stock item listing
                if (StockReport.Report == 10071)
                {
                    // Id 10071 gets the same procedure, table and dataset type as the 10070/10131
                    // branch.
                    reportDetailData.DataSetName = "StockItemListing";
                    //Stock Details
                    proc.Name = "[sProcurement].[pRptStockItemListing]";
                    proc.TableName = "pRptStockItemListing";
                    proc.Parameters = GetParameters(StockReport);

                    reportDetailData.SProc.Add(proc);

                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockItemListing);

                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

                    return;
                }

                //stock item max inventory
                if (StockReport.Report == 10072)
                {
                    // The max inventory report uses its own procedure and a Sapphire dataset type
                    // with the matching name.
                    reportDetailData.DataSetName = "StockItemMaxInventory";
                    //Stock Details
                    proc.Name = "[sProcurement].[pRptStockItemMaxInventory]";
                    proc.TableName = "pRptStockItemMaxInventory";
                    proc.Parameters = GetParameters(StockReport);

                    reportDetailData.SProc.Add(proc);

                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockItemMaxInventory);

                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

                    return;
                }

                //stock item below reorder level
                if (StockReport.Report == 10073)
                {
                    // The below-reorder-level report follows the same pattern with its own
                    // procedure and dataset type.
                    reportDetailData.DataSetName = "StockItemBelowReorderLevel";
                    //Stock Details
                    proc.Name = "[sProcurement].[pRptStockItemBelowReorderLevel]";
                    proc.TableName = "pRptStockItemBelowReorderLevel";
                    proc.Parameters = GetParameters(StockReport);

                    reportDetailData.SProc.Add(proc);

                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockItemBelowReorderLevel);

                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

                    return;
                }

                //stock item batch listing
                if (StockReport.Report == 10127
                    || StockReport.Report == 10129)
                {
                    // Ids 10127 and 10129 share this branch, which uses the LordeFen batch listing
                    // dataset.
                    reportDetailData.DataSetName = "StockItemBatchListing";
                    //Stock Details
                    proc.Name = "[sProcurement].[pRptStockItemBatchListing]";
                    proc.TableName = "pRptStockItemBatchListing";
                    proc.Parameters = GetParameters(StockReport);

                    reportDetailData.SProc.Add(proc);

                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockItemBatchListing);

                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    return;
                }

                //stock item batch listing
                if (StockReport.Report == 20480)
                {
                    // Id 20480 receives the same batch listing configuration as 10127 and 10129.
                    reportDetailData.DataSetName = "StockItemBatchListing";
                    //Stock Details
                    proc.Name = "[sProcurement].[pRptStockItemBatchListing]";
                    proc.TableName = "pRptStockItemBatchListing";
                    proc.Parameters = GetParameters(StockReport);

                    reportDetailData.SProc.Add(proc);

                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockItemBatchListing);

                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockItemBatchListing);
                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    return;
                }

                //stock inward
                if (StockReport.Report == 10130)
                {
                    //Stock Details
                    proc.Name = "[sProcurement].[pRptStockInwardGet]";
                    // This branch sets no DataSetName and reads from pRptStockInwardGet.
                    proc.TableName = "pRptStockInwardGet";
                    proc.Parameters = GetParameters(StockReport);

                    reportDetailData.SProc.Add(proc);

                    // The inward report's dataset type sits under ReportDatasets and
                    // ProcurementManagement, not the Datasets.Procurement namespace the other
                    // branches use.
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.ReportDatasets.MaterialManagement.ProcurementManagement.InwardRegister);

                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    return;
                }
                //stock reset
                if (StockReport.Report == 10229)
                {
                    //Stock Details
                    proc.Name = "[sProcurement].[pRptStockResetGet]";
                    // The reset report also sets no DataSetName and pairs pRptStockResetGet with
                    // the Sapphire StockReset dataset.
                    proc.TableName = "pRptStockResetGet";
                    proc.Parameters = GetParameters(StockReport);

                    reportDetailData.SProc.Add(proc);

                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement.StockReset);

                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    return;
                }

                //stock item cost analysis
                if (StockReport.Report == 20494)
                {
                    // The cost analysis report is matched by id 20494 and pairs
                    // pRptStockItemCostAnalysis with the LordeFen dataset type of the same name.
                    reportDetailData.DataSetName = "StockItemCostAnalysis";
                    //Stock Details
                    proc.Name = "[sProcurement].[pRptStockItemCostAnalysis]";
                    proc.TableName = "pRptStockItemCostAnalysis";
                    proc.Parameters = GetParameters(StockReport);

                    reportDetailData.SProc.Add(proc);

                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockItemCostAnalysis);
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockItemCostAnalysis);

                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    return;
                }

                //stock issue
                if (StockReport.Report == 39)
                {
                    // The stock issue report is matched by id 39, far below the other ids checked
                    // here. It uses pRptStockIssue with the LordeFen StockIssue dataset.
                    reportDetailData.DataSetName = "StockIssue";
                    //Stock Details
                    proc.Name = "[sProcurement].[pRptStockIssue]";
                    proc.TableName = "pRptStockIssue";
                    proc.Parameters = GetParameters(StockReport);

                    reportDetailData.SProc.Add(proc);

                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockIssue);

                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

                    return;
                }
            }
            catch (System.Exception e)
            {
                // The error is logged and swallowed, and reportDetailData keeps the fields set
                // before the throw. For example, if reading UserProfile for PrintedBy fails, the
                // procedure and dataset type have already been assigned.
                Log.Error(e, e.Message);
            }
        }
        #endregion [- Report -]
    }
}
