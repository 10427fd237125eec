/*
 * Builds a ReportDetail that says which stored procedure, dataset type and output format produce
 * an archived-case report chosen by the caller. It first reads the report's format group from the
 * database. When a group is set, it resolves the report id through commonFunction.GetReportId
 * using the user's location and store location; otherwise it keeps the requested report number. It
 * then picks one of several fixed stored-procedure setups by report number and passes it
 * parameters built by GetParameters. Any exception is logged and swallowed, so the caller may
 * receive a partly filled ReportDetail.
 */
using Microsoft.AspNetCore.Mvc.Localization;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core.Business.AdministrationBE;
using System.Data;
using Serilog;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Caching.Distributed;
using Quartz;
using System.Collections.Concurrent;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using System.ComponentModel.Design;
using Microsoft.Extensions.Configuration;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ArchivedCaseReportCriteria;

public partial class IndexModel : MasterPageModel
{
    /// <summary>
    /// CaseArchive is dynamic, so its Report member is resolved at run time. The method fills
    /// reportDetailData in place and returns nothing.
    /// </summary>
    private async Task GetReportDetailsAsync(ReportDetail reportDetailData, dynamic CaseArchive)
    {
        try
        {
            // Runs the cursor-execute command with the requested report number as a SmallInt
            // parameter; the first row of its first table supplies the format group.
            DataSet GetReport = await clConnObj.getDataSetAsync(CommonFunction.GetCursorExecuteProc(), CommandType.Text, CommonFunction.GetSqlParam(clConnObj, "@rReportId", SqlDbType.SmallInt, CaseArchive.Report.ToString()));

            // Throws if no table or row comes back, or if the column holds DBNull, which does not
            // parse; the catch below then logs it and the later fields stay unset.
            short reportFormatGroupId = short.Parse(GetReport.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());

            ReportFormatGroupMaster reportFormatGroupMaster = new ReportFormatGroupMaster();
            reportFormatGroupMaster.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
            reportFormatGroupMaster.StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString());
            // A group id of zero or less falls back to the requested report number, cast to short;
            // for example, group 0 with Report 20497 gives 20497.
            reportFormatGroupMaster.ReportFormatGroupId = (short) (reportFormatGroupId > 0 ? reportFormatGroupId : CaseArchive.Report);
            // With a positive group, the id comes from GetReportId for the user's location and
            // store; otherwise it is the requested number unchanged.
            reportDetailData.Id = reportFormatGroupId > 0 ? await commonFunction.GetReportId(reportFormatGroupMaster) : CaseArchive.Report;

            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // A fresh list is created so that only the single procedure added below is sent; a
            // report number matching no branch leaves it empty.
            reportDetailData.SProc = new List<ReportSProc>();

            // One ReportSProc instance is shared by whichever branch runs.
            ReportSProc reportSProc = new ReportSProc();
            // Branches test the requested CaseArchive.Report, not the resolved Id, so a
            // group-resolved id does not change which procedure is chosen.
            if (CaseArchive.Report == 20495)
            {
                reportDetailData.DataSetName = "DiseaseWiseCaseListWithArchive";
                reportSProc.Name = "[sExamination].[pRptDiseaseCaseListWithArchive]";
                reportSProc.TableName = "pRptDiseaseCaseListWithArchive";
                reportSProc.Parameters = GetParameters(CaseArchive);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(DiseaseWiseCaseListWithArchive);
                reportDetailData.ReportType = ReportType.Pdf;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (CaseArchive.Report == 20496)
            {
                reportDetailData.DataSetName = "MedicineConsumptionArchive";
                reportSProc.Name = "[sExamination].[pRptMedicineConsuptionWithArchive]";
                reportSProc.TableName = "pRptMedicineConsuptionWithArchive";
                reportSProc.Parameters = GetParameters(CaseArchive);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(MedicineConsumptionArchive);
                reportDetailData.ReportType = ReportType.Pdf;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

            }
            else if (CaseArchive.Report == 20497)
            {
                reportDetailData.DataSetName = "CaseDetailListArchive";
                reportSProc.Name = "[sExamination].[pRptCaseDetailListWithArchive]";
                reportSProc.TableName = "pRptCaseDetailListWithArchive";
                reportSProc.Parameters = GetParameters(CaseArchive);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(CaseDetailListArchive);
                reportDetailData.ReportType = ReportType.Pdf;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (CaseArchive.Report == 20500 || CaseArchive.Report == 20503)
            {
                // Report numbers 20500 and 20503 use the same count-list procedure and dataset.
                reportDetailData.DataSetName = "CastWiseSummaryArchieve";
                reportSProc.Name = "[sExamination].[pRptArchiveCaseDetailCntList]";
                reportSProc.TableName = "pRptArchiveCaseDetailCntList";
                reportSProc.Parameters = GetParameters(CaseArchive);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(CastWiseSummaryArchieve);
                reportDetailData.ReportType = ReportType.Pdf;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (CaseArchive.Report == 20501)
            {
                // Report 20501 is set up exactly like 20495: same procedure, table name and
                // dataset type.
                reportDetailData.DataSetName = "DiseaseWiseCaseListWithArchive";
                reportSProc.Name = "[sExamination].[pRptDiseaseCaseListWithArchive]";
                reportSProc.TableName = "pRptDiseaseCaseListWithArchive";
                reportSProc.Parameters = GetParameters(CaseArchive);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(DiseaseWiseCaseListWithArchive);
                reportDetailData.ReportType = ReportType.Pdf;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (CaseArchive.Report == 20504)
            {
                reportDetailData.DataSetName = "MedicineConsumptionArchive";
                // Calls the cost procedure but keeps the table name and dataset of 20496, so its
                // result is bound to the same MedicineConsumptionArchive shape.
                reportSProc.Name = "[sExamination].[pRptMedicineConsuptionCostWithArchive]";
                reportSProc.TableName = "pRptMedicineConsuptionWithArchive";
                reportSProc.Parameters = GetParameters(CaseArchive);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(MedicineConsumptionArchive);
                reportDetailData.ReportType = ReportType.Pdf;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
        }
        catch (Exception ex)
        {
            // Only logs; the exception is not rethrown, so callers cannot tell a failed lookup
            // from a finished one.
            Log.Error(ex, ex.Message);
        }
    }
}
