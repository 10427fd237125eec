/*
 * Builds a report request for an examination test listing by filling the passed ReportDetail in
 * place: it takes the report id from the dynamic case archive, adds one stored procedure whose
 * parameters come from GetParameters, and sets PDF output, portrait layout and the session user.
 * Errors are only logged, so the caller may get a partly filled object.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination;
using Serilog;
using System;
using System.Collections.Generic;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {
        private void GetReportDetail(ReportDetail reportDetailData,dynamic CaseArchive) 
        {
            try 
            {
                // A non-numeric Report value throws here, and every field below stays unset.
                reportDetailData.Id = Convert.ToInt32(Convert.ToString(CaseArchive.Report));
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // A fresh list means the request always carries exactly this one procedure.
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc reportSProc = new ReportSProc();
                reportDetailData.DataSetName = "ExaminationTestAgeGroupWise";
                reportSProc.Name = "[sExamination].[pRptEmployeewiseTestListValue]"; 
                reportSProc.TableName = "pRptEmployeewiseTestListValue"; 
                // If GetParameters returns anything other than a List<ReportParameter>, the cast
                // throws and the procedure is never added.
                reportSProc.Parameters = (List<ReportParameter>)GetParameters(CaseArchive);
                reportDetailData.SProc.Add(reportSProc); 
                reportDetailData.DataSetType = typeof(ExaminationTestAgeGroupWise); 
                reportDetailData.ReportType = ReportType.PDF; 
                reportDetailData.ReportOrientation = ReportOrientation.Portrait; 
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId; 
            }
            catch (Exception ex)
            {
                // The exception is not rethrown.
                Log.Error(ex, ex.Message);
            }
        }

    }
}
