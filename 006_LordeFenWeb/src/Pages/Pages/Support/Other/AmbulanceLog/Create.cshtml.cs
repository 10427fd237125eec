/*
 * Handles the page for entering one ambulance log record. The constructor runs per request: it
 * reads the screen title, the navigation id from the query string and the user's permissions.
 * OnGet fills the ambulance list and calls gettriptype, which uses the screen validation settings
 * to decide whether the trip type field is shown and whether it is required. OnPost validates the
 * form, maps the bound strings onto an AmbulanceMaster, and passes patient source details through
 * session keys. It then saves through AmbulanceLogDB and redirects on success, or refills the
 * lists and redisplays the page with an error. Named GET handlers return JSON lookups for the
 * driver, patient and other-type fields.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        #region Property definition
        public String ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// This is the read right on the employee master task. It is computed separately from this
        /// screen's create, edit and delete rights.
        /// </summary>
        public bool AllowReadDriverMaster { get; set; }

        /// <summary>
        /// Set from the query string in the constructor and carried into the redirect after a
        /// successful save.
        /// </summary>
        [BindProperty]
        public Int32? hdnNavId { get; set; }
        [BindProperty]
        public string Ambulance { get; set; }
        [BindProperty]
        public string TripType { get; set; }
        /// <summary>
        /// When not empty, this value is parsed into the record's Id before saving.
        /// </summary>
        [BindProperty]
        public string HiddenId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlAmbulance { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTripType { get; set; }
        [BindProperty]
        public DateTime? LogDate { get; set; }
        [BindProperty]
        public string InTime { get; set; }
        [BindProperty]
        public string OutTime { get; set; }
        [BindProperty]
        public string FromLocation { get; set; }
        [BindProperty]
        public string ToLocation { get; set; }
        [BindProperty]
        public string StartingKm { get; set; }
        [BindProperty]
        public string ClosingKm { get; set; }
        [BindProperty]
        public string DetailOfWork { get; set; }
        [BindProperty]
        public string ConsumptionFuel { get; set; }
        [BindProperty]
        public string DriverEmployeeCode { get; set; }
        [BindProperty]
        public string DriverEmployeeName { get; set; }
        /// <summary>
        /// The hidden fields hold the ids chosen through the lookups. OnPost parses them as long
        /// for DriverEmployeeId and CheckedByEmployeeId, while the visible name fields are saved as
        /// text.
        /// </summary>
        [BindProperty]
        public string DriverEmployeeNameHiddenField { get; set; }
        [BindProperty]
        public string CheckedByEmployeeCode { get; set; }
        [BindProperty]
        public string CheckedByEmployeeName { get; set; }
        [BindProperty]
        public string CheckedByEmployeeNameHiddenField { get; set; }
        [BindProperty]
        public string SourceTypeCheckBoxList { get; set; }
        [BindProperty]
        public string PatientName { get; set; }
        [BindProperty]
        public string PatientNameHiddenField { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        /// <summary>
        /// gettriptype sets both trip type flags on GET, and they come back bound from the form on
        /// POST. OnPost therefore acts on the posted values.
        /// </summary>
        [BindProperty]
        public bool IsMandatoryTripType { get; set; }
        [BindProperty]
        public bool IsButtonVisibilityTripType { get; set; }
        /// <summary>
        /// Holds the organisation and StoreLocationId from the session profile. These scope the
        /// screen validation lookup and the trip type list.
        /// </summary>
        public int cOrgId { get; set; }
        public int cLocationId { get; set; }
        #endregion
        #region Common Objects

        /// <summary>
        /// Each access creates a new helper or data object using the connection string assigned in
        /// the constructor.
        /// </summary>
        private AmbulanceLogCommon ambulanceLogCommon { get => new AmbulanceLogCommon(strConnectionString, Configuration); }
        private AmbulanceLogDB ambulanceLogDB { get => new AmbulanceLogDB(strConnectionString); }

        #endregion

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection string from getconnectionstring replaces the injected one. The title
            // lookup and the helper built for GetPermission read this field, so they must run
            // after this assignment.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SupportScreenId.Other.AmbulanceLog, strConnectionString);
            // A missing hdnNavId yields a null string, which Convert.ToInt32 turns into 0. A
            // non-numeric value throws.
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Tuple<bool, bool, bool> permissions = ambulanceLogCommon.GetPermission(TaskId.Support.AmbulanceLog);
            AllowCreate = permissions.Item1;
            AllowEdit = permissions.Item2;
            AllowDelete = permissions.Item3;
            Configuration = configuration;
            cOrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            cLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            AllowReadDriverMaster = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.EmployeeMaster, PermissionType.Read);
        }
        #region Page Event
        /// <summary>
        /// Loads the ambulance list first, then gettriptype sets the trip type flags and list.
        /// </summary>
        public async Task OnGet()
        {
            ddlAmbulance = ambulanceLogCommon.LoadDropDown().Result;
            await gettriptype();
        }

        /// <summary>
        /// Checks run in this order: create right, model state, log date, then required trip type.
        /// The first check that fails sets an error in TempData and falls through to redisplay the
        /// page.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                if (!AllowCreate)
                {
                    TempData["ErrorMessage"] = "You do not have permission to create";
                }
                else if (!ModelState.IsValid)
                {
                    TempData["ErrorMessage"] = "Please Fill all Required Field";
                }
                else
                {
                    // Rejects a log date later than the current time. A null LogDate becomes
                    // DateTime.MinValue through Convert.ToDateTime, passes this check, and is
                    // saved as the current time below.
                    if (DateTime.Compare(DateTime.Now, Convert.ToDateTime(LogDate)) < 0)
                    {
                        TempData["ErrorMessage"] = "Log Date Cannot be Greater Than Today";
                    }
                    else
                    {
                        // "0" is the value gettriptype preselects, so a required trip type still
                        // at that value is rejected.
                        if (IsMandatoryTripType && TripType == "0")
                        {
                            TempData["ErrorMessage"] = "Trip Type is required";
                        }
                        else
                        {
                            long RecordId = 0;
                            LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ambulanceMaster = new LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster();
                            if (!string.IsNullOrEmpty(HiddenId))
                            {
                                ambulanceMaster.Id = long.Parse(HiddenId);
                            }
                            // Ambulance and the numeric fields are parsed directly. A non-numeric
                            // value throws and ends in the catch with the generic creation error.
                            ambulanceMaster.AmbulanceId = int.Parse(Ambulance);
                            ambulanceMaster.LogDate = LogDate ?? DateTime.Now;
                            ambulanceMaster.InTime = InTime.ToString();
                            ambulanceMaster.OutTime = OutTime.ToString();
                            ambulanceMaster.FromLocation = FromLocation.ToString();
                            ambulanceMaster.ToLocation = ToLocation.ToString();
                            // Empty kilometre readings are saved as 0. For example, StartingKm
                            // "120" with an empty ClosingKm gives 120 and 0.
                            if (!string.IsNullOrEmpty(StartingKm))
                            {
                                ambulanceMaster.StartingKm = int.Parse(StartingKm.ToString());
                            }
                            else { ambulanceMaster.StartingKm = 0; }
                            if (!string.IsNullOrEmpty(ClosingKm))
                            {
                                ambulanceMaster.ClosingKm = int.Parse(ClosingKm.ToString());
                            }
                            else { ambulanceMaster.ClosingKm = 0; }
                            if (!string.IsNullOrEmpty(DetailOfWork))
                            {
                                ambulanceMaster.DetailOfWork = DetailOfWork.ToString();
                            }
                            if (!string.IsNullOrEmpty(ConsumptionFuel))
                            {
                                ambulanceMaster.ConsumptionFuel = decimal.Parse(ConsumptionFuel.ToString());
                            }
                            if (!string.IsNullOrEmpty(DriverEmployeeNameHiddenField))
                            {
                                ambulanceMaster.DriverEmployeeId = long.Parse(DriverEmployeeNameHiddenField.ToString());
                            }

                            if (!string.IsNullOrEmpty(DriverEmployeeName))
                            {
                                ambulanceMaster.DriverEmployeeName = DriverEmployeeName.ToString().Trim();
                            }

                            if (!string.IsNullOrEmpty(PatientName))
                            {
                                ambulanceMaster.PatientName = PatientName.ToString();
                            }

                            if (!string.IsNullOrEmpty(CheckedByEmployeeNameHiddenField))
                            {
                                ambulanceMaster.CheckedByEmployeeId = long.Parse(CheckedByEmployeeNameHiddenField.ToString());
                            }
                            if (!string.IsNullOrEmpty(Remark))
                            {
                                ambulanceMaster.Remark = Remark.ToString();
                            }

                            // The source type and patient id are written to session keys here and
                            // read back below. The comparison is case-sensitive, so a value other
                            // than "Other" or "Employee" leaves any PatientSourceTypeId stored by
                            // an earlier request in place.
                            if (SourceTypeCheckBoxList == "Other")
                            {
                                HttpContext.Session.SetString("PatientSourceTypeId", ((int)SourceType.Other).ToString());
                            }
                            else if (SourceTypeCheckBoxList == "Employee")
                            {
                                HttpContext.Session.SetString("PatientSourceTypeId", ((int)SourceType.Employee).ToString());
                            }

                            // Removing the key when no patient was picked sends the check below
                            // into the branch that sets both patient source fields to 0.
                            if (!string.IsNullOrEmpty(PatientNameHiddenField))
                            {
                                HttpContext.Session.SetString("PatientSourceId", PatientNameHiddenField);
                            }
                            else
                            {
                                HttpContext.Session.Remove("PatientSourceId");
                            }

                            ambulanceMaster.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
                            ambulanceMaster.UpdatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
                            ambulanceMaster.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                            ambulanceMaster.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;

                            // Runs only when a patient id is stored. If the type key is absent,
                            // GetString gives null, which Convert.ToInt32 turns into 0. For
                            // example, a stored type "2" and id "15" become 2 and 15.
                            if (HttpContext.Session.GetString("PatientSourceId") != "" && HttpContext.Session.GetString("PatientSourceId") != null)
                            {
                                if (HttpContext.Session.GetString("PatientSourceTypeId") != "")
                                {
                                    ambulanceMaster.PatientSourceTypeId = Convert.ToInt32(HttpContext.Session.GetString("PatientSourceTypeId"));
                                }
                                else
                                {
                                    ambulanceMaster.PatientSourceTypeId = 0;
                                }
                                if (HttpContext.Session.GetString("PatientSourceId") != "")
                                {
                                    ambulanceMaster.PatientSourceId = Convert.ToInt64(HttpContext.Session.GetString("PatientSourceId"));
                                }
                                else
                                {
                                    ambulanceMaster.PatientSourceId = 0;
                                }
                            }
                            else
                            {
                                ambulanceMaster.PatientSourceTypeId = 0;
                                ambulanceMaster.PatientSourceId = 0;
                            }

                            // The trip type is saved only when the field is visible. When it is
                            // hidden, 0 is stored whatever was posted.
                            if (IsButtonVisibilityTripType)
                            {
                                ambulanceMaster.TripTypeId = int.Parse(TripType);
                            }
                            else
                            {
                                ambulanceMaster.TripTypeId = 0;
                            }

                            // A positive returned id counts as success. Zero or less is treated as
                            // a failed insert.
                            RecordId = await ambulanceLogDB.CreateAmbulanceLog(ambulanceMaster);
                            if (RecordId > 0)
                            {
                                TempData["Message"] = "Created Successfully";
                                #region Activity Audit Log
                                // An audit activity entry for the create action is written before
                                // redirecting.
                                if (!string.IsNullOrEmpty(SessionHelper.SecuritySession.UserProfile.SessionId) || SessionHelper.SecuritySession.UserProfile.SessionId != null)
                                {
                                    await AuditHelper.CreateAuditActivityLog(
                                            SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, Convert.ToInt32(TaskId.Support.AmbulanceLog),
                                            "Create", 0, "", 3, 2023, false, false
                                    );
                                }
                                #endregion Activity Audit Log

                                // Redirects to a fresh Create page, keeping hdnNavId in the query.
                                // The success Message stays in TempData for the next request.
                                return RedirectToPage("./Create", "", new { hdnNavId });
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "Error in data creation";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in data creation";
            }
            // Every outcome without a redirect reaches here. The title and ambulance list are
            // rebuilt, and the trip type list only when the posted flag marks it visible. The page
            // is then rendered again with the posted values.
            ScreenName = SetScreenTitle(SupportScreenId.Other.AmbulanceLog, strConnectionString);
            ddlAmbulance = ambulanceLogCommon.LoadDropDown().Result;
            if (IsButtonVisibilityTripType)
            {
                ddlTripType = ambulanceLogCommon.LoadTripTypeDropDown(cOrgId, cLocationId).Result;
            }
            return Page();
        }
        #endregion

        /// <summary>
        /// Named GET handlers are reached through the handler query value, for example
        /// handler=OtherTypeDropdown. Each one returns its result as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetOtherTypeDropdown()
        {
            var data = await ambulanceLogCommon.GetOtherTypeDropdown();
            return new JsonResult(data);
        }

        /// <summary>
        /// Returns the looked-up driver. An unknown code comes back with an empty EmployeeCode.
        /// </summary>
        public async Task<IActionResult> OnGetDriverEmployeeCode(string DriverEmployeeCode)
        {
            var test = await ambulanceLogCommon.GetDriverEmployeeCode(DriverEmployeeCode);
            return new JsonResult(test);
        }

        public async Task<IActionResult> OnGetPatientName(string PatientName, string SourceTypeCheckBoxList)
        {
            var data = await ambulanceLogCommon.GetPatientName(PatientName, SourceTypeCheckBoxList);
            return new JsonResult(data);
        }

        #region TripType Validation check
        /// <summary>
        /// Reads the first table of the validation set and looks for rows of this screen whose
        /// trimmed FieldName is "Trip Type". Rows with null in a column the test uses are skipped.
        /// For example, a row with IsShow 1 and IsMandatory 0 makes the field visible but optional.
        /// When the field is visible, the trip type list is loaded and "0" is preselected.
        /// </summary>
        public async Task gettriptype()
        {
            var screenIdObj = SupportScreenId.Other.AmbulanceLog;
            int screenId = Convert.ToInt32(screenIdObj);
            var screenValidationDataset = await ambulanceLogCommon.GetScreenValidationList(cOrgId);
            if (Core.Common.Common.CheckDsIsNull(screenValidationDataset))
            {
                var dt = screenValidationDataset.Tables[0];

                bool _IsButtonVisibilityTripType = dt.AsEnumerable().Any(row =>
                row["ScreenId"] != DBNull.Value &&
                row["FieldName"] != DBNull.Value &&
                row["IsShow"] != DBNull.Value &&
                Convert.ToInt32(row["ScreenId"]) == screenId &&
                row["FieldName"].ToString().Trim() == "Trip Type" &&
                Convert.ToBoolean(row["IsShow"])
                );
                bool _IsMandatoryTripType = dt.AsEnumerable().Any(row =>
                row["ScreenId"] != DBNull.Value &&
                row["FieldName"] != DBNull.Value &&
                row["IsMandatory"] != DBNull.Value &&
                Convert.ToInt32(row["ScreenId"]) == screenId &&
                row["FieldName"].ToString().Trim() == "Trip Type" &&
                Convert.ToBoolean(row["IsMandatory"])
                );
                IsButtonVisibilityTripType = _IsButtonVisibilityTripType;
                IsMandatoryTripType = _IsMandatoryTripType;
                if (IsButtonVisibilityTripType)
                {
                    ddlTripType = await ambulanceLogCommon.LoadTripTypeDropDown(cOrgId, cLocationId);
                    TripType = "0";
                }
            }
            else
            {
                // When the validation data fails the check, the trip type field is hidden and
                // optional.
                IsButtonVisibilityTripType = false;
                IsMandatoryTripType = false;
            }
        }
        #endregion
    }
}
