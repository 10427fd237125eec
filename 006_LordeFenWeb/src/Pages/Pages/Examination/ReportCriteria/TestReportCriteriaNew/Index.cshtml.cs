/*
 * Backs a report-criteria page whose form collects employee, organisation and examination filters
 * and exports the matching employee-wise test values as a spreadsheet download. OnGet fills most
 * of the drop-down lists, and the OnPostChange… handlers return child lists as JSON so the browser
 * can refill a dependent drop-down when its parent changes. OnPostExport writes an audit entry,
 * turns the bound filter values into a search object through GetSearchParameter, asks
 * ExaminationDB for a DataSet and converts its tables to file bytes. The data-access helpers are
 * built on each use from the connection settings resolved in the constructor, and the session user
 * profile supplies the organisation and location scope.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Common;
using System.Data;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using static LordeFen.Web.Pages.Pages.Common.CommonFunction;
using Microsoft.Data.SqlClient;
using LordeFen.Infrastructure.Helper;
using System.ComponentModel.DataAnnotations;
using LordeFen.Web.Controllers;
using Microsoft.Extensions.Configuration;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Serilog;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Session;
using Microsoft.AspNetCore.Hosting;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew
{
    public partial class IndexModel : MasterPageModel
    {
        #region Fields
        /// <summary>
        /// Resolved in the constructor from configuration, not taken from the injected options, and
        /// shared by every helper built in the Reference region.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Passed to ExaminationDB together with the connection strings when the export query
        /// object is built.
        /// </summary>
        private IOptions<AppSettings> _AppSetting;
        #endregion fields

        #region Properties
        /// <summary>
        /// Title looked up in the constructor for the test-report screen id.
        /// </summary>
        public string ScreenName { get; set; }
        #endregion
        #region BindProperties
        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        [BindProperty]
        public int ExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTest { get; set; }
        [BindProperty]
        public int Test { get; set; }
        [BindProperty]
        public int EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }
        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }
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
        /// The display format applies in edit mode, so the date box shows day/month/year; a null
        /// value means no lower bound and is replaced in GetSearchParameter.
        /// </summary>
        [BindProperty]
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        /// <summary>
        /// A null value is replaced by the current time in GetSearchParameter.
        /// </summary>
        [BindProperty]
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        /// <summary>
        /// Kept as a string so an empty box can mean no limit; GetSearchParameter parses it with
        /// int.Parse.
        /// </summary>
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
        /// Read from the hdnNavId query-string value in the constructor; a missing value converts
        /// to 0.
        /// </summary>
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Filled in the constructor and kept separate from ddlDepartmentGroup, which OnGet loads.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        public IStringLocalizer<LordeFen.Web.Resources.Resourcefiles.ExamReportCriteria> _localizer { get; set; }
        /// <summary>
        /// Get-only, so it can be assigned only in the constructor.
        /// </summary>
        public IConfiguration Configuration { get; }

        #endregion

        #region Reference
        /// <summary>
        /// Each read creates a new clConn, so separate reads within one method, as in
        /// LoadDropDownTest, work on separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Built per access from the resolved connection strings and Configuration, so it sees
        /// whatever Configuration holds at the moment of the call.
        /// </summary>
        CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, this.Configuration);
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
        /// Query object for the export; a new ExaminationDB is created on every access.
        /// </summary>
        public ExaminationDB DataAccessObjectExam
        {
            get
            {
                return new ExaminationDB(strConnectionString, _AppSetting);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The steps run in order inside one try, so if any step throws, for example a non-numeric
        /// hdnNavId, the error is only logged and the assignments after it (Configuration,
        /// _localizer, env) are skipped.
        /// </summary>
        public IndexModel(IStringLocalizer<LordeFen.Web.Resources.Resourcefiles.ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must come first because ScreenName and the CommonFunction helper both read
                // strConnectionString.
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.TestReport, strConnectionString);
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // The query value is cast to string and converted; a missing key gives null, which
                // Convert.ToInt32 turns into 0.
                hdnNavId = Convert.ToInt32((string)this._httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                this.Configuration = configuration;
                this._localizer = localizer;
                env = _env;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Created per access from the connection strings, HTTP context accessor, configuration and
        /// environment; the JSON handlers and OnGet fetch their lists through it.
        /// </summary>
        public Controllers.CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
            }
        }

        #endregion

        #region Methods

        #region Event Handlers

        /// <summary>
        /// Razor Pages routes a post with handler=ChangeExaminationtypeDropDown here; the raw JSON
        /// body is turned into a string, fetchInt pulls out the parent id, and the round list for
        /// that examination type comes back as JSON.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] Object Obj)
        {
            return new JsonResult(await _commonController.RoundTypeMasterGet(false, fetchInt(Obj.ToString())));
        }

        /// <summary>
        /// Refills the vertical list from the selected business, which GetSearchParameter later
        /// sends as SectorId.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] Object Obj)
        {
            return new JsonResult(await _commonController.VerticalMasterGet(false, fetchInt(Obj.ToString())));
        }

        /// <summary>
        /// Cascade step from vertical to company group.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] Object Obj)
        {
            return new JsonResult(await _commonController.CompanyGroupMasterGet(false, fetchInt(Obj.ToString())));
        }

        /// <summary>
        /// Cascade step from company group to company, replacing the full company list that OnGet
        /// loaded.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] Object Obj)
        {
            return new JsonResult(await _commonController.EmployeeCompanyMasterGet(false, fetchInt(Obj.ToString())));
        }
        /// <summary>
        /// Both this handler and OnPostChangeFunctionDropDown call DepartmentMasterGet with the
        /// posted id, so selecting a department group or a function reloads the department list the
        /// same way.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] Object Obj)
        {
            return new JsonResult(await _commonController.DepartmentMasterGet(false, fetchInt(Obj.ToString())));
        }

        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] Object Obj)
        {
            return new JsonResult(await _commonController.DepartmentMasterGet(false, fetchInt(Obj.ToString())));
        }

        /// <summary>
        /// Cascade step from employee type group to employee subtype.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] Object Obj)
        {
            return new JsonResult(await _commonController.EmployeeSubTypeMasterGet(false, fetchInt(Obj.ToString())));
        }

        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] Object Obj)
        {
            return new JsonResult(await _commonController.EmployeeTypeMasterGet(false, fetchInt(Obj.ToString())));
        }

        public async Task<List<SelectListItem>> LoadDropDownTest()
        {
            string strSQLCommand = "ExamMaster.[GetTestMasterDropDown]";
            IEnumerable<SelectListItem> query = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQLCommand, CommandType.StoredProcedure,
                                      new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString()),
                                         clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,4,SecuritySession.UserProfile.LocationId.ToString())
                                      });
            return query.ToList();
        }

        /// <summary>
        /// Returns the test group list for the chosen round, so picking a round can refill the test
        /// drop-down.
        /// </summary>
        public async Task<JsonResult> OnPostOnChangeRoundDropDownList([FromBody] Object Obj)
        {
            return new JsonResult(await _commonController.ExmaninationTestMasterGroupGet(false, fetchInt(Obj.ToString())));
        }
        /// <summary>
        /// Loads the lists that don't depend on another choice; round, vertical, company group and
        /// department stay unset and are filled later by the JSON handlers. A failure in any await
        /// is logged and the lists after it stay null.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // The second argument is a comma-separated id list that restricts which
                // examination main types are offered.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");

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
                // Tests are loaded here directly rather than through CommonFunction.
                ddlTest = await LoadDropDownTest();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Export is a POST, so OnGet does not run and the drop-down lists hold only what the form
        /// posted back.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                // The audit entry is written only when a session profile exists; the export itself
                // goes ahead either way.
                if (SecuritySession.UserProfile != null)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.TestReport, "Export", 0,
                    "", 3, 2023, false, false, null);
                }

                // Filters are read from the bound properties, which model binding has filled from
                // the posted form by this point.
                LordeFen.Core.Business.ClinicalInformationBE.Examination obj = GetSearchParameter();

                DataSet dsResult;
                dsResult = await DataAccessObjectExam.GetEmployeewiseTestValue(obj);
                // Only a first table with at least one row counts as data; a null DataSet, no
                // tables or zero rows all give "No Records Found".
                if (dsResult != null && dsResult.Tables.Count > 0 && dsResult.Tables[0].Rows.Count > 0)
                {
                    try
                    {
                        // Inner try so a conversion error gets the same message and redirect as
                        // the outer catch while the query result stays in scope.
                        byte[] filedata = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dsResult);

                        // Both the null-string check and the length check must pass before the
                        // bytes are sent; otherwise control reaches the final return Page().
                        if (LordeFen.Core.Common.Common.CheckNullString(filedata) != "" && filedata.Length != 0)
                        {
                            // The time part of the file name uses hh, a 12-hour clock, so 14:05:09
                            // appears as 02_05_09.
                            return File(filedata, "application/text", "EmployeeWise Test Value Report-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                        }

                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                else
                {
                    // The message goes into TempData so it is still there after the redirect to
                    // the GET page, which reloads the lists.
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }

            // Reached only when data came back but produced an empty byte array; the page is
            // re-rendered from the posted values.
            return Page();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Copies the bound filters into an Examination search object, mapping every non-positive
        /// id to 0 so the query gets 0 for an unused filter; for example Grade = -1 gives GradeId 0
        /// and Grade = 12 gives GradeId 12. Org, location and store-location ids always come from
        /// the session profile.
        /// </summary>
        private LordeFen.Core.Business.ClinicalInformationBE.Examination GetSearchParameter()
        {
            LordeFen.Core.Business.ClinicalInformationBE.Examination obj = new();
            obj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            obj.OrgId = SecuritySession.UserProfile.OrgId;
            obj.EmployeeCode = EmployeeCode;
            obj.LocationId = SecuritySession.UserProfile.LocationId;
            if (ExaminationType > 0)
            {
                obj.TypeId = ExaminationType;
            }
            else
            {
                obj.TypeId = 0;
            }
            // Both branches end with the same value: whatever the examination type, SetupId is
            // Round when it is positive and 0 otherwise, so Round = 4 gives SetupId 4 and Round =
            // 0 gives 0.
            if (Round > 0 && (ExaminationType == 1 || ExaminationType == 6)) // Round/ PreScreeningRule
            {
                obj.SetupId = Round;
            }
            else
            {
                obj.SetupId = Round > 0 ? Round : 0;
            }
            if (Test > 0)
            {
                obj.TestId = Test;
            }
            else
            {
                obj.TestId = 0;
            }
            if (Function > 0)
            {
                obj.FunctionId = Function;
            }
            else
            {
                obj.FunctionId = 0;
            }
            if (DepartmentGroup > 0)
            {
                obj.DepartmentGroupId = DepartmentGroup;
            }
            else
            {
                obj.DepartmentGroupId = 0;
            }
            if (Department > 0)
            {
                obj.DepartmentId = Department;
            }
            else
            {
                obj.DepartmentId = 0;
            }
            if (Grade > 0)
            {
                obj.GradeId = Grade;
            }
            else
            {
                obj.GradeId = 0;
            }
            if (Designation > 0)
            {
                obj.DesignationId = Designation;
            }
            else
            {
                obj.DesignationId = 0;
            }
            if (JobTitle > 0)
            {
                obj.JobTitleId = JobTitle;
            }
            else
            {
                obj.JobTitleId = 0;
            }
            if (EmployeeType > 0)
            {
                obj.EmployeeTypeId = EmployeeType;
            }
            else
            {
                obj.EmployeeTypeId = 0;
            }
            if (Company > 0)
            {
                obj.CompanyId = Company;
            }
            else
            {
                obj.CompanyId = 0;
            }
            if (Contractor > 0)
            {
                obj.ContractorId = Contractor;
            }
            else
            {
                obj.ContractorId = 0;
            }
            if (Gender > 0)
            {
                obj.GenderId = Gender;
            }
            else
            {
                obj.GenderId = 0;
            }

            if (Status > 0)
            {
                obj.StatusId = Status;
            }
            else
            {
                obj.StatusId = 0;
            }
            // Empty or null means no lower age limit (0); "35" becomes 35, while non-numeric text
            // makes int.Parse throw, which OnPostExport's outer catch reports as "Error on loading
            // data".
            if (!string.IsNullOrEmpty(AgeFrom))
            {
                obj.AgeFrom = int.Parse(AgeFrom);
            }
            else
            {
                obj.AgeFrom = 0;
            }
            // Same handling as AgeFrom: empty gives 0, and text that can't be parsed throws.
            if (!string.IsNullOrEmpty(AgeTo))
            {
                obj.AgeTo = int.Parse(AgeTo);
            }
            else
            {
                obj.AgeTo = 0;
            }

            // A null DateTime? turns into an empty string, so this tests for a value; no date
            // gives DateTime.MinValue, which leaves the start of the range open.
            if (!string.IsNullOrEmpty(FromDate.ToString()))
            {
                obj.Fromdate = FromDate;
            }
            else
            {
                obj.Fromdate = System.DateTime.MinValue;
            }
            // With no end date the range runs up to the current server time.
            if (!string.IsNullOrEmpty(ToDate.ToString()))
            {
                obj.Todate = ToDate;
            }
            else
            {
                obj.Todate = System.DateTime.Now;
            }
            if (EmployeeTypeGroup > 0)
            {
                obj.EmployeeTypeGroupId = EmployeeTypeGroup;
            }
            else
            {
                obj.EmployeeTypeGroupId = 0;
            }
            if (EmployeeSubType > 0)
            {
                obj.EmployeeSubTypeId = EmployeeSubType;
            }
            else
            {
                obj.EmployeeSubTypeId = 0;
            }
            if (EmployeeGroup > 0)
            {
                obj.EmployeeGroupId = EmployeeGroup;
            }
            else
            {
                obj.EmployeeGroupId = 0;
            }
            // The Business drop-down value goes into SectorId, which matches the handler that
            // loads verticals from the selected business.
            if (Business > 0)
            {
                obj.SectorId = Business;
            }
            else
            {
                obj.SectorId = 0;
            }
            if (Vertical > 0)
            {
                obj.VerticalId = Vertical;
            }
            else
            {
                obj.VerticalId = 0;
            }
            if (CompanyGroup > 0)
            {
                obj.CompanyGroupId = CompanyGroup;
            }
            else
            {
                obj.CompanyGroupId = 0;
            }
            if (MedicalAgency > 0)
            {
                obj.MedicalAgencyId = MedicalAgency;
            }
            else
            {
                obj.MedicalAgencyId = 0;
            }
            if (TargetGroup > 0)
            {
                obj.TargetGroupId = TargetGroup;
            }
            else
            {
                obj.TargetGroupId = 0;
            }


            // Every filter field has been given a value by this point, either the selection or its
            // 0/default value.
            return obj;
        }

        #endregion

        #endregion
    }
}
