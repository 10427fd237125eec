/*
 * Handles the page where a user records and revises which probable causes of an incident were
 * checked, and adds, edits or deletes question-and-answer rows tied to that validation. The
 * constructor calls SetPermissions, so every request starts with AllowCreate, AllowEdit and
 * AllowDelete derived from the session's incident and access type before any handler runs. OnGet
 * loads the validation, its result rows, the valid causes and their QA rows, always for the
 * incident id held in InitialIncidentLogSession. The POST handlers check those flags, call
 * RootCauseValidationDB and then redirect back to ./Update, which runs OnGet again. Outcomes reach
 * the next page through TempData "Message" and "ErrorMessage".
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using Serilog;


namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.RootCauseValidation
{
    public class UpdateModel : PageModel
    {
        /// <summary>
        /// Injected connection settings. Each data-access property below builds a new DB object
        /// from these on every read.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string? ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; private set; }
        /// <summary>
        /// Id of the validation being edited, sent back by the form. Zero means no validation
        /// exists yet, which makes OnPostSaveDetails treat the post as a create.
        /// </summary>
        [BindProperty]
        public int hdnRootCauseValidationId { get; set; }
        [BindProperty]
        public int hdnAccessType { get; private set; }

        public int IncidentId { get; set; }

        [BindProperty]
        public string? RootCause { get; set; }

        [BindProperty]
        public LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE.RootCauseValidation? RootCauseValidation { get; set; }
        /// <summary>
        /// Posted result rows. OnPostSaveDetails validates only the rows whose Result flag is set.
        /// </summary>
        [BindProperty]
        public List<RootCauseValidationResult>? RootCauseValidationResults { get; set; }
        public List<RootCauseValidationResult>? ValidRootCausesList { get; set; }
        /// <summary>
        /// Dropdown entries built in OnGet from ValidRootCausesList, with the cause Id as Value and
        /// ProbableCause as Text.
        /// </summary>
        [BindProperty]
        public List<SelectListItem>? drpValidRootCausesList { get; set; }
        /// <summary>
        /// Selected dropdown value, which OnPostSaveRootCauseQA passes along with the QA model.
        /// </summary>
        [BindProperty]
        public int drpValidRootCausesListId { get; set; }
        /// <summary>
        /// QA row being edited. OnGet seeds it with only the validation id, and
        /// OnPostDeleteRootCauseQA reads its Id to choose the row to delete.
        /// </summary>
        [BindProperty]
        public RootCauseValidationQA? ValidRootCausesQA { get; set; }
        public List<RootCauseValidationQA>? ValidRootCausesQAList { get; set; }

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            ScreenName = "Root Cause Validation";
            // This runs here rather than only in OnGet so the POST handlers, which get a new page
            // model per request, have the permission flags already set when they check them.
            SetPermissions();

        }

        /// <summary>
        /// Returns a new InitialIncidentLogDB on every access, so repeated reads in one method each
        /// build their own instance.
        /// </summary>
        public InitialIncidentLogDB InitialIncidentLog
        {
            get
            {
                return new InitialIncidentLogDB(strConnectionString);
            }
        }
        public RootCauseValidationDB rootCauseValidation
        {
            get
            {
                return new RootCauseValidationDB(strConnectionString);
            }
        }

      
        /// <summary>
        /// Sets the three discipline D5 permission flags from the session access type. It then
        /// turns off create when a validation already exists for the session incident in the user's
        /// org and store location, which limits each incident to one validation.
        /// </summary>
        public void SetPermissions()
        {
            int? OrgId = SecuritySession.UserProfile.OrgId;
            int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            AllowEdit = InitialIncidentLog.GetDesciplinePermission(Disciplines.D5, PermissionType.Update, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowDelete = InitialIncidentLog.GetDesciplinePermission(Disciplines.D5, PermissionType.Delete, InitialIncidentLogSession.IncidentLog_AccessType);
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(Disciplines.D5, PermissionType.Create, InitialIncidentLogSession.IncidentLog_AccessType);

            // The lookup uses the incident id stored in the session, not any id from the request.
            var rcv = rootCauseValidation.CheckIfValidationExists(InitialIncidentLogSession.IncidentLog_Id, OrgId, StoreLocationId);
            if (rcv.Result == true)
            {
                AllowCreate = false;
            }
        }

        public async Task<IActionResult> OnGet(string id, string accesstype, string IncidentIdr) {

            try
            {

                // Sends the user back to the incident log list only when neither query value was
                // supplied and no incident log session is active. If either value is present, the
                // method goes on and falls back to session values below.
                if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(accesstype) && !InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }
                // A zero from CheckNullInt, for example when id is missing, replaces id with the
                // session incident id. Any other value is passed through Common.Decode.
                if (Core.Common.Common.CheckNullInt(id) == 0)
                {
                    id = InitialIncidentLogSession.IncidentLog_Id.ToString();
                }
                else
                {
                    id = Core.Common.Common.Decode(id);
                }
                if (Core.Common.Common.CheckNullInt(accesstype) == 0)
                {
                    accesstype = InitialIncidentLogSession.IncidentLog_AccessType.ToString();
                }
                else
                {
                    accesstype = Core.Common.Common.Decode(accesstype);
                }
                int? OrgId = SecuritySession.UserProfile.OrgId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                long? UserId = SecuritySession.UserProfile.UserId;
                int? IncidentLog_AccessType = InitialIncidentLogSession.IncidentLog_AccessType;
                int? EmployeeJobTitleId = SecuritySession.UserProfile.EmployeeJobTitleId;
               
                // Convert.ToInt32 throws when the decoded access type is not numeric. The catch
                // below logs that, and the page is still returned.
                hdnAccessType = Convert.ToInt32(accesstype);
                
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;
              
                // The decoded id only decides whether data is loaded. Every lookup below uses the
                // session IncidentId instead.
                if (Core.Common.Common.CheckNullInt(id) > 0)
                {
                    // Later lines read Id and RootCause straight from this result, so a null
                    // return would end in the catch block.
                    RootCauseValidation = await rootCauseValidation.GetRootCauseValidation(IncidentId, OrgId, StoreLocationId);
                    hdnRootCauseValidationId = RootCauseValidation.Id;
                    RootCause = RootCauseValidation.RootCause;
                    RootCauseValidationResults = await rootCauseValidation.GetRootCauseValidationResultList(IncidentId, RootCauseValidation.Id, OrgId, StoreLocationId);
                   
                    ValidRootCausesList = await rootCauseValidation.GetValidRootCausesList(IncidentId, RootCauseValidation.Id, OrgId, StoreLocationId);
                    // A zero in the second argument and the validation id in the third return all
                    // QA rows for this validation. OnGetRootCauseValidationQA uses the opposite
                    // order to fetch a single row.
                    ValidRootCausesQAList = await rootCauseValidation.GetRootCausesQAList(IncidentId, 0, RootCauseValidation.Id, OrgId, StoreLocationId);

                    // Starts a blank QA model already linked to this validation, so a new QA row
                    // posted from the page carries its parent id.
                    ValidRootCausesQA = new RootCauseValidationQA();
                    ValidRootCausesQA.RootCauseValidationId = hdnRootCauseValidationId;
                    
                    //to fill the select list 
                    List<SelectListItem> probList = new List<SelectListItem>();
                    foreach (var item in ValidRootCausesList)
                    {
                        SelectListItem select = new SelectListItem();
                        select.Value = item.Id.ToString();
                        select.Text = item.ProbableCause;
                        probList.Add(select);
                    }
                    drpValidRootCausesList = probList;
                    
                }

                // Safety permissions are loaded before SetPermissions runs again, so the flags the
                // page renders reflect this call's result.
                await InitialIncidentLog.GetInitialIncidentSafetyPermissions(UserId, IncidentLog_AccessType, EmployeeJobTitleId, OrgId, StoreLocationId);

                SetPermissions();
            }
            catch (Exception ex)
            {
                // Errors are logged and the page still renders with whatever was loaded before the
                // failure.
                Log.Error(ex, ex.Message);
            }
            return Page();
        }

        /// <summary>
        /// AJAX endpoint that returns the validation for the incident id in the request as JSON.
        /// Unlike the other handlers, it rethrows after logging, so a failure reaches the caller as
        /// an error response.
        /// </summary>
        public async Task<IActionResult> OnPostChkRootCauseValidation(int IncidentId)
        {
            LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE.RootCauseValidation rootCauseValidations = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE.RootCauseValidation();

            try
            {
                int? OrgId = SecuritySession.UserProfile.OrgId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                rootCauseValidations = await rootCauseValidation.GetRootCauseValidation(IncidentId, OrgId, StoreLocationId);
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return new JsonResult(rootCauseValidations);
        }

        /// <summary>
        /// Returns one QA row as JSON. When rootCauseQAId is not above zero, ValidRootCausesQA is
        /// never set; bound properties do not bind on GET by default, so the result serializes as
        /// null.
        /// </summary>
        public async Task<JsonResult> OnGetRootCauseValidationQA(int rootCauseQAId)
        {
            try
            {
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;

                if (Core.Common.Common.CheckNullInt(rootCauseQAId) > 0)
                {
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // The QA id goes in the second argument with 0 as the validation id, and
                    // FirstOrDefault picks the first match or null when none is found.
                    var val = await rootCauseValidation.GetRootCausesQAList(IncidentId, Convert.ToInt32(rootCauseQAId),0, OrgId, StoreLocationId);
                    ValidRootCausesQA = val.FirstOrDefault();
                }

            }catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(ValidRootCausesQA);
        }

        /// <summary>
        /// Saves the validation header and then its result rows. Invalid input redirects to
        /// ./Update with an error message.
        /// </summary>
        public async Task<IActionResult> OnPostSaveDetails()
        {
            try
            {
                // A zero hidden id is a create and needs AllowCreate; any other id is an edit and
                // needs AllowEdit. Because AllowCreate is false once a validation exists, a second
                // create for the same incident is refused.
                if ((hdnRootCauseValidationId == 0 && !AllowCreate) || (hdnRootCauseValidationId != 0 && !AllowEdit))
                {
                    return Forbid();
                }
               
                
               
                // Only checked rows are kept. For example, with three rows posted and two checked,
                // selectedResults holds two, and either of those with HowChecked null or ""
                // triggers the second error below. If no rows were posted, this line throws, and
                // the catch logs it before the final redirect.
                var selectedResults = RootCauseValidationResults.AsEnumerable().Where(e => e.Result).ToList();
                var selResultError = selectedResults.Where(e => e.HowChecked == "" || e.HowChecked == null).ToList();
                if (selectedResults.Count < 1)
                {
                    TempData["ErrorMessage"] = "Select atleast one Causes";
                    return RedirectToPage("./Update");
                }
                else if (selResultError.Count > 0)
                {
                    TempData["ErrorMessage"] = "Enter value for How Checked";
                    return RedirectToPage("./Update");
                }
                else
                {
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    long? UserId = SecuritySession.UserProfile.UserId;
                    int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // The incident comes from the session, so the posted RootCauseValidation is
                    // re-targeted to the session incident before it is saved.
                    IncidentId = InitialIncidentLogSession.IncidentLog_Id;
                    
                    if (Core.Common.Common.CheckNullInt(IncidentId) > 0)
                    {
                        RootCauseValidation.IncidentId = IncidentId;
                        RootCauseValidation.Id = hdnRootCauseValidationId;
                        RootCauseValidation.RootCause = RootCause;

                        // The save returns a keyed result. Its "Id" above zero means success,
                        // below zero means failure with the message under "TempData", and zero
                        // leaves both messages unset.
                        var rootCauseVal = await rootCauseValidation.AddUpdateRootCauseValidation(RootCauseValidation, OrgId, StoreLocationId, UserId);
                        if (rootCauseVal != null)
                        {
                            if (Convert.ToInt32(rootCauseVal["Id"].ToString()) > 0)
                            {
                                TempData["Message"] = rootCauseVal["TempData"].ToString();
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20561, "Save", 0, "Root Cause Validation- " + hdnRootCauseValidationId.ToString(), 3, 2023, false);

                                // Every posted result row, not only the checked ones, is stamped
                                // with the hidden validation id before the batch save.
                                RootCauseValidationResults.ForEach(w => w.RootCauseValidationId = hdnRootCauseValidationId);

                                // This reuses rootCauseVal, so the check after this block reads
                                // the result save's outcome. A negative Id here has its "Error
                                // saving" message replaced by the message the result save
                                // returned.
                                rootCauseVal = await rootCauseValidation.AddUpdateRootCauseValidationResult(RootCauseValidationResults, OrgId, StoreLocationId, UserId);
                                if (Convert.ToInt32(rootCauseVal["Id"].ToString()) < 0)
                                {
                                    TempData["ErrorMessage"] = "Error saving Root Cause Validation Result";
                                }
                            }
                            // When the header save itself fails with a negative Id, the results
                            // are never saved and its message is shown.
                            if (Convert.ToInt32(rootCauseVal["Id"].ToString()) < 0)
                            {
                                TempData["ErrorMessage"] = rootCauseVal["TempData"].ToString();
                            }
                        }
                    }
                }
                


            }catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return RedirectToPage("./Update");
        }

        /// <summary>
        /// Saves one QA row for the session incident. It only needs AllowEdit, even when the row is
        /// new.
        /// </summary>
        public async Task<IActionResult> OnPostSaveRootCauseQA()
        {
            try
            {
                if (!AllowEdit)
                {
                    return Forbid();
                }
                IncidentId = InitialIncidentLogSession.IncidentLog_Id;

                if (Core.Common.Common.CheckNullInt(IncidentId) > 0)
                {
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    long? UserId = SecuritySession.UserProfile.UserId;
                    int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // The selected dropdown cause id goes in separately from the bound QA model.
                    // Success is judged by the same positive/negative "Id" convention as the
                    // header save.
                    var res = await rootCauseValidation.AddUpdateRootCauseValidationQA(ValidRootCausesQA, drpValidRootCausesListId, OrgId, StoreLocationId, UserId);
                    if (res != null)
                    {
                        if (Convert.ToInt32(res["Id"].ToString()) > 0)
                        {
                            TempData["Message"] = res["TempData"].ToString();
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20561, "Save", 0, "Root Cause Validation- " + hdnRootCauseValidationId.ToString(), 3, 2023, false);
                        }
                        if (Convert.ToInt32(res["Id"].ToString()) < 0)
                        {
                            TempData["ErrorMessage"] = res["TempData"].ToString();
                        }
                    }
                }

            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return RedirectToPage("./Update");
        }

        /// <summary>
        /// Deletes a validation by its decoded id within the user's org. Return code 1 means
        /// deleted, 0 means failed, and -101 means the record is referenced. Any other code falls
        /// through to the final redirect with no message.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string id)
        {

            try
            {
                int returnValue = 0;

                if (!AllowDelete)
                {
                    return Forbid();
                }

                id = Core.Common.Common.Decode(id);
                int? OrgId = SecuritySession.UserProfile.OrgId;

                returnValue = await rootCauseValidation.RootCauseValidationDelete(Convert.ToInt32(id), OrgId);
                if (returnValue == 1)
                {
                    TempData["Message"] = "Deleted Successsfully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20561, "Delete", 0, "Id-" + hdnRootCauseValidationId.ToString(), 3, 2023, false);
                    // After a successful delete the user goes to the Create page, because this
                    // page has no validation left to show.
                    return RedirectToPage("./Create");
                }
                else if (returnValue == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (returnValue == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);

                // An exception during delete still gives the user an error message as well as the
                // log entry.
                TempData["ErrorMessage"] = "Error on Deletion";
            }

            return RedirectToPage("./Update");
        }

        /// <summary>
        /// The row deleted is chosen by the posted ValidRootCausesQA.Id. The id argument only
        /// appears in the audit text.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteRootCauseQA(string id) {

            try
            {
                int returnValue = 0;

                if (!AllowDelete)
                {
                    return Forbid();
                }

                int? OrgId = SecuritySession.UserProfile.OrgId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                // This delete call is synchronous and uses the same return codes as OnPostDelete:
                // 1, 0 and -101.
                returnValue = rootCauseValidation.DeleteRootCauseQARecord(ValidRootCausesQA.Id, OrgId, StoreLocationId);
                if (returnValue == 1)
                {
                    TempData["Message"] = "Deleted Successsfully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20561, "Delete", 0, "Id-" + id, 3, 2023, false);
                    return RedirectToPage("./Update");
                }
                else if (returnValue == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (returnValue == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Deletion";
            }

            // Every path that is not forbidden returns to ./Update, which reloads the remaining QA
            // rows through OnGet.
            return RedirectToPage("./Update");
        }
    }
}
