/*
 * Serves the page for editing an existing incident log record. On GET it loads the record, its
 * injured people and the lookup lists. On POST it saves edits and victims and deletes records,
 * victims and attached documents. Every handler reads org, store location and user ids from
 * SessionHelper's security session. Data access goes through properties that build a new
 * data-access object on each use, from the connection string resolved in the constructor. The
 * constructor computes edit and delete permissions once, and the write handlers check them first.
 * Writes end by redirecting to Update with the id encoded by Common.Encode, so the page reloads
 * through OnGet, which decodes it.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Safety.IncidentLogBE;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Controllers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentLog
{
    /// <summary>
    /// Properties without BindProperty are filled per request by OnGet and only feed the view;
    /// bound ones carry posted form values into the POST handlers.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {    
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), so the injected options
        /// argument is not the value kept here.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Read from appSettings:StorageConnection and parsed as an Azure storage account
        /// connection string by OnGetAzureFile.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// Base folder used by OnGetDeleteDocument when the upload configuration is "Different
        /// Drive".
        /// </summary>
        public readonly string DocumentPath;
        /// <summary>
        /// Passed to AlertNotification each time AlertNotificationClient is built.
        /// </summary>
        public IOptions<LordeFen.Core.AppSettings> _appSettings;
        public string ScreenName { get; set; }

        /// <summary>
        /// Set by GetPermissions for the Incident Log task; OnPostSave and OnPostSaveInjuredPeople
        /// check it before writing.
        /// </summary>
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Checked by OnPostDelete, OnPostDeleteInjuredPeople and OnGetDeleteDocument before
        /// anything is removed.
        /// </summary>
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Lookup lists are filled only by BindDropdownList during OnGet and have no BindProperty,
        /// so inside POST handlers they stay null.
        /// </summary>
        public List<SelectListItem> DepartmentList { get; set; }
        public List<SelectListItem> CompanyList { get; set; }
        public List<SelectListItem> LocationList { get; set; }
        public List<SelectListItem> TypeList { get; set; }
        public List<SelectListItem> SubTypeList { get; set; }
        public List<SelectListItem> ShiftList { get; set; }
        public List<SelectListItem> ReportTypeList { get; set; }
        public List<SelectListItem> InjuryTypeList { get; set; }
        public List<SelectListItem> BodyPartList { get; set; }
        public List<SelectListItem> SeverityTypeList { get; set; }
        public List<SelectListItem> FrequencyTypeList { get; set; }
        [BindProperty]
        public InitialIncidentLogDetail InitialIncidentLog { get; set; }
        [BindProperty]
        public List<InitialIncidentVictim> IncidentVictims { get; set; }
        [BindProperty]
        public InitialIncidentVictim IncidentVictimDetails { get; set; }
        [BindProperty]
        public int hdnIncidentInjuredPeopleId { get; set; }
        [BindProperty]
        public int hdnIncidentId { get; set; }
        [BindProperty]
        public int hdnAccessTypeId { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        [BindProperty]
        public int SiteId { get; set; }  // Hidden input to store selected SiteId
        [BindProperty]
        public string SiteFullPath { get; set; }  // Hidden input to store selected SiteFull Path
        [BindProperty]
        public bool IsEnableDisableStatusField { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }
        public LordeFen.Core.Business.Safety.InitialIncidentReportBE.SafetySiteModel SiteModel { get; set; }
        /// <summary>
        /// Site tree built from flat rows by ConvertToSiteDropdown.
        /// </summary>
        public List<DropdownItem> SiteDropDownData { get; set; }

        public UpdateModel(IWebHostEnvironment _env, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Resolved first because SetScreenTitle and every data-access property below depend on
            // this value.
            strConnectionString = getconnectionstring(configuration);

            ScreenName = SetScreenTitle((int)SafetyScreenId.Incident.IncidentLog, strConnectionString);
            // Runs in the constructor, so AllowEdit and AllowDelete are already set when any POST
            // handler checks them.
            GetPermissions();
            // Stored after SetScreenTitle and GetPermissions; neither of those reads this field,
            // but commonFunction and the other helper properties do.
            this.configuration = configuration;

            env = _env;
            DocumentPath = configuration["appSettings:DocumentPath"];
            StorageConnection = configuration["appSettings:StorageConnection"];
            bool IsEnableDisableStatusFieldFlag = false;
            // A missing or non-boolean setting leaves the flag false.
            bool.TryParse(ConfigurationHelper.GetUserConfigurationValue("Safety.EnableDisableStatusField"), out IsEnableDisableStatusFieldFlag);
            IsEnableDisableStatusField = IsEnableDisableStatusFieldFlag;
        }
        /// <summary>
        /// Each get builds a new InitialIncidentLogDB, so two uses in one handler do not share an
        /// instance.
        /// </summary>
        private InitialIncidentLogDB IncidentLogDB
        {
            get
            {
                return new InitialIncidentLogDB(strConnectionString);
            }
        }
        /// <summary>
        /// Built fresh per use with the connection string and configuration; supplies the
        /// department and company lists and report rendering.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, configuration);
            }
        }
        public LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);
            }
        }

        /// <summary>
        /// Built per use; OnPostSave sends its create alerts through it.
        /// </summary>
        private LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationClient
        {
            get
            {
                return new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, configuration, _appSettings);
            }
        }

        /// <summary>
        /// Built per use with the hosting environment; handles document upload, listing and lookup
        /// for incidents.
        /// </summary>
        public CommonInitialIncidentReport CommonInitialIncidentReport
        {
            get
            {
                return new CommonInitialIncidentReport(env, strConnectionString, configuration);
            }
        }
        /// <summary>
        /// Both checks use the Incident Log task id; there is no separate permission for victims or
        /// documents.
        /// </summary>
        private void GetPermissions()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Incident.IncidentLog, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Incident.IncidentLog, PermissionType.Delete);
        }

        /// <summary>
        /// Both query values arrive encoded and are decoded before parsing. The id must parse to a
        /// positive integer or nothing is loaded. A parse or lookup failure is logged, and the page
        /// renders with whatever was filled so far.
        /// </summary>
        public async Task OnGet(string id, string accessTypeId)
        {
            try
            {
                id = LordeFen.Core.Common.Common.Decode(id);
                accessTypeId = LordeFen.Core.Common.Common.Decode(accessTypeId);
                hdnAccessTypeId = Convert.ToInt32(accessTypeId);
                if (Convert.ToInt32(id) > 0)
                {
                    hdnIncidentId = Convert.ToInt32(id);
                    // Lookups are bound before the record is read; GetIncidentLogDetails catches
                    // its own errors, so a missing record still leaves the lists filled.
                    await BindDropdownList();
                    await GetIncidentLogDetails(Convert.ToInt32(id));
                    int? OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    int? StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    // Called with 0 as the victim id and the incident id as the second argument to
                    // list the incident's victims; OnGetInjuredPeopleData passes a victim id and 0
                    // instead.
                    IncidentVictims = await IncidentLogDB.InitialIncidentInjuredPeopleGet(0, Convert.ToInt32(id), OrgId, StoreLocationId);
                    // An empty victim object gives the add-victim form a non-null model.
                    IncidentVictimDetails = new InitialIncidentVictim();
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns the Utility.UploadConfiguration user setting as JSON for page scripts;
        /// OnGetDeleteDocument branches on the same setting.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            UploadConfiguration = (object)UploadConfiguration == null ? "Local Drive" : UploadConfiguration;
            return new JsonResult(UploadConfiguration);
        }

        /// <summary>
        /// Loads each list in turn. Most are scoped to the session OrgId, while the site tree is
        /// scoped to the user id and the status list needs no argument.
        /// </summary>
        private async Task BindDropdownList()
        {
            int OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            long? UserId = SessionHelper.SecuritySession.UserProfile.UserId;
            DepartmentList = await commonFunction.LoadDropDownsDepartmentMaster();
            CompanyList = await commonFunction.LoadDropDownsEmployeeCompanyMaster();
            ShiftList = await IncidentLogDB.GetShiftList(OrgId);
            LocationList = await IncidentLogDB.GetIncidentLocationList(OrgId);
            TypeList = await IncidentLogDB.GetIncidentTypeList(OrgId);
            ReportTypeList = await IncidentLogDB.GetIncidentReportTypeList(OrgId);
            InjuryTypeList = await IncidentLogDB.GetInjuryTypeTypeList(OrgId);
            BodyPartList = await IncidentLogDB.GetBodyPartList(OrgId);
            SeverityTypeList = await IncidentLogDB.GetSeverityTypeList(OrgId);
            FrequencyTypeList = await IncidentLogDB.GetFrequencyTypeList(OrgId);
            // Site dropdown
            var sites = await IncidentLogDB.GetSiteDropdown(UserId);
            // Flat site rows are folded into a site, division, department and unit tree for a
            // nested picker.
            SiteDropDownData = ConvertToSiteDropdown(sites);
            ddlStatus = IncidentLogDB.BindStatusDropDownList();
            SubTypeList = await IncidentLogDB.GetIncidentSubTypeList(OrgId);
        }

        /// <summary>
        /// Builds a filter that matches only the given id, with the widest date range and no IIR
        /// number, location, type or sub-type restriction, then keeps the first row returned.
        /// </summary>
        private async Task GetIncidentLogDetails(int incidentId)
        {
            try
            {
                // The lower date bound is SqlDateTime.MinValue, the earliest value SQL Server's
                // datetime accepts, turned back into a DateTime through its string form.
                InitialIncidentLog = new InitialIncidentLogDetail()
                {
                    Id = incidentId,
                    FromDate = DateTime.Parse(SqlDateTime.MinValue.ToString()),
                    ToDate = DateTime.MaxValue,
                    IIRNo = string.Empty,
                    IncidentLocationId = 0,
                    IncidentTypeId = 0,
                    IncidentSubTypeId = 0
                };
                int? OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                int? StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                long? EmployeeId = SessionHelper.SecuritySession.UserProfile.UserSourceId;
                long? UserId = SessionHelper.SecuritySession.UserProfile.UserId;
                List<InitialIncidentLogDetail> InitialIncidentLogList = await IncidentLogDB.InitialIncidentLogGet(InitialIncidentLog, EmployeeId, StoreLocationId, OrgId, UserId);
                // FirstOrDefault gives null when no row matches; the next line then throws, and
                // the catch below logs it.
                InitialIncidentLog = InitialIncidentLogList.FirstOrDefault();

                // The X and Y ratings are joined as digit strings and read as one number; for
                // example X=3 and Y=4 give 34, which is then looked up as a value of
                // IncidentRiskRatingEnum.
                var RiskRatingValue = Convert.ToInt32(InitialIncidentLog.RiskRatingX.ToString() + InitialIncidentLog.RiskRatingY.ToString());
                // GetName returns the member name for a defined value and null otherwise.
                var RiskRatingText = System.Enum.GetName(typeof(IncidentRiskRatingEnum), RiskRatingValue);
                // When the value names an enum member, that name is appended to the stored rating
                // with underscores shown as slashes, so a member A_B shows as "A/B". When no
                // member matches, the rating is cleared.
                if(RiskRatingText!=null || RiskRatingText == "")
                {
                    InitialIncidentLog.RiskRating = InitialIncidentLog.RiskRating + " - " + RiskRatingText.Replace("_", "/");
                }
                else
                {
                    InitialIncidentLog.RiskRating = "";
                }
           }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Razor exposes this as handler GetFilteredSubTypes, after removing the OnGet prefix. It
        /// returns the sub-types of the chosen type as JSON so the sub-type list can follow the
        /// type list.
        /// </summary>
        public async Task<IActionResult> OnGetGetFilteredSubTypes(int typeId)
        {
            var filteredSubTypes = await GetFilteredSubTypesAsync(typeId);

            return new JsonResult(filteredSubTypes);
        }

        private async Task<List<SelectListItem>> GetFilteredSubTypesAsync(int typeId)
        {
            var filteredSubTypes = await IncidentLogDB.GetChangedIncidentSubTypeList(typeId);

            return filteredSubTypes;
        }

        /// <summary>
        /// Writes only when the user may update and model binding validated. The IIR number check
        /// gets the record's own id along with org and store location, and a hit blocks the save
        /// with an error message.
        /// </summary>
        public async Task<IActionResult> OnPostSave()
        {
            {
                try
                {
                    if (AllowEdit && ModelState.IsValid)
                    {
                        int? OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                        int? StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                        var isIIRNoExists = await IncidentLogDB.CheckIfIIRExists(InitialIncidentLog.IIRNo, InitialIncidentLog.Id, OrgId, StoreLocationId);
                        if (!isIIRNoExists)
                        {
                            long? UserId = SessionHelper.SecuritySession.UserProfile.UserId;
                            // The returned dictionary carries an Id status and a TempData message;
                            // a positive Id is treated as a successful save.
                            Dictionary<string, string> InsertedIncidentId = await IncidentLogDB.InitialIncidentLogAddUpdate(InitialIncidentLog, StoreLocationId, OrgId, UserId);
                            // Uploading document in session
                            if (InsertedIncidentId != null)
                            {
                                if (Convert.ToInt32(InsertedIncidentId["Id"].ToString()) > 0)
                                {
                                    string UploadDiectory = "";
                                    // A FilePath stored in session is read once and removed here,
                                    // so a later save does not reuse it; without one, UploadFile
                                    // gets an empty directory.
                                    if (HttpContext.Session.GetString("FilePath") != null)
                                    {
                                        UploadDiectory = HttpContext.Session.GetString("FilePath");
                                        HttpContext.Session.Remove("FilePath");
                                    }
                                    // Files are attached to the id returned by the save, and the
                                    // casts on OrgId and UserId throw into the catch below if the
                                    // session lacks them.
                                    Dictionary<string, string> DocumentLinkId = await this.CommonInitialIncidentReport.UploadFile(UploadDiectory, Convert.ToInt32(InsertedIncidentId["Id"].ToString()), (int)OrgId, (long)UserId, false);
                                    TempData["SaveFlag"] = "1";
                                    TempData["Message"] = InsertedIncidentId["TempData"].ToString();

                                    SMSPredefine parameter = new SMSPredefine();
                                    parameter.ScriptType = "StoredProcedure";
                                    parameter.IIRNo = InitialIncidentLog.IIRNo;
                                    parameter.UserId = SessionHelper.SecuritySession.UserProfile.UserId;
                                    parameter.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                                    parameter.SourceEvent = "Custom";
                                    // An empty RiskRating selects the confirmation alert for an
                                    // incident or unacceptable risk; any rating text selects the
                                    // business manager alert. Both carry the IIR number with a
                                    // custom stored-procedure source event.
                                    if (string.IsNullOrEmpty(InitialIncidentLog.RiskRating))
                                    {
                                        await AlertNotificationClient.SendAlert((short)NotificationEventTypeProcess.SafetyInitialIncidentReportCreateConfirmationIncidentOrUnacceptableRisk, parameter, parameter.OrgId, parameter.UserId);
                                    }
                                    else
                                    {
                                        await AlertNotificationClient.SendAlert((short)NotificationEventTypeProcess.SafetyInitialIncidentReportCreateBusinessManager, parameter, parameter.OrgId, parameter.UserId);
                                    }
                                    // Audit log added on save
                                    await AuditHelper.CreateAuditActivityLog(
                                        SessionHelper.SecuritySession.UserProfile.OrgId,
                                        SessionHelper.SecuritySession.UserProfile.UserId,
                                        SessionHelper.SecuritySession.UserProfile.SessionId,
                                        (int)SafetyScreenId.Incident.IncidentLog,
                                        "Save",
                                        0,
                                        "IIR No-" + InitialIncidentLog.IIRNo,
                                        (int)AuditType.Safety,
                                        2023);
                                }
                                // A returned Id of "2" also puts its message into ErrorMessage.
                                if (InsertedIncidentId["Id"].ToString() == "2")
                                {
                                    TempData["ErrorMessage"] = InsertedIncidentId["TempData"].ToString();
                                }
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "IIR No already exist. Please enter another.";
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }
                // Every path out of this handler, including denied permission, invalid model or a
                // duplicate IIR number, returns to Update with the bound record id.
                return RedirectToPage("Update", new { id = LordeFen.Core.Common.Common.Encode(InitialIncidentLog.Id.ToString())});
            }
        }

        /// <summary>
        /// Returns one victim as JSON for the edit form. For a non-positive or unparsable id, or a
        /// failed lookup, the result is IncidentVictimDetails as it stood, which is null on a GET
        /// because BindProperty does not bind GET requests by default.
        /// </summary>
        public async Task<JsonResult> OnGetInjuredPeopleData(string id, string incidentId)
        {
            try
            {
                hdnIncidentId = Convert.ToInt32(incidentId);
                if (Convert.ToInt64(id) > 0)
                {
                    int? OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    int? StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    List<InitialIncidentVictim> InitialIncidentVictimList = await IncidentLogDB.InitialIncidentInjuredPeopleGet(Convert.ToInt32(id), 0, OrgId, StoreLocationId);
                    IncidentVictimDetails = InitialIncidentVictimList.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(IncidentVictimDetails);
        }

        /// <summary>
        /// Copies the hidden victim and incident ids onto the posted victim and replaces null name
        /// and eyewitness text with empty strings before the add-or-update call.
        /// </summary>
        public async Task<IActionResult> OnPostSaveInjuredPeople()
        {
            try
            {
                if (!AllowEdit)
                {
                    // Without update permission the user is sent back to the incident and nothing
                    // is written.
                    return RedirectToPage("Update", new { id = LordeFen.Core.Common.Common.Encode(hdnIncidentId.ToString()) });
                }
                IncidentVictimDetails.Id = hdnIncidentInjuredPeopleId;

                IncidentVictimDetails.IncidentId = hdnIncidentId;
                // Empty strings are stored instead of nulls for the optional other-employee name
                // and eyewitness fields.
                IncidentVictimDetails.OtherEmployeeName = !string.IsNullOrEmpty(IncidentVictimDetails.OtherEmployeeName) ? IncidentVictimDetails.OtherEmployeeName : "";
                IncidentVictimDetails.Eyewitnesses = !string.IsNullOrEmpty(IncidentVictimDetails.Eyewitnesses) ? IncidentVictimDetails.Eyewitnesses : "";
                int? OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                long? UserId = SessionHelper.SecuritySession.UserProfile.UserId;
                int? StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                // Like the incident save, the result dictionary has an Id status and a TempData
                // message; a positive Id is treated as success.
                Dictionary<string, string> InsertedIncidentInjuredrId = await IncidentLogDB.InitialIncidentInjuredPeopleAddUpdate(IncidentVictimDetails, OrgId, StoreLocationId, UserId);
                if (InsertedIncidentInjuredrId != null)
                {
                    if (Convert.ToInt32(InsertedIncidentInjuredrId["Id"].ToString()) > 0)
                    {
                        TempData["Message"] = InsertedIncidentInjuredrId["TempData"].ToString();
                        // Audit log added on save
                        await AuditHelper.CreateAuditActivityLog(
                            SessionHelper.SecuritySession.UserProfile.OrgId,
                            SessionHelper.SecuritySession.UserProfile.UserId,
                            SessionHelper.SecuritySession.UserProfile.SessionId,
                            (int)SafetyScreenId.Incident.IncidentLog,
                            "Save",
                            0,
                            "IIR No-" + InitialIncidentLog.IIRNo,
                            (int)AuditType.Safety,
                            2023);

                    }
                    // A returned Id of "2" also puts its message into ErrorMessage.
                    if (InsertedIncidentInjuredrId["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = InsertedIncidentInjuredrId["TempData"].ToString();
                    }
                }
                return RedirectToPage("Update", new { id = LordeFen.Core.Common.Common.Encode(hdnIncidentId.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            // Reached only after an exception; Page() renders with what this POST bound, since the
            // lookup lists are filled only by OnGet.
            return Page();
        }

        /// <summary>
        /// JSON endpoint for looking up an employee by code from the victim form.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            EmployeeSearch EmployeeSearchData = await GetEmployeeDetail(EmployeeCode.ToString());

            return new JsonResult(EmployeeSearchData);
        }

        /// <summary>
        /// Looks up an employee by code within the session org and location and copies the first
        /// match's code, name, id and source type. An empty code gives id 0 with an empty code, no
        /// match gives an empty code, and an error returns whatever was filled before it.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> EmployeeList = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();

            try
            {
                if (EmployeeCode != string.Empty)
                {
                    LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB employeeSearchDB = new LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
                    EmployeeList = await employeeSearchDB.GetEmployeeDetails(EmployeeSearchData);
                    if (EmployeeList != null && EmployeeList.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = EmployeeList[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = EmployeeList[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = EmployeeList[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = EmployeeList[0].ParticipantSourceTypeId;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = "";
                    }

                }
                else
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }
    
        /// <summary>
        /// Deletes the incident row through the generic DeleteRecord on table sSafety.tIncidentLog.
        /// Result 1 is success, 0 is a failure and -101 is a record that other rows still refer to.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            try
            {
                if (!AllowDelete)
                {
                    return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(hdnIncidentId.ToString()) });
                }
                int result = 0;
                result = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SessionHelper.SecuritySession.UserProfile.OrgId), Convert.ToInt64(hdnIncidentId), "sSafety.tIncidentLog");
                if (result == 1)
                {
                    // Passes the incident id as the document id with type 1. OnGetDeleteDocument
                    // checks AllowDelete and org again, and its JSON status is not read here.
                    await OnGetDeleteDocument((int)hdnIncidentId, 1);
                   
                    TempData["Message"] = "Deleted Successfully";
                    // Audit log added on delete
                    await AuditHelper.CreateAuditActivityLog(
                        SessionHelper.SecuritySession.UserProfile.OrgId,
                        SessionHelper.SecuritySession.UserProfile.UserId,
                        SessionHelper.SecuritySession.UserProfile.SessionId,
                        (int)SafetyScreenId.Incident.IncidentLog,
                        "Delete",
                        0,
                        "Id-" + hdnIncidentId.ToString(),
                        (int)AuditType.Safety,
                        2023);
                    // After a successful delete there is no record to show, so the user goes to
                    // Create instead of Update.
                    return RedirectToPage("./Create");
                }
                else if (result == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (result == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Deletion";
            }
            // Every other result, including a value outside 1, 0 and -101, returns to the same
            // incident.
            return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(hdnIncidentId.ToString()) });
        }

        /// <summary>
        /// Removes one victim row from sSafety.tIncidentVictims by the hidden victim id, using the
        /// same result codes as the incident delete.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteInjuredPeople()
        {
            try
            {
                if (!AllowDelete)
                {
                    return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(hdnIncidentId.ToString())});
                }
                int result = 0;
                result = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SessionHelper.SecuritySession.UserProfile.OrgId), Convert.ToInt64(hdnIncidentInjuredPeopleId), "sSafety.tIncidentVictims");
                if (result == 1)
                {
                    TempData["Message"] = "Deleted Successfully";
                    // Audit log added on delete
                    await AuditHelper.CreateAuditActivityLog(
                        SessionHelper.SecuritySession.UserProfile.OrgId,
                        SessionHelper.SecuritySession.UserProfile.UserId,
                        SessionHelper.SecuritySession.UserProfile.SessionId,
                        (int)SafetyScreenId.Incident.IncidentLog,
                        "Delete",
                        0,
                        "Injured Person",
                        (int)AuditType.Safety,
                        2023);
                }
                else if (result == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (result == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Deletion";
            }
            return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(hdnIncidentId.ToString())});
        }

        /// <summary>
        /// Reads the id field from a JSON body and returns the incident's documents under the key
        /// d; the id is cast to int through the dynamic object.
        /// </summary>
        public async Task<IActionResult> OnPostGetDocumentData([FromBody] object formData)
        {
            dynamic data = JsonConvert.DeserializeObject(formData.ToString());
            int? OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            string documents = await CommonInitialIncidentReport.GetIncidentDocuments((int)data.id, OrgId);
            return new JsonResult(new { d = documents });
        }

        /// <summary>
        /// Maps the upload configuration to a storage root and folder code. Local Drive, or no
        /// value, uses wwwroot/Content with code 1; Different Drive uses DocumentPath with code 2;
        /// any other value uses code 3 with no local root. Returns JSON 1 on completion and 0 when
        /// denied, blocked or failed.
        /// </summary>
        public async Task<JsonResult> OnGetDeleteDocument(int docId, short type)
        {
            try
            {
                string strPath = "";
                string UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                string folderpath = "";
                string rootPath = env.WebRootPath;
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    strPath = rootPath + "/Content/";
                    folderpath = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + "/";
                    folderpath = "2";
                }
                else
                {
                    folderpath = "3";
                }

                // The document record is read before its row is deleted, since its org, file name
                // and incident id are needed to locate the file afterwards.
                LordeFen.Core.Business.Safety.IncidentLogBE.InitialIncidentLog Detail = await CommonInitialIncidentReport.GetIncidentDocument(docId, Convert.ToInt32(folderpath), type);
                // Refuses when the user lacks delete permission or the document belongs to another
                // org; a missing record passes this check and only its row delete runs.
                if (!AllowDelete || (Detail != null && Detail.OrgId != SessionHelper.SecuritySession.UserProfile.OrgId))
                {
                    return new JsonResult(0);
                }
                int result;
                result = await IncidentLogDB.DeleteIncidentDocument(docId, type);

                if (Detail != null)
                {
                    int OrgId = Detail.OrgId;
                    string FileNames = Detail.FileName.ToString();
                    string Incidentid = Detail.IncidentId.ToString();
                    string uid = Detail.CreatedUserId.ToString();
                    // Takes the second dot-separated segment of the file name, so report.pdf gives
                    // pdf; a name without a dot throws into the catch below.
                    string FileExtension = FileNames.Split('.')[1];
                    string strPathLog = "";

                    // Path layout is root, org id, InitialIncidentReport, incident id, then file
                    // name; for example org 5 and incident 12 give
                    // 5/InitialIncidentReport/12/photo.jpg under the root.
                    strPathLog = strPath + OrgId.ToString() + "/InitialIncidentReport/" + Incidentid + "/" + FileNames;
                    // Files with these code or configuration extensions are not removed from
                    // storage, and the handler returns 0 for them.
                    if (FileExtension == "aspx" || FileExtension == "config" || FileExtension == "ashx" || FileExtension == "js" || FileExtension == "css" || FileExtension == "ascx" || FileExtension == "master" || FileExtension == "rpt" || FileExtension == "rdlc" || FileExtension == "cs" || FileExtension == "dll" || FileExtension == "asax" || FileExtension == "xsd")
                    {
                        return new JsonResult(0);
                    }
                    // Any value other than Azure, including Local Drive and Different Drive,
                    // deletes from the local path, and the audit entry is written only when the
                    // file existed.
                    if (UploadConfiguration != "Azure")
                    {
                        if (System.IO.File.Exists(strPathLog))
                        {
                            System.IO.File.Delete(strPathLog);
                            // Audit log added on document delete
                            await AuditHelper.CreateAuditActivityLog(
                                SessionHelper.SecuritySession.UserProfile.OrgId,
                                SessionHelper.SecuritySession.UserProfile.UserId,
                                SessionHelper.SecuritySession.UserProfile.SessionId,
                                (int)SafetyScreenId.Incident.IncidentLog,
                                "DocumentDelete",
                                0,
                                "DataLogId- " + Incidentid + " Filename- " + FileNames,
                                (int)AuditType.Safety,
                                2023);
                        }
                    }
                    else
                    {
                        CommonController commoncontroller = new LordeFen.Web.Controllers.CommonController(strConnectionString, _httpContextAccessor,configuration,env);
                        // Azure blobs use the same relative layout under a Content/ prefix,
                        // independent of strPath.
                        AzureStorageProvider.DeleteFile("Content/" + OrgId.ToString() + "/InitialIncidentReport/" + Incidentid + "/" + FileNames);
                        await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Incident.IncidentLog, "DocumentDelete", 0, "DataLogId- " + Incidentid + " Filename- " + FileNames, (int)AuditType.Safety, 2023);
                    }
                }
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Opens the storage account and makes sure the lordefencontainer container exists. Then it
        /// returns what AzureStorageProvider.GetAzureFile gives for a file under the session org's
        /// InitialIncidentReport folder, or 0 on rejection or error.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            try
            {

                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                container.CreateIfNotExists();
                string OrgId = SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                // Code and Title are rejected unless each is one path segment, so neither can add
                // folders or step up with .. in the blob path.
                if (!IsSinglePathSegment(Code) || !IsSinglePathSegment(Title))
                {
                    return new JsonResult(0);
                }
                string data = AzureStorageProvider.GetAzureFile("Content/" + OrgId + "/InitialIncidentReport/" + Code + "/" + Title);
                return new JsonResult(data);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// True for a non-empty name that is not . or .. and contains no forward or back slash;
        /// report.pdf passes, while ../x and a/b fail.
        /// </summary>
        private static bool IsSinglePathSegment(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name != "."
                && name != ".."
                && name.IndexOfAny(new[] { '/', '\\' }) < 0;
        }

        /// <summary>
        /// Groups flat rows by site, then division, department and unit, keeping GroupBy's
        /// first-seen order. Units with id 0 or less are skipped, while divisions and departments
        /// are always added. For example, rows (S1,D1,Dep1,U1) and (S1,D1,Dep1,0) give one site
        /// with one division whose department holds a single unit.
        /// </summary>
        public List<DropdownItem> ConvertToSiteDropdown(List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.SafetySiteModel> sites)
        {
            var result = new List<DropdownItem>();

            // Grouping keys pair id and name, so one id that appears with two different names
            // yields two nodes.
            var grouped = sites.GroupBy(s => new { s.SiteId, s.SiteName });

            foreach (var site in grouped)
            {
                var siteItem = new DropdownItem { Label = site.Key.SiteName, Value = site.Key.SiteId.ToString(), Children = new List<DropdownItem>() };

                var divisions = site.GroupBy(d => new { d.DivisionId, d.DivisionName });

                foreach (var div in divisions)
                {
                    var divItem = new DropdownItem { Label = div.Key.DivisionName, Value = div.Key.DivisionId.ToString(), Children = new List<DropdownItem>() };

                    var departments = div.GroupBy(dep => new { dep.DepartmentId, dep.DepartmentName });

                    foreach (var dep in departments)
                    {
                        var depItem = new DropdownItem { Label = dep.Key.DepartmentName, Value = dep.Key.DepartmentId.ToString(), Children = new List<DropdownItem>() };

                        var units = dep.GroupBy(u => new { u.UnitId, u.UnitName });

                        foreach (var unit in units)
                        {
                            // Rows with no unit still produce their department node above, but add
                            // no unit child.
                            if (unit.Key.UnitId > 0)
                            {
                                var unitItem = new DropdownItem
                                {
                                    Label = unit.Key.UnitName,
                                    Value = unit.Key.UnitId.ToString(),
                                    Children = new List<DropdownItem>()
                                };

                                depItem.Children.Add(unitItem);
                            }
                        }

                        divItem.Children.Add(depItem);
                    }

                    siteItem.Children.Add(divItem);
                }

                result.Add(siteItem);
            }

            return result;
        }

        /// <summary>
        /// Builds the report request and picks PDF or on-screen view from
        /// sCommon.IsShowReportInPDF. It renders through CommonFunction.GetReportDetail and writes
        /// a View Report audit entry before returning the result as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int IIRId,string IIRNo,int DepartmentId,string DateOfIncident,int IncidentLocation,int IncidentTypeId,int ReportTypeId)
        {
            ReportDetail ReportDetailData = new ReportDetail();
            GetReportDetail(ReportDetailData,  IIRId, IIRNo, DepartmentId, DateOfIncident, IncidentLocation,  IncidentTypeId, ReportTypeId);

            bool IsShowReport = System.Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (IsShowReport == true)
            {
                ReportDetailData.ViewMode = "PDF";
            }
            else
            {
                ReportDetailData.ViewMode = "Screen";
            }
            string Result = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
            await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 20345, "View Report", 0, "View Report", (int)AuditType.Safety, 2023);
            return new JsonResult(Result);
        }

        /// <summary>
        /// Fills the request for one stored procedure, sSafety.pRptInitialIncidentReportGet, whose
        /// table maps onto the InitialIncidentReport dataset, as a portrait PDF printed by the
        /// session user.
        /// </summary>
        private void GetReportDetail(ReportDetail ReportDetailData, int IIRId, string IIRNo, int DepartmentId, string DateOfIncident, int IncidentLocation, int IncidentTypeId, int ReportTypeId)
        {
            ReportSProc sProc = new ReportSProc();
            ReportDetailData.SProc = new List<ReportSProc>();

            ReportDetailData.Id = 20584;
            ReportDetailData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            ReportDetailData.DataSetName = "InitialIncidentReport";
            sProc.Name = "sSafety.pRptInitialIncidentReportGet";
            sProc.TableName = "pRptInitialIncidentReportGet";
            sProc.Parameters = GetParameters(ReportDetailData.Id, IIRId, IIRNo, DepartmentId, DateOfIncident, IncidentLocation, IncidentTypeId, ReportTypeId);
            ReportDetailData.SProc.Add(sProc);
            ReportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Safety.Incident.InitialIncidentReport);
            ReportDetailData.ReportType = ReportType.Pdf;
            ReportDetailData.ReportOrientation = ReportOrientation.Portrait;
            ReportDetailData.PrintedBy = SessionHelper.SecuritySession.UserProfile.UserId;
        }
        /// <summary>
        /// Builds the procedure parameters in a fixed order. Non-positive ids become 0 and a null
        /// IIR number becomes empty, while org, store location and employee come from the session.
        /// </summary>
        private List<ReportParameter> GetParameters(int rId, int IIRId, string IIRNo, int DepartmentId, string DateOfIncident, int IncidentLocation, int IncidentTypeId, int ReportTypeId)
        {
            List<ReportParameter> parameters = new List<ReportParameter>();
            ReportParameter parameter = null;

            parameter = new ReportParameter();
            parameter.Name = "@rId";
            parameter.Value = rId > 0 ? rId : 0;
            parameter.Type = DbType.Int32;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rIIRId";
            parameter.Value = IIRId > 0 ? IIRId : 0;
            parameter.Type = DbType.Int32;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rIIRNo";
            parameter.Value = IIRNo != null ? IIRNo : "";
            parameter.Type = DbType.String;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rDepartmentId";
            parameter.Value = DepartmentId > 0 ? DepartmentId : 0;
            parameter.Type = DbType.Int32;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rDateOfIncident";
            // The date string is parsed under the current culture and sent as formatted text,
            // where the slashes in the format stand for that culture's date separator; unparsable
            // text throws FormatException.
            parameter.Value = Convert.ToDateTime(DateOfIncident).ToString("yyyy/MM/dd");
            parameter.Type = DbType.DateTime;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rIncidentLocation";
            parameter.Value = IncidentLocation > 0 ? IncidentLocation : 0;
            parameter.Type = DbType.Int32;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rIncidentTypeId";
            parameter.Value = IncidentTypeId > 0 ? IncidentTypeId : 0;
            parameter.Type = DbType.Int32;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rReportTypeId";
            parameter.Value = ReportTypeId > 0 ? ReportTypeId : 0;
            parameter.Type = DbType.Int32;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rOrgId";
            parameter.Value = SessionHelper.SecuritySession.UserProfile.OrgId;
            parameter.Type = DbType.Int32;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rStoreLocationId";
            parameter.Value = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            parameter.Type = DbType.Int32;
            parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rEmployeeId";
            parameter.Value = SessionHelper.SecuritySession.UserProfile.UserSourceId;
            parameter.Type = DbType.Int64;
            parameters.Add(parameter);

            return parameters;
        }
        /// <summary>
        /// Node of the site tree. Label is the shown name, Value is the id as text and Children is
        /// the next level down; unit nodes always get an empty list.
        /// </summary>
        public class DropdownItem
        {
            public string Label { get; set; }
            public string Value { get; set; }
            public List<DropdownItem> Children { get; set; }
        }
    }
}
