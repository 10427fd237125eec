/*
 * Serves a Razor page that collects employee and examination filters and exports employee-wise
 * vital values as a downloadable spreadsheet. OnGet fills the filter dropdowns from CommonFunction
 * and CommonController, and the small OnPost handlers answer AJAX calls so the browser can reload
 * dependent dropdowns as selections change. OnPostExport writes an audit entry, turns the bound
 * filter properties into an Examination object through GetSearchParameter, asks ExaminationDB for
 * a DataSet and streams the result as a file. Every service object is created fresh on each
 * property access from the connection strings set in the constructor, so that assignment has to
 * happen before anything else uses them.
 */
#nullable disable
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Web.Resources.Resourcefiles;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using Serilog;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Portal.Portal.Service;
using LordeFen.Web.Controllers;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region "Variables"
        public bool FromDatePicker;
        /// <summary>
        /// Connection settings read from configuration in the constructor; every service getter
        /// below builds its object from this value, not from the injected options handed to the
        /// base class.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly private IWebHostEnvironment env;
        private IOptions<AppSettings> _AppSetting;
        #endregion
        #region "Properties"
        public string ScreenName { get; set; }
        [BindProperty]
        public bool FirstTime { get; set; }
        [BindProperty]
        public string reportDetailData { get; set; }
        [BindProperty] public string RoundName { get; set; }
        [BindProperty] public int ExaminationType { get; set; }
        [BindProperty] public string ExaminationTypeName { get; set; }

        [BindProperty] public int Report { get; set; }
        [BindProperty] public List<SelectListItem> ddlReport { get; set; }
        [BindProperty] public int Parameter { get; set; }
        [BindProperty] public List<SelectListItem> ddlParameter { get; set; }
        [BindProperty] public int ViewMode { get; set; }
        [BindProperty] public List<SelectListItem> ddlReportViewMode { get; set; }
        [BindProperty] public List<SelectListItem> ddlExaminationType { get; set; }
        [BindProperty] public int EmployeeType { get; set; }
        [BindProperty] public List<SelectListItem> ddlEmployeeType { get; set; }
        [BindProperty] public int Round { get; set; }
        [BindProperty] public List<SelectListItem> ddlRound { get; set; }
        [BindProperty] public int Filter { get; set; }
        [BindProperty] public List<SelectListItem> ddlFilter { get; set; }
        [BindProperty] public int Business { get; set; }
        [BindProperty] public List<SelectListItem> ddlBusiness { get; set; }
        [BindProperty] public int Vertical { get; set; }
        [BindProperty] public List<SelectListItem> ddlVertical { get; set; }
        [BindProperty] public int CompanyGroup { get; set; }
        [BindProperty] public List<SelectListItem> ddlCompanyGroup { get; set; }
        [BindProperty] public string ReportName { get; set; }

        [BindProperty] public int Company { get; set; }
        [BindProperty] public List<SelectListItem> ddlCompany { get; set; }
        [BindProperty] public int EmployeeGroup { get; set; }
        [BindProperty] public List<SelectListItem> ddlEmployeeGroup { get; set; }
        [BindProperty] public int Contractor { get; set; }
        [BindProperty] public List<SelectListItem> ddlContractor { get; set; }
        [BindProperty] public int EmployeeTypeGroup { get; set; }
        [BindProperty] public List<SelectListItem> ddlEmployeeTypeGroup { get; set; }
        [BindProperty] public int EmployeeSubType { get; set; }
        [BindProperty] public List<SelectListItem> ddlEmployeeSubType { get; set; }
        [BindProperty] public int Function { get; set; }
        [BindProperty] public List<SelectListItem> ddlFunction { get; set; }
        [BindProperty] public int DepartmentGroup { get; set; }
        [BindProperty] public List<SelectListItem> ddlDepartmentGroup { get; set; }
        [BindProperty] public int Department { get; set; }
        [BindProperty] public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty] public int Grade { get; set; }
        [BindProperty] public List<SelectListItem> ddlGrade { get; set; }
        [BindProperty] public int Designation { get; set; }
        [BindProperty] public List<SelectListItem> ddlDesignation { get; set; }
        [BindProperty] public int JobTitle { get; set; }
        [BindProperty] public List<SelectListItem> ddlJobTitle { get; set; }
        /// <summary>
        /// The display format only shapes how the value is rendered in edit fields; the posted text
        /// is still parsed by the model binder.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty] public int hdnDepartment { get; set; }
        [BindProperty] public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty] public string hdnReferenceEmployeeId { get; set; }
        [BindProperty] public string EmployeeCode { get; set; }
        [BindProperty] public string AgeFrom { get; set; }
        [BindProperty] public string UserProfile { get; set; }
        [BindProperty] public string AgeTo { get; set; }
        [BindProperty] public int Gender { get; set; }
        [BindProperty] public List<SelectListItem> ddlGender { get; set; }
        [BindProperty] public int Status { get; set; }
        [BindProperty] public List<SelectListItem> ddlStatus { get; set; }
        [BindProperty] public int ReportId { get; set; }
        [BindProperty] public int MedicalAgency { get; set; }
        [BindProperty] public List<SelectListItem> ddlMedicalAgency { get; set; }
        [BindProperty] public int TargetGroup { get; set; }
        [BindProperty] public List<SelectListItem> ddlTargetGroup { get; set; }

        /// <summary>
        /// Read from the hdnNavId query-string value while the model is constructed; the private
        /// setter keeps code outside the class from changing it, and it carries no BindProperty
        /// attribute.
        /// </summary>
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Filled synchronously in the constructor, so it is available to GET and POST requests
        /// alike.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        #endregion

        #region Context
        public IStringLocalizer<ExamReportCriteria>? _localizer { get; set; }
        #endregion

        #region Connection
        public IConfiguration Configuration { get; }
        /// <summary>
        /// A new clConn is built on every read, so two reads yield two separate objects.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Like the getters that follow, this creates a new instance on each access from the
        /// current connection strings and configuration; nothing is cached between calls.
        /// </summary>
        private LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction { get { return new LordeFen.Web.Pages.Pages.Common.CommonFunction(strConnectionString, Configuration); } }

        public SecurityDB SecurityServiceClient { get { return new SecurityDB(strConnectionString); } }

        private ExaminationService ExaminationServiceClient { get { return new ExaminationService(strConnectionString); } }

        /// <summary>
        /// Used by OnPostExport to run the report query; one ExaminationDB is created per access.
        /// </summary>
        public ExaminationDB DataAccessObjectExam { get { return new ExaminationDB(strConnectionString, _AppSetting); } }
        #endregion
        #region Index Constructor

        /// <summary>
        /// Runs on every request to this page, so the screen title and the department-group list
        /// are loaded before any handler executes.
        /// </summary>
        public IndexModel(IStringLocalizer<ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Has to come first: SetScreenTitle, commonFunction and the service getters all
                // read strConnectionString.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ExportVitalReport, strConnectionString);
                // Blocks on the task with .Result because a constructor cannot await; an exception
                // here is caught by the handler below.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
                env = hostingEnvironment;
            }
            catch (Exception ex)
            {
                // Failures are only logged and construction still succeeds, but every assignment
                // after the failing step is skipped, so Configuration, _localizer or env can be
                // left null for the rest of the request.
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A new CommonController per access, built from the same connection strings, accessor,
        /// configuration and environment; each AJAX handler below makes exactly one call through
        /// it.
        /// </summary>
        public CommonController _commonController { get { return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env); } }
        #endregion

        #region "Partial Events"
        /// <summary>
        /// Razor Pages routes a POST whose handler value is the method name without the OnPost
        /// prefix here, for example ChangeddlVertical for OnPostChangeddlVertical; the raw JSON
        /// body arrives as Obj and the controller's JSON result is returned unchanged.
        /// </summary>
        public async Task<JsonResult> OnPostChangesddlExaminationtype([FromBody] object Obj)
        {
            return await _commonController.ReLoadCompanyNameList(Obj);
        }
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] object Obj)
        {
            return await _commonController.ReLoadSectorNameList(Obj);
        }
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] object Obj)
        {
            return await _commonController.ReLoadVerticalList(Obj);
        }
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] object Obj)
        {
            return await _commonController.ReLoadCompanyGroupList(Obj);
        }

        /// <summary>
        /// These handlers use the controller's ForFilter loaders; none of them inspect Obj in this
        /// class, so its shape is whatever the called controller method expects.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] object Obj)
        {
            return await _commonController.LoadDropDownDepartmentGroupListForFilter(Obj);
        }

        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] object Obj)
        {
            return await _commonController.LoadDropDownFunctionListForFilter(Obj);
        }
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] object Obj)
        {
            return await _commonController.LoadDropDownEmployeeTypeGroupListForFilter(Obj);
        }
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] object Obj)
        {
            return await _commonController.LoadDropDownExaminationtypeListForFilter(Obj);
        }
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] object Obj)
        {
            return await _commonController.LoadDropDownEmployeetypeListForFilter(Obj);
        }
        public async Task<JsonResult> OnPostChangeRoundDropDownList([FromBody] object Obj)
        {
            return await _commonController.LoadDropDownRoundListForFilter(Obj);
        }
        #endregion

        #region "Full Page Events"
        /// <summary>
        /// Fills the lists the view renders as dropdowns; the selected-value properties stay at
        /// their default of 0, so no filter starts preselected.
        /// </summary>
        public async Task OnGet()
        {
            // Each list is awaited in turn, so total load time is the sum of the calls; an
            // exception stops the sequence and every list not yet assigned stays null when the
            // page renders.
            try
            {
                ddlBusiness = await commonFunction.LoadDropDownsBussiness();
                ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();
                ddlJobTitle = await commonFunction.LoadDropDownsEmployeeJobTitleMaster();
                ddlGender = await commonFunction.LoadDropDownsGenderMaster();
                ddlStatus = await commonFunction.LoadDropDownsStatus();
                ddlMedicalAgency = await commonFunction.LoadDropDownsMedicalAgencyMaster();
                ddlContractor = await commonFunction.LoadDropDownsContractor();
                ddlJobTitle = await commonFunction.LoadDropDownsEmployeeJobTitleMaster();
                ddlFunction = await commonFunction.LoadDropDownsFunction();
                // Unlike the other lists, examination types come from CommonController, filtered
                // by the argument values passed here.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");
                ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();
                ddlBusiness = await commonFunction.LoadDropDownsBussiness();
                ddlEmployeeGroup = await commonFunction.LoadDropDownsEmployeeGroupMaster();
                ddlGrade = await commonFunction.LoadDropDownsGradeMaster();
                ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
                ddlStatus = await commonFunction.LoadDropDownsStatus();
                ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubTypeMaster();
                ddlCompany = await commonFunction.LoadDropDownsEmployeeCompanyMaster();
                ddlDesignation = await commonFunction.LoadDropDownsEmployeeDesignationMaster();
                ddlTargetGroup = await commonFunction.LoadDropDownsTargetGroupMaster();
                ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Export flow: audit, build the filter object, query, then either stream the file or
        /// redirect back to the page with a TempData message that survives the one redirect.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            LordeFen.Core.Business.ClinicalInformationBE.Examination ExaminationData = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
            try
            {
                // The audit entry is written only when a user profile exists; the remaining
                // arguments are passed through as fixed values.
                if (SecuritySession.UserProfile != null)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ExportVitalReport, "Export", 0L, "", 3, 2023, false, false, null);
                }
                // GetSearchParameter reads SecuritySession.UserProfile without a null check, so
                // with no profile it throws and the outer catch redirects with the loading error.
                LordeFen.Core.Business.ClinicalInformationBE.Examination examination = GetSearchParameter();
                DataSet ds;
                ds = await this.DataAccessObjectExam.GetEmployeewiseVitalValue(examination);
                // Only the first table decides: a DataSet that is null, has no tables, or whose
                // first table has no rows counts as no records, even if later tables hold rows.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    try
                    {
                        // The whole DataSet, not just the first table, is handed to the converter.
                        byte[] data = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                        // A download is returned only for a non-empty byte array; the file name
                        // carries a timestamp whose hh is the 12-hour clock, so 14:05:09 appears
                        // as 02_05_09 with no AM or PM marker.
                        if (LordeFen.Core.Common.Common.CheckNullString(data) != "" && data.Length != 0)
                            return File(data, "application/text", "Employeewise Vital value Report-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                    }
                    catch (Exception ex)
                    {
                        // Errors from building the spreadsheet are logged and sent back to the
                        // page with the same message the outer catch uses.
                        Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                else
                {
                    // Redirecting instead of returning Page() makes the GET handler run again and
                    // refill the dropdowns, with the message carried across in TempData.
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
                if (ExaminationData.FromDate < ExaminationData.ToDate)
                {
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                // Any failure in auditing, filter building or the query lands here; the redirect
                // reloads the page through OnGet so the lists are populated again.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
            // Reached when the converter produced no bytes and the date check above did not
            // redirect; OnGet is not rerun, so the lists it fills are not reloaded for this
            // response.
            return Page();
        }

        #endregion

        #region Functions
        /// <summary>
        /// Copies the bound filter properties into a new Examination, taking store, organisation
        /// and location from the session profile; each id filter keeps a positive value and turns
        /// zero or a negative value into 0, so Grade = -3 sends GradeId 0.
        /// </summary>
        public LordeFen.Core.Business.ClinicalInformationBE.Examination GetSearchParameter()
        {
            LordeFen.Core.Business.ClinicalInformationBE.Examination ExaminationData = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
            ExaminationData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            ExaminationData.OrgId = SecuritySession.UserProfile.OrgId;

            // A missing employee code is sent as an empty string rather than null.
            if (EmployeeCode == null)
            {
                ExaminationData.EmployeeCode = "";
            }
            else
            {
                ExaminationData.EmployeeCode = EmployeeCode;
            }
            // Location, like store and organisation above, always comes from the session and
            // cannot be overridden by posted form values.
            ExaminationData.LocationId = SecuritySession.UserProfile.LocationId;
            // Same positive-or-zero rule as the other ids; an ExaminationType of -1 is sent as
            // TypeId 0.
            if (ExaminationType > 0)
            {
                ExaminationData.TypeId = ExaminationType;
            }
            else
            {
                ExaminationData.TypeId = 0;
            }
            if (Round > 0 && ExaminationType == 1 || ExaminationType == 6)
            {
                ExaminationData.SetupId = Round;
            }
            else
            {
                ExaminationData.SetupId = Round;
            }

            if (Function > 0)
            {
                ExaminationData.FunctionId = Function;
            }
            else
            {
                ExaminationData.FunctionId = 0;
            }

            if (DepartmentGroup > 0)
            {
                ExaminationData.DepartmentGroupId = DepartmentGroup;
            }
            else
            {
                ExaminationData.DepartmentGroupId = 0;
            }

            if (Department > 0)
            {
                ExaminationData.DepartmentId = Department;
            }
            else
            {
                ExaminationData.DepartmentId = 0;
            }

            if (Grade > 0)
            {
                ExaminationData.GradeId = Grade;
            }
            else
            {
                ExaminationData.GradeId = 0;
            }
            if (Designation > 0)
            {
                ExaminationData.DesignationId = Designation;
            }
            else
            {
                ExaminationData.DesignationId = 0;
            }
            if (JobTitle > 0)
            {
                ExaminationData.JobTitleId = JobTitle;
            }
            else
            {
                ExaminationData.JobTitleId = 0;
            }
            if (EmployeeType > 0)
            {
                ExaminationData.EmployeeTypeId = EmployeeType;
            }
            else
            {
                ExaminationData.EmployeeTypeId = 0;
            }

            if (Company > 0)
            {
                ExaminationData.CompanyId = Company;
            }
            else
            {
                ExaminationData.CompanyId = 0;
            }
            if (Contractor > 0)
            {
                ExaminationData.ContractorId = Contractor;
            }
            else
            {
                ExaminationData.ContractorId = 0;
            }

            if (Gender > 0)
            {
                ExaminationData.GenderId = Gender;
            }
            else
            {
                ExaminationData.GenderId = 0;
            }
            if (Status > 0)
            {
                ExaminationData.StatusId = Status;
            }
            else
            {
                ExaminationData.StatusId = 0;
            }

            // A null bound becomes 0; otherwise the text goes through int.Parse, so input such as
            // "abc" or "12.5" throws FormatException, which from OnPostExport ends in the outer
            // catch and a redirect with the loading error.
            if (AgeFrom == null)
            {
                ExaminationData.AgeFrom = 0;
            }
            else
            {
                ExaminationData.AgeFrom = int.Parse(AgeFrom);
            }
            // The upper age bound follows the same rules, so a posted "60" becomes 60 and a
            // missing value becomes 0.
            if (AgeTo == null)
            {
                ExaminationData.AgeTo = 0;
            }
            else
            {
                ExaminationData.AgeTo = int.Parse(AgeTo);

            }
            // With no FromDate posted the lower bound becomes DateTime.MinValue, leaving the date
            // range open at the start.
            if (!string.IsNullOrEmpty(FromDate.ToString()))
            {
                ExaminationData.FromDate = Convert.ToDateTime(FromDate);
            }
            else
            {
                ExaminationData.FromDate = DateTime.MinValue;
            }
            // With no ToDate posted the upper bound is the current time at the moment of this
            // call, so a blank range covers everything up to now.
            if (!string.IsNullOrEmpty(ToDate.ToString()))
            {
                ExaminationData.ToDate = Convert.ToDateTime(ToDate);
            }
            else
            {
                ExaminationData.ToDate = DateTime.Now;
            }
            // The employee-type group, sub-type and group filters follow the same positive-or-zero
            // rule as the ids above.
            if (EmployeeTypeGroup > 0)
            {
                ExaminationData.EmployeeTypeGroupId = EmployeeTypeGroup;
            }
            else
            {
                ExaminationData.EmployeeTypeGroupId = 0;
            }
            if (EmployeeSubType > 0)
            {
                ExaminationData.EmployeeSubTypeId = EmployeeSubType;
            }
            else
            {
                ExaminationData.EmployeeSubTypeId = 0;
            }
            if (EmployeeGroup > 0)
            {
                ExaminationData.EmployeeGroupId = EmployeeGroup;
            }
            else
            {
                ExaminationData.EmployeeGroupId = 0;
            }

            // The page's Business dropdown feeds SectorId on the entity; the names differ between
            // the two.
            if (Business > 0)
            {
                ExaminationData.SectorId = Business;
            }
            else
            {
                ExaminationData.SectorId = 0;
            }

            if (Vertical > 0)
            {
                ExaminationData.VerticalId = Vertical;
            }
            else
            {
                ExaminationData.VerticalId = 0;
            }

            if (CompanyGroup > 0)
            {
                ExaminationData.CompanyGroupId = CompanyGroup;
            }
            else
            {
                ExaminationData.CompanyGroupId = 0;
            }
            // Medical agency and target group close the mapping with the same rule; a selection of
            // 0 stays 0.
            if (MedicalAgency > 0)
            {
                ExaminationData.MedicalAgencyId = MedicalAgency;
            }
            else
            {
                ExaminationData.MedicalAgencyId = 0;
            }
            if (TargetGroup > 0)
            {
                ExaminationData.TargetGroupId = TargetGroup;
            }
            else
            {
                ExaminationData.TargetGroupId = 0;
            }
            // No cross-field checks are made here, so AgeFrom above AgeTo or FromDate after ToDate
            // pass through to the query as entered.
            return ExaminationData;
        }
        #endregion

    }
}
