/*
 * Backs a Razor page where a user picks criteria for the general template examination report and
 * gets the report output back as JSON. On GET, OnGet fills the option lists for the criteria
 * dropdowns from the database, a controller helper and a static helper. Each of these calls goes
 * through a fresh helper object built from the page's connection settings. On POST,
 * OnPostProcessRequest reads the JSON body as a dynamic object, and GetReportDetail turns it into
 * a ReportDetail that names one stored procedure and its dataset. CommonFunction then produces the
 * report text.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Resources;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from base.getconnectionstring(configuration), not from the
        /// injected options; every helper property below builds its object from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set in the constructor from the injected hosting environment and handed to every
        /// CommonController the page creates.
        /// </summary>
        readonly IWebHostEnvironment env;
        /// <summary>
        /// Selected report id, passed as the second argument to CommonFunction.GetReportDetail on
        /// POST. Each int criteria property below pairs with a ddl list holding its options, and
        /// BindProperty binds them on POST only.
        /// </summary>
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }

        [BindProperty]
        public int Parameter { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlParameter { get; set; }

        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty]
        public int ExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }

        [BindProperty]
        public int EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }

        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }

        [BindProperty]
        public int Filter { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFilter { get; set; }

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

        /// <summary>
        /// Shown as day/month/year both on display and in edit inputs because ApplyFormatInEditMode
        /// is true; null means no date was entered.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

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

        [BindProperty]
        public int TargetGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }

        /// <summary>
        /// Not bound from the form; the constructor reads it from the hdnNavId query-string value
        /// on every request.
        /// </summary>
        public int? hdnNavId { get; private set; }

        #region Public Property declaration

        /// <summary>
        /// Separate from ddlDepartmentGroup: this one is filled in the constructor by
        /// BindDropDownList, so it is set on GET and POST alike, while ddlDepartmentGroup is filled
        /// only in OnGet.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        public IConfiguration Configuration { get; }
        public IStringLocalizer<Resources.Resourcefiles.ExamReportCriteria> _localizer { get; set; }
        /// <summary>
        /// Each read creates a new clConn from the current connection settings, so
        /// LoadReportDropDown builds four of them, one per parameter plus one for the query.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }
        private readonly System.Text.StringBuilder builder1 = new ();
        private readonly System.Text.StringBuilder builder2 = new ();
        /// <summary>
        /// Built anew on each access, so OnGet creates one CommonFunction per dropdown it loads
        /// through it, all sharing the same connection settings and configuration.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        /// <summary>
        /// Like the other helper properties, a new SecurityDB is created on every read.
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }
        #endregion

        #region Class Initialization

        //To initialize the class and Load the Configuration file
        public IndexModel(IStringLocalizer<Resources.Resourcefiles.ExamReportCriteria> localizer,
          IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment,
          IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is only logged and the constructor still completes; fields
            // assigned after the failing step keep their defaults, so a failure reading hdnNavId
            // leaves env and _localizer null.
            try
            {
                ScreenName = base.SetScreenTitle(ClinicalInformationScreenId.Examination.GeneralTemplateReport, strConnectionString);
                // commonFunction reads strConnectionString and Configuration, so both are assigned
                // before the department group list is loaded below; .Result waits synchronously
                // for that load.
                strConnectionString = base.getconnectionstring(configuration);
                Configuration = configuration;
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                env = hostingEnvironment;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion
        #region Property Declaration
        /// <summary>
        /// Each access creates a new CommonController with the connection settings, HTTP context
        /// accessor, configuration and hosting environment, so env must already be set by the
        /// constructor.
        /// </summary>
        public CommonController _commonController
        {
            get
            {
                return new CommonController(this.strConnectionString, this._httpContextAccessor, Configuration, this.env);
            }
        }
        #endregion

        #region Load Report Dropdown
        public async Task<List<SelectListItem>> LoadReportDropDown()
        {
            string SqlQuery = SQLHelper.ReportMasterGet();
            IEnumerable<SelectListItem> ddlReport = await clConnObj.ExecuteSQLAsync<SelectListItem>(SqlQuery, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()));

            return ddlReport.ToList();
        }
        #endregion
        #region Load ReportViewMode
        /// <summary>
        /// Comes from StaticDataHelper rather than the database, so it needs no connection or
        /// session values.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            var ddlReportViewMode = new StaticDataHelper();
            return ddlReportViewMode.FillReportViewModeDropDownList();
        }
        #endregion
        #region Public Action Methods
        //Triggering when page is loading
        public async Task OnGet()
        {
            // Lists are loaded one after another. If one load throws, the exception is only
            // logged, the lists already loaded stay filled and the rest stay null. Criteria such
            // as Round, Filter, Vertical, CompanyGroup and Department get no list here.
            try
            {
                ddlReport = await LoadReportDropDown();
                // Asks the controller for examination main types with the arguments false and the
                // id list "7,8" exactly as given.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");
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
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Takes the criteria as a JSON body, builds the report request and returns the report
        /// output in a JsonResult; any exception is logged and swallowed.
        /// </summary>
        public async Task<JsonResult> OnPostProcessRequest([FromBody] object fromdata)
        {
            string Result = "";
            try
            {
                // The body is turned back into text with ToString and parsed as dynamic, so names
                // such as ViewMode are resolved only at run time.
                dynamic dynObj = JsonConvert.DeserializeObject(fromdata.ToString());
                ReportDetail reportDetailData = new ReportDetail();
                GetReportDetail(reportDetailData, dynObj);
                // Copied here because GetReportDetail does not set ViewMode.
                reportDetailData.ViewMode = dynObj.ViewMode;
                Result = await commonFunction.GetReportDetail(reportDetailData, Report);
                // Written only after the report call returns, so a failed report leaves no View
                // Report audit record.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                  Convert.ToInt32(ClinicalInformationScreenId.Examination.GeneralTemplateReport), "View Report", Convert.ToInt64("0"), "View Report", 3, 2023);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached after an exception too, so the client always gets a JSON string, which is
            // empty when the report was not produced.
            return new JsonResult(Result);
        }
        #endregion

        #region User Defined Function

        /// <summary>
        /// Fills the fixed parts of the request: id 1035, one stored procedure
        /// [sExamination].[pRptGeneralTemplate] whose rows go to table pRptGeneralTemplate in the
        /// GeneralTemplate dataset, PDF output in portrait, and the session user as printer. The
        /// posted object is passed only to GetParameters, whose result becomes that procedure's
        /// parameter set.
        /// </summary>
        public void GetReportDetail(ReportDetail reportDetailData, dynamic CaseArchive)
        {
            reportDetailData.Id = 1035;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // SProc is replaced with a new list on each call, so calling this twice on the same
            // object still leaves exactly one procedure.
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc reportSProc = new ReportSProc();
            reportDetailData.DataSetName = "GeneralTemplate";
            reportSProc.Name = "[sExamination].[pRptGeneralTemplate]";
            reportSProc.TableName = "pRptGeneralTemplate";
            reportSProc.Parameters = GetParameters(CaseArchive);
            reportDetailData.SProc.Add(reportSProc);
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.GeneralTemplate);
            reportDetailData.ReportType = ReportType.Pdf;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }
        #endregion
    }
}
