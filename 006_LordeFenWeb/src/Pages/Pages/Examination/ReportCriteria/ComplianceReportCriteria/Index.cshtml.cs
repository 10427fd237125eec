/*
 * Razor Pages model for the compliance report criteria screen: it loads the dropdown lists a user
 * picks report filters from and answers an AJAX-style handler that produces the report. The
 * constructor resolves the connection string, screen title and configuration flags that the helper
 * properties and handlers then depend on. OnGet fills every selection list, each from a SQL query,
 * the common controller, CommonFunction or a static helper. OnGetProcessRequest takes the chosen
 * criteria as query parameters, optionally records a PDF run to get a report id, passes one shared
 * ReportDetail through two GetReportDetail calls, writes an audit entry and returns the result as
 * JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using System;
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region "Global Variables"

        /// <summary>
        /// Assigned in the constructor from configuration rather than from the injected options.
        /// Every helper property below builds its object from it, so it must be set before any of
        /// them is used.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        public string ScreenName { get; set; }

        /// <summary>
        /// The int and list pairs below hold a selected id and the items for one dropdown.
        /// BindProperty without SupportsGet binds only on POST, so OnGetProcessRequest receives its
        /// criteria as handler arguments instead.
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
        public int Round { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }


        [BindProperty]
        public int ProcessType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlrProcessType { get; set; }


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

        /// <summary>
        /// The hdn-prefixed properties carry hidden-field values posted back with the form.
        /// </summary>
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
        /// Shown as dd/MM/yyyy in edit mode; the report handler takes its dates as plain strings
        /// instead.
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
        public string CustomFileCheckBox { get; set; }

        [BindProperty]
        public string CustomFolder { get; set; }

        /// <summary>
        /// Filled once in the constructor from the hdnNavId query string value and read-only to the
        /// page afterwards.
        /// </summary>
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Distinct from ddlDepartmentGroup: this list is filled in the constructor, the other in
        /// OnGet.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Read from the user configuration key Examination.IsAudiometryGraphVisible when the model
        /// is built.
        /// </summary>
        public bool AudiometryGraph { get; }
        #endregion

        #region "Constructor"
        public IndexModel(IStringLocalizer<ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString,
        IWebHostEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) :
            base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is logged and construction still completes, so members assigned
            // after the failing step keep their default values.
            try
            {
                // Must come first: SetScreenTitle and every helper property built on
                // strConnectionString need the connection string.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Examination.ComplianceReport, strConnectionString);
                // Set before the next line because the commonFunction property passes
                // Configuration to each new CommonFunction.
                Configuration = configuration;
                // .Result blocks the constructor until the list has loaded.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                _localizer = localizer;

                env = hostingEnvironment;
                // bool.Parse accepts only true or false, ignoring case and surrounding spaces. A
                // missing or other value throws and is caught below.
                AudiometryGraph = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAudiometryGraphVisible"));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        #endregion

        #region "CommonFuctions Object"
        /// <summary>
        /// Each read of these properties creates a new instance, so no connection or helper state
        /// carries over between calls.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        public SecurityDB SecurityServiceClient { get { return new SecurityDB(strConnectionString); } }

        private CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, Configuration); } }

        public CommonController _commonController { get { return new CommonController(strConnectionString, _httpContextAccessor, Configuration, this.env); } }

        private readonly StringBuilder builder1 = new StringBuilder();

        private readonly StringBuilder builder2 = new StringBuilder();
        public IStringLocalizer<ExamReportCriteria> _localizer { get; set; }

        #endregion

        #region "Event Handlers"


        /// <summary>
        /// Runs the report-list SQL with the organisation id from the session and IsObsolete set to
        /// false, and maps the rows straight to SelectListItem.
        /// </summary>
        public async Task<List<SelectListItem>> LoadReportDropDown()
        {
            string sSQL = Sql.Examination.ReportCriteria.ReportList;
            IEnumerable<SelectListItem> results = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.Text,
                            new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())});

            return results.ToList();
        }

        /// <summary>
        /// Same query pattern as the report list, but also filters by the session's location id.
        /// </summary>
        public async Task<List<SelectListItem>> LoadReportProcessType()
        {
            string sSQL = Sql.Examination.ReportCriteria.ReportProcessTypeList;
            IEnumerable<SelectListItem> results = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.Text,
                            new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
                            ,clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,4,SecuritySession.UserProfile.LocationId.ToString()) });

            return results.ToList();
        }

        /// <summary>
        /// Items come from StaticDataHelper, not the database. The chosen value reaches
        /// OnGetProcessRequest as the viewMode string.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            var staticDataHelper = new StaticDataHelper();
            return staticDataHelper.FillReportViewModeDropDownList();
        }



        /// <summary>
        /// Loads each list one after another. If one load throws, the ones after it are skipped and
        /// stay null, and the error is only logged.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlReport = await LoadReportDropDown();
                ddlrProcessType = await LoadReportProcessType();

                // The second argument is passed to the controller as given.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false,"7,8");
                ddlBusiness = await commonFunction.LoadDropDownsBussiness();
                ddlReportViewMode = LoadReportViewModeDropDownList();

                #region "Ext"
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
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


        }
        #region "SP2023"
        /// <summary>
        /// Handler called with criteria from the page. Every filter arrives as a separate argument
        /// and is forwarded unchanged to GetReportDetail.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int report, string viewMode, int examinationType, int round, int processType, int business, int vertical,
            int companyGroup, int company, int employeeGroup, int contractor, int employeeTypeGroup,
            int employeeType, int employeeSubType, int function, int departmentGroup, int department, int grade, int designation, int jobTitle, string employeeCode, string ageFrom,
            string ageTo, int gender, int status, int medicalAgency, string fromDate, string toDate, int targetGroup,
            string jsonString)
        {

            try
            {

                // Read on each request, so a configuration change takes effect on the next call.
                // An unparsable value fails into the catch below.
                bool IsDisplayArchiveCompliance = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsDisplayArchiveCompliance"));

                // Stays 0 unless a PDF run is recorded. For example, viewMode "PDF" with the flag
                // on and a first row whose LastReportID is 42 gives ComplianceReportID 42, while
                // any other viewMode gives 0.
                long LastReportID = 0;
                // Ordinal comparison, so "pdf" in another case does not match and no row is
                // recorded.
                if (viewMode == "PDF" && IsDisplayArchiveCompliance)
                {
                    // Mode 0 is passed to pComplianceReportOperation together with the user,
                    // organisation, store location, report, view mode and raw jsonString from the
                    // request.
                    SqlParameter[] sqlParameters =
                    {
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId),
                    clConnObj.GetSqlParam("@rReportId", SqlDbType.BigInt,report),
                    clConnObj.GetSqlParam("@rViewMode", SqlDbType.NVarChar,viewMode),
                    clConnObj.GetSqlParam("@rjsonString", SqlDbType.NVarChar,jsonString),
                    clConnObj.GetSqlParam("@rMode", SqlDbType.Int,0)

                };
                    DataSet objRslSet = await clConnObj.getDataSetAsync("[sExamination].[pComplianceReportOperation]", CommandType.StoredProcedure, sqlParameters);
                    // The null-conditional chain makes a null DataSet compare as false, so
                    // LastReportID keeps 0.
                    if (objRslSet?.Tables[0]?.Rows.Count > 0)
                    {

                        LastReportID = Convert.ToInt64(objRslSet.Tables[0].Rows[0]["LastReportID"]);
                    }


                }
                // A single ReportDetail is shared by both GetReportDetail calls below; it starts
                // with only the compliance id and view mode.
                ReportDetail reportDetailData =  new ReportDetail()
                {
                    ComplianceReportID= LastReportID,
                    ViewMode=viewMode
                };

                // Awaited before the next call, which then uses the same reportDetailData object.
                await GetReportDetail(reportDetailData, report, viewMode, examinationType, round,
                processType, business, vertical,
                    companyGroup, company, employeeGroup, contractor, employeeTypeGroup,
                    employeeType, employeeSubType, function, departmentGroup, department, grade,
                    designation, jobTitle, employeeCode, ageFrom,
                    ageTo, gender, status, medicalAgency, fromDate, toDate, targetGroup);
               
                // Its return value is what the client receives.
                var result = await  commonFunction.GetReportDetail(reportDetailData,report);
              


                // The audit entry is written only after the report result was produced; a failure
                // before this point skips it.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                        (int)ClinicalInformationScreenId.Examination.ComplianceReport, "View Report",
                0L, "View Report", 3, 2023);

                return new JsonResult(result);
            }
            catch (Exception x)
            {
                Log.Error(x, x.Message);
                // On any failure the client gets an empty JSON string with a normal response
                // rather than an error status, so callers must check for it.
                return new JsonResult("");
            }
        }

        #endregion


        #endregion
    }
}
