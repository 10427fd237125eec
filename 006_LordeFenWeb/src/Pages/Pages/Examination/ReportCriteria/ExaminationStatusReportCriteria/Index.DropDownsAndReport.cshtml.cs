/*
 * Serves the AJAX posts of an examination status report criteria page: refreshing dependent
 * drop-downs and building the final report request. Each drop-down handler re-parses the posted
 * body into one integer and passes it, with a fixed level number from 2 to 9, to
 * commonFunction.getDropDown. It then writes a "View Report" info audit entry and returns the
 * resulting string as JSON. OnPostProcessRequest parses the body dynamically, lets GetReportDetail
 * fill a ReportDetail for report 10047, 10048 or 10049, and hands it with ReportId to
 * commonFunction.GetReportDetail. Every handler catches and logs any exception and still returns
 * Result, which stays empty when the failure comes before it is assigned.
 */
#region Reference
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using LordeFen.Infrastructure.Helper;
#endregion

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region Post Method
        /// <summary>
        /// Level 2 lookup. The posted value is expected to be a single number; Obj.ToString() is
        /// re-parsed with Json.NET so Convert.ToInt32 can turn it into an int. A body of null
        /// parses to null and converts to 0, while non-numeric text throws and ends in the catch.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] object Obj)
        {
            string Result = "";
            try
            {

                object jsonObjdata = JsonConvert.DeserializeObject(Obj.ToString());
                // The second argument is the only thing that differs between the eight drop-down
                // handlers in this file: 2 here, then 3, 4, 5, 6, 7, 8 and 9 in declaration order.
                Result = await commonFunction.getDropDown(Convert.ToInt32(jsonObjdata), 2);

                #region Audit
                // The audit runs only after getDropDown succeeds, so a failed lookup is never
                // audited. If the audit call itself throws, Result already holds the list and is
                // still returned.
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                     (int)LordeFen.SessionHelper.AuditLog.MenuList.View_Report, "View Report",
                     0,
                     "View Report",
                     (int)LordeFen.Infrastructure.Helper.AuditLogEnums.AuditLogCategory.Info,
                     (int)LordeFen.SessionHelper.MenuEntities.MenuEntitiesMap.Examination);
                #endregion
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so the client receives the same empty
                // string it would get for an empty list and cannot tell the two apart.
                Log.Error(e, e.Message);
            }
            // JsonResult serializes the string as a JSON string literal, so the page receives the
            // getDropDown text quoted and escaped and must unwrap it before use.
            return new JsonResult(Result);
        }
        /// <summary>
        /// Level 3 lookup. Parsing, auditing and error handling are identical to the level 2
        /// handler; only the number passed to getDropDown changes.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] object Obj)
        {
            string Result = "";
            try
            {

                // A value such as 12.7 converts to 13, because Convert.ToInt32 rounds a floating
                // value to the nearest even integer on ties instead of truncating.
                object jsonObjdata = JsonConvert.DeserializeObject(Obj.ToString());
                Result = await commonFunction.getDropDown(Convert.ToInt32(jsonObjdata), 3);

                #region Audit
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                     (int)LordeFen.SessionHelper.AuditLog.MenuList.View_Report, "View Report",
                     0,
                     "View Report",
                     (int)LordeFen.Infrastructure.Helper.AuditLogEnums.AuditLogCategory.Info,
                     (int)LordeFen.SessionHelper.MenuEntities.MenuEntitiesMap.Examination);
                #endregion
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Level 4 lookup, with the same pattern; keep the handler name in step with the page
        /// script that posts to it, since Razor Pages routes by the name after OnPost.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] object Obj)
        {
            string Result = "";
            try
            {

                object jsonObjdata = JsonConvert.DeserializeObject(Obj.ToString());
                Result = await commonFunction.getDropDown(Convert.ToInt32(jsonObjdata), 4);

                #region Audit
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                     (int)LordeFen.SessionHelper.AuditLog.MenuList.View_Report, "View Report",
                     0,
                     "View Report",
                     (int)LordeFen.Infrastructure.Helper.AuditLogEnums.AuditLogCategory.Info,
                     (int)LordeFen.SessionHelper.MenuEntities.MenuEntitiesMap.Examination);
                #endregion
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Level 5 lookup. Same body as the others; the input is one id and the output is whatever
        /// text getDropDown produces for that id at this level.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] object Obj)
        {
            string Result = "";
            try
            {
                object jsonObjData = JsonConvert.DeserializeObject(Obj.ToString());
                Result = await commonFunction.getDropDown(Convert.ToInt32(jsonObjData), 5);
                #region Audit
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                     (int)LordeFen.SessionHelper.AuditLog.MenuList.View_Report, "View Report",
                     0,
                     "View Report",
                     (int)LordeFen.Infrastructure.Helper.AuditLogEnums.AuditLogCategory.Info,
                     (int)LordeFen.SessionHelper.MenuEntities.MenuEntitiesMap.Examination);
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Level 6 lookup following the same parse, fetch, audit and return order.
        /// </summary>
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] object Obj)
        {
            string Result = "";
            try
            {
                object jsonObjData = JsonConvert.DeserializeObject(Obj.ToString());
                Result = await commonFunction.getDropDown(Convert.ToInt32(jsonObjData), 6);
                #region Audit
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                     (int)LordeFen.SessionHelper.AuditLog.MenuList.View_Report, "View Report",
                     0,
                     "View Report",
                     (int)LordeFen.Infrastructure.Helper.AuditLogEnums.AuditLogCategory.Info,
                     (int)LordeFen.SessionHelper.MenuEntities.MenuEntitiesMap.Examination);
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Level 7 lookup following the same parse, fetch, audit and return order.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] object Obj)
        {
            string Result = "";
            try
            {
                object jsonObjData = JsonConvert.DeserializeObject(Obj.ToString());
                Result = await commonFunction.getDropDown(Convert.ToInt32(jsonObjData), 7);
                #region Audit
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                     (int)LordeFen.SessionHelper.AuditLog.MenuList.View_Report, "View Report",
                     0,
                     "View Report",
                     (int)LordeFen.Infrastructure.Helper.AuditLogEnums.AuditLogCategory.Info,
                     (int)LordeFen.SessionHelper.MenuEntities.MenuEntitiesMap.Examination);
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Level 8 lookup following the same parse, fetch, audit and return order.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] object Obj)
        {
            string Result = "";
            try
            {

                object jsonObjdata = JsonConvert.DeserializeObject(Obj.ToString());
                Result = await commonFunction.getDropDown(Convert.ToInt32(jsonObjdata), 8);

                #region Audit
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                     (int)LordeFen.SessionHelper.AuditLog.MenuList.View_Report, "View Report",
                     0,
                     "View Report",
                     (int)LordeFen.Infrastructure.Helper.AuditLogEnums.AuditLogCategory.Info,
                     (int)LordeFen.SessionHelper.MenuEntities.MenuEntitiesMap.Examination);
                #endregion
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Level 9 lookup and the last of the drop-down handlers. Each one audits as a report view
        /// even though it only refreshes a list.
        /// </summary>
        public async Task<JsonResult> OnPostChangeRoundDropDownList([FromBody] object Obj)
        {
            string Result = "";
            try
            {
                object jsonObjData = JsonConvert.DeserializeObject(Obj.ToString());
                Result = await commonFunction.getDropDown(Convert.ToInt32(jsonObjData), 9);

                #region Audit
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                     LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                     (int)LordeFen.SessionHelper.AuditLog.MenuList.View_Report, "View Report",
                     0,
                     "View Report",
                     (int)LordeFen.Infrastructure.Helper.AuditLogEnums.AuditLogCategory.Info,
                     (int)LordeFen.SessionHelper.MenuEntities.MenuEntitiesMap.Examination);
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Builds and runs the report itself. The body carries at least Report and ViewMode plus
        /// whatever criteria GetReportDetail reads through GetParameters.
        /// </summary>
        public async Task<JsonResult> OnPostProcessRequest([FromBody] object fromdata)
        {
            string Result = "";
            try
            {
                // As dynamic, member names such as Report and ViewMode are resolved only at
                // runtime, so a renamed field on the page fails here or yields null rather than
                // failing at compile time.
                dynamic ExaminationStatusReport = JsonConvert.DeserializeObject(fromdata.ToString());
                // A fresh ReportDetail per request, so nothing from a previous run carries over.
                ReportDetail reportDetailData = new();

                GetReportDetail(reportDetailData, ExaminationStatusReport);
                // ViewMode is copied after GetReportDetail because that method never sets it; it
                // comes straight from the request.
                reportDetailData.ViewMode = ExaminationStatusReport.ViewMode;

                // The class member ReportId is passed alongside the detail, separate from the Id
                // that GetReportDetail sets from the request's Report value.
                Result = await commonFunction.GetReportDetail(reportDetailData, ReportId);

                #region Audit
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                         LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                         LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                         (int)LordeFen.SessionHelper.AuditLog.MenuList.View_Report, "View Report",
                         0,
                         "View Report",
                         (int)LordeFen.Infrastructure.Helper.AuditLogEnums.AuditLogCategory.Info,
                         (int)LordeFen.SessionHelper.MenuEntities.MenuEntitiesMap.Examination);
                #endregion
            }
            catch (Exception e)
            {
                // On any failure, including an unknown Report value that makes the later call
                // throw, the client gets an empty string rather than an error status.
                Log.Error(e, e.Message);
            }

            return new JsonResult(Result);
        }
        /// <summary>
        /// Fills reportDetailData according to the Report number. For example, Report 10048 gives
        /// Id 10048, DataSetName "ExaminationStatus" and one procedure
        /// [sExamination].[pRptExaminationStatus] with TableName "pRptExaminationStatus" and
        /// DataSetType ExaminationStatus. Any other number leaves Id, SProc, DataSetName and
        /// DataSetType unset but still applies the common settings at the end.
        /// </summary>
        public void GetReportDetail(ReportDetail reportDetailData, dynamic ExaminationStatusReport)
        {
            if (ExaminationStatusReport.Report == 10047)
            {
                reportDetailData.Id = 10047;
                // Each branch replaces SProc with a new list holding exactly one procedure, so
                // calling this twice on the same object does not add duplicate entries.
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sProc = new ReportSProc();

                reportDetailData.DataSetName = "ExaminationList";
                // Name is schema-qualified with brackets, while TableName is the bare procedure
                // name used to label the result table.
                sProc.Name = "[sExamination].[pRptExaminationList]";
                sProc.TableName = "pRptExaminationList";
                // All three reports take their parameters from the same criteria object through
                // GetParameters, so they share one parameter set.
                sProc.Parameters = GetParameters(ExaminationStatusReport);
                reportDetailData.SProc.Add(sProc);
                // The dataset class is stored as a Type, not an instance, for whatever later
                // builds the data set.
                reportDetailData.DataSetType = typeof(ExaminationList);
            }
            else if (ExaminationStatusReport.Report == 10048)
            {
                reportDetailData.Id = 10048;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sProc = new ReportSProc();

                reportDetailData.DataSetName = "ExaminationStatus";
                sProc.Name = "[sExamination].[pRptExaminationStatus]";
                sProc.TableName = "pRptExaminationStatus";
                sProc.Parameters = GetParameters(ExaminationStatusReport);
                reportDetailData.SProc.Add(sProc);
                // Same shape as the 10047 branch, differing only in the dataset name, procedure,
                // table name and dataset class.
                reportDetailData.DataSetType = typeof(ExaminationStatus);
            }
            else if (ExaminationStatusReport.Report == 10049)
            {
                reportDetailData.Id = 10049;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sProc = new ReportSProc();

                reportDetailData.DataSetName = "PendingExamination";
                sProc.Name = "[sExamination].[pRptPendingExamination]";
                sProc.TableName = "pRptPendingExamination";
                sProc.Parameters = GetParameters(ExaminationStatusReport);
                reportDetailData.SProc.Add(sProc);

                // 10049 uses PendingExamination for its dataset name, procedure, table name and
                // dataset class.
                reportDetailData.DataSetType = typeof(PendingExamination);
            }
            // These settings run after the branch for every Report value: always RDLC output in
            // portrait orientation.
            reportDetailData.ReportType = ReportType.RDLC;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            // PrintedBy and StoreLocationId come from the current session profile, not from the
            // request body, so the page cannot override them.
            reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            reportDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
        }
        #endregion

    }
}
