/*
 * Handles the form that adds a new location main group record. The constructor resolves the
 * connection settings, the screen title, the hdnNavId query value and the user's create
 * permission. OnPost uses these to check permission and required fields, save the posted code and
 * description through LocationMainGroupMasterDB, and write an audit entry. A successful save
 * redirects to an empty Create page carrying hdnNavId, while any refusal or failure re-renders the
 * page. Errors in the constructor are logged and swallowed, so the page still builds with defaults
 * such as AllowCreate being false.
 */
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Common.Master.LocationMainGroupMaster
{
    using LocationMainGroupMaster = global::LordeFen.Core.Application.MasterBE.LocationMainGroupMaster;

    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration; both the screen title lookup and the data
        /// access object in OnPost use this value rather than the injected options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString; //MultiDB
        public string ScreenName { get; set; }
        /// <summary>
        /// Stays false unless GetPermission succeeds, and OnPost refuses to save while it is false.
        /// </summary>
        public bool AllowCreate { get; set; }
        [Required]
        [BindProperty]
        public string LocationMainGroupMasterCode { get; set; }
        [Required]
        [BindProperty]
        public string LocationMainGroupMasterDescription { get; set; }
        [Required]
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Read from the hdnNavId query parameter in the constructor and forwarded on every
        /// redirect.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }




        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration); //MultiDB
                ScreenName = SetScreenTitle((int)CommonScreenId.Master.LocationMainGroupMaster, strConnectionString);
                // A missing query parameter converts to 0. A non-numeric value throws, which skips
                // GetPermission below and leaves AllowCreate false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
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
                // Only the Create permission for this task is checked here.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LocationMainGroupMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// A GET loads nothing, so the form starts from the bound properties' defaults.
        /// </summary>
        public void OnGet()
        {

        }

        public async Task<IActionResult> OnPost()
        {
            // The permission check comes before validation, so a user without create permission
            // sees that message even when fields are missing.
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

                LocationMainGroupMaster LocationMainGroupMasterInfo = new LocationMainGroupMaster();
                if (ModelState.IsValid)
                {
                    // OrgId is passed through its string form into short.Parse, so a value that
                    // does not fit a short throws and ends in the catch with the creation error.
                    LocationMainGroupMasterInfo.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());

                    LocationMainGroupMasterInfo.Code = LocationMainGroupMasterCode;
                    LocationMainGroupMasterInfo.Title = LocationMainGroupMasterDescription;
                    LocationMainGroupMasterInfo.CreatedUserId = SecuritySession.UserProfile.UserId;
                    LocationMainGroupMasterInfo.IsObsolete = IsObsolete;

                    int retVal = 0;

                    var utilityDB = new LocationMainGroupMasterDB(strConnectionString);


                    // If the create call is not made, retVal stays 0 and falls through to the
                    // generic error branch below.
                    if (LocationMainGroupMasterInfo.Id == 0)
                    {
                        // The store's result is cast to int: a positive value means the record was
                        // saved, and -103 and -102 are mapped below to the duplicate name and
                        // duplicate code messages.
                        retVal = (int)(await utilityDB.CreateLocationMainGroupMaster(LocationMainGroupMasterInfo));
                    }
                    if (retVal > 0)
                    {
                        // The audit entry is written only after a positive result and records the
                        // code, with RecordSourceId fixed at 0.
                        await AuditHelper.CreateAuditActivityLog(SessionId: SecuritySession.UserProfile.SessionId, UserId: SecuritySession.UserProfile.UserId, OrgId: SecuritySession.UserProfile.OrgId, ScreenId: (int)TaskId.Common.LocationMainGroupMaster, Activity: "Create", RecordSourceId: 0, RecordDetail: "Code-" + LocationMainGroupMasterCode);
                        if (IsUpdate == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            // Redirecting after success gives a fresh empty form, and the TempData
                            // message survives into the next request.
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                    }
                    else
                    {
                        // For example, retVal -102 shows "Code Already Exists", while 0 or any
                        // other non-positive value gets the generic error text.
                        if (retVal == -103)
                        {
                            TempData["ErrorMessage"] = "Name already exist";
                        }
                        else if (retVal == -102)
                        {
                            TempData["ErrorMessage"] = "Code Already Exists";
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
                // Any exception from parsing, saving or auditing is logged and reported with the
                // generic creation message.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }

            // Every outcome that does not redirect ends here and re-renders the form with the
            // posted values still bound.
            return Page();
        }
    }
}
