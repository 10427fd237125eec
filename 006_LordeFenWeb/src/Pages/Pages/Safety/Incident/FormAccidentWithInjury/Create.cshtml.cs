/*
 * Backs the page that records an accident with injury. OnGet fills the shift, place-of-incident
 * and gender lists from FormAccidentWithInjuryCommon and prefills today's date. OnPost hands the
 * bound form fields to CreateOrUpdateAccident, which validates them and builds the incident entity
 * with the session user's organisation and store location. It then calls create or update on
 * FormAccidentWithInjuryDB, depending on whether IdHiddenField holds an id. The id returned by the
 * database goes back into IdHiddenField, and OnPost then writes an audit entry and redirects to
 * the Update page with that id encoded, passing outcome messages to the next request through
 * TempData.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Transactions;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.FormAccidentWithInjury
{
    /// <summary>
    /// Posted form values are bound as strings, so blank counts and dates bind without errors and
    /// are parsed later in CreateOrUpdateAccident rather than by model binding.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options, and passed to every helper and data-access object this page creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Carries the record id between requests: empty for a new record, and after a successful
        /// save the id returned by the database, which OnPost encodes for the Update page redirect.
        /// </summary>
        [BindProperty]
        public string IdHiddenField { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public string AccidentDate { get; set; }

        [BindProperty]
        public string AccidentTime { get; set; }

        [BindProperty]
        public string CauseOfAccident { get; set; }

        [BindProperty]
        public string NatureAndExtentOfInjury { get; set; }

        [BindProperty]
        public string AccidentType { get; set; }

        [BindProperty]
        public string TotalNoOfPersonAffected { get; set; }

        [BindProperty]
        public string InsideKilled { get; set; }

        [BindProperty]
        public string InsideInjured { get; set; }

        [BindProperty]
        public string OutsideKilled { get; set; }

        [BindProperty]
        public string OutsideInjured { get; set; }

        [BindProperty]
        public string Witness1Name { get; set; }

        [BindProperty]
        public string Witness1Address { get; set; }

        [BindProperty]
        public string Witness2Name { get; set; }

        [BindProperty]
        public string Witness2Address { get; set; }

        [BindProperty]
        public string AccidentRemark { get; set; }

        [BindProperty]
        public string ActivityWhileAccident { get; set; }

        [BindProperty]
        public string Substanceemitted { get; set; }

        [BindProperty]
        public int ShiftId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlShift { get; set; }

        [BindProperty]
        public int PlaceofIncidentId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlPlaceofIncident { get; set; }

        [BindProperty]
        public int GenderId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }

        [BindProperty]
        public string PlaceofIncident { get; set; }

        [BindProperty]
        public bool IsExplosion { get; set; }

        [BindProperty]
        public bool IsFire { get; set; }

        [BindProperty]
        public bool IsChemical { get; set; }

        /// <summary>
        /// Each read constructs a new FormAccidentWithInjuryCommon, so BindDropDownList creates
        /// three separate instances, one per list.
        /// </summary>
        public FormAccidentWithInjuryCommon FormAccidentWithInjuryCommonObj
        {
            get
            {
                FormAccidentWithInjuryCommon formAccidentWithInjuryCommonObj = new FormAccidentWithInjuryCommon(strConnectionString);
                return formAccidentWithInjuryCommonObj;
            }
        }

        /// <summary>
        /// Likewise constructs a new data-access object on every read, so the create and update
        /// calls each get a fresh one.
        /// </summary>
        FormAccidentWithInjuryDB MasterServiceClient
        {
            get
            {
                FormAccidentWithInjuryDB masterServiceClient = new FormAccidentWithInjuryDB(strConnectionString);
                return masterServiceClient;
            }
        }
        /// <summary>
        /// The injected options go to the base class, while this page's own connection settings
        /// come from configuration; the screen title and create permission are resolved once for
        /// each page model instance.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(
            httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SafetyScreenId.Incident.FormAccidentWithInjury, strConnectionString);
            GetPermission();
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.FormAccidentWithInjury, PermissionType.Create);
        }

        /// <summary>
        /// Each list comes from its own database query, so this runs three queries per call.
        /// </summary>
        public void BindDropDownList()
        {
            ddlShift = FormAccidentWithInjuryCommonObj.BindShiftDropDownList();
            ddlPlaceofIncident = FormAccidentWithInjuryCommonObj.BindIncidentLocationDropDownList();
            ddlGender = FormAccidentWithInjuryCommonObj.BindGenderDropDownList();
        }
        public void OnGet()
        {
            BindDropDownList();
            // Prefills the date as day/month/year; CreateOrUpdateAccident reads it back with
            // Convert.ToDateTime, which uses the current culture, so the culture must read this
            // layout the same way for the value to round-trip.
            AccidentDate = DateTime.Now.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Exceptions from saving or auditing, including a FormatException from int.Parse on a
        /// non-numeric count, are logged and replaced by a generic error message; the redirect
        /// happens in every case.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                CreateOrUpdateAccident();
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Incident.FormAccidentWithInjury, "Create", 0, "Accident Time-" + AccidentTime + ", Date-" + AccidentDate, 3, 2023, false, false, null);
                TempData["Message"] = "Save Successfully";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            BindDropDownList();
            // The Update page receives IdHiddenField in encoded form; after a successful create it
            // holds the new id set by CreateOrUpdateAccident.
            return RedirectToPage("Update", new
            {
                EncryptedId = Encode(IdHiddenField)
            });
        }

        /// <summary>
        /// Validation failures set ErrorMessage and return before any database call; the checks run
        /// in order, so only the first failing rule is reported.
        /// </summary>
        private void CreateOrUpdateAccident()
        {
            if (string.IsNullOrEmpty(AccidentTime))
            {
                TempData["ErrorMessage"] = "Enter Accident Time";
                return;
            }

            if (string.IsNullOrEmpty(AccidentDate))
            {
                TempData["ErrorMessage"] = "Select Accident Date";
                return;
            }

            // A blank count is allowed and simply not stored; a non-blank value must parse as an
            // int or int.Parse throws to OnPost's handler, and only the upper bound is checked, so
            // 9999 passes and 10000 is rejected.
            if(!string.IsNullOrEmpty(TotalNoOfPersonAffected))
            {
                if(int.Parse(TotalNoOfPersonAffected) >= 10000)
                {
                    TempData["ErrorMessage"] = "Enter valid Total No of Person Affected";
                    return;
                }
            }

            if (!string.IsNullOrEmpty(InsideKilled))
            {
                if (int.Parse(InsideKilled) >= 10000)
                {
                    TempData["ErrorMessage"] = "Enter valid Inside Killed value";
                    return;
                }
            }

            if (!string.IsNullOrEmpty(InsideInjured))
            {
                if (int.Parse(InsideInjured) >= 10000)
                {
                    TempData["ErrorMessage"] = "Enter valid Inside Injured value";
                    return;
                }
            }

            if (!string.IsNullOrEmpty(OutsideKilled))
            {
                if (int.Parse(OutsideKilled) >= 10000)
                {
                    TempData["ErrorMessage"] = "Enter valid Outside Killed value";
                    return;
                }
            }

            if (!string.IsNullOrEmpty(OutsideInjured))
            {
                if (int.Parse(OutsideInjured) >= 10000)
                {
                    TempData["ErrorMessage"] = "Enter valid Outside Injured value";
                    return;
                }
            }

            Core.Business.Safety.IncidentBE.FormAccidentWithInjury formAccidentWithInjury = new Core.Business.Safety.IncidentBE.FormAccidentWithInjury();
            formAccidentWithInjury.AccidentTime = AccidentTime;
            // The date was already required above; Convert.ToDateTime parses it with the current
            // culture.
            if (!string.IsNullOrEmpty(AccidentDate))
            {
                formAccidentWithInjury.AccidentDate = Convert.ToDateTime(AccidentDate);
            }
            formAccidentWithInjury.AccidentType = AccidentType;
            formAccidentWithInjury.Witness1Address = Witness1Address;
            formAccidentWithInjury.Witness1Name = Witness1Name;
            formAccidentWithInjury.Witness2Address = Witness2Address;
            formAccidentWithInjury.Witness2Name = Witness2Name;
            formAccidentWithInjury.CauseOfAccident = CauseOfAccident;
            formAccidentWithInjury.NatureAndExtant = NatureAndExtentOfInjury;

            // Counts left blank skip assignment, so the entity keeps its own default for that
            // property.
            if (!string.IsNullOrEmpty(TotalNoOfPersonAffected))
            {
                formAccidentWithInjury.TotalNoOfPersonAffected = Convert.ToInt32(TotalNoOfPersonAffected);
            }

            if (!string.IsNullOrEmpty(OutsideKilled))
            {
                formAccidentWithInjury.OutsideKilled = Convert.ToInt32(OutsideKilled);
            }

            if (!string.IsNullOrEmpty(OutsideInjured))
            {
                formAccidentWithInjury.OutsideInjured = Convert.ToInt32(OutsideInjured);
            }

            if (!string.IsNullOrEmpty(InsideKilled))
            {
                formAccidentWithInjury.InsideKilled = Convert.ToInt32(InsideKilled);
            }

            if (!string.IsNullOrEmpty(InsideInjured))
            {
                formAccidentWithInjury.InsideInjured = Convert.ToInt32(InsideInjured);
            }
            formAccidentWithInjury.AccidentRemark = AccidentRemark;
            formAccidentWithInjury.PlaceofIncident = PlaceofIncident;
            formAccidentWithInjury.IsChemical = IsChemical;
            formAccidentWithInjury.IsFire = IsFire;
            formAccidentWithInjury.IsExplostion = IsExplosion;
            formAccidentWithInjury.CreatedUserId = SecuritySession.UserProfile.UserId;
            formAccidentWithInjury.UpdatedUserId = SecuritySession.UserProfile.UserId;
            formAccidentWithInjury.ActivityWAccident = ActivityWhileAccident;
            // Substance emitted is kept only with an explosion: when IsExplosion is false an empty
            // string is stored even if text was posted.
            if (IsExplosion)
            {
                formAccidentWithInjury.Substanceemitted = Substanceemitted;
            }
            else
            {
                formAccidentWithInjury.Substanceemitted = string.Empty;
            }

            // An unselected shift binds as 0, and any value not above 0, such as -1, is stored as
            // 0.
            if (ShiftId > 0)
            {
                formAccidentWithInjury.ShiftId = ShiftId;
            }
            else
            {
                formAccidentWithInjury.ShiftId = 0;
            }
            // Ownership comes from the signed-in user's session, not from the form.
            formAccidentWithInjury.OrgId = SecuritySession.UserProfile.OrgId;
            formAccidentWithInjury.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // A non-empty hidden id turns the save into an update; when it is empty Id is left
            // unset, and the create branch below runs when Id is 0.
            if (!string.IsNullOrEmpty(IdHiddenField))
            {
                formAccidentWithInjury.Id = Convert.ToInt64(IdHiddenField);
            }

            long returnValue = 0;
            if(formAccidentWithInjury.Id == 0)
            {
                returnValue = MasterServiceClient.CreateFormAccidentWithInjury(formAccidentWithInjury);
            }
            else
            {
                returnValue = MasterServiceClient.UpdateFormAccidentWithInjury(formAccidentWithInjury);
            }
            
            // A positive return counts as success and becomes the page's id; the message is chosen
            // by the entity's Id, so a create shows COM_0101 and an update COM_0102.
            if (returnValue > 0)
            {
                IdHiddenField = returnValue.ToString();
                if (formAccidentWithInjury.Id == 0)
                {
                    TempData["Message"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101");
                }
                else
                {
                    TempData["Message"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102");
                }

            }
            else
            {
                // A zero or negative return from either call is reported as a failed save without
                // any exception being thrown.
                TempData["ErrorMessage"] = "Error In Creation";
            }
        }        
    }

    /// <summary>
    /// Plain data holder for one configurable field row: its type, optional list options and
    /// selection, mandatory flag, group, order and the captured response.
    /// </summary>
    public class IncidentGridModel
    {
        public int Id { get; set; }

        public string? FieldRemark { get; set; }
        public int FieldTypeId { get; set; }
        public string? FieldList { get; set; }
        public string? FieldListText { get; set; }
        public bool IsFieldMandatory { get; set; }

        public string? FieldGroup { get; set; }
        public int FieldOrder { get; set; }

        public string AccidentFieldResponse { get; set; }

        public int FieldListId { get; set; }
        public List<SelectListItem>? ddlFieldList { get; set; }
    }



}
