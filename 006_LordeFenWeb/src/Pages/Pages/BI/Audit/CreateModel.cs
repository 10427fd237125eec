/*
 * Razor page model for creating an audit. The constructor resolves the connection options, screen
 * title, navigation id and permissions, and it logs failures rather than throwing them. GET fills
 * every dropdown and the sub-location checklist through CommonAudit. Named GET handlers return, as
 * JSON, the questionnaires for a functionality and the first employee matching a code. POST saves
 * only when AllowCreate is set: it copies the bound fields and the checked sub-locations into an
 * Audit entity for AuditDA.CreateAudit, reports the outcome through TempData, then reloads the
 * lists before redisplaying the page.
 */
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.Data;
using System.Globalization;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.BI.Audit
{
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission from the user's task permissions; only AllowCreate is read within
        /// this class.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;

        [BindProperty]
        public long AuditId { get; set; }

        [BindProperty]
        public string Number { get; set; }

        [BindProperty]
        public List<SelectListItem> Functionality { get; set; }

        [BindProperty]
        public int FunctionalityId { get; set; }

        [BindProperty]
        public int? QuestionnaryId { get; set; }
        [BindProperty]
        public List<SelectListItem> Questionnaires { get; set; }

        [BindProperty]
        public int AuditTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> AuditType { get; set; }

        [BindProperty]
        public int AuditStatusId { get; set; }

        [BindProperty]
        public List<SelectListItem> AuditStatus { get; set; }

        /// <summary>
        /// Posted as text and converted in SaveAuditDetail, which tries a day-first dd/MM/yyyy
        /// reading before any other format.
        /// </summary>
        [BindProperty]
        public string StartDate { get; set; }

        [BindProperty]
        public string EndDate { get; set; }

        /// <summary>
        /// SaveAuditDetail stores only LeadEmployeeId and BackUpEmployeeId; the code and name
        /// fields for both auditors are never read when saving.
        /// </summary>
        [BindProperty]
        public string LeadEmployeeCode { get; set; }

        [BindProperty]
        public string LeadEmpName { get; set; }

        [BindProperty]
        public long? LeadEmployeeId { get; set; }

        [BindProperty]
        public string BackUpEmployeeCode { get; set; }

        [BindProperty]
        public string BackUpEmpName { get; set; }

        [BindProperty]
        public long? BackUpEmployeeId { get; set; }

        [BindProperty]
        public int? AuditReasonId { get; set; }

        [BindProperty]
        public List<SelectListItem> AuditReason { get; set; }

        [BindProperty]
        public string? GuestAuditor { get; set; }

        [BindProperty]
        public string? Remark { get; set; }

        /// <summary>
        /// Copied unchanged onto the new audit record.
        /// </summary>
        [BindProperty]
        public bool IsObsolete { get; set; }


        [BindProperty]
        public int? hdnNavId { get; set; }


        /// <summary>
        /// Posted back with each row's isCheck. SaveAuditDetail keeps only the checked rows, and
        /// OnGet and OnPost rebuild the list from the database.
        /// </summary>
        [BindProperty]
        public List<GetSelectList> SubLocationList { get; set; }

        private StoreLocationMasterDB StoreLocationDBObject => new(strConnectionString);
        private AuditDA AuditDBObject => new(strConnectionString);

        /// <summary>
        /// A new CommonAudit over this page's own connection options is built on each access.
        /// </summary>
        private CommonAudit _Common => new(strConnectionString);

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The options derived from configuration, not the injected ones handed to the base
                // class, are what every data-access object on this page uses.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BIScreenId.Audit, strConnectionString);
                // A failure in any of these steps is logged and swallowed, which leaves the later
                // values at their defaults. For example, if the title lookup throws, the
                // permissions stay false and OnPost refuses to save.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
        private clConn clConnObj => new(strConnectionString);
        /// <summary>
        /// Row shape for the sub-location checklist; isCheck is the only field whose posted value
        /// affects the save.
        /// </summary>
        public class GetSelectList
        {
            public int SubLocationId { get; set; }
            public string SubLocationName { get; set; }
            public bool isCheck { get; set; }
            public bool IsObsolete { get; set; }
        }
        void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.BI.Audit, PermissionType.Update);
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.BI.Audit, PermissionType.Create);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.BI.Audit, PermissionType.Delete);
        }
        public async Task OnGet()
        {
            await FillDropDowns();
            var result = await _Common.FillSublocations();
            // Maps StoreLocation Title and StoreLocationId onto checklist rows. isCheck starts
            // false, so no sub-location is preselected.
            SubLocationList = result.Select(m => new GetSelectList { SubLocationName = m.Title, SubLocationId = m.StoreLocationId, IsObsolete = m.IsObsolete }).ToList();
        }
        public async Task FillDropDowns()
        {
            Functionality = await _Common.FillFunctionality();
            // On GET, FunctionalityId is not bound and is still 0, so LoadQuestionnary runs its
            // filtered branch with 0 rather than the unfiltered -1 branch. On POST, the posted
            // functionality is used.
            Questionnaires = await _Common.LoadQuestionnary(FunctionalityId);
            AuditType = await _Common.FillAuditType();
            AuditStatus = await _Common.FillAuditStatus();
            AuditReason = await _Common.FillAuditReason();
        }
        /// <summary>
        /// Reached as the FunctionalityId handler. It stores the list on the page as well as
        /// returning it serialised as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetFunctionalityId(int funcId)
        {

            Questionnaires = await _Common.LoadQuestionnary(funcId);
            return new JsonResult(Questionnaires);
        }
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // Without create permission nothing is saved, but the lists are still refilled and
                // the page is redisplayed with the message.
                if (AllowCreate)
                    await SaveAuditDetail();
                else
                    TempData["ErrorMessage"] = "You do not have permission to save";
                // Refilling after the save rebuilds SubLocationList from the database, so the
                // user's ticks are cleared on the redisplayed page.
                await FillDropDowns();
                var result = await _Common.FillSublocations();
                SubLocationList = result.Select(m => new GetSelectList { SubLocationName = m.Title, SubLocationId = m.StoreLocationId, IsObsolete = m.IsObsolete }).ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any exception ends here, including a date that neither parse accepts. The user
                // sees a generic message and the page is still returned.
                TempData["ErrorMessage"] = "Error on Loading";
            }
            return Page();

        }
        public async Task SaveAuditDetail()
        {

            // Stays 0 unless CreateAudit returns a value.
            long auditId = 0;
            var oInRecord = new LordeFen.Core.Framework.BIBE.Audit();
            oInRecord.OrgId = SecuritySession.UserProfile.OrgId;
            // Id 0 and an empty Number are sent for a new record.
            oInRecord.Id = 0;
            oInRecord.Number = "";
            oInRecord.FunctionalityId = FunctionalityId;
            oInRecord.AuditTypeId = AuditTypeId;
            oInRecord.AuditStatusId = AuditStatusId;
            // Tries dd/MM/yyyy with the invariant culture first, so 03/04/yyyy reads as 3 April.
            // Otherwise Convert.ToDateTime parses with the server's current culture and throws on
            // text it cannot read.
            oInRecord.StartDate = DateTime.TryParseExact(StartDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedStart) ? parsedStart : Convert.ToDateTime(StartDate);
            oInRecord.EndDate = DateTime.TryParseExact(EndDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedEnd) ? parsedEnd : Convert.ToDateTime(EndDate);
            oInRecord.AuditReasonId = AuditReasonId;
            oInRecord.LeadAuditorEmployeeId = LeadEmployeeId;
            oInRecord.BackupAuditorEmployeeId = BackUpEmployeeId;
            oInRecord.GuestAuditor = GuestAuditor;
            oInRecord.Remark = Remark;
            oInRecord.QuestionnairesId = QuestionnaryId;
            // The audit's own store location is the session's store location; the checked
            // sub-locations travel separately in the list given to CreateAudit.
            oInRecord.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            oInRecord.CreatedUserId = SecuritySession.UserProfile.UserId;
            oInRecord.IsObsolete = IsObsolete;
            // Each checked row becomes an Audit entity carrying only its StoreLocationId and
            // IsChecked, and unchecked rows are dropped. This relies on the form posting
            // SubLocationList back.
            var ListLocations = SubLocationList.Where(m => m.isCheck == true).Select(m => new LordeFen.Core.Framework.BIBE.Audit { StoreLocationId = m.SubLocationId, IsChecked = m.isCheck }).ToList();
            // With no ticks, the method returns before any database call and leaves only the error
            // message.
            if (ListLocations.Count == 0)
            {
                TempData["ErrorMessage"] = "Please select atleast one sublocation";
                return;
            }

            List<LordeFen.Core.Framework.BIBE.Audit> _CUList = ListLocations;
            // A positive result is treated as the new audit id; -300 and every other value map to
            // the messages below.
            auditId = await AuditDBObject.CreateAudit(oInRecord, _CUList);

            if (auditId > 0)
            {
                TempData["Message"] = "Saved Successfully";
                // Logs the save against the audit screen with the new id as text; the other
                // arguments are fixed values.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(BIScreenId.Audit), "Save", 0, auditId.ToString(), 3, 2023, false, false);
            }
            else if (auditId == -300)
            {
                TempData["ErrorMessage"] = "Please set the Prefix";
            }
            else
            {
                TempData["ErrorMessage"] = "Error while saving";
            }

        }
        /// <summary>
        /// Shape of a row from the employee search; only the first row is used.
        /// </summary>
        public class GetEmployee
        {
            public long EmployeeId { get; set; }
            public string EmployeeName { get; set; }
        }
        public async Task<JsonResult> OnGetChangeCode(string Code)
        {
            try
            {
                // Only the employee code filters the search. Names, mobile number and department
                // are sent empty or 0, while location, org and store location come from the
                // session.
                var result = await clConnObj.ExecuteSQLAsync<GetEmployee>("[sCommon].[pEmployeeSearchGet]", CommandType.StoredProcedure,
                 [clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, Code),clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, string.Empty),
                     clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, string.Empty),clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, string.Empty),
                     clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, string.Empty),clConnObj.GetSqlParam("@rDOB", SqlDbType.DateTime, string.Empty),
                     clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, "0"),clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, "0"),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, "0")]);
                // No match gives null, which is serialised as a null JSON body. Errors return the
                // same, so the caller cannot tell the two apart.
                var resultEmpList = result.FirstOrDefault();
                return new JsonResult(resultEmpList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
    }
}
