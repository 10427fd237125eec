/*
 * Runs the page that creates a new initial incident log record, scoped to the signed-in user's org
 * and store location. OnGet and every failed OnPostSave fill the dropdown lists through
 * BindDropdownList. A successful save uploads a file whose path was left in session, writes an
 * audit entry and, when a site is chosen, adds that site's heads to a team and sends an alert
 * before redirecting to the Update page. A separate GET handler returns sub-types for a type as
 * JSON, and ConvertToSiteDropdown turns flat site rows into a four-level site, division,
 * department and unit tree.
 */
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LazyCache;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using Serilog;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Components;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentLog
{
    /// <summary>
    /// Permission flags and the screen title are set in the constructor, so they reflect the
    /// session user at the time the page model is built.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Holds the value from getconnectionstring(configuration), not the injected options, which
        /// go only to the base class; every data-access property below reads it.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IWebHostEnvironment env;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public IOptions<AppSettings> _appSettings;

         [Required]
        public int SiteId { get; set; }
        /// <summary>
        /// Posted back with the form, unlike the plain lists below.
        /// </summary>
        [BindProperty]
        public int StatusId {  get; set; }

        /// <summary>
        /// These lists are filled only by BindDropdownList and are used to render the form.
        /// </summary>
        public List<SelectListItem> DepartmentList { get; set; }
        public List<SelectListItem> CompanyList { get; set; }
        public List<SelectListItem> LocationList { get; set; }
        public List<SelectListItem> TypeList { get; set; }
        public List<SelectListItem> SubTypeList { get; set; }
        public List<SelectListItem> ShiftList { get; set; }
        public List<SelectListItem> ReportTypeList { get; set; }
        public List<SelectListItem> SeverityTypeList { get; set; }
        public List<SelectListItem> FrequencyTypeList { get; set; }
        /// <summary>
        /// Main posted record; its IIRNo, Id, SiteId and TypeId drive the duplicate check, the
        /// save, team formation and the redirect.
        /// </summary>
        [BindProperty]
        public InitialIncidentLogDetail InitialIncidentLog { get; set; }

        [BindProperty]
        public List<InitialIncidentVictim> IncidentVictims { get; set; }
        [BindProperty]
        public InitialIncidentVictim IncidentVictimDetails { get; set; }
        /// <summary>
        /// Although bound on POST, this tree is rebuilt by BindDropdownList before each render.
        /// </summary>
        [BindProperty]
        public List<DropdownItem> SiteDropDownData { get; set; }
        [BindProperty]
        public List<SelectListItem>  ddlStatus { get; set; }

        /// <summary>
        /// strConnectionString must be assigned before SetScreenTitle runs, because the title
        /// lookup uses it.
        /// </summary>
        public CreateModel(IWebHostEnvironment _env, Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((long)SafetyScreenId.Incident.IncidentLog, strConnectionString);
            SetPermissions();
            this.configuration = configuration;
            env = _env;
        }
        /// <summary>
        /// Each access builds a new data-access object, so no state carries over between calls.
        /// </summary>
        private InitialIncidentLogDB IncidentLogDB
        {
            get { return new InitialIncidentLogDB(strConnectionString); }
        }

        private InitialIncidentTeamFormationDB incidentTeamFormationDB
        {
            get { return new InitialIncidentTeamFormationDB(strConnectionString); }
        }
        /// <summary>
        /// The helpers below follow the same pattern: a fresh instance per access, all sharing
        /// strConnectionString and configuration.
        /// </summary>
        private CommonFunction _CommonFunction { get { return new CommonFunction(strConnectionString, configuration); } }
        public CommonInitialIncidentReport CommonInitialIncidentReport { get { return new CommonInitialIncidentReport(env, strConnectionString, configuration); } }
        private AlertNotification EmailHelper { get { return new AlertNotification(strConnectionString, configuration, _appSettings); } }
        private AlertNotification AlertNotificationClient { get { return new AlertNotification(strConnectionString, configuration, _appSettings); } }
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        private CircularDB CircularServiceClient { get { return new CircularDB(strConnectionString); } }
        /// <summary>
        /// Of these three flags, OnPostSave checks AllowCreate.
        /// </summary>
        void SetPermissions()
        {
            AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Incident.IncidentLog, PermissionType.Create);
            AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Incident.IncidentLog, PermissionType.Update);
            AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Incident.IncidentLog, PermissionType.Delete);
        }

        /// <summary>
        /// Get the initial values at Page Load
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // A new empty record lets the form render with defaults; the incident date starts
                // at the server's current local time.
                InitialIncidentLog = new InitialIncidentLogDetail();
                InitialIncidentLog.DateOfIncident = DateTime.Now;
                IncidentVictimDetails = new InitialIncidentVictim();
                await BindDropdownList();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; if BindDropdownList fails partway, the lists
                // filled before the failure keep their values and the later ones stay null.
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Save the Incident Log details of an employee.
        /// </summary>
        public async Task<IActionResult> OnPostSave()
        {
            try
            {
                // With no create right or an invalid model there is no message; control falls to
                // the reload at the end and the form is shown again.
                if (AllowCreate && ModelState.IsValid)
                {
                    // Org and store location scope both the duplicate check and the save.
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                    // The posted IIR number is checked within the user's org and store location,
                    // with the record's own Id passed along.
                    bool Exist = await IncidentLogDB.CheckIfIIRExists(InitialIncidentLog.IIRNo, InitialIncidentLog.Id, OrgId, StoreLocationId);
                    if (!Exist)
                    {
                        long? UserId = SecuritySession.UserProfile.UserId;
                        // The result is read through two keys, "Id" for the saved record and
                        // "TempData" for the message to show.
                        var resultDictionary = await IncidentLogDB.InitialIncidentLogAddUpdate(InitialIncidentLog, StoreLocationId, OrgId, UserId);
                        if (resultDictionary != null)
                        {
                            // A positive Id counts as a successful save, for example "57" → 57 →
                            // continue; a non-numeric value throws and is caught below.
                            if (Convert.ToInt32(resultDictionary["Id"].ToString()) > 0)
                            {
                                string FilePath = "";
                                //file upload

                                if (HttpContext.Session.GetString("FilePath") != null)
                                {
                                    // OrgId.Value and UserId.Value throw if the session profile
                                    // lacks them; the catch below logs it and the page is
                                    // redisplayed.
                                    FilePath = HttpContext.Session.GetString("FilePath");
                                    var returnDictionary = await CommonInitialIncidentReport.UploadFile(FilePath, Convert.ToInt32(resultDictionary["Id"].ToString()), OrgId.Value, UserId.Value, false);

                                    // The path is removed after the upload so a later save in the
                                    // same session does not attach the same file again.
                                    HttpContext.Session.Remove("FilePath");
                                }

                                // TempData survives the redirect, so the save message reaches the
                                // Update page.
                                TempData["Message"] = resultDictionary["TempData"].ToString();

                                TempData["SaveFlag"] = "1";
                                // The audit entry records the save with the IIR number in its
                                // description.
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9141, "Save", 0, "IIR No-" + InitialIncidentLog.IIRNo, (short)SecurityModules.Safety, 2023);

                                // Team formation and the alert run only when a site was chosen; a
                                // log without a site skips both and still redirects.
                                if (InitialIncidentLog.SiteId.HasValue)
                                {
                                    // The cast is safe here because HasValue was just checked.
                                    await AddSiteHeadInTeam(Convert.ToInt32(resultDictionary["Id"].ToString()), (int)InitialIncidentLog.SiteId);
                                    //POST ALERT NOTIFICATION
                                    await AlertNotificationClient.SendAlert((short)NotificationIncidentReporting.InitialIncidentReport, new SMSPredefine()
                                    { ScriptType = "StoredProcedure", UserId = SecuritySession.UserProfile.UserId, OrgId = SecuritySession.UserProfile.OrgId, SourceEvent = "Custom" }, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                                }

                                // Both the new record Id and the type Id pass through
                                // Common.Encode before going into the route values of the Update
                                // page.
                                return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(resultDictionary["Id"].ToString()), encrsafetyType = LordeFen.Core.Common.Common.Encode(InitialIncidentLog.TypeId.ToString()) });
                            }
                            else if (resultDictionary["Id"].ToString() == "2")
                            {
                                TempData["ErrorMessage"] = resultDictionary["TempData"].ToString();
                            }
                        }
                    }

                    else
                    { TempData["ErrorMessage"] = "IIR No already exist. Please enter another."; }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the user sees the form again rather than an
                // error page.
                Log.Error(ex, ex.Message);
            }
            // Every path that does not redirect ends here: no create right, invalid model state, a duplicate
            // number, a non-positive Id or a caught exception. The lists lack [BindProperty] and
            // are empty after a POST, so they must be reloaded before the page is shown again.
            await BindDropdownList();
            return Page();

        }

        /// <summary>
        /// Add department head details in team formation.
        /// </summary>
        private async Task AddDepartmentHeadInTeam(int incidentLogId, int departmentId)
        {
            // A CachingService is created per call, and only its Remove is used after a successful
            // insert.
            IAppCache cache = new CachingService();
            try
            {
                // A result of 0 means no head was found, and nothing is saved.
                long departmentHeadId = await incidentTeamFormationDB.GetIncidentLogDepartmentHead(departmentId);

                int? CompanyId = 0;
                // A null company id makes the (int) cast below throw; the catch logs it and no
                // team row is added.
                CompanyId = await incidentTeamFormationDB.GetEmployeeCompanyId(departmentHeadId);
                InitialIncidentTeamFormation initialIncidentTeamFormations = new InitialIncidentTeamFormation();
                initialIncidentTeamFormations.IncidentId = incidentLogId;
                initialIncidentTeamFormations.TeamLeaderId = departmentHeadId;
                initialIncidentTeamFormations.OrgId = SecuritySession.UserProfile.OrgId;
                initialIncidentTeamFormations.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                initialIncidentTeamFormations.IsObsolete = false;

                // The head's own id is used as TeamFormationId, both in the detail row and in the
                // add call.
                long TeamFormationId = departmentHeadId;

                if (departmentHeadId != 0)
                {
                    //TeamLeaderDetails
                    initialIncidentTeamFormations.InitialTeamFormationDetailsList = new List<InitialTeamFormationDetail> { new InitialTeamFormationDetail {
                        TeamFormationId = (int)TeamFormationId, EmployeeId = departmentHeadId, DepartmentId = departmentId,
                            CompanyId = (int)CompanyId, OrgId = SecuritySession.UserProfile.OrgId, StoreLocationId = SecuritySession.UserProfile.StoreLocationId, IsObsolete = false } };
                    //REVIEWER 
                    initialIncidentTeamFormations.InitialTeamFormationReviewerList = new List<InitialTeamFormationReviewer>();
                    long Id = (long)await incidentTeamFormationDB.InitialIncidentTeamFormationAdd(initialIncidentTeamFormations, TeamFormationId);
                    // Clearing the cache entry and writing the audit entry happen only when the
                    // insert returns a positive Id.
                    if (Id > 0)
                    {
                        //Remove Command Caching
                        cache.Remove("GetEmployeeDrpCorrectiveActionValidation_" + SecuritySession.UserProfile.OrgId);

                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20561, "Save", 0, "Id-" + Id + ", IncidentId-" + initialIncidentTeamFormations.IncidentId, (short)SecurityModules.Safety, 2023);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Creates one team formation header led by the first site head, then adds a detail row for
        /// each non-zero head. An empty list makes SiteHeadIds[0] throw; the catch logs it, and the
        /// caller still redirects with no team.
        /// </summary>
        private async Task AddSiteHeadInTeam(int incidentLogId, int SiteId)
        {
            IAppCache cache = new CachingService();
            try
            {
                List<long> SiteHeadIds = await incidentTeamFormationDB.GetIncidentLogsiteHeads(SiteId);

                // The first id becomes the team leader even if later ids differ.
                long SiteHeadId = SiteHeadIds[0];
                List<long> EmpIds = new List<long>();
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile.UserId;

                InitialIncidentTeamFormation initialIncidentTeamFormations = new InitialIncidentTeamFormation();
                initialIncidentTeamFormations.IncidentId = incidentLogId;
                initialIncidentTeamFormations.TeamLeaderId = SiteHeadId;
                initialIncidentTeamFormations.OrgId = SecuritySession.UserProfile.OrgId;
                initialIncidentTeamFormations.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                initialIncidentTeamFormations.IsObsolete = false;
                //REVIEWER 
                initialIncidentTeamFormations.InitialTeamFormationReviewerList = new List<InitialTeamFormationReviewer>();
                // The header is inserted once, and its returned id links every detail row added in
                // the loop.
                long TeamFormationId = (long)await incidentTeamFormationDB.IncidentTeamFormationAdd(initialIncidentTeamFormations, OrgId, UserId);

                // Each pass replaces the detail list with a single entry, so each add call sends
                // one head; for heads [12, 0, 15] the leader is 12 and rows are added for 12 and
                // 15.
                foreach (long item in SiteHeadIds)
                {
                    if (item != 0)
                    {
                        int? CompanyId = 0;
                        CompanyId = await incidentTeamFormationDB.GetEmployeeCompanyId(item);
                        //TeamLeaderDetails
                        initialIncidentTeamFormations.InitialTeamFormationDetailsList = new List<InitialTeamFormationDetail> { new InitialTeamFormationDetail {
                        // DepartmentId is filled with SiteId as it stands.
                        TeamFormationId = (int)TeamFormationId, EmployeeId = item, DepartmentId = SiteId,
                            CompanyId = (int)CompanyId, OrgId = SecuritySession.UserProfile.OrgId, StoreLocationId = SecuritySession.UserProfile.StoreLocationId, IsObsolete = false } };

                        // This uses the header id from above, not the head's id as in
                        // AddDepartmentHeadInTeam.
                        long Id = (long)await incidentTeamFormationDB.InitialIncidentTeamFormationAdd(initialIncidentTeamFormations, TeamFormationId);
                        if (Id > 0)
                        {
                            //Remove Command Caching
                            cache.Remove("GetEmployeeDrpCorrectiveActionValidation_" + SecuritySession.UserProfile.OrgId);

                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20561, "Save", 0, "Id-" + Id + ", IncidentId-" + initialIncidentTeamFormations.IncidentId, (short)SecurityModules.Safety, 2023);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Function to bind the Dropdown list.
        /// </summary>
        private async Task BindDropdownList()
        {
            // Reads the org as a plain int, unlike the nullable reads in OnPostSave.
            int OrgId = SecuritySession.UserProfile.OrgId;
            long? UserId = SecuritySession.UserProfile.UserId;
            // The lookups run one after another, and each IncidentLogDB access creates a new
            // data-access object.
            DepartmentList = await _CommonFunction.LoadDropDownsDepartmentMaster();
            CompanyList = await _CommonFunction.LoadDropDownsEmployeeCompanyMaster();
            ShiftList = await IncidentLogDB.GetShiftList(OrgId);
            LocationList = await IncidentLogDB.GetIncidentLocationList(OrgId);
            TypeList = await IncidentLogDB.GetIncidentTypeList(OrgId);
            SubTypeList = await IncidentLogDB.GetIncidentSubTypeList(OrgId);
            ReportTypeList = await IncidentLogDB.GetIncidentReportTypeList(OrgId);
            SeverityTypeList = await IncidentLogDB.GetSeverityTypeList(OrgId);
            FrequencyTypeList = await IncidentLogDB.GetFrequencyTypeList(OrgId);
            // Site rows are fetched per user, not per org, then shaped into the tree used by the
            // site picker.
            List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.SafetySiteModel> siteRecords = await IncidentLogDB.GetSiteDropdown(UserId);
            SiteDropDownData = ConvertToSiteDropdown(siteRecords);
            // This is the only synchronous lookup in the set.
            ddlStatus=IncidentLogDB.BindStatusDropDownList();

        }

        /// <summary>
        /// Razor Pages strips the OnGet prefix, so this is called as a GET with
        /// handler=GetFilteredSubTypes and a typeId query value; it has no try/catch, so errors
        /// propagate.
        /// </summary>
        public async Task<IActionResult> OnGetGetFilteredSubTypes(int typeId)
        {
            var filteredSubTypes = await GetFilteredSubTypesAsync(typeId);
            // Serialises the SelectListItem list as JSON so the script can refill the sub-type
            // list.
            return new JsonResult( filteredSubTypes );
        }

        /// <summary>
        /// A thin wrapper that passes the type id straight to the data-access call.
        /// </summary>
        private async Task<List<SelectListItem>> GetFilteredSubTypesAsync(int typeId)
        {
            var filteredSubTypes = await IncidentLogDB.GetChangedIncidentSubTypeList(typeId);
            return filteredSubTypes;
        }

        /// <summary>
        /// Builds the tree by grouping on the id and name pair at each level, keeping the order in
        /// which each group first appears. Rows (S1,D1,Dep1,U1), (S1,D1,Dep1,U2) and (S1,D1,Dep2,0)
        /// give S1 → D1 → Dep1 with units U1 and U2, plus Dep2 with no children. A null list
        /// throws.
        /// </summary>
        public List<DropdownItem> ConvertToSiteDropdown(List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.SafetySiteModel> sites)
        {
            // The key includes the name, so one id that appears with two names yields two separate
            // nodes.
            var siteGroups = sites.GroupBy(s => new { s.SiteId, s.SiteName });

            var siteDropdownList = new List<DropdownItem>();

            foreach (var siteGroup in siteGroups)
            {
                var siteDropdown = new DropdownItem
                {
                    Label = siteGroup.Key.SiteName,
                    Value = siteGroup.Key.SiteId.ToString(),
                    Children = new List<DropdownItem>()
                };

                var divisionGroups = siteGroup.GroupBy(d => new { d.DivisionId, d.DivisionName });

                foreach (var divisionGroup in divisionGroups)
                {
                    var divisionDropdown = new DropdownItem
                    {
                        Label = divisionGroup.Key.DivisionName,
                        Value = divisionGroup.Key.DivisionId.ToString(),
                        Children = new List<DropdownItem>()
                    };

                    var departmentGroups = divisionGroup.GroupBy(dep => new { dep.DepartmentId, dep.DepartmentName });

                    foreach (var departmentGroup in departmentGroups)
                    {
                        var departmentDropdown = new DropdownItem
                        {
                            Label = departmentGroup.Key.DepartmentName,
                            Value = departmentGroup.Key.DepartmentId.ToString(),
                            Children = new List<DropdownItem>()
                        };

                        var unitGroups = departmentGroup.GroupBy(u => new { u.UnitId, u.UnitName });

                        foreach (var unitGroup in unitGroups)
                        {
                            // Units with an id of 0 or less are left out, but their department
                            // node is still added, with an empty Children list.
                            if (unitGroup.Key.UnitId > 0){
                                var unitDropdown = new DropdownItem
                                {
                                    Label = unitGroup.Key.UnitName,
                                    Value = unitGroup.Key.UnitId.ToString(),
                                    Children = new List<DropdownItem>()
                                };

                                departmentDropdown.Children.Add(unitDropdown);

                            }
                        }

                        divisionDropdown.Children.Add(departmentDropdown);
                    }

                    siteDropdown.Children.Add(divisionDropdown);
                }

                siteDropdownList.Add(siteDropdown);
            }

            return siteDropdownList;
        }

        /// <summary>
        /// A recursive node type: Value holds the id as text, and leaf nodes get an empty Children
        /// list rather than null.
        /// </summary>
        public class DropdownItem
        {
            public string Label { get; set; }
            public string Value { get; set; }
            public List<DropdownItem> Children { get; set; }
        }
    }
}
