/*
 * Fills the filter drop-downs of a pulmonary examination report screen and turns the chosen
 * criteria into a report request. The constructor reads the connection options, a location flag
 * and the navigation id. OnGet then loads each lookup list, and loads the location list only when
 * RoundGroupWithLocationEnable is true. When the client calls the ProcessRequest handler, the
 * location is resolved and GetReportDetail maps the report id to a stored procedure, dataset type
 * and page layout. CommonFunction.GetReportDetail then builds the result, which is returned as
 * JSON after an audit entry is written.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using static LordeFen.Core.Business.ClinicalInformationBE.Examination;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Connection options used by every helper this page creates. The constructor sets them
        /// from getconnectionstring(configuration), not from the options it passes to the base
        /// class.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;

        public IStringLocalizer<Resources.Resourcefiles.ExamReportCriteria> _localizer { get; set; }

        public string ScreenName { get; set; }

        /// <summary>
        /// Each read builds a new clConn from the current connection options, so no connection
        /// object is kept between calls.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();
        /// <summary>
        /// Built on each access from the connection options and Configuration, so it needs
        /// Configuration to be set first. The constructor assigns Configuration before its first
        /// use of commonFunction.
        /// </summary>
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, this.Configuration); }
        }
        /// <summary>
        /// Read once per page instance in the constructor. It decides both whether OnGet loads the
        /// location list and where OnGetProcessRequest takes the location from.
        /// </summary>
        public readonly bool RoundGroupWithLocationEnable;
        public IndexModel(IStringLocalizer<Resources.Resourcefiles.ExamReportCriteria> localizer, IOptions < LordeFen.Core.ConnectionStrings > _strConnectionString, IWebHostEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
               : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is logged and swallowed, so the steps after the failing one are
            // skipped. For example, if hdnNavId cannot be parsed, env, _localizer and
            // RoundGroupWithLocationEnable keep their defaults (null, null, false).
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.PulmonaryReport, strConnectionString);
                Configuration = configuration;
                // Blocks on the task with .Result inside the constructor. The list fills
                // ddlDepatmentGroup, a separate property from ddlDepartmentGroup, which OnGet
                // loads.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // A missing query value casts to a null string, and Convert.ToInt32 turns it into
                // 0. A non-numeric value such as "abc" throws FormatException and falls into the
                // catch below.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                env = hostingEnvironment;
                _localizer = localizer;
                // Convert.ToBoolean accepts "True" or "true" as true and a null value as false, so
                // a missing setting turns the location selection off.
                RoundGroupWithLocationEnable = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.RoundGroupWithLocationEnable"));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Like the other helper properties, each access creates a new controller with the
        /// connection options, accessor, configuration and env. If the constructor failed before
        /// setting env, env is null here.
        /// </summary>
        public CommonController _commonController { get { return new CommonController(strConnectionString, _httpContextAccessor, this.Configuration,env); } }
        // General Variable
        public IConfiguration Configuration { get; }

        #region Upper

        /// <summary>
        /// By default [BindProperty] binds only on POST. The GET report handler receives the same
        /// criteria as method parameters, so these properties mainly carry the selected values and
        /// lists for rendering.
        /// </summary>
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
        public int SubLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlAllSubLocationList { get; set; }
        [BindProperty]
        public int RoundGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRoundGroup { get; set; }
        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }

        [BindProperty]
        public string Result { get; set; }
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
        /// The edit format renders a date such as 5 March 2024 as 05/03/2024. The report handler
        /// receives dates as strings and does not bind them to these properties.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public int TargetGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }

        [BindProperty]
        public int Filter { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFilter { get; set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        #endregion

        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Returns the fixed view-mode options from StaticDataHelper. No database call is made.
        /// </summary>
        List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            List<SelectListItem> dropDownList = new List<SelectListItem>();
            dropDownList = staticDataHelper.FillReportViewModeDropDownList();
            return dropDownList;
        }

        #region ---------- LookUp Load Function ----------
        /// <summary>
        /// Loads the reports available to a user within one report group through
        /// [sSecurity].[pReportGet]. Returns an empty list when the call throws, because the
        /// failure is only logged.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            List<SelectListItem> ddldata = new List<SelectListItem>();
            Dictionary<string, string> propertyMap = new Dictionary<string, string>();
            try
            {
                // Maps the procedure's ReportId column to SelectListItem.Value and ReportTitle to
                // SelectListItem.Text, so each row becomes one drop-down option.
                propertyMap.Add("ReportId", "Value");
                propertyMap.Add("ReportTitle", "Text");

                clConnObj.customMapper<SelectListItem>(propertyMap);

                // Both ids are sent as SqlDbType.Int parameters built from their string forms.
                ddldata = (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sSecurity].[pReportGet]", CommandType.StoredProcedure, new[]{
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString()),
                    clConnObj.GetSqlParam("@rReportGroupId", SqlDbType.Int, ReportGroupId.ToString()),
                    })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ddldata;

        }
        #endregion
        #region ---------- Common Function ------------
        /// <summary>
        /// The lists load one after another. If any call throws, the error is logged and every list
        /// after it stays null, so the page renders with those drop-downs empty.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // Report group 5 decides which reports this screen offers, filtered by the current
                // user's id.
                ddlReport = await GetReportDropDownData(SecuritySession.UserProfile.UserId, 5);
                // Passes false and the fixed type list "7,8" to the controller to limit which
                // examination types appear.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");

                // The location list appears only when the flag is on. Otherwise
                // ddlAllSubLocationList stays null, and the handler always uses the session
                // location.
                if (RoundGroupWithLocationEnable)
                {
                    var subLocationResult = await commonFunction.LoadAllLocationDropDownLists();
                    var selectedValue = SecuritySession.UserProfile.StoreLocationId.ToString();
                    // Pre-selects the user's own store location by comparing ids as strings. With
                    // StoreLocationId 4, the entry whose Id is 4 gets Selected = true.
                    ddlAllSubLocationList = subLocationResult
                    .Select(x => new SelectListItem
                    {
                        Value = x.Id.ToString(),
                        Text = x.Title,
                        Selected = x.Id.ToString() == selectedValue
                    })
                    .ToList();
                }
                
                ddlBusiness = await commonFunction.LoadDropDownsBussiness();
                ddlReportViewMode = LoadReportViewModeDropDownList();

                ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
                ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubTypeMaster();
                ddlFunction = await commonFunction.LoadDropDownsFunction();
                ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();
                ddlDesignation = await commonFunction.LoadDropDownsEmployeeDesignationMaster();
                ddlJobTitle = await commonFunction.LoadDropDownsEmployeeJobTitleMaster();

                ddlCompany = await commonFunction.LoadDropDownsEmployeeCompanyMaster();
                ddlEmployeeGroup = await commonFunction.LoadDropDownsEmployeeGroupMaster();
                ddlContractor = await commonFunction.LoadDropDownsContractor();

                ddlGender = await commonFunction.LoadDropDownsGenderMaster();
                ddlStatus = await commonFunction.LoadDropDownsStatus();
                ddlGrade = await commonFunction.LoadDropDownsGradeMaster();
                ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
                ddlTargetGroup = await commonFunction.LoadDropDownsTargetGroupMaster();
                ddlMedicalAgency = await commonFunction.LoadDropDownsMedicalAgencyMaster();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// Runs for GET requests with handler=ProcessRequest, and each criterion is bound from the
        /// query string by name. No try/catch wraps this method, so exceptions from building the
        /// report or writing the audit entry reach the caller.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report, string ViewMode, int ExaminationType, int RoundGroup, int SubLocation, int Round, int Business, int Vertical, int CompanyGroup, int Company, int EmployeeGroup, int Contractor, int EmployeeTypeGroup, int EmployeeType, int EmployeeSubType, int Function, int DepartmentGroup, int Department, int Grade, int Designation, int JobTitle, string EmployeeCode, string AgeFrom, string AgeTo, int Gender, int Status, int MedicalAgency, string FromDate, string ToDate, int TargetGroup)
        {
            ReportDetail reportDetailData = new ReportDetail();
            // With location selection enabled, the value the client sent is kept, and 0 passes
            // through unchanged. With it disabled, any client value is replaced by the session's
            // StoreLocationId.
            if (RoundGroupWithLocationEnable)
            {
                SubLocation = SubLocation == 0? 0 : SubLocation;
            }
            else
            {
                SubLocation = SecuritySession.UserProfile.StoreLocationId;
            }
            // Fills reportDetailData in place. An unrecognised Report id leaves SProc empty and
            // the dataset fields unset, and the object is still passed on.
            GetReportDetail(reportDetailData, Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business, Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate, ToDate, TargetGroup);
            // ViewMode is set here because GetReportDetail only forwards it into the procedure
            // parameters and does not store it on the detail object.
            reportDetailData.ViewMode = ViewMode;
            var result = await commonFunction.GetReportDetail(reportDetailData, Report);
            // The audit entry is written only after the report result has been produced. It
            // records the PulmonaryReport screen id with the fixed action text "View Report" and
            // fixed numeric arguments.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.PulmonaryReport, "View Report", 0, "View Report", 3, 2023);
            return new JsonResult(result);
        }

        #endregion
        #region ------------ Report Detail ------------
        /// <summary>
        /// Works by filling the caller's object rather than returning one. Report selects the
        /// procedure, dataset type, result table name and page orientation, and the same criteria
        /// list goes to GetParameters in every branch.
        /// </summary>
        public void GetReportDetail(ReportDetail reportDetailData, int Report, string ViewMode, int ExaminationType, int RoundGroup, int SubLocation, int Round, int Business, int Vertical, int CompanyGroup, int Company, int EmployeeGroup, int Contractor, int EmployeeTypeGroup, int EmployeeType, int EmployeeSubType, int Function, int DepartmentGroup, int Department, int Grade, int Designation, int JobTitle, string EmployeeCode, string AgeFrom, string AgeTo, int Gender, int Status, int MedicalAgency, string FromDate, string ToDate, int TargetGroup)
        {
            reportDetailData.Id = Report;
            // StoreLocationId always comes from the session, even when a different SubLocation was
            // chosen. The chosen SubLocation reaches the query only through the procedure
            // parameters.
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // A new list replaces any procedures already present, so each call leaves at most one
            // entry.
            reportDetailData.SProc = new List<ReportSProc>();

            switch (Report)
            {
                // All four report ids share one procedure and dataset. Report is still passed to
                // GetParameters, so any difference between them is left to that method and the
                // procedure.
                case 10029:
                case 10030:
                case 10031:
                case 10032:
                    ReportSProc reportProcTestPulmonary = new ReportSProc();
                    reportDetailData.DataSetName = "TestPulmonaryExamination";

                    reportProcTestPulmonary.Name = "[sExamination].[pRptTestPulmonaryReport]";
                    reportProcTestPulmonary.TableName = "pRptTestPulmonaryReport";
                    reportProcTestPulmonary.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business, Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate, ToDate, TargetGroup);
                    reportDetailData.SProc.Add(reportProcTestPulmonary);

                    reportDetailData.DataSetType = typeof(TestPulmonaryExamination);
                    reportDetailData.ReportType = ReportType.A4;
                    reportDetailData.ReportOrientation = ReportOrientation.Potrait;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    break;

                case 10033:
                    ReportSProc reportProcLFTDone = new ReportSProc();
                    reportDetailData.DataSetName = "LFTDone";

                    reportProcLFTDone.Name = "[sExamination].[pRptLFTDone]";
                    reportProcLFTDone.TableName = "pRptLFTDone";
                    reportProcLFTDone.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business, Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate, ToDate, TargetGroup);
                    reportDetailData.SProc.Add(reportProcLFTDone);

                    reportDetailData.DataSetType = typeof(LFTDone);
                    reportDetailData.ReportType = ReportType.A4;
                    reportDetailData.ReportOrientation = ReportOrientation.Potrait;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    break;
                // This branch pairs the LFTNotDone dataset name and type with the
                // [sExamination].[pRptPFTNotDone] procedure. The result table name must match the
                // procedure name set here.
                case 20472:
                    ReportSProc reportProcLFTNotDone = new ReportSProc();
                    reportDetailData.DataSetName = "LFTNotDone";

                    reportProcLFTNotDone.Name = "[sExamination].[pRptPFTNotDone]";
                    reportProcLFTNotDone.TableName = "pRptPFTNotDone";
                    reportProcLFTNotDone.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business, Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate, ToDate, TargetGroup);
                    reportDetailData.SProc.Add(reportProcLFTNotDone);

                    reportDetailData.DataSetType = typeof(LFTNotDone);
                    reportDetailData.ReportType = ReportType.A4;
                    reportDetailData.ReportOrientation = ReportOrientation.Potrait;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    break;
                case 10034:
                    ReportSProc reportProcLFTNormal = new ReportSProc();
                    reportDetailData.DataSetName = "LFTNormal";

                    reportProcLFTNormal.Name = "[sExamination].[pRptLFTNormal]";
                    reportProcLFTNormal.TableName = "pRptLFTNormal";
                    reportProcLFTNormal.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business, Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate, ToDate, TargetGroup);
                    reportDetailData.SProc.Add(reportProcLFTNormal);

                    reportDetailData.DataSetType = typeof(LFTNormal);
                    reportDetailData.ReportType = ReportType.A4;
                    reportDetailData.ReportOrientation = ReportOrientation.Potrait;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    break;
                // 10035 uses the same procedure and dataset as 10036 and 20682 but prints in
                // landscape, while those two print in portrait.
                case 10035:
                    ReportSProc reportProcLFTDetail = new ReportSProc();
                    reportDetailData.DataSetName = "LFTDetail";

                    reportProcLFTDetail.Name = "[sExamination].[pRptLFTDetail]";
                    reportProcLFTDetail.TableName = "pRptLFTDetail";
                    reportProcLFTDetail.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business, Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate, ToDate, TargetGroup);
                    reportDetailData.SProc.Add(reportProcLFTDetail);

                    reportDetailData.DataSetType = typeof(LFTDetail);
                    reportDetailData.ReportType = ReportType.A4;
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    break;
                case 10036:
                case 20682:
                    ReportSProc reportProcLFTDetail2 = new ReportSProc();
                    reportDetailData.DataSetName = "LFTDetail";

                    reportProcLFTDetail2.Name = "[sExamination].[pRptLFTDetail]";
                    reportProcLFTDetail2.TableName = "pRptLFTDetail";
                    reportProcLFTDetail2.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business, Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate, ToDate, TargetGroup);
                    reportDetailData.SProc.Add(reportProcLFTDetail2);

                    reportDetailData.DataSetType = typeof(LFTDetail);
                    reportDetailData.ReportType = ReportType.A4;
                    reportDetailData.ReportOrientation = ReportOrientation.Potrait;
                    reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
                    break;
                // Any other id adds no procedure and sets no dataset, leaving only Id and
                // StoreLocationId filled.
                default:
                    break;

            }
        }

        #endregion
    }
}
