/*
 * Builds the criteria form for an examination report in Razor Pages: each int property holds the
 * value picked in one dropdown and the matching ddl list holds that dropdown's options. The
 * constructor resolves the connection string, screen title, navigation id and a configuration
 * flag. OnGet then fills the option lists one by one from CommonFunction, CommonController,
 * SecurityDB and StaticDataHelper. Those helpers are properties that build a new object from
 * strConnectionString and Configuration on every access, so both must be set before any helper is
 * touched. Every failure is written to Serilog and swallowed, so whatever was not yet assigned
 * keeps its default.
 */
using Microsoft.AspNetCore.Hosting;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.ClinicalInformationBE;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Serilog;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Localization;
using System.Text;
using LordeFen.Core.Common;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Web.Controllers;
using Microsoft.AspNetCore.Http;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region ReportCriteriaControl
        /// <summary>
        /// Filled once in the constructor from SetScreenTitle; it is not bound, so a post does not
        /// change it.
        /// </summary>
        public string ScreenName { get; set; }

        /// <summary>
        /// Pattern for the pairs below: the int is the selected option's value after binding, and
        /// the list beside it is the option set that OnGet loads.
        /// </summary>
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }

        [BindProperty]
        public int StageClassification { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStageClassification { get; set; }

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
        /// Nullable, so a blank date binds as null rather than DateTime.MinValue; the format shows
        /// and edits it as day/month/year.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Bound from the posted form; nothing in this file assigns it.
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
        /// Kept as text; this file does not parse or range-check the age bounds.
        /// </summary>
        [BindProperty]
        public string AgeFrom { get; set; }

        [BindProperty]
        public string AgeTo { get; set; }
        /// <summary>
        /// Private setter and no BindProperty, so only the constructor sets it, from the "hdnNavId"
        /// query-string value.
        /// </summary>
        public int? hdnNavId { get; private set; }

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

        [BindProperty]
        public int RoundGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRoundGroup { get; set; }
        /// <summary>
        /// Readonly, so it can be assigned only in the constructor; it stays false if construction
        /// fails before its own line or the value converts to false.
        /// </summary>
        public readonly bool RoundGroupWithLocationEnable;


        /// <summary>
        /// OnGet defaults this to the user's store location whether or not the sub-location list is
        /// loaded.
        /// </summary>
        [BindProperty]
        public int SubLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlAllSubLocationList { get; set; }
        #endregion

        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Differently spelled from ddlDepartmentGroup: this list is filled in the constructor by
        /// BindDropDownList, while ddlDepartmentGroup is filled in OnGet.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IConfiguration Configuration { get; }
        public IStringLocalizer<Resources.Resourcefiles.ExamReportCriteria> _localizer { get; set; }

        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();

        private readonly IConfiguration _configuration;
        private readonly IWebHostEnvironment env;


        /// <summary>
        /// The base class receives the injected options, but this class's own strConnectionString
        /// comes from getconnectionstring(configuration). Any exception skips the remaining
        /// assignments, so a failure at the screen title leaves _localizer, env and the flag unset.
        /// </summary>
        public IndexModel(IStringLocalizer<Resources.Resourcefiles.ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must come first: SetScreenTitle and every helper property read this field.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.CommonReport, strConnectionString);

                // Set before the next step, because commonFunction passes Configuration into
                // CommonFunction.
                Configuration = configuration;

                // Blocks on the task with .Result instead of awaiting, since a constructor cannot
                // await.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;

                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                Configuration = configuration;
                _localizer = localizer;
                env = hostingEnvironment;

                // Read from user configuration, so the sub-location dropdown can be on for some
                // users and off for others.
                RoundGroupWithLocationEnable = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.RoundGroupWithLocationEnable"));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// Each read constructs a fresh instance; nothing is cached between calls.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        private CommonFunction commonFunction { get => new CommonFunction(strConnectionString, Configuration); }

        public SecurityDB SecurityServiceClient { get { return new SecurityDB(strConnectionString); } }
        /// <summary>
        /// Uses env, so it only works after the constructor has assigned hostingEnvironment.
        /// </summary>
        public CommonController _commonController { get => new CommonController(strConnectionString, _httpContextAccessor, Configuration, env); }

        /// <summary>
        /// Asks SecurityDB for the reports of the signed-in user's id with a second argument of 2.
        /// Each ReportDetail becomes one option, with Name as text, Id as value, and none
        /// preselected.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> rerportLoadBOEList = new List<SelectListItem>();

            List<ReportDetail> ReportDetailList = new List<ReportDetail>();
            try
            {
                // Needs SecuritySession.UserProfile to be populated; if it is not, the catch below
                // returns the empty list.
                ReportDetailList = SecurityServiceClient.GetReportDropDownData(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, 2);

                // A null Name would throw on ToString; the catch then turns that into an empty
                // list rather than a partial one.
                List<SelectListItem> data = ReportDetailList.ConvertAll(a =>
                {
                    return new SelectListItem()
                    {
                        Text = a.Name.ToString(),
                        Value = a.Id.ToString(),
                        Selected = false
                    };
                });
                return data;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, so callers get an empty list and never null.
            return rerportLoadBOEList;
        }

        /// <summary>
        /// Options come from fixed data in StaticDataHelper, with no database call.
        /// </summary>
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            return staticDataHelper.FillReportViewModeDropDownList();
        }

        /// <summary>
        /// Loads run one after another, each awaited before the next starts. An exception stops the
        /// sequence, so every list after the failing call stays null while earlier ones keep their
        /// data.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlReport = LoadReportDropDown();//From Data Base
                StaticDataHelper staticDataHelper = new StaticDataHelper();
                // The false flag and the "7,8" id list are passed through unchanged to
                // ExaminationMainTypeMasterGet.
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
                ddlStageClassification = await commonFunction.LoadBPStageClassificationDropDown();
                // When the flag is off, ddlAllSubLocationList is left null, so the view must cope
                // with a missing list.
                if (RoundGroupWithLocationEnable)
                {
                    var ddlSubLocations = await commonFunction.LoadAllLocationDropDownLists();
                    // Ids are compared as strings. For example, a StoreLocationId of 5 gives "5",
                    // so only the location whose Id renders as "5" is marked Selected.
                    var selectedValue = SecuritySession.UserProfile.StoreLocationId.ToString();
                    ddlAllSubLocationList = ddlSubLocations.Select(x => new SelectListItem
                    {
                        Value = x.Id.ToString(),
                        Text = x.Title,
                        Selected = x.Id.ToString() == selectedValue
                    }).ToList();
                }
                // Set outside the flag check, so the bound value matches the preselected item when
                // the list exists and still carries the user's location when it does not.
                SubLocationId = SecuritySession.UserProfile.StoreLocationId;


            }
            catch (Exception ex)
            {

                // Logging is the only handling here; the page still renders with whatever lists
                // were filled before the error.
                Log.Error(ex, ex.Message);
            }
        }


    }
}
