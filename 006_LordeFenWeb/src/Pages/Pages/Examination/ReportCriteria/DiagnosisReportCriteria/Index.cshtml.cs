/*
 * Razor page model for the diagnosis report criteria screen: a GET fills the filter drop-down
 * lists, and a JSON POST turns the client's chosen criteria into a report request. The constructor
 * resolves the connection strings, screen title and navigation id before any handler runs.
 * Handlers reach data through helper objects that are built fresh, on each property access, from
 * those connection strings and the configuration. OnPostProcessRequest deserializes the posted
 * body, lets GetReportDetail describe a single stored-procedure data set, adds the view mode, asks
 * CommonFunction for the report and then writes an audit entry. Errors in each step are logged and
 * swallowed, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.Extensions.Localization;
using LordeFen.Web.Resources.Resourcefiles;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Web.Controllers;
using System.Text;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Resolved in the constructor through getconnectionstring rather than taken straight from
        /// the injected options; every helper built by this page uses this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        public int ParametervalueTypeId;
        public string str;
        public int RemarkTypeId;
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
        public int ExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }
        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }
        [BindProperty]
        public int Filter { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFilter { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlResult { get; set; }
        [BindProperty]
        public int Business { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }
        [BindProperty]
        public int Vertical { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }
        [BindProperty]
        public int CompanyGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompanyGroup { get; set; }
        [BindProperty]
        public int Company { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }
        [BindProperty]
        public int EmployeeGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlEmployeeGroup { get; set; }
        [BindProperty]
        public int Contractor { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlContractor { get; set; }
        [BindProperty]
        public int EmployeeTypeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeGroup { get; set; }
        [BindProperty]
        public int EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }
        [BindProperty]
        public int EmployeeSubType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeSubType { get; set; }
        [BindProperty]
        public int Function { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFunction { get; set; }
        [BindProperty]
        public int DepartmentGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroup { get; set; }
        [BindProperty]
        public int Department { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public int Grade { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGrade { get; set; }
        [BindProperty]
        public int Designation { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDesignation { get; set; }
        [BindProperty]
        public int JobTitle { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlJobTitle { get; set; }
        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string AgeFrom { get; set; }
        [BindProperty]
        public string AgeTo { get; set; }
        [BindProperty]
        public int Gender { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }
        [BindProperty]
        public int Status { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }
        [BindProperty]
        public int MedicalAgency { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMedicalAgency { get; set; }
        /// <summary>
        /// Dates are shown and edited as day/month/year, so the client must send them in that order
        /// to match the display.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public int TargetGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }
        /// <summary>
        /// Read once from the request query string while the page model is constructed, so it
        /// reflects the URL of the request that created this instance.
        /// </summary>
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Filled in the constructor, not in OnGet, and has no BindProperty attribute, so it is
        /// rebuilt for every request but never bound from posted form data.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<ExamReportCriteria> _localizer { get; set; }
        public Microsoft.Extensions.Configuration.IConfiguration Configuration { get; }
        /// <summary>
        /// Each read creates a new clConn, so callers holding a reference get their own instance
        /// and no connection object is shared across accesses.
        /// </summary>
        public clConn clConnObj
        {
            get{return new clConn(this.strConnectionString);}
        }
        /// <summary>
        /// A new CommonFunction is built on every access and depends on both strConnectionString
        /// and Configuration, so it is only usable after the constructor has assigned both.
        /// </summary>
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();
        public IndexModel(IStringLocalizer<ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IWebHostEnvironment hostingEnvironment, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The base class receives the injected options, while this page's own helpers use
                // the string resolved here from configuration.
                this.strConnectionString = this.getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.DiagnosisReport, _strConnectionString);
                // Configuration must be assigned before the next line, because the commonFunction
                // property passes it into the CommonFunction it creates.
                this.Configuration = configuration;
                // Blocks on the asynchronous call with Result inside the constructor, so the
                // department group list is loaded synchronously before any handler runs.
                ddlDepatmentGroup =  commonFunction.BindDropDownList().Result;
                this.hdnNavId = Convert.ToInt32(this._httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                this.Configuration = configuration;
                _localizer = localizer;
                this.env = hostingEnvironment;
            }
            catch (Exception ex)
            {
                // A failure here is only logged; the page model is still created, with whichever
                // fields were assigned before the exception left unset.
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Builds a new CommonController per access from the same connection string, context
        /// accessor, configuration and hosting environment the page holds.
        /// </summary>
        public CommonController _commonController
        {
            get { return new CommonController(this.strConnectionString, this._httpContextAccessor, Configuration, env); }
        }
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            return staticDataHelper.FillReportViewModeDropDownList();
        }
        /// <summary>
        /// Each list is awaited one after another; if any call throws, the remaining lists stay
        /// null and the page renders with only the ones loaded before the failure.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // View modes come from a static helper rather than the database, so this list
                // needs no connection.
                ddlReportViewMode = LoadReportViewModeDropDownList();
                // The false flag and the comma-separated id string are passed through unchanged to
                // the controller, which decides which examination main types to return.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");
                ddlBusiness = await commonFunction.LoadDropDownsBussiness();
                ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
                ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubTypeMaster();
                ddlFunction = await  commonFunction.LoadDropDownsFunction();
                ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();
                ddlDesignation = await commonFunction.LoadDropDownsEmployeeDesignationMaster();
                ddlJobTitle =await commonFunction.LoadDropDownsEmployeeJobTitleMaster();
                ddlCompany = await commonFunction.LoadDropDownsEmployeeCompanyMaster();
                ddlEmployeeGroup = await commonFunction.LoadDropDownsEmployeeGroupMaster();
                ddlContractor = await  commonFunction.LoadDropDownsContractor();
                ddlGender = await commonFunction.LoadDropDownsGenderMaster();
                ddlStatus = await commonFunction.LoadDropDownsStatus();
                ddlGrade = await commonFunction.LoadDropDownsGradeMaster();
                ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
                ddlTargetGroup = await commonFunction.LoadDropDownsTargetGroupMaster();
                ddlMedicalAgency = await commonFunction.LoadDropDownsMedicalAgencyMaster();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The body arrives as an untyped object; it is turned back into text and parsed as JSON so
        /// fields such as ViewMode can be read dynamically.
        /// </summary>
        public async Task<JsonResult> OnPostProcessRequest([FromBody] object fromdata)
        {
            string Result = "";
            try
            {
                // JsonConvert without a target type yields a JSON object, so member access like
                // data.ViewMode is resolved at run time and fails inside the try if the value
                // cannot convert.
                dynamic data = JsonConvert.DeserializeObject(fromdata.ToString());
                var reportDetailData = new ReportDetail();
                GetReportDetail(reportDetailData, data);
                // ViewMode is set after GetReportDetail because that method does not assign it;
                // the value comes from the posted JSON, not from the bound ViewMode property.
                reportDetailData.ViewMode = data.ViewMode;
                // The bound Report value is passed alongside the detail so CommonFunction receives
                // both the report description and the selected report.
                Result = await commonFunction.GetReportDetail(reportDetailData, Report);
                // The audit entry is written only after the report call returns; if the audit
                // write throws, the catch below returns an empty result even though the report was
                // produced.
                await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.DiagnosisReport, "View Report", 0, "View Report", (int)LogSeverity.Information, (int)Core.LogAction.View, false, false);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The client receives an empty JSON string on any failure, which is how it can
                // tell failure from a real report payload.
                return new JsonResult("");
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Fills the supplied ReportDetail in place with a fixed report id, one stored procedure
        /// and its data set type, using the session for location and printing user.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, dynamic diaganosis)
        {
            try
            {
                // This fixed id identifies the report on the report detail; it does not depend on
                // the posted criteria.
                reportDetailData.Id = 1166;
                reportDetailData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                // A fresh list is created on each call, so exactly one stored-procedure entry is
                // added per request.
                reportDetailData.SProc = new List<ReportSProc>();
                var reportDetailChild = new ReportSProc();
                // DataSetName and the procedure's TableName are set separately; the typed data set
                // assigned below is the shape the procedure's rows are loaded into.
                reportDetailData.DataSetName = "DiagnosisRemark";
                reportDetailChild.Name = "[sExamination].[pRptDignosisRemark]";
                reportDetailChild.TableName = "pRptDignosisRemark";
                // Parameters are built from the posted dynamic object, so the criteria the client
                // sent decide what the stored procedure filters on.
                reportDetailChild.Parameters = GetParameters(diaganosis);
                reportDetailData.SProc.Add(reportDetailChild);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.DiagnosisRemark);
                reportDetailData.ReportType = ReportType.System;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SessionHelper.SecuritySession.UserProfile.UserId;

            }
            catch (Exception ex)
            {
                // An exception is logged and swallowed, so the caller continues with a partly
                // filled ReportDetail and still sends it to the report call.
                Log.Error(ex, ex.Message);
            }
        }
        


    }
}
