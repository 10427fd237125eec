/*
 * Drives the page for viewing, editing and deleting one ergonomics entry. OnGet decodes the
 * encoded id from the query, loads the stored entry and copies its fields into the bound
 * properties the view renders. JSON handlers then serve employee lookups and a dropdown, save the
 * entry through ErgonomicsEntryAddOrUpdate, and delete it through a shared delete routine. The
 * save and delete handlers return JSON objects carrying a success flag and a message. Both check
 * the edit and delete flags that the constructor fills from the current user's task permissions.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;

using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Support.ErgonomicsBE;

using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.Support.ErgonomicsDA;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Support.Ergonomics
{
    /// <summary>
    /// Page model whose edit and delete flags are fixed when the page model is constructed, so
    /// every handler on the same request sees the same permission result.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Holds the connection strings that both data-access properties and the delete handler
        /// pass to their database classes; it is set in the constructor from configuration, not
        /// from the injected options.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        #region "Views"
        public string? ScreenName { get; set; }
        /// <summary>
        /// Both flags start false and stay false if the permission lookup throws, so the save and
        /// delete handlers then answer "Permission denied."
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        #endregion
        #region "BindProperty"
        /// <summary>
        /// RecordId is the decoded numeric key, while EnCodeRecordId keeps the encoded form from
        /// the URL so the view can send it back unchanged.
        /// </summary>
        [BindProperty]
        public int RecordId { get; set; }
        [BindProperty]
        public string EnCodeRecordId { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string OtherName { get; set; }
        [BindProperty]
        public int? OtherGenderId { get; set; }
        [BindProperty]
        public int? OtherAge { get; set; }

        /// <summary>
        /// Holds either "Employee" or "Other"; OnGet derives it from the stored source type and the
        /// view passes it to the employee lookup.
        /// </summary>
        [BindProperty]
        public string? SourceTypeCheckBoxList { get; set; }
        /// <summary>
        /// The fifteen step values are copied one-to-one from the stored entry in OnGet; this page
        /// does not recompute them.
        /// </summary>
        [BindProperty]
        public int Step1Value { get; set; }
        [BindProperty]
        public int Step2Value { get; set; }
        [BindProperty]
        public int Step3Value { get; set; }
        [BindProperty]
        public int Step4Value { get; set; }
        [BindProperty]
        public int Step5Value { get; set; }
        [BindProperty]
        public int Step6Value { get; set; }
        [BindProperty]
        public int Step7Value { get; set; }
        [BindProperty]
        public int Step8Value { get; set; }
        [BindProperty]
        public int Step9Value { get; set; }
        [BindProperty]
        public int Step10Value { get; set; }
        [BindProperty]
        public int Step11Value { get; set; }
        [BindProperty]
        public int Step12Value { get; set; }
        [BindProperty]
        public int Step13Value { get; set; }
        [BindProperty]
        public int Step14Value { get; set; }
        [BindProperty]
        public int Step15Value { get; set; }
        /// <summary>
        /// The totals, the final score and the risk category are taken from the stored record as
        /// they are, not derived from the step values here.
        /// </summary>
        [BindProperty]
        public int TotalArmAndWristScore { get; set; }
        [BindProperty]
        public int TotalNeckTrunkAndLegScore { get; set; }
        [BindProperty]
        public int FinalRULAScore { get; set; }
        [BindProperty]
        public string Line { get; set; }
        [BindProperty]
        public int RiskCategoryId { get; set; }

        /// <summary>
        /// Not bound; it holds the loaded entry only for the GET request so the view can read
        /// fields that have no property of their own.
        /// </summary>
        public ErgonomicsEntry ergonomics { get; set; }

        [BindProperty]
        public List<SelectListItem> GenderList { get; set; }

        #endregion
        #region "Services"
        /// <summary>
        /// Each access builds a new data-access object, so two calls in one handler use two
        /// separate instances.
        /// </summary>
        public ErgonomicsEntryDB _ergonomicsEntryDB => new(strConnectionString);
        private EmployeeSearchDB EmployeeSearchServiceObject => new(strConnectionString);
        #endregion
        #region "Constructor"
        /// <summary>
        /// The base class receives the injected options, but this class keeps its own connection
        /// strings built from configuration.
        /// </summary>
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must run before the screen title and before any data-access property is used,
                // since those all read this field.
                strConnectionString = getconnectionstring(configuration);
                // The screen title is looked up by the ergonomics entry screen id, so the page
                // shows whatever name is configured for that screen.
                ScreenName = SetScreenTitle((int)SupportScreenId.Ergonomics.ErgonomicsEntry, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region "IsPermission"

        /// <summary>
        /// Reads the Update and Delete task permissions for the ergonomics entry task; any failure
        /// is logged and leaves both flags false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Ergonomics.ErgonomicsEntry, PermissionType.Update);
                this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Ergonomics.ErgonomicsEntry, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        #endregion

        #region "OnGetCall"
        /// <summary>
        /// Decodes the id, loads the gender list and the entry, and copies the entry into the bound
        /// properties; a decode or parse failure redirects to the index page with "Record Not
        /// Found".
        /// </summary>
        public async Task<IActionResult> OnGet(string id)
        {
            try
            {
                // Keeps the encoded id before the parameter is overwritten with its decoded value.
                EnCodeRecordId = id;
                id = LordeFen.Core.Common.Common.Decode(id);
                // int.Parse throws on a non-numeric decoded value, which sends control to the
                // catch and the redirect.
                RecordId = int.Parse(id);
                GenderList = await _ergonomicsEntryDB.GetGenderDropdown();
                // If no entry is found, the null check below skips the copying and the page
                // renders with default values instead of redirecting.
                ergonomics = await _ergonomicsEntryDB.GetErgonomicsEntryById(int.Parse(id));
                if (ergonomics != null)
                {
                    EmployeeId = ergonomics.SourceId;
                    EmployeeCode = ergonomics.EmployeeCode;
                    EmployeeName = ergonomics.EmployeeName;
                    OtherName = ergonomics.OtherName;
                    // Nullable gender and age stay null when the stored values are null, so the
                    // form shows those inputs empty rather than zero.
                    OtherGenderId = ergonomics.OtherGender != null ? (int)ergonomics.OtherGender : null;
                    OtherAge = ergonomics.OtherAge != null ? (int)ergonomics.OtherAge : null;
                    Line = ergonomics.Line;
                    Step1Value = ergonomics.Step1Value;
                    Step2Value = ergonomics.Step2Value;
                    Step3Value = ergonomics.Step3Value;
                    Step4Value = ergonomics.Step4Value;
                    Step5Value = ergonomics.Step5Value;
                    Step6Value = ergonomics.Step6Value;
                    Step7Value = ergonomics.Step7Value;
                    Step8Value = ergonomics.Step8Value;
                    Step9Value = ergonomics.Step9Value;
                    Step10Value = ergonomics.Step10Value;
                    Step11Value = ergonomics.Step11Value;
                    Step12Value = ergonomics.Step12Value;
                    Step13Value = ergonomics.Step13Value;
                    Step14Value = ergonomics.Step14Value;
                    Step15Value = ergonomics.Step15Value;
                    TotalArmAndWristScore = ergonomics.TotalArmWristScore;
                    TotalNeckTrunkAndLegScore = ergonomics.TotalNeckTrunkLegScore;
                    FinalRULAScore = ergonomics.FinalRulaScore;
                    RiskCategoryId = ergonomics.RiskCategoryId;
                    // Source type 95 maps to "Employee" and any other value, for example 1009,
                    // maps to "Other"; this matches the ids that GetEmployeeName sends back for
                    // each label.
                    SourceTypeCheckBoxList = ergonomics.SourceTypeId == 95 ? "Employee" : "Other";
                }

            }
            catch (Exception ex)
            {
                // Only exceptions lead to the redirect; a missing record does not.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./index");
            }

            return Page();
        }
        #endregion
        #region "Handler Method"

        /// <summary>
        /// AJAX handler that returns the other-type dropdown items as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetOtherTypeDropdown()
        {
            var list = await _ergonomicsEntryDB.GetOtherTypeDropdown();
            return new JsonResult(list);
        }

        /// <summary>
        /// AJAX handler that wraps GetEmployeeName and returns the filled search object as JSON,
        /// even when nothing matched.
        /// </summary>
        public async Task<IActionResult> OnGetEmployeeName(string EmployeeName, string SourceTypeCheckBoxList)
        {
            var empSearch = await GetEmployeeName(EmployeeName, SourceTypeCheckBoxList);
            return new JsonResult(empSearch);
        }

        /// <summary>
        /// Searches for an employee by code within the user's organisation and location, and fills
        /// the returned object from the first match.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeName(string PatientName, string SourceTypeCheckBoxList)
        {
            var EmployeeSearchData = new EmployeeSearch();

            var data = new List<EmployeeSearch>();
            EmployeeSearchData = new EmployeeSearch();

            try
            {
                // An empty or null code leaves EmployeeCode unset, so the search runs with only
                // the organisation, location and source type filters.
                if (PatientName is not null and not "")
                {
                    EmployeeSearchData.EmployeeCode = PatientName.ToString();
                }
                // The session profile limits the search to the signed-in user's organisation and
                // location.
                EmployeeSearchData.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                EmployeeSearchData.EmployeeLocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
                // The comparison ignores case, so "other" and "Other" both give 1009; any other
                // text, such as "Employee", gives 95. A null argument throws here, and the catch
                // returns the partly filled object.
                if (SourceTypeCheckBoxList.ToUpper() == "OTHER")
                {
                    EmployeeSearchData.ParticipantSourceTypeId = 1009;
                }
                else
                {
                    EmployeeSearchData.ParticipantSourceTypeId = 95;
                }
                // Only the first row of the result is used; any further rows are ignored.
                data = await EmployeeSearchServiceObject.GetEmployeeDetails(EmployeeSearchData);

                // With no rows, the object keeps only the search filters and is returned without a
                // name or id.
                if (data is not null and { Count: > 0 })
                {
                    EmployeeSearchData.EmployeeCode = data[0].EmployeeCode;
                    EmployeeSearchData.EmployeeName = data[0].EmployeeName;
                    EmployeeSearchData.EmployeeId = data[0].Id;
                    EmployeeSearchData.GenderId = data[0].GenderId;
                    EmployeeSearchData.Age = data[0].Age;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Returned even after an exception, so callers get an object back instead of an error.
            return EmployeeSearchData;
        }
        /// <summary>
        /// Saves the JSON-posted entry after the permission and validation checks, filling
        /// organisation, date, user and location from the session before calling the data layer.
        /// </summary>
        public async Task<IActionResult> OnPostErgonomicsEntryAddOrUpdate([FromBody] ErgonomicsEntry ergonomicsEntry)
        {
            // The check uses the flag set in the constructor, so a user without Update permission
            // is refused before any validation or database work.
            if (!AllowEdit)
            {
                return new JsonResult(new { success = false, message = "Permission denied." });
            }
            // Fails if model binding recorded any validation error for this request.
            if (!ModelState.IsValid)
            {
                var message = "Please fill all required fields.";
                return new JsonResult(new
                {
                    success = false,
                    message = message

                });
            }
            try
            {
                // The organisation id is narrowed to short to fit the entity's field; these
                // server-side values replace whatever the client posted.
                ergonomicsEntry.OrgId = (short)SessionHelper.SecuritySession.UserProfile.OrgId;
                // The record date is stamped with the server's local time at save.
                ergonomicsEntry.RecordDate = DateTime.Now;
                ergonomicsEntry.UpdatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
                ergonomicsEntry.LocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
                IDictionary<string, string> msg = await ErgonomicsEntryAddOrUpdate(ergonomicsEntry);

                if (msg is not null)
                {
                    // Id "1" means saved and Id "2" means a known failure; Id "0" from the
                    // helper's catch matches neither branch and falls through to the final
                    // "Unknown error occurred."
                    if (msg["Id"] == "1")
                    {
                        var tempvalue = msg["Tempvalue"].ToString();
                        // The message is also placed in TempData so that a later page request can
                        // show it.
                        TempData["Message"] = tempvalue;

                        return new JsonResult(new
                        {
                            success = true,
                            message = tempvalue,
                            isUpdate = msg["IsUpdate"]

                        });
                    }
                    else if (msg["Id"] == "2")
                    {
                        var tempvalue = msg["Tempvalue"].ToString();
                        return new JsonResult(new
                        {
                            success = false,
                            message = tempvalue,
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, message = "An error occurred while saving the Report." });
            }
            // Reached when the helper reports Id "0".
            return new JsonResult(new { success = false, message = "Unknown error occurred." });
        }

        /// <summary>
        /// Turns the data layer's integer result into a dictionary with Id, Tempvalue and, on
        /// success, IsUpdate.
        /// </summary>
        public async Task<IDictionary<string, string>> ErgonomicsEntryAddOrUpdate(ErgonomicsEntry ergonomicsEntry)
        {
            // With isUpdate set to 1, a positive result takes the second branch and returns the
            // COM_0102 message, and a failure other than -101 or -102 returns "Error in Updation".
            int isUpdate = 1;
            try
            {
                int res = await _ergonomicsEntryDB.ErgonomicsEntryAddOrUpdate(ergonomicsEntry);
                // Any positive result counts as success; -101 and -102 are mapped to their own
                // messages, and zero or any other negative value is a generic failure.
                if (res > 0)
                {
                    if (isUpdate == 0)
                    {
                        return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101") }, { "IsUpdate", "false" } };
                    }
                    else
                    {
                        return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102") }, { "IsUpdate", "false" } };
                    }
                }

                else if (res == -101)
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Creation " } };
                }
                else if (res == -102)
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Record Already Exists " } };

                }
                else
                {
                    if (isUpdate == 0)
                    {
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Creation" } };
                    }
                    else
                    {
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // The catch returns Id "0" instead of rethrowing, so the calling handler always
                // receives a dictionary.
                return new Dictionary<string, string> { { "Id", "0" }, { "Tempvalue", "Error occurred while processing" } };
            }


        }
        #endregion
        #region "Delete Method"
        /// <summary>
        /// Deletes the entry whose encoded id is posted, after the Delete permission check, and
        /// logs an audit entry on success.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            if (!AllowDelete)
            {
                return new JsonResult(new { success = false, message = "Permission denied." });
            }

            try
            {
                // Decoding and Convert.ToInt32 may throw on a bad id; the catch then returns
                // "Error on loading data".
                Id = LordeFen.Core.Common.Common.Decode(Id);
                var _commonDB = new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);
                // The shared delete routine is given the organisation, the numeric id and the
                // table name, and reports the outcome as an integer.
                int Result = await _commonDB.DeleteRecord(SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "sSupport.tErgonomicsEntry");
                // 0 is a failure, 1 is success and -101 means other records refer to this one; any
                // other value falls out of the switch.
                switch (Result)
                {
                    case 0:
                        return new JsonResult(new { success = false, message = "Error on Deletion" });
                    case 1:
                        // The audit entry records the id together with whatever "Code" value
                        // TempData holds at this point.
                        await AuditHelper.CreateAuditActivityLog(
                            SessionHelper.SecuritySession.UserProfile.OrgId,
                            SessionHelper.SecuritySession.UserProfile.UserId,
                            SessionHelper.SecuritySession.UserProfile.SessionId,
                            20642,
                            "Delete", 0, "Id-" + Id + ",Code-" + TempData["Code"], 3,
                            2023, false);
                        // Return success response with the redirect URL
                        return new JsonResult(new { success = true, message = "Deleted Successfully", redirectUrl = "/YourPage/Create" });
                    // Deletion is refused when other records still point to this entry.
                    case -101:
                        return new JsonResult(new { success = false, message = "Referred Record cannot be Deleted" });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, message = "Error on loading data" });
            }

            // Reached for any result that the switch does not handle.
            return new JsonResult(new { success = false, message = "Unexpected Error" });
        }

        #endregion
    }

}
