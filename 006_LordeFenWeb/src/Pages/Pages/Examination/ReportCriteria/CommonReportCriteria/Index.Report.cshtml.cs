/*
 * Handles a Razor Pages POST that turns a JSON request into a PDF report definition and hands it
 * to a shared report generator. OnPostProcessRequest parses the body, lets GetReportDetail fill a
 * ReportDetail based on the body's Report id, adds ViewMode, then awaits
 * commonFunction.GetReportDetail and writes a View audit entry. GetReportDetail picks the stored
 * procedure, dataset type and page orientation for that id. Both methods read store location and
 * user id from SecuritySession.UserProfile.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using Swashbuckle.AspNetCore.Annotations;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostProcessRequest([FromBody] object fromdata)
        {

            // Starts empty, so a request whose processing throws still returns a JSON empty string
            // instead of an error response.
            var Result = "";
            try
            {

                // The body is re-parsed with Newtonsoft into a dynamic object so Report and
                // ViewMode can be read by name without a typed model.
                dynamic body = Newtonsoft.Json.JsonConvert.DeserializeObject(fromdata.ToString());
                ReportDetail reportDetail = new ReportDetail();
                GetReportDetail(reportDetail, body);
                // ViewMode is set here because GetReportDetail never assigns it.
                reportDetail.ViewMode = body.ViewMode;
                Result = await commonFunction.GetReportDetail(reportDetail, Report);

                #region AuditLog
                // Runs only after the report call returns without throwing, so failed requests
                // leave no audit entry.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                                         Convert.ToInt32(AuditCaptionEnum.View), "View Report", 0, Convert.ToString(AuditCaptionEnum.View) + " Report"
                                                        , (int)PrimaryProfileTypeEnum.Patient, (int)FormCodeEnum.ExaminationClinicalHome, false, false, ScreenDetails: null);

                #endregion
            }
            catch (Exception ex)
            {
                // Errors from parsing, report building or auditing are logged and swallowed; the
                // caller gets the empty Result.
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }



        /// <summary>
        /// Each branch builds a fresh SProc list holding exactly one procedure, so a ReportDetail
        /// reused across calls never keeps an earlier procedure.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, dynamic CaseArchive)
        {

            // Report is a dynamic value compared against the enum's integer, so the body must
            // carry the numeric form id.
            if (CaseArchive.Report == (int)ReportFormIdEnum.DiseaseDetail)
            {

                reportDetailData.Id = CaseArchive.Report;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();

                ReportSProc reportSProc = new ReportSProc();
                reportDetailData.DataSetName = "DiseaseDetail";
                reportSProc.Name = "sExamination.pRptExaminationDiseaseDetail";
                reportSProc.TableName = "pRptExaminationDiseaseDetail";
                // All three branches build their procedure parameters with the same GetParameters
                // call on the whole request body.
                reportSProc.Parameters = GetParameters(CaseArchive);
                reportDetailData.SProc.Add(reportSProc);

                reportDetailData.DataSetType = typeof(DiseaseDetail);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (CaseArchive.Report == (int)ReportFormIdEnum.PastHistoryDetail)
            {

                reportDetailData.Id = CaseArchive.Report;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();

                ReportSProc reportSProc = new ReportSProc();

                reportDetailData.DataSetName = "PastHistoryDetail";
                reportSProc.Name = "sExamination.pRptExaminationPastHistoryDetail";
                reportSProc.TableName = "pRptExaminationPastHistoryDetail";
                reportSProc.Parameters = GetParameters(CaseArchive);
                reportDetailData.SProc.Add(reportSProc);

                reportDetailData.DataSetType = typeof(PastHistoryDetail);
                reportDetailData.ReportType = ReportType.PDF;
                // Past history is the only report laid out in landscape; the other two use
                // portrait.
                reportDetailData.ReportOrientation = ReportOrientation.Landscape; ;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else
            {
                // Any Report id other than the two checked above, including an unknown one, gets
                // the examination detail form.
                reportDetailData.Id = CaseArchive.Report;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();

                ReportSProc reportSProc = new ReportSProc();
                
                reportDetailData.DataSetName = "ExaminationDetailForm";
                reportSProc.Name = "[sExamination].[pRptExaminationDetail]";
                reportSProc.TableName = "pRptExaminationDetail";
                reportSProc.Parameters = GetParameters(CaseArchive);
                reportDetailData.SProc.Add(reportSProc);

                reportDetailData.DataSetType = typeof(ExaminationDetailForm);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
        }


    }
}
