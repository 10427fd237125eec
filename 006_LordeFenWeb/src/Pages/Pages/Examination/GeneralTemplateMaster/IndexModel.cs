/*
 * Page model for searching and printing general templates. GET and POST run the same search. It
 * reloads the group dropdown, queries templates for the session organisation using the bound Code,
 * Title and group as wildcard filters, and writes a "Search" audit entry, leaving the result in
 * the public ds. Create and print permissions are read once in the constructor. A print request
 * builds a ReportDetail for one report procedure and its parameters, has CommonFunction produce it
 * in PDF mode, audits the view, and returns the result string as JSON.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Sapphire.Beltavan.Report.ReportDatasets.ClinicalInformation.Examination;

namespace LordeFen.Web.Pages.Pages.Examination.GeneralTemplateMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        //Security
        public bool AllowCreate { get; set; }
        public bool AllowPrint { get; set; }
        /// <summary>
        /// Read from the query string in the constructor, not from the posted form.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }
        [BindProperty] public string Title { get; set; }
        [BindProperty] public string Code { get; set; }
        [BindProperty]
        public int GeneralTemplateGroupId { get; set; }
        [BindProperty] public List<SelectListItem> ddlGeneralTemplateGroup { get; set; }
        /// <summary>
        /// Holds the last search result; it stays an empty DataSet if SearchClick throws before the
        /// assignment.
        /// </summary>
        public DataSet ds = new DataSet();

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration _configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(_configuration);
                // commonFunction reads this field on every access, so it must be set here; if the
                // line above throws, it stays null.
                configuration = _configuration;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Examination.GeneralTemplateMaster, strConnectionString);
                // Permissions come from the task's Create and Print rights and are computed once
                // per page instance.
                SetPermissions();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private void SetPermissions()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.GeneralTemplateMaster, PermissionType.Create);
            AllowPrint = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.GeneralTemplateMaster, PermissionType.Print);
        }

        public CommonGeneralTemplateMastercs _common => new CommonGeneralTemplateMastercs(strConnectionString);

        private readonly IConfiguration configuration;
        /// <summary>
        /// Builds a new CommonFunction on every read, using the replaced connection options and the
        /// stored configuration.
        /// </summary>
        public Common.CommonFunction commonFunction { get => new Common.CommonFunction(strConnectionString, configuration); }


        /// <summary>
        /// [BindProperty] values are not bound on GET, so the first load searches with empty Code
        /// and Title and group 0.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await SearchClick();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// POST carries the filter form, so the same search runs with the posted values.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await SearchClick();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #region Methods

        private async Task SearchClick()
        {
            try
            {
                ddlGeneralTemplateGroup = await _common.FillGeneralTemplateGroup();

                // Id 0 and wildcard true make this a list search. Nulls become empty strings and a
                // group id of 0 or below is sent as 0, so Title "ab" with no group gives ("",
                // "ab", 0).
                ds = await _common.GetAvailableGeneralTemplateDetail(0
                , SecuritySession.UserProfile.OrgId, (Code == null ? "" : Code), (Title == null ? "" : Title), GeneralTemplateGroupId > 0 ? GeneralTemplateGroupId : 0, true);
                
                // Reached only if the steps above did not throw, so a failed search writes no
                // audit entry.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Examination.GeneralTemplateMaster,
                                       "Search", 0, "", (int)ClinicalInformationScreenId.Examination.GeneralTemplateMaster, (int)AssessmentType.General, false, false, null);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Print

        //Print
        public async Task<JsonResult> OnPostProcessRequest([FromBody] object Obj)
        {
            // The report content comes only from the session and the fixed values set by
            // GetReportDetail and GetParameters.
            ReportDetail reportDetailData = new ReportDetail();

            //setting Report Paramters
            GetReportDetail(reportDetailData);
            reportDetailData.ViewMode = "PDF";

            // The string from CommonFunction goes to the client unchanged. This handler has no
            // catch, so an exception here also skips the audit.
            string Result = await commonFunction.GetReportDetail(reportDetailData, (int)APPResources.Report.GeneralTemplateTest);
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Examination.GeneralTemplateMaster,
                                    "View Report", 0, "View Report", (int)ClinicalInformationScreenId.Examination.GeneralTemplateMaster, (int)AssessmentType.General, false, false, null);
            return new JsonResult(Result);
        }

        /// <summary>
        /// Describes the report as a single stored procedure whose result table is named
        /// pRptGeneralTemplateTest, under the report id used again in OnPostProcessRequest.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData)
        {
            //set values in ReportDetail class
            reportDetailData.Id = (int)APPResources.Report.GeneralTemplateTest;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ProcData = new ReportSProc();

            //ReportDetail
            reportDetailData.DataSetName = "GeneralTemplateTest";

            //Store Procedures
            ProcData.Name = "[sExamination].[pRptGeneralTemplateTest]";
            ProcData.TableName = "pRptGeneralTemplateTest";
            ProcData.Parameters = GetParameters();
            reportDetailData.SProc.Add(ProcData);

            reportDetailData.DataSetType = typeof(GeneralTemplateTest);
            reportDetailData.ReportType = ReportType.pdf;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            // The printing user is taken from the session profile.
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

        }

        private List<ReportParameter> GetParameters()
        {

            List<ReportParameter> rp = new List<ReportParameter>();
            ReportParameter param = null;

            //setting parameters
            param = new ReportParameter();
            param.Name = "@rGeneralTemplateId";
            param.Value = 0;
            param.Type = DbType.String;
            rp.Add(param);

            param = new ReportParameter();
            param.Name = "@rOrgId";
            param.Value = SecuritySession.UserProfile.OrgId;
            param.Type = DbType.String;
            rp.Add(param);

            return rp;
        }
        #endregion
    }
}
