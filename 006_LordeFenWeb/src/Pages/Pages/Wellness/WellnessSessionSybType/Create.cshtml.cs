/*
 * Serves the create form for a WellnessSessionSybType record. The constructor sets the connection,
 * screen title, navigation id, create permission and session-type dropdown, so these exist before
 * any handler runs. OnPost checks permission, then model validation, then its own blank checks. It
 * then builds a new entity with Id 0 for the signed-in user's organisation and passes it to the
 * data-access AddOrUpdate call. A positive result is treated as the new id: it is audited and
 * answered with a redirect to an empty Create form. The negative codes -102 and -103 become
 * duplicate messages on the same page.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Wellness.WellnessSessionSybType
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor through getconnectionstring from configuration, not from the
        /// injected options; both data-access properties build their objects from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set only by GetPermission in the constructor. It stays false if an earlier constructor
        /// step throws, and OnPost then refuses every create.
        /// </summary>
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int Id { get; set; }

        [Required]
        [BindProperty]
        public string Title { get; set; }

        [Required]
        [BindProperty]
        public string Code { get; set; }

        [Required]
        [BindProperty]
        public int WellnessSessionTypeId { get; set; }


        /// <summary>
        /// Read from the query string in the constructor and passed back on the success redirect,
        /// so the next page keeps the same navigation id.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Dropdown options for WellnessSessionTypeId, one per session type, with the id as value
        /// and the title as text. They are filled in the constructor, so they exist on GET and POST
        /// alike.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> sessionTypeList { get; set; } = new List<SelectListItem>();

        public CreateModel(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
           : base(httpContextAccessor, strConnectionString)
        {
            try
            {
                // Order matters: the connection must be set before SetScreenTitle and before
                // BindSessionTypeList, which reads it through _wellnessSessionTypeDA. Any
                // exception skips the remaining steps and is only logged.
                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.WellnessScreenId.Program.SessionSybType, _strConnectionString);

                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
                BindSessionTypeList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Expression-bodied, so each access creates a new data-access object from the current
        /// connection and no instance is shared between calls.
        /// </summary>
        private WellnessSessionTypeDA _wellnessSessionTypeDA => new WellnessSessionTypeDA(_strConnectionString);
        private WellnessSessionSybTypeDA _wellnessSessionSybTypeDA => new WellnessSessionSybTypeDA(_strConnectionString);


        public void OnGet()
        {
        }
        public async Task<IActionResult> OnPost()
        {
            IAppCache _cache = new CachingService();
            // Permission is checked before validation, so a user without create rights gets the
            // permission message even for an incomplete form.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                BindSessionTypeList();
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ValidationMessage"] = "Please Fill all Required Field";
                BindSessionTypeList();
                return Page();
            }

            try
            {
                // A second line of checks after ModelState; each blank field stops the post with
                // its own message.
                if (LordeFen.Core.Common.Common.CheckNullString(Title) == "")
                {
                    TempData["ValidationMessage"] = "Enter Title";
                    return Page();
                }
                if (LordeFen.Core.Common.Common.CheckNullString(Code) == "")
                {
                    TempData["ValidationMessage"] = "Enter Code";
                    return Page();
                }
                // Zero means no session type was chosen. [Required] on a non-nullable int never
                // fails on its own, because the property always has a value.
                if (WellnessSessionTypeId == 0)
                {
                    TempData["ValidationMessage"] = "Select Session Type";
                    return Page();
                }

                Id = 0;
                long Result = 0;
                // Id 0 and IsObsolete false describe a new active record; OrgId and both user ids
                // come from the signed-in profile.
                LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionSybType sessionSybType = new LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionSybType
                {
                    Id = 0,
                    WellnessSessionTypeId = WellnessSessionTypeId,
                    Title = Title,
                    Code = Code,
                    IsObsolete = false,
                    OrgId = SecuritySession.UserProfile.OrgId,
                    CreatedUserId = SecuritySession.UserProfile.UserId,
                    UpdatedUserId = SecuritySession.UserProfile.UserId
                };

                // Result is a signed code: above zero is the saved id, -102 is a duplicate title,
                // -103 is a duplicate code, and anything else is a failure. For example, a result
                // of 57 sets Id to 57 and redirects.
                Result = await _wellnessSessionSybTypeDA.AddOrUpdateWellnessSessionSybType(sessionSybType);

                if (Result > 0)
                {
                    Id = LordeFen.Core.Common.Common.CheckNullInt(Result);
                    TempData["Message"] = "Created Successfully";
                    // The audit entry is written only when the profile has a non-empty session id.
                    if (SecuritySession.UserProfile.SessionId != null && SecuritySession.UserProfile.SessionId != string.Empty)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                           (int)BaseFrameworkBE.WellnessScreenId.Program.SessionSybType, "Create", 0, "Title - " + Title, (int)BaseFrameworkBE.Category.Wellness, (int)BaseFrameworkBE.EmployerCodingConfigurationCategory.Wellness);
                    }
                    // Redirecting after a successful post leaves the browser on a GET of an empty
                    // form, so a refresh does not resubmit; the TempData message survives the
                    // redirect.
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
                else if (Result == -102)
                {
                    TempData["ValidationMessage"] = "Title Already Exists";
                }
                else if (Result == -103)
                {
                    TempData["ValidationMessage"] = "Code Already Exists";
                }

                else
                {
                    TempData["ErrorMessage"] = "Error on creation";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            // The duplicate, failure and exception paths reach this point; the dropdown is rebuilt
            // before the posted values are shown again.
            BindSessionTypeList();
            return Page();
        }

        private void GetPermission()
        {
            // Reads the create right for this task once per request, since it is called from the
            // constructor.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Wellness.SessionSybType,
                          BaseFrameworkBE.PermissionType.Create);
        }


        private void BindSessionTypeList()
        {
            try
            {            
                List<LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionType> sessionType = new List<LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionType>();
                short orgId = (short)SecuritySession.UserProfile.OrgId;
                // Blocks on the async call so the method can run from the constructor. The org id
                // is cast to short, and 1, "" and "" are passed as they stand.
                sessionType = _wellnessSessionTypeDA.ListWellnessSessionType(orgId, 1, "", "").GetAwaiter().GetResult();
                sessionTypeList = sessionType.Select(x => new SelectListItem { Value = x.Id.ToString(), Text = x.Title }).ToList();

            }
            catch (Exception ex)
            {
                // On failure the dropdown keeps its earlier contents, which are empty on a new
                // model, and the page still renders.
                Serilog.Log.Error(ex, ex.Message);
            }
        }

    }
  
}
