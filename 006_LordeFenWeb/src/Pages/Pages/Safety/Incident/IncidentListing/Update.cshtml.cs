/*
 * Backs a Razor page that shows one incident record for editing, with its dropdown lists, dynamic
 * accident-log fields, follow-up entries and per-field visibility rules. It also handles follow-up
 * saves, follow-up deletes and incident deletes. On GET it decodes the incident id, loads the
 * lookups and the incident row into bound properties, then loads the field structure. For
 * non-custom logs it also loads follow-ups and the screen validation flags, and that order matters
 * because follow-ups are looked up by the SourceId the detail load sets. The JSON handlers read
 * loosely typed request bodies and answer with ids, lists or status codes, while OnPostDelete
 * redirects with TempData messages. The connection string and permissions are fixed in the
 * constructor and read through helper objects that are rebuilt on each access.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.Safety;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using IncidentListingBE = LordeFen.Core.Business.Safety.IncidentBE.IncidentListing;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.IncidentListing
{
    /// <summary>
    /// Page state lives in properties that the constructor and the GET or POST handlers fill in for
    /// each request, and the base class receives the injected options and accessor.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options handed to the base class. DBObject, clConnObj, commonFunction and the
        /// CommonUtilityDB instances in the delete handlers all read this value.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;


        /// <summary>
        /// Kept so that commonFunction can pass it, together with the connection string, to each
        /// new CommonFunction.
        /// </summary>
        public readonly IConfiguration Configuration;
        /// <summary>
        /// A new IncidentListingDB is built on every access, so no database helper state carries
        /// over between calls in this class.
        /// </summary>
        public IncidentListingDB DBObject
        {
            get { return new IncidentListingDB(strConnectionString); }
        }
        /// <summary>
        /// ScreenName comes from SetScreenTitle in the constructor. The Allow flags are filled once
        /// by GetPermission, and AllowDelete is the one the delete handlers check.
        /// </summary>
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Set only on the custom-log branch of OnGet; every other path leaves it false.
        /// </summary>
        public bool IsCustomLog { get; set; }

        /// <summary>
        /// Dropdown sources and their selected ids. Each list is filled by LoadDropDown and stays
        /// null when its query returns no rows, because DatasetTolist returns null for an empty
        /// table.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> IncidentTypeList { get; set; }
        [BindProperty]
        public int IncidentTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> PCList { get; set; }
        [BindProperty]
        public int PCId { get; set; }
        [BindProperty]
        public List<SelectListItem> LPList { get; set; }
        [BindProperty]
        public int LPId { get; set; }
        [BindProperty]
        public List<SelectListItem> ShiftList { get; set; }
        [BindProperty]
        public int ShiftId { get; set; }
        [BindProperty]
        public List<SelectListItem> TTList { get; set; }
        [BindProperty]
        public int TTId { get; set; }
        [BindProperty]
        public List<SelectListItem> CauseList { get; set; }
        [BindProperty]
        public int UnitId { get; set; }
        [BindProperty]
        public List<SelectListItem> UnitList { get; set; }
        [BindProperty]
        public List<SelectListItem> FOHCList { get; set; }
        [BindProperty]
        public List<SelectListItem> BSList { get; set; }
        [BindProperty]
        public List<SelectListItem> BPList { get; set; }
        [BindProperty]
        public List<SelectListItem> TOHCList { get; set; }
        [BindProperty]
        public List<SelectListItem> PPEList { get; set; }
        /// <summary>
        /// Dates and times are kept as strings. GetDetailTabData writes dates as dd/MM/yyyy and
        /// times through plain ToString.
        /// </summary>
        [BindProperty]
        public string IncidentTime { get; set; }
        [BindProperty]
        public string FollowUpTime { get; set; }
        [BindProperty]
        public string ReportingTime { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        /// <summary>
        /// NAEI, TGR and AWA receive the NatureAndExtant, TreatmentRemark and ActivityWAccident
        /// values of the loaded incident.
        /// </summary>
        [BindProperty]
        public string NAEI { get; set; }
        [BindProperty]
        public string TGR { get; set; }
        [BindProperty]
        public string AWA { get; set; }
        [BindProperty]
        public string Incidentdate { get; set; }
        [BindProperty]
        public string FollowUpdate { get; set; }
        [BindProperty]
        public string ReportingDate { get; set; }
        [BindProperty]
        public string IncidentPlace { get; set; }
        [BindProperty]
        public string IncidentType { get; set; }
        /// <summary>
        /// FurtherActionId holds -1 instead of 0 when the stored value is 0; see GetDetailTabData.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> FurtherAction { get; set; }
        [BindProperty]
        public int FurtherActionId { get; set; }
        [BindProperty]
        public int TOHC { get; set; }
        [BindProperty]
        public int FOHC { get; set; }
        [BindProperty]
        public int Cause { get; set; }
        /// <summary>
        /// Holds BodyPartIds as one string, unlike the single int selections around it.
        /// </summary>
        [BindProperty]
        public string BPIds { get; set; }
        [BindProperty]
        public int BSId { get; set; }
        /// <summary>
        /// 1 when PPE was used and 0 when the injury was avoided by PPE; when neither flag is set
        /// the value is left as it was.
        /// </summary>
        [BindProperty]
        public int PPEId { get; set; }
        /// <summary>
        /// Filled from the loaded row on GET. On POST it holds whatever the form posts, and
        /// OnPostDelete builds its redirect from it.
        /// </summary>
        [BindProperty]
        public long Id { get; set; }
        [BindProperty]
        public long FollowupId { get; set; }
        /// <summary>
        /// Copied from the incident row. GetAvailableFollowUpDetails uses it as the accident log id
        /// when it looks up follow-ups.
        /// </summary>
        [BindProperty]
        public long SourceId { get; set; }
        [BindProperty]
        public long EmpId { get; set; }
        /// <summary>
        /// EmpCode is read by OnPostDelete for its audit text, which falls back to the numeric id
        /// when no code was posted.
        /// </summary>
        [BindProperty]
        public string EmpCode { get; set; }
        [BindProperty]
        public string EmpName { get; set; }
        [BindProperty]
        public string FRemark { get; set; }
        [BindProperty]
        public string TTR { get; set; }
        [BindProperty]
        public string LOT { get; set; }
        [BindProperty]
        public string PresentFindings { get; set; }
        [BindProperty]
        public string MobNumber { get; set; }
        [BindProperty]
        public string Address { get; set; }
        [BindProperty]
        public string ConsDoc { get; set; }
        /// <summary>
        /// Not bound. It is rebuilt on each GET by getavilablefields or getavilablecustomfields, in
        /// FieldOrder order.
        /// </summary>
        public List<GetSelectList> AccidentList { get; set; }
        /// <summary>
        /// Organisation id captured from the session in the constructor. AssignScreenValidation
        /// passes it on, while LoadDropDown and the handlers read the session directly.
        /// </summary>
        public int cOrgId { get; set; }

        /// <summary>
        /// Each field named in the screen validation data has an IsButtonVisibility and IsMandatory
        /// pair, and AssignScreenValidation sets both. On the custom-log GET path that method is
        /// skipped, so every pair stays false.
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

        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception from these steps is only logged. The page then goes on with whatever
            // the failed step left: a null or default connection string, screen name or permission
            // flags.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                Configuration = configuration;
                cOrgId = SecuritySession.UserProfile.OrgId;
                // SetScreenTitle needs the connection string just assigned, so these two lines
                // must keep this order.
                ScreenName = SetScreenTitle((int)SafetyScreenId.Incident.IncidentListing, strConnectionString);
                // Permissions are read once here, before any handler runs, so OnPostDelete and
                // OnPostDeleteFollowup can test AllowDelete without looking it up again.
                GetPermission();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Like DBObject, clConnObj and commonFunction build a fresh helper on every access, each
        /// from the current strConnectionString.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        /// <summary>
        /// Asks SecurityHelper for create, update and delete rights on the incident listing task.
        /// Within this class, only AllowDelete gates any action.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Incident.IncidentListing, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Incident.IncidentListing, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Incident.IncidentListing, PermissionType.Delete);

        }
        /// <summary>
        /// incidentid arrives encoded and is decoded to a long. If the decoded text is not a
        /// number, the exception is logged, TempData gets an error message, and the page renders
        /// with whatever had already loaded.
        /// </summary>
        public async Task OnGet(string incidentid, int causeId = 0, bool isCustomLog = false)
        {
            try
            {
                long _id = Convert.ToInt64(LordeFen.Core.Common.Common.Decode(incidentid));

                // Custom logs load only the detail row and the field set for the given causeId,
                // then return. Follow-ups and screen validation are not loaded, so all visibility
                // and mandatory flags remain false.
                if (isCustomLog)
                {
                    await GetDetailTabData(_id, isCustomLog);
                    await getavilablecustomfields(_id, causeId);
                    IsCustomLog = isCustomLog;
                    return;
                }

                // GetDetailTabData sets SourceId, which GetAvailableFollowUpDetails then uses to
                // find follow-ups. Swapping the two calls would query follow-ups with SourceId 0.
                await GetDetailTabData(_id, isCustomLog);
                // Non-custom logs always get the field set whose CauseId is null or 0.
                await getavilablefields(_id);
                GetAvailableFollowUpDetails(_id);
                await AssignScreenValidation();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        private async Task AssignScreenValidation()
        {
            var result = await GetScreenValidationList(cOrgId);
            if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
            {
                var dt = result.Tables[0];

                // Rows without a ScreenId or FieldName are dropped, and the rest are grouped by
                // trimmed FieldName. Only the first row of each group counts, and a null IsShow or
                // IsMandatory reads as false. For example, rows "Unit " with IsShow 1 and "Unit"
                // with IsShow 0 both key to "Unit" and give IsShow true.
                var validationGroups = dt.AsEnumerable()
                    .Where(row => row["ScreenId"] != DBNull.Value && row["FieldName"] != DBNull.Value)
                    .GroupBy(row => row["FieldName"].ToString().Trim())
                    .ToDictionary(
                        g => g.Key,  
                        g => new
                        {
                            IsShow = g.First()["IsShow"] != DBNull.Value && Convert.ToBoolean(g.First()["IsShow"]),
                            IsMandatory = g.First()["IsMandatory"] != DBNull.Value && Convert.ToBoolean(g.First()["IsMandatory"])
                        });


                // Each lookup uses an exact, case-sensitive key. A field missing from the data, or
                // spelled differently, gets false for both visibility and mandatory.
                IsButtonVisibilityIncidentDate = validationGroups.ContainsKey("Incident Date") ? validationGroups["Incident Date"].IsShow : false;
                IsMandatoryIncidentDate = validationGroups.ContainsKey("Incident Date") ? validationGroups["Incident Date"].IsMandatory : false;

                IsButtonVisibilityIncidentTime = validationGroups.ContainsKey("Incident Time") ? validationGroups["Incident Time"].IsShow : false;
                IsMandatoryIncidentTime = validationGroups.ContainsKey("Incident Time") ? validationGroups["Incident Time"].IsMandatory : false;

                IsButtonVisibilityReportingDate = validationGroups.ContainsKey("Reporting Date") ? validationGroups["Reporting Date"].IsShow : false;
                IsMandatoryReportingDate = validationGroups.ContainsKey("Reporting Date") ? validationGroups["Reporting Date"].IsMandatory : false;

                IsButtonVisibilityReportingTime = validationGroups.ContainsKey("Reporting Time") ? validationGroups["Reporting Time"].IsShow : false;
                IsMandatoryReportingTime = validationGroups.ContainsKey("Reporting Time") ? validationGroups["Reporting Time"].IsMandatory : false;

                IsButtonVisibilityUnit = validationGroups.ContainsKey("Unit") ? validationGroups["Unit"].IsShow : false;
                IsMandatoryUnit = validationGroups.ContainsKey("Unit") ? validationGroups["Unit"].IsMandatory : false;

                IsButtonVisibilityPlaceOfIncident = validationGroups.ContainsKey("Place of Incident") ? validationGroups["Place of Incident"].IsShow : false;
                IsMandatoryPlaceOfIncident = validationGroups.ContainsKey("Place of Incident") ? validationGroups["Place of Incident"].IsMandatory : false;

                IsButtonVisibilityIncidentRemark = validationGroups.ContainsKey("Incident Remark") ? validationGroups["Incident Remark"].IsShow : false;
                IsMandatoryIncidentRemark = validationGroups.ContainsKey("Incident Remark") ? validationGroups["Incident Remark"].IsMandatory : false;

                IsButtonVisibilityNatureAndExtentOfInjury = validationGroups.ContainsKey("Nature And Extent Of Injury") ? validationGroups["Nature And Extent Of Injury"].IsShow : false;
                IsMandatoryNatureAndExtentOfInjury = validationGroups.ContainsKey("Nature And Extent Of Injury") ? validationGroups["Nature And Extent Of Injury"].IsMandatory : false;

                IsButtonVisibilityActivityWhileAccident = validationGroups.ContainsKey("Activity While Accident") ? validationGroups["Activity While Accident"].IsShow : false;
                IsMandatoryActivityWhileAccident = validationGroups.ContainsKey("Activity While Accident") ? validationGroups["Activity While Accident"].IsMandatory : false;

                IsButtonVisibilityPPEUsed = validationGroups.ContainsKey("PPE Used") ? validationGroups["PPE Used"].IsShow : false;
                IsMandatoryPPEUsed = validationGroups.ContainsKey("PPE Used") ? validationGroups["PPE Used"].IsMandatory : false;

                IsButtonVisibilityTransportationToOHC = validationGroups.ContainsKey("Transportation To OHC") ? validationGroups["Transportation To OHC"].IsShow : false;
                IsMandatoryTransportationToOHC = validationGroups.ContainsKey("Transportation To OHC") ? validationGroups["Transportation To OHC"].IsMandatory : false;

                IsButtonVisibilityTransportationFromOHC = validationGroups.ContainsKey("Transportation From OHC") ? validationGroups["Transportation From OHC"].IsShow : false;
                IsMandatoryTransportationFromOHC = validationGroups.ContainsKey("Transportation From OHC") ? validationGroups["Transportation From OHC"].IsMandatory : false;

                IsButtonVisibilityCause = validationGroups.ContainsKey("Cause") ? validationGroups["Cause"].IsShow : false;
                IsMandatoryCause = validationGroups.ContainsKey("Cause") ? validationGroups["Cause"].IsMandatory : false;

                IsButtonVisibilityBodyPart = validationGroups.ContainsKey("Body Part") ? validationGroups["Body Part"].IsShow : false;
                IsMandatoryBodyPart = validationGroups.ContainsKey("Body Part") ? validationGroups["Body Part"].IsMandatory : false;

                IsButtonVisibilityBodySide = validationGroups.ContainsKey("Body Side") ? validationGroups["Body Side"].IsShow : false;
                IsMandatoryBodySide = validationGroups.ContainsKey("Body Side") ? validationGroups["Body Side"].IsMandatory : false;

                IsButtonVisibilityIncidentType = validationGroups.ContainsKey("Incident Type") ? validationGroups["Incident Type"].IsShow : false;
                IsMandatoryIncidentType = validationGroups.ContainsKey("Incident Type") ? validationGroups["Incident Type"].IsMandatory : false;

                IsButtonVisibilityLegalPoint = validationGroups.ContainsKey("Legal Point") ? validationGroups["Legal Point"].IsShow : false;
                IsMandatoryLegalPoint = validationGroups.ContainsKey("Legal Point") ? validationGroups["Legal Point"].IsMandatory : false;

                IsButtonVisibilityShift = validationGroups.ContainsKey("Shift") ? validationGroups["Shift"].IsShow : false;
                IsMandatoryShift = validationGroups.ContainsKey("Shift") ? validationGroups["Shift"].IsMandatory : false;

                IsButtonVisibilityFurtherAction = validationGroups.ContainsKey("Further Action") ? validationGroups["Further Action"].IsShow : false;
                IsMandatoryFurtherAction = validationGroups.ContainsKey("Further Action") ? validationGroups["Further Action"].IsMandatory : false;

                IsButtonVisibilityTreatmentType = validationGroups.ContainsKey("Treatment Type") ? validationGroups["Treatment Type"].IsShow : false;
                IsMandatoryTreatmentType = validationGroups.ContainsKey("Treatment Type") ? validationGroups["Treatment Type"].IsMandatory : false;

                IsButtonVisibilityTreatmentGivenRemark = validationGroups.ContainsKey("Treatment Given - Remark") ? validationGroups["Treatment Given - Remark"].IsShow : false;
                IsMandatoryTreatmentGivenRemark = validationGroups.ContainsKey("Treatment Given - Remark") ? validationGroups["Treatment Given - Remark"].IsMandatory : false;
            }
            else
            {
                // With no validation rows at all, every field is hidden and optional.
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
        /// Loads the dropdown lists first, then fetches the incident filtered by id and by the
        /// user's store location. Only the first row is used. With no rows, every bound property
        /// keeps its default, so SourceId stays 0 for the follow-up lookup.
        /// </summary>
        public async Task GetDetailTabData(long _id, bool isCustomLog = false)
        {
            IncidentListingBE IncidentLogListData = new IncidentListingBE();

            await LoadDropDown();

            IncidentLogListData.Id = _id;
            IncidentLogListData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

            var _List = DBObject.GetIncidentList(IncidentLogListData, isCustomLog);

            if (_List.Count >= 1)
            {
                Id = _List[0].Id;
                SourceId = _List[0].SourceId;
                EmpCode = _List[0].EmployeeCode.ToString();
                EmpName = _List[0].EmployeeName.ToString();
                // EmployeeId goes through ToString and long.Parse, so any value whose text is a
                // valid long is accepted and anything else throws into OnGet's catch.
                EmpId = long.Parse(_List[0].EmployeeId.ToString());
                // dd/MM/yyyy gives a two-digit day, a two-digit month and a four-digit year, with
                // leading zeros.
                Incidentdate = _List[0].IncidentDate.ToString("dd/MM/yyyy");
                IncidentTime = _List[0].IncidentTime.ToString();
                ReportingDate = _List[0].ReportingDate.ToString("dd/MM/yyyy");
                ReportingTime = _List[0].ReportingTime.ToString();
                IncidentPlace = _List[0].PlaceofIncident.ToString();
                Remark = _List[0].IncidentRemark.ToString();
                NAEI = _List[0].NatureAndExtant.ToString();
                TGR = _List[0].TreatmentRemark.ToString();
                AWA = _List[0].ActivityWAccident.ToString();
                // IsPPEUsed wins when both flags are set. When neither is set PPEId is left as it
                // was, which on a fresh GET is 0, the same value as the avoided-by-PPE case.
                if (_List[0].IsPPEUsed)
                {
                    PPEId = 1;
                }
                else if (_List[0].IsAvoidedByPPE)
                {
                    PPEId = 0;
                }
                BSId = _List[0].BodySideId;
                TTId = _List[0].TreatmentType;
                TOHC = _List[0].TransportationToOhcId;
                FOHC = _List[0].TransportationFromOhcId;
                Cause = _List[0].CauseId;
                BPIds = _List[0].BodyPartIds;
                IncidentTypeId = _List[0].IncidentTypeId;
                LPId = _List[0].LegalPointId;
                ShiftId = _List[0].ShiftId;
                // A stored FurtherActionId of 0 becomes -1; any other id passes through unchanged.
                FurtherActionId = _List[0].FurtherActionId == 0 ? -1 : _List[0].FurtherActionId;
                // The unit selection is the employee's company id, which matches UnitList because
                // LoadDropDown builds that list from the employee company master.
                UnitId = _List[0].EmployeeCompanyId;
            }
        }
        /// <summary>
        /// Passes both the incident id and SourceId, so it depends on GetDetailTabData having run
        /// first. The loaded rows end up in FollowupList and the returned list is not used here.
        /// </summary>
        public void GetAvailableFollowUpDetails(long _id)
        {
            var FollowUpListData = new IncidentListingBE();

            FollowUpListData.IncidentId = _id;
            FollowUpListData.AcidentLogId = SourceId;
            LoadFollowUpData(FollowUpListData);

        }
        public async Task LoadDropDown()
        {
            try
            {
                bool IsObsolete = false;

                // The eleven SELECTs form one batch, so a single round trip returns eleven result
                // sets in statement order. The table indexes below depend on that order, so
                // inserting or moving a statement shifts every later list.
                string query = string.Empty;

                query += @"select Id,Title from sSafety.tTransportationOHCMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId";

                query += @" select Id,Title from sSafety.tCauseMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId";

                query += @" select Id,Title from sSafety.tBodyPartMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId";

                // Incident type entries show Title and Section joined by " - ".
                query += @" select Id,Title + ' - ' + Section as Title from sSafety.tIncidentTypeMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId";

                query += @" select Id,Title from sSafety.tLegalPointMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId";

                query += @" select Id,Title from sSafety.tShiftMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId";

                query += @" select Id,Title from sSafety.tFurtherActionMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId";

                // The last four lookups are filtered only by IsObsolete, not by organisation, so
                // every organisation gets the same rows.
                query += @" select Id,Title from sSafety.tBodySideMaster where IsObsolete = @rIsObsolete";

                query += @" select Id,Title from sSafety.tPatientConditionMaster where IsObsolete = @rIsObsolete";


                query += @" select Id,Title from sSafety.tTreatmentTypeMaster where IsObsolete = @rIsObsolete";

                query += @" select Id,Title from sHrm.tEmployeeCompanyMaster where IsObsolete = @rIsObsolete";



                // The false IsObsolete flag is sent as the string "False" for a bit parameter.
                // Both parameters are shared by every statement that names them.
                SqlParameter[] sqlParameter =
                {
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())

                        };

                var ds = await clConnObj.getDataSetAsync(query, System.Data.CommandType.Text, sqlParameter);

                // This check only confirms that at least one table came back. If fewer than eleven
                // arrive, the first missing index throws, the lists assigned before it keep their
                // values, and the error is only logged.
                if (ds != null && ds.Tables.Count > 0)
                {



                    // Transportation to and from OHC both come from the first result set, and each
                    // gets its own list instance.
                    TOHCList = DatasetTolist(ds.Tables[0]);
                    FOHCList = DatasetTolist(ds.Tables[0]);
                    CauseList = DatasetTolist(ds.Tables[1]);
                    BPList = DatasetTolist(ds.Tables[2]);
                    IncidentTypeList = DatasetTolist(ds.Tables[3]);
                    LPList = DatasetTolist(ds.Tables[4]);
                    ShiftList = DatasetTolist(ds.Tables[5]);
                    FurtherAction = DatasetTolist(ds.Tables[6]);
                    BSList = DatasetTolist(ds.Tables[7]);
                    PCList = DatasetTolist(ds.Tables[8]);

                    TTList = DatasetTolist(ds.Tables[9]);
                    UnitList = DatasetTolist(ds.Tables[10]);

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Maps the Id and Title columns to dropdown values and text. Returns null, not an empty
        /// list, for a null or empty table, and also returns null if the mapping throws, for
        /// example when a column is missing.
        /// </summary>
        public List<SelectListItem> DatasetTolist(DataTable dt)
        {
            List<SelectListItem> lstSelectListitem = null;
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    lstSelectListitem = dt.AsEnumerable()
                            .Select(r => new SelectListItem
                            {
                                Value = r["Id"].ToString(),
                                Text = r["Title"].ToString(),
                            }).ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return lstSelectListitem;

        }
        /// <summary>
        /// Holds the last list built by LoadFollowUpData. The page reads it after GET, and
        /// OnPostGetFollowups returns it as JSON.
        /// </summary>
        public List<GetFollowups> FollowupList { get; set; }
        /// <summary>
        /// Fetches follow-ups for the given criteria and projects each into a GetFollowups row,
        /// formatting the date as dd/MM/yyyy and copying the other values. The same list is stored
        /// and returned, and an exception from the query reaches the caller.
        /// </summary>
        public List<GetFollowups> LoadFollowUpData(IncidentListingBE FollowUpListData)
        {
            var _List = DBObject.GetFollowUpList(FollowUpListData);

            FollowupList = _List.Select(m => new GetFollowups
            {
                Id = m.Id,
                Address = m.Address,
                ConsDoc = m.ConsultingDoctor,
                FDate = m.FollowUpDate.ToString("dd/MM/yyyy"),
                FRemark = m.Remark,
                FTime = m.FollowUpTime,
                LOT = m.LineOfTreatment,
                MobNumber = m.MobileNo,
                PCId = m.PatientConditionId,
                PresentFindings = m.PresentFindings,
                TTR = m.TimeToResume,

            })
            .ToList();

            return FollowupList;

        }
        /// <summary>
        /// For a saved incident (id above 0), each structure field whose CauseId is null or 0 is
        /// left-joined by FieldName to this log's non-obsolete responses. A field with no response
        /// comes back with an empty FieldRemark. The response text goes to FieldRemark and the
        /// structure's own FieldRemark goes to AccidentFieldResponse.
        /// </summary>
        public async Task getavilablefields(long id)
        {
            if (id > 0)
            {
                string query = @"select isnull(FR.FieldRemark, '') as FieldRemark,isnull(INS.FieldRemark, '') as AccidentFieldResponse, isnull(INS.FieldList, '') as FieldList,isnull(INS.FieldTypeId, 0) as FieldTypeId, Id,FieldOrder,FieldName from sSafety.tAccidentLogStructure INS ";
                // If a log holds more than one live response with the same FieldName, the join
                // returns that structure field once per response.
                query += @" left join (select AccidentLogId,FieldName,FieldRemark from sSafety.tAccidentlogFieldResponse where AccidentLogId = " + id + " and Isnull(IsObsolete, 0) = 0) FR on INS.FieldName = FR.FieldName";
                query += @" Where Isnull(InS.CauseId, 0) = 0 ORDER BY FieldOrder";
                AccidentList = (await clConnObj.ExecuteSQLAsync<GetSelectList>(query)).ToList();
            }
            else
            {
                // For an id of 0 or below, all non-obsolete structure fields are returned with
                // empty remarks, and this branch has no CauseId condition.
                string query = @"select '' as FieldRemark, '' as AccidentFieldResponse, isnull(FieldList, '') as FieldList,isnull(FieldTypeId, 0) as FieldTypeId, Id,FieldOrder,FieldName from sSafety.tAccidentLogStructure Where Isnull(IsObsolete, 0) = 0 ORDER BY FieldOrder";
                AccidentList = (await clConnObj.ExecuteSQLAsync<GetSelectList>(query)).ToList();
            }
        }
        /// <summary>
        /// Same shape as getavilablefields, but keeps only structure rows whose CauseId, with null
        /// read as 0, equals causeId. A causeId of 0 therefore gives the same saved-incident result
        /// as getavilablefields.
        /// </summary>
        public async Task getavilablecustomfields(long id, int causeId)
        {
            if (id > 0)
            {
                string query = @"select isnull(FR.FieldRemark, '') as FieldRemark,isnull(INS.FieldRemark, '') as AccidentFieldResponse, isnull(INS.FieldList, '') as FieldList,isnull(INS.FieldTypeId, 0) as FieldTypeId, Id,FieldOrder,FieldName from sSafety.tAccidentLogStructure INS ";
                query += @" left join (select AccidentLogId,FieldName,FieldRemark from sSafety.tAccidentlogFieldResponse where AccidentLogId = " + id + " and Isnull(IsObsolete, 0) = 0) FR on INS.FieldName = FR.FieldName";
                query += @" Where Isnull(InS.CauseId, 0) = " + causeId + " ORDER BY FieldOrder";
                AccidentList = (await clConnObj.ExecuteSQLAsync<GetSelectList>(query)).ToList();
            }
            else
            {
                // Here the new-incident branch filters by causeId as well as by IsObsolete.
                string query = @"select '' as FieldRemark, '' as AccidentFieldResponse, isnull(FieldList, '') as FieldList,isnull(FieldTypeId, 0) as FieldTypeId, Id,FieldOrder,FieldName from sSafety.tAccidentLogStructure Where Isnull(IsObsolete, 0) = 0 AND Isnull(CauseId, 0) = " + causeId + " ORDER BY FieldOrder";
                AccidentList = (await clConnObj.ExecuteSQLAsync<GetSelectList>(query)).ToList();
            }
        }
        /// <summary>
        /// Reads the JSON body through a dynamic JObject. Every key read below must be present,
        /// because .Value on a missing key throws. Any such failure, or a bad number or date, is
        /// logged and answered with 0.
        /// </summary>
        public JsonResult OnPostSaveFollowUp([FromBody] object _str)
        {
            try
            {
                dynamic _data = JObject.Parse(_str.ToString());
                long result = 0;
                IncidentListingBE FollowUpListData = new IncidentListingBE();

                // The IncidentId from the body is stored as the accident log id.
                FollowUpListData.AcidentLogId = long.Parse(_data.IncidentId.Value.ToString());

                FollowUpListData.OrgId = SecuritySession.UserProfile.OrgId;
                FollowUpListData.FollowUpTime = _data.time.Value.ToString();
                // DateTime.Parse uses the server's current culture, so the day and month order of
                // the posted text must match that culture.
                FollowUpListData.FollowUpDate = DateTime.Parse(_data.Followupdate.Value.ToString());
                FollowUpListData.ConsultingDoctor = _data.ConsultDoc.Value.ToString();
                FollowUpListData.Address = _data.Address.Value.ToString();
                FollowUpListData.MobileNo = _data.Mobile.Value.ToString();
                FollowUpListData.PresentFindings = _data.PresentFinding.Value.ToString();
                FollowUpListData.PatientConditionId = int.Parse(_data.PC.Value.ToString());
                FollowUpListData.LineOfTreatment = _data.LOT.Value.ToString();
                FollowUpListData.TimeToResume = _data.TTR.Value.ToString();
                FollowUpListData.Remark = _data.Remark.Value.ToString();
                FollowUpListData.CreatedUserId = SecuritySession.UserProfile.UserId;
                FollowUpListData.UpdatedUserId = SecuritySession.UserProfile.UserId;

                // The Id from the body goes to CreateAccidentFollowUp along with the organisation
                // and both user ids, and the handler returns whatever number that call gives back.
                FollowUpListData.Id = Convert.ToInt64(_data.Id.Value.ToString());

                result = DBObject.CreateAccidentFollowUp(FollowUpListData);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Unlike the GET path, the posted incidentid is used as both the incident id and the
        /// accident log id. The result is the follow-up list, or the string "error" on failure, so
        /// callers must tell a list from a string.
        /// </summary>
        public JsonResult OnPostGetFollowups([FromBody] object _str)
        {
            try
            {
                dynamic _data = JObject.Parse(_str.ToString());
                long _incidentid = long.Parse(_data.incidentid.Value.ToString());

                IncidentListingBE FollowUpListData = new IncidentListingBE();

                FollowUpListData.IncidentId = _incidentid;
                FollowUpListData.AcidentLogId = _incidentid;

                var _Result = LoadFollowUpData(FollowUpListData);

                return new JsonResult(_Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("error");
            }
        }
        public async Task<JsonResult> OnPostDeleteFollowup([FromBody] object _str)
        {
            try
            {
                dynamic _data = JObject.Parse(_str.ToString());

                // The permission check comes after parsing, so an unparseable body is logged and
                // returns 0 whether or not the user may delete.
                if (!AllowDelete) return new JsonResult(0);
                long followid = long.Parse(_data.followid.Value.ToString());


                // This local DBObject hides the page's DBObject property for the rest of the
                // method.
                LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB DBObject = new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);

                int ReturnCode = 0;

                // The code from DeleteRecord is sent back to the caller unchanged.
                ReturnCode = await DBObject.DeleteRecord(SecuritySession.UserProfile.OrgId, followid, "sExamination.tAccidentLogFollowup");

                // An audit entry is written for every attempt that reaches this point, whatever
                // code the delete produced.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Incident.IncidentListing, "Delete"
                    , 0, "followupid -" + followid, (int)TaskId.Incident.IncidentListing, (int)LordeFen.Infrastructure.Helper.Common.EntityTypeEnum.OHLog, false, false, null);

                return new JsonResult(ReturnCode);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }



        public async Task<IActionResult> OnPostDelete(string incidentid, bool isCustomLog = false)
        {
            try
            {
                // Without delete rights the user is sent back to the Update page with a generic
                // error. The redirect uses the bound Id, which is 0 when the form did not post it.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Error on loading data";
                    return RedirectToPage("./Update", "", new { incidentid = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                }
                // The posted incidentid, not the bound Id, decides which record is deleted.
                long _Id = long.Parse(LordeFen.Core.Common.Common.Decode(incidentid));

                LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB DBObject = new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);

                int ReturnCode = 0;

                // Custom logs and regular accident logs live in different tables, and isCustomLog
                // picks the table.
                if (isCustomLog)
                {
                    ReturnCode = await DBObject.DeleteRecord(SecuritySession.UserProfile.OrgId, _Id, "sExamination.tCustomIncident");
                }
                else
                {
                    ReturnCode = await DBObject.DeleteRecord(SecuritySession.UserProfile.OrgId, _Id, "sExamination.tAccidentLog");
                }

                // A code of 1 means deleted: write the audit entry, set the success message and go
                // to the index. A code of 0 gives a generic error and -101 gives the
                // referenced-record message. Any other code sets no message. All of these except 1
                // fall through to the Update redirect.
                switch (ReturnCode)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data"; break;
                    case 1:
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Incident.IncidentListing, "Delete"
                  , 0, EmpCode != null ? EmpCode : _Id.ToString(), (int)TaskId.Incident.IncidentListing, (int)LordeFen.Infrastructure.Helper.Common.EntityTypeEnum.OHLog, false, false, null);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Index");
                    case -101:
                        TempData["ErrorMessage"] = "Referred record cannot be Deleted"; break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            // Every path except a successful delete ends here. The route values carry only the
            // encoded Id, so isCustomLog falls back to false when the page reopens.
            return RedirectToPage("./Update", "", new { incidentid = LordeFen.Core.Common.Common.Encode(Id.ToString()) });




        }

        /// <summary>
        /// Converts the incident listing screen enum to its int id and asks CommonFunction for that
        /// screen's validation DataSet. AssignScreenValidation reads only the first table.
        /// </summary>
        public async Task<DataSet> GetScreenValidationList(int OrgId)
        {
            int screenId = Convert.ToInt32(SafetyScreenId.Incident.IncidentListing);
            var validationList = await commonFunction.GetScreenValidationList(screenId, OrgId);
            return validationList;
        }

        /// <summary>
        /// Row shape for follow-ups shown on the page and returned by OnPostGetFollowups. FDate is
        /// already formatted, and FTime is copied as stored.
        /// </summary>
        public class GetFollowups
        {
            public string FRemark { get; set; }
            public string TTR { get; set; }
            public string LOT { get; set; }
            public string PresentFindings { get; set; }
            public string MobNumber { get; set; }
            public string Address { get; set; }
            public string ConsDoc { get; set; }
            public int PCId { get; set; }
            public long Id { get; set; }
            public string FTime { get; set; }
            public string FDate { get; set; }
        }


        /// <summary>
        /// Row shape filled by ExecuteSQLAsync from the field-structure queries. FieldGroup,
        /// AccidentFieldResponseArr, FurtherAction and IsMandatory are not among the columns those
        /// queries select.
        /// </summary>
        public class GetSelectList
        {
            public string FieldRemark { get; set; }
            public int FieldTypeId { get; set; }

            public long Id { get; set; }
            public string FieldList { get; set; }
            public string FieldGroup { get; set; }
            public string FieldOrder { get; set; }
            public string AccidentFieldResponse { get; set; }
            public string[] AccidentFieldResponseArr { get; set; }
            public string FurtherAction { get; set; }
            public bool IsMandatory { get; set; }

        }
    }
}
