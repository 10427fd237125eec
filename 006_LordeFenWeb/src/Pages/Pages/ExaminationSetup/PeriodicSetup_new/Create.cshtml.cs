/*
 * Razor page model for creating and updating periodic examination setups across one or more store
 * locations of the signed-in user's organization. A GET fills the dropdowns. The form post and the
 * JSON handler CreateOrUpdateSetup first register a setup group through
 * ExaminationSetupDB.CreateSetupGroup, then call CreateSetupMasterNew or UpdateSetupNew once per
 * chosen location, passing the group result along. Negative codes returned by the data layer are
 * mapped to user messages. After a successful save, the per-organization setup master cache
 * entries are removed and audit entries are written.
 */
using LazyCache;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Common;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LordeFen.Web.Pages.Pages.ExaminationSetup.PeriodicSetup_new;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.PeriodicSetup_new
{
    /// <summary>
    /// Inherits MasterPageModel, whose constructor receives the context accessor and connection
    /// strings; the handlers below read the organization, user, session and store location from
    /// SecuritySession.UserProfile.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Resolved in the constructor from the periodic setup screen id; stays null if the
        /// constructor's try block fails before that step.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission from the create permission of the periodic setup task; stays false
        /// if that check throws.
        /// </summary>
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Assigned in the constructor from getconnectionstring rather than from the injected
        /// options; every helper property below builds its object from this field.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;

        [Required]
        [BindProperty]
        public string SetupCode { get; set; }

        [Required]
        [BindProperty]
        public string Title { get; set; }

        [Required]
        [BindProperty]
        public string Setup { get; set; }

        [BindProperty]
        public string SetupName { get; set; }

        [Required]
        [BindProperty]
        public int MainTypeGroupId { get; set; }

        /// <summary>
        /// Marked Required and bound, yet rebuilt on the server on GET and on the error paths of
        /// OnPost before the page is returned.
        /// </summary>
        [Required]
        [BindProperty]
        public List<SelectListItem> ddlMainTypeGroup { get; set; }

        [BindProperty]
        public int SetupGroupTypeID { get; set; }

        [BindProperty]
        public int SetupGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSetupGroupType { get; set; }

        /// <summary>
        /// In OnPost, the Selected flag of each posted item decides which locations receive a
        /// setup; GET and OnPostLocationList replace it with the list loaded for id 2.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> LocationList { get; set; }

        [BindProperty]
        public string PeriodicRound { get; set; }
        /// <summary>
        /// Kept as text and converted to an int by CheckNullInt when copied into the Setup.
        /// </summary>
        [BindProperty]
        public string RoundNumber { get; set; }
        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        [Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public int ProcessTypeId { get; set; }

        [BindProperty]
        public int AgeFrom { get; set; }

        [BindProperty]
        public int AgeTo { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlProcessType { get; set; }

        [BindProperty]
        public int RoundGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlRoundGroup { get; set; }

        /// <summary>
        /// In OnPost, zero sends each selected location through CreateSetupMasterNew; any other
        /// value sends it through UpdateSetupNew.
        /// </summary>
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public bool IsProviderHealthCheckup { get; set; }

        [BindProperty]
        public List<Setup> _SetupDataList { get; set; }
        /// <summary>
        /// Set in the constructor and passed to CommonFunction and CommonController, which are
        /// built from it on each use.
        /// </summary>
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Each read of these helper properties constructs a new instance from strConnectionString,
        /// so two uses within one handler work on separate objects and nothing is kept between
        /// calls.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public PeriodicSetup_newCommon _common
        {
            get { return new PeriodicSetup_newCommon(strConnectionString); }
        }
        public ExaminationSetupDB DataAccessObject
        {
            get
            {
                return new ExaminationSetupDB(strConnectionString);
            }
        }
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        /// <summary>
        /// Configuration and strConnectionString are assigned before SetScreenTitle, which takes
        /// that connection string. Any exception is logged and swallowed, so the page can still be
        /// built with ScreenName or AllowCreate left unset.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env)
             : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                Configuration = configuration;
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, strConnectionString);
                env = _env;
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Built on each read from the connection string, context accessor, configuration and
        /// environment; used here to load the main type group list.
        /// </summary>
        public CommonController _commonController
        {
            get { return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env); }
        }

        /// <summary>
        /// If the permission lookup throws, the error is logged and AllowCreate keeps its default
        /// of false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.PeriodicSetup, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Exceptions while loading the dropdowns are logged and the page still renders; lists
        /// assigned before the failure keep their values and the rest stay null.
        /// </summary>
        public async Task<IActionResult> OnGetAsync()
        {
            try
            {
                await FillDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }

        /// <summary>
        /// Handles the plain form submission. It checks the date range, creates the setup group,
        /// then walks LocationList, saving a setup for each selected item. It redirects to a fresh
        /// Create page when the last evaluated save result is above 1; otherwise it re-renders with
        /// an error in TempData.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            LazyCache.IAppCache cache = new CachingService();

            try
            {
                if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaCriteriaGroupwise")))
                {
                    TempData["ErrorMessage"] = "please Fill All the Record";
                }
                // A lifted comparison of two nullable dates is false when either side is null, so
                // a missing date passes this check.
                if (FromDate > ToDate)
                {
                    TempData["ErrorMessage"] = "Please enter a valid date range";
                    // On this path only the process type and main type lists are rebuilt before
                    // re-rendering, and MainTypeGroupId is reset to 1.
                    ddlProcessType = _common.BindProcessTypeDropDownList();
                    ddlMainTypeGroup = await _commonController.ExaminationMainTypeMasterGet(false, "2");
                    MainTypeGroupId = 1;
                    return Page();
                }
                int Result = 0;
                Setup setupdata = new Setup();
                setupdata.SetupCode = SetupCode;
                setupdata.SetupName = SetupName;
                setupdata.MainTypeId = MainTypeGroupId;
                setupdata.SetupGroupId = SetupGroupId;
                setupdata.Title = Title;
                setupdata.Remark = Remark;
                setupdata.RoundNumber = LordeFen.Core.Common.Common.CheckNullInt(RoundNumber);
                // Copied only when positive, so a zero leaves the Setup's own default in place.
                if (ProcessTypeId > 0)
                {
                    setupdata.ProcessTypeId = ProcessTypeId;
                }
                setupdata.IsObsolete = false;
                setupdata.FromDate = Convert.ToDateTime(FromDate);
                setupdata.ToDate = Convert.ToDateTime(ToDate);

                // The organization comes from the session profile, not from the form.
                setupdata.OrgId = SecuritySession.UserProfile.OrgId;
                // With the area criteria groupwise setting off, the posted age range is used; with
                // it on, the range is fixed at 0 to 100. In both cases the grade range ends up 0
                // to 10.
                if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaCriteriaGroupwise")))
                {
                    setupdata.AgeFrom = AgeFrom;
                    setupdata.AgeTo = AgeTo;
                    setupdata.GradeFrom = 0;
                    setupdata.GradeTo = 10;
                }
                else
                {
                    setupdata.AgeFrom = 0;
                    setupdata.AgeTo = 100;
                    setupdata.GradeFrom = 0;
                    setupdata.GradeTo = 10;
                }

                setupdata.GradeFrom = 0;
                setupdata.GradeTo = 10;
                setupdata.SubTypeId = 1;
                setupdata.GenderId = 0;
                setupdata.ParticipantTypeID = 1;
                // Session default location; the loop below replaces it with each selected
                // location's value.
                setupdata.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // Empty lists are passed to the data layer on every save call in this handler.
                List<Setup> PeriodicSetupAllDataList = new List<Setup>();
                List<Setup> CriteriaGroupSetupList = new List<Setup>();
                setupdata.Id = Id;
                // CreateSetupGroup signals a duplicate group code with -102 and a duplicate group
                // name with -103; any other value is passed to CreateSetupMasterNew as the group
                // reference.
                Result = await DataAccessObject.CreateSetupGroup(setupdata);
                if (Result == -102)
                {
                    TempData["ErrorMessage"] = "Setup Group Code is already Exist";
                    // Location, setup group type and main type lists are reloaded so the
                    // re-rendered form has its options; location list id 2 matches the one used on
                    // GET.
                    int LocationListId = 2;
                    LocationList = await commonFunction.GetLocationDropDownList(LocationListId);
                    ddlSetupGroupType = _common.BindSetupGroupTypeDropDownList();
                    ddlMainTypeGroup = await _commonController.ExaminationMainTypeMasterGet(false, "2");
                    MainTypeGroupId = 1;
                    return Page();
                }
                if (Result == -103)
                {
                    TempData["ErrorMessage"] = "Setup Group Name is already Exist";
                    int LocationListId = 2;
                    LocationList = await commonFunction.GetLocationDropDownList(LocationListId);
                    ddlSetupGroupType = _common.BindSetupGroupTypeDropDownList();
                    ddlMainTypeGroup = await _commonController.ExaminationMainTypeMasterGet(false, "2");
                    MainTypeGroupId = 1;
                    return Page();

                }

                long resultMasterSetup = 0;
                string strName = "";
                string strRoundNumber = "";
                string strSuccess = "";


                string LocationName = "";
                // For each selected item, StoreLocationId is replaced and a setup is created or
                // updated. The outcome is judged only at the last index. Example: with three items
                // where the first two save with ids 50 and 51 and the third is unselected,
                // resultMasterSetup still holds 51 at i = 2, so the page redirects as created. An
                // empty list skips the loop and re-renders without a message from it. A null list
                // throws and lands in the catch.
                for (int i = 0; i < LocationList.Count; i++)
                {
                    if (LocationList[i].Selected)
                    {
                        setupdata.StoreLocationId = Convert.ToInt32(LocationList[i].Value);
                        LocationName = LocationList[i].Text;

                        if (setupdata.Id == 0)
                        {
                            resultMasterSetup = await DataAccessObject.CreateSetupMasterNew(setupdata, PeriodicSetupAllDataList, CriteriaGroupSetupList, Result);
                            if (resultMasterSetup == -103)
                            {
                                strName += "<li> Setup Name already exists on " + LocationName + "</li>";
                            }
                            if (resultMasterSetup == -102)
                            {
                                strRoundNumber += "<li> Round Number already exists on " + LocationName + "</li>";
                            }
                            else
                            {
                                strSuccess += "<li> Save successful on " + LocationName + "</li>";
                            }
                        }
                        else
                        {
                            resultMasterSetup = await DataAccessObject.UpdateSetupNew(setupdata, PeriodicSetupAllDataList, CriteriaGroupSetupList);
                        }
                    }
                    // Success needs a result above 1 at the final index; it clears the cached
                    // setup master list and data set for this organization, audits the save and
                    // redirects, which drops the posted form values.
                    if (resultMasterSetup > 1 && i == LocationList.Count - 1)
                    {
                        TempData["Message"] = "Created Successfully";
                        cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_CashedSetupMasterList");
                        cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_CashedSetupMasterDs");
                        // The audit entry is written only when the profile carries a session id.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, "Save", 0, "", (int)PageName.Pages, (int)ModuleType.ClinicalInformation);
                        }

                        return RedirectToPage("./Create");
                    }
                    // Earlier indexes move on to the next item, so the messages below are set
                    // once, from the last stored result.
                    if (i < LocationList.Count - 1)
                        continue;
                    // -100 from the data layer is shown as an invalid date; any code not matched
                    // here gets the generic creation error.
                    if (resultMasterSetup == -100)
                    {
                        TempData["ErrorMessage"] = "Invalid Date";
                    }
                    else if (Result == -103)
                    {
                        TempData["ErrorMessage"] = "Name already exists";
                    }
                    else if (resultMasterSetup == -102)
                    {
                        TempData["ErrorMessage"] = "Round number already exists";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error on creation";
                    }
                }
            }


            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Logged, then reported with a generic message; only the process type list is
                // rebuilt before the page is returned.
                TempData["ErrorMessage"] = "Error On Creation";
            }
            ddlProcessType = _common.BindProcessTypeDropDownList();
            return Page();
        }

        /// <summary>
        /// Razor Pages maps this to the RoundGroup handler on GET. It runs the location stored
        /// procedure for the session organization and the given setup group id, then returns the
        /// first table's rows as a JSON array. It has no try block, so database errors propagate to
        /// the caller.
        /// </summary>
        public async Task<JsonResult> OnGetRoundGroup(int valueSelected)
        {
            string procedureName = "[sExamination].[pSetupGroupMasterGetAllLocation]";

            DataSet ds = await clConnObj.getDataSetAsync(procedureName, CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
               clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, valueSelected));

            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }

        /// <summary>
        /// Loads the location list for id 2, stores it in LocationList and returns it as JSON.
        /// </summary>
        public async Task<JsonResult> OnPostLocationList()
        {
            int selectedLocationId = 2;
            LocationList = await commonFunction.GetLocationDropDownList(selectedLocationId);
            return new JsonResult(LocationList);
        }

        /// <summary>
        /// Loads setup group types, locations for id 2, main type groups and round groups in
        /// sequence, then defaults MainTypeGroupId to 1.
        /// </summary>
        public async Task FillDropDown()
        {
            ddlSetupGroupType = _common.BindSetupGroupTypeDropDownList();
            int LocationListId = 2;
            LocationList = await commonFunction.GetLocationDropDownList(LocationListId);
            ddlMainTypeGroup = await _commonController.ExaminationMainTypeMasterGet(false, "2");
            ddlRoundGroup = _common.BindSetupGroupDropDownList();
            MainTypeGroupId = 1;
        }


        /// <summary>
        /// JSON variant of the save. It reads a posted object, creates the setup group, then saves
        /// one setup per entry in selecteditems. It answers with StatusCode and Message, where
        /// Message is a string of HTML list items. StatusCode becomes 1 only when each location
        /// saves and no duplicate message was gathered; an early group duplicate returns 0.
        /// </summary>
        public async Task<JsonResult> OnPostCreateOrUpdateSetup([FromBody] object DataList)
        {
            int Result = 0;
            long resultMasterSetup = 0;
            string strName = "";
            string strRoundNumber = "";
            string strSuccess = "";
            int StatusCode = 0;
            LazyCache.IAppCache cache = new CachingService();
            try
            {
                Setup setupdata = new Setup();
                // Parsed with Json.NET into a dynamic object, so the field names below must match
                // the posted JSON exactly. A missing date makes the ToString call throw, and
                // control lands in the catch.
                dynamic jsonObject = JsonConvert.DeserializeObject(DataList.ToString());
                setupdata.SetupCode = jsonObject.SetupCode ?? "";
                setupdata.SetupName = jsonObject.SetupName ?? "";
                setupdata.MainTypeId = Convert.ToInt32(jsonObject.MainGroupTypeId ?? 0);
                setupdata.SetupGroupId = Convert.ToInt32(jsonObject.SetupGroupType ?? 0);
                setupdata.Title = jsonObject.PeriodicRound ?? "";
                setupdata.Remark = jsonObject.Remark ?? "";
                setupdata.RoundNumber = LordeFen.Core.Common.Common.CheckNullInt(jsonObject.RoundNumber);
                setupdata.IsObsolete = false;
                setupdata.FromDate = Convert.ToDateTime(jsonObject.FromDate.ToString());
                setupdata.ToDate = Convert.ToDateTime(jsonObject.ToDate.ToString());
                setupdata.OrgId = SecuritySession.UserProfile.OrgId;
                setupdata.ProcessTypeId = jsonObject.ProcessTypeId;
                // An empty value counts as false; any other value must be boolean text, or the
                // conversion throws into the catch.
                setupdata.IsProviderHealthCheckup = string.IsNullOrEmpty(jsonObject.ProviderHealthCheckup.ToString()) ? false : Convert.ToBoolean(jsonObject.ProviderHealthCheckup.ToString());
                // This handler does not read ages, so with the setting off the Setup keeps its own
                // age defaults, while with it on the range is fixed at 0 to 100.
                if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaCriteriaGroupwise")))
                {
                    setupdata.GradeFrom = 0;
                    setupdata.GradeTo = 10;
                }
                else
                {
                    setupdata.AgeFrom = 0;
                    setupdata.AgeTo = 100;
                    setupdata.GradeFrom = 0;
                    setupdata.GradeTo = 10;
                }
                setupdata.GradeFrom = 0;
                setupdata.GradeTo = 10;
                setupdata.SubTypeId = 1;
                setupdata.GenderId = 0;
                setupdata.ParticipantTypeID = 1;
                setupdata.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                List<Setup> PeriodicSetupAllDataList = new List<Setup>();
                List<Setup> CriteriaGroupSetupList = new List<Setup>();
                if (!string.IsNullOrEmpty(jsonObject.Id))
                {
                    setupdata.Id = 0;
                }
                // Besides -102 and -103, this path also handles -104, returned when provider
                // health checkup is already selected for another round group. Each early return
                // carries StatusCode 0.
                Result = await DataAccessObject.CreateSetupGroup(setupdata);
                if (Result == -102)
                {
                    return new JsonResult(new { StatusCode = StatusCode, Message = "Setup Group Code is already Exist" });
                }
                if (Result == -103)
                {
                    return new JsonResult(new { StatusCode = StatusCode, Message = "Setup Group Name is already Exist" });
                }
                if (Result == -104)
                {
                    return new JsonResult(new { StatusCode = StatusCode, Message = "Provider Health Check up is already selected for one of the Round Group. Please close it first." });
                }
                // The group result is audited as the SetupGroupId before any location is
                // processed.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, "Saved Setup Group", 0, $"SetupGroupId -{Result}", (int)PageName.Pages, (int)ModuleType.ClinicalInformation);

                foreach (var _data in jsonObject.selecteditems)
                {
                    // The same Setup object is reused for every location; only StoreLocationId
                    // changes between iterations.
                    setupdata.StoreLocationId = Convert.ToInt32(_data.LocationId);

                    string LocationName = _data.LocationName;
                    // The name is HTML-encoded because it is placed inside the list items returned
                    // in Message; the raw name goes into the audit text.
                    string LocationText = System.Net.WebUtility.HtmlEncode(LocationName);
                    if (setupdata.Id == 0)
                    {
                        resultMasterSetup = await DataAccessObject.CreateSetupMasterNew(setupdata, PeriodicSetupAllDataList, CriteriaGroupSetupList, Result);
                        if (resultMasterSetup == -103)
                        {
                            strName += "<li> Setup Name already exists on " + LocationText + "</li>";
                            StatusCode = 0;
                        }
                        else if (resultMasterSetup == -102)
                        {
                            StatusCode = 0;
                            strRoundNumber += "<li> Round Number already exists on " + LocationText + "</li>";
                        }
                        else
                        {
                            // A success sets StatusCode to 1 only if no duplicate message was
                            // gathered from earlier locations. A later duplicate sets it back to
                            // 0. Example: A saves, then B has a duplicate name, giving 1 then 0.
                            // If B is the duplicate and A saves afterwards, strName is already
                            // non-empty, so the code stays 0.
                            if (string.IsNullOrEmpty(strName) && string.IsNullOrEmpty(strRoundNumber))
                            {

                                StatusCode = 1;

                            }
                            strSuccess += "<li> Save successful" + LocationText + "</li>";
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, "Setup Added", 0, $"SetupId -{resultMasterSetup} Location- {LocationName}");
                        }
                    }
                    else
                    {
                        // In the update branch, both duplicate kinds are appended to
                        // strRoundNumber and no success line is added.
                        resultMasterSetup = await DataAccessObject.UpdateSetupNew(setupdata, PeriodicSetupAllDataList, CriteriaGroupSetupList);
                        if (resultMasterSetup == -103)
                        {
                            strRoundNumber += "<li> Setup Name Already exists on " + LocationText + "</li>";
                            StatusCode = 0;
                        }
                        else if (resultMasterSetup == -102)
                        {
                            strRoundNumber += "<li> Round Number Already exists on " + LocationText + "</li>";
                            StatusCode = 0;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(strName) && string.IsNullOrEmpty(strRoundNumber))
                            {

                                StatusCode = 1;

                            }
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, "Setup Updated", 0, $"SetupId -{resultMasterSetup} Location- {LocationName}");
                        }
                    }
                }
                // Message lists name duplicates first, then round number duplicates, then
                // successes; if an exception stops the loop, this line is skipped and Message is
                // empty.
                strSuccess = strName + strRoundNumber + strSuccess;
            }
            catch (Exception ex)
            {
                // The exception is logged only; StatusCode keeps whatever value the loop had
                // reached.
                Serilog.Log.Error(ex, ex.Message);
            }
            // The cache entries are removed only when the final status is 1.
            if (StatusCode == 1)
            {
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_CashedSetupMasterList");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_CashedSetupMasterDs");
            }
            return new JsonResult(new { StatusCode = StatusCode, Message = strSuccess });
        }


        /// <summary>
        /// Bulk save of rows in DataList, each already carrying its own SetupGroupId, location and
        /// Id; no setup group is created here. A row with an empty setupName, a round number of
        /// "0", or a from date after its to date is skipped with a fill-in message.
        /// </summary>
        public async Task<JsonResult> OnPostCreateOrUpdateSetupForMethod2([FromBody] object DataList)
        {
            long resultMasterSetup = 0;
            string strName = "";
            string strRoundNumber = "";
            string strSuccess = "";
            string strErrorMessage = "";
            int StatusCode = 0;
            LazyCache.IAppCache cache = new CachingService();
            try
            {
                // One Setup object serves all rows, so a value assigned for one row stays on it
                // for later rows unless overwritten. An example is SetupName, which is set only in
                // the update branch.
                Setup setupdata = new Setup();
                dynamic jsonObject = JsonConvert.DeserializeObject(DataList.ToString());
                List<Setup> PeriodicSetupAllDataList = new List<Setup>();
                List<Setup> CriteriaGroupSetupList = new List<Setup>();
                foreach (var _data in jsonObject.DataList)
                {
                    // Both dates are formatted as yyyy/MM/dd and parsed back before the
                    // comparison, and the same conversion is used for the stored dates.
                    if (_data.setupName != "" && _data.RoundNumber != "0" && Convert.ToDateTime(_data.FromDate.ToString("yyyy/MM/dd")) <= Convert.ToDateTime(_data.ToDate.ToString("yyyy/MM/dd")))
                    {
                        setupdata.Id = Convert.ToInt64(_data.Id);
                        setupdata.Title = _data.setupName ?? "";
                        // A non-numeric round number throws here. The catch then reports "Error on
                        // saving" with status 0, and later rows are not processed.
                        setupdata.RoundNumber = int.Parse(_data.RoundNumber.ToString());
                        setupdata.FromDate = Convert.ToDateTime(_data.FromDate.ToString("yyyy/MM/dd"));
                        setupdata.ToDate = Convert.ToDateTime(_data.ToDate.ToString("yyyy/MM/dd"));
                        setupdata.OrgId = SecuritySession.UserProfile.OrgId;
                        setupdata.MainTypeId = 1;
                        if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaCriteriaGroupwise")))
                        {
                            setupdata.GradeFrom = 0;
                            setupdata.GradeTo = 10;
                        }
                        else
                        {
                            setupdata.AgeFrom = 0;
                            setupdata.AgeTo = 100;
                            setupdata.GradeFrom = 0;
                            setupdata.GradeTo = 10;
                        }
                        setupdata.GradeFrom = 0;
                        setupdata.GradeTo = 10;
                        setupdata.GenderId = 0;
                        setupdata.SubTypeId = 1;
                        setupdata.ParticipantTypeID = 1;
                        // AgeTo is forced to 100 for every row, whatever the groupwise setting;
                        // AgeFrom is set only when that setting is on.
                        setupdata.AgeTo = 100;
                        setupdata.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        int setupGroupId = Convert.ToInt32(_data.SetupGroupId);
                        string LocationName = "";
                        // The row's storeLocationId replaces the session default assigned just
                        // above.
                        setupdata.StoreLocationId = Convert.ToInt32(_data.storeLocationId);
                        LocationName = _data.LocationName;
                        string LocationText = System.Net.WebUtility.HtmlEncode(LocationName);

                        if (setupdata.Id == 0)
                        {
                            resultMasterSetup = await DataAccessObject.CreateSetupMasterNew(setupdata, PeriodicSetupAllDataList, CriteriaGroupSetupList, setupGroupId);
                            if (resultMasterSetup == -103)
                            {
                                strName += "<li> Setup Name already exists on " + LocationText + "</li>";
                                StatusCode = 0;
                            }
                            else if (resultMasterSetup == -102)
                            {
                                strRoundNumber += "<li> Round Number already exists on " + LocationText + "</li>";
                                StatusCode = 0;
                            }
                            else
                            {
                                // A fixed text, so the message does not name which locations
                                // saved.
                                strSuccess = "Saved Successfully";
                                if (string.IsNullOrEmpty(strName) && string.IsNullOrEmpty(strRoundNumber))
                                {

                                    StatusCode = 1;

                                }
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, "Setup Added", 0, $"SetupId -{resultMasterSetup} Location- {LocationName}", (int)PageName.Pages, (int)ModuleType.ClinicalInformation);
                            }
                        }
                        else
                        {
                            // Only updates clear the process type, remark and code and take
                            // SetupName from the row's setup field.
                            setupdata.ProcessTypeId = 0;
                            setupdata.Remark = "";
                            setupdata.SetupCode = "";
                            setupdata.SetupName = _data.setup ?? "";
                            resultMasterSetup = await DataAccessObject.UpdateSetupNew(setupdata, PeriodicSetupAllDataList, CriteriaGroupSetupList);
                            if (resultMasterSetup == -103)
                            {
                                StatusCode = 0;
                                strName += "<li> Setup Name already exists on " + LocationText + "</li>";
                            }
                            else if (resultMasterSetup == -102)
                            {
                                StatusCode = 0;
                                strRoundNumber += "<li> Round Number already exists on " + LocationText + "</li>";
                            }
                            else
                            {
                                // Only duplicate messages block the success status, so a skipped
                                // invalid row earlier in the list does not stop a later valid row
                                // from setting 1.
                                if (string.IsNullOrEmpty(strName) && string.IsNullOrEmpty(strRoundNumber))
                                {

                                    StatusCode = 1;

                                }
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, "Setup Updated", 0, $"SetupId -{resultMasterSetup} Location- {LocationName}", (int)PageName.Pages, (int)ModuleType.ClinicalInformation);
                            }
                        }
                        // Rebuilt after each valid row from all text gathered so far. An invalid
                        // row overwrites it with the fill-in message, and a later valid row
                        // replaces that again. Example: a valid row, then an invalid row, ends
                        // with the fill-in message and status 0.
                        strErrorMessage = strName + strRoundNumber + strSuccess;
                    }
                    else
                    {
                        StatusCode = 0;
                        strErrorMessage = "Please Insert value for all textbox in selected location...";

                    }

                }
            }
            catch (Exception ex)
            {
                StatusCode = 0;
                strErrorMessage = "Error on saving";
                Serilog.Log.Error(ex, ex.Message);
            }
            // As in the other JSON handler, the organization's cached setup master list and data
            // set are removed only on final status 1.
            if (StatusCode == 1)
            {
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_CashedSetupMasterList");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_CashedSetupMasterDs");
            }
            return new JsonResult(new { StatusCode = StatusCode, Message = strErrorMessage });
        }
    }
}
