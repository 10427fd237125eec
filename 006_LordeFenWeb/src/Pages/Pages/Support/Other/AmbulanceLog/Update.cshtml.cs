/*
 * Loads one ambulance log entry into bound form fields for editing, saves edits to it, deletes it,
 * and answers lookup requests with JSON. The constructor runs once per request and reads the
 * connection string, screen title, create/edit/delete permissions and the user's organisation and
 * location, and every handler depends on these values. OnGet decodes the record Id and decides
 * from screen-validation rows whether Trip Type is shown and mandatory. It then fills the fields
 * through AssignValuesToControls. OnPost validates the bound fields, builds an AmbulanceMaster,
 * passes the patient source values through session keys and saves the entry; OnPostDelete checks
 * permission and that the record exists before deleting.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration) rather than from the
        /// injected options; ambulanceLogCommon and ambulanceLogDB both read it, so it must be set
        /// before either is used.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Passed to each AmbulanceLogCommon instance that ambulanceLogCommon creates.
        /// </summary>
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        /// <summary>
        /// Permission flags filled in the constructor; if its try block throws before they are
        /// assigned they stay false, so OnPost refuses edits and OnPostDelete refuses deletes.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowReadDriverMaster { get; set; }
        /// <summary>
        /// Read from the query string on every request and passed back on each redirect, so the
        /// navigation value survives the round trip.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        [Required]
        public string Ambulance { get; set; }
        [BindProperty]
        public string HiddenId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlAmbulance { get; set; }
        [BindProperty]
        [Required]
        public DateTime? LogDate { get; set; }
        [BindProperty]
        [Required]
        public string InTime { get; set; }
        [BindProperty]
        [Required]
        public string OutTime { get; set; }
        [BindProperty]
        [Required]
        public string FromLocation { get; set; }
        [BindProperty]
        [Required]
        public string ToLocation { get; set; }
        /// <summary>
        /// Kilometre and fuel values are strings so that a stored zero can be shown as an empty
        /// box; OnPost parses them back and treats an empty string as zero or as not set.
        /// </summary>
        [BindProperty]
        public string? StartingKm { get; set; }
        [BindProperty]
        public string ClosingKm { get; set; }
        [BindProperty]
        public string? DetailOfWork { get; set; }
        [BindProperty]
        public string ConsumptionFuel { get; set; }
        [BindProperty]
        public string DriverEmployeeCode { get; set; }
        [BindProperty]
        public string DriverEmployeeName { get; set; }
        /// <summary>
        /// The hidden fields carry numeric employee and patient ids, which OnPost reads with
        /// long.Parse; the matching code and name fields carry display text.
        /// </summary>
        [BindProperty]
        public string DriverEmployeeNameHiddenField { get; set; }
        [BindProperty]
        public string CheckedByEmployeeCode { get; set; }
        [BindProperty]
        public string CheckedByEmployeeName { get; set; }
        [BindProperty]
        public string CheckedByEmployeeNameHiddenField { get; set; }
        /// <summary>
        /// Holds either "Other" or "Employee"; OnPost maps these to the session values 1009 and 95,
        /// and AssignValuesToControls maps the stored id back to one of the two strings.
        /// </summary>
        [BindProperty]
        public string SourceTypeCheckBoxList { get; set; }
        [BindProperty]
        public string PatientName { get; set; }
        [BindProperty]
        public string PatientNameHiddenField { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public string TripType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTripType { get; set; }
        /// <summary>
        /// Both Trip Type flags are bound, so on post they come from the submitted form rather than
        /// being recomputed from the screen validation rows as OnGet does.
        /// </summary>
        [BindProperty]
        public bool IsMandatoryTripType { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityTripType { get; set; }
        /// <summary>
        /// Organisation and store location of the signed-in user, copied from the session profile
        /// in the constructor and used for screen validation and the trip type list.
        /// </summary>
        public int cOrgId { get; set; }
        public int cLocationId { get; set; }
        /// <summary>
        /// Expression-bodied, so each access builds a new instance with the current connection
        /// string and no state is kept between calls.
        /// </summary>
        private Support.Other.AmbulanceLog.AmbulanceLogCommon ambulanceLogCommon => new Support.Other.AmbulanceLog.AmbulanceLogCommon(strConnectionString, Configuration);
        private AmbulanceLogDB ambulanceLogDB => new AmbulanceLogDB(strConnectionString);

        /// <summary>
        /// Runs for every request to this page. Any exception is logged and swallowed, leaving
        /// every property after the failing step at its default value.
        /// </summary>
        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)SupportScreenId.Other.AmbulanceLog, strConnectionString);
                // Item1, Item2 and Item3 are the create, edit and delete rights, in the order they
                // are assigned below.
                Tuple<bool, bool, bool> privileges = ambulanceLogCommon.GetPermission((int)TaskId.Support.AmbulanceLog);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                AllowCreate = privileges.Item1;
                AllowEdit = privileges.Item2;
                AllowDelete = privileges.Item3;
                this.Configuration = configuration;
                cOrgId = SecuritySession.UserProfile.OrgId;
                cLocationId = SecuritySession.UserProfile.StoreLocationId;
                AllowReadDriverMaster = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.AmbulanceLog, PermissionType.Read);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Id arrives encoded and is decoded before use. Any failure, including a decoded value
        /// that Convert.ToInt64 cannot read, lands in the catch and redirects to Index with "No
        /// Record Found".
        /// </summary>
        public async System.Threading.Tasks.Task<IActionResult> OnGet(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                ddlAmbulance = ambulanceLogCommon.LoadDropDown().Result;
                // The enum value is boxed and converted to int so it can be compared with the
                // ScreenId column of the validation rows.
                object screenID = SupportScreenId.Other.AmbulanceLog;
                int screenId = Convert.ToInt32(screenID);
                ddlAmbulance = ambulanceLogCommon.LoadDropDown().Result;
                var screenvalidationresult = await ambulanceLogCommon.GetScreenValidationList(cOrgId);
                var screenvalidation = screenvalidationresult;
                // With no table or no rows, the else branch hides Trip Type and makes it optional.
                if (screenvalidation != null && screenvalidation.Tables.Count > 0 && screenvalidation.Tables[0].Rows.Count > 0)
                {
                    var datatable = screenvalidation.Tables[0];
                    // Trip Type is shown if any row has this screen's id, a FieldName that trims
                    // to "Trip Type" and a true IsShow; a row with a null in any of those columns
                    // is skipped. For example, a row with ScreenId equal to this screen, FieldName
                    // " Trip Type ", IsShow 1 and IsMandatory 0 makes the field visible but not
                    // required.
                    bool triptypeshow = datatable.AsEnumerable()
                    .Any(row =>
                        row["ScreenId"] != DBNull.Value &&
                        row["FieldName"] != DBNull.Value &&
                        row["IsShow"] != DBNull.Value &&
                        Convert.ToInt32(row["ScreenId"]) == screenId &&
                        row["FieldName"].ToString().Trim() == "Trip Type" &&
                        Convert.ToBoolean(row["IsShow"]));

                    bool triptypemandatory = datatable.AsEnumerable().Any(row =>
                        row["ScreenId"] != DBNull.Value && // Handle DBNull
                        row["FieldName"] != DBNull.Value &&
                        row["IsMandatory"] != DBNull.Value &&
                        Convert.ToInt32(row["ScreenId"]) == screenId &&
                        row["FieldName"].ToString().Trim() == "Trip Type" &&
                        Convert.ToBoolean(row["IsMandatory"]));

                    IsButtonVisibilityTripType = triptypeshow;
                    IsMandatoryTripType = triptypemandatory;

                }
                else
                {
                    IsButtonVisibilityTripType = false;
                    IsMandatoryTripType = false;
                }
                // The trip type list is loaded only when the field is shown.
                if (IsButtonVisibilityTripType)
                {
                    ddlTripType = ambulanceLogCommon.LoadTripTypeDropDown(cOrgId, cLocationId).Result;
                }

                // Only Id, organisation and location are filled in before the lookup.
                LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ambulanceLogListData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                ambulanceLogListData.Id = Convert.ToInt64(Id);
                ambulanceLogListData.OrgId = SecuritySession.UserProfile.OrgId;
                ambulanceLogListData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                await AssignValuesToControls(ambulanceLogListData);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "No Record Found";                
                return RedirectToPage("./Index", new { hdnNavId });

            }
            return Page();
        }

        /// <summary>
        /// Fetches log entries for the given criteria and copies the one whose Id matches into the
        /// bound fields. If none matches, nothing is assigned and OnGet still renders the page with
        /// empty fields instead of redirecting.
        /// </summary>
        private async Task AssignValuesToControls(LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster AmbulanceLogListData)
        {
            var AmbulanceLogData = await ambulanceLogDB.GetAmbulanceLogList(AmbulanceLogListData);
            var AmbulanceLogs = AmbulanceLogData;
            var AmbulanceLog = AmbulanceLogs.FirstOrDefault(e => e.Id == AmbulanceLogListData.Id);
            if (AmbulanceLog != null)
            {
                HiddenId = AmbulanceLogListData.Id.ToString();
                Ambulance = AmbulanceLog.AmbulanceId.ToString();
                LogDate = AmbulanceLog.LogDate;
                InTime = AmbulanceLog.InTime;
                OutTime = AmbulanceLog.OutTime;
                FromLocation = AmbulanceLog.FromLocation;
                ToLocation = AmbulanceLog.ToLocation;
                // A stored zero is left as null so the form shows an empty box. For example,
                // StartingKm 0 gives "0" and is skipped, while 125 gives "125" and is shown.
                if (AmbulanceLog.StartingKm.ToString() != "0")
                {
                    StartingKm = AmbulanceLog.StartingKm.ToString();
                }
                if (AmbulanceLog.ClosingKm.ToString() != "0")
                {
                    ClosingKm = AmbulanceLog.ClosingKm.ToString();
                }
                DetailOfWork = AmbulanceLog.DetailOfWork;
                // Decimal equality ignores scale, so stored values of 0, 0.0 and 0.00 all display
                // as empty.
                if (AmbulanceLog.ConsumptionFuel == 0.00M)
                {
                    ConsumptionFuel = String.Empty;
                }
                else
                {
                    ConsumptionFuel = AmbulanceLog.ConsumptionFuel.ToString();
                }
                DriverEmployeeCode = AmbulanceLog.DriverEmployeeCode;
                DriverEmployeeName = AmbulanceLog.DriverEmployeeName;
                DriverEmployeeNameHiddenField = AmbulanceLog.DriverEmployeeId.ToString();
                CheckedByEmployeeCode = AmbulanceLog.CheckedByEmployeeCode;
                CheckedByEmployeeName = AmbulanceLog.CheckedByEmployeeName;
                CheckedByEmployeeNameHiddenField = AmbulanceLog.CheckedByEmployeeId.ToString();
                PatientName = AmbulanceLog.PatientName;
                // Any id other than 1009, including 0 when there is no patient source, is shown as
                // Employee.
                if (AmbulanceLog.PatientSourceTypeId == 1009)//Other
                {
                    SourceTypeCheckBoxList = "Other";
                }
                else//Employee
                {
                    SourceTypeCheckBoxList = "Employee";
                }
                PatientNameHiddenField = AmbulanceLog.PatientSourceId.ToString();
                Remark = AmbulanceLog.Remark;
                // A TripTypeId of 0 becomes "0", the value OnPost treats as no selection when Trip
                // Type is mandatory.
                TripType = AmbulanceLog.TripTypeId.ToString();
            }
        }

        /// <summary>
        /// Each failed check sets an error and jumps to the function label, which reloads the lists
        /// and re-renders the page with the posted values; only a positive save result redirects.
        /// </summary>
        public async Task<IActionResult> OnPost(string Id)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    TempData["ErrorMessage"] = "Please Fill all Required Field";
                    goto function;
                }
                if (!AllowEdit)
                {
                    TempData["ErrorMessage"] = "You do not have permission to update";
                    goto function;
                }
                // Rejects a log date later than the current moment. LogDate is Required, so a null
                // has already failed the model state check. For example, tomorrow at midnight
                // compares as later and is refused, while today at midnight passes.
                if (DateTime.Compare(DateTime.Now, Convert.ToDateTime(LogDate)) < 0)
                {
                    TempData["ErrorMessage"] = "Log Date Cannot be Greater Than Today";
                    goto function;
                }
                else if (IsMandatoryTripType && TripType == "0")
                {
                    // Reached when Trip Type is mandatory and the posted value is "0", the
                    // unselected value.
                    TempData["ErrorMessage"] = "Trip Type is required";
                    goto function;
                }
                long status = 0;
                LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster AmbulanceLogListData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();

                // An empty HiddenId leaves the Id at its default of zero.
                if (!string.IsNullOrEmpty(HiddenId))
                {
                    AmbulanceLogListData.Id = long.Parse(HiddenId);
                }
                
                // int.Parse throws on a non-numeric ambulance value, and the catch turns that into
                // "Error in data updation".
                AmbulanceLogListData.AmbulanceId = int.Parse(Ambulance);
                AmbulanceLogListData.LogDate = LogDate ?? DateTime.Now;
                AmbulanceLogListData.InTime = InTime.ToString();
                AmbulanceLogListData.OutTime = OutTime.ToString();
                AmbulanceLogListData.FromLocation = FromLocation.ToString();
                AmbulanceLogListData.ToLocation = ToLocation.ToString();
                // Non-empty kilometre and fuel strings are parsed; for example, "12.5" in a
                // kilometre box makes int.Parse throw, and the error is reported through the
                // catch.
                if (!string.IsNullOrEmpty(StartingKm))
                {
                    AmbulanceLogListData.StartingKm = int.Parse(StartingKm.ToString());
                }
                else
                {
                    AmbulanceLogListData.ClosingKm = 0;
                }
                if (!string.IsNullOrEmpty(ClosingKm))
                {
                    AmbulanceLogListData.ClosingKm = int.Parse(ClosingKm.ToString());
                }
                else
                {
                    AmbulanceLogListData.ClosingKm = 0;
                }
                if (!string.IsNullOrEmpty(DetailOfWork))
                {
                    AmbulanceLogListData.DetailOfWork = DetailOfWork.ToString();
                }
                if (!string.IsNullOrEmpty(ConsumptionFuel))
                {
                    AmbulanceLogListData.ConsumptionFuel = decimal.Parse(ConsumptionFuel.ToString());
                }
                if (!string.IsNullOrEmpty(DriverEmployeeNameHiddenField))
                {
                    AmbulanceLogListData.DriverEmployeeId = long.Parse(DriverEmployeeNameHiddenField.ToString());
                }
                if (!string.IsNullOrEmpty(DriverEmployeeName))
                {
                    AmbulanceLogListData.DriverEmployeeName = DriverEmployeeName.ToString().Trim();
                }
                if (!string.IsNullOrEmpty(PatientName))
                {
                    AmbulanceLogListData.PatientName = PatientName.ToString();
                }
                if (!string.IsNullOrEmpty(CheckedByEmployeeNameHiddenField))
                {
                    AmbulanceLogListData.CheckedByEmployeeId = long.Parse(CheckedByEmployeeNameHiddenField.ToString());//Hidden Variable
                }
                if (!string.IsNullOrEmpty(Remark))
                {
                    AmbulanceLogListData.Remark = Remark.ToString();
                }
                // The patient source type and id pass through session keys and are read back
                // below. A choice that is neither "Other" nor "Employee" leaves any earlier
                // PatientSourceTypeId in the session as it was.
                if (SourceTypeCheckBoxList == "Other")
                {
                    HttpContext.Session.SetString("PatientSourceTypeId", "1009");//Other
                }
                else if (SourceTypeCheckBoxList == "Employee")
                {
                    HttpContext.Session.SetString("PatientSourceTypeId", "95");//Employee
                }

                // Removing the key when the field is empty stops an id from an earlier post in the
                // same session from being read back below.
                if (!string.IsNullOrEmpty(PatientNameHiddenField))
                {
                    HttpContext.Session.SetString("PatientSourceId", PatientNameHiddenField);
                }
                else
                {
                    HttpContext.Session.Remove("PatientSourceId");
                }
                AmbulanceLogListData.CreatedUserId = SecuritySession.UserProfile.UserId;
                AmbulanceLogListData.UpdatedUserId = SecuritySession.UserProfile.UserId;
                AmbulanceLogListData.OrgId = SecuritySession.UserProfile.OrgId;
                AmbulanceLogListData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // Both patient source values are zeroed unless a source id is present. If the type
                // key is absent, GetString returns null, which is not equal to "", and
                // Convert.ToInt32 of a null string yields 0.
                if (HttpContext.Session.GetString("PatientSourceId") != "" && HttpContext.Session.GetString("PatientSourceId") != null)
                {
                    if (HttpContext.Session.GetString("PatientSourceTypeId") != "")
                    {
                        AmbulanceLogListData.PatientSourceTypeId = Convert.ToInt32(HttpContext.Session.GetString("PatientSourceTypeId"));
                    }
                    else
                    {
                        AmbulanceLogListData.PatientSourceTypeId = 0;
                    }
                    if (HttpContext.Session.GetString("PatientSourceId") != "")
                    {
                        AmbulanceLogListData.PatientSourceId = Convert.ToInt64(HttpContext.Session.GetString("PatientSourceId"));

                    }
                    else
                    {
                        AmbulanceLogListData.PatientSourceId = 0;
                    }
                }
                else
                {
                    AmbulanceLogListData.PatientSourceTypeId = 0;
                    AmbulanceLogListData.PatientSourceId = 0;
                }
                // TripType is parsed only when the field is shown; otherwise 0 is sent.
                if (IsButtonVisibilityTripType)
                {
                    AmbulanceLogListData.TripTypeId = int.Parse(TripType);
                }
                else
                {
                    AmbulanceLogListData.TripTypeId = 0;
                }

                // The entity, carrying the existing Id taken from HiddenId, is passed to
                // CreateAmbulanceLog; a result above zero counts as success.
                long result = await ambulanceLogDB.CreateAmbulanceLog(AmbulanceLogListData);
                status = result;
                if (status > 0)
                {
                    TempData["Message"] = "Updated SuccessFully";
                    // The audit call is skipped only when SessionId is null, because an empty
                    // string still satisfies the second test.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AmbulanceLog, "Update", 0, "", 3, 2023);
                    }
                    // Success redirects to the Create page, not back to this one.
                    return RedirectToPage("./Create", new { hdnNavId });
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in data updation";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error in data updation";
                Serilog.Log.Error(ex, ex.Message);
            }
        // Shared exit for validation failures and errors: the title and dropdown options are
        // rebuilt so the re-rendered page has them.
        function:
            ScreenName = SetScreenTitle((int)SupportScreenId.Other.AmbulanceLog, strConnectionString);
            ddlAmbulance = ambulanceLogCommon.LoadDropDown().Result;

            if (IsButtonVisibilityTripType)
            {
                ddlTripType = ambulanceLogCommon.LoadTripTypeDropDown(cOrgId, cLocationId).Result;
            }

            return Page();
        }
        /// <summary>
        /// Returns the Other-type dropdown data from AmbulanceLogCommon as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetOtherTypeDropdown()
        {
            var result = await ambulanceLogCommon.GetOtherTypeDropdown();
            return new JsonResult(result);
        }

        /// <summary>
        /// Deletes the record named by HiddenId; the route Id is only decoded here and encoded
        /// again for the redirect back to Update.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                long status = 0;
                LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster AmbulanceLogListData = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                AmbulanceLogListData.Id = long.Parse(HiddenId);
                AmbulanceLogListData.OrgId = SecuritySession.UserProfile.OrgId;
                AmbulanceLogListData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // Refuses the delete when the user lacks delete rights or when the record is not
                // among the entries returned for the user's organisation and location.
                if (!AllowDelete || !(await ambulanceLogDB.GetAmbulanceLogList(AmbulanceLogListData)).Any(e => e.Id == AmbulanceLogListData.Id))
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                    return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
                }
                long result = await ambulanceLogDB.DeleteAmbulanceLog(AmbulanceLogListData);
                status = result;
                // -101 means the record is referenced and cannot be deleted, 0 a failed delete and
                // 1 success; any other value falls through to the redirect without setting a
                // message.
                if (status == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be Deleted";
                }

                else if (status == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (status == 1)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AmbulanceLog, "Delete", 0, "", 3, 2023);
                    TempData["Message"] = "Deleted Successfully";
                    return RedirectToPage("./Create", new { hdnNavId });
                }
            }
            catch (Exception ex)
            {
                // Exceptions from decoding, from parsing HiddenId or from the database calls end
                // here and fall through to the redirect back to Update.
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            ScreenName = SetScreenTitle((int)SupportScreenId.Other.AmbulanceLog, strConnectionString);
            ddlAmbulance = ambulanceLogCommon.LoadDropDown().Result;
            // Every path except success returns to Update with the Id encoded again, so the
            // message is shown on the edit page.
            return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });

        }
        /// <summary>
        /// Looks up a driver by the entered employee code and returns the result as JSON.
        /// </summary>
        public async Task<IActionResult> OnGetDriverEmployeeCode(string DriverEmployeeCode)
        {
            var result = await ambulanceLogCommon.GetDriverEmployeeCode(DriverEmployeeCode);
            return new JsonResult(result);
        }
        /// <summary>
        /// Passes the patient name text and the selected source type through to AmbulanceLogCommon
        /// and returns its result as JSON.
        /// </summary>
        public async Task<IActionResult> OnGetPatientName(string PatientName, string SourceTypeCheckBoxList)
        {
            var result = await ambulanceLogCommon.GetPatientName(PatientName, SourceTypeCheckBoxList);
            return new JsonResult(result);
        }
    }
}
