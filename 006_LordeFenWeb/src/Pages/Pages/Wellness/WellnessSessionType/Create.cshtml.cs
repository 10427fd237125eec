/*
 * Serves the form that creates a wellness session type. The constructor resolves the connection
 * string, the screen title, the hdnNavId query value and the create permission once per request.
 * OnPost checks that permission and the required Title and Code. It then builds a new record with
 * Id 0 for the user's organisation and hands it to the data-access save. A positive result
 * redirects back to an empty form, while negative result codes and exceptions stay on the page
 * with a TempData message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Wellness.WellnessSessionType
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Resolved from configuration in the constructor, not taken from the injected options, and
        /// used by every data-access object this page builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }

        [BindProperty]
        public int Id { get; set; }

        [Required]
        [BindProperty]
        public string Title { get; set; }

        [Required]
        [BindProperty]
        public string Code { get; set; }
        /// <summary>
        /// Filled from the query string in the constructor and carried into the redirect after a
        /// successful save, so the navigation value survives the round trip.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        public CreateModel(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor , strConnectionString)
        {
            // Exceptions here are only logged, and the steps after the failing one are skipped. If
            // reading hdnNavId throws, GetPermission never runs, AllowCreate keeps its default
            // false, and OnPost answers every post with the permission message.
            try 
            {
                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.SessionType, _strConnectionString);
                // When hdnNavId is absent the query converts to a null string, which
                // Convert.ToInt32 turns into 0, so the property holds 0 rather than null. A
                // non-numeric value throws and is caught below.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                 Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Builds a new data-access object on every read, each tied to the resolved connection
        /// string.
        /// </summary>
        public WellnessSessionTypeDA _wellnessSessionTypeDA
        {
            get
            {
                return new WellnessSessionTypeDA(_strConnectionString);
            }
        }

        public void OnGet()
        {
            
        }
        /// <summary>
        /// Permission is tested before validation, so a user without create rights sees only the
        /// permission message, whatever was typed.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ValidationMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                // These explicit checks run after model validation has passed and give a message
                // naming the one missing field.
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

                if (ModelState.IsValid)
                {
                    Id = 0;
                    long Result = 0;
                    // Id 0 and IsObsolete false describe a new, active record. The organisation id
                    // passes through short, so only values inside the short range arrive
                    // unchanged. The current user is recorded as both creator and updater.
                    Core.Business.WellnessBE.ProgramBE.WellnessSessionType wellnessSessionType = new Core.Business.WellnessBE.ProgramBE.WellnessSessionType()
                    {
                        Id = 0,
                        Title = Title,
                        Code = Code,
                        IsObsolete = false,  
                        OrgId =(int)(short)  SecuritySession.UserProfile.OrgId,
                        CreatedUserId = SecuritySession.UserProfile.UserId,
                        UpdatedUserId = SecuritySession.UserProfile.UserId

                    };
                    // The save returns a positive id on success or a result code that the branches
                    // below turn into a message: -102 for a duplicate title and -103 for a
                    // duplicate code.
                    Result = await _wellnessSessionTypeDA.AddOrUpdateWellnessSessionType(wellnessSessionType);
                    if (Result > 0)
                    {
                        Id = LordeFen.Core.Common.Common.CheckNullInt(Result);
                        TempData["Message"] = "Created Successfully";
                        // The audit entry is written only when the session holds a non-empty
                        // session id; the record is saved either way.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {

                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                    SecuritySession.UserProfile.UserId,
                                    SecuritySession.UserProfile.SessionId.ToString(),
                                    (int)Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.SessionType,
                                    AuditActions.Create.ToString(), 0, "Title - " + Title, (int)Core.Framework.BaseFrameworkBE.ProductType.Wellness, (int)Core.Framework.BaseFrameworkBE.ProductActivityType.Program);
                        }
                        // Redirecting after success shows a fresh, empty form, and TempData keeps
                        // the success message for that next request. Every other outcome returns
                        // Page(), so the entered values stay visible.
                        return RedirectToPage("./Create", "", new { hdnNavId = hdnNavId });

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
                        // Zero and every negative result other than -102 and -103 end here.
                        TempData["ErrorMessage"] = "Error on creation";
                    }

                }
            }
            catch (Exception ex)
            {
                // This also catches a failing audit call after a successful save, in which case
                // the record exists but the page shows the creation error.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            return Page();
        }
        private void GetPermission()
        {
            try 
            {
                // If this call throws, the catch leaves AllowCreate at false.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)Core.Framework.BaseFrameworkBE.TaskId.Wellness.SessionType, Core.Framework.BaseFrameworkBE.PermissionType.Create);

            }
            catch (Exception ex)
            {
                 Log.Error(ex, ex.Message);
            }

        }
    }
}
