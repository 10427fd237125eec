/*
 * Builds the criteria screen for an expense report and turns the chosen criteria into a report
 * request. The constructor resolves the connection string, screen title and permissions. OnGet
 * fills the three dropdowns and defaults both dates. OnGetProcessRequest then builds a
 * ReportDetail through GetReportDetail and GetParameters, mixing the request values with the
 * signed-in user's session profile. It hands that ReportDetail to CommonFunction.GetReportDetail
 * and returns the resulting string as JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Infrastructure.Helper;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Azure.Storage.Blob;
using System.Data.Common;
using Microsoft.AspNetCore.Antiforgery;
using Serilog;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.ReportCriteria
{
    public class ExpenseReportCriteriaModel : MasterPageModel
    {
        /// <summary>
        /// Filled by the constructor from getconnectionstring(configuration), not from the injected
        /// options. Each helper property below builds a new object from it.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Static, so it is shared by every instance, and each construction of this page model
        /// overwrites it.
        /// </summary>
        public static IHttpContextAccessor httpContextAccessor;
        public IConfiguration Configuration { get; }
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int ReportId { get; set; }
        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public int ExpenseGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExpenseGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }


        /// <summary>
        /// Each read constructs a new clConn; nothing is cached between reads.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Depends on Configuration, which the constructor assigns last, so this property only gets
        /// a non-null configuration once construction has finished.
        /// </summary>
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        public SecurityDB SecurityService
        {
            get { return new SecurityDB(strConnectionString); }
        }
        /// <summary>
        /// The order matters: strConnectionString must be set before SetScreenTitle receives it.
        /// </summary>
        public ExpenseReportCriteriaModel(IHttpContextAccessor _httpContextAccessor, Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(_httpContextAccessor, _strConnectionString)

        {
            httpContextAccessor = _httpContextAccessor;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SupportScreenId.Other.ExpenseReport, strConnectionString);
            GetPermission();
            Configuration = configuration;
        }
        /// <summary>
        /// Evaluated once per page instance against the ExpenseReport task; the flags are exposed
        /// as properties and not checked by the handlers here.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.ExpenseReport, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.ExpenseReport, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.ExpenseReport, PermissionType.Delete);
        }
        /// <summary>
        /// Both dates default to the current moment including its time part, though the display
        /// format shows only dd/MM/yyyy.
        /// </summary>
        public async Task OnGet()
        {
            ddlExpenseGroup = await LoadExpenseExpenseGroupDropDownList();
            ddlReport = LoadReportDropDown();
            ddlReportViewMode = LoadReportViewModeDropDownList();
            FromDate = DateTime.Now;
            ToDate = DateTime.Now;
        }
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            //Loading values into dopdown control from static data class
            StaticDataHelper staticds = new StaticDataHelper();
            return staticds.FillReportViewModeDropDownList();
        }
        private async Task<List<SelectListItem>> LoadExpenseExpenseGroupDropDownList()
        {
            List<SelectListItem> AO = await commonFunction.LoadExpenseGroup();
            return AO;
        }
        /// <summary>
        /// Any exception, for example from the session lookup or a null report Name, is logged, and
        /// an empty list comes back, so the page still renders with an empty report dropdown.
        /// </summary>
        private List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> list = new List<SelectListItem>();
            var auths = new List<ReportDetail>();
            try
            {
                // The current user's id and the fixed value 29 select which reports the user may
                // pick.
                auths = SecurityService.GetReportDropDownData(SecuritySession.UserProfile.UserId, 29);
                List<SelectListItem> dayCountDropDownList = auths.ConvertAll(a =>
                {
                    return new SelectListItem()
                    {
                        Text = a.Name.ToString(),
                        Value = a.Id.ToString(),
                        Selected = false
                    };
                });
                return dayCountDropDownList;
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return list;
        }
        /// <summary>
        /// Query values arrive as plain parameters that shadow the bound properties of the same
        /// names. The dates stay strings until GetParameters parses them. ViewMode is copied onto
        /// the detail only after GetReportDetail has filled everything else.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, int ExpenseGroupId, int ReportId, string ViewMode)
        {
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(FromDate, ToDate, ExpenseGroupId, ReportId, reportDetailData);
            reportDetailData.ViewMode = ViewMode;
            var ReturnAuths = string.Empty;
            var auths = await commonFunction.GetReportDetail(reportDetailData, ReportId);
            ReturnAuths = auths;
            return new JsonResult(ReturnAuths);

        }
        public IActionResult OnPost()
        {
            return Page();
        }

        #region "Report Service Layer"
        /// <summary>
        /// Only ReportId 10078 gets an Id, stored procedure, dataset name and dataset type. Any
        /// other id still receives the PDF, portrait and session fields, but its SProc and dataset
        /// members stay as the new ReportDetail had them.
        /// </summary>
        private void GetReportDetail(string FromDate, string ToDate, int ExpenseGroupId, int ReportId, ReportDetail reportDetailData)
        {

            if (ReportId == 10078)
            {
                reportDetailData.Id = ReportId;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sProc = new ReportSProc();

                reportDetailData.DataSetName = "ExpenseReport";
                sProc.Name = "[sAccounting].[pRptExpense]";
                sProc.TableName = "pRptExpense";
                // The parameter list is built for this one procedure, using the same raw criteria
                // values the caller received.
                sProc.Parameters = GetParameters(FromDate, ToDate, ExpenseGroupId, ReportId);
                reportDetailData.SProc.Add(sProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.FinancialManagement.Accounting.ExpenseReport);

            }
            reportDetailData.ReportType = LordeFen.Core.Framework.BaseFrameworkBE.ReportType.PDF;
            reportDetailData.ReportOrientation = LordeFen.Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
        }
        private List<ReportParameter> GetParameters(string FromDate, string ToDate, int ExpenseGroupId, int ReportId)
        {
            List<ReportParameter> parameters = new List<ReportParameter>();
            ReportParameter rptParameter = null;

            rptParameter = new ReportParameter();
            rptParameter.Name = "@rStoreLocationId";
            rptParameter.Value = SecuritySession.UserProfile.StoreLocationId;
            rptParameter.Type = DbType.String;
            parameters.Add(rptParameter);

            // An empty or null date string omits that parameter entirely rather than sending a
            // null value.
            if (!string.IsNullOrEmpty(FromDate))
            {
                rptParameter = new ReportParameter();
                rptParameter.Name = "@rFromDate";
                // Convert.ToDateTime parses using the current culture and throws a FormatException
                // on text it cannot read. The result is then sent as a formatted string, in which
                // "/" becomes the culture's date separator, even though the declared type is Date.
                rptParameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                rptParameter.Type = DbType.Date;
                parameters.Add(rptParameter);
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                rptParameter = new ReportParameter();
                rptParameter.Name = "@rToDate";
                rptParameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                rptParameter.Type = DbType.Date;
                parameters.Add(rptParameter);
            }

            if (ReportId == 10078)
            {
                rptParameter = new ReportParameter();
                rptParameter.Name = "@rExpenseGroupId";
                // Any non-positive group id is normalised to 0. For example, -1 becomes 0, while 5
                // is passed through unchanged.
                if (ExpenseGroupId <= 0)
                {
                    rptParameter.Value = 0;
                }
                else
                {
                    rptParameter.Value = ExpenseGroupId;
                }

                rptParameter.Type = DbType.String;
                parameters.Add(rptParameter);

            }

            // The organisation parameter is added for report ids 10078 and 10080.
            if (ReportId == 10078 || ReportId == 10080)
            {
                rptParameter = new ReportParameter();
                rptParameter.Name = "@rOrgId";
                rptParameter.Value = SecuritySession.UserProfile.OrgId;
                rptParameter.Type = DbType.String;
                parameters.Add(rptParameter);
            }
            return parameters;
        }
        #endregion /Report Service Layer
    }
}
