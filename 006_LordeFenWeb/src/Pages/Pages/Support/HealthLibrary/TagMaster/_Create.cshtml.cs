/*
 * Handles the form that adds one tag record to the health library for the signed-in user's
 * organization. The constructor resolves the connection string, the screen title and the create
 * permission. OnPost then checks that permission and validates the bound fields. It copies them,
 * together with the session's organization and user, into a HealthLibraryMaster and passes it to
 * HealthLibraryDB.TagMasterCreateOrUpdate. A positive result is audited and followed by a redirect
 * back to this page with a success message. A non-positive result becomes a duplicate or generic
 * error shown on the same page.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Web;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.TagMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Assigned only in the constructor from getconnectionstring, so the database helpers here
        /// use the configuration-derived value, not the injected options handed to the base class.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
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

        public LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }
        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // A failure here is only logged. If it happens before GetPermission runs, or inside
            // it, AllowCreate keeps its default false and OnPost refuses every save.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.HealthLibrary.TagMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.HealthLibrary.TagMaster, BaseFrameworkBE.PermissionType.Create);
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
            // Permission is checked before validation, so a user without create rights gets the
            // permission message even when the form is incomplete.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                // Returning Page() instead of redirecting keeps the posted values in the form
                // fields.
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
                var HealthLibraryMaster = new LordeFen.Core.Business.Support.OtherBE.HealthLibraryMaster();
                if (ModelState.IsValid)
                {
                    // OrgId goes through its string form into a 16-bit value. An organization id
                    // above 32767, for example 40000, makes Convert.ToInt16 throw, which lands in
                    // the catch and shows "Error On Creation".
                    HealthLibraryMaster.OrgId = Convert.ToInt16(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());
                    HealthLibraryMaster.Code = MasterCode;
                    HealthLibraryMaster.Title = MasterDescription;
                    HealthLibraryMaster.CreatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    HealthLibraryMaster.IsObsolete = IsObsolete;
                    int id = 0;
                    LordeFen.Infrastructure.Business.Support.OtherDA.HealthLibraryDB HealthLibraryMasterDB = new LordeFen.Infrastructure.Business.Support.OtherDA.HealthLibraryDB(strConnectionString);
                    // The entity was just created and is never given an Id here, so this branch is
                    // what runs for a new tag; if it were skipped, id would stay 0 and end as a
                    // creation error.
                    if (HealthLibraryMaster.Id == 0)
                    {
                        id = await HealthLibraryMasterDB.TagMasterCreateOrUpdate(HealthLibraryMaster);
                    }
                    if (id > 0)
                    {
                        // The audit entry is written before the redirect and records the code that
                        // was created.
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId,
       (int)BaseFrameworkBE.SupportScreenId.HealthLibrary.TagMaster, "Create", 0, "Code-" + MasterCode, 3, 2023);
                        if (IsUpdate == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            // Redirecting after a successful post gives a fresh empty form and
                            // carries the message in TempData to the next request.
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
                        // Non-positive results are status codes from the save: -102 maps to a
                        // duplicate code and -103 to a duplicate title. Any other value, such as 0
                        // or -1, falls through to the generic creation error.
                        if (id == -102)
                        {
                            TempData["ErrorMessage"] = "Code Already Exists";
                        }
                        else if (id == -103)
                        {
                            TempData["ErrorMessage"] = "Title already exist";
                        }
                        else if (IsUpdate == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Creation";
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error On Updation";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the session, conversion, database or audit calls all end here
                // and are shown as a creation error on the re-rendered page.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            return Page();
        }
    }
}
