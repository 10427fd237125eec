/*
 * Edit page for one company shift record, reached with an encoded id. OnGet decodes the id, loads
 * the matching row and formats its times as hh:mm text for the form; a bad id is logged and sends
 * the user to Index with "Record Not Found". OnPost checks the update permission and validation,
 * parses the times and saves through the same CreateCompanyShiftMaster call as the create page,
 * mapping its status code to a message. OnPostDelete decodes the id, deletes through
 * CompanyShiftDeleteRecord and maps its result. Successful saves and deletes redirect to the
 * Create page, carrying the message in TempData along with hdnNavId.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Threading.Tasks;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Application.MasterBE;
using System.Collections.Generic;
using LordeFen.Core.Common;
using System.ComponentModel.DataAnnotations;
using System;

using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.Common.Master.CompanyShiftMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }

        /// <summary>
        /// Unlike Create, Code and Name are not marked Required here, so a missing value passes
        /// validation and only fails later at Trim, inside OnPost's try block.
        /// </summary>
        [BindProperty] public string Code { get; set; }
        [BindProperty] public string Name { get; set; }
        [BindProperty, Required] public string DisplayFromTime { get; set; }
        [BindProperty, Required] public string DisplayToTime { get; set; }
        public TimeSpan FromTime { get; set; }
        public TimeSpan ToTime { get; set; }

        [BindProperty] public int CompanyShiftId { get; set; }
        [BindProperty] public List<LordeFen.Core.Application.MasterBE.AgeGroupMaster> CompanyShiftList { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and forwarded on each redirect; a missing
        /// value becomes 0.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }
        [BindProperty] public string ErrorMessage { get; private set; } = "";
        [BindProperty] public string Message { get; private set; } = "";

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.CompanyShiftMaster, strConnectionString);
            GetPermission();
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }
        /// <summary>
        /// Every access builds a new AgeGroupMasterDB from the configured connection string.
        /// </summary>
        public AgeGroupMasterDB _CommonAgeGroupObj { get => new AgeGroupMasterDB(strConnectionString); }

        private void GetPermission()
        {
            // Both flags are fixed once per request, when the model is constructed.
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CompanyShiftMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CompanyShiftMaster, PermissionType.Delete);
        }

        public async Task<IActionResult> OnGet(string companyshiftmasterid)
        {
            LordeFen.Core.Application.MasterBE.AgeGroupMaster objage = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
            try
            {
                // Decode turns the id from the link back into numeric text; if the result is not a
                // valid integer, int.Parse throws and the catch redirects to Index.
                companyshiftmasterid = LordeFen.Core.Common.Common.Decode(companyshiftmasterid);
                // An id of 0 or less skips the load and renders the page with empty fields and no
                // error.
                if (int.Parse(companyshiftmasterid) > 0)
                {
                    objage.Id = Convert.ToInt32(companyshiftmasterid);
                    CompanyShiftId = Convert.ToInt32(companyshiftmasterid);
                    // The loop copies each returned row into the form fields, so the last row wins
                    // and an empty result leaves the fields blank.
                    CompanyShiftList = await _CommonAgeGroupObj.GetCompanyShiftMaster(SecuritySession.UserProfile.OrgId, objage);
                    foreach (var item in CompanyShiftList)
                    {
                        Code = item.Code;
                        Name = item.Name;
                        // hh\:mm keeps only the hour and minute parts, so 8:05:30 becomes "08:05",
                        // which is the form OnPost parses back.
                        DisplayFromTime = item.FromTime.ToString(@"hh\:mm"); // Convert TimeSpan to string
                        DisplayToTime = item.ToTime.ToString(@"hh\:mm"); // Convert TimeSpan to string
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                // The redirect keeps hdnNavId so Index stays in its navigation context.
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }

        public async Task<IActionResult> OnPost(string amPmDesignatorTotime)
        {
            // Permission is checked before validation, so a user without update rights sees this
            // message whatever was posted.
            if (!AllowEdit)
            {
                ErrorMessage = "You do not have permission to update";
                return Page();
            }
            // Unlike Create, invalid input here sets a summary message before the page is
            // re-rendered.
            if (!ModelState.IsValid)
            {
                ErrorMessage = "Please Fill all Required Field";
                return Page();
            }

            try
            {
                LordeFen.Core.Application.MasterBE.AgeGroupMaster objage = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
                objage.OrgId = SecuritySession.UserProfile.OrgId;
                objage.Code = Code.Trim();
                objage.Name = Name.Trim();
                // CompanyShiftId is the bound value loaded by OnGet; a nonzero Id makes the
                // messages below report an update.
                objage.Id = CompanyShiftId;

                // Convert time strings to TimeSpan
                objage.FromTime = ConvertTimeStringToTimeSpan(DisplayFromTime);
                objage.ToTime = ConvertTimeStringToTimeSpan(DisplayToTime);



                // The status codes are the same as on the create page: positive means saved, -102
                // a duplicate code, -103 a duplicate name, and anything else a failure.
                long recordcount = await _CommonAgeGroupObj.CreateCompanyShiftMaster(SecuritySession.UserProfile.OrgId, objage);
                if (recordcount > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.CompanyShiftMaster, "Create", default, "Name-" + Name, 3, 2023, false, false);
                    // Id 0 reports as a creation and any other Id as an update; both branches
                    // redirect to the Create page.
                    if (objage.Id == 0)
                    {
                        TempData["Message"] = "Created SuccessFully";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else
                    {
                        TempData["Message"] = "Updated SuccessFully";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                }
                else if (recordcount == -102)
                {
                    ErrorMessage = "Code already Exists";
                    return Page();
                }
                else if (recordcount == -103)
                {
                    ErrorMessage = "Name already Exists";
                    return Page();
                }
                else
                {
                    // The failure message also follows the Id, so Id 0 gives "Error On Creation"
                    // and Id 7 gives "Error On Updation".
                    if (objage.Id == 0)
                        ErrorMessage = "Error On Creation";
                    else
                        ErrorMessage = "Error On Updation";
                    return Page();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Exceptions from Trim, time parsing or the save call end here, and the message is
                // chosen by the bound CompanyShiftId as above.
                ErrorMessage = CompanyShiftId == 0 ? "Error On Creation" : "Error On Updation";
            }
            return Page();
        }

        public async Task<IActionResult> OnPostDelete(string companyshiftmasterid)
        {
            if (!AllowDelete)
            {
                ErrorMessage = "You do not have permission to delete";
                return Page();
            }
            try
            {
                // The id arrives encoded, as in OnGet; non-numeric decoded text makes
                // Convert.ToInt32 throw and lands in the catch.
                companyshiftmasterid = LordeFen.Core.Common.Common.Decode(companyshiftmasterid);
                // This local variable shadows the property of the same name; either way a fresh
                // AgeGroupMasterDB is used.
                AgeGroupMasterDB _CommonAgeGroupObj = new AgeGroupMasterDB(strConnectionString);
                int recordcount = 0;
                recordcount = await _CommonAgeGroupObj.CompanyShiftDeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt32(companyshiftmasterid));
                // Results: -101 means the record is referred to and cannot be deleted, 0 a
                // failure, 1 deleted. Any other value matches no case and falls through to Page()
                // with ErrorMessage left empty.
                switch (recordcount)
                {
                    case -101:
                        {
                            ErrorMessage = "Record referred can not be deleted";
                            break;
                        }

                    case 0:
                        {
                            ErrorMessage = "Error on loading data";
                            break;
                        }

                    case 1:
                        {
                            // Name is whatever was bound from the posted form, so the audit text
                            // is "Name-" followed by that value, which may be empty.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                (int)CommonScreenId.Master.CompanyShiftMaster, "Delete", default, "Name-" + Name, 3, 2023, false, false);
                            TempData["Message"] = "Record Deleted";
                            // After a delete the user is sent to the Create page, whose OnGet
                            // shows the message once.
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                ErrorMessage = "Error on loading data";
            }

            return Page();
        }

        // Method to convert time string to TimeSpan
        private TimeSpan ConvertTimeStringToTimeSpan(string timeString)
        {
            // Null, empty or whitespace text throws ArgumentException, which OnPost catches and
            // reports as a creation or update error.
            if (string.IsNullOrWhiteSpace(timeString))
            {
                throw new ArgumentException("Time string cannot be empty");
            }

            // "08:30" parses to 8 h 30 min; malformed text such as "8 PM" throws FormatException,
            // and a bare "8" is read as eight days.
            return TimeSpan.Parse(timeString);
        }
    }
}
