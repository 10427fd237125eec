/*
 * Backs the page that creates an incident-log entry. A GET fills the lookup lists, loads the
 * configurable extra fields and sets per-field show and mandatory flags. A POST either saves the
 * incident with its extra-field answers and redirects to the Update page, or saves a follow-up and
 * redisplays the form with the follow-up list. JSON handlers look up an employee by code and save
 * or fetch follow-ups. Screen rules must load before ValidateforSave runs, and follow-up rows pass
 * between helpers through SafetySession.FollowUpList.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.WebEncoders.Testing;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterMaster;
using Serilog;
using System.Data;
using System.Globalization;
using System.Text;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.IncidentLog
{
    /// <summary>
    /// Page model whose bound properties are filled from the posted form on each POST. The ddl
    /// lists and the extra-field list are reloaded at the end of every GET and POST so the page can
    /// render them again.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        public readonly IConfiguration Configuration;
        /// <summary>
        /// Connection settings built from configuration in the constructor. Every data-access
        /// helper created by the properties and methods below receives this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set once per request by GetPermission from the current user's create permission on the
        /// incident-log task.
        /// </summary>
        public bool AllowCreate { get; set; }
        /// <summary>
        /// When true, CreateOrUpdateAccident stores participant source type 1009 instead of 95. The
        /// employee lookup handler takes the same choice as a separate string argument.
        /// </summary>
        [BindProperty] public bool IsOther { get; set; }
        /// <summary>
        /// Starts false and is only ever switched on, by BindDropDownList, when the user
        /// configuration value for company dropdown visibility parses as true.
        /// </summary>
        [BindProperty] public bool IsCompanyShow { get; set; }
        [BindProperty] public long EmployeeId { get; set; }
        [BindProperty] public string EmployeeCode { get; set; }
        [BindProperty] public string EmployeeName { get; set; }
        [BindProperty] public string IncidentDate { get; set; }
        [BindProperty] public string IncidentTime { get; set; }
        [BindProperty] public string ReportingDate { get; set; }
        [BindProperty] public string ReportingTime { get; set; }
        [BindProperty] public string PlaceofIncident { get; set; }
        [BindProperty] public string IncidentRemark { get; set; }
        [BindProperty] public string NatureAndExtentOfInjury { get; set; }
        [BindProperty] public string TreatmentGivenRemark { get; set; }
        [BindProperty] public string ActivityWhileAccident { get; set; }
        [BindProperty] public int UnitId { get; set; }
        [BindProperty] public List<SelectListItem> ddlUnit { get; set; }
        [BindProperty] public int PlaceofIncidentId { get; set; }
        [BindProperty] public List<SelectListItem> ddlPlaceofIncident { get; set; }
        [BindProperty] public int PPEUsedId { get; set; }
        [BindProperty] public List<SelectListItem> ddlPPEUsed { get; set; }
        [BindProperty] public int TransportationToOHCId { get; set; }
        [BindProperty] public List<SelectListItem> ddlTransportationToOHC { get; set; }
        [BindProperty] public int TransportationFromOHCId { get; set; }
        [BindProperty] public List<SelectListItem> ddlTransportationFromOHC { get; set; }
        [BindProperty] public int CauseId { get; set; }
        [BindProperty] public List<SelectListItem> ddlCause { get; set; }
        [BindProperty] public int BodyPartId { get; set; }
        /// <summary>
        /// Selected body parts as strings. CreateOrUpdateAccident joins them with commas, so
        /// {"3","7"} is stored as "3,7", and ValidateforSave reads the array's Length.
        /// </summary>
        [BindProperty] public string[] BodyPartIds { get; set; }
        [BindProperty] public List<SelectListItem> ddlBodyPart { get; set; }
        [BindProperty] public int BodySideId { get; set; }
        [BindProperty] public List<SelectListItem> ddlBodySide { get; set; }
        [BindProperty] public int IncidentTypeId { get; set; }
        [BindProperty] public List<SelectListItem> ddlIncidentType { get; set; }
        [BindProperty] public int LegalPointId { get; set; }
        [BindProperty] public List<SelectListItem> ddlLegalPoint { get; set; }
        [BindProperty] public int ShiftId { get; set; }
        [BindProperty] public List<SelectListItem> ddlShift { get; set; }
        [BindProperty] public int FurtherActionId { get; set; }
        [BindProperty] public List<SelectListItem> ddlFurtherAction { get; set; }
        [BindProperty] public int TreatmentTypeId { get; set; }
        [BindProperty] public List<SelectListItem> ddlTreatmentType { get; set; }
        [BindProperty] public string FollowUpTime { get; set; }
        [BindProperty] public string FollowUpDate { get; set; }
        [BindProperty] public string ConsultingDoctor { get; set; }
        [BindProperty] public string Address { get; set; }
        [BindProperty] public string MobileNumber { get; set; }
        [BindProperty] public string PresentFindings { get; set; }
        [BindProperty] public string LineofTreatment { get; set; }
        [BindProperty] public string TimeToResume { get; set; }
        [BindProperty] public int PatientconditionId { get; set; }
        [BindProperty] public List<SelectListItem> ddlPatientcondition { get; set; }
        [BindProperty] public string Remark { get; set; }
        /// <summary>
        /// Incident id as text. It is empty for a new incident. After CreateOrUpdateAccident it
        /// holds the id returned by CreateAccident, which OnPost encodes for the Update redirect
        /// and the follow-up code parses into IncidentId.
        /// </summary>
        [BindProperty] public string DetailHiddenField { get; set; }
        /// <summary>
        /// Parsed into SourceId for the incident, the follow-up and the follow-up list query, but
        /// only when it is not empty.
        /// </summary>
        [BindProperty] public string SourceIdHiddenField { get; set; }
        [BindProperty] public int hdnParticipantSourceTypeId { get; set; }
        /// <summary>
        /// Extra-field definitions from getavilablefields(0). On POST the bound answers
        /// (FieldListId, FieldListText, AccidentFieldResponse and AccidentFieldResponseArr) are
        /// read by ValidateforSave and by the XML writer in CreateOrUpdateAccident.
        /// </summary>
        [BindProperty] public List<IncidentGridModel> IncidentLogDataList { set; get; }
        /// <summary>
        /// Follow-up rows shown on the page, filled by AvailableFollowUpDataBind either from
        /// session or from a fresh query.
        /// </summary>
        [BindProperty] public List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> IncidentLogDataList_Followup { get; set; }
        /// <summary>
        /// Id of the follow-up being edited. When it is not empty it is copied into Id before
        /// CreateAccidentFollowUp. After each save it holds the id that call returned.
        /// </summary>
        [BindProperty] public string FollowUpId { get; set; }
        /// <summary>
        /// These three flags switch the follow-up area. OnGet sets entry and controls on and delete
        /// off; a successful follow-up save in OnPost reverses all three.
        /// </summary>
        [BindProperty] public bool isFollowUpEnable { get; set; }
        [BindProperty] public bool isEnableControls { get; set; }
        [BindProperty] public bool isDeleteFollowUpEnable { get; set; }
        /// <summary>
        /// Org id of the logged-in user, read in the constructor and used to fetch this screen's
        /// validation rules.
        /// </summary>
        public int cOrgId { get; set; }
        /// <summary>
        /// Each IsButtonVisibility/IsMandatory pair below mirrors one screen-validation row keyed
        /// by a display name such as "Incident Date". All start false and AssignScreenValidation
        /// sets them. The IsMandatory flags decide which checks ValidateforSave applies.
        /// </summary>
        [BindProperty] public bool IsButtonVisibilityIncidentDate { get; set; }
        [BindProperty] public bool IsMandatoryIncidentDate { get; set; }
        [BindProperty] public bool IsButtonVisibilityIncidentTime { get; set; }
        [BindProperty] public bool IsMandatoryIncidentTime { get; set; }
        [BindProperty] public bool IsButtonVisibilityReportingDate { get; set; }
        [BindProperty] public bool IsMandatoryReportingDate { get; set; }
        [BindProperty] public bool IsButtonVisibilityReportingTime { get; set; }
        [BindProperty] public bool IsMandatoryReportingTime { get; set; }
        [BindProperty] public bool IsButtonVisibilityUnit { get; set; }
        [BindProperty] public bool IsMandatoryUnit { get; set; }
        [BindProperty] public bool IsButtonVisibilityPlaceOfIncident { get; set; }
        [BindProperty] public bool IsMandatoryPlaceOfIncident { get; set; }
        [BindProperty] public bool IsButtonVisibilityIncidentRemark { get; set; }
        [BindProperty] public bool IsMandatoryIncidentRemark { get; set; }
        [BindProperty] public bool IsButtonVisibilityNatureAndExtentOfInjury { get; set; }
        [BindProperty] public bool IsMandatoryNatureAndExtentOfInjury { get; set; }
        [BindProperty] public bool IsButtonVisibilityActivityWhileAccident { get; set; }
        [BindProperty] public bool IsMandatoryActivityWhileAccident { get; set; }
        [BindProperty] public bool IsButtonVisibilityPPEUsed { get; set; }
        [BindProperty] public bool IsMandatoryPPEUsed { get; set; }
        [BindProperty] public bool IsButtonVisibilityTransportationToOHC { get; set; }
        [BindProperty] public bool IsMandatoryTransportationToOHC { get; set; }
        [BindProperty] public bool IsButtonVisibilityTransportationFromOHC { get; set; }
        [BindProperty] public bool IsMandatoryTransportationFromOHC { get; set; }
        [BindProperty] public bool IsButtonVisibilityCause { get; set; }
        [BindProperty] public bool IsMandatoryCause { get; set; }
        [BindProperty] public bool IsButtonVisibilityBodyPart { get; set; }
        [BindProperty] public bool IsMandatoryBodyPart { get; set; }
        [BindProperty] public bool IsButtonVisibilityBodySide { get; set; }
        [BindProperty] public bool IsMandatoryBodySide { get; set; }
        [BindProperty] public bool IsButtonVisibilityIncidentType { get; set; }
        [BindProperty] public bool IsMandatoryIncidentType { get; set; }
        [BindProperty] public bool IsButtonVisibilityLegalPoint { get; set; }
        [BindProperty] public bool IsMandatoryLegalPoint { get; set; }
        [BindProperty] public bool IsButtonVisibilityShift { get; set; }
        [BindProperty] public bool IsMandatoryShift { get; set; }
        [BindProperty] public bool IsButtonVisibilityFurtherAction { get; set; }
        [BindProperty] public bool IsMandatoryFurtherAction { get; set; }
        [BindProperty] public bool IsButtonVisibilityTreatmentType { get; set; }
        [BindProperty] public bool IsMandatoryTreatmentType { get; set; }
        [BindProperty] public bool IsButtonVisibilityTreatmentGivenRemark { get; set; }
        [BindProperty] public bool IsMandatoryTreatmentGivenRemark { get; set; }

        /// <summary>
        /// Each of these properties builds a new helper on every read, so no helper state is shared
        /// between calls. The statement that runs pAccidentFieldAdd creates three clConn objects.
        /// </summary>
        public Core.Common.clConn clConnObj { get { return new Core.Common.clConn(strConnectionString); } }
        public IncidentLogCommon IncidentLogCommonObj { get { return new IncidentLogCommon(strConnectionString); } }
        private IncidentListingDB IncidentListingServiceClient { get { return new IncidentListingDB(strConnectionString); } }
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        /// <summary>
        /// Runs before any handler. It resolves the connection settings, reads the org id and
        /// screen title, and computes AllowCreate. SecuritySession.UserProfile must already hold a
        /// profile, because it is read here without a null check.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
         IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The injected _strConnectionString goes only to the base class; this page's own
            // helpers use the settings derived from configuration on this line.
            strConnectionString = getconnectionstring(configuration);
            cOrgId = SecuritySession.UserProfile.OrgId;

            #region Set Screen Name
            // The title comes from the incident-log screen id and is looked up through the
            // connection settings resolved just above.
            ScreenName = SetScreenTitle(SafetyScreenId.Incident.IncidentLog, strConnectionString);
            #endregion Set Screen Name

            GetPermission();
        }

        /// <summary>
        /// Reads the create permission only; the page model computes no other permission types.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentLog, PermissionType.Create);
        }

        /// <summary>
        /// Loads every lookup list from IncidentLogCommon. The two transportation lists come from
        /// two separate calls to the same binder, so each select gets its own list. If any step
        /// throws, the error is logged and the lists after that step keep their previous values,
        /// which are null on a fresh request.
        /// </summary>
        public void BindDropDownList()
        {
            try
            {
                ddlTransportationFromOHC = IncidentLogCommonObj.BindTransportationDropDownList();
                ddlTransportationToOHC = IncidentLogCommonObj.BindTransportationDropDownList();
                ddlCause = IncidentLogCommonObj.BindCauseDropDownList();
                ddlBodyPart = IncidentLogCommonObj.BindBodyPartDropDownList();
                ddlIncidentType = IncidentLogCommonObj.BindIncidentTypeDropDownList();
                ddlLegalPoint = IncidentLogCommonObj.BindLegalPointDropDownList();
                ddlShift = IncidentLogCommonObj.BindShiftDropDownList();
                ddlFurtherAction = IncidentLogCommonObj.BindFurtherActionDropDownList();
                ddlBodySide = IncidentLogCommonObj.BindBodySideDropDownList();
                ddlPatientcondition = IncidentLogCommonObj.BindPatientConditionDropDownList();
                ddlTreatmentType = IncidentLogCommonObj.BindTreatmentTypeDropDownList();
                ddlPlaceofIncident = IncidentLogCommonObj.BindIncidentLocationDropDownList();
                ddlUnit = IncidentLogCommonObj.BindEmployeeCompanyDropDownList();
                // bool.Parse accepts only "true" or "false" in any letter case, with surrounding
                // whitespace allowed. Any other value throws, and the catch below logs it while
                // IsCompanyShow stays false.
                bool IsCompanyvisible= bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible"));
                if (IsCompanyvisible)
                {
                    IsCompanyShow= true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// JSON GET handler for the employee code box. Only the exact string "false" searches with
        /// source type 0. Any other value, including null or "False", searches with 1009. A null
        /// code is sent as an empty string.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode, string IsOther)
        {
            EmployeeSearch EmployeeSearchData;
            if (IsOther == "false")
            {
                EmployeeSearchData = await GetEmployeeDetail(EmployeeCode ?? string.Empty, 0);
            }
            else
            {
                EmployeeSearchData = await GetEmployeeDetail(EmployeeCode ?? string.Empty, 1009);
            }
            // GetEmployeeDetail always returns an object, so the session employee id is replaced
            // by its EmployeeId, which is 0 when the code was empty.
            FrontofficeSession.EmployeeId = EmployeeSearchData?.EmployeeId ?? FrontofficeSession.EmployeeId;
            return new JsonResult(EmployeeSearchData);
        }

        /// <summary>
        /// Looks up an employee by code within the user's org and location, and the first returned
        /// row wins. An empty code yields EmployeeId 0 and an empty code. No match keeps the typed
        /// code with the other fields unset. An exception is logged, and the partly filled object
        /// is returned.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode, int ParticipantSourceTypeId)
        {
            List<EmployeeSearch> EmployeeDetails = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    EmployeeSearchDB objEmployeeSearch = new EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    EmployeeSearchData.ParticipantSourceTypeId = ParticipantSourceTypeId;
                    // The same object is sent as the search criteria and then reused for the
                    // result. The fields copied from the first row below overwrite the criteria.
                    EmployeeDetails = await objEmployeeSearch.GetEmployeeDetails(EmployeeSearchData);
                    if (EmployeeDetails != null && EmployeeDetails.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = EmployeeDetails[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = EmployeeDetails[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = EmployeeDetails[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = EmployeeDetails[0].ParticipantSourceTypeId;
                        EmployeeSearchData.EmployeeCompanyId = EmployeeDetails[0].EmployeeCompanyId;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = EmployeeCode;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }
        #region Get Other Type Details
        /// <summary>
        /// Looks up an employee through CommonCsrBenefiterMaster instead of the employee search. It
        /// maps Code, Title, Id and ParticipantSourceType into an EmployeeSearch, and it handles
        /// empty codes, misses and exceptions the same way GetEmployeeDetail does.
        /// </summary>
        public async Task<EmployeeSearch> GetOtherTypeDetails(string EmployeeCode)
        {
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            List<EmployeeDetails> EmployeeDetails = new List<EmployeeDetails>();
            EmployeeDetails objeEmployeeDetails = new EmployeeDetails();
            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    CommonCsrBenefiterMaster Getemployee = new CommonCsrBenefiterMaster(strConnectionString);
                    LordeFen.Core.Business.Safety.IncidentBE.IncidentListing objIncident = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
                    // The id comes from a newly created IncidentListing, so it is that object's
                    // initial EmployeeId. The same value replaces FrontofficeSession.EmployeeId
                    // and is sent with the lookup.
                    FrontofficeSession.EmployeeId = Int64.Parse(objIncident.EmployeeId.ToString());
                    objeEmployeeDetails.Id = FrontofficeSession.EmployeeId;
                    objeEmployeeDetails.Code = EmployeeCode;
                    objeEmployeeDetails.OrgId = SecuritySession.UserProfile.OrgId;
                    objeEmployeeDetails.LocationId = SecuritySession.UserProfile.LocationId;
                    EmployeeDetails = await Getemployee.GetAvailableEmployeeDetail(objeEmployeeDetails);
                    if (EmployeeDetails != null && EmployeeDetails.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = EmployeeDetails[0].Code;
                        EmployeeSearchData.EmployeeName = EmployeeDetails[0].Title;
                        EmployeeSearchData.EmployeeId = EmployeeDetails[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = EmployeeDetails[0].ParticipantSourceType;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = EmployeeCode;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }
        #endregion Get Other Type Details

        #region OnGet/InIt Method
        /// <summary>
        /// Puts the follow-up controls into their new-entry state, then fills the lists, the
        /// extra-field definitions and the screen rules. OnPost repeats the list and field loads at
        /// its end.
        /// </summary>
        public async Task OnGet()
        {
            isFollowUpEnable = true;
            isEnableControls = true;
            isDeleteFollowUpEnable = false;
            BindDropDownList();
            IncidentLogDataList = await IncidentLogCommonObj.getavilablefields(0);
            await AssignScreenValidation();
        }
        #endregion OnGet/InIt Method

        #region Screen Validation Code
        /// <summary>
        /// Fetches this screen's field rules for the given org as a DataSet. AssignScreenValidation
        /// reads only its first table, and handles a null result or an empty table.
        /// </summary>
        public async Task<DataSet?> GetScreenValidationList(int OrgId)
        {
            var ScreenId = SafetyScreenId.Incident.IncidentLog;
            var ScreenIdInt = Convert.ToInt32(ScreenId);
            DataSet ScreenFieldNamesListDS = await new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.ScreenValidationDB(strConnectionString).GetScreenValidationList(ScreenIdInt, OrgId);
            return ScreenFieldNamesListDS;
        }
        /// <summary>
        /// Builds a dictionary keyed by trimmed FieldName from table 0, skipping rows whose
        /// ScreenId or FieldName is null. When several rows share a name, the first row's values
        /// win, and a null IsShow or IsMandatory counts as false. Example: rows ("Cause ", 1, 0)
        /// then ("Cause", 0, 1) give Cause with IsShow true and IsMandatory false.
        /// </summary>
        private async Task AssignScreenValidation()
        {
            DataSet ScreenFieldNamesListDS = await GetScreenValidationList(cOrgId);
            if (ScreenFieldNamesListDS != null && ScreenFieldNamesListDS.Tables.Count > 0 &&
                ScreenFieldNamesListDS.Tables[0].Rows.Count > 0)
            {
                DataTable dt = ScreenFieldNamesListDS.Tables[0];
                var dict = dt.AsEnumerable()
                    .Where(row => row["ScreenId"] != DBNull.Value && row["FieldName"] != DBNull.Value)
                    .GroupBy(row => row["FieldName"].ToString().Trim())
                    .ToDictionary(
                        g => g.Key,
                        g => new
                        {
                            IsShow = g.First()["IsShow"] != DBNull.Value && Convert.ToBoolean(g.First()["IsShow"]),
                            IsMandatory = g.First()["IsMandatory"] != DBNull.Value && Convert.ToBoolean(g.First()["IsMandatory"])
                        });

                // Keys use the default case-sensitive comparer, so each name below must match the
                // stored FieldName exactly after trimming. A name that is absent leaves both of
                // its flags false.
                IsButtonVisibilityIncidentDate = dict.ContainsKey("Incident Date") ? dict["Incident Date"].IsShow : false;
                IsMandatoryIncidentDate = dict.ContainsKey("Incident Date") ? dict["Incident Date"].IsMandatory : false;
                IsButtonVisibilityIncidentTime = dict.ContainsKey("Incident Time") ? dict["Incident Time"].IsShow : false;
                IsMandatoryIncidentTime = dict.ContainsKey("Incident Time") ? dict["Incident Time"].IsMandatory : false;
                IsButtonVisibilityReportingDate = dict.ContainsKey("Reporting Date") ? dict["Reporting Date"].IsShow : false;
                IsMandatoryReportingDate = dict.ContainsKey("Reporting Date") ? dict["Reporting Date"].IsMandatory : false;
                IsButtonVisibilityReportingTime = dict.ContainsKey("Reporting Time") ? dict["Reporting Time"].IsShow : false;
                IsMandatoryReportingTime = dict.ContainsKey("Reporting Time") ? dict["Reporting Time"].IsMandatory : false;
                IsButtonVisibilityUnit = dict.ContainsKey("Unit") ? dict["Unit"].IsShow : false;
                IsMandatoryUnit = dict.ContainsKey("Unit") ? dict["Unit"].IsMandatory : false;
                IsButtonVisibilityPlaceOfIncident = dict.ContainsKey("Place of Incident") ? dict["Place of Incident"].IsShow : false;
                IsMandatoryPlaceOfIncident = dict.ContainsKey("Place of Incident") ? dict["Place of Incident"].IsMandatory : false;
                IsButtonVisibilityIncidentRemark = dict.ContainsKey("Incident Remark") ? dict["Incident Remark"].IsShow : false;
                IsMandatoryIncidentRemark = dict.ContainsKey("Incident Remark") ? dict["Incident Remark"].IsMandatory : false;
                IsButtonVisibilityNatureAndExtentOfInjury = dict.ContainsKey("Nature And Extent Of Injury") ? dict["Nature And Extent Of Injury"].IsShow : false;
                IsMandatoryNatureAndExtentOfInjury = dict.ContainsKey("Nature And Extent Of Injury") ? dict["Nature And Extent Of Injury"].IsMandatory : false;
                IsButtonVisibilityActivityWhileAccident = dict.ContainsKey("Activity While Accident") ? dict["Activity While Accident"].IsShow : false;
                IsMandatoryActivityWhileAccident = dict.ContainsKey("Activity While Accident") ? dict["Activity While Accident"].IsMandatory : false;
                IsButtonVisibilityPPEUsed = dict.ContainsKey("PPE Used") ? dict["PPE Used"].IsShow : false;
                IsMandatoryPPEUsed = dict.ContainsKey("PPE Used") ? dict["PPE Used"].IsMandatory : false;
                IsButtonVisibilityTransportationToOHC = dict.ContainsKey("Transportation To OHC") ? dict["Transportation To OHC"].IsShow : false;
                IsMandatoryTransportationToOHC = dict.ContainsKey("Transportation To OHC") ? dict["Transportation To OHC"].IsMandatory : false;
                IsButtonVisibilityTransportationFromOHC = dict.ContainsKey("Transportation From OHC") ? dict["Transportation From OHC"].IsShow : false;
                IsMandatoryTransportationFromOHC = dict.ContainsKey("Transportation From OHC") ? dict["Transportation From OHC"].IsMandatory : false;
                IsButtonVisibilityCause = dict.ContainsKey("Cause") ? dict["Cause"].IsShow : false;
                IsMandatoryCause = dict.ContainsKey("Cause") ? dict["Cause"].IsMandatory : false;
                IsButtonVisibilityBodyPart = dict.ContainsKey("Body Part") ? dict["Body Part"].IsShow : false;
                IsMandatoryBodyPart = dict.ContainsKey("Body Part") ? dict["Body Part"].IsMandatory : false;
                IsButtonVisibilityBodySide = dict.ContainsKey("Body Side") ? dict["Body Side"].IsShow : false;
                IsMandatoryBodySide = dict.ContainsKey("Body Side") ? dict["Body Side"].IsMandatory : false;
                IsButtonVisibilityIncidentType = dict.ContainsKey("Incident Type") ? dict["Incident Type"].IsShow : false;
                IsMandatoryIncidentType = dict.ContainsKey("Incident Type") ? dict["Incident Type"].IsMandatory : false;
                IsButtonVisibilityLegalPoint = dict.ContainsKey("Legal Point") ? dict["Legal Point"].IsShow : false;
                IsMandatoryLegalPoint = dict.ContainsKey("Legal Point") ? dict["Legal Point"].IsMandatory : false;
                IsButtonVisibilityShift = dict.ContainsKey("Shift") ? dict["Shift"].IsShow : false;
                IsMandatoryShift = dict.ContainsKey("Shift") ? dict["Shift"].IsMandatory : false;
                IsButtonVisibilityFurtherAction = dict.ContainsKey("Further Action") ? dict["Further Action"].IsShow : false;
                IsMandatoryFurtherAction = dict.ContainsKey("Further Action") ? dict["Further Action"].IsMandatory : false;
                IsButtonVisibilityTreatmentType = dict.ContainsKey("Treatment Type") ? dict["Treatment Type"].IsShow : false;
                IsMandatoryTreatmentType = dict.ContainsKey("Treatment Type") ? dict["Treatment Type"].IsMandatory : false;
                IsButtonVisibilityTreatmentGivenRemark = dict.ContainsKey("Treatment Given - Remark") ? dict["Treatment Given - Remark"].IsShow : false;
                IsMandatoryTreatmentGivenRemark = dict.ContainsKey("Treatment Given - Remark") ? dict["Treatment Given - Remark"].IsMandatory : false;
            }
            else // Default values if no data is found
            {
                // Chained assignment sets both flags of each pair to false, so with no rules every
                // field is hidden and optional.
                IsButtonVisibilityIncidentDate = IsMandatoryIncidentDate = false;
                IsButtonVisibilityIncidentTime = IsMandatoryIncidentTime = false;
                IsButtonVisibilityReportingDate = IsMandatoryReportingDate = false;
                IsButtonVisibilityReportingTime = IsMandatoryReportingTime = false;
                IsButtonVisibilityUnit = IsMandatoryUnit = false;
                IsButtonVisibilityPlaceOfIncident = IsMandatoryPlaceOfIncident = false;
                IsButtonVisibilityIncidentRemark = IsMandatoryIncidentRemark = false;
                IsButtonVisibilityNatureAndExtentOfInjury = IsMandatoryNatureAndExtentOfInjury = false;
                IsButtonVisibilityActivityWhileAccident = IsMandatoryActivityWhileAccident = false;
                IsButtonVisibilityPPEUsed = IsMandatoryPPEUsed = false;
                IsButtonVisibilityTransportationToOHC = IsMandatoryTransportationToOHC = false;
                IsButtonVisibilityTransportationFromOHC = IsMandatoryTransportationFromOHC = false;
                IsButtonVisibilityCause = IsMandatoryCause = false;
                IsButtonVisibilityBodyPart = IsMandatoryBodyPart = false;
                IsButtonVisibilityBodySide = IsMandatoryBodySide = false;
                IsButtonVisibilityIncidentType = IsMandatoryIncidentType = false;
                IsButtonVisibilityLegalPoint = IsMandatoryLegalPoint = false;
                IsButtonVisibilityShift = IsMandatoryShift = false;
                IsButtonVisibilityFurtherAction = IsMandatoryFurtherAction = false;
                IsButtonVisibilityTreatmentType = IsMandatoryTreatmentType = false;
                IsButtonVisibilityTreatmentGivenRemark = IsMandatoryTreatmentGivenRemark = false;
            }
        }

        #endregion Screen Validation Code
        #region Detail Page Method
        /// <summary>
        /// Reloads the screen rules first, which replaces any posted flag values before validation
        /// reads them. Which submit button was used is found by key presence in the form.
        /// Validation failures and caught exceptions both fall through to redisplay the page, with
        /// the message in TempData.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await AssignScreenValidation();
                // A StringValues Count above zero means the form contained a field named Save, so
                // this branch runs whatever value that field held.
                if (Request.Form["Save"].Count > 0)
                {
                    if (ValidateforSave())
                    {
                        // This call sets DetailHiddenField to the id returned by CreateAccident,
                        // which the redirect below depends on. Any exception it rethrows skips the
                        // message, the audit entry and the redirect.
                        await CreateOrUpdateAccident();
                       
                        TempData["Message"] = "Save Successfully";
                        // The audit entry records the user's org, user and session, the
                        // incident-log task and "Code-" followed by the employee code, so code
                        // E102 is logged as "Code-E102".
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (short)TaskId.Incident.IncidentLog, "Create", 0, "Code-" + EmployeeCode, 3, 2023, false, false, null);
                        // The new incident id is encoded with Common.Encode and passed to the
                        // Update page as the route value id.
                        return RedirectToPage("Update", new { id = Core.Common.Common.Encode(DetailHiddenField) });
                    }
                }
                else if (Request.Form["followup_Save"].Count > 0)
                {
                    if (ValidateforFollowUpSave())
                    {
                        // Saves the follow-up and keeps the returned id in FollowUpId, so a later
                        // follow-up save in this form sends that id.
                        long Id = CreateOrUpdateAccidentFollowUp();
                        FollowUpId = Id.ToString();
                        TempData["Message"] = "Save Successfully";
                        // Refreshes SafetySession.FollowUpList before AvailableFollowUpDataBind
                        // reads it. Without an incident id the list is queried with IncidentId 0.
                        if (!string.IsNullOrEmpty(DetailHiddenField))
                        {
                            GetAvailableFollowUpDetails(long.Parse(DetailHiddenField));
                        }
                        else
                        {
                            GetAvailableFollowUpDetails(0);
                        }
                        AvailableFollowUpDataBind();
                        // After a successful follow-up save the entry and other controls are
                        // switched off and the delete action is switched on.
                        isFollowUpEnable = false;
                        isEnableControls = false;
                        isDeleteFollowUpEnable = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Exceptions rethrown by CreateOrUpdateAccident or CreateOrUpdateAccidentFollowUp
                // land here, and the page is redisplayed with a generic error message.
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            // Runs on every path that does not redirect. Page() needs the lists filled, and the
            // extra-field list is replaced by a fresh load after validation and saving have read
            // the posted answers.
            BindDropDownList();
            IncidentLogDataList = await IncidentLogCommonObj.getavilablefields(0);
            return Page();
        }

        #region Available Follow up Details

        /// <summary>
        /// Prefers the list held in SafetySession. Only when that is null does it query with an
        /// empty IncidentListing. A null query result sets the COM_0130 message and leaves
        /// IncidentLogDataList_Followup unchanged. Any exception is logged.
        /// </summary>
        private void AvailableFollowUpDataBind()
        {
            try
            {
                if (SafetySession.FollowUpList == null)
                {
                    LordeFen.Core.Business.Safety.IncidentBE.IncidentListing objIncident = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
                    var incidentModel = IncidentListingServiceClient.GetFollowUpList(objIncident);
                    if (incidentModel != null)
                    {
                        IncidentLogDataList_Followup = incidentModel;
                    }
                    else
                    {
                        TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0130");
                    }
                }
                else
                {
                    IncidentLogDataList_Followup = SafetySession.FollowUpList;
                }
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Stores the follow-up rows for an incident in the session. AvailableFollowUpDataBind
        /// reads that session value, so this must run first to show fresh rows. A non-empty
        /// SourceIdHiddenField also narrows the query by SourceId.
        /// </summary>
        private void GetAvailableFollowUpDetails(long Id)
        {
            LordeFen.Core.Business.Safety.IncidentBE.IncidentListing objIncident = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            objIncident.IncidentId = Id;
            if (!string.IsNullOrEmpty(SourceIdHiddenField))
            {
                objIncident.SourceId = long.Parse(SourceIdHiddenField);
            }
            SafetySession.FollowUpList = IncidentListingServiceClient.GetFollowUpList(objIncident);
        }
        #endregion Available Follow up Details

        #region Accident Follow up

        /// <summary>
        /// Checks time, then date, then patient condition, and stops at the first failure with a
        /// single message. A condition id of 0 or below counts as not selected.
        /// </summary>
        private bool ValidateforFollowUpSave()
        {
            if (string.IsNullOrEmpty(FollowUpTime))
            {
                TempData["ErrorMessage"] = "Enter FollowUp Time";
                return false;
            }
            else if (string.IsNullOrEmpty(FollowUpDate))
            {
                TempData["ErrorMessage"] = "Enter FollowUp Date";
                return false;
            }
            else if (PatientconditionId <= 0)
            {
                TempData["ErrorMessage"] = "Select Patient Condition";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the follow-up fields and the current user into an IncidentListing and returns the
        /// id from CreateAccidentFollowUp. FollowUpDate is parsed with DateTime.Parse under the
        /// current culture. A parse or data error is logged and rethrown to the caller.
        /// </summary>
        private long CreateOrUpdateAccidentFollowUp()
        {
            long ID = 0;
            LordeFen.Core.Business.Safety.IncidentBE.IncidentListing AccidentDetails = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            try
            {
                if (!string.IsNullOrEmpty(DetailHiddenField))
                {
                    // IncidentId and SourceId are set only when their hidden fields hold text;
                    // otherwise they keep the object's initial values.
                    AccidentDetails.IncidentId = long.Parse(DetailHiddenField);
                }
                if (!string.IsNullOrEmpty(SourceIdHiddenField))
                {
                    AccidentDetails.SourceId = long.Parse(SourceIdHiddenField);
                }
                AccidentDetails.OrgId = SecuritySession.UserProfile.OrgId;
                AccidentDetails.FollowUpTime = FollowUpTime;
                AccidentDetails.FollowUpDate = DateTime.Parse(FollowUpDate);
                AccidentDetails.ConsultingDoctor = ConsultingDoctor;
                AccidentDetails.Address = Address;
                AccidentDetails.MobileNo = MobileNumber;
                AccidentDetails.PresentFindings = PresentFindings;
                AccidentDetails.LineOfTreatment = LineofTreatment;
                AccidentDetails.PatientConditionId = PatientconditionId;
                AccidentDetails.TimeToResume = TimeToResume;
                AccidentDetails.Remark = Remark;
                AccidentDetails.CreatedUserId = SecuritySession.UserProfile.UserId;
                AccidentDetails.UpdatedUserId = SecuritySession.UserProfile.UserId;

                // When a follow-up id was posted it is sent as Id; otherwise Id keeps its initial
                // value.
                if (!string.IsNullOrEmpty(FollowUpId))
                {
                    AccidentDetails.Id = Convert.ToInt64(FollowUpId);
                }
                ID = IncidentListingServiceClient.CreateAccidentFollowUp(AccidentDetails);
                return ID;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ID;
        }
        #endregion Accident Follow Up

        /// <summary>
        /// JSON POST handler that saves a follow-up from a JSON body and returns the refreshed
        /// list. Every property read below must exist in the body, and PatientconditionId must
        /// arrive as a JSON string because int.Parse receives its value. A missing property or any
        /// failure is logged and returns an empty string as JSON.
        /// </summary>
        public JsonResult OnPostBindFollwupList([FromBody] object str)
        {
            List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> lstFollowup = new List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing>();
            try
            {
                dynamic jsonObj = JObject.Parse(str.ToString());
                DetailHiddenField = jsonObj.DetailHiddenField.Value;
                SourceIdHiddenField = jsonObj.SourceIdHiddenField.Value;
                FollowUpTime = jsonObj.FollowUpTime.Value;
                FollowUpDate = jsonObj.FollowUpDate.Value;
                ConsultingDoctor = jsonObj.ConsultingDoctor.Value;
                Address = jsonObj.Address.Value;
                MobileNumber = jsonObj.MobileNumber.Value;
                PresentFindings = jsonObj.PresentFindings.Value;
                LineofTreatment = jsonObj.LineofTreatment.Value;
                PatientconditionId = int.Parse(jsonObj.PatientconditionId.Value);
                TimeToResume = jsonObj.TimeToResume.Value;
                Remark = jsonObj.Remark.Value;
                FollowUpId = jsonObj.FollowUpId.Value;

                // An empty incident id skips the save. The success message and the list refresh
                // below run in either case.
                if (DetailHiddenField != "")
                {
                    long Id = CreateOrUpdateAccidentFollowUp();
                    FollowUpId = Id.ToString();
                }

                TempData["Message"] = "Save Successfully";
                if (!string.IsNullOrEmpty(DetailHiddenField))
                {
                    GetAvailableFollowUpDetails(long.Parse(DetailHiddenField));
                }
                AvailableFollowUpDataBind();
                // When no list could be bound, the empty list created at the start is returned
                // instead of null.
                lstFollowup = IncidentLogDataList_Followup ?? lstFollowup;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            return new JsonResult(lstFollowup);
        }
        /// <summary>
        /// JSON POST handler that returns follow-up rows queried by follow-up Id. ToString accepts
        /// the id as a JSON number or a string. This handler has no catch, so a missing or
        /// non-numeric FollowUpId propagates as an exception.
        /// </summary>
        public JsonResult OnPostSelectFollwupList([FromBody] object str)
        {
            dynamic jsonObj = JObject.Parse(str.ToString());
            string FollowUpId = jsonObj.FollowUpId.Value.ToString();
            long Id = long.Parse(FollowUpId);
            LordeFen.Core.Business.Safety.IncidentBE.IncidentListing objIncident = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            objIncident.Id = Id;
            List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing>? FollowUpDetail = IncidentListingServiceClient.GetFollowUpList(objIncident);
            return new JsonResult(FollowUpDetail);
        }
        #endregion Detail Page Method

        #region Validation Method
        /// <summary>
        /// Checks fields in a fixed order and stops at the first failure, leaving its message in
        /// TempData. Employee code is always required. Every other check fires only when its
        /// IsMandatory flag, loaded by AssignScreenValidation, is set. The extra fields are checked
        /// last.
        /// </summary>
        private bool ValidateforSave()
        {
            if (string.IsNullOrEmpty(EmployeeCode))
            {
                TempData["ErrorMessage"] = "Enter Employee Code";
                return false;
            }
            else if (string.IsNullOrEmpty(IncidentDate) && IsMandatoryIncidentDate)
            {
                TempData["ErrorMessage"] = "Enter Incident Date";
                return false;
            }
            else if (string.IsNullOrEmpty(IncidentTime) && IsMandatoryIncidentTime)
            {
                TempData["ErrorMessage"] = "Enter Incident Time";
                return false;
            }
            else if (string.IsNullOrEmpty(ReportingDate) && IsMandatoryReportingDate)
            {
                TempData["ErrorMessage"] = "Enter Reporting Date";
                return false;
            }
            else if (Convert.ToDateTime(ReportingDate) < Convert.ToDateTime(IncidentDate) && IsMandatoryIncidentDate && IsMandatoryReportingDate)
            {
                TempData["ErrorMessage"] = "Reporting Date should be greater than Incident Date";
                return false;
            }
            else if (string.IsNullOrEmpty(ReportingTime) && IsMandatoryReportingTime)
            {
                TempData["ErrorMessage"] = "Enter Reporting Time";
                return false;
            }
            else if (UnitId <= 0 && IsMandatoryUnit)
            {
                TempData["ErrorMessage"] = "Select Unit";
                return false;
            }
            else if (string.IsNullOrEmpty(PlaceofIncident) && IsMandatoryPlaceOfIncident)
            {
                TempData["ErrorMessage"] = "Enter Place of Incident";
                return false;
            }
            else if (string.IsNullOrEmpty(IncidentRemark) && IsMandatoryIncidentRemark)
            {
                TempData["ErrorMessage"] = "Enter Incident Remark";
                return false;
            }
            else if (string.IsNullOrEmpty(NatureAndExtentOfInjury) && IsMandatoryNatureAndExtentOfInjury)
            {
                TempData["ErrorMessage"] = "Enter Nature And Extant";
                return false;
            }
            else if (string.IsNullOrEmpty(TreatmentGivenRemark) && IsMandatoryTreatmentGivenRemark)
            {
                TempData["ErrorMessage"] = "Enter Treatment Remark";
                return false;
            }
            else if (string.IsNullOrEmpty(ActivityWhileAccident) && IsMandatoryActivityWhileAccident)
            {
                TempData["ErrorMessage"] = "Enter Activity While Accident";
                return false;
            }
            else if (PPEUsedId < 0 && IsMandatoryPPEUsed)
            {
                TempData["ErrorMessage"] = "Select PPE Used";
                return false;
            }
            else if (TransportationToOHCId <= 0 && IsMandatoryTransportationToOHC)
            {
                TempData["ErrorMessage"] = "Select Transportation To Ohc";
                return false;
            }
            else if (TransportationFromOHCId <= 0 && IsMandatoryTransportationFromOHC)
            {
                TempData["ErrorMessage"] = "Select Transportation From Ohc";
                return false;
            }
            else if (CauseId <= 0 && IsMandatoryCause)
            {
                TempData["ErrorMessage"] = "Select Cause";
                return false;
            }
            else if (BodyPartIds.Length == 0 && IsMandatoryBodyPart)
            {
                TempData["ErrorMessage"] = "Select Body Part";
                return false;
            }
            else if (BodySideId <= 0 && IsMandatoryBodySide)
            {
                TempData["ErrorMessage"] = "Select Body Side";
                return false;
            }
            else if (IncidentTypeId <= 0 && IsMandatoryIncidentType)
            {
                TempData["ErrorMessage"] = "Select Incident Type";
                return false;
            }
            else if (LegalPointId <= 0 && IsMandatoryLegalPoint)
            {
                TempData["ErrorMessage"] = "Select Legal Point";
                return false;
            }
            else if (ShiftId <= 0 && IsMandatoryShift)
            {
                TempData["ErrorMessage"] = "Select Shift";
                return false;
            }
            else if (FurtherActionId <= 0 && IsMandatoryFurtherAction)
            {
                TempData["ErrorMessage"] = "Select Further Action";
                return false;
            }
            else if (TreatmentTypeId <= 0 && IsMandatoryTreatmentType)
            {
                TempData["ErrorMessage"] = "Select Treatment Type";
                return false;
            }
            // Each mandatory extra field is checked by its type. Types 1 and 2 need FieldListId
            // above 0, type 6 needs a non-empty response array, and any other type needs non-empty
            // response text. The message names the field's FieldRemark, e.g. "Select Values of
            // Witness".
            foreach (var field in IncidentLogDataList)
            {
                string? tempRemark = field.FieldRemark;
                int tempFieldType = field.FieldTypeId;
                bool isMandatory = field.IsFieldMandatory;
                // Show the Dropdown
                if (tempFieldType == 1 || tempFieldType == 2)
                {
                    if (isMandatory == true && Convert.ToInt32(field.FieldListId) <= 0)
                    {
                        TempData["ErrorMessage"] = "Select Values of " + tempRemark;
                        return false;
                    }
                }
                else if (tempFieldType == 6)
                {
                    if (isMandatory == true && (field.AccidentFieldResponseArr == null || field.AccidentFieldResponseArr.Length == 0))
                    {
                        TempData["ErrorMessage"] = "Select Values of " + tempRemark;
                        return false;
                    }
                }
                else
                {
                    if (isMandatory == true && (string.IsNullOrEmpty(field.AccidentFieldResponse)))
                    {
                        TempData["ErrorMessage"] = "Enter Values of " + tempRemark;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Saves in two stages. CreateAccident stores the main record and returns its id, and only
        /// a positive id leads to the extra-field answers being sent as XML to pAccidentFieldAdd.
        /// Exceptions are logged and rethrown so OnPost shows its error message.
        /// </summary>
        private async Task CreateOrUpdateAccident()
        {
            long accidentId = 0;
            LordeFen.Core.Business.Safety.IncidentBE.IncidentListing AccidentDetails = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            try
            {
                if (!string.IsNullOrEmpty(DetailHiddenField))
                {
                    AccidentDetails.Id = Convert.ToInt64(DetailHiddenField);
                }
                if (!string.IsNullOrEmpty(SourceIdHiddenField))
                {
                    AccidentDetails.SourceId = Convert.ToInt64(SourceIdHiddenField);
                }
                AccidentDetails.SourceTypeId = 0;
                AccidentDetails.ExaminationId = 0;
                AccidentDetails.EmployeeName = EmployeeName;
                AccidentDetails.EmployeeCode = EmployeeCode;
                AccidentDetails.EmployeeId = EmployeeId;

                if (!string.IsNullOrEmpty(IncidentTime))
                {
                    // ParseExact needs exactly two-digit 24-hour text, so "14:05" is accepted and
                    // "9:05" throws. The value is stored in 12-hour form, so "14:05" becomes
                    // "02:05 PM" when the current culture uses AM/PM designators, and ToUpper
                    // normalises lower-case designators.
                    DateTime DateTime = DateTime.ParseExact(IncidentTime, "HH:mm", CultureInfo.InvariantCulture);
                    AccidentDetails.IncidentTime = DateTime.ToString("hh:mm tt").ToUpper();
                }
                else
                {
                    AccidentDetails.IncidentTime = "";
                }
                // An empty incident date is stored as today; otherwise the text is parsed under
                // the current culture.
                AccidentDetails.IncidentDate = !string.IsNullOrEmpty(IncidentDate) ? DateTime.Parse(IncidentDate) : DateTime.Today;

                if (!string.IsNullOrEmpty(ReportingTime))
                {
                    DateTime DateTime = DateTime.ParseExact(ReportingTime, "HH:mm", CultureInfo.InvariantCulture);
                    AccidentDetails.ReportingTime = DateTime.ToString("hh:mm tt").ToUpper();
                }
                else
                {
                    AccidentDetails.ReportingTime = "";
                }
                // The reporting date defaults to today in the same way as the incident date, and
                // the four text fields below are stored as empty strings rather than null.
                AccidentDetails.ReportingDate = !string.IsNullOrEmpty(ReportingDate) ? Convert.ToDateTime(ReportingDate) : DateTime.Today;
                AccidentDetails.PlaceofIncident = !string.IsNullOrEmpty(PlaceofIncident) ? PlaceofIncident : "";
                AccidentDetails.IncidentRemark = !string.IsNullOrEmpty(IncidentRemark) ? IncidentRemark : "";
                AccidentDetails.NatureAndExtant = !string.IsNullOrEmpty(NatureAndExtentOfInjury) ? NatureAndExtentOfInjury : "";
                AccidentDetails.TreatmentRemark = !string.IsNullOrEmpty(TreatmentGivenRemark) ? TreatmentGivenRemark : "";
                AccidentDetails.TransportationToOhcId = TransportationToOHCId;
                AccidentDetails.TransportationFromOhcId = TransportationFromOHCId;
                // Any value other than 1 or 0 sets neither flag, so both keep the object's initial
                // values.
                if (PPEUsedId == 1)
                {
                    AccidentDetails.IsPPEUsed = true;
                }
                else if (PPEUsedId == 0)
                {
                    AccidentDetails.IsAvoidedByPPE = true;
                }
                AccidentDetails.CauseId = CauseId;
                // Stores the selected body parts as one comma-separated string, e.g. ["2","5","9"]
                // becomes "2,5,9".
                AccidentDetails.BodyPartIds = String.Join(",", BodyPartIds);
                // BodySideId is copied only when positive, so an unselected side keeps the
                // object's initial value instead of 0.
                if (BodySideId > 0)
                {
                    AccidentDetails.BodySideId = BodySideId;
                }
                AccidentDetails.IncidentTypeId = IncidentTypeId;
                AccidentDetails.LegalPointId = LegalPointId;
                AccidentDetails.ShiftId = ShiftId;
                AccidentDetails.FurtherActionId = FurtherActionId;
                AccidentDetails.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                AccidentDetails.OrgId = SecuritySession.UserProfile.OrgId;
                AccidentDetails.TreatmentType = TreatmentTypeId;
                AccidentDetails.ActivityWAccident = ActivityWhileAccident;
                // Participant source type starts at 95 and is replaced by 1009 when the IsOther
                // box is ticked.
                AccidentDetails.ParticipantSourceTypeId = 95;
                if (IsOther)
                {
                    AccidentDetails.ParticipantSourceTypeId = 1009;
                }
                // The Unit selection is stored as EmployeeCompanyId; the Unit list is bound from
                // the employee company dropdown.
                AccidentDetails.EmployeeCompanyId = UnitId;

                accidentId = IncidentListingServiceClient.CreateAccident(AccidentDetails);
                // DetailHiddenField is overwritten with the returned id before the id is checked,
                // so OnPost's redirect uses whatever value CreateAccident returned.
                DetailHiddenField = accidentId.ToString();
                if (accidentId > 0)
                {
                    // Builds one AccidentField element per extra field, each with IncidentSetupId
                    // and AccidentFieldResponse attributes in single quotes. For example, field 12
                    // of type 1 with the text "Left & Right" gives <AccidentField IncidentSetupId
                    // = '12' AccidentFieldResponse = 'Left &amp; Right' />.
                    StringBuilder xDoc = new StringBuilder();
                    string xString = null;
                    xDoc.Append("<Table>\r\n");
                    int tempId;
                    int tempFieldType;
                    bool isMandatory;
                    string str;
                    foreach (var field in IncidentLogDataList)
                    {
                        tempId = field.Id;
                        tempFieldType = field.FieldTypeId;
                        isMandatory = field.IsFieldMandatory;
                        str = "AccidentField";
                        xDoc.Append("<" + str + " ");
                        xDoc.Append("IncidentSetupId = '" + tempId.ToString() + "' ");

                        if (tempFieldType == 1 || tempFieldType == 2)
                        {
                            // SecurityElement.Escape replaces &, <, >, " and ', so the text cannot
                            // end the single-quoted attribute early.
                            xDoc.Append("AccidentFieldResponse = '" + System.Security.SecurityElement.Escape(field.FieldListText) + "' ");
                        }
                        else if (tempFieldType == 6)
                        {
                            // Type 6 answers are joined with commas before escaping, and a null
                            // array is written as an empty attribute.
                            xDoc.Append("AccidentFieldResponse = '" + System.Security.SecurityElement.Escape(String.Join(",", field.AccidentFieldResponseArr ?? Array.Empty<string>())) + "' ");
                        }
                        else
                        {
                            // Free-text answers go through ReplaceSpecialChar, which HTML-decodes
                            // first so text already holding entities is not escaped twice.
                            xDoc.Append("AccidentFieldResponse = '" + ReplaceSpecialChar(field.AccidentFieldResponse) + "' ");
                        }
                        xDoc.Append("/>\r\n");
                    }
                    xDoc.Append("</Table>");
                    xString = xDoc.ToString();
                    // Sends the new incident id and the whole XML document to the stored procedure
                    // in one call.
                    var CreateAccidentDetailsList = await clConnObj.getDataSetAsync("[sIncident].[pAccidentFieldAdd]", CommandType.StoredProcedure, new[] {
                        clConnObj.GetSqlParam("@rAccidentId", SqlDbType.BigInt, accidentId.ToString()),
                        clConnObj.GetSqlParam("@rStrXml", SqlDbType.NVarChar, xString)});
                }
                else
                {
                    // Reached when CreateAccident returns 0 or less; no extra-field answers are
                    // sent in that case.
                    TempData["ErrorMessage"] = "Error In Creation";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns "" for null or empty input. Otherwise it HTML-decodes the text, then escapes the
        /// five XML special characters. Ampersand is replaced first so the entities added by later
        /// replacements are not escaped again. Example: "a &amp;amp; b's &lt;x&gt;" decodes to "a
        /// &amp; b's &lt;x&gt;" and becomes "a &amp;amp; b&amp;apos;s &amp;lt;x&amp;gt;".
        /// </summary>
        private static string ReplaceSpecialChar(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            str = System.Web.HttpUtility.HtmlDecode(str);
            str = str.Replace("&", "&amp;");
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("\"", "&quot;");
            str = str.Replace("'", "&apos;");
            
            return str;
        }
        #endregion Validation Method
    }
}
