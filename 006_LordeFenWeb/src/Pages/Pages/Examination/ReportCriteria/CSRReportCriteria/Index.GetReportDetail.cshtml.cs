/*
 * Fills the caller's ReportDetail so it describes the CSR list report. It takes the report id and
 * parameters from the dynamic request, and the store and printing user from the session profile.
 * It wires one stored procedure to a typed dataset with portrait layout. Errors are logged rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.UserSecrets;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Portal;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CSRReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region "Private & Public methods"

        public void GetReportDetail(ReportDetail reportDetailData, dynamic OtherExaminationReport)
        {
            try
            {

                // The dynamic Report value must convert to int. If it can't, the exception skips
                // every later assignment.
                reportDetailData.Id = (int)OtherExaminationReport.Report;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                // Replaces any existing procedure list, so the report runs exactly this one
                // procedure.
                reportDetailData.SProc = new List<ReportSProc>();
                var sProc = new ReportSProc();
                reportDetailData.DataSetName = "CSRList";
                sProc.Name = "[sExamination].[pRptCSRList]";
                sProc.TableName = "pRptCSRList";
                // The result of GetParameters must be a List<ReportParameter> at runtime.
                // Otherwise the cast throws and sProc is never added.
                sProc.Parameters = (List<ReportParameter>)GetParameters(OtherExaminationReport);
                reportDetailData.SProc.Add(sProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.CSRList);
                reportDetailData.ReportType = ReportType.OtherExaminationReports;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            catch (Exception ex)
            {
                // Nothing is rethrown, so the caller may receive a partly filled reportDetailData
                // with no sign of failure.
                Log.Error(ex, ex.Message);
            }
        }
        #endregion
    }
}
