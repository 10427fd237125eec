/*
 * Handles the page that creates a program type record for the signed-in user's organisation. The
 * constructor resolves the connection string, screen title, hdnNavId query value and create
 * permission, and OnPost later reads AllowCreate from that state. A post passes the permission
 * check, model validation and blank checks, then fills a ProgramTypeMaster entity from the bound
 * Title and Code plus the org and user ids in SecuritySession, and hands it to
 * ProgramTypeMasterDA. A positive result redirects to an empty Create page; negative codes and
 * exceptions redisplay the form with a TempData message.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using Microsoft.AspNetCore.Http;


using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Serilog;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Core.Common;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Wellness.ProgramTypeMaster
{
    public class CreateModel:MasterPageModel
    {
        /// <summary>
        /// Set from getconnectionstring(configuration) in the constructor rather than from the
        /// injected options, and used by every ProgramTypeMasterDA this page builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;


        #region--BindProperty---------
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int Id { get; set; }
        [Required]
        [BindProperty]
        public string? Title { get; set; }

        [Required]
        [BindProperty]
        public string? Code { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and carried through redirects, so the
        /// target page keeps the same navigation value.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }


        #endregion
        public CreateModel(IOptions<ConnectionStrings> strConnectionString,

            IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, strConnectionString)
        {

            // Any failure in this block is only logged; if it throws before GetPermission runs,
            // AllowCreate keeps its default false and every post is refused.
            try
            {

                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)WellnessScreenId.Program.ProgramTypeMaster, _strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
        }
        #region-------DA--------
        /// <summary>
        /// Expression-bodied property, so each access builds a new data-access object over the
        /// stored connection string.
        /// </summary>
        public ProgramTypeMasterDA _programTypeMasterDA => new ProgramTypeMasterDA(
       _strConnectionString
       );
        #endregion
        public void OnGet()
        {
        }

        public async Task<IActionResult> OnPost()
        {
            LazyCache.IAppCache cache = new LazyCache.CachingService();

            // Checked before validation, so a user without create rights never reaches the data
            // layer; Page() redisplays the posted values with the message.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }

            if (!ModelState.IsValid)//Checking the model is valid.
            {
                TempData["ValidationMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
              
                // Second guard after [Required]: rejects values that CheckNullString maps to an
                // empty string.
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
                    // Id is zeroed on both the page and the entity, so an Id bound from the form
                    // does not carry into the create call.
                    Id = 0;
                    long Result = 0;
                    LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster programTypeMasterBE = new LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster();

                    programTypeMasterBE.Id = 0;
                    programTypeMasterBE.Title = Title;
                    programTypeMasterBE.Code = Code;
                    programTypeMasterBE.OrgId = (short)SecuritySession.UserProfile.OrgId;
                    programTypeMasterBE.CreatedUserId = SecuritySession.UserProfile.UserId;
                    programTypeMasterBE.UpdatedUserId = SecuritySession.UserProfile.UserId;
                    Result = await _programTypeMasterDA.AddOrUpdateProgramTypeMaster(programTypeMasterBE);

                    // Positive results are taken as the stored record's id; -102 and -103 are
                    // shown as duplicate title and code messages, and any other value as a generic
                    // error.
                    if (Result > 0)
                    {
                        Id = LordeFen.Core.Common.Common.CheckNullInt(Result);
                        TempData["Message"] = "Created Successfully";


                        // The audit entry is written only when the session has an id; if it
                        // throws, the catch shows the error message even though the record was
                        // already saved.
                        if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)WellnessScreenId.Program.ProgramTypeMaster, "Create", 0, "Title - " + Title);

                        }
                        // Redirects after a successful post, so a refresh does not resubmit and a
                        // fresh Create form opens with hdnNavId kept.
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
                        TempData["ErrorMessage"] = "Error on creation";
                }

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }

            return Page();
        }
        /// <summary>
        /// Runs once per request from the constructor; an exception from SecurityHelper is logged
        /// and leaves AllowCreate false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)LordeFen.Core.Framework.
                    BaseFrameworkBE.TaskId.Wellness.ProgramTypeMaster, PermissionType.Create);
               
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
    }
}
