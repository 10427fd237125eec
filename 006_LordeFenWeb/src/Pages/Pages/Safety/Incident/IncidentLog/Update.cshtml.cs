/*
 * Runs an edit page for one stored incident or custom incident log record: a GET decodes the
 * record id, loads the record into the bound properties, and fills dropdowns, follow-up rows and
 * per-field visibility and mandatory flags. A form POST validates the values and writes the record
 * back, then redirects to the same page. Two modes share the page, picked by an isCustomLog flag
 * carried in the query string: the standard mode saves the core record plus an XML block of extra
 * field answers, while the custom mode saves only the XML answers. Follow-up rows are saved,
 * listed, selected and deleted through a form button and JSON handlers, with the current list held
 * in SafetySession.FollowUpList between the load step and the bind step. Record ids travel between
 * requests in hidden fields, and FrontofficeSession.EmployeeId carries the chosen employee from
 * lookup to save.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterMaster;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.IncidentLog
{
    /// <summary>
    /// Page model whose public properties double as view state: the GET handler and helpers fill
    /// them, the Razor view renders them, and BindProperty posts them back so OnPost can validate
    /// and save them. Permissions, org id and the screen title are worked out in the constructor,
    /// so they are ready before any handler runs.
    /// </summary>
    [AllowAnonymous]
    [URLDecryption]
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Screen title looked up in the constructor for the incident log screen id.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Update and delete rights for the incident log task, filled by GetPermission in the
        /// constructor; OnPost and OnPostDelete check them before writing anything.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Set only on the GET path when the custom mode is requested; the POST side reads the mode
        /// from the query string instead.
        /// </summary>
        public bool IsCustomLog { get; set; }
        /// <summary>
        /// Caption texts chosen in AssignValuesToControls from the loaded CauseTypeId: a value of 2
        /// gives the sickness wording, any other value gives the injury wording.
        /// </summary>
        [BindProperty]
        public string DynamicLable1 { get; set; }
        [BindProperty]
        public string DynamicLable2 { get; set; }
        [BindProperty]
        public string DynamicScreenName { get; set; }
        /// <summary>
        /// True when the loaded record's ParticipantSourceTypeId is 1009; on save it makes
        /// CreateOrUpdateAccident write 1009 instead of 95, so the value round-trips.
        /// </summary>
        [BindProperty]
        public bool IsOther { get; set; }
        [BindProperty]
        public bool IsOtherChange { get; set; }
        /// <summary>
        /// Set by BindDropDownList only when the user configuration value
        /// "sHrm.IsCompanydropdownVisible" parses as true; otherwise it stays false.
        /// </summary>
        [BindProperty]
        public bool IsCompanyShow { get; set; }

        /// <summary>
        /// Loaded from the record and copied into FrontofficeSession.EmployeeId in OnPost before
        /// the save, because CreateOrUpdateAccident reads the employee id from the session and not
        /// from this property.
        /// </summary>
        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        /// <summary>
        /// Holds the date as "dd/MM/yyyy" text after loading.
        /// </summary>
        [BindProperty]
        public string IncidentDate { get; set; }
        /// <summary>
        /// Holds a 24-hour "HH:mm" value for the time input, while the stored form is "hh:mm tt".
        /// The load and save code convert between the two, e.g. "02:30 PM" becomes "14:30" and
        /// back.
        /// </summary>
        [BindProperty]
        public string IncidentTime { get; set; }
        [BindProperty]
        public string ReportingDate { get; set; }
        [BindProperty]
        public string ReportingTime { get; set; }
        [BindProperty]
        public string PlaceofIncident { get; set; }
        [BindProperty]
        public string IncidentRemark { get; set; }
        [BindProperty]
        public string NatureAndExtentOfInjury { get; set; }
        [BindProperty]
        public string TreatmentGivenRemark { get; set; }
        [BindProperty]
        public string ActivityWhileAccident { get; set; }
        [BindProperty]
        public int UnitId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlUnit { get; set; }
        [BindProperty]
        public int PlaceofIncidentId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlPlaceofIncident { get; set; }
        /// <summary>
        /// Encodes two stored flags as one value: 1 means IsPPEUsed and 0 means IsAvoidedByPPE.
        /// When neither flag is set on load, the property keeps its default. On save, any other
        /// value sets neither flag.
        /// </summary>
        [BindProperty]
        public int PPEUsedId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlPPEUsed { get; set; }
        [BindProperty]
        public int TransportationToOHCId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTransportationToOHC { get; set; }
        [BindProperty]
        public int TransportationFromOHCId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTransportationFromOHC { get; set; }
        [BindProperty]
        public int CauseId { get; set; }
        /// <summary>
        /// Loaded only to pick the captions; the save code does not copy it into the entity.
        /// </summary>
        [BindProperty]
        public int CauseTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCause { get; set; }
        [BindProperty]
        public int BodyPartId { get; set; }
        /// <summary>
        /// Multi-select body part ids, split from and joined back to the record's comma-separated
        /// BodyPartIds string, e.g. "3,7" becomes {"3","7"} and is saved as "3,7".
        /// </summary>
        [BindProperty]
        public string[] BodyPartIds { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlBodyPart { get; set; }
        [BindProperty]
        public int BodySideId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlBodySide { get; set; }
        [BindProperty]
        public int IncidentTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlIncidentType { get; set; }
        [BindProperty]
        public int LegalPointId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLegalPoint { get; set; }
        [BindProperty]
        public int ShiftId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlShift { get; set; }
        [BindProperty]
        public int FurtherActionId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlFurtherAction { get; set; }
        [BindProperty]
        public int TreatmentTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTreatmentType { get; set; }
        [BindProperty]
        public string FollowUpTime { get; set; }
        [BindProperty]
        public string FollowUpDate { get; set; }
        [BindProperty]
        public string ConsultingDoctor { get; set; }
        [BindProperty]
        public string Address { get; set; }
        [BindProperty]
        public string MobileNumber { get; set; }
        [BindProperty]
        public string PresentFindings { get; set; }
        [BindProperty]
        public string LineofTreatment { get; set; }
        [BindProperty]
        public string TimeToResume { get; set; }
        [BindProperty]
        public int PatientconditionId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlPatientcondition { get; set; }
        [BindProperty]
        public string Remark { get; set; }

        /// <summary>
        /// Id of the record being edited, posted back from the page. After a standard save it is
        /// overwritten with the id returned by CreateAccident, and the redirect and follow-up calls
        /// use it.
        /// </summary>
        [BindProperty]
        public string DetailHiddenField { get; set; }
        [BindProperty]
        public string DeleteHiddenField { get; set; }
        /// <summary>
        /// Source id of the loaded record, used as an extra filter and value for follow-up rows.
        /// OnGet first sets it to the decoded page id, and AssignValuesToControls then replaces it
        /// with the record's SourceId when a row is found.
        /// </summary>
        [BindProperty]
        public string SourceIdHiddenField { get; set; }
        /// <summary>
        /// Extra configurable fields of the record with their current answers. They are filled on
        /// GET and posted back, then checked in the loop at the end of ValidateforSave and turned
        /// into XML by the two save methods.
        /// </summary>
        [BindProperty]
        public List<IncidentGridModel> IncidentLogDataList { get; set; }

        /// <summary>
        /// Follow-up rows shown on the page and returned by the JSON handlers, taken from
        /// SafetySession.FollowUpList by AvailableFollowUpDataBind.
        /// </summary>
        [BindProperty]
        public List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> IncidentLogDataList_Followup { get; set; }
        /// <summary>
        /// Empty for a new follow-up and the row id for an edit. CreateOrUpdateAccidentFollowUp
        /// sets the entity Id only when this is non-empty, and the id it returns is stored back
        /// here.
        /// </summary>
        [BindProperty]
        public string FollowUpId { get; set; }


        /// <summary>
        /// Flags for the view's follow-up area. A standard GET sets all three to true; a successful
        /// follow-up form save turns the first two off and keeps delete enabled.
        /// </summary>
        [BindProperty]
        public bool isFollowUpEnable { get; set; }
        [BindProperty]
        public bool isEnableControls { get; set; }

        [BindProperty]
        public bool isDeleteFollowUpEnable { get; set; }
        /// <summary>
        /// Receives the stored time text unchanged when it does not match "hh:mm tt", so the view
        /// can still show it while IncidentTime stays empty.
        /// </summary>
        [BindProperty]
        public string LabelIncidentTime { get; set; }
        [BindProperty]
        public string LabelReportingTime { get; set; }

        /// <summary>
        /// Each access builds a new clConn from the connection options, so no connection object is
        /// kept between calls; the helper properties below work the same way.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Organisation of the signed-in user, taken from the session in the constructor and passed
        /// to the screen validation query.
        /// </summary>
        public int cOrgId { get; set; }
        /// <summary>
        /// Used by the two delete handlers to remove a row by organisation, id and table name.
        /// </summary>
        public CommonUtilityDB commonUtilityDB
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }

        private IncidentLogDB IncidentLogListServiceClient
        {
            get { return new IncidentLogDB(strConnectionString); }
        }

        private IncidentListingDB IncidentListingServiceClient
        {
            get { return new IncidentListingDB(strConnectionString); }
        }

        /// <summary>
        /// Source of every dropdown list and of the extra-field lists for both modes; each access
        /// is a new instance.
        /// </summary>
        public IncidentLogCommon IncidentLogCommonObj
        {
            get { return new IncidentLogCommon(strConnectionString); }
        }

        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }

        #region Screen Validation Properties
        /// <summary>
        /// One visibility flag and one mandatory flag per core field, filled by
        /// AssignScreenValidation from the screen validation table. The mandatory flags decide
        /// which checks in ValidateforSave apply.
        /// </summary>
        [BindProperty]
        public bool IsButtonVisibilityIncidentDate { get; set; }
        [BindProperty]
        public bool IsMandatoryIncidentDate { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityIncidentTime { get; set; }
        [BindProperty]
        public bool IsMandatoryIncidentTime { get; set; }

        [BindProperty]
        public bool IsButtonVisibilityReportingDate { get; set; }
        [BindProperty]
        public bool IsMandatoryReportingDate { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityReportingTime { get; set; }
        [BindProperty]
        public bool IsMandatoryReportingTime { get; set; }

        [BindProperty]
        public bool IsButtonVisibilityUnit { get; set; }
        [BindProperty]
        public bool IsMandatoryUnit { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityPlaceOfIncident { get; set; }
        [BindProperty]
        public bool IsMandatoryPlaceOfIncident { get; set; }

        [BindProperty]
        public bool IsButtonVisibilityIncidentRemark { get; set; }
        [BindProperty]
        public bool IsMandatoryIncidentRemark { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityNatureAndExtentOfInjury { get; set; }

        [BindProperty]
        public bool IsMandatoryNatureAndExtentOfInjury { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityActivityWhileAccident { get; set; }
        [BindProperty]
        public bool IsMandatoryActivityWhileAccident { get; set; }

        [BindProperty]
        public bool IsButtonVisibilityPPEUsed { get; set; }
        [BindProperty]
        public bool IsMandatoryPPEUsed { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityTransportationToOHC { get; set; }
        [BindProperty]
        public bool IsMandatoryTransportationToOHC { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityTransportationFromOHC { get; set; }
        [BindProperty]
        public bool IsMandatoryTransportationFromOHC { get; set; }

        [BindProperty]
        public bool IsButtonVisibilityCause { get; set; }
        [BindProperty]
        public bool IsMandatoryCause { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityBodyPart { get; set; }
        [BindProperty]
        public bool IsMandatoryBodyPart { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityBodySide { get; set; }
        [BindProperty]
        public bool IsMandatoryBodySide { get; set; }

        [BindProperty]
        public bool IsButtonVisibilityIncidentType { get; set; }
        [BindProperty]
        public bool IsMandatoryIncidentType { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityLegalPoint { get; set; }
        [BindProperty]
        public bool IsMandatoryLegalPoint { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityShift { get; set; }
        [BindProperty]
        public bool IsMandatoryShift { get; set; }

        [BindProperty]
        public bool IsButtonVisibilityFurtherAction { get; set; }
        [BindProperty]
        public bool IsMandatoryFurtherAction { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityTreatmentType { get; set; }
        [BindProperty]
        public bool IsMandatoryTreatmentType { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityTreatmentGivenRemark { get; set; }
        [BindProperty]
        public bool IsMandatoryTreatmentGivenRemark { get; set; }
        #endregion Screen Validation Properties
        /// <summary>
        /// Kept for CommonFunction, which the report handler builds with it.
        /// </summary>
        public readonly IConfiguration Configuration;

        /// <summary>
        /// Options built from the configuration in the constructor; every helper property reads
        /// this field.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// The injected options go only to the base class; this class's own field is rebuilt with
        /// getconnectionstring from the configuration.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            cOrgId = SecuritySession.UserProfile.OrgId;
            ScreenName = SetScreenTitle(SafetyScreenId.Incident.IncidentLog, this.strConnectionString);
            GetPermission();
            Configuration = configuration;
        }

        /// <summary>
        /// Asks SecurityHelper for the update and delete permissions of the incident log task and
        /// stores the answers for the handlers.
        /// </summary>
        void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentLog, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentLog, PermissionType.Delete);
        }

        /// <summary>
        /// Fills every dropdown list from IncidentLogCommonObj. The transportation list is loaded
        /// twice so the to and from dropdowns each get their own call's result. Errors are logged
        /// and leave the remaining lists unset.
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

                // bool.Parse throws if the value is missing or is not "true" or "false". The catch
                // then logs it, and because the lists above are already assigned, they stay
                // filled.
                if (bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible")))
                {
                    IsCompanyShow = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads the page for a record whose encoded id arrives in Id. A decoded value of zero or
        /// less loads nothing, and a non-numeric value throws in Convert.ToInt64 and is only
        /// logged. The custom branch loads the record and its custom fields without dropdowns,
        /// follow-ups or screen validation; the standard branch loads all of them.
        /// </summary>
        public async Task OnGet(string Id, int causeId = 0, bool isCustomLog = false)
        {
            try
            {
                // The id arrives encoded in the URL, and every redirect encodes it again with
                // Common.Encode, so the two must stay paired.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (Convert.ToInt64(Id) > 0)
                {
                        if (isCustomLog)
                        {
                            IsCustomLog = isCustomLog;
                            // Filter for the record: its id, the user's store location, and a date
                            // range from the SQL datetime minimum to DateTime.MaxValue so the date
                            // limits exclude nothing. The minimum goes through ToString and
                            // DateTime.Parse to become a DateTime.
                            var incidentlogListdata = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing()
                            {
                                Id = Convert.ToInt64(Id),
                                StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                                FromDate = DateTime.Parse(SqlDateTime.MinValue.ToString()),
                                ToDate = DateTime.MaxValue
                            };
                            // Set before the load as a fallback; AssignValuesToControls overwrites
                            // it when it finds the record.
                            SourceIdHiddenField = Id;
                            AssignValuesToControls(incidentlogListdata, isCustomLog);
                            // causeId from the query string picks which custom field set is
                            // fetched; it defaults to 0 when absent.
                            IncidentLogDataList = await IncidentLogCommonObj.getavilablecustomfields(Convert.ToInt64(Id), causeId);
                        }
                        else
                        {
                            //FollowUp DataSource Get
                            this.isFollowUpEnable = true;
                            this.isEnableControls = true;
                            this.isDeleteFollowUpEnable = true;

                            // Dropdowns are filled before the values are assigned so the view can
                            // select the loaded ids.
                            BindDropDownList();
                            var incidentlogListdata = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing()
                            {
                                Id = Convert.ToInt64(Id),
                                StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                                FromDate = DateTime.Parse(SqlDateTime.MinValue.ToString()),
                                ToDate = DateTime.MaxValue
                            };
                            SourceIdHiddenField = Id;
                            AssignValuesToControls(incidentlogListdata);
                            IncidentLogDataList = await IncidentLogCommonObj.getavilablefields(Convert.ToInt64(Id));
                            // Must run before AvailableFollowUpDataBind, which reads the list this
                            // call puts into the session.
                            GetAvailableFollowUpDetails(Int64.Parse(Id));
                            AvailableFollowUpDataBind();

                            // Only the standard mode gets visibility and mandatory flags on GET;
                            // in custom mode they keep their false defaults.
                            await AssignScreenValidation();
                        }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// Returns the screen validation rows stored for the incident log screen and the given
        /// organisation.
        /// </summary>
        public async Task<DataSet> GetScreenValidationList(int OrgId)
        {
            var screenid = (int)SafetyScreenId.Incident.IncidentLog;
            int _screenId = Convert.ToInt32(screenid);
            // A new ScreenValidationDB is built for each call with this page's connection options.
            DataSet screenvalidationDs = await new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.ScreenValidationDB(strConnectionString).GetScreenValidationList(_screenId, OrgId);
            return screenvalidationDs;
        }

        /// <summary>
        /// Turns the screen validation rows into the IsButtonVisibility and IsMandatory flags. Rows
        /// with a null ScreenId or FieldName are skipped, and names are trimmed and grouped so the
        /// first row of each group wins, with null columns read as false. For example, rows "Shift
        /// " with IsShow 1 and "Shift" with IsShow 0 both map to key "Shift" and give
        /// IsButtonVisibilityShift = true. A field missing from the table, or an empty result,
        /// leaves both of its flags false.
        /// </summary>
        private async Task AssignScreenValidation()
        {
            DataSet screenValidationds;
            screenValidationds = await GetScreenValidationList(cOrgId);

            if (screenValidationds != null && screenValidationds.Tables.Count > 0 && screenValidationds.Tables[0].Rows.Count > 0)
            {
                DataTable dt = screenValidationds.Tables[0];
                // ToDictionary throws on duplicate keys, so grouping first keeps one entry per
                // trimmed field name.
                var validations = dt.AsEnumerable()
                    .Where(row => row["ScreenId"] != DBNull.Value && row["FieldName"] != DBNull.Value)
                    .GroupBy(row => row["FieldName"].ToString().Trim())
                    .ToDictionary(
                        g => g.Key,
                        g => new
                        {
                            IsShow = g.First()["IsShow"] != DBNull.Value && Convert.ToBoolean(g.First()["IsShow"]),
                            IsMandatory = g.First()["IsMandatory"] != DBNull.Value && Convert.ToBoolean(g.First()["IsMandatory"])
                        });

                // Keys must match the trimmed FieldName text exactly, including case, spaces and
                // punctuation such as "Treatment Given - Remark"; any mismatch silently leaves
                // both flags false.
                IsButtonVisibilityIncidentDate = validations.ContainsKey("Incident Date") ? validations["Incident Date"].IsShow : false;
                IsMandatoryIncidentDate = validations.ContainsKey("Incident Date") ? validations["Incident Date"].IsMandatory : false;

                IsButtonVisibilityIncidentTime = validations.ContainsKey("Incident Time") ? validations["Incident Time"].IsShow : false;
                IsMandatoryIncidentTime = validations.ContainsKey("Incident Time") ? validations["Incident Time"].IsMandatory : false;

                IsButtonVisibilityReportingDate = validations.ContainsKey("Reporting Date") ? validations["Reporting Date"].IsShow : false;
                IsMandatoryReportingDate = validations.ContainsKey("Reporting Date") ? validations["Reporting Date"].IsMandatory : false;
                IsButtonVisibilityReportingTime = validations.ContainsKey("Reporting Time") ? validations["Reporting Time"].IsShow : false;
                IsMandatoryReportingTime = validations.ContainsKey("Reporting Time") ? validations["Reporting Time"].IsMandatory : false;

                IsButtonVisibilityUnit = validations.ContainsKey("Unit") ? validations["Unit"].IsShow : false;
                IsMandatoryUnit = validations.ContainsKey("Unit") ? validations["Unit"].IsMandatory : false;
                IsButtonVisibilityPlaceOfIncident = validations.ContainsKey("Place of Incident") ? validations["Place of Incident"].IsShow : false;
                IsMandatoryPlaceOfIncident = validations.ContainsKey("Place of Incident") ? validations["Place of Incident"].IsMandatory : false;

                IsButtonVisibilityIncidentRemark = validations.ContainsKey("Incident Remark") ? validations["Incident Remark"].IsShow : false;
                IsMandatoryIncidentRemark = validations.ContainsKey("Incident Remark") ? validations["Incident Remark"].IsMandatory : false;
                IsButtonVisibilityNatureAndExtentOfInjury = validations.ContainsKey("Nature And Extent Of Injury") ? validations["Nature And Extent Of Injury"].IsShow : false;
                IsMandatoryNatureAndExtentOfInjury = validations.ContainsKey("Nature And Extent Of Injury") ? validations["Nature And Extent Of Injury"].IsMandatory : false;

                IsButtonVisibilityActivityWhileAccident = validations.ContainsKey("Activity While Accident") ? validations["Activity While Accident"].IsShow : false;
                IsMandatoryActivityWhileAccident = validations.ContainsKey("Activity While Accident") ? validations["Activity While Accident"].IsMandatory : false;
                IsButtonVisibilityPPEUsed = validations.ContainsKey("PPE Used") ? validations["PPE Used"].IsShow : false;
                IsMandatoryPPEUsed = validations.ContainsKey("PPE Used") ? validations["PPE Used"].IsMandatory : false;

                IsButtonVisibilityTransportationToOHC = validations.ContainsKey("Transportation To OHC") ? validations["Transportation To OHC"].IsShow : false;
                IsMandatoryTransportationToOHC = validations.ContainsKey("Transportation To OHC") ? validations["Transportation To OHC"].IsMandatory : false;
                IsButtonVisibilityTransportationFromOHC = validations.ContainsKey("Transportation From OHC") ? validations["Transportation From OHC"].IsShow : false;
                IsMandatoryTransportationFromOHC = validations.ContainsKey("Transportation From OHC") ? validations["Transportation From OHC"].IsMandatory : false;

                IsButtonVisibilityCause = validations.ContainsKey("Cause") ? validations["Cause"].IsShow : false;
                IsMandatoryCause = validations.ContainsKey("Cause") ? validations["Cause"].IsMandatory : false;
                IsButtonVisibilityBodyPart = validations.ContainsKey("Body Part") ? validations["Body Part"].IsShow : false;
                IsMandatoryBodyPart = validations.ContainsKey("Body Part") ? validations["Body Part"].IsMandatory : false;
                IsButtonVisibilityBodySide = validations.ContainsKey("Body Side") ? validations["Body Side"].IsShow : false;
                IsMandatoryBodySide = validations.ContainsKey("Body Side") ? validations["Body Side"].IsMandatory : false;

                IsButtonVisibilityIncidentType = validations.ContainsKey("Incident Type") ? validations["Incident Type"].IsShow : false;
                IsMandatoryIncidentType = validations.ContainsKey("Incident Type") ? validations["Incident Type"].IsMandatory : false;
                IsButtonVisibilityLegalPoint = validations.ContainsKey("Legal Point") ? validations["Legal Point"].IsShow : false;
                IsMandatoryLegalPoint = validations.ContainsKey("Legal Point") ? validations["Legal Point"].IsMandatory : false;
                IsButtonVisibilityShift = validations.ContainsKey("Shift") ? validations["Shift"].IsShow : false;
                IsMandatoryShift = validations.ContainsKey("Shift") ? validations["Shift"].IsMandatory : false;

                IsButtonVisibilityFurtherAction = validations.ContainsKey("Further Action") ? validations["Further Action"].IsShow : false;
                IsMandatoryFurtherAction = validations.ContainsKey("Further Action") ? validations["Further Action"].IsMandatory : false;
                IsButtonVisibilityTreatmentType = validations.ContainsKey("Treatment Type") ? validations["Treatment Type"].IsShow : false;
                IsMandatoryTreatmentType = validations.ContainsKey("Treatment Type") ? validations["Treatment Type"].IsMandatory : false;
                IsButtonVisibilityTreatmentGivenRemark = validations.ContainsKey("Treatment Given - Remark") ? validations["Treatment Given - Remark"].IsShow : false;
                IsMandatoryTreatmentGivenRemark = validations.ContainsKey("Treatment Given - Remark") ? validations["Treatment Given - Remark"].IsMandatory : false;
            }
            else
            {
                // With no rows, no field is shown or mandatory, so ValidateforSave then checks
                // only the employee code and the extra fields.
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

        /// <summary>
        /// Parses a 12-hour time such as "09:05 PM" with the invariant culture and returns today's
        /// date at 21:05:00. A blank string or any other layout gives null. Callers here use the
        /// result only to test whether the text matches "hh:mm tt".
        /// </summary>
        public DateTime? ConvertStringToDate(string timeString)
        {
            if (string.IsNullOrWhiteSpace(timeString))
            {
                return null;
            }

            // Try to parse the time in 12-hour format
            if (DateTime.TryParseExact(timeString, "hh:mm tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedTime))
            {
                // Return a DateTime on today's date with the parsed time
                return new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, parsedTime.Hour, parsedTime.Minute, 0);
            }

            // Return null if the parsing fails (invalid time format or blank field)
            return null;
        }


        /// <summary>
        /// Loads the record matching the filter and copies its first row into the bound properties;
        /// no rows leaves everything unchanged. It also sets FrontofficeSession.EmployeeId, which
        /// the later save reads. Any exception is logged and leaves the properties filled up to the
        /// step that failed.
        /// </summary>
        private void AssignValuesToControls(LordeFen.Core.Business.Safety.IncidentBE.IncidentListing IncidentLogListData, bool isCustomLog = false)
        {
            try
            {
                //Past Accident
                List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> listofaccidents = IncidentLogListServiceClient.GetIncidentLogList(IncidentLogListData, isCustomLog);
                // Only the first row is used when the filter matches more than one.
                if (listofaccidents.Count >= 1)
                {
                    this.DetailHiddenField = null; this.SourceIdHiddenField = null;
                    this.DetailHiddenField = listofaccidents[0].Id.ToString();
                    this.SourceIdHiddenField = listofaccidents[0].SourceId.ToString();

                    #region
                    this.EmployeeCode = listofaccidents[0].EmployeeCode.ToString();
                    this.EmployeeName = listofaccidents[0].EmployeeName.ToString();
                    // The session copy is what CreateOrUpdateAccident later uses as the employee
                    // id.
                    FrontofficeSession.EmployeeId = long.Parse(listofaccidents[0].EmployeeId.ToString());
                    this.EmployeeId = long.Parse(listofaccidents[0].EmployeeId.ToString());
                    IncidentDate = listofaccidents[0].IncidentDate.ToString("dd/MM/yyyy");
                    string IncidentTimeParsingTest = listofaccidents[0].IncidentTime.ToString();

                    // A stored time matching "hh:mm tt" is reformatted for the time input, e.g.
                    // "02:30 PM" becomes "14:30". Anything else goes to LabelIncidentTime
                    // unchanged, and IncidentTime stays empty.
                    var incidenttime = ConvertStringToDate(IncidentTimeParsingTest);
                    if (incidenttime == null)
                    {
                        LabelIncidentTime = IncidentTimeParsingTest;
                    }
                    else
                    {
                        DateTime time = DateTime.ParseExact(IncidentTimeParsingTest, "hh:mm tt", CultureInfo.InvariantCulture);
                        IncidentTime = time.ToString("HH:mm");
                    }


                    // Same handling as the incident time, with LabelReportingTime as the fallback.
                    ReportingDate = listofaccidents[0].ReportingDate.ToString("dd/MM/yyyy");
                    string ReportingTimeParsingTest = listofaccidents[0].ReportingTime.ToString();

                    var reportingtime = ConvertStringToDate(ReportingTimeParsingTest);
                    if (reportingtime == null)
                    {
                        LabelReportingTime = ReportingTimeParsingTest;
                    }
                    else
                    {
                        DateTime time = DateTime.ParseExact(ReportingTimeParsingTest, "hh:mm tt", CultureInfo.InvariantCulture);
                        ReportingTime = time.ToString("HH:mm");
                    }

                    PlaceofIncident = listofaccidents[0].PlaceofIncident.ToString();
                    IncidentRemark = listofaccidents[0].IncidentRemark.ToString();
                    NatureAndExtentOfInjury = listofaccidents[0].NatureAndExtant.ToString();
                    TreatmentGivenRemark = listofaccidents[0].TreatmentRemark.ToString();
                    ActivityWhileAccident = listofaccidents[0].ActivityWAccident.ToString();
                    // IsPPEUsed is checked first, so a row with both flags true loads as 1.
                    if (listofaccidents[0].IsPPEUsed == true)
                    {
                        PPEUsedId = 1;
                    }
                    else if (listofaccidents[0].IsAvoidedByPPE == true)
                    {
                        PPEUsedId = 0;
                    }
                    TransportationToOHCId = listofaccidents[0].TransportationToOhcId;
                    TransportationFromOHCId = listofaccidents[0].TransportationFromOhcId;
                    CauseId = listofaccidents[0].CauseId;
                    CauseTypeId = listofaccidents[0].CauseTypeId;
                    // An empty or null string gives an empty array, so nothing is selected in the
                    // multi-select.
                    BodyPartIds = !string.IsNullOrEmpty(listofaccidents[0].BodyPartIds) ? listofaccidents[0].BodyPartIds.Split(',') : Array.Empty<string>();
                    BodySideId = listofaccidents[0].BodySideId;
                    IncidentTypeId = listofaccidents[0].IncidentTypeId;
                    LegalPointId = listofaccidents[0].LegalPointId;
                    ShiftId = listofaccidents[0].ShiftId;
                    FurtherActionId = listofaccidents[0].FurtherActionId == 0 ? 0 : listofaccidents[0].FurtherActionId;
                    // IsOther and IsOtherChange both follow this value; CreateOrUpdateAccident
                    // writes 1009 back when IsOther is set.
                    if (listofaccidents[0].ParticipantSourceTypeId == 1009)
                    {
                        IsOther = true;
                        IsOtherChange = true;
                    }
                    else
                    {
                        IsOther = false;
                        IsOtherChange = false;
                    }

                    TreatmentTypeId = listofaccidents[0].TreatmentType;
                    UnitId = listofaccidents[0].EmployeeCompanyId;
                    #endregion

                    // Only CauseTypeId 2 switches to the sickness captions and screen name.
                    if (listofaccidents[0].CauseTypeId == 2)
                    {
                        DynamicLable1 = "Nature And Extent Sickness";
                        DynamicLable2 = "Activity While Sickness";
                        DynamicScreenName = "Sickness Log";
                    }
                    else
                    {
                        DynamicLable1 = "Nature And Extent Injury";
                        DynamicLable2 = "Activity While Accident";
                        DynamicScreenName = "Incident Log";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Handles the main form post. Screen validation is reloaded first so the mandatory flags
        /// come from the table and not from posted values. A post with a "Save" field saves the
        /// record in the mode given by the query string, and a post with "followup_Save" validates
        /// and saves a follow-up. Every path ends in a redirect to this page with the encoded
        /// DetailHiddenField, so messages travel in TempData and the page reloads from the
        /// database.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            #region Save
            try
            {
                await AssignScreenValidation();
                // The pressed submit button is found by which form key is present; a post with
                // neither key goes straight to the final redirect.
                if (Request.Form["Save"].Count > 0)
                {
                    // Without update rights, nothing is written and the error shows after the
                    // redirect.
                    if (!AllowEdit)
                    {
                        TempData["ErrorMessage"] = "You do not have permission to edit";
                        return RedirectToPage("Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField) });
                    }
                    // true for CustomLog False for Accidents
                    bool isCustomLog = Request.Query.ContainsKey("isCustomLog") && bool.TryParse(Request.Query["isCustomLog"], out var result) ? result : false;
                    // causeId stays null when it is missing or not an integer; Convert.ToInt32
                    // later turns null into 0. The redirect passes it on so the next GET loads the
                    // same custom field set.
                    int? causeId = null;
                    
                    if (Request.Query.ContainsKey("causeId") && int.TryParse(Request.Query["causeId"], out var parsedCauseId))
                    {
                        causeId = parsedCauseId;
                    }

                    //CustomLog
                    if (isCustomLog)
                    {
                        // When validation fails, the code falls through to the final redirect
                        // without saving, with the message already in TempData.
                        if (ValidateforSave(isCustomLog))
                        {
                            FrontofficeSession.EmployeeId = EmployeeId;
                            await UpdateCustomIncident();
                            TempData["Message"] = "Save Successfully";
                            // Audit entry records the record id and employee code for the update.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Incident.IncidentLog, "Update", 0, "Id-" + DetailHiddenField + ", Code-" + EmployeeCode, (int)PermissionType.Update, (int)TaskId.Incident.IncidentLog);
                            IncidentLogDataList = await IncidentLogCommonObj.getavilablecustomfields(Convert.ToInt64(DetailHiddenField), Convert.ToInt32(causeId));
                            return RedirectToPage("Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField), causeId = causeId, isCustomLog });
                        }
                    }
                    else
                    {
                        //Accidents
                        if (ValidateforSave())
                        {
                            // CreateOrUpdateAccident takes the employee id from
                            // FrontofficeSession, so this copy must come before the call.
                            FrontofficeSession.EmployeeId = EmployeeId;
                            // After this call, DetailHiddenField holds the id returned by
                            // CreateAccident, and the audit entry and redirect use it.
                            await CreateOrUpdateAccident();
                            TempData["Message"] = "Save Successfully";
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Incident.IncidentLog, "Update", 0, "Id-" + DetailHiddenField + ", Code-" + EmployeeCode, (int)PermissionType.Update, (int)TaskId.Incident.IncidentLog);
                            BindDropDownList();
                            IncidentLogDataList = await IncidentLogCommonObj.getavilablefields(Convert.ToInt64(DetailHiddenField));
                            return RedirectToPage("Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField) });
                        }
                    }
                }
                else if (Request.Form["followup_Save"].Count > 0)
                {
                    // On a valid follow-up, the row is saved, the list is reloaded into the
                    // session and bound, and the follow-up controls are switched off; the handler
                    // then reaches the final redirect.
                    if (ValidateforFollowUpSave())
                    {
                        long followupid = CreateOrUpdateAccidentFollowUp();
                        this.FollowUpId = followupid.ToString();
                        TempData["Message"] = "Save Successfully";

                        if (!string.IsNullOrEmpty(DetailHiddenField))
                        {
                            GetAvailableFollowUpDetails(Int64.Parse(DetailHiddenField));
                        }
                        else
                        {
                            GetAvailableFollowUpDetails(Convert.ToInt64(DetailHiddenField));
                        }
                        AvailableFollowUpDataBind();
                        this.isFollowUpEnable = false;
                        this.isEnableControls = false;
                        this.isDeleteFollowUpEnable = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the save helpers, which log and rethrow, ends here with a
                // generic message and the same redirect.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            #endregion save
            // The GET handler reloads everything for the id kept in DetailHiddenField.
            return RedirectToPage("Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField) });
        }

        /// <summary>
        /// AJAX lookup of a person by code. The IsOther text must be exactly "false" to search
        /// employees; any other value, including "False", searches the other-participant details.
        /// When the result is non-null, its id is stored in FrontofficeSession.EmployeeId for the
        /// save. A null EmployeeCode throws on ToString and yields an empty JSON string.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode, string IsOther)
        {
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();

            try
            {
                if (IsOther == "false")
                {
                    EmployeeSearchData = await GetEmployeeDetail(EmployeeCode.ToString());
                }
                else
                {
                    EmployeeSearchData = await GetOtherTypeDetails(EmployeeCode.ToString());
                }
                FrontofficeSession.EmployeeId = EmployeeSearchData != null ? EmployeeSearchData.EmployeeId : FrontofficeSession.EmployeeId;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            return new JsonResult(EmployeeSearchData);
        }
        /// <summary>
        /// Looks up an employee by code within the user's organisation and location and copies the
        /// first match. An empty code returns id 0 and code "". No match returns the typed code
        /// with the other fields at their defaults. A failed query is logged and returns whatever
        /// was set so far.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            var employeeSearchListData = new List<EmployeeSearch>();
            var EmployeeSearchData = new EmployeeSearch();
            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    EmployeeSearchDB employeeSearchServiceClient = new EmployeeSearchDB(this.strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                     employeeSearchListData = await employeeSearchServiceClient.GetEmployeeDetails(EmployeeSearchData);

                    if (employeeSearchListData != null && employeeSearchListData.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = employeeSearchListData[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = employeeSearchListData[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = employeeSearchListData[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = employeeSearchListData[0].ParticipantSourceTypeId;
                        EmployeeSearchData.EmployeeCompanyId = employeeSearchListData[0].EmployeeCompanyId;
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
        /// <summary>
        /// Works like GetEmployeeDetail, but the search goes through CommonCsrBenefiterMaster, the
        /// name comes from the Title column, and no company id is copied.
        /// </summary>
        public async Task<EmployeeSearch> GetOtherTypeDetails(string EmployeeCode)
        {
            var EmployeeSearchData = new EmployeeSearch();
            var employeeSearchListData = new List<EmployeeDetails>();
            var employeDetailData = new EmployeeDetails();
            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    CommonCsrBenefiterMaster commonCsrBenefiterMasterclass = new CommonCsrBenefiterMaster(strConnectionString);
                    var IncidentLogListData = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
                    FrontofficeSession.EmployeeId = long.Parse(IncidentLogListData.EmployeeId.ToString());
                    employeDetailData.Id = FrontofficeSession.EmployeeId;
                    employeDetailData.Code = EmployeeCode;
                    employeDetailData.OrgId = SecuritySession.UserProfile.OrgId;
                    employeDetailData.LocationId = SecuritySession.UserProfile.LocationId;
                    employeeSearchListData = await commonCsrBenefiterMasterclass.GetAvailableEmployeeDetail(employeDetailData);

                    if (employeeSearchListData != null && employeeSearchListData.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = employeeSearchListData[0].Code;
                        EmployeeSearchData.EmployeeName = employeeSearchListData[0].Title;
                        EmployeeSearchData.EmployeeId = employeeSearchListData[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = employeeSearchListData[0].ParticipantSourceType;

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

        #region FollowUp Methods
        /// <summary>
        /// Puts the follow-up rows into IncidentLogDataList_Followup. When the session list exists,
        /// it is used as is. When the session list is null, the rows are queried with an empty
        /// filter, and a null query result sets the message stored under resource key COM_0130.
        /// </summary>
        private void AvailableFollowUpDataBind()
        {
            try
            {
                if (SafetySession.FollowUpList == null)
                {
                    List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> ListData = IncidentListingServiceClient.GetFollowUpList(new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing());
                    if (ListData != null)
                    {
                        this.IncidentLogDataList_Followup = ListData;
                    }
                    else
                    {
                        TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0130");
                    }
                }
                else
                {
                    this.IncidentLogDataList_Followup = SafetySession.FollowUpList;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads the follow-ups of incident Id, narrowed by SourceIdHiddenField when it is set, and
        /// stores them in SafetySession.FollowUpList, the list AvailableFollowUpDataBind reads. A
        /// non-numeric source id throws from Int64.Parse.
        /// </summary>
        private void GetAvailableFollowUpDetails(long Id)
        {
            LordeFen.Core.Business.Safety.IncidentBE.IncidentListing followup_data = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            followup_data.IncidentId = Id;

            if (!string.IsNullOrEmpty(SourceIdHiddenField))
            {
                followup_data.SourceId = Int64.Parse(SourceIdHiddenField);
            }
            SafetySession.FollowUpList = IncidentLogListServiceClient.GetFollowUpList(followup_data);
        }

        /// <summary>
        /// Requires a follow-up time, a date, and a patient condition id above zero, checked in
        /// that order. The first gap sets TempData and returns false.
        /// </summary>
        private bool ValidateforFollowUpSave()
        {
            if (string.IsNullOrEmpty(FollowUpTime))
            {
                TempData["ErrorMessage"] = "Enter FollowUp Time";
                return false;
            }
            if (string.IsNullOrEmpty(FollowUpDate))
            {
                TempData["ErrorMessage"] = "Enter FollowUp Date";
                return false;
            }
            if (PatientconditionId <= 0)
            {
                TempData["ErrorMessage"] = "Select Patient Condition";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a follow-up entity from the bound properties and passes it to
        /// CreateAccidentFollowUp, returning the id it gives back. The incident and source ids are
        /// set only when their hidden fields are non-empty, and Id only when FollowUpId is
        /// non-empty, so an empty FollowUpId saves a new row. Errors, such as a FollowUpDate that
        /// DateTime.Parse cannot read, are logged and rethrown to the caller.
        /// </summary>
        private long CreateOrUpdateAccidentFollowUp()
        {
            long returnvalue = 0;
            LordeFen.Core.Business.Safety.IncidentBE.IncidentListing followup_data = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            try
            {
                if (!string.IsNullOrEmpty(DetailHiddenField))
                {
                    followup_data.IncidentId = Int64.Parse(DetailHiddenField);
                }
                if (!string.IsNullOrEmpty(SourceIdHiddenField))
                {
                    followup_data.SourceId = Int64.Parse(SourceIdHiddenField);
                }
                followup_data.OrgId = SecuritySession.UserProfile.OrgId;
                followup_data.FollowUpTime = this.FollowUpTime;
                followup_data.FollowUpDate = DateTime.Parse(this.FollowUpDate);
                followup_data.ConsultingDoctor = this.ConsultingDoctor;
                followup_data.Address = this.Address;
                followup_data.MobileNo = this.MobileNumber;
                followup_data.PresentFindings = this.PresentFindings;
                followup_data.LineOfTreatment = this.LineofTreatment;
                followup_data.PatientConditionId = this.PatientconditionId;
                followup_data.TimeToResume = this.TimeToResume;
                followup_data.Remark = this.Remark;

                #region User
                // The current user is written as both creator and updater; the data layer decides
                // which one it keeps.
                followup_data.CreatedUserId = SecuritySession.UserProfile.UserId;
                followup_data.UpdatedUserId = SecuritySession.UserProfile.UserId;
                #endregion

                if (!string.IsNullOrEmpty(FollowUpId))
                {
                    followup_data.Id = Convert.ToInt64(FollowUpId);
                }

                returnvalue = IncidentLogListServiceClient.CreateAccidentFollowUp(followup_data);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return returnvalue;
        }

        /// <summary>
        /// JSON variant of the follow-up save. The posted object's properties are copied into the
        /// same bound properties that CreateOrUpdateAccidentFollowUp reads, the row is saved, and
        /// the refreshed list is returned. JSON keys must match these names exactly; a missing key
        /// makes its .Value access throw, which ends in the catch and returns an empty string
        /// result.
        /// </summary>
        public JsonResult OnPostBindFollwupList([FromBody] object str)
        {
            try
            {
                dynamic d = JObject.Parse(str.ToString());
                DetailHiddenField = d.DetailHiddenField.Value;
                SourceIdHiddenField = d.SourceIdHiddenField.Value;
                FollowUpTime = d.FollowUpTime.Value;
                FollowUpDate = d.FollowUpDate.Value;
                ConsultingDoctor = d.ConsultingDoctor.Value;
                Address = d.Address.Value;
                MobileNumber = d.MobileNumber.Value;
                PresentFindings = d.PresentFindings.Value;
                LineofTreatment = d.LineofTreatment.Value;

                // PatientconditionId arrives as text, and int.Parse throws on empty or non-numeric
                // input.
                PatientconditionId = int.Parse(d.PatientconditionId.Value);
                TimeToResume = d.TimeToResume.Value;
                Remark = d.Remark.Value;
                FollowUpId = d.FollowUpId.Value;

                long followupid = CreateOrUpdateAccidentFollowUp();
                this.FollowUpId = followupid.ToString();
                TempData["Message"] = "Save Successfully";

                if (!string.IsNullOrEmpty(DetailHiddenField))
                {
                    GetAvailableFollowUpDetails(Int64.Parse(DetailHiddenField));
                }
                else
                {
                    // With no incident id, the list is loaded for incident 0.
                    GetAvailableFollowUpDetails(0);
                }
                AvailableFollowUpDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            return new JsonResult(IncidentLogDataList_Followup);
        }

        /// <summary>
        /// Returns the follow-up rows matching one follow-up id, incident id and optional source
        /// id. There is no try/catch, so a missing key or a non-numeric id raises its exception to
        /// the framework.
        /// </summary>
        public JsonResult OnPostSelectFollwupList([FromBody] object str)
        {
            dynamic d = JObject.Parse(str.ToString());
            string followupid = d.FollowUpId.Value.ToString();
            string DetailHiddenField = d.DetailHiddenField.Value.ToString();
            string SourceIdHiddenField = d.SourceIdHiddenField.Value.ToString();

            long longfollowupid = long.Parse(followupid);

            LordeFen.Core.Business.Safety.IncidentBE.IncidentListing followup_data = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            followup_data.Id = longfollowupid;
            followup_data.IncidentId = Int64.Parse(DetailHiddenField);
            if (!string.IsNullOrEmpty(SourceIdHiddenField))
            {
                followup_data.SourceId = Int64.Parse(SourceIdHiddenField);
            }

            List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> listofaccidents_followup = IncidentLogListServiceClient.GetFollowUpList(followup_data);

            return new JsonResult(listofaccidents_followup);
        }
        #endregion FollowUp Methods

        /// <summary>
        /// Checks the posted values before a save and returns false at the first gap, leaving its
        /// message in TempData. In standard mode, the employee code is always required, and each
        /// core field is required only when its IsMandatory flag is set. Both modes then check the
        /// extra fields in IncidentLogDataList.
        /// </summary>
        bool ValidateforSave(bool isCustomLog = false)
        {
            // In custom mode, all core field checks are skipped.
            if(!isCustomLog)
            {
                if (string.IsNullOrEmpty(EmployeeCode))
                {
                    TempData["ErrorMessage"] = "Enter Employee Code";
                    return false;
                }

                if (string.IsNullOrEmpty(IncidentDate) && IsMandatoryIncidentDate == true)
                {
                    TempData["ErrorMessage"] = "Enter Incident Date";
                    return false;
                }

                if (string.IsNullOrEmpty(IncidentTime) && IsMandatoryIncidentTime == true)
                {
                    TempData["ErrorMessage"] = "Enter Incident Time";
                    return false;
                }
                if (string.IsNullOrEmpty(ReportingDate) && IsMandatoryReportingDate == true)
                {
                    TempData["ErrorMessage"] = "Enter Reporting Date";
                    return false;
                }
                // The date order check runs only when both the incident and reporting dates are
                // mandatory; a reporting date equal to the incident date passes.
                if (Convert.ToDateTime(ReportingDate) < Convert.ToDateTime(IncidentDate) && IsMandatoryIncidentDate == true && IsMandatoryReportingDate == true)
                {
                    TempData["ErrorMessage"] = "Reporting Date should be greater than Incident Date";
                    return false;
                }
                if (string.IsNullOrEmpty(ReportingTime) && IsMandatoryReportingTime == true)
                {
                    TempData["ErrorMessage"] = "Enter Reporting Time";
                    return false;
                }
                if (UnitId <= 0 && IsMandatoryUnit == true)
                {
                    TempData["ErrorMessage"] = "Select Unit";
                    return false;
                }
                if (string.IsNullOrEmpty(PlaceofIncident) && IsMandatoryPlaceOfIncident == true)
                {
                    TempData["ErrorMessage"] = "Enter Place of Incident";
                    return false;
                }
                if (string.IsNullOrEmpty(IncidentRemark) && IsMandatoryIncidentRemark == true)
                {
                    TempData["ErrorMessage"] = "Enter Incident Remark";
                    return false;
                }
                if (string.IsNullOrEmpty(NatureAndExtentOfInjury) && IsMandatoryNatureAndExtentOfInjury == true)
                {
                    TempData["ErrorMessage"] = "Enter Nature And Extant";
                    return false;
                }
                if (string.IsNullOrEmpty(TreatmentGivenRemark) && IsMandatoryTreatmentGivenRemark == true)
                {
                    TempData["ErrorMessage"] = "Enter Treatment Remark";
                    return false;
                }
                if (string.IsNullOrEmpty(ActivityWhileAccident) && IsMandatoryActivityWhileAccident == true)
                {
                    TempData["ErrorMessage"] = "Enter Activity While Accident";
                    return false;
                }
                // PPE uses < 0 instead of <= 0 because 0 is a valid choice that stores
                // IsAvoidedByPPE.
                if (PPEUsedId < 0 && IsMandatoryPPEUsed == true)
                {
                    TempData["ErrorMessage"] = "Select PPE Used";
                    return false;
                }
                if (TransportationToOHCId <= 0 && IsMandatoryTransportationToOHC == true)
                {
                    TempData["ErrorMessage"] = "Select Transportation To Ohc";
                    return false;
                }
                if (TransportationFromOHCId <= 0 && IsMandatoryTransportationFromOHC == true)
                {
                    TempData["ErrorMessage"] = "Select Transportation From Ohc";
                    return false;
                }
                if (CauseId <= 0 && IsMandatoryCause == true)
                {
                    TempData["ErrorMessage"] = "Select Cause";
                    return false;
                }
                // Body part is checked by the count of selected ids in BodyPartIds, not by the
                // single BodyPartId.
                if (BodyPartIds.Length == 0 && IsMandatoryBodyPart == true)
                {
                    TempData["ErrorMessage"] = "Select Body Part";
                    return false;
                }
                if (BodySideId <= 0 && IsMandatoryBodySide == true)
                {
                    TempData["ErrorMessage"] = "Select Body Side";
                    return false;
                }
                if (IncidentTypeId <= 0 && IsMandatoryIncidentType == true)
                {
                    TempData["ErrorMessage"] = "Select Incident Type";
                    return false;
                }
                if (LegalPointId <= 0 && IsMandatoryLegalPoint == true)
                {
                    TempData["ErrorMessage"] = "Select Legal Point";
                    return false;
                }
                if (ShiftId <= 0 && IsMandatoryShift == true)
                {
                    TempData["ErrorMessage"] = "Select Shift";
                    return false;
                }
                if (FurtherActionId <= 0 && IsMandatoryFurtherAction == true)
                {
                    TempData["ErrorMessage"] = "Select Further Action";
                    return false;
                }
                if (TreatmentTypeId <= 0 && IsMandatoryTreatmentType == true)
                {
                    TempData["ErrorMessage"] = "Select Treatment Type";
                    return false;
                }
            }
            // Only fields marked IsFieldMandatory are checked, and the test depends on
            // FieldTypeId. Types 1 and 2 need a FieldListId above zero, type 6 needs at least one
            // entry in AccidentFieldResponseArr, and every other type needs non-empty
            // AccidentFieldResponse text.
            foreach (var item in IncidentLogDataList)
            {
                var FieldName = item.FieldRemark;
                var FieldTypeId = item.FieldTypeId;
                var FieldMandatory = item.IsFieldMandatory;
                if (FieldTypeId == 1 || FieldTypeId == 2)
                {
                    if (FieldMandatory == true && Convert.ToInt32(item.FieldListId) <= 0)
                    {
                        TempData["ErrorMessage"] = "Select Values of " + FieldName;
                        return false;
                    }
                }
                else if (FieldTypeId == 6)
                {
                    // A null array and an empty array both count as no selection.
                    if (FieldMandatory == true && (item.AccidentFieldResponseArr == null || item.AccidentFieldResponseArr.Length == 0))
                    {
                        TempData["ErrorMessage"] = "Select Values of " + FieldName;
                        return false;
                    }
                }
                else
                {
                    if (FieldMandatory == true && string.IsNullOrEmpty(item.AccidentFieldResponse))
                    {
                        TempData["ErrorMessage"] = "Enter Values of " + FieldName;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Saves the standard record: the bound properties become an IncidentListing passed to
        /// CreateAccident, which returns the record id. With an id above zero, the extra field
        /// answers are written as XML and stored by [sIncident].[pAccidentFieldAdd]. Zero or less
        /// sets an error message instead. Errors are logged and rethrown so OnPost shows its
        /// generic message.
        /// </summary>
        async Task CreateOrUpdateAccident()
        {
            long returnvalue = 0;

            LordeFen.Core.Business.Safety.IncidentBE.IncidentListing createData = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            try
            {
                // A non-empty DetailHiddenField makes this an update of that id; an empty one
                // leaves the entity's default id.
                if (!string.IsNullOrEmpty(DetailHiddenField))
                {
                    createData.Id = Convert.ToInt64(DetailHiddenField);
                }
                if (!string.IsNullOrEmpty(SourceIdHiddenField))
                {
                    createData.SourceId = Convert.ToInt64(SourceIdHiddenField);
                }
                createData.SourceTypeId = 0;
                createData.ExaminationId = 0;
                createData.EmployeeName = EmployeeName;
                createData.EmployeeCode = EmployeeCode;
                // Taken from the session, which OnPost has just set from the posted EmployeeId.
                createData.EmployeeId = FrontofficeSession.EmployeeId;

                // The 24-hour input is saved in the stored "hh:mm tt" layout, e.g. "14:30" becomes
                // "02:30 PM", and an empty input saves "". A value not in "HH:mm" throws
                // FormatException.
                if (!string.IsNullOrEmpty(IncidentTime))
                {
                    DateTime date = DateTime.ParseExact(IncidentTime, "HH:mm", CultureInfo.InvariantCulture);
                    createData.IncidentTime = date.ToString("hh:mm tt").ToUpper();
                }
                else
                {
                    createData.IncidentTime = "";
                }
                // Empty dates fall back to today's date.
                createData.IncidentDate = !string.IsNullOrEmpty(IncidentDate) ? DateTime.Parse(IncidentDate) : DateTime.Today;

                if (!string.IsNullOrEmpty(ReportingTime))
                {
                    DateTime date = DateTime.ParseExact(ReportingTime, "HH:mm", CultureInfo.InvariantCulture);
                    createData.ReportingTime = date.ToString("hh:mm tt").ToUpper();
                }
                else
                {
                    createData.ReportingTime = "";
                }
                createData.ReportingDate = !string.IsNullOrEmpty(ReportingDate) ? Convert.ToDateTime(ReportingDate) : DateTime.Today;
                createData.PlaceofIncident = !string.IsNullOrEmpty(PlaceofIncident) ? PlaceofIncident : "";
                createData.IncidentRemark = !string.IsNullOrEmpty(IncidentRemark) ? IncidentRemark : "";
                createData.NatureAndExtant = !string.IsNullOrEmpty(NatureAndExtentOfInjury) ? NatureAndExtentOfInjury : "";
                createData.TreatmentRemark = !string.IsNullOrEmpty(TreatmentGivenRemark) ? TreatmentGivenRemark : "";
                createData.TransportationToOhcId = TransportationToOHCId;
                createData.TransportationFromOhcId = TransportationFromOHCId;

                // Inverse of the load mapping: 1 sets IsPPEUsed, 0 sets IsAvoidedByPPE, and any
                // other value sets neither.
                if (PPEUsedId == 1)
                {
                    createData.IsPPEUsed = true;
                }
                else if (PPEUsedId == 0)
                {
                    createData.IsAvoidedByPPE = true;
                }

                createData.CauseId = CauseId;
                // Joins the selected ids back into the comma-separated form that the load step
                // splits.
                createData.BodyPartIds = string.Join(",", BodyPartIds);
                // Zero or less leaves BodySideId at the entity's default.
                if (BodySideId > 0)
                {
                    createData.BodySideId = BodySideId;
                }
                createData.IncidentTypeId = IncidentTypeId;
                createData.LegalPointId = LegalPointId;
                createData.ShiftId = ShiftId;
                createData.FurtherActionId = FurtherActionId;

                #region Code Related
                createData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                createData.OrgId = SecuritySession.UserProfile.OrgId;
                #endregion Code Related

                createData.TreatmentType = TreatmentTypeId;
                createData.ActivityWAccident = ActivityWhileAccident;
                // 95 is written unless IsOther is set, in which case 1009 is written; the load
                // step reads 1009 back as IsOther.
                createData.ParticipantSourceTypeId = 95;
                if (IsOther)
                {
                    createData.ParticipantSourceTypeId = 1009;
                }

                createData.EmployeeCompanyId = UnitId;

                returnvalue = IncidentListingServiceClient.CreateAccident(createData);
                // The returned id replaces the hidden field so the audit entry and redirect point
                // at the saved record, including a newly created one.
                DetailHiddenField = returnvalue.ToString();
                if (returnvalue > 0)
                {
                    System.Text.StringBuilder xmlData = new System.Text.StringBuilder();
                    String strTestPatient = null;

                    // Builds one element per extra field inside a <Table> root, e.g.
                    // <AccidentField IncidentSetupId = '12' AccidentFieldResponse = 'Yes' />. Each
                    // response goes through ReplaceSpecialChar so quotes and angle brackets are
                    // written as entities inside the single-quoted attribute.
                    xmlData.Append("<Table>\r\n");
                    foreach (var item in IncidentLogDataList)
                    {
                        var IncidentSetupId = item.Id;
                        var FieldTypeId = item.FieldTypeId;
                        var FieldMandatory = item.IsFieldMandatory;
                        var ArrayName = "AccidentField";

                        xmlData.Append("<" + ArrayName + " ");
                        xmlData.Append("IncidentSetupId = '" + IncidentSetupId.ToString() + "' ");
                        // Types 1 and 2 store the chosen list text. Type 6 stores the chosen
                        // values joined by commas, with a null array giving "". All other types
                        // store the typed text.
                        if (FieldTypeId == 1 || FieldTypeId == 2)
                        {
                            xmlData.Append("AccidentFieldResponse = '" + ReplaceSpecialChar(Convert.ToString(item.FieldListText)) + "' ");
                        }
                        else if (FieldTypeId == 6)
                        {
                            xmlData.Append("AccidentFieldResponse = '" + ReplaceSpecialChar(string.Join(",", item.AccidentFieldResponseArr ?? Array.Empty<string>())) + "' ");
                        }
                        else
                        {
                            xmlData.Append("AccidentFieldResponse = '" + ReplaceSpecialChar(item.AccidentFieldResponse) + "' ");
                        }
                        xmlData.Append("/>\r\n");
                    }
                    xmlData.Append("</Table>");

                    strTestPatient = xmlData.ToString();



                    DataSet returndataset = await clConnObj.getDataSetAsync("[sIncident].[pAccidentFieldAdd]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rAccidentId", SqlDbType.BigInt, returnvalue.ToString()),
                        clConnObj.GetSqlParam("@rStrXml", SqlDbType.NVarChar, strTestPatient)
                        );
                }
                else
                {
                    // A non-positive id skips the field XML, and OnPost still reports success
                    // after this message is set.
                    TempData["ErrorMessage"] = "Error In Creation";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        async Task UpdateCustomIncident()
        {
            try
            {
                System.Text.StringBuilder xmlData = new System.Text.StringBuilder();
                String strTestPatient = null;

                xmlData.Append("<Table>\r\n");
                foreach (var item in IncidentLogDataList)
                {
                    var CustomIncidentSetupId = item.Id;
                    var FieldTypeId = item.FieldTypeId;

                    var ArrayName = "CustomIncidentLogField";

                    xmlData.Append("<" + ArrayName + " ");
                    xmlData.Append("IncidentSetupId = '" + CustomIncidentSetupId.ToString() + "' ");
                    if (FieldTypeId == 1 || FieldTypeId == 2)
                    {
                        xmlData.Append("IncidentFieldResponse = '" + ReplaceSpecialChar(Convert.ToString(item.FieldListText)) + "' ");
                    }
                    else
                    {
                        xmlData.Append("IncidentFieldResponse = '" + ReplaceSpecialChar(item.AccidentFieldResponse) + "' ");
                    }
                    xmlData.Append("/>\r\n");
                }
                xmlData.Append("</Table>");

                strTestPatient = xmlData.ToString();

                DataSet returndataset = await clConnObj.getDataSetAsync("[sIncident].[pCustomIncidentFieldAdd]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCustomIncidentId", SqlDbType.BigInt, DetailHiddenField.ToString()),
                    clConnObj.GetSqlParam("@rStrXml", SqlDbType.NVarChar, strTestPatient)
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Prepares text for a single-quoted XML attribute. It HTML-decodes first so
        /// already-escaped input is not escaped twice, then escapes &amp; before the other
        /// characters so the new entities are not escaped again. Example: "Tom's &amp;amp;
        /// &lt;x&gt;" decodes to "Tom's &amp; &lt;x&gt;" and comes out as "Tom&amp;apos;s &amp;amp;
        /// &amp;lt;x&amp;gt;". Null or empty input returns "".
        /// </summary>
        static string ReplaceSpecialChar(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }

            str = HttpUtility.HtmlDecode(str);
            str = str.Replace("&", "&amp;");
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("\"", "&quot;");
            str = str.Replace("'", "&apos;");

            return str;
        }

        /// <summary>
        /// Deletes the record in DetailHiddenField from the custom log table or the accident table,
        /// chosen by isCustomLog. A DeleteRecord result of 1 audits and redirects to Create. A
        /// result of 0 or -101 sets its message. Any other value, or an exception, falls through to
        /// a redirect back to this page.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(bool isCustomLog = false)
        {
            try
            {
                // Without delete rights, nothing is removed and the page reloads with the message.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete";
                    return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField) });
                }
                var returnvalue = 0;
                if(isCustomLog)
                {
                    returnvalue = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt64(DetailHiddenField), "sExamination.tCustomIncidentLog");
                }
                else
                {
                    returnvalue = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt64(DetailHiddenField), "sIncident.tAccident");
                }

                // The code maps -101 to the message that the record is referred and cannot be
                // deleted.
                if (returnvalue == 1)
                {
                    TempData["Message"] = "Deleted Successsfully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Incident.IncidentLog, "Delete", 0, "Id-" + DetailHiddenField, (int)PermissionType.Update, (int)TaskId.Incident.IncidentLog);
                    return RedirectToPage("./Create");
                }
                else if (returnvalue == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (returnvalue == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Deletion";
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(DetailHiddenField.ToString()) });
        }

        /// <summary>
        /// Deletes one follow-up row chosen by the posted key spelled "FollwupId" and returns the
        /// follow-up list. An empty or non-positive id skips the delete and leaves the result at 0,
        /// which reports "Error on Deletion". Only on result 1 is the list reloaded from the
        /// database and audited; otherwise the returned list is whatever the property already held.
        /// </summary>
        public async Task<JsonResult> OnPostDeleteFollowupData([FromBody] object str)
        {
            try
            {
                dynamic d = JObject.Parse(str.ToString());
                long returnvalue = 0;
                string FollwupId = d.FollwupId.Value;
                string DetailHiddeenId = d.DetailHiddenField.Value;

                if (!string.IsNullOrEmpty(FollwupId) && long.Parse(FollwupId) > 0)
                {
                    returnvalue = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), long.Parse(FollwupId), "sIncident.tAccidentFollowup");
                }

                if (returnvalue == -101)
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                }
                else if (returnvalue == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (returnvalue == 1)
                {
                    // Reload order matters: the session list is refreshed first, then bound to the
                    // property that is returned.
                    GetAvailableFollowUpDetails(Int64.Parse(DetailHiddeenId));
                    AvailableFollowUpDataBind();
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Incident.IncidentLog, "Delete", 0, "", (int)PermissionType.Update, (int)TaskId.Incident.IncidentLog);

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return new JsonResult(IncidentLogDataList_Followup);
        }

        /// <summary>
        /// Returns the path of the incident log report for the record id in HiddenFieldId. An empty
        /// id or "0" is echoed back unchanged instead of a path, and any error returns an empty
        /// string. The settings come from GetReportDetail with PDF as the view mode, and
        /// CommonFunction.GetReportDetail produces the path.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string HiddenFieldId)
        {
            try
            {
                if (!string.IsNullOrEmpty(HiddenFieldId) && HiddenFieldId != "0")
                {
                    var ReportDetailData = new ReportDetail();

                    await GetReportDetail(HiddenFieldId, ReportDetailData);

                    ReportDetailData.ViewMode = "PDF";

                    String reportPath = null;
                    var result = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                    reportPath = (String)result;
                    return new JsonResult(reportPath);
                }
                else
                {
                    return new JsonResult(HiddenFieldId);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Fills the report settings. The fixed id 20499 is looked up with
        /// [sExamination].[pRptBloodTestGet] to get ReportFormatGroupId. A group id above zero
        /// resolves the final report id through GetReportId for the user's location and store
        /// location; otherwise the fixed id is kept. The data comes from
        /// [sIncident].[pRptIncidentLogGet] with the parameters from GetParameters, as a portrait
        /// DevExpress report. An empty result throws at Rows[0] and is logged, leaving the settings
        /// partly filled.
        /// </summary>
        private async Task GetReportDetail(string HiddenFieldId, ReportDetail reportDetailData)
        {
            try
            {
                reportDetailData.Id = 20499;


                DataSet returndataset = new DataSet();
                string storedProcedure = "[sExamination].[pRptBloodTestGet]";
                returndataset = await clConnObj.getDataSetAsync(storedProcedure, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 4, reportDetailData.Id.ToString()));

                short? ReportFormatGroupId = short.Parse(returndataset.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());

                var reportformatgroupmaster = new ReportFormatGroupMaster();
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportformatgroupmaster.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
                reportformatgroupmaster.StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString());

                // Example: a group id of 3 sets the master's group to 3 and the report id to
                // whatever GetReportId returns, while a group id of 0 uses the fixed id for both.
                reportformatgroupmaster.ReportFormatGroupId = ReportFormatGroupId > 0 ? (short)ReportFormatGroupId : Convert.ToInt16(reportDetailData.Id);
                reportDetailData.Id = ReportFormatGroupId > 0 ? await commonFunction.GetReportId(reportformatgroupmaster) : Convert.ToInt16(reportDetailData.Id);


                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sproc = new ReportSProc();

                reportDetailData.DataSetName = "IncidentLog";
                sproc.Name = "[sIncident].[pRptIncidentLogGet]";             //Stored Procedure Name
                sproc.TableName = "pRptIncidentLogGet";
                // The data source procedure receives the record id and the user's store location.
                sproc.Parameters = GetParameters(HiddenFieldId);
                reportDetailData.SProc.Add(sproc);

                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.IncidentLog);

                reportDetailData.ReportType = ReportType.DevExpress;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private List<ReportParameter> GetParameters(string HiddenFieldId)
        {
            List<ReportParameter> reportparams = new List<ReportParameter>();
            try
            {
                ReportParameter reportParameter = null;

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rId";
                reportParameter.Value = HiddenFieldId;
                reportParameter.Type = DbType.Int64;
                reportparams.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rStoreLocationId";
                reportParameter.Value = SecuritySession.UserProfile.StoreLocationId;
                reportParameter.Type = DbType.Int32;
                reportparams.Add(reportParameter);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return reportparams;
        }


    }
}
