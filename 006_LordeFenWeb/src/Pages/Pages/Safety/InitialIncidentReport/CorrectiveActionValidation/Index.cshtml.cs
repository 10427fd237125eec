/*
 * Razor page model that lists, creates, updates and deletes corrective action validation records
 * for the incident held in the session. The constructor works out create, edit and delete
 * permissions for discipline D7. A GET either redirects to the incident log list or loads the
 * records and the status and employee drop-downs. The Ajax handlers take JSON bodies, check the
 * session and those permission flags, and call a data-access object, and every read of the
 * data-access properties builds a new one from the injected connection strings. Results go back as
 * JSON, and user messages are placed in TempData.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.CorrectiveActionValidation
{
    public class IndexModel : PageModel
    {
        /// <summary>
        /// Connection settings that each data-access property passes to the object it creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }

        /// <summary>
        /// Set once by GetPermission during construction, and the handlers read these flags instead
        /// of asking again. If construction fails partway, any flag not yet reached stays false, so
        /// that action is refused.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int IncidentId { get; set; }
        [BindProperty]
        public int CorrectiveActionValidationId { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public string VerificationDate { get; set; }
        /// <summary>
        /// Kept as strings. When null, the search sends DateTime.MinValue in their place.
        /// </summary>
        [BindProperty]
        public string FromDate { get; set; }
        [BindProperty]
        public string ToDate { get; set; }
        [BindProperty]
        public int StatusId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeName { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.CorrectiveActionValidation> CorrectiveActionValidationList { get; set; }
        /// <summary>
        /// Every access creates a new InitialIncidentLogDB, so no instance is shared between calls.
        /// </summary>
        public InitialIncidentLogDB InitialIncidentLog
        {
            get
            {
                return new InitialIncidentLogDB(strConnectionString);
            }
        }
        /// <summary>
        /// Exceptions are logged and not rethrown, so the page is still built even if the
        /// permission lookup fails.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            try
            {
                strConnectionString = _strConnectionString;
                Configuration = configuration;
                ScreenName = "Corrective Action Validation";
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public void GetPermission()
        {
            // All three flags use discipline D7 and the access type held in the incident log
            // session, and differ only in the permission type.
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D7, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D7, PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D7, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
        }
        private CorrectiveActionValidationDB DBObj
        {
            get
            {
                return new CorrectiveActionValidationDB(strConnectionString);
            }
        }
        private CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new CommonUtilityDB(strConnectionString);
            }
        }
        public async Task<IActionResult> OnGet()
        {
            try
            {
                // Without an active incident session there is nothing to show, so the user is sent
                // back to the incident log list.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {                   
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                // The session's incident id replaces any value bound from the request.
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                // Only a positive id runs the search. Otherwise the page renders with the list and
                // both drop-downs left null.
                if (LordeFen.Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    await OnSearchClick(IncidentId);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// The parameter hides the IncidentId property, so the filter uses the value passed in, not
        /// the bound one.
        /// </summary>
        public async Task OnSearchClick(int IncidentId)
        {
            try
            {
                int? OrgId = SecuritySession.UserProfile.OrgId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                var entity = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.CorrectiveActionValidation();
                entity.IncidentId = IncidentId;
                // Unset filters become neutral values: a null remark becomes "", and an employee
                // or status id of 0 or below becomes 0 (for example, -3 becomes 0).
                entity.Remarks = Remark != null ? Remark : "";
                entity.EmployeeId = EmployeeId > 0 ? EmployeeId : 0;
                // A non-null string that cannot be parsed, including "", makes Convert.ToDateTime
                // throw. The catch below then leaves the list and drop-downs unset.
                entity.FromDate = FromDate == null ? DateTime.MinValue : Convert.ToDateTime(FromDate);
                entity.ToDate = ToDate == null ? DateTime.MinValue : Convert.ToDateTime(ToDate);
                entity.StatusId = StatusId > 0 ? StatusId : 0;
                // The three loads run in order. If one throws, the ones after it are not assigned.
                CorrectiveActionValidationList = await DBObj.GetCorrectiveActionValidationData(entity, OrgId,StoreLocationId);
                ddlStatus = await DBObj.LoadDropDownsStatus();
                ddlEmployeeName = await DBObj.LoadDropDownsEmployee(OrgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Returns the org id as a JSON string. It is "0" when no profile exists and "" when the
        /// profile's OrgId is null.
        /// </summary>
        public JsonResult OnGetOrgId()
        {
            string OrgId = "0";
            if (SecuritySession.UserProfile != null)
            {
                OrgId = SecuritySession.UserProfile.OrgId.ToString();
            }
            return new JsonResult(OrgId);
        }
        public async Task<IActionResult> OnPostCreateOrUpdateData([FromBody] object Obj)
        {
            // Parsing happens outside the try, so a malformed body throws out of the handler
            // instead of returning "".
            dynamic jObject = Newtonsoft.Json.JsonConvert.DeserializeObject(Obj.ToString());
            try
            {
                int result = 0 ;
                var CorrectiveActionEntities = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.CorrectiveActionValidation();
                // An Id of 0 means create and a positive Id means update. Each case is checked
                // against its own permission flag on the next line.
                CorrectiveActionValidationId = Convert.ToInt32(jObject.Id);
                // Returns 0, the same value as a save that did nothing, when the session has
                // expired or the needed permission is missing.
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive() || (CorrectiveActionValidationId == 0 && !AllowCreate) || (CorrectiveActionValidationId > 0 && !AllowEdit))
                {
                    return new JsonResult(result);
                }
                CorrectiveActionEntities.Id = CorrectiveActionValidationId;
                // The incident id is taken from the session, not the request body, so a record is
                // always tied to the incident currently open.
                CorrectiveActionEntities.IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                CorrectiveActionEntities.Remarks = jObject.Remark ?? "";
                CorrectiveActionEntities.EmployeeId = jObject.EmployeeId;
                // A missing or empty VerificationDate is stored as null instead of being parsed.
                CorrectiveActionEntities.VarifiedDate = jObject.VerificationDate != "" && jObject.VerificationDate != null ? Convert.ToDateTime(jObject.VerificationDate) : null;
                CorrectiveActionEntities.StatusId = jObject.StatusId;
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile.UserId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                result = await DBObj.InsertOrUpdateCorrectiveActionValidation(CorrectiveActionEntities, OrgId, UserId,StoreLocationId);
                // The message depends on the Id before saving: 0 gives "Created", a positive Id
                // gives "Updated". A result of 0 or less sets no message.
                if (result > 0 && CorrectiveActionEntities.Id == 0)
                {
                    TempData["Message"] = "Created Successfully";
                }
                else if (result > 0 && CorrectiveActionEntities.Id > 0)
                {
                    TempData["Message"] = "Updated Successfully";
                }
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                // An empty string on failure, which the client can tell apart from the 0 returned
                // when the save was refused.
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Only Id is read from the body. The incident, remark, employee, date and status filters
        /// come from the page's bound properties and are normalised the same way as in
        /// OnSearchClick.
        /// </summary>
        public async Task<JsonResult> OnPostDataById([FromBody] object obj)
        {
            dynamic jObject = Newtonsoft.Json.JsonConvert.DeserializeObject(obj.ToString());
            try
            {
                var CorrectiveActionEntities = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.CorrectiveActionValidation();
                CorrectiveActionEntities.Id = jObject.Id;
                CorrectiveActionEntities.IncidentId = IncidentId;
                CorrectiveActionEntities.Remarks = Remark != null ? Remark : "";
                CorrectiveActionEntities.EmployeeId = EmployeeId > 0 ? EmployeeId : 0;
                CorrectiveActionEntities.FromDate = FromDate == null ? DateTime.MinValue : Convert.ToDateTime(FromDate);
                CorrectiveActionEntities.ToDate = ToDate == null ? DateTime.MinValue : Convert.ToDateTime(ToDate);
                CorrectiveActionEntities.StatusId = StatusId > 0 ? StatusId : 0;
                int? OrgId = SecuritySession.UserProfile.OrgId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                CorrectiveActionValidationList = await DBObj.GetCorrectiveActionValidationData(CorrectiveActionEntities,OrgId,StoreLocationId);
                ddlStatus = await DBObj.LoadDropDownsStatus();
                ddlEmployeeName = await DBObj.LoadDropDownsEmployee(OrgId);
                // Only the list is returned. The drop-downs are loaded but not sent back.
                return new JsonResult(CorrectiveActionValidationList);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostDeleteData([FromBody] object Obj)
        {
            // JObject.Parse needs the body to be a JSON object, and this call sits outside the
            // try.
            dynamic jObject = JObject.Parse(Obj.ToString());
            try
            {
                int result = 0;
                // A delete runs only with delete permission and a positive CorrectiveValidationId.
                // Otherwise the result stays 0.
                if (AllowDelete && Convert.ToInt32(jObject.CorrectiveValidationId) > 0)
                {
                    // A shared delete routine that takes the org, the record id and the table
                    // name.
                    result = await commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt64(jObject.CorrectiveValidationId), "sSafety.tIncidentVerificationTeam");
                    // A result of 1 means deleted and -101 means the record is still referenced.
                    // Any other value sets no message.
                    if (result == 1)
                    {
                        TempData["Message"] = "Deleted Successfully";
                    }
                    else if (result == -101)
                    {
                        TempData["ErrorMessage"] = "Referred Record Can Not be Deleted";
                    }
                }
                int? OrgId = SecuritySession.UserProfile.OrgId;
                // The drop-downs are reloaded even though only the result is returned.
                ddlStatus = await DBObj.LoadDropDownsStatus();
                ddlEmployeeName = await DBObj.LoadDropDownsEmployee(OrgId);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
    }
}
