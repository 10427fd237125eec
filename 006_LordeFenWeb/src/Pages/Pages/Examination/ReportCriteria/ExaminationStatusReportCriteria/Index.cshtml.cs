/*
 * Builds the page model for the examination status report criteria screen. The constructor
 * resolves its own connection string, sets the screen title, preloads one department group list
 * and reads hdnNavId from the query string. OnGet then fills the report, view mode and master-data
 * drop-down lists from a stored procedure, a static helper, CommonFunction and CommonController,
 * awaiting each in turn. The bound properties carry the user's selections back on a form post.
 * Each helper property builds a new helper object on every access. Exceptions are logged with
 * Serilog and swallowed, so a failed step leaves the lists it had not yet reached null or empty.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Web.Controllers;
using LordeFen.Core;
using Microsoft.Extensions.Localization;
using LordeFen.Web.Resources.Resourcefiles;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
#pragma warning disable CS1591, S1134, S101, S2094, S4200, S927, CS9113


    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor before the department group list is loaded, because
        /// commonFunction reads this field when it is built.
        /// </summary>
        private readonly IConfiguration Configuration;
        /// <summary>
        /// Holds the value from getconnectionstring(configuration), not the injected options, which
        /// only reach the base class; every helper below is created from this field.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        public string ScreenName { get; set; }

        /// <summary>
        /// Selections posted from the criteria form are bound into these properties; an int
        /// property whose field is not posted stays at 0.
        /// </summary>
        [BindProperty]
        public string RoundName { get; set; }
        [BindProperty]
        public int ExaminationType { get; set; }
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public int Parameter { get; set; }
        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public int ReportId { get; set; }
        [BindProperty]
        public int Business { get; set; }
        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public int Filter { get; set; }
        [BindProperty]
        public int Vertical { get; set; }
        [BindProperty]
        public string ReportName { get; set; }
        [BindProperty]
        public int Company { get; set; }
        [BindProperty]
        public int EmployeeType { get; set; }
        [BindProperty]
        public int CompanyGroup { get; set; }
        [BindProperty]
        public int EmployeeGroup { get; set; }
        [BindProperty]
        public int Function { get; set; }
        [BindProperty]
        public int Grade { get; set; }
        [BindProperty]
        public int DepartmentGroup { get; set; }
        [BindProperty]
        public int Contractor { get; set; }
        [BindProperty]
        public int Designation { get; set; }
        [BindProperty]
        public int EmployeeSubType { get; set; }
        [BindProperty]
        public int EmployeeTypeGroup { get; set; }
        [BindProperty]
        public int JobTitle { get; set; }
        [BindProperty]
        public int ExaminationTypeName { get; set; }
        [BindProperty]
        public int Department { get; set; }
        /// <summary>
        /// Nullable, so an empty date field binds as null rather than failing. In edit mode the
        /// value renders as day, month and four-digit year separated by slashes.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// Defaults to 0 when the hidden field is absent from the post.
        /// </summary>
        [BindProperty]
        public int hdnDepartment { get; set; } = 0;
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; } = 0;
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
        public List<SelectListItem> ddlFunction { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlParameter { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRound { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFilter { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompanyGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlContractor { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeSubType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGrade { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDesignation { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlJobTitle { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMedicalAgency { get; set; }
        [BindProperty]
        public int TargetGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }
        /// <summary>
        /// Only the constructor can set this, from the hdnNavId query value.
        /// </summary>
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// A separate list from ddlDepartmentGroup, filled in the constructor by BindDropDownList
        /// rather than in OnGet.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        public IStringLocalizer<ExamReportCriteria> _localizer { get; set; }

        /// <summary>
        /// Each read returns a new clConn, so state set through one read is held only by that
        /// instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Built on each access from the current strConnectionString and Configuration fields, so
        /// it gives the intended connection only after the constructor has assigned both.
        /// </summary>
        private LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction => new(this.strConnectionString, this.Configuration);
        public SecurityDB SecurityServiceClient { get { return new SecurityDB(strConnectionString); } }

        private readonly System.Text.StringBuilder builder1 = new();
        private readonly System.Text.StringBuilder builder2 = new();

        /// <summary>
        /// The connection string, then Configuration, must be assigned before commonFunction is
        /// used at the department group load. Any exception is logged and swallowed, so the fields
        /// after the failing step, such as env and _localizer, stay null.
        /// </summary>
        public IndexModel(IStringLocalizer<ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ExaminationStatusReport, strConnectionString);
                Configuration = configuration;
                // Blocks on the async call through Result, because constructors cannot await.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // A non-numeric hdnNavId throws here. The catch below handles it, which means env
                // and _localizer are never assigned.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                env = hostingEnvironment;
                this._localizer = localizer;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns a new controller on each access, passing env as it stands at that time. If the
        /// constructor failed before setting env, null is passed.
        /// </summary>
        public CommonController _commonController
        {
            get
            {
                CommonController _commonController = new CommonController(strConnectionString, this._httpContextAccessor, Configuration, env);
                return _commonController;
            }
        }

        /// <summary>
        /// Fetches report group 9 for the signed-in user through SecurityDB and maps each entry's
        /// Name to Text and Id to Value, with nothing preselected. If the call throws, the empty
        /// list is returned instead.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> items = [];
            List<ReportDetail> list = [];
            try
            {
                list = SecurityServiceClient.GetReportDropDownData(SecuritySession.UserProfile.UserId, 9);
                List<SelectListItem> lstSelectListItem = list.ConvertAll(a =>
                {
                    return new SelectListItem()
                    {
                        Text = a.Name.ToString(),
                        Value = a.Id.ToString(),
                        Selected = false
                    };
                });
                return lstSelectListItem;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return items;
        }

        /// <summary>
        /// The view mode options come from StaticDataHelper and involve no database call.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper StaticData = new();
            List<SelectListItem> ddlReportViewMode = StaticData.FillReportViewModeDropDownList();
            return ddlReportViewMode;
        }

        /// <summary>
        /// Runs [sSecurity].[pReportGet] with the user id and report group id, both sent as Int
        /// parameters built from their string forms. If anything throws, the error is logged and an
        /// empty list is returned.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId, int ReportGroupId)
        {
            List<SelectListItem> selectListItems = [];
            Dictionary<string, string> dicmapper = [];
            try
            {
                // Maps result columns to SelectListItem properties. A ReportId column fills Value
                // and a ReportTitle column fills Text.
                dicmapper.Add("ReportId", "Value");
                dicmapper.Add("ReportTitle", "Text");
                clConnObj.customMapper<SelectListItem>(dicmapper);
                var items = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                            "[sSecurity].[pReportGet]", System.Data.CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString()),
                            clConnObj.GetSqlParam("@rReportGroupId", SqlDbType.Int, ReportGroupId.ToString()));
                // Copies the returned sequence into a new list.
                selectListItems = [.. items];
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Loads each drop-down one after another. An exception at any load skips every later
        /// assignment, leaving those lists null while the page still renders. Where a list is
        /// assigned more than once, the last assignment is what the page shows.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // Uses report group 9 and the signed-in user, the same arguments that
                // LoadReportDropDown passes to SecurityDB.
                ddlReport = await GetReportDropDownData(SecuritySession.UserProfile.UserId, 9);
                ddlReportViewMode = LoadReportViewModeDropDownList();
                ddlBusiness = await commonFunction.LoadDropDownsBussiness();
                ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();
                ddlJobTitle = await commonFunction.LoadDropDownsEmployeeJobTitleMaster();
                ddlGender = await commonFunction.LoadDropDownsGenderMaster();
                ddlStatus = await commonFunction.LoadDropDownsStatus();
                ddlMedicalAgency = await commonFunction.LoadDropDownsMedicalAgencyMaster();
                ddlContractor = await commonFunction.LoadDropDownsContractor();
                ddlJobTitle = await commonFunction.LoadDropDownsEmployeeJobTitleMaster();
                ddlFunction = await commonFunction.LoadDropDownsFunction();
                // Examination types come from CommonController rather than CommonFunction, called
                // with false and the string "7,8".
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");
                ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();
                ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
                ddlBusiness = await commonFunction.LoadDropDownsBussiness();
                ddlEmployeeGroup = await commonFunction.LoadDropDownsEmployeeGroupMaster();
                ddlGrade = await commonFunction.LoadDropDownsGradeMaster();
                ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
                ddlStatus = await commonFunction.LoadDropDownsStatus();
                ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();
                ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubTypeMaster();
                ddlCompany = await commonFunction.LoadDropDownsEmployeeCompanyMaster();
                ddlDesignation = await commonFunction.LoadDropDownsEmployeeDesignationMaster();
                // The target group list is the last to load, so any earlier failure leaves it
                // null.
                ddlTargetGroup = await commonFunction.LoadDropDownsTargetGroupMaster();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
    }
#pragma warning restore CS1591, S1134, S101, S2094, S4200, S927, CS9113
}
