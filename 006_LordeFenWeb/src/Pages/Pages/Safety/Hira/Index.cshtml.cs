using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Safety.HiraBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.HiraDA;
using System.Data.SqlTypes;
using System.Data;
using Serilog;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Common;
using LordeFen.Core;

namespace LordeFen.Web.Pages.Pages.Safety.Hira
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _configuration;
        private readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        private readonly IHttpContextAccessor httpContextAccessor;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Exceptions are logged and swallowed, so the page can still be constructed with
        /// ScreenName unset and AllowCreate false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment webHostEnvironment, IConfiguration configuration) :
            base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection options are rebuilt from configuration and replace the injected
                // _strConnectionString for every database helper on this page.
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SafetyScreenId.Incident.Hira, this.strConnectionString);
                this.Environment = webHostEnvironment;
                this._configuration = configuration;
                SetPermissions();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each access creates a new HiraDB, so nothing is shared between calls.
        /// </summary>
        public HiraDB HiraDB
        {
            get { return new HiraDB(strConnectionString); }
        }
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, _configuration);
            }
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        [BindProperty]
        public HiraHazardStatement FilterData { get; set; }

        public List<HiraHazardStatement> HiraHazardStatementsList { get; set; }
        [BindProperty]
        public string FromDate { get; set; }

        [BindProperty]
        public string ToDate { get; set; }

        [BindProperty]
        public string ReferenceId { get; set; }

        [BindProperty]
        public string ClassificationId { get; set; }

        [BindProperty]
        public List<SelectListItem> ClassificationsList { get; set; }
        public List<SelectListItem> SubClassificationsList { get; set; }
        public List<SelectListItem> LocationList { get; set; }
        public List<SelectListItem> DepartmentList { get; set; }
        public List<SelectListItem> EmployeeList { get; set; }


        [BindProperty]
        public int AssessedBy { get; set; }

        [BindProperty]
        public int ReviewedBy { get; set; }

        [BindProperty]
        public int ViewMode { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        void SetPermissions()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Incident.Hira, (BaseFrameworkBE.PermissionType)BaseFrameworkBE.PermissionType.Create);
        }
        public async Task OnGet()
        {
            // This is filled before the try so the view-mode dropdown exists even when loading the
            // list fails.
            ddlReportViewMode = LoadReportViewModeDropDownList();
            try
            {
                // The default filter has open bounds. The lower bound is the earliest value
                // SqlDateTime can hold, so it stays within the range of SQL datetime.
                FilterData = new HiraHazardStatement()
                {
                    FromDate = DateTime.Parse(SqlDateTime.MinValue.ToString()),
                    ToDate = DateTime.MaxValue,
                    ReferenceId = "",
                    ClassificationIds = new List<int>().ToArray(),
                };
                
                int? OrgId = SecuritySession.UserProfile.OrgId;
                int? LocationId = SecuritySession.UserProfile.StoreLocationId;
                HiraHazardStatementsList = await HiraDB.GetHiraHazardStatementList(FilterData,LocationId, OrgId);
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // This sits outside the try so the filter dropdowns are still filled when loading the
            // list fails.
            await BindDropdownList();
        }
        public async Task OnPost()
        {
            try
            {
                // A blank reference box posts null. It is turned into an empty string so the query
                // gets the same "no reference filter" value as OnGet.
                FilterData.ReferenceId = (!String.IsNullOrEmpty(FilterData.ReferenceId) ? FilterData.ReferenceId : "");
                if (!string.IsNullOrEmpty(FromDate))
                {
                    FilterData.FromDate = Convert.ToDateTime(FromDate);
                }
                else
                {
                    // An empty date field falls back to the same open bounds that OnGet uses, so a
                    // blank field does not narrow the results.
                    FilterData.FromDate = DateTime.Parse(SqlDateTime.MinValue.ToString());
                }

                if (!string.IsNullOrEmpty(ToDate))
                {
                    FilterData.ToDate = Convert.ToDateTime(ToDate);
                }
                else
                {
                    FilterData.ToDate = DateTime.MaxValue;
                }
                // AssessedBy and ReviewedBy are ints, so an unselected dropdown binds as 0 and is
                // sent as "0".
                FilterData.AssessedByIds = this.AssessedBy.ToString();
                FilterData.ReviewedByIds = this.ReviewedBy.ToString();
                int? OrgId = SecuritySession.UserProfile.OrgId;
                int? LocationId = SecuritySession.UserProfile.StoreLocationId;
                HiraHazardStatementsList = await HiraDB.GetHiraHazardStatementList(FilterData, LocationId, OrgId);
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The dropdown lists are not posted back, so they must be rebuilt on every post or the
            // redisplayed form renders them empty.
            await BindDropdownList();
            ddlReportViewMode = LoadReportViewModeDropDownList();
        }
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            return staticDataHelper.FillReportViewModeDropDownList();
        }
        #region  DropDownBindingList

        public async Task BindDropdownList()
        {
            try
            {
                int OrgId = SecuritySession.UserProfile.OrgId;
                int LocationId = SecuritySession.UserProfile.LocationId;

                DepartmentList = await this.HiraDB.GetDepartmentList(OrgId);
                EmployeeList = await this.HiraDB.GetEmployeesList(OrgId, LocationId);
                ClassificationsList = await this.HiraDB.GetHiraClassificationList(OrgId);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }

        #endregion

        #region Report

        /// <summary>
        /// This is the ProcessRequest GET handler and returns the generated report detail as JSON.
        /// The audit entry is written only after GetReportDetail returns. If report generation
        /// throws, nothing is logged and the exception propagates.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string ReferenceId,string ClassificationId, string Department, string FromDate, string ToDate,string ViewMode)
        {
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(reportDetailData, ReferenceId,ClassificationId, Department, FromDate, ToDate);
            reportDetailData.ViewMode = ViewMode;
            string Result = await commonFunction.GetReportDetail(reportDetailData, (int)BaseFrameworkBE.ReportComponents.HiraReport);
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Incident.Hira, "View Report", 0, "View Report", (int)BaseFrameworkBE.DDActionType.NormalStatus, (int)BaseFrameworkBE.TransactionCodes.HIRA, false, false);
            return new JsonResult(Result);
        }

        /// <summary>
        /// Fills reportDetailData in place. Exceptions are logged and swallowed, so the caller can
        /// receive a partly filled object.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, string ReferenceId,string ClassificationId, string Department, string FromDate, string ToDate)
        {
            try
            {
                reportDetailData.Id = (int)BaseFrameworkBE.ReportComponents.HiraReport;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

                ReportSProc sProc = new ReportSProc();
                reportDetailData.DataSetName = "HiraReport_New";
                sProc.Name = "[sSafety].[pRptHiraGet_New]";
                sProc.TableName = "pRptHiraGet";
                reportDetailData.DataSetType = typeof(HiraReport_New);
                sProc.Parameters = GetParameters(ReferenceId,ClassificationId, Department, FromDate, ToDate);
                reportDetailData.SProc.Add(sProc);

                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each Name must match a parameter of the stored procedure named in GetReportDetail. OrgId
        /// and StoreLocationId come from the session, not from the request, so the report stays
        /// scoped to the signed-in user.
        /// </summary>
        private List<ReportParameter> GetParameters(string ReferenceId,string ClassificationId, string Department, string FromDate, string ToDate)
        {
            List<ReportParameter> reportParameters = new List<ReportParameter>();
            try
            {
                ReportParameter reportParameter = null;
                
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rReferenceId";
                reportParameter.Value = ReferenceId;
                reportParameter.Type = DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rClassificationId";
                reportParameter.Value = ClassificationId;
                reportParameter.Type = DbType.Int32;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rDepartment";
                reportParameter.Value = Department;
                reportParameter.Type = DbType.Int32;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rOrgId";
                reportParameter.Value = SecuritySession.UserProfile.OrgId;
                reportParameter.Type = DbType.Int32;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rStoreLocationId";
                reportParameter.Value = SecuritySession.UserProfile.StoreLocationId;
                reportParameter.Type = DbType.Int32;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rFromDate";
                // A null FromDate falls back to a fixed early date, but an empty or unparsable
                // string throws here. The catch below then returns only the parameters added so
                // far, so both date parameters are missing.
                reportParameter.Value = FromDate == null ? Convert.ToDateTime("1900/01/01") : Convert.ToDateTime(FromDate);
                reportParameter.Type = DbType.Date;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rToDate";
                reportParameter.Value = ToDate == null ? Convert.ToDateTime("1900/01/01") : Convert.ToDateTime(ToDate);
                reportParameter.Type = DbType.Date;
                reportParameters.Add(reportParameter);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return reportParameters;
        }

        #endregion
    }
}
