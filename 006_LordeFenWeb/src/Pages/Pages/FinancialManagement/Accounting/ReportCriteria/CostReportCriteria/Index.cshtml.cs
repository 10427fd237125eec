/*
 * Backs a cost report criteria page: OnGet fills the report and view-mode lists and defaults both
 * dates to today, and the ProcessRequest handler turns the chosen report, view mode and dates into
 * a ReportDetail. That detail is passed to CommonFunction, an audit entry is written, and the
 * result string is returned as JSON. GetReportDetail and GetParameters fill the detail from the
 * signed-in user's session profile (user, organisation and store location). Every helper object is
 * built on demand from the connection settings the constructor resolves.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading.Tasks;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.ReportCriteria.CostReportCriteria
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from getconnectionstring in the constructor; the clConn, SecurityDB and
        /// CommonFunction getters all read it, so none of them can be used before that assignment.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }
        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        
        /// <summary>
        /// The dd/MM/yyyy display format matches the day/month/year pattern GetParameters tries
        /// first when reading the dates back.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Read from the query string in the constructor; a value Convert.ToInt32 cannot parse
        /// throws there, and the constructor's catch logs it, so the assignments after it are not
        /// run.
        /// </summary>
        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IndexModel(IStringLocalizer<DiagnosisResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                Configuration = configuration;
                // Must run before the next two lines, because SetScreenTitle receives this value
                // and the commonFunction getter builds its object from it.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(FinancialManagementScreenId.Accounting.CostReport, strConnectionString);
                // .Result blocks the constructor until the asynchronous list load finishes.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the page is still created with
                // whatever was assigned before the failure.
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public IStringLocalizer<DiagnosisResources> _localizer { get; set; }
        public IConfiguration Configuration { get; }

        #region Public Methods
        /// <summary>
        /// Each read creates a new clConn; nothing is cached between reads.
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
            get { return new SecurityDB(strConnectionString); }
        }



        /// <summary>
        /// Each read builds a new CommonFunction from the connection settings and configuration, so
        /// a line that uses it twice gets two separate instances.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        /// <summary>
        /// Maps each ReportDetail returned for the current user to a list item, with Name as Text
        /// and Id as Value and nothing preselected; any failure is logged and an empty list is
        /// returned instead.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> ddlreportlist = new List<SelectListItem>();
            List<ReportDetail> reportlist = new List<ReportDetail>();
            try
            {
                reportlist = SecurityServiceClient.GetReportDropDownData(SecuritySession.UserProfile.UserId, 20);
                var selectList = reportlist.ConvertAll(a =>
                {
                    return new SelectListItem()
                    {
                        Text = a.Name.ToString(),
                        Value = a.Id.ToString(),
                        Selected = false
                    };
                });
                return selectList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return ddlreportlist;

        }


        /// <summary>
        /// View modes come from StaticDataHelper, not from the database.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            return staticDataHelper.FillReportViewModeDropDownList();
        }
        #endregion

        public void OnGet()
        {
            try
            {
                ddlReportViewMode = LoadReportViewModeDropDownList();
                ddlReport = LoadReportDropDown();
                // Both criteria dates start as the server's current date and time.
                FromDate = DateTime.Now;
                ToDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Razor Pages routes a GET with handler=ProcessRequest here; these parameters come from
        /// the request, not from the bound properties of the same names, and ViewMode arrives as
        /// text.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report, string ViewMode,string FromDate,string ToDate)
        {
            try
            {
                ReportDetail reportDetailData = new ReportDetail();
                // Fills reportDetailData in place; if it throws, the catch below returns an empty
                // result and no report is requested.
                GetReportDetail(reportDetailData, Report, FromDate, ToDate);
                reportDetailData.ViewMode = ViewMode;
                string Result = await commonFunction.GetReportDetail(reportDetailData, Report);
                #region Write Audit Log
                // Runs only after the report call has returned, so a failed report leaves no audit
                // entry; a failure here also yields the empty JSON result even though the report
                // was produced.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.Accounting.CostReport, "View Report", 0, "View Report", 3,
                        2023,
                        false, false, null);
                #endregion
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers get an empty JSON string for any failure in building, producing or
                // auditing the report.
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Only report 10080 gets a stored procedure, dataset name and dataset type; any other id
        /// still receives the output and user fields below and nothing else.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, int Report, string FromDate, string ToDate)
        {
            // A failure in this block is logged and passed on to the caller, so no report is
            // generated from a partly filled detail.
            try
            {
                if (Report == 10080)
                {
                    reportDetailData.Id = 10080;
                    reportDetailData.SProc = new List<ReportSProc>();
                    ReportSProc rs = new ReportSProc();
                    reportDetailData.DataSetName = "CostReport";
                    rs.Name = "[sAccounting].[pRptTotalCost]";
                    rs.TableName = "pRptTotalCost";
                    // The parameter list is attached to the single stored procedure added for this
                    // report.
                    rs.Parameters = GetParameters(Report, FromDate, ToDate);
                    reportDetailData.SProc.Add(rs);
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.FinancialManagement.Accounting.CostReport);
                }
                // These fields are set for every report id: PDF output in portrait, plus the
                // current user, organisation and store location.
                reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }

        private List<ReportParameter> GetParameters(int Report, string FromDate, string ToDate)
        {
            List<ReportParameter> parameters = new List<ReportParameter>();
            ReportParameter parameter = null;
            parameter = new ReportParameter();
            parameter.Name = "@rStoreLocationId";
            parameter.Value = SecuritySession.UserProfile.StoreLocationId;
            // The store location is sent typed as a string.
            parameter.Type = DbType.String;
            parameters.Add(parameter);

            if (!string.IsNullOrEmpty(FromDate))
            {
                parameter = new ReportParameter();
                parameter.Name = "@rFromDate";
                // The page's day/month/year text is read without the server culture, and any
                // other date text (such as the date input's "2024-03-15") as before; the output
                // always uses "/", so "15/03/2024" becomes "2024/03/15". An unparsable string
                // throws here.
                parameter.Value = (DateTime.TryParseExact(FromDate, "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var fromDate) ? fromDate : Convert.ToDateTime(FromDate)).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                // The value is formatted text but is declared as a date type.
                parameter.Type = DbType.Date;
                parameters.Add(parameter);
            }
            // An empty or null to-date adds no @rToDate parameter; otherwise it is parsed and
            // formatted the same way as the from-date.
            if (!string.IsNullOrEmpty(ToDate))
            {
                parameter = new ReportParameter();
                parameter.Name = "@rToDate";
                parameter.Value = (DateTime.TryParseExact(ToDate, "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var toDate) ? toDate : Convert.ToDateTime(ToDate)).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                parameter.Type = DbType.Date;
                parameters.Add(parameter);
            }
            // Only report 10080 gets the organisation parameter.
            if (Report == 10080)
            {
                parameter = new ReportParameter();
                parameter.Name = "@rOrgId";
                parameter.Value = SecuritySession.UserProfile.OrgId;
                parameter.Type = DbType.String;
                parameters.Add(parameter);
            }
            return parameters;
        }
    }
}
