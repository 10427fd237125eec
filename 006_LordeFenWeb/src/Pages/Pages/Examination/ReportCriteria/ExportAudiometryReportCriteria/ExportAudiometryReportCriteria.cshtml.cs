/*
 * Page model behind the report-criteria screen for exporting audiometry results. The constructor
 * resolves the connection settings, the screen title, the navigation id and the
 * round-group-with-location flag. OnGet then fills the dropdown lists that do not depend on other
 * selections. The POST handlers answer requests from the page: each parses a JSON body, reads the
 * selected id or ids, and returns the dependent options (rounds, verticals, companies, department
 * groups, departments) as JSON. Every handler logs exceptions and still returns its list, so a
 * failure reaches the browser as an empty list rather than an error.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using System.Collections.Generic;
using System.Text;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria
{

    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the value from getconnectionstring, and read by every
        /// helper property below, so it must be set before any of them is touched.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private IOptions<AppSettings> _AppSetting;
        /// <summary>
        /// These expression-bodied properties build a new object on each access, so no helper state
        /// is shared between calls; in OnGet, for example, every load gets a fresh CommonFunction.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        private CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        public SecurityDB SecurityServiceClient => new SecurityDB(strConnectionString);
        public ExaminationDB DataAccessObjectExam => new ExaminationDB(strConnectionString, _AppSetting);
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();
        public string ScreenName { get; set; }

        /// <summary>
        /// Each criterion comes as a pair: an int holding the selected value posted back, and a
        /// list holding the options. BindProperty binds these on POST only, so on GET they keep
        /// their defaults until OnGet fills the lists.
        /// </summary>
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
        public int EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }
        [BindProperty]
        public int RoundGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRoundGroup { get; set; }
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
        /// Nullable, so an empty date field binds as null rather than failing; the display format
        /// applies to both rendering and editing.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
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
        /// Readonly and assigned only in the constructor. If an earlier constructor step throws, it
        /// stays false and the non-location branches are used.
        /// </summary>
        public readonly bool RoundGroupWithLocationEnable;
        /// <summary>
        /// Left at 0, not null, when the query parameter is absent, because Convert.ToInt32 returns
        /// 0 for a null string.
        /// </summary>
        public int? hdnNavId { get; private set; }
        private readonly IWebHostEnvironment env;

        /// <summary>
        /// A separate list from ddlDepartmentGroup; it is filled in the constructor, not in OnGet.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        public IndexModel(IStringLocalizer<ExamReportCriteria> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment hostingEnvironment, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must run first: SetScreenTitle and the helper properties all read
                // strConnectionString.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ExportAudiometryReport, strConnectionString);
                // Assigned before the next line because commonFunction passes Configuration to
                // CommonFunction.
                Configuration = configuration;
                // The constructor cannot await, so .Result blocks until the list is loaded.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                // The query value is cast to string and converted. A non-numeric value throws
                // FormatException, and the remaining assignments (localizer, env, the flag) are
                // then skipped.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                _localizer = localizer;
                env = hostingEnvironment;
                RoundGroupWithLocationEnable = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.RoundGroupWithLocationEnable"));
            }
            catch (System.Exception ex)
            {
                // Failures are only logged, so the page is still built; fields not yet assigned
                // keep their defaults (env null, flag false).
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public IStringLocalizer<ExamReportCriteria> _localizer { get; set; }

        public IConfiguration Configuration { get; }
        /// <summary>
        /// Built on each access from env, which may be null if the constructor failed before
        /// assigning it.
        /// </summary>
        public CommonController _commonController => new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
        public CommonFunction _commonFunctionObj => new CommonFunction(strConnectionString, Configuration);

        public async Task OnGet()
        {
            try
            {
                // Fills the examination type list through CommonController, passing false and a
                // fixed comma-separated filter string as given.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "7,8");

                // The location list is loaded only when the flag is on; otherwise
                // ddlAllSubLocationList stays null.
                if (RoundGroupWithLocationEnable)
                {
                    List<CommonIDTitle<int, string>> resultSubLocation = await commonFunction.LoadAllLocationDropDownLists();
                    // The user's store location id is compared as a string against each option id,
                    // so the option with the same number is preselected.
                    String selectedValue = SecuritySession.UserProfile.StoreLocationId.ToString();
                    ddlAllSubLocationList = resultSubLocation.Select(x => new SelectListItem
                    {
                        Value = x.Id.ToString(),
                        Text = x.Title,
                        Selected = x.Id.ToString() == selectedValue 
                    }).ToList();
                }

                // The loads are awaited one after another. If one throws, every later list stays
                // null, because the catch ends OnGet.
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
            }
            catch (System.Exception ex)
            {
                // Same rule as the constructor: the exception is logged and the page renders with
                // whatever lists were filled.
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Handles a change of examination type. The body arrives as a dynamic value, is turned
        /// back into text and parsed into a JObject, so its properties can be read by name. A key
        /// missing from the body gives null.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] dynamic Obj)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                string examinationTypeId = data.examinationTypeId;
                string setupGroupId = data.setupGroupId;
                string storeLocationId = data.storeLocationId;

                // With the flag on, rounds come from BindRound using the type, location and setup
                // group. With it off, they come from GetSetupMasterList filtered by org, location
                // and main type.
                if (RoundGroupWithLocationEnable)
                {
                    // Returns at once; if BindRound throws, the catch below still returns the
                    // empty result list.
                    return new JsonResult(await BindRound(examinationTypeId, storeLocationId, setupGroupId));
                }
                else
                {
                    // Here MainTypeId is read from the ExaminationType key, not examinationTypeId.
                    // If that key is absent, ToString on the null value throws and the empty list
                    // is returned. A null storeLocationId converts to 0.
                    SetupMaster setupMaster = new SetupMaster()
                    {
                        OrgId = SecuritySession.UserProfile.OrgId,
                        StoreLocationId = Convert.ToInt32(storeLocationId),


                        MainTypeId = Convert.ToInt32(data.ExaminationType.ToString()),
                    };

                    result = await GetSetupMasterList(setupMaster);
                }
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            // Returns the list built above, or the empty list created at the start if anything
            // failed.
            return new JsonResult(result);

        }

        /// <summary>
        /// Handles a change of round group. It reads the same keys and follows the same two
        /// branches as the examination-type handler, but assigns the result and returns it at the
        /// end.
        /// </summary>
        public async Task<JsonResult> OnPostChangeRoundGroupDropDown([FromBody] dynamic requestData)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            try
            {
                dynamic data = JObject.Parse(requestData.ToString());
                string examinationTypeId = data.examinationTypeId;
                string setupGroupId = data.setupGroupId;
                string storeLocationId = data.storeLocationId;

                if (RoundGroupWithLocationEnable)
                {
                    // With the location flag on, the selected setup group is what narrows the
                    // rounds returned by BindRound.
                    result = await BindRound(examinationTypeId, storeLocationId, setupGroupId);
                }
                else
                {
                    // The setup group is not used on this path; only org, location and the
                    // ExaminationType key filter the list.
                    SetupMaster setupMaster = new SetupMaster()
                    {
                        OrgId = SecuritySession.UserProfile.OrgId,
                        StoreLocationId = Convert.ToInt32(storeLocationId),


                        MainTypeId = Convert.ToInt32(data.ExaminationType.ToString()),
                    };

                    result = await GetSetupMasterList(setupMaster);
                }
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return new JsonResult(result);
        }

        /// <summary>
        /// Returns the verticals of the business group whose id is in the Business key. A missing
        /// key throws, so an empty list is returned.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] dynamic Obj)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                // The BusinessMaster object only carries the parsed id to the next call.
                BusinessMaster businessMasterReq = new BusinessMaster() { BusinessGroupId = Convert.ToInt32(data.Business.ToString()) };
                result = await commonFunction.LoadDropDownsVertical(businessMasterReq.BusinessGroupId);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return new JsonResult(result);

        }
        /// <summary>
        /// Handles a change of vertical. It still reads the Business key, now treated as a vertical
        /// id, and returns the companies for it, with 0 passed as the first argument.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] dynamic Obj)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                BusinessMaster businessMasterReq = new BusinessMaster() { BusinessVerticalId = Convert.ToInt32(data.Business.ToString()) };
                result = await commonFunction.LoadDropDownsEmployeeCompanyMaster(0, businessMasterReq.BusinessVerticalId);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return new JsonResult(result);

        }
        /// <summary>
        /// Does the same company lookup as the vertical handler, but takes the vertical id from the
        /// CompanyGroup key. A body carrying CompanyGroup=5 loads the companies for vertical id 5.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] dynamic Obj)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                BusinessMaster businessMasterReq = new BusinessMaster() { BusinessVerticalId = Convert.ToInt32(data.CompanyGroup.ToString()) };
                result = await commonFunction.LoadDropDownsEmployeeCompanyMaster(0, businessMasterReq.BusinessVerticalId);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return new JsonResult(result);

        }

        /// <summary>
        /// Returns the departments for the department group in the DepartmentGroup key.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] dynamic Obj)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                DepartmentMaster departmentMaster = new DepartmentMaster() { DepartmentGroupId = Convert.ToInt32(data.DepartmentGroup.ToString()) };
                result = await commonFunction.LoadDropDownsDepartmentMaster(departmentMaster.DepartmentGroupId);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(result);
        }

        /// <summary>
        /// Returns the department groups for the selected function. JObject member names are
        /// matched case-sensitively, so the body must use the lowercase key function, unlike the
        /// capitalised keys in the other handlers.
        /// </summary>
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] dynamic Obj)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());
                BusinessMaster businessMaster = new BusinessMaster() { BusinessFunctionId = Convert.ToInt32(data.function.ToString()) };
                result = await commonFunction.LoadDropDownsDepartmentGroup(businessMaster.BusinessFunctionId);
            }
            catch (System.Exception ex)
            {
                // A missing or non-numeric function value ends here, and the empty list is
                // returned.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(result);
        }
    }
}
