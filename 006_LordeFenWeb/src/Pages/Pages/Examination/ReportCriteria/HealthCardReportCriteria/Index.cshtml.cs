/*
 * Lists employees for a chosen examination setup and builds health card reports for them, shown in
 * the browser or mailed as PDF to each employee's company. GET fills the criteria dropdowns. POST
 * reloads them, checks the posted criteria and loads matching employees through GetAvailableSetup.
 * The AJAX handlers refresh dependent dropdowns and build report requests. Each report path gets a
 * format id from GetReportId, fills a ReportDetail with one stored procedure and its parameters,
 * passes it to CommonFunction.GetReportDetail and writes an audit entry. Most handlers log
 * failures and return an empty or status JSON result.
 */
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.Web.Resources.Resourcefiles;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Localization;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.HealthCardReportCriteria
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Page title, resolved in the constructor from the health card screen id.
        /// </summary>
        public string? ScreenName { get; set; }
        /// <summary>
        /// Shared by every database helper property below. The constructor must assign it before
        /// any of them is read.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private IOptions<AppSettings> appSettings;
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Each read builds a new clConn from the injected connection strings, so two uses in one
        /// method are two separate objects.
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
        /// A new ExaminationSetupDB on each access. GetAvailableSetup uses it to fetch the employee
        /// list.
        /// </summary>
        private ExaminationSetupDB PeriodicMasterServiceClient
        {
            get
            {
                return new ExaminationSetupDB(strConnectionString);
            }
        }
        /// <summary>
        /// Built from both strConnectionString and Configuration. It is only usable after the
        /// constructor has assigned those two.
        /// </summary>
        private Pages.Common.CommonFunction commonFunction
        {
            get
            {
                return new Pages.Common.CommonFunction(strConnectionString, Configuration);
            }
        }

        private CommonFunctionsDB commonFunctionsDB
        {
            get
            {
                return new CommonFunctionsDB(strConnectionString);
            }
        }

        [BindProperty]
        public int Report { get; set; }

        [BindProperty]
        public int EmployeeId { get; set; }

        [BindProperty]
        public Boolean Checkbox { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlReport { get; set; }

        [BindProperty]
        public int ViewMode { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlReportViewMode { get; set; }

        [BindProperty]
        public int ExaminationType { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlExaminationType { get; set; }

        [BindProperty]
        public int Round { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlRound { get; set; }

        [BindProperty]
        public string? Result { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlResult { get; set; }

        [BindProperty]
        public int Business { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlBusiness { get; set; }

        [BindProperty]
        public int Vertical { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlVertical { get; set; }

        [BindProperty]
        public int CompanyGroup { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlCompanyGroup { get; set; }

        [BindProperty]
        public int Company { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlCompany { get; set; }

        /// <summary>
        /// Posted with the form but not read by any handler here.
        /// </summary>
        [BindProperty]
        public int hdnDepartment { get; set; }

        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }

        [BindProperty]

        public string? hdnReferenceEmployeeId { get; set; }

        [BindProperty]
        public string? EmployeeCode { get; set; }

        /// <summary>
        /// Shown as dd/MM/yyyy. When null or DateTime.MinValue, GetAvailableSetup sends 1900-01-01
        /// instead.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        /// <summary>
        /// When null or DateTime.MinValue, GetAvailableSetup sends 2050-01-01 instead.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public int TargetGroup { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlTargetGroup { get; set; }

        /// <summary>
        /// Kept as text and converted with Convert.ToInt32 in GetAvailableSetup. A null value
        /// becomes 0, and a non-numeric value throws, which that method catches and logs.
        /// </summary>
        [BindProperty]
        public string? DisplayRecord { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDisplayRecord { get; set; }

        /// <summary>
        /// Sent as the setup filter's AgeFrom when positive, otherwise 0.
        /// </summary>
        [BindProperty]
        public int FromSrNo { get; set; }

        /// <summary>
        /// Sent as AgeTo when positive. Otherwise AgeTo falls back to the numeric value of
        /// DisplayRecord.
        /// </summary>
        [BindProperty]
        public int ToSrNo { get; set; }

        /// <summary>
        /// Set by AvailableSetupmasterDataBind from the first returned row's RoundNumber, or 0 when
        /// nothing came back.
        /// </summary>
        [BindProperty]
        public int Total { get; set; }

        [BindProperty]
        public string? AgeFrom { get; set; }

        [BindProperty]
        public string? AgeTo { get; set; }

        [BindProperty]
        public int RoundNumber { get; set; }

        [BindProperty]
        public List<LordeFen.Core.Business.ClinicalInformationBE.Setup>? _EmployeeList { get; set; }
        /// <summary>
        /// Not bound. It is filled once in the constructor by a blocking wait on the department
        /// dropdown load.
        /// </summary>
        public List<SelectListItem>? ddlDepatmentGroup { get; set; }

        /// <summary>
        /// After GetAvailableSetup this holds the same list instance as _EmployeeList.
        /// </summary>
        [BindProperty]
        public List<LordeFen.Core.Business.ClinicalInformationBE.Setup>? lstemployeelist { get; set; }
        /// <summary>
        /// Read from the hdnNavId query string value when the page model is constructed.
        /// </summary>
        public int? hdnNavId { get; private set; }

        public IStringLocalizer<ExamReportCriteria>? _localizer { get; set; }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// A get-only property, so only the constructor can set it. It stays false if the
        /// configuration value can't be parsed.
        /// </summary>
        public Boolean AudiometryGraph { get; }

        public IndexModel(IStringLocalizer<ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The whole constructor sits in one try block. If any step throws, the later
                // assignments are skipped and the page runs with them left at their defaults.
                ScreenName = SetScreenTitle(CommonScreenId.Master.Examination_HealthCardReportCriteria, _strConnectionString);
                // Must come before the ddlDepatmentGroup load below, because commonFunction reads
                // this field and Configuration.
                strConnectionString = _strConnectionString;
                Configuration = configuration;
                // .Result blocks the constructor until the dropdown list has loaded.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                this.env = hostingEnvironment;
                _localizer = localizer;
                // Boolean.Parse accepts only "true" or "false" (in any case). Any other text
                // throws here and is logged, leaving AudiometryGraph false.
                AudiometryGraph = Boolean.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAudiometryGraphVisible"));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Helper function for set the view mode value
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            // Supplies the static view mode choices. No database call is made.
            StaticDataHelper CommonStaticDataHelper = new StaticDataHelper();
            return CommonStaticDataHelper.FillReportViewModeDropDownList();

        }

        public CommonController _commonController
        {
            get
            {
                // A new controller on each access, given the same connection strings, accessor,
                // configuration and environment as this page.
                return new CommonController(this.strConnectionString, this._httpContextAccessor, this.Configuration, this.env);
            }
        }

        #region asp.net

        /// <summary>
        /// Report ids as numbers. 10119 (healthCardFull2) is the value GetParameterss checks before
        /// adding the audiometry parameter.
        /// </summary>
        private static class ComplianceReportCriteria
        {
            public enum Report
            {
                healthCardSmall = 10027,
                healthCardFull2 = 10119,
                HealthCardSmallNew = 20547
            }
        }

        public async Task OnGet()
        {
            try
            {
                // "8" is passed through as text to the examination type lookup along with false.
                this.ddlExaminationType = await this._commonController.ExaminationMainTypeMasterGet(false, "8");
                this.ddlBusiness = await this.commonFunction.LoadDropDownsBussiness();
                this.ddlReportViewMode = LoadReportViewModeDropDownList();
                this.ddlTargetGroup = await this.commonFunction.LoadDropDownsTargetGroupMaster();


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Outside any try block, so an exception in these loads reaches the framework. All
        /// dropdowns are reloaded because the bound lists are not posted back.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            this.ddlExaminationType = await this._commonController.ExaminationMainTypeMasterGet(false, "8");
            this.ddlBusiness = await this.commonFunction.LoadDropDownsBussiness();
            this.ddlReportViewMode = LoadReportViewModeDropDownList();
            this.ddlTargetGroup = await this.commonFunction.LoadDropDownsTargetGroupMaster();
            // Rebuilds the round list for the posted examination type, so the chosen Round stays
            // selectable after the postback.
            this.ddlRound = await GetExaminationTypedRoundList(this.ExaminationType);

            // Runs after the dropdowns are loaded, so the page still renders with them filled when
            // validation stops early.
            await GetAvailableSetup();
            return Page();
        }
        public async Task GetAvailableSetup()
        {
            try
            {
                // Each check writes a message to TempData and returns before any query runs.
                // Checks run in this order: examination type, then setup, then dates.
                if (ExaminationType < 0)
                {
                    TempData["ErrorMessage"] = "Select Examination Type";
                    return;
                }

                // 0 and -1 are both treated as "no setup chosen".
                if (Round == 0 || Round == -1)
                {
                    TempData["ErrorMessage"] = "Select Setup";
                    return;
                }

                // A lifted comparison on nullable dates. If either date is null the result is
                // false and the check passes.
                if (FromDate > ToDate)
                {
                    TempData["ErrorMessage"] = "From Date should be smaller than To Date";
                    return;
                }

                // Company-level filters that aren't positive are sent as 0. For example, with
                // FromSrNo 0, ToSrNo 0 and DisplayRecord "50", the filter has AgeFrom 0, AgeTo 50
                // and DueInMonth 50.
                Core.Business.ClinicalInformationBE.Setup lstSetup = new Core.Business.ClinicalInformationBE.Setup()
                {
                    OrgId = SecuritySession.UserProfile.OrgId,
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                    Id = Round,
                    EmployeeCode = EmployeeCode,
                    FromDate = FromDate != null && FromDate != DateTime.MinValue ? (DateTime)FromDate : System.Convert.ToDateTime("1900-01-01"),
                    ToDate = ToDate != null && ToDate != DateTime.MinValue ? (DateTime)ToDate : System.Convert.ToDateTime("2050-01-01"),
                    AgeFrom = FromSrNo > 0 ? FromSrNo : 0,
                    AgeTo = ToSrNo > 0 ? ToSrNo : System.Convert.ToInt32(DisplayRecord),
                    DueInMonth = System.Convert.ToInt32(DisplayRecord),
                    Businessid = Business > 0 ? Business : 0,
                    Verticalid = Vertical > 0 ? Vertical : 0,
                    CompanyGroupid = CompanyGroup > 0 ? CompanyGroup : 0,
                    Companyid = Company > 0 ? Company : 0,
                    TargetGroupId = TargetGroup > 0 ? TargetGroup : 0

                };
                // Org and store location come from the session profile, not from the form.
                this._EmployeeList = await this.PeriodicMasterServiceClient.GetEmployeeForAlertUpdate(lstSetup);
                this.lstemployeelist = this._EmployeeList;
                // Sets Total from the loaded rows. If the fetch throws, this line is skipped and
                // Total keeps its posted value.
                AvailableSetupmasterDataBind(this.lstemployeelist);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public void AvailableSetupmasterDataBind(List<LordeFen.Core.Business.ClinicalInformationBE.Setup> Setuplist)
        {
            if (Setuplist != null && Setuplist.Count > 0)
            {
                // Total takes the RoundNumber of the first row only, so it relies on every row
                // carrying the same count.
                this.Total = Setuplist[0].RoundNumber;
            }
            else
                this.Total = 0;

        }

        /// <summary>
        /// Returns the report format configured for the user's store location. A flg of 1 selects
        /// format group 2, and any other value selects group 9. For example, GetReportId(2) and
        /// GetReportId(0) both query group 9.
        /// </summary>
        public int GetReportId(int flg)
        {
            int Result = 0;
            try
            {
                int ReportFormatGroup = 2;
                if (flg == 1)
                    ReportFormatGroup = 2;
                else
                    ReportFormatGroup = 9;

                int StorelocationId = SecuritySession.UserProfile.StoreLocationId;
                // Both values are written into the SQL text as integers, not sent as parameters.
                string strquery = $"select ReportId from sCommon.tReportFormatGroupStoreLocation where ReportFormatGroupId={ReportFormatGroup}" + "And StoreLocationId=" + StorelocationId;
                // Int32.Parse throws if the scalar text isn't a number. The catch then logs it and
                // 0 is returned, which callers read as "no report format".
                Result = Int32.Parse(this.clConnObj.pQueryScalarSQL(strquery));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Builds and renders the small health card. It returns the report output string as JSON,
        /// or "" on any exception. The audit entry is written only when report generation has not
        /// thrown.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequestSmall(int Report, string Code, string EmployeeId, int flg, string ViewMode, int ExaminationType, int Round, int Business, int Vertical, int CompanyGroup, string EmployeeCode, string FromDate, string ToDate, int TargetGroup)
        {
            try
            {
                ReportDetail reportDetailData = new ReportDetail();

                GetReportDetail(reportDetailData, Report, Code, EmployeeId, flg, ExaminationType, Round, Business, Vertical, CompanyGroup, EmployeeCode, FromDate, ToDate, TargetGroup);
                // Set after GetReportDetail, because that method doesn't take the view mode.
                reportDetailData.ViewMode = ViewMode;

                // Report is passed both here and through the parameter list, where it is not used
                // for this card.
                string Result = await commonFunction.GetReportDetail(reportDetailData, Report);

                //Audit Trail
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.Examination_HealthCardReportCriteria, "View Report", 0, "View Report", CommonFormName.VIEW.GetHashCode(), CommonEventId.HealthCardReportCriteria_View_Report.GetHashCode());

                return new JsonResult(Result);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Fills the small card request: one procedure, the HealthCardSmall dataset, portrait, HTML
        /// output, and the file name set to Code. When no format is found for group 2, it sets a
        /// TempData message and returns with Id 0, an empty procedure list and the other fields
        /// unset.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, int Report, string Code, string EmployeeId, int flg, int ExaminationType, int Round, int Business, int Vertical, int CompanyGroup, string EmployeeCode, string FromDate, string ToDate, int TargetGroup)
        {
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc Sproc = new ReportSProc();

            // Format group 2 is looked up here. GetParameters looks it up again for @rReportId.
            int id = GetReportId(1);
            reportDetailData.Id = id;
            if (reportDetailData.Id == 0)
            {
                TempData["ErrorMessage"] = "please Select Report Format";
                return;
            }

            Sproc.Name = "[sExamination].[pRptSmallCardMain]";
            Sproc.TableName = "pRptSmallCardMain";
            reportDetailData.DataSetName = "HealthCardSmall";
            reportDetailData.DataSetType = typeof(HealthCardSmall);
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.CustomFileName = Code;

            // Of the arguments passed, GetParameters uses only EmployeeId and Round. The other
            // values come from the session.
            Sproc.Parameters = GetParameters(Report, Code, EmployeeId, flg, ExaminationType, Round, Business, Vertical, CompanyGroup, EmployeeCode, FromDate, ToDate, TargetGroup);
            reportDetailData.SProc.Add(Sproc);
            reportDetailData.ReportType = ReportType.HTML;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

        }
        /// <summary>
        /// Produces six parameters in a fixed order: report id, store location, round, org,
        /// location and employee id. Each is tagged DbType.String, including the numeric ones.
        /// </summary>
        private List<ReportParameter?>? GetParameters(int Report, string Code, string EmployeeId, int flg, int ExaminationType, int Round, int Business, int Vertical, int CompanyGroup, string EmployeeCode, string FromDate, string ToDate, int TargetGroup)
        {
            List<ReportParameter?>? reportParameters = new List<ReportParameter?>();

            ReportParameter? reportParameter = null;

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rReportId";
            // A second query for format group 2. It matches the Id set by the caller as long as
            // the configured row doesn't change between the two reads.
            reportParameter.Value = GetReportId(1);
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rStoreLocationId";
            reportParameter.Value = SecuritySession.UserProfile.StoreLocationId;
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rRoundId";
            reportParameter.Value = Round;
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rOrgId";
            reportParameter.Value = SecuritySession.UserProfile.OrgId;
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rLocationId";
            reportParameter.Value = SecuritySession.UserProfile.LocationId;
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rEmployeeId";
            // EmployeeId is passed exactly as the client sent it.
            reportParameter.Value = EmployeeId;
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            return reportParameters;
        }
        /// <summary>
        /// The full health card counterpart of OnGetProcessRequestSmall. It uses format group 9
        /// through GetReportId(2) and follows the same error and audit handling.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequestFull(int Report, string Code, string EmployeeId, int flg, string ViewMode, int ExaminationType, int Round, int Business, int Vertical, int CompanyGroup, string EmployeeCode, string FromDate, string ToDate, int TargetGroup)
        {
            try
            {
                ReportDetail reportDetailData = new ReportDetail();

                GetHealthCardReportDetail(reportDetailData, Report, Code, EmployeeId, flg, ExaminationType, Round, Business, Vertical, CompanyGroup, EmployeeCode, FromDate, ToDate, TargetGroup);
                reportDetailData.ViewMode = ViewMode;

                string Result = await commonFunction.GetReportDetail(reportDetailData, Report);                               

                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.Examination_HealthCardReportCriteria, "View Report", 0, "View Report", CommonFormName.VIEW.GetHashCode(), CommonEventId.HealthCardReportCriteria_View_Report.GetHashCode());

                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Same structure as GetReportDetail, but for the full card procedure and the
        /// HealthCardFull dataset. It stops early with a TempData message when group 9 has no
        /// format.
        /// </summary>
        private void GetHealthCardReportDetail(ReportDetail reportDetailData1, int Report, string Code, string EmployeeId, int flg, int ExaminationType, int Round, int Business, int Vertical, int CompanyGroup, string EmployeeCode, string FromDate, string ToDate, int TargetGroup)
        {
            reportDetailData1.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData1.SProc = new List<ReportSProc>();
            ReportSProc Sproc = new ReportSProc();

      
            int id = GetReportId(2);
            reportDetailData1.Id = id;
            if (reportDetailData1.Id == 0)
            {
                TempData["ErrorMessage"] = "please Select Report Format";
                return;
            }
            reportDetailData1.DataSetName = "HealthCardFull";
            Sproc.Name = "[sExamination].[pRptFullHealthCardGet]";
            Sproc.TableName = "pRptFullHealthCardGet";
            reportDetailData1.DataSetType = typeof(HealthCardFull);
            reportDetailData1.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData1.CustomFileName = Code;

            // Report is forwarded here, and it decides whether the audiometry parameter is added.
            Sproc.Parameters = GetParameterss(Report, Code, EmployeeId, flg, ExaminationType, Round, Business, Vertical, CompanyGroup, EmployeeCode, FromDate, ToDate, TargetGroup);
            reportDetailData1.SProc.Add(Sproc);
            reportDetailData1.ReportType = ReportType.HTML;
            reportDetailData1.PrintedBy = SecuritySession.UserProfile.UserId;

        }
        /// <summary>
        /// Gives the same six parameters as GetParameters, but the report id comes from format
        /// group 9. A seventh, Boolean parameter follows only for report 10119.
        /// </summary>
        private List<ReportParameter?>? GetParameterss(int Report, string Code, string EmployeeId, int flg, int ExaminationType, int Round, int Business, int Vertical, int CompanyGroup, string EmployeeCode, string FromDate, string ToDate, int TargetGroup)
        {
            List<ReportParameter?>? reportParameters = new List<ReportParameter?>();

            ReportParameter? reportParameter = null;

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rReportId";
            reportParameter.Value = GetReportId(2);
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rStoreLocationId";
            reportParameter.Value = SecuritySession.UserProfile.StoreLocationId;
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rRoundId";
            reportParameter.Value = Round;
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rOrgId";
            reportParameter.Value = SecuritySession.UserProfile.OrgId;
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rLocationId";
            reportParameter.Value = SecuritySession.UserProfile.LocationId;
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rEmployeeId";
            reportParameter.Value = EmployeeId;
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            //Audio graph added
            if (Report.ToString() == "10119")
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rConfigration_Audio";
                // Carries the configured Examination.IsAudiometryGraphVisible flag read in the
                // constructor.
                reportParameter.Value = AudiometryGraph;
                reportParameter.Type = DbType.Boolean;
                reportParameters.Add(reportParameter);
            }

            return reportParameters;
        }

        /// <summary>
        /// Load and bind the examination round dropdown
        /// </summary>
        public async Task<JsonResult> OnGetChangeExaminationtypeDropDown(int ExaminatonType)
        {
            try
            {
                // An examination type of 0 or below returns "" instead of a list, and the client
                // must handle both shapes.
                if (ExaminatonType > 0)
                {

                    dynamic ddlRound = await this.GetExaminationTypedRoundList(ExaminatonType);
                    return new JsonResult(ddlRound);
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Get the selected examination type round 
        /// </summary>
        private async Task<dynamic> GetExaminationTypedRoundList(dynamic ExaminationTypeId)
        {
            // Starts empty, so a failed lookup still returns an empty list rather than null.
            List<SelectListItem> selectListItem = new List<SelectListItem>();
            try
            {
                SetupMaster PeriodicSetupMaster = new SetupMaster();
                PeriodicSetupMaster.OrgId = SecuritySession.UserProfile.OrgId;
                PeriodicSetupMaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // Convert.ToInt32 accepts the dynamic id as an int or numeric text. Anything else
                // throws and is caught below.
                PeriodicSetupMaster.MainTypeId = Convert.ToInt32(ExaminationTypeId);

                CommonMasterDDL sqlhelper = new CommonMasterDDL(this.strConnectionString);
                // Setups are filtered by the session's org and store location and by the given
                // main type.
                selectListItem = await sqlhelper.GetSetupMasterList(PeriodicSetupMaster);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return selectListItem;
        }


        /// <summary>
        /// Request for load the dropdown for sector section based on business dropdown change
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] dynamic Obj)
        {

            try
            {
                // Re-parses the bound body as a JObject so fields can be read by name. A body that
                // isn't a JSON object throws and returns "".
                dynamic data = JObject.Parse(Obj.ToString());
                // Compares the Business token with 0 through dynamic binding. A missing or
                // non-numeric value fails here and the catch returns "".
                if (data["Business"] > 0)
                {


                    return new JsonResult(await this.commonFunction.LoadDropDownsSector(data["Business"]));
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }

        /// <summary>
        /// Request for load the ddlCompanyGroup dropdown based on ddlSector change
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] dynamic Obj)
        {

            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                // Only a positive CompanyGroup loads companies. Otherwise "" is returned.
                if (data["CompanyGroup"] > 0)
                {
                    return new JsonResult(await this.commonFunction.LoadDropDownsCompany(data["CompanyGroup"]));
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }

        /// <summary>
        /// Request for load the ddlCompanyGroup dropdown based on ddlBusiness change
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] dynamic Obj)
        {

            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                if (data["Business"] > 0)
                {


                    // Makes the same sector load as OnPostChangedddlSector, so both handlers
                    // return the same list for a given Business.
                    return new JsonResult(await this.commonFunction.LoadDropDownsSector(data["Business"]));
                }

                return new JsonResult("");
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }

        /// <summary>
        /// Mails full health cards. The body is a list of rows, and the filters (setup, type,
        /// business, vertical, company group, dates, target group) are all read from the first row.
        /// Each checked row adds one report for its own employee.
        /// </summary>
        public async Task<JsonResult> OnPostSendMailData([FromBody] dynamic Obj)
        {
            try
            {

                List<ReportList> _LstReportURL = new List<ReportList>();
                DataSet ds = new DataSet();

                List<Datalistitem>? _lstdatalist = JsonConvert.DeserializeObject<List<Datalistitem>>(Obj.ToString());
                LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationSetupDB _ExaminationSetupDB = new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationSetupDB(strConnectionString);

                // An empty or null list fails on [0] and reaches the catch, which also returns
                // "0".
                if (_lstdatalist[0].RoundId == "0" || _lstdatalist[0].RoundId == "-1")
                {
                    TempData["ErrorMessage"] = "Select the setup to send mail";
                    return new JsonResult("0");
                }
                // One ReportDetail is reused for every employee in the loop. Each pass overwrites
                // its email, procedure list and report fields before rendering.
                var ReportDetailData = new ReportDetail { PrintMode = "PDF" };

                foreach (var item in _lstdatalist)
                {
                    if (item.IsChecked)
                    {
                        var EmployeeId = item.EmployeeId;
                        DataSet ds1;

                        // The org id is joined into the query text, while the employee id is sent
                        // as a BigInt parameter.
                        string strquery = CompanySetup.p.ternp + SecuritySession.UserProfile.OrgId.ToString() + " AND EM.Id = @rEmployeeId";
                        ds1 = await this.clConnObj.getDataSetAsync(strquery, CommandType.Text, this.clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId));

                        // Rows with no result or an empty CompanyEmail are skipped without a
                        // message and add no report.
                        if (ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0 && ds1.Tables[0].Rows[0]["CompanyEmail"].ToString() != "")
                        {
                            ReportDetailData.HealthCardCompanyEmail = ds1.Tables[0].Rows[0]["CompanyEmail"].ToString();
                            ReportDetailData.issendmail = true;
                            ReportDetailData.UserId = SecuritySession.UserProfile.UserId;
                            // A value of 2 makes GetReportId use format group 9, the same group
                            // the full card overload below looks up with flg 0.
                            int ReportType = 2;

                            var ReportId = GetReportId(ReportType);
                            if (ReportId != 0)
                            {
                                ReportList _ReportList = new ReportList();
                                // Passes flg 0, so the overload also resolves format group 9. It
                                // parses RoundId and ExaminationTypeId from the first row with
                                // int.Parse, and an invalid value ends the whole request through
                                // the catch.
                                GetReportDetail(ReportDetailData, ds1.Tables[0].Rows[0]["Code"].ToString(), EmployeeId, 0, int.Parse(_lstdatalist[0].RoundId), int.Parse(_lstdatalist[0].ExaminationTypeId), LordeFen.Core.Common.Common.CheckNullInt(_lstdatalist[0].BusinessId == null ? "" : _lstdatalist[0].BusinessId), LordeFen.Core.Common.Common.CheckNullInt(_lstdatalist[0].VerticalId == null ? "" : _lstdatalist[0].VerticalId), LordeFen.Core.Common.Common.CheckNullInt(_lstdatalist[0].CompanyGroupId == null ? "" : _lstdatalist[0].CompanyGroupId), _lstdatalist[0].EmployeeCode, _lstdatalist[0].FromDate, _lstdatalist[0].Todate, LordeFen.Core.Common.Common.CheckNullInt(_lstdatalist[0].TargetGroupId));
                                // Uses the page's bound ViewMode and Report properties, not values
                                // from the JSON body.
                                ReportDetailData.ViewMode = ViewMode.ToString();
                                string lstReportURL = await commonFunction.GetReportDetail(ReportDetailData, Report);
                                _ReportList.lstReportURL = lstReportURL;
                                _LstReportURL.Add(_ReportList);

                                //Audit Trail
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.Examination_HealthCardReportCriteria, "View Report", 0, "View Report", CommonFormName.VIEW.GetHashCode(), CommonEventId.HealthCardReportCriteria_View_Report.GetHashCode());

                            }
                        }
                    }
                }
                // Result shapes: a list of report entries when at least one was produced, and "1"
                // when none were (nothing checked, no company email, or no report format). The
                // catch, and a setup of 0 or -1 above, return "0".
                if (_LstReportURL.Count > 0)
                {
                    return new JsonResult(_LstReportURL);
                }

                else
                {
                    return new JsonResult("1");
                }
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("0");
            }
        }
        /// <summary>
        /// Full card request builder for the mail path. It takes parsed ids and a caller-chosen
        /// flg, and uses the same procedure and dataset name as GetHealthCardReportDetail.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, string Code, string EmployeeId, int flg, int RoundId, int ExaminationTypeId, int BusinessId, int VerticalId, int CompanyGroupId, string EmployeeCode, string FromDate, string ToDate, int TargetGroupId)
        {
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc Sproc = new ReportSProc();

            // With flg 0 from OnPostSendMailData, this resolves format group 9. If none is found,
            // the detail keeps the previous pass's procedure settings except for the new empty
            // procedure list.
            var id = GetReportId(flg);
            reportDetailData.Id = id;
            if (reportDetailData.Id == 0)
            {
                TempData["ErrorMessage"] = "please Select Report Format";
                return;
            }
            Sproc.Name = "[sExamination].[pRptFullHealthCardGet]";
            Sproc.TableName = "pRptFullHealthCardGet";
            reportDetailData.DataSetName = "HealthCardFull";
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.HealthCardFull);
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.CustomFileName = Code;

            // The page's bound Report decides whether the audiometry parameter is added on this
            // path.
            Sproc.Parameters = GetParameterss(Report, Code, EmployeeId, flg, ExaminationTypeId, RoundId, BusinessId, VerticalId, CompanyGroupId, EmployeeCode, FromDate, ToDate, TargetGroupId);
            reportDetailData.SProc.Add(Sproc);
            reportDetailData.ReportType = ReportType.HTML;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

        }

        /// <summary>
        /// Runs the health card count update for a setup. IsPrint is sent as 1 or 0 and the
        /// procedure's scalar result is returned. Any exception is logged and 0 is returned.
        /// </summary>
        public async Task<long> ModifyHealthReportCount(string StrXML, int SetupId, int OrgId, bool IsPrint)
        {
            long StatusCode = 0;
            string SPName = "[sExamination].[pDiagnosisHelthcardCountUpdate]";

            try
            {
                var Result = await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, StrXML),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsPrint", SqlDbType.Int, IsPrint ? "1" : "0")
                    );
                // Convert.ToInt32 turns a null result into 0. A DBNull or non-numeric value throws
                // and is caught, also giving 0.
                StatusCode = Convert.ToInt32(Result);
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return StatusCode;
        }
        #endregion asp.net
    }
}
