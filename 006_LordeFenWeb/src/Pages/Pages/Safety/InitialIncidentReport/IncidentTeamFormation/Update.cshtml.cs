/*
 * Backs the page that shows, saves and deletes the team formation for one incident: the team
 * leader, team members, reviewers, escalation point and expert details. OnGet works out the
 * incident id and access type from encoded query values, or from the session when those are
 * missing. It stores both back in the session, loads the formation record with its detail and
 * reviewer lists, and then computes edit and delete rights. The lookup handlers answer AJAX calls
 * with JSON. The save handler hands the raw JSON body to a shared save routine and then raises an
 * alert. The delete handler removes the record, writes an audit entry and redirects. Permission
 * checks in every handler read the access type held in the session.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation
{
    public class UpdateModel : PageModel
    {
        #region Definition
        public readonly IConfiguration Configuration;
        public IOptions<AppSettings> _appSettings;
        public readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read of this property, like the three below it, builds a new instance from the
        /// injected connection strings, so no instance is shared between calls.
        /// </summary>
        private InitialIncidentTeamFormationDB _InitialIncidentTeamFormationDB => new InitialIncidentTeamFormationDB(strConnectionString);
        private CommonIncidentTeamFormation _CommonIncidentTeamFormation => new CommonIncidentTeamFormation(strConnectionString);
        private InitialIncidentLogDB InitialIncidentLog => new InitialIncidentLogDB(strConnectionString);
        private LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationClient => new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, Configuration, _appSettings);
        #endregion
        /// <summary>
        /// Keeps the configuration and connection strings that the per-access factories above read
        /// on every use.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            ScreenName = "Incident Team Formation";
            Configuration = configuration;
            strConnectionString = _strConnectionString;
        }

        #region Properties
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Holds the Id of the formation record; OnGet sets it from the loaded record and
        /// OnPostDelete sets it to the decoded record id.
        /// </summary>
        [BindProperty]
        public int HdnId { get; set; }

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public int IncidentId { get; set; }

        [BindProperty]
        public string IncidentNo { get; set; }

        /// <summary>
        /// Carries the access type through the page; OnGet copies any positive value into the
        /// session.
        /// </summary>
        [BindProperty]
        public int hdnAccessTypeId { get; set; }

        [BindProperty]
        public string ExpertDetail { get; set; }

        [BindProperty]
        public string CFTLeaderEmployeeCode { get; set; }

        [BindProperty]
        public string CFTLeaderDepartmentName { get; set; }

        [BindProperty]
        public long CFTLeaderEmployeeId { get; set; }

        [BindProperty]
        public int CFTLeaderDepartmentId { get; set; }

        [BindProperty]
        public int CFTLeaderCompanyId { get; set; }

        [BindProperty]
        public int CFTLeaderLocationId { get; set; }

        [BindProperty]
        public string CFTLeaderEmployeeName { get; set; }

        [BindProperty]
        public string TeamMembersEmployeeCode { get; set; }

        [BindProperty]
        public long TeamMembersEmployeeId { get; set; }

        [BindProperty]
        public int TeamMembersDepartmentId { get; set; }

        [BindProperty]
        public string TeamMembersDepartmentName { get; set; }

        [BindProperty]
        public int TeamMembersCompanyId { get; set; }

        [BindProperty]
        public int TeamMembersLocationId { get; set; }

        [BindProperty]
        public string TeamMembersEmployeeName { get; set; }

        [BindProperty]
        public string ReviewersEmployeeCode { get; set; }

        [BindProperty]
        public long ReviewersEmployeeId { get; set; }

        [BindProperty]
        public int ReviewersDepartmentId { get; set; }

        [BindProperty]
        public string ReviewersDepartmentName { get; set; }

        [BindProperty]
        public int ReviewersCompanyId { get; set; }

        [BindProperty]
        public int ReviewersLocationId { get; set; }

        [BindProperty]
        public string ReviewersEmployeeName { get; set; }

        [BindProperty]
        public string EscalationPointEmployeeId { get; set; }

        [BindProperty]
        public string EscalationPointEmployeeName { get; set; }

        [BindProperty]
        public string EscalationPointEmployeeCode { get; set; }

        /// <summary>
        /// Filled in OnGet from the formation record's Id; OnGet replaces null with an empty list
        /// so the view always has a list to loop over.
        /// </summary>
        [BindProperty]
        public List<InitialTeamFormationDetail> InitialTeamFormationDetailsList { get; set; }

        [BindProperty]
        public List<InitialTeamFormationReviewer> InitialTeamFormationReviewerList { get; set; }
        #endregion

        #region Private Method
        /// <summary>
        /// Reads D1 update and delete rights for the access type held in the session. OnGet calls
        /// it only after refreshing that session value and the safety permissions; the POST
        /// handlers rely on whatever the session already holds.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D1, PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D1, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
        }
        #endregion

        #region Public Method
        public async Task<IActionResult> OnGet(string id, string accesstype)
        {
            try
            {
                int? OrgId = SecuritySession.UserProfile.OrgId;

                // Both values arrive encoded; either may decode to an empty string when the page
                // is opened without query values.
                id = LordeFen.Core.Common.Common.Decode(id);
                accesstype = LordeFen.Core.Common.Common.Decode(accesstype);
                // Redirects to the incident log only when both values are empty and no incident
                // log session is active; if either value is present the method carries on.
                if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(accesstype) && !InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                //if coming from incident log than do below else not.
                if (LordeFen.Core.Common.Common.CheckNullInt(id) == 0)
                {
                    // When CheckNullInt gives zero for the decoded id, the id last stored in the
                    // session is used instead; the access type below falls back the same way.
                    id = InitialIncidentLogSession.IncidentLog_Id.ToString();
                }

                if (LordeFen.Core.Common.Common.CheckNullInt(accesstype) == 0)
                {
                    accesstype = InitialIncidentLogSession.IncidentLog_AccessType.ToString();
                }
                // Convert.ToInt32 throws on non-numeric text, which lands in the catch below and
                // still renders the page with an error message.
                IncidentId = Convert.ToInt32(id);
                // Data loads only for a positive id; otherwise the lists stay null and are
                // replaced with empty lists further down.
                if (LordeFen.Core.Common.Common.CheckNullInt(id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {                    
                    // Storing the id lets later requests without an id fall back to this incident.
                    InitialIncidentLogSession.IncidentLog_Id = IncidentId;
                    var obj = new InitialIncidentTeamFormation
                    {
                        IncidentId = Convert.ToInt32(id)
                    };

                    // When the call returns null, the bound fields keep their defaults and HdnId
                    // stays 0.
                    obj = await _InitialIncidentTeamFormationDB.InitialIncidentTeamFormationGet(obj, OrgId);
                    if (obj != null)
                    {
                        HdnId = obj.Id;
                        EscalationPointEmployeeCode = obj.EscalationPoint;
                        ExpertDetail = obj.ExpertDetails;
                        CFTLeaderEmployeeId = obj.TeamLeaderId;
                        CFTLeaderEmployeeCode = obj.LeaderCode;
                        CFTLeaderEmployeeName = obj.LeaderName;
                        // The detail and reviewer lists are keyed by the formation record's Id,
                        // not by the incident id.
                        InitialTeamFormationDetailsList = await _InitialIncidentTeamFormationDB.InitialTeamFormationDetailGet(obj.Id, OrgId);
                        InitialTeamFormationReviewerList = await _InitialIncidentTeamFormationDB.InitialTeamFormationReviewerGet(obj.Id, OrgId);
                    }
                }
                // A zero access type leaves the earlier session value in place, so GetPermission
                // keeps using it.
                hdnAccessTypeId = Convert.ToInt32(accesstype);
                if (hdnAccessTypeId > 0)
                {
                    InitialIncidentLogSession.IncidentLog_AccessType = hdnAccessTypeId;
                }

                //this is for sharing permission logic
                long? UserId = SecuritySession.UserProfile.UserId;
                int? AccessType = InitialIncidentLogSession.IncidentLog_AccessType;
                int? JobTitle = SecuritySession.UserProfile.EmployeeJobTitleId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // Loads the sharing permissions for the current user, job title and store location
                // before GetPermission reads them.
                await InitialIncidentLog.GetInitialIncidentSafetyPermissions(UserId, AccessType, JobTitle,OrgId,StoreLocationId);

                GetPermission();

                // Any path that skipped the load still ends with empty lists here.
                if (InitialTeamFormationDetailsList == null)
                {
                    InitialTeamFormationDetailsList = new List<InitialTeamFormationDetail>();
                }

                if (InitialTeamFormationReviewerList == null)
                {
                    InitialTeamFormationReviewerList = new List<InitialTeamFormationReviewer>();
                }
            }
            catch (Exception ex)
            {
                // Loading errors are logged and shown through TempData, and the page is still
                // rendered.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        #endregion

        #region On Get Employee Details by code 
        /// <summary>
        /// Named handler EmployeeByCode: returns whatever the shared lookup finds for the code as
        /// JSON.
        /// </summary>
        public async Task<IActionResult> OnGetEmployeeByCode(string Code)
        {
            var result = await _CommonIncidentTeamFormation.EmployeeByCode(Code);
            return new JsonResult(result);
        }
        #endregion

        /// <summary>
        /// Razor Pages removes the OnGet prefix, so the client calls this as handler
        /// GetTeamLeaderDetail.
        /// </summary>
        public async Task<IActionResult> OnGetGetTeamLeaderDetail(int IncidentId)
        {
            var result = await _InitialIncidentTeamFormationDB.GetTeamLeaderDetail(IncidentId);
            return new JsonResult(result);
        }

        #region Save Details
        /// <summary>
        /// Expects a JSON array of groups, each an array of key/value objects; the first object of
        /// the first group carries the header fields.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDetails([FromBody] object formData)
        {
            try
            {
                // Without update rights for the session access type, an empty string goes back and
                // nothing is saved.
                GetPermission();
                if (!AllowEdit)
                {
                    return new JsonResult("");
                }
                List<List<Dictionary<string, object>>> dataArray = null;
                try
                {
                    // The body object is turned back into text through ToString and parsed with
                    // Newtonsoft. Only a serialization failure is answered here; other parse
                    // errors reach the outer catch.
                    dataArray = Newtonsoft.Json.JsonConvert.DeserializeObject<List<List<Dictionary<string, object>>>>(formData.ToString());
                }
                catch (Newtonsoft.Json.JsonSerializationException ex)
                {
                    Log.Error("JSON Deserialization failed: " + ex.Message);
                    return new JsonResult(new { success = false, message = "Invalid JSON format." });
                }

                // This guard makes sure dataArray[0][0] exists before the header reads below index
                // it.
                if (dataArray == null || dataArray.Count == 0 || dataArray[0].Count == 0)
                {
                    Log.Error("Deserialized dataArray is null or empty.");
                    return new JsonResult(new { success = false, message = "Deserialized data is invalid." });
                }

                // Check if "IncidentId" exists in the deserialized data
                string incidentNo = dataArray[0][0].ContainsKey("IncidentId") ? dataArray[0][0]["IncidentId"].ToString() : string.Empty;
                // The local named hdnAccessTypeId is filled from the HdnId key and hides the bound
                // property of the same name; incidentNo is filled from the IncidentId key and
                // becomes the alert's IIRNo.
                string hdnAccessTypeId = dataArray[0][0].ContainsKey("HdnId") ? dataArray[0][0]["HdnId"].ToString() : string.Empty;

                // A missing key gives an empty string, but a key present with a null value throws
                // on ToString and ends in the outer catch.
                var CFTLeaderEmployeeCode = dataArray[0][0].ContainsKey("CFTLeaderEmployeeCode") ? dataArray[0][0]["CFTLeaderEmployeeCode"].ToString() : string.Empty;
                var EscalationPoint = dataArray[0][0].ContainsKey("EscalationPoint") ? dataArray[0][0]["EscalationPoint"].ToString() : string.Empty;
                List<string> teamMembersEmployeeIds = new List<string>();
                List<string> reviewersEmployeeIds = new List<string>();

                // Gathers ids from every object in every group. For example,
                // [[{TeamMembersEmployeeId:5},{ReviewersEmployeeId:9}],[{TeamMembersEmployeeId:7}]]
                // gives team members [5,7] and reviewers [9].
                foreach (var subList in dataArray)
                {
                    foreach (var dict in subList)
                    {
                        if (dict.ContainsKey("TeamMembersEmployeeId"))
                        {
                            teamMembersEmployeeIds.Add(dict["TeamMembersEmployeeId"].ToString());
                        }

                        if (dict.ContainsKey("ReviewersEmployeeId"))
                        {
                            reviewersEmployeeIds.Add(dict["ReviewersEmployeeId"].ToString());
                        }
                    }
                }

                // The original body, not the parsed copy, goes to the shared save routine; the
                // alert below is sent whatever value comes back.
                long returnvalue = await _CommonIncidentTeamFormation.OnPostSaveDetails(formData);
                // Collects the incident number, leader code, member and reviewer ids, escalation
                // point and user context for the team-formation alert.
                var SMSPredefine = new SMSPredefine();
                SMSPredefine.ScriptType = "StoredProcedure";
                SMSPredefine.IIRNo = incidentNo;
                SMSPredefine.CFTLeaderEmployeeCode = CFTLeaderEmployeeCode;
                SMSPredefine.TeamMembersEmployeeIds = teamMembersEmployeeIds;
                SMSPredefine.ReviewersEmployeeIds = reviewersEmployeeIds;
                SMSPredefine.EscalationPoint = EscalationPoint;
                SMSPredefine.UserId = SecuritySession.UserProfile.UserId;
                SMSPredefine.OrgId = SecuritySession.UserProfile.OrgId;
                await AlertNotificationClient.SendAlert((short)AlertConfig.ModuleEnum.InitialIncidentReportTeamFormation, SMSPredefine, SMSPredefine.OrgId, SMSPredefine.UserId);
                // The reply encodes the bound IncidentId property and the local hdnAccessTypeId,
                // which holds the payload's HdnId value.
                return new JsonResult(new { encid = LordeFen.Core.Common.Common.Encode(IncidentId.ToString()), econ = LordeFen.Core.Common.Common.Encode(hdnAccessTypeId.ToString()) });
            }
            catch (Exception ex)
            {
                // Any other failure is logged and answered with an empty string, the same reply as
                // a missing permission.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion
        #region Delete
        /// <summary>
        /// Both arguments arrive encoded and are decoded before any check.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id, string IncidentIdr)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                IncidentIdr = LordeFen.Core.Common.Common.Decode(IncidentIdr);
                GetPermission();
                // Delete rights and positive values for both ids are all required; otherwise
                // nothing is deleted and the redirect below still happens without a message.
                if (AllowDelete && LordeFen.Core.Common.Common.CheckNullInt(Id) > 0 && LordeFen.Core.Common.Common.CheckNullInt(IncidentIdr) > 0)
                {
                    HdnId = Convert.ToInt32(Id);
                    IncidentId = Convert.ToInt32(IncidentIdr);
                    int? OrgId = SecuritySession.UserProfile.OrgId;

                    // The incident number is loaded only for the audit text.
                    IncidentNo = await _CommonIncidentTeamFormation.LoadIncidentNo(Convert.ToInt32(IncidentIdr), OrgId);

                    var obj = new InitialIncidentTeamFormation();
                    obj.Id = Convert.ToInt32(Id);
                    obj.IncidentId = Convert.ToInt32(IncidentId);
                    // Return codes handled below: 1 means deleted, 0 means failure and -101 means
                    // the record is referenced elsewhere; any other value sets no message.
                    long returnvalue = await _InitialIncidentTeamFormationDB.InitialIncidentTeamFormationDelete(obj, OrgId);
                    // Messages and the audit entry are written only when the user profile has a
                    // session id.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        if (returnvalue == 1)
                        {
                            // For example, Id "12", IncidentId 34 and IncidentNo "X" give the
                            // detail text "Id-12, IncidentId-34, IncidentNo-X".
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20297, "Delete", 0, "Id-" + Id + ", IncidentId-" + IncidentId.ToString() + ", IncidentNo-" + IncidentNo, (int)PermissionType.Update, (int)CustomControlId.Delete, false, false, null);
                            TempData["Message"] = "Deleted Successfully";
                        }
                        else if (returnvalue == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Deletion";
                        }
                        else if (returnvalue == -101)
                        {
                            TempData["ErrorMessage"] = "Record referred can not be deleted";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only; no message is set for the user.
                Log.Error(ex, ex.Message);
            }
            // Every path, including a denied permission or an exception, redirects to the Create
            // page.
            return RedirectToPage("./Create");
        }
        #endregion
    }
}
