/*
 * Handles the form that adds one health library category for the signed-in user's organization.
 * The constructor resolves the connection string, screen title and create permission once per
 * request. OnPost checks that permission flag first, then model validation, then saves through
 * HealthLibraryDB and writes an audit entry. A positive save result redirects to an empty Create
 * page with a success message. A non-positive result is mapped to a duplicate-code,
 * duplicate-title or generic error, and the same page is shown again.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.CategoryMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings built from configuration in the constructor and passed to the
        /// HealthLibraryDB created in OnPost; they are separate from the options handed to the base
        /// constructor.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Stays false unless GetPermission completes, so a failed permission lookup blocks
        /// creation for the request.
        /// </summary>
        public bool AllowCreate { get; set; }

        [Required, BindProperty]
        public string MasterCode { get; set; }

       
        [Required, BindProperty]
        public string MasterDescription { get; set; }

        /// <summary>
        /// Bound and marked required, but OnPost never copies it into the saved entity, so the
        /// entity's Id keeps its default of 0.
        /// </summary>
        [Required, BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }


        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);

                // Exceptions from the title or permission lookup are only logged, leaving
                // ScreenName null and AllowCreate false for this request.
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.HealthLibrary.CategoryMaster, strConnectionString);
                GetPermission();
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((long)BaseFrameworkBE.TaskId.HealthLibrary.CategoryMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public void OnGet()
        {

        }

        public async Task<IActionResult> OnPost()
        {
            // Permission is checked before validation, so a user without create rights gets the
            // permission message even when the form is incomplete.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                int IsUpdate = 0;
                HealthLibraryMaster HealthLibraryCatMaster = new HealthLibraryMaster();
                if (ModelState.IsValid)
                {
                    // OrgId comes from the session profile and is converted with Convert.ToInt16,
                    // which throws if the value does not fit a 16-bit integer; the catch below
                    // then reports a creation error.
                    HealthLibraryCatMaster.OrgId = Convert.ToInt16(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
                    HealthLibraryCatMaster.Code = MasterCode;
                    HealthLibraryCatMaster.Title = MasterDescription;
                    HealthLibraryCatMaster.CreatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    HealthLibraryCatMaster.IsObsolete = IsObsolete;
                    int value = 0;
                    
                        HealthLibraryDB sDB = new HealthLibraryDB(strConnectionString);
                        // The new entity's Id is never assigned, so this branch always runs and
                        // value takes the save result.
                        if (HealthLibraryCatMaster.Id == 0)
                        {
                            int result = await sDB.CategoryMasterCreateOrUpdate(HealthLibraryCatMaster);
                            value = result;
                        }
                    

                    // The audit entry is written only after a positive save result and before the
                    // redirect, with the code as its detail text.
                    if (value > 0)
                    {
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                        LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                          LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                        (int)BaseFrameworkBE.SupportScreenId.HealthLibrary.CategoryMaster, "Create", (long)0, "Code-" + MasterCode, 3, 2023
                       , false);

                        // IsUpdate is never changed in this handler, so the created message is the
                        // one shown.
                        if (IsUpdate == 0)
                        {

                            TempData["Message"] = "Created SuccessFully";
                            // Redirecting after success drops the posted values, and TempData
                            // carries the message to the next request.
                            return RedirectToPage("./Create");
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                            return RedirectToPage("./Create");

                        }

                    }
                    else
                    {
                        // -102 and -103 are the save's duplicate-code and duplicate-title results;
                        // any other non-positive value, including 0, gives the generic creation
                        // error.
                        if (value == -102)
                        {
                            TempData["ErrorMessage"] = "Code Already Exists";
                        }
                        else if (value == -103)
                        {
                            TempData["ErrorMessage"] = "Title already exist";
                        }
                        else
                        {
                            if (IsUpdate == 0)
                                TempData["ErrorMessage"] = "Error On Creation";
                            else
                                TempData["ErrorMessage"] = "Error On Updation";
                        }

                        
                    }

                }
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            // Permission, validation, duplicate and exception paths all re-render the page with
            // the posted values still bound.
            return  Page();
        }
    }
}
