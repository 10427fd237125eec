/*
 * Builds a permit report request and returns the rendered result as JSON. OnGet fills the report
 * view-mode dropdown. The OnGetProcessRequest handler takes a date range, permit number, report id
 * and view mode. It fills a ReportDetail through GetReportDetail and GetParameters, then passes it
 * to CommonFunction.GetReportDetail and wraps the string it returns in a JsonResult. Organisation,
 * store location and user values come from SecuritySession.UserProfile, not from request input.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Data;
using CommonFunction = LordeFen.Web.Pages.Pages.Common.CommonFunction;

namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitReport
{
    public class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Holds the options returned by getconnectionstring(configuration); the injected
        /// _strConnectionString goes only to the base constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }

        /// <summary>
        /// Set by GetPermission from the Read permission on the permit report task, not from a
        /// create permission.
        /// </summary>
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int ReportId { get; set; }

        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        public IndexModel(
                        IOptions<ConnectionStrings> _strConnectionString,
                        Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor,
                        IConfiguration configuration,
                        Microsoft.AspNetCore.Hosting.IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {


            // Must run before the next line, because SetScreenTitle reads this field.
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.SafetyScreenId.Permit.PermitReport, strConnectionString);
            this.configuration = configuration;
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
            // Runs once per page instance, so AllowCreate is set before any handler executes.
            GetPermission();
        }

        public readonly string DocumentPath;
        public readonly string StorageConnection;

        [BindProperty]
        public string PermitNumber { get; set; }
        [BindProperty]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}"), DataType(DataType.DateTime)]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}"), DataType(DataType.DateTime)]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Each access builds a new CommonFunction from the current connection options and
        /// configuration; no instance is cached.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(this.strConnectionString, this.configuration);
            }
        }

        void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Permit.PermitReport, BaseFrameworkBE.PermissionType.Read);
        }

        public void OnGet()
        {
            this.ddlReportViewMode = LoadReportViewModeDropDownList();
        }

        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticHelper = new StaticDataHelper();
            return staticHelper.FillReportViewModeDropDownList();
        }

        [BindProperty]
        public List<GetSelectList> ConnectList { get; set; }
        public class GetSelectList
        {
            public long ConnectId { get; set; }
            public long Id { get; set; }
            public string Number { get; set; }
            public DateTime CounsellingDateTime { get; set; }
            public DateTime CounsellingFromDateTime { get; set; }
            public DateTime CounsellingToDateTime { get; set; }
            public int HealthCounsellingTypeId { get; set; }
            public string HealthCounsellingType { get; set; }
        }

        /// <summary>
        /// Razor Pages routes GET requests with handler=ProcessRequest here. The parameters are
        /// read from the query and are separate from the bound properties that share their names.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, string PermitNumber, int ReportId, string ViewMode)
        {
            ReportDetail reportDetailData = new ReportDetail();
            this.GetReportDetail(FromDate, ToDate, ReportId, PermitNumber, ViewMode, reportDetailData);

        
            // GetReportDetail does not set ViewMode, so the string is copied onto the request here
            // exactly as received.
            reportDetailData.ViewMode = ViewMode;

            var strReturnHtml = "";

            // The ReportId is passed again alongside the detail; whatever string comes back is
            // returned to the caller unchanged.
            string var = await this.commonFunction.GetReportDetail(reportDetailData, ReportId);
            strReturnHtml = var;

            return new JsonResult(strReturnHtml);
        }

        private void GetReportDetail(string FromDate, string ToDate, int ReportId,string PermitNumber,string ViewMode, ReportDetail reportDetailData)
        {

            // Id is set for every ReportId, including ids that match no branch below.
            reportDetailData.Id = ReportId;

            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc sproc = new ReportSProc();

            // Only the PermitReport id adds a stored procedure. Any other id leaves SProc empty
            // and DataSetName and DataSetType unset, while the output settings below are still
            // filled.
            if (ReportId == (int)BaseFrameworkBE.SafetyReport.PermitReport)
            {
                sproc.Name = "[sPermit].[pPermitReportGetNew]";
                reportDetailData.DataSetName = "PermitDetail";
                sproc.TableName = "pPermitReportGetNew";

                sproc.Parameters = this.GetParameters(FromDate, ToDate, PermitNumber);
                reportDetailData.SProc.Add(sproc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Support.HealthCounselling);
            }




            // Output is always PDF in portrait here, whatever ViewMode holds.
            reportDetailData.ReportType = BaseFrameworkBE.ReportType.PDF;
            reportDetailData.ReportOrientation = BaseFrameworkBE.ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
        }

        private List<ReportParameter> GetParameters(string FromDate, string ToDate, string PermitNumber)
        {
            List<ReportParameter> ReportParameter = new List<ReportParameter>();
            ReportParameter reportParameter = null;

            reportParameter = new ReportParameter();
            reportParameter.Name = "@StoreLocationId";
            reportParameter.Value = SecuritySession.UserProfile.StoreLocationId;
            reportParameter.Type = DbType.Int32;
            ReportParameter.Add(reportParameter);



            reportParameter = new ReportParameter();
            reportParameter.Name = "@OrgId";
            reportParameter.Value = SecuritySession.UserProfile.OrgId;
            reportParameter.Type = DbType.Int32;
            ReportParameter.Add(reportParameter);


            reportParameter = new ReportParameter();
            reportParameter.Name = "@EmployeeId";
            // The employee value is the profile's UserSourceId, sent as a 64-bit integer.
            reportParameter.Value = SecuritySession.UserProfile.UserSourceId;
            reportParameter.Type = DbType.Int64;
            ReportParameter.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@StatusId";
            // Status is fixed at 0 for every request.
            reportParameter.Value = 0;
            reportParameter.Type = DbType.Int32;
            ReportParameter.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@PermitNumber";
            // Passed as received, so a missing query value gives a null value typed as a string.
            reportParameter.Value = PermitNumber;
            reportParameter.Type = DbType.String;
            ReportParameter.Add(reportParameter);
            // A null or empty FromDate leaves @rFromDate out of the list. Otherwise
            // Convert.ToDateTime parses the text with the current culture and throws
            // FormatException on text it cannot read. The value is stored as a yyyy-MM-dd string
            // even though the type is Date.
            if (FromDate != null && FromDate != "")
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rFromDate";
                reportParameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd");
                reportParameter.Type = DbType.Date;
                ReportParameter.Add(reportParameter);
            }


            // Same rule as the from date: an empty ToDate omits @rToDate, and text that cannot be
            // parsed throws before the report is requested.
            if (ToDate != null && ToDate != "")
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rToDate";
                reportParameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd");
                reportParameter.Type = DbType.Date;
                ReportParameter.Add(reportParameter);
            }



            return ReportParameter;
        }
    }
}
