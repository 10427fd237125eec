/*
 * Builds the audiometry report criteria page and returns the generated report for the chosen
 * filters. The constructor resolves the connection string, screen title, a configuration flag and
 * the navigation id. OnGet then fills every filter drop-down from database and static sources,
 * including two audiometry result lists. OnGetProcessRequest takes the chosen filters from the
 * query string and picks the sub-location from that flag. It passes the filters through the
 * GetReportDetail helper, asks CommonFunction for the report text, writes an audit entry and
 * returns the text as JSON.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Web.Controllers;
using Microsoft.Extensions.Configuration;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Serilog;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Localization;
using LordeFen.Web.Resources.Resourcefiles;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set once in the constructor from SetScreenTitle, using the audiometry report screen id
        /// and the resolved connection string.
        /// </summary>
        public string ScreenName { get; set; }

        /// <summary>
        /// Assigned first in the constructor, because every helper property below builds its object
        /// from this value.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;

        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();

        /// <summary>
        /// Stays false if the constructor fails before reading the configuration value, because the
        /// exception is only logged. When true, the location drop-down is loaded and the submitted
        /// sub-location is used instead of the user's store location.
        /// </summary>
        public readonly bool RoundGroupWithLocationEnable;
        private readonly IWebHostEnvironment env;

        /// <summary>
        /// Without SupportsGet these bind only on POST requests, so the GET handler below gets its
        /// values through its own parameters of the same names, not through these properties.
        /// </summary>
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public int Filter { get; set; }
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
        public string LResult { get; set; }
       
        [BindProperty]
        public List<SelectListItem> ddlLResult { get; set; }
        [BindProperty]
        public string RResult { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRResult { get; set; }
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
        /// Edit mode shows the date as day/month/year; the report handler takes FromDate and ToDate
        /// as raw strings instead.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public int TargetGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }

        /// <summary>
        /// Read from the hdnNavId query value once, in the constructor; it has no public setter.
        /// </summary>
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Filled in the constructor by waiting on BindDropDownList().Result, which blocks the
        /// request thread until that task finishes. It is a different list from ddlDepartmentGroup,
        /// which OnGet loads.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<ExamReportCriteria> _localizer { get; set; }
        public IConfiguration Configuration { get; }
        public IndexModel(IStringLocalizer<ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // All setup runs in one try block, so a failure is only logged, construction still
            // succeeds, and every step after the failing one is skipped.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.AudiometryReport, strConnectionString);
                Configuration = configuration;

                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                this._localizer = localizer;
                this.env = hostingEnvironment;
                // The flag is read from user configuration through Convert.ToBoolean; if this
                // throws, the flag keeps its default of false.
                RoundGroupWithLocationEnable = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.RoundGroupWithLocationEnable"));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Expression-bodied, so every access builds a new clConn; two uses in a row work on two
        /// separate instances.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);

        public SecurityDB SecurityServiceClient => new SecurityDB(strConnectionString);

        /// <summary>
        /// Like the other helper properties, this creates a new CommonFunction on each access, from
        /// the current connection string and configuration.
        /// </summary>
        private CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);

        /// <summary>
        /// Needs env, which is set near the end of the constructor, so it is only usable once
        /// construction has finished.
        /// </summary>
        public CommonController _commonController => new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
        /// <summary>
        /// Runs the pReportGet stored procedure for the user and report group and returns the rows
        /// as drop-down items. On error it logs and returns the empty list made at the start, never
        /// null.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            List<SelectListItem> ddlReport = new List<SelectListItem>();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            try
            {
                // Pairs the result column names with the SelectListItem property names they are
                // meant to fill.
                dict.Add("ReportId", "Value");
                dict.Add("ReportTitle", "Text");

                clConnObj.customMapper<SelectListItem>(dict);

                // UserId is a long but goes in as an Int parameter, in string form, as does
                // ReportGroupId.
                ddlReport = (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sSecurity].[pReportGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString()),
                    clConnObj.GetSqlParam("@rReportGroupId", SqlDbType.Int, ReportGroupId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ddlReport;
        }

        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();

            return staticDataHelper.FillReportViewModeDropDownList();
        }

        /// <summary>
        /// Every list loads inside one try block, so a failure at any step is logged and the lists
        /// after it stay null for the page.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // Report group 6 and the examination type list "7,8" are fixed arguments passed as
                // given.
                ddlReport = await GetReportDropDownData(SecuritySession.UserProfile.UserId, 6);
                StaticDataHelper staticDataHelper = new StaticDataHelper();
                ddlReportViewMode = LoadReportViewModeDropDownList();       
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");
                // The location list is built only when the flag is on. The entry whose Id matches
                // the user's StoreLocationId is preselected; for example, StoreLocationId 12 marks
                // the item with Value "12".
                if (RoundGroupWithLocationEnable)
                {
                    var locationList = await commonFunction.LoadAllLocationDropDownLists();
                    string selectedValue = SecuritySession.UserProfile.StoreLocationId.ToString();
                    ddlAllSubLocationList = locationList.Select(x => new SelectListItem() { Value = x.Id.ToString(), Text = x.Title, Selected = (x.Id.ToString() == selectedValue) ? true : false }).ToList();
                }
                ddlBusiness = await commonFunction.LoadDropDownsBussiness();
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
                // The left and right lists each run their own query, so they are two separate list
                // objects with the same content.
                ddlLResult = await GetAudiometryResultMaster();
                ddlRResult = await GetAudiometryResultMaster();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns a "-Select-" entry with value 0, plus every result whose IsObsolete is 0. UNION
        /// drops duplicate rows and sets no row order. On error it logs and returns null, unlike
        /// GetReportDropDownData, which returns an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> GetAudiometryResultMaster()
        {

            const string GetAudiometryResult = @"SELECT 0 Value, '-Select-' Text UNION
            SELECT
	        Id Value ,AudiometryResultName Text 
            FROM exam.AudiometryResultMaster WHERE IsObsolete =@rIsObsolete";
            try
            {
                var _ddlAudiometryResult =  (await clConnObj.ExecuteSQLAsync<SelectListItem>(GetAudiometryResult, CommandType.Text, 
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0))).ToList();
                return _ddlAudiometryResult;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return null;
        }
 
        /// <summary>
        /// GET handler reached with handler=ProcessRequest. Its parameters are bound from query
        /// values by name and hide the page properties of the same names inside this method.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report, string ViewMode,int ExaminationType, int RoundGroup,int SubLocation, int Round,
            int Business, int Vertical, int CompanyGroup, int Company, int EmployeeGroup, int Contractor, int EmployeeTypeGroup, int EmployeeType,
            int EmployeeSubType, int Function, int DepartmentGroup, int Department, int Grade, int Designation, int JobTitle,
            string EmployeeCode, string AgeFrom, string AgeTo, int Gender, int Status, int MedicalAgency, string FromDate, string ToDate, int TargetGroup)
        {
            ReportDetail ReportDetail = new ReportDetail();

            // The left and right results are read straight from the query as strings; a missing
            // key gives null.
            string LResult =  Request.Query["LResult"];
            string RResult =  Request.Query["RResult"];
            // When the flag is on, the submitted sub-location is kept as sent. Otherwise any
            // submitted value is replaced by the current user's store location.
            if (RoundGroupWithLocationEnable)
            {
                SubLocation = SubLocation == 0 ? 0 : SubLocation;
            }
            else
            {
                SubLocation = SecuritySession.UserProfile.StoreLocationId;
            }
            // The new ReportDetail is handed over with every filter and both ear results, in this
            // parameter order.
            GetReportDetail(ReportDetail, Report, ViewMode,ExaminationType, RoundGroup, SubLocation, Round, Business, Vertical, CompanyGroup, Company, EmployeeGroup, Contractor,
                EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle,
                EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate, ToDate, TargetGroup,LResult,RResult);
            // Assigned after the helper call, so the raw ViewMode string is the value in effect
            // when the report is generated.
            ReportDetail.ViewMode = ViewMode;
            // This call and the audit call after it are not in a try block, so their exceptions
            // leave this handler instead of being logged here.
            string Result = await commonFunction.GetReportDetail(ReportDetail, Report);
            // The audit entry records the current organisation, user and session against the
            // audiometry report screen. It is written only after the report text has been produced
            // and before that text is returned.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.AudiometryReport, "View Report", 0, "View Report", 3, 2023);
             return new JsonResult(Result);
        }
    }
}
