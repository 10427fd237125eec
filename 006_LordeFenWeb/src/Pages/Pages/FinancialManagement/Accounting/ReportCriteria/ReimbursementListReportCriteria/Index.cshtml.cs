/*
 * A Razor page model for the reimbursement report. On GET it fills the report and view-mode
 * dropdowns and sets both dates to the current time. The JSON handler builds a ReportDetail with
 * GetReportDetail and GetParameters, passes it to CommonFunction.GetReportDetail, writes an audit
 * entry and returns the result. The user id, organisation and store location all come from
 * SecuritySession.UserProfile. The helper properties share one connection string, which the
 * constructor sets.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using System.Data;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.ReportCriteria.ReimbursementListReportCriteria
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The constructor sets this from getconnectionstring(configuration), not from the injected
        /// options, which only go to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowPrint { get; set; }

        [BindProperty]
        public int ReportId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }

        [BindProperty]
        public string ViewMode { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }


        /// <summary>
        /// GetReportDetail compares ReportId with this value to pick the report setup. The literal
        /// Id assigned inside that branch must stay equal to it.
        /// </summary>
        private static class Expense
        {
            public enum Report
            {
                Reimbursement = 10079,
            }
        }
        /// <summary>
        /// Shown and edited as dd/MM/yyyy. OnGetProcessRequest does not read this property; it
        /// takes its own string parameter of the same name.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]

        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]

        public DateTime? ToDate { get; set; }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Each access builds a new instance, so callers should not expect one shared object or any
        /// state between uses.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        private SecurityDB SecurityServiceClient
        {
            get
            {
                return new SecurityDB(this.strConnectionString);
            }
        }

        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(this.strConnectionString, this.Configuration);
            }
        }

        /// <summary>
        /// The connection string is set before SetScreenTitle and GetPermission because both depend
        /// on it. Exceptions are logged and swallowed, so the page can still be built with
        /// ScreenName null or AllowPrint false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
     : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.SupportScreenId.Other.ReimbursementReport, strConnectionString);
                GetPermission();
                Configuration = configuration;
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// AllowPrint depends on the print permission for the reimbursement task. If the check
        /// throws, the failure is logged and the property keeps its earlier value.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowPrint = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.ReimbursementReport, PermissionType.Print);

            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// Both dates start as the current local date and time, which the dd/MM/yyyy display format
        /// then shows.
        /// </summary>
        public void OnGet()
        {
            ddlReport = LoadReportDropDown();
            ddlReportViewMode = LoadReportViewModeDropDownList();
            FromDate = System.DateTime.Now;
            ToDate = System.DateTime.Now;
        }

        #region Dropdown Fills
        // View Mode Drop down fill
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper test = new StaticDataHelper();
            return test.FillReportViewModeDropDownList();
        }

        /// <summary>
        /// Report entries come from the security service for the current user, with 30 passed as
        /// the second argument. Any failure, including a null Name, is logged, and the method
        /// returns an empty list.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> lstReportDetails = new List<SelectListItem>();
            List<ReportDetail> lstReportLD = new List<ReportDetail>();
            try
            {
                lstReportLD = SecurityServiceClient.GetReportDropDownData(SecuritySession.UserProfile.UserId, 30);
                var lstReports = lstReportLD.ConvertAll(delegate (ReportDetail data)
                {
                    return new SelectListItem()
                    {
                        Text = data.Name.ToString(),
                        Value = data.Id.ToString(),
                        Selected = false
                    };
                });
                return lstReports;
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return lstReportDetails;
        }

        #endregion Dropdown Fills

        /// <summary>
        /// All arguments arrive as plain handler parameters. The audit entry is written only after
        /// the report call finishes, so an exception from commonFunction skips the audit.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, int ReportId, string ViewMode)
        {
            Core.Framework.BaseFrameworkBE.ReportDetail reportDetailData = new Core.Framework.BaseFrameworkBE.ReportDetail();

            // Fills the object in place. For an unmatched ReportId only the common PDF,
            // orientation and session fields get set.
            GetReportDetail(reportDetailData, FromDate, ToDate, ReportId);
            reportDetailData.ViewMode = ViewMode;
            var Result = await commonFunction.GetReportDetail(reportDetailData, ReportId);
            //Audit
            //--------------------------------------
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                           SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.ReimbursementReport, "View Report",
                          0, "View Report", 3, 2023, false, false);
            //--------------------------------------
            return new JsonResult(Result);
        }

        /// <summary>
        /// Changes the caller's object instead of returning a new one. An exception partway through
        /// is logged, and the caller goes on with a partly filled object.
        /// </summary>
        private void GetReportDetail(Core.Framework.BaseFrameworkBE.ReportDetail reportDetailData, string FromDate, string Todate, int ReportId)
        {
            try
            {
                if (ReportId == (int)Expense.Report.Reimbursement)
                {
                    // Reimbursement
                    reportDetailData.Id = 10079;
                    // The report runs one stored procedure, and its rows go into the
                    // ReimbursementReport typed dataset through the TableName and DataSetName set
                    // here.
                    reportDetailData.SProc = new List<ReportSProc>();

                    ReportSProc sProc_Stock = new ReportSProc();
                    sProc_Stock.Name = "[sAccounting].[pRptReimbursement]";
                    sProc_Stock.TableName = "pRptReimbursement";
                    sProc_Stock.Parameters = GetParameters(FromDate, Todate);
                    reportDetailData.SProc.Add(sProc_Stock);
                    reportDetailData.DataSetName = "ReimbursementReport";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.FinancialManagement.Accounting.ReimbursementReport);
                }

                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }

        }



        /// <summary>
        /// The store location parameter always comes first. Each date is added only when its string
        /// is non-empty, so a blank date leaves that parameter out of the list.
        /// </summary>
        private List<ReportParameter> GetParameters(string FromDate, string ToDate)
        {
            List<ReportParameter> lstRP = new List<ReportParameter>();
            ReportParameter RPParam = null;

            RPParam = new ReportParameter();
            RPParam.Name = "@rStoreLocationId";
            RPParam.Value = SecuritySession.UserProfile.StoreLocationId;
            RPParam.Type = DbType.String;
            lstRP.Add(RPParam);

            if (!string.IsNullOrEmpty(FromDate))
            {


                RPParam = new ReportParameter();
                RPParam.Name = "@rFromDate";
                // Convert.ToDateTime parses with the current culture, so day/month order in the
                // input depends on the server's culture. The output is year, month, day, joined
                // with the culture's date separator.
                RPParam.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                RPParam.Type = DbType.Date;
                lstRP.Add(RPParam);
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                RPParam = new ReportParameter();
                RPParam.Name = "@rToDate";
                RPParam.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                RPParam.Type = DbType.Date;
                lstRP.Add(RPParam);
            }

            return lstRP;
        }


    }
}
