/*
 * Razor Page model behind an examination report-criteria screen that collects filter choices and
 * starts an Excel export. OnGet fills the dropdown option lists through CommonFunction and
 * CommonController. The cascading OnPost handlers take a selected parent id from the request body
 * and return the matching child list as JSON. OnPostExport parses the posted criteria and writes
 * an audit entry when a user profile is in session. It then hands the criteria to
 * CommonExportController. Every helper is built on demand from strConnectionString and
 * Configuration, so the constructor must set both before any helper property is read.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Hubs;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Serilog;
using Microsoft.AspNetCore.Mvc;

using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.Hosting;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options passed to the base class; every helper property below builds from this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        private readonly IWebHostEnvironment env;
        private IOptions<AppSettings> _AppSetting;
        private readonly IHubContext<ChatHub> hubContext;
        public readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _ContextAccessor;
        public string ScreenName { get; set; }
        /// <summary>
        /// Each int and list pair below holds the value selected in one dropdown and that
        /// dropdown's options. Both are [BindProperty], so the selected value comes back on POST;
        /// several of the option lists are filled in OnGet.
        /// </summary>
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }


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
        /// Nullable, so an empty date box binds as null. ApplyFormatInEditMode makes the input
        /// render as day/month/year too, e.g. 5 March 2024 shows as 05/03/2024.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// Not [BindProperty], so posted form values never populate this list.
        /// </summary>
        public List<SelectListItem> ddlFilter { get; set; }

        /// <summary>
        /// Hidden-field values carried through the form and bound on POST.
        /// </summary>
        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }

        /// <summary>
        /// Ages are bound as text, so an empty box binds as null instead of adding an int
        /// conversion error to model state.
        /// </summary>
        [BindProperty]
        public string AgeFrom { get; set; }
        [BindProperty]
        public string AgeTo{ get; set; }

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
        /// Read from the query string in the constructor; the private setter keeps it read-only to
        /// the page.
        /// </summary>
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Filled once in the constructor, separately from ddlDepartmentGroup, which OnGet fills.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<ExamReportCriteria> _localizer { get; set; }
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Each getter below builds a new instance on every access, so nothing is cached between
        /// calls; OnGet creates a fresh CommonFunction for each list it loads.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public ExaminationDB DataAccessObjectExam { get { return new ExaminationDB(strConnectionString, _AppSetting); } }
        /// <summary>
        /// Reads Configuration as well as strConnectionString, so it is usable only after the
        /// constructor has assigned both.
        /// </summary>
        private CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, Configuration); } }
        public SecurityDB SecurityServiceClient { get { return new SecurityDB(strConnectionString); } }
        public IndexModel(IStringLocalizer<ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration,IHubContext<ChatHub> _hubContext) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must come first, because the screen-title lookup and the helpers used below need
                // this connection string.
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ExportReports, strConnectionString);
                // Assigned before the next line, because commonFunction passes Configuration into
                // CommonFunction.
                Configuration = configuration;
                // .Result blocks the constructor until the list has loaded.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
               
                // The query value converts through its string form. A missing hdnNavId gives a
                // null string, which converts to 0; a non-numeric value throws into the catch, and
                // the assignments after this line are then skipped.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
              
                env = hostingEnvironment;
                _localizer = localizer;
                _ContextAccessor = httpContextAccessor;
                hubContext = _hubContext;
            }
            catch (Exception ex)
            {
                // Any exception in the constructor is logged and swallowed, so the page still
                // builds with whatever fields were set before the failure.
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Creates a new CommonController on each access, using the connection string, the context
        /// accessor, Configuration and the hosting environment.
        /// </summary>
        public CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
            }
        }

        public async Task OnGet()
        {
            try
            {

                // The lists load one after another, each awaited in turn. If any loader throws,
                // the lists after it stay null and the page still renders, because the catch only
                // logs. The argument values are passed through as they stand.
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
                ddlGrade = await commonFunction. LoadDropDownsGradeMaster();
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
        /// The body value is converted to an int and used as the parent id for the sub-type lookup.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] object Obj)
        {
            // Serialised only when the lookup or the conversion fails, so the client gets an empty
            // result rather than an error status.
            DataSet DataSourceFiltered = new DataSet();
            try
            {
                return new JsonResult(await _commonController.ExaminationSubTypeMasterGet(false, "", Convert.ToInt32(Obj)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(DataSourceFiltered);
        }

        /// <summary>
        /// Same pattern as above: the posted id selects the list returned by CompanySectorGet. On
        /// failure the client receives an empty DataSet.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] object Obj)
        {
            DataSet ds = new DataSet();
            try
            {
                return new JsonResult(await _commonController.CompanySectorGet(false, true, Convert.ToInt32(Obj)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(ds);
        }
        /// <summary>
        /// Returns the verticals for the posted sector id, or an empty DataSet on failure.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] object Obj)
        {
            DataSet ds = new DataSet();
            try
            {
                return new JsonResult(await _commonController.GetVerticalBYSector(false, true, Convert.ToInt32(Obj)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(ds);
        }
        /// <summary>
        /// Returns the company groups for the posted vertical id, or an empty DataSet on failure.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] object Obj)
        {
            DataSet ds = new DataSet();
            try
            {
                return new JsonResult(await _commonController.GetCompnayGroupByVertical(false, true, Convert.ToInt32(Obj)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(ds);
        }
        /// <summary>
        /// Unlike the other handlers this has no try/catch, so a body that is not a JSON object
        /// makes JObject.Parse throw out of the handler.
        /// </summary>
        public async Task<JsonResult> OnPostExport([FromBody] object str)
        {

            // The body is parsed through its string form into a dynamic JObject that
            // GetSearchParameter reads.
            dynamic _tempPara = JObject.Parse(str.ToString());
            if (SecuritySession.UserProfile != null)
            {
                // Runs only with a session profile, so anonymous calls skip the audit entry. The
                // numeric arguments are passed as they stand.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.ExportReports, "Export", 0, "", 3, 2023);
            }
            // Gets the hub context along with the connection string, app settings, configuration
            // and context accessor.
            CommonExportController xCommonExportController1 = new CommonExportController(strConnectionString, _AppSetting, hubContext, Configuration, _ContextAccessor);
            // Maps the parsed criteria onto an Examination object, which is used as the export's
            // search filter.
            LordeFen.Core.Business.ClinicalInformationBE.Examination obj = GetSearchParameter(_tempPara);
            if (SecuritySession.UserProfile != null)
            {
                // The export is started only when a profile exists, since it needs the profile's
                // OrgId and CurrentScreenId.
                var excelPath = xCommonExportController1.InitiateExcelExportAsync(obj, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.CurrentScreenId, "Export");
            }

            // Returns 1 whether or not a profile was present and an export was started.
            return new JsonResult(1);
        }
    }
}
