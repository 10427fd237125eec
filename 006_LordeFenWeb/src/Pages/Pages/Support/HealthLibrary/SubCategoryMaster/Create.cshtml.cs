/*
 * Serves the page that adds a health library sub-category. The constructor resolves the connection
 * string, the screen title and the create permission. GET fills the category drop-down. POST
 * checks permission and validation, then saves the bound code, title, category and obsolete flag
 * through HealthLibraryDB. Every path that redisplays the page rebuilds the drop-down first,
 * because the list exists only on the model built for that request. A positive save result is
 * audited and redirected to a fresh Create page; other results become error messages on the same
 * page.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.SubCategoryMaster
{
    public class CreateModel : MasterPageModel

    {

        /// <summary>
        /// Holds the settings returned by getconnectionstring, not the options injected for the
        /// base class; every HealthLibraryDB created on this page is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }

        public bool AllowCreate { get; set; }

        [Required]
        [BindProperty]
        public string? MasterCode { get; set; }
        [Required]
        [BindProperty]
        public string? MasterDescription { get; set; }

        [Required]
        [BindProperty]
        public int ddlHealthLibraryCategoryId { get; set; }
        [Required]
        [BindProperty]
        public List<SelectListItem>? ddlHealthLibraryCategory { get; set; }


        [Required]
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {

            // A throw at any step is only logged and skips the steps after it, so a failure in
            // SetScreenTitle leaves AllowCreate false and every POST is then refused.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.SupportScreenId.HealthLibrary.SubCategoryMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Reads the create permission for the sub-category task once per page-model instance; if
        /// the lookup throws, the error is logged and AllowCreate stays false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.HealthLibrary.SubCategoryMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task OnGet()
        {
            await BindddlHealthLibraryCategory();
        }
        public async Task<IActionResult> OnPost()
        {

            // The permission check runs before validation, so a user without create rights sees
            // the permission message even when the form is also incomplete. The drop-down is
            // rebuilt because Page() renders the form again.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                await BindddlHealthLibraryCategory();
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                await BindddlHealthLibraryCategory();
                return Page();
            }
            try
            {
                int IsUpdate = 0;
                HealthLibraryMaster HealthLibraryMaster = new HealthLibraryMaster();
                if (ModelState.IsValid)
                {
                    // OrgId passes through short.Parse, so an organisation id outside -32768 to
                    // 32767 throws an OverflowException. For example, 40000 would throw, and the
                    // catch below reports it as a creation error.
                    HealthLibraryMaster.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    HealthLibraryMaster.Code = MasterCode;
                    HealthLibraryMaster.HealthLibraryCategoryId = ddlHealthLibraryCategoryId;
                    HealthLibraryMaster.Title = MasterDescription;
                    HealthLibraryMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                    HealthLibraryMaster.IsObsolete = IsObsolete;
                    int AddSubCategoryMasterDetails = 0;
                    HealthLibraryDB _HealthLibraryDB = new HealthLibraryDB(strConnectionString);

                    // Only a record with Id 0 is sent to SubCategoryMasterCreateOrUpdate;
                    // otherwise the result stays 0 and falls into the generic error branch below.
                    if (HealthLibraryMaster.Id == 0)
                    {
                        var resultAdd = await _HealthLibraryDB.SubCategoryMasterCreateOrUpdate(HealthLibraryMaster);
                        AddSubCategoryMasterDetails = (int)resultAdd;
                    }

                    // A positive save result counts as success; zero and negative values are
                    // failures and are turned into messages below.
                    if (AddSubCategoryMasterDetails > 0)
                    {
                        // The audit entry is written only after a successful save and records the
                        // Create action with the submitted code.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SupportScreenId.HealthLibrary.SubCategoryMaster, "Create", 0, "Code-" + MasterCode, 3, 2023, false, false, null);
                        if (IsUpdate == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            // Redirecting after success stops a browser refresh from posting the
                            // same record again, and the message reaches the next request through
                            // TempData.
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
                        // -102 is reported as a duplicate code and -103 as a duplicate title; any
                        // other non-positive value, including 0, gets the generic message.
                        if (AddSubCategoryMasterDetails == -102)
                        {
                            TempData["ErrorMessage"] = "Code Already Exists";
                        }
                        else if (AddSubCategoryMasterDetails == -103)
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
            catch (Exception ex)
            {
                // Any exception while building or saving the record is logged and reported as a
                // creation error, and the form is shown again.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            await BindddlHealthLibraryCategory();
            return Page();
        }


        /// <summary>
        /// Loads the organisation's categories and turns each one into a drop-down item, with the
        /// title as text and the id string as value. For example, id 7 titled Diet becomes Value
        /// "7", Text "Diet".
        /// </summary>
        private async Task BindddlHealthLibraryCategory()
        {
            try
            {

                HealthLibraryDB _HealthLibraryDB = new HealthLibraryDB(strConnectionString);
                HealthLibraryMaster HealthLibraryMaster = new HealthLibraryMaster();
                HealthLibraryMaster.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                var HealthLibraryCategoryList = await _HealthLibraryDB.GetHealthLibraryCategoryMasterListForOPD(HealthLibraryMaster);
                // A null or empty result leaves ddlHealthLibraryCategory unchanged, which on a
                // fresh request means null.
                if (HealthLibraryCategoryList != null && HealthLibraryCategoryList.Count > 0)
                {
                    List<SelectListItem> includeDD = new List<SelectListItem>();
                    foreach (HealthLibraryListOut master in HealthLibraryCategoryList)
                    {
                        includeDD.Add(new SelectListItem { Text = master.Title, Value = master.Id.ToString() });
                    }
                    ddlHealthLibraryCategory = includeDD;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and reported through TempData, so the calling handler
                // carries on and renders the page without the list.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }
    }
}
