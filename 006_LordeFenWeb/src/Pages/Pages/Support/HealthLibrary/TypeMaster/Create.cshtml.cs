/*
 * Handles the form that adds one type master record for the signed-in user's organisation. The
 * constructor runs on every request and loads the connection string, the screen title and the
 * create permission. OnPost checks that permission before model validation. A valid post copies
 * the bound fields and session user into a HealthLibraryMaster and saves it through
 * HealthLibraryDB. On success it writes an audit entry and redirects back to this page; failures
 * put a message in TempData and redisplay the form with the typed values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using System.ComponentModel.DataAnnotations;
using LordeFen.SessionHelper;
using LordeFen.Core;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.TypeMaster
{
    public class CreateModel : MasterPageModel
    {
        #region "Declaration"
        /// <summary>
        /// Read from configuration in the constructor rather than taken from the injected options;
        /// every HealthLibraryDB this page creates uses it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission for each request; stays false if the permission lookup throws, and
        /// OnPost then refuses to save.
        /// </summary>
        public bool AllowCreate { get; set; }
        [Required]
        [BindProperty]
        public string MasterCode { get; set; }

        [Required]
        [BindProperty]
        public string MasterDescription { get; set; }

        [Required]
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        #endregion

        #region "Constructor"
        /// <summary>
        /// Any failure while loading settings or permission is logged and swallowed, so the page
        /// still constructs with unset properties at their defaults.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.HealthLibrary.TypeMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.HealthLibrary.TypeMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public void OnGet()
        {

        }

        public async Task<IActionResult> OnPost()
        {
            // Permission is checked before validation, so an unauthorised user sees the permission
            // message even for an incomplete form; returning Page keeps the entered values.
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
                HealthLibraryMaster HealthLibraryMaster = new HealthLibraryMaster();
                if (ModelState.IsValid)
                {
                    // The organisation id is narrowed to Int16; a value that cannot convert throws
                    // and ends in the catch below as a creation error.
                    HealthLibraryMaster.OrgId = Convert.ToInt16(SecuritySession.UserProfile.OrgId);
                    HealthLibraryMaster.Code = MasterCode;
                    HealthLibraryMaster.Title = MasterDescription;
                    HealthLibraryMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                    HealthLibraryMaster.IsObsolete = IsObsolete;

                    int MethodResult = 0;
                    HealthLibraryDB healthLibraryDB = new HealthLibraryDB(strConnectionString);
                    // The save runs only while Id is zero; if it is skipped, MethodResult stays 0
                    // and the generic error branch is taken.
                    if (HealthLibraryMaster.Id == 0)
                    {
                        MethodResult = await healthLibraryDB.TypeMasterCreateOrUpdate(HealthLibraryMaster);
                    }

                    // Positive results mean success; -102 and -103 are reported as a duplicate
                    // code and a duplicate title, and anything else, including 0, as a general
                    // failure.
                    if (MethodResult > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthLibrary.TypeMaster, "Create", 0, "Code-" + MasterCode, 3, 2023, false, false, null);
                        if (IsUpdate == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            // Redirecting after success gives a fresh empty form, and the TempData
                            // message survives the redirect for the next request to show.
                            return RedirectToPage("./Create");
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                            return RedirectToPage("./Create");
                        }
                    }
                    else if (MethodResult == -102)
                    {
                        TempData["ErrorMessage"] = "Code Already Exists";
                    }
                    else if (MethodResult == -103)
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
            catch (Exception ex)
            {
                // Exceptions from the save or the audit write are logged and reported as a
                // creation error while the form keeps its values.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            return Page();
        }
    }
}
