/*
 * Backs the page that creates one wellness beneficiary type record for the signed-in user's
 * organisation. The constructor loads the connection string, the screen title, the navigation id
 * from the query string and the create permission. OnPost rejects the request if permission is
 * missing or the form is invalid. Otherwise it builds the entity with Id 0 and passes it to
 * WellnessBeneficiaryTypeMasterCommon, which saves it and returns a code and message pair. A "1"
 * code redirects back to a fresh Create page; anything else re-renders the posted form.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using System.Collections.Generic;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using Microsoft.AspNetCore.Mvc;
using System.IO;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

using log = Serilog.Log;
using Microsoft.Extensions.Options;
using LordeFen.SessionHelper;
using SessionHelper = LordeFen.SessionHelper;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Support.ClaimDA;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Core.Common;
using System.Collections;

namespace LordeFen.Web.Pages.Pages.Common.Master.WellnessBeneficiaryTypeMaster
{
    using WellnessBeneficiaryTypeMaster = LordeFen.Core.Business.Support.OtherBE.WellnessBeneficiaryTypeMaster;

    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options given to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Carried into every redirect so the navigation context survives the round trip.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }



        /// <summary>
        /// Together with the title, these [Required] checks decide ModelState.IsValid in OnPost.
        /// </summary>
        [Required]
        [BindProperty]
        public string WellnessBeneficiaryTypeCode { get; set; }


        [Required]
        [BindProperty]
        public string WellnessBeneficiaryTypeTitle { get; set; }
        [Required]
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// A new helper is built on each access, so it always uses the current strConnectionString.
        /// </summary>
        public WellnessBeneficiaryTypeMasterCommon _Common { get { return new WellnessBeneficiaryTypeMasterCommon(strConnectionString); } }


        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.Other.WellnessBeneficiaryTypeMaster, strConnectionString);
                // A missing query value converts to 0. A non-numeric one throws, the catch logs
                // it, and GetPermission is skipped, leaving AllowCreate false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                // Failures here also leave AllowCreate false, so OnPost will refuse the request.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.WellnessBeneficiaryTypeMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
            }
        }

        public void OnGet()
        { }

        public async Task<IActionResult> OnPost()
        {
            // The permission check runs before validation, so an unpermitted user sees only the
            // permission message.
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
                WellnessBeneficiaryTypeMaster WellnessBeneficiaryTypeMasterData = new WellnessBeneficiaryTypeMaster();
                if (ModelState.IsValid)
                {


                    // OrgId goes through its string form into a short. A value outside short range
                    // throws and lands in the catch below.
                    WellnessBeneficiaryTypeMasterData.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    WellnessBeneficiaryTypeMasterData.Code = WellnessBeneficiaryTypeCode;
                    WellnessBeneficiaryTypeMasterData.Title = WellnessBeneficiaryTypeTitle;
                    WellnessBeneficiaryTypeMasterData.CreatedUserId = SecuritySession.UserProfile.UserId;
                    WellnessBeneficiaryTypeMasterData.IsObsolete = IsObsolete;
                    // Id 0 is what the shared save helper sends for a new record rather than an
                    // update.
                    WellnessBeneficiaryTypeMasterData.Id = 0;
                    // The result has "Id" set to "1" for success or "2" for failure, and
                    // "Tempvalue" holding the user-facing message.
                    IDictionary<string, string> dictVal = await _Common.CreateOrUpdateWellnessBeneficiaryType(WellnessBeneficiaryTypeMasterData);
                    if (dictVal != null)
                    {
                        // This audit entry is written for any non-null result, including a "2"
                        // failure. It is in addition to the entry the helper writes on success.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.WellnessBeneficiaryTypeMaster, "Create", 0, "", (int)AuditActivityScenario.Support, (int)ReferenceType.ColleagueSupport);
                        // On success it redirects instead of rendering, so a browser refresh does
                        // not post the form again.
                        if (dictVal["Id"].ToString() == "1")
                        {
                            TempData["Message"] = dictVal["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new
                            {
                                hdnNavId
                            });
                        }
                        else if (dictVal["Id"].ToString() == "2")
                        {
                            // The page re-renders with the posted values so the user can correct
                            // the code or title.
                            TempData["ErrorMessage"] = dictVal["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
                // Any save or audit exception is reported with a generic message on the same page.
                TempData["ErrorMessage"] = "Error On Creation";
            }
            return Page();
        }


    }
}
