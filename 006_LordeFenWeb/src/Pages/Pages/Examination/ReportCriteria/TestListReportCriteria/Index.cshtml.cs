/*
 * Razor page model for building one of two test-list reports from a chosen report, view mode and
 * test. The constructor sets the connection string, the screen title, the department-group list
 * and hdnNavId from the query string. OnGet fills the report, view-mode and test dropdowns from
 * static data and two SQL queries. OnGetProcessRequests turns the chosen values into a
 * ReportDetail through GetReportDetail and GetParameters, hands it to
 * CommonFunction.GetReportDetail, writes an audit entry and returns the result as JSON. Exceptions
 * are logged and swallowed, so failures show up as null lists or an empty JSON result.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestListReportCriteria
{
    public class IndexModel : MasterPageModel

    {

        #region Variables
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options, which go only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion

        #region Properties

        public string ScreenName { get; set; }

        [BindProperty]
        public int Report { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }


        [BindProperty]
        public int ViewMode { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty]
        public int Test { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlTest { get; set; }

        public List<SelectListItem> ddlFilter { get; set; }
        public int? hdnNavId { get; private set; }

        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        public IStringLocalizer<DiagnosisResources> _localizer { get; set; }

        public IConfiguration Configuration { get; }

        /// <summary>
        /// Each read builds a new clConn, so two uses in one statement work on two separate
        /// instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }

        }

        public SecurityDB SecurityServiceClient
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }

        }


        /// <summary>
        /// Built fresh on each access from strConnectionString and Configuration, so both must be
        /// set before it is first read.
        /// </summary>
        private CommonFunction commonFunction
        {

            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }


        #endregion


        public IndexModel(IStringLocalizer<DiagnosisResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                Configuration = configuration;

                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Examination.TestListReport, strConnectionString);
                // Blocks on the asynchronous call with .Result, because a constructor cannot
                // await.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;

                // A missing hdnNavId casts to a null string, which Convert.ToInt32 turns into 0,
                // so the property holds 0 rather than null. A non-numeric value throws, and the
                // catch then skips the _localizer assignment below.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                this.Configuration = configuration;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task<List<SelectListItem>> LoadReportDropDown()
        {
            try
            {
                // Reads the report options for the criteria screen, passing false for
                // @rIsObsolete, and maps each row to a SelectListItem.
                var sSQL = sReportSetup.oSelect.ForCriteria;
                var ddlUserName = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.Text,
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));

                return ddlUserName.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Returns null instead of an empty list, so OnGet leaves ddlReport null when the
                // query fails.
                return null;
            }
        }


        public async Task<List<SelectListItem>> LoadDropdownTest()
        {
            try
            {
                var sSQL = sTest.oSelect.ForExamination;
                // Passes explicit sizes (1 for the bit, 4 for the int), and the organisation id
                // comes from the session profile of the current user.
                var ddlUserName = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));

                return ddlUserName.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }


        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            var staticDataHelper = new StaticDataHelper();
            List<SelectListItem> temp = staticDataHelper.FillReportViewModeDropDownList();
            return temp;
        }

        /// <summary>
        /// Fills the view-mode list first from static data, then runs the two queries one after the
        /// other.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                this.ddlReportViewMode = this.LoadReportViewModeDropDownList();
                this.ddlReport = await this.LoadReportDropDown();
                this.ddlTest = await this.LoadDropdownTest();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Handler for the ProcessRequests GET; its arguments bind from the query string. ViewMode
        /// is copied onto the detail after GetReportDetail, so that method never sees it.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequests(int Report, string ViewMode, int Test)
        {
            try
            {
                ReportDetail parameters = new ReportDetail();
                GetReportDetail(parameters, Report, Test);

                parameters.ViewMode = ViewMode;
                var Result = await this.commonFunction.GetReportDetail(parameters, Report);
                // The audit entry is written only after the report call returns without throwing.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.TestListReport, "View Report", 0L, "View Report", 3);
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // On any failure the client receives an empty JSON string instead of report data.
                return new JsonResult("");
            }

        }

        /// <summary>
        /// Picks the stored procedure and dataset by report id. For example, Report 10133 gives
        /// [sExamination].[pRptTestListwithNormalRange] with the TestListwithNormalRange dataset
        /// type. For any other id except 10134 the SProc list stays empty and DataSetName stays
        /// unset, but the common fields below are still filled.
        /// </summary>
        public void GetReportDetail(ReportDetail reportDetailData, int Report, int Test)
        {

            try
            {
                reportDetailData.Id = Report;
                reportDetailData.SProc = new List<ReportSProc>();


                if (Report == (int)ServiceCostAnalysis.Report.TestListwithNormalRange)
                {

                    ReportSProc obj = new ReportSProc();
                    reportDetailData.DataSetName = "TestListwithNormalRange";
                    obj.Name = "[sExamination].[pRptTestListwithNormalRange]";
                    obj.TableName = "pRptTestListwithNormalRange";
                    obj.Parameters = this.GetParameters(Report, Test);
                    reportDetailData.SProc.Add(obj);
                    reportDetailData.DataSetType = typeof(TestListwithNormalRange);
                    reportDetailData.ReportType = ReportType.ReportCriteria;
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

                }


                else if (Report == (int)ServiceCostAnalysis.Report.TestListwithMinMaxRange)
                {

                    ReportSProc obj = new ReportSProc();
                    reportDetailData.DataSetName = "TestListwithMinMaxRange";
                    obj.Name = "[sExamination].[pRptTestListMinMaxRange]";
                    obj.TableName = "pRptTestListMinMaxRange";
                    obj.Parameters = this.GetParameters(Report, Test);
                    reportDetailData.SProc.Add(obj);
                    reportDetailData.DataSetType = typeof(TestListwithMinMaxRange);
                    reportDetailData.ReportType = ReportType.ReportCriteria;
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

                }

                // Sets these fields again after the branches so they also apply when no branch
                // matched. StoreLocationId is set only here.
                reportDetailData.ReportType = ReportType.ReportCriteria;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private List<ReportParameter> GetParameters(int Report, int Test)
        {
            var parameters = new List<ReportParameter>();
            ReportParameter para = null;

            para = new ReportParameter();
            para.Name = "@rTestId";
            if (Test > 0)
            {
                para.Value = Test;
            }
            else
            {
                para.Value = 0;
            }

            para.Type = DbType.String;
            parameters.Add(para);

            para = new ReportParameter();
            para.Name = "@rOrgId";
            para.Value = SecuritySession.UserProfile.OrgId;
            para.Type = DbType.String;
            parameters.Add(para);



            return parameters;
        }
        /// <summary>
        /// Private enum whose two values are the report ids that GetReportDetail compares against
        /// the requested Report.
        /// </summary>
        private static class ServiceCostAnalysis
        {
            public enum Report
            {
                TestListwithNormalRange = 10133,
                TestListwithMinMaxRange = 10134
            }
        }
    }
}
