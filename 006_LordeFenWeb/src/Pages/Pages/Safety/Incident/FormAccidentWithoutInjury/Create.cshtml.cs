/*
 * Serves the page for recording a new accident without injury. The constructor resolves the
 * connection settings, the screen title and the create permission, then fills the shift and
 * place-of-accident dropdowns from the database for the user's organisation. OnGet only presets
 * the accident date. OnPost refuses users without create permission and redisplays the form when
 * validation fails. Otherwise it copies the bound fields, plus the session's user, organisation
 * and store location, into a record that FormAccidentWithoutInjuryDB inserts, then writes an audit
 * entry and redirects. FormAccidentWithoutInjuryCommon holds the dropdown queries that this page
 * and the Update page use.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using System.Data;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Localization;
using LordeFen.Core.Business.Safety.IncidentBE;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.FormAccidentWithoutInjury
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// The constructor replaces this with the value getconnectionstring derives from
        /// configuration. The injected options go only to the base class, and every helper property
        /// below builds its object from this field.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }


        /// <summary>
        /// Required makes validation fail when the time is missing, so OnPost can trim it without a
        /// null check.
        /// </summary>
        [Required]
        [BindProperty]
        public string AccidentTime { get; set; }

        /// <summary>
        /// Nullable so that an empty date field binds as null and fails Required. It is shown as
        /// day/month/year in edit mode.
        /// </summary>
        [Required]
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? AccidentDate { get; set; }

        [BindProperty]
        public int ShiftId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlShift { get; set; }

        [BindProperty]
        public int PlaceofAccidentId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlPlaceofAccident { get; set; }

        /// <summary>
        /// OnPost saves the text in this field, not PlaceofAccidentId, as the place of incident.
        /// </summary>
        [BindProperty]
        public string? PlaceofAccident { get; set; }

        [BindProperty]
        public string? AccidentRemark { get; set; }

        [BindProperty]
        public string? ActivityWhileAccident { get; set; }

        [BindProperty]
        public bool IsExplosion { get; set; }

        [BindProperty]
        public bool IsFire { get; set; }

        [BindProperty]
        public bool IsChemical { get; set; }

        [BindProperty]
        public string? Id { get; set; }

        /// <summary>
        /// Each access creates a new object, so nothing is cached between calls. The same holds for
        /// _common and DataAccessObject below.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public FormAccidentWithoutInjuryCommon _common { get { return new FormAccidentWithoutInjuryCommon(strConnectionString); } }

        public FormAccidentWithoutInjuryDB DataAccessObject
        {
            get { return new FormAccidentWithoutInjuryDB(strConnectionString); }
        }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must run first, since SetScreenTitle and the _common dropdown queries all read
                // this connection setting.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SafetyScreenId.Incident.FormAccidentWithoutInjury, strConnectionString);
                GetPermission();

                // The dropdowns are filled on every request, GET or POST, because the constructor
                // runs each time. If any step throws, the exception is only logged and the
                // properties after that step stay unset.
                ddlShift = _common.BindShiftDropDownList();
              
                ddlPlaceofAccident = _common.BindPlaceOfAccidentDropDownList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Any exception leaves AllowCreate false, which makes OnPost answer 403.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.FormAccidentWithoutInjury, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public void OnGet()
        {
            try
            {
                // A new form starts with today's date in the date field.
                this.AccidentDate = DateTime.Today;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }

        public async Task<IActionResult> OnPost()
        {
            // Checked before validation, so a user without create permission gets 403 even for a
            // valid post.
            if (!AllowCreate)
            {
                return StatusCode(403);
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                // Model binding assigns bind properties after the constructor has run. Reloading
                // here makes the redisplayed dropdowns hold the database lists.
                ddlShift = _common.BindShiftDropDownList();
                ddlPlaceofAccident = _common.BindPlaceOfAccidentDropDownList();
                return Page();
            }
            else
            {
                try
                {
                    
                    if (ModelState.IsValid)
                    {
                        // Id 0 and the session's user, organisation and store location are set
                        // below, so ownership comes from the login and not from the form.
                        Core.Business.Safety.IncidentBE.FormAccidentWithoutInjury FormAccidentWithoutInjuryItem = new Core.Business.Safety.IncidentBE.FormAccidentWithoutInjury();
                        FormAccidentWithoutInjuryItem.AccidentTime = this.AccidentTime.ToString().Trim();
                       FormAccidentWithoutInjuryItem.AccidentDate = Convert.ToDateTime(this.AccidentDate);
                        // Optional texts are trimmed only when present; null passes through
                        // unchanged.
                        FormAccidentWithoutInjuryItem.AccidentRemark = this.AccidentRemark != null ? this.AccidentRemark.ToString().Trim() : this.AccidentRemark;
                        FormAccidentWithoutInjuryItem.ActivityWAccident = this.ActivityWhileAccident != null ? this.ActivityWhileAccident.Trim() : this.ActivityWhileAccident;
                        FormAccidentWithoutInjuryItem.PlaceofIncident = this.PlaceofAccident!;
                        FormAccidentWithoutInjuryItem.IsChemical = this.IsChemical;
                        FormAccidentWithoutInjuryItem.IsFire = this.IsFire;
                        FormAccidentWithoutInjuryItem.IsExplostion = this.IsExplosion;
                        FormAccidentWithoutInjuryItem.CreatedUserId = SecuritySession.UserProfile.UserId;
                        FormAccidentWithoutInjuryItem.UpdatedUserId = SecuritySession.UserProfile.UserId;
                        FormAccidentWithoutInjuryItem.ShiftId=ShiftId;
                        FormAccidentWithoutInjuryItem.OrgId = SecuritySession.UserProfile.OrgId;
                        FormAccidentWithoutInjuryItem.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        FormAccidentWithoutInjuryItem.Id = 0;

                        long result = 0;

                        result = await DataAccessObject.CreateFormAccidentWithoutInjury(FormAccidentWithoutInjuryItem);

                        // Only a result above 1 counts as success. A result of 0 or 1 sets the
                        // error message and the form is redisplayed with the posted values.
                        if (result > 1)
                        {
                            TempData["Message"] = "Created Successfully";

                            // The audit entry is written only when the session has an id. It
                            // records the time and date the user entered.
                            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)TaskId.Incident.FormAccidentWithoutInjury, "Create", 0, "Accident Time-" + this.AccidentTime + ",Accident Date-" + this.AccidentDate, 3);
                            }
                            // Redirecting after success drops the posted values, so the user lands
                            // on a fresh form that shows the TempData message.
                            return RedirectToPage("./Create");

                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error on creation";

                        }

                    }
                }
                catch (Exception ex)
                {
                    // A failure while building or saving is logged and reported to the user, then
                    // control falls through to the redisplay below.
                    Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error On Creation";
                }
            }

            ddlShift = _common.BindShiftDropDownList();
            ddlPlaceofAccident = _common.BindPlaceOfAccidentDropDownList();
            return Page();
        }
    }

    /// <summary>
    /// Shared dropdown loader, constructed with the connection settings of the page that uses it.
    /// </summary>
    public class FormAccidentWithoutInjuryCommon
    {
       
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public FormAccidentWithoutInjuryCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public List<SelectListItem> BindShiftDropDownList()
        {
            var sSQL = SQLCommon.getShiftList;

            // Runs the shared SQL text with @rOrgId set to the session's organisation, so the list
            // is scoped to that organisation. It blocks on .Result so it can return a plain list
            // to callers such as constructors, which cannot await.
            var ddlshiftDetails = clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, System.Data.CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) }).Result;
            return ddlshiftDetails.ToList();

        }
        public List<SelectListItem> BindPlaceOfAccidentDropDownList()
        {

            var sSQL = SQLCommon.getPlaceOfAccidentList;

            // Same pattern as the shift list, scoped by the same organisation parameter.
            var ddlPlaceOfAccidentDetails = clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, System.Data.CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) }).Result;
            return ddlPlaceOfAccidentDetails.ToList();

        }

    }


}
