/*
 * Create page for a company shift record. The constructor resolves the connection string, the
 * screen title, the create permission and the navigation id. OnPost validates the bound code, name
 * and hh:mm times, saves them through AgeGroupMasterDB and turns the returned count into a
 * message. A successful save puts its message in TempData and redirects back to this page, where
 * OnGet moves it into Message once. The two OnGet...CheckinList handlers are JSON lookups that
 * search the organisation's shift list for a code or name and answer "0" when nothing matches or
 * anything fails.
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
using System.Collections.Generic;
using LordeFen.Core.Application.MasterBE;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System;
using System.Data;
using System.Linq;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.Common.Master.CompanyShiftMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        public string ScreenName { get; set; }
        /// <summary>
        /// Each read of this property builds a new AgeGroupMasterDB from the resolved connection
        /// string, so no database object is kept between calls.
        /// </summary>
        public AgeGroupMasterDB _CommonAgeGroupObj { get => new AgeGroupMasterDB(strConnectionString); }

        [BindProperty, Required] public string Code { get; set; }
        [BindProperty, Required] public string Name { get; set; }
        /// <summary>
        /// The times arrive as text and become TimeSpan values only inside OnPost; the FromTime and
        /// ToTime properties below are not bound.
        /// </summary>
        [BindProperty, Required] public string DisplayFromTime { get; set; }
        [BindProperty, Required] public string DisplayToTime { get; set; }
        public TimeSpan FromTime { get; set; }
        public TimeSpan ToTime { get; set; }

        [BindProperty] public int CompanyShiftId { get; set; }
        [BindProperty] public List<LordeFen.Core.Application.MasterBE.AgeGroupMaster> CompanyShiftList { get; set; }
        /// <summary>
        /// Set from the query string in the constructor and passed along on each redirect, so the
        /// page keeps its navigation context.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }
        [BindProperty] public string ErrorMessage { get; private set; } = "";
        [BindProperty] public string Message { get; private set; } = "";

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The injected options are replaced by the ones built from configuration, and every
            // database call on this page uses this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.CompanyShiftMaster, strConnectionString);
            GetPermission();
            // A missing hdnNavId converts to 0 rather than null, while a non-numeric value throws
            // here, during construction.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }

        private void GetPermission()
        {
            // Only AllowCreate is computed here, once per request when the model is constructed.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CompanyShiftMaster, PermissionType.Create);
        }

        public void OnGet()
        {
            // TempData is read and then cleared, so a message carried over from the previous
            // redirect shows once and not again on a later refresh.
            if (TempData["Message"] != null)
            {
                Message = TempData["Message"].ToString();
                TempData["Message"] = null;
            }
            if (TempData["ErrorMessage"] != null)
            {
                ErrorMessage = TempData["ErrorMessage"].ToString();
                TempData["ErrorMessage"] = null;
            }
        }

        public async Task<IActionResult> OnPost()
        {
            // The permission check comes before validation, so a user without create rights gets
            // this message even for a valid form.
            if (!AllowCreate)
            {
                ErrorMessage = "You do not have permission to perform this action";
                return Page();
            }
            // When validation fails, the method falls through to Page() with ErrorMessage left
            // empty and leaves field errors to the model state.
            if (ModelState.IsValid)
            {
                try
                {
                    LordeFen.Core.Application.MasterBE.AgeGroupMaster objage = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
                    objage.OrgId = SecuritySession.UserProfile.OrgId;
                    objage.Code = Code.Trim();
                    objage.Name = Name.Trim();
                    // CompanyShiftId is 0 when not posted, and the messages below treat 0 as a new
                    // record.
                    objage.Id = CompanyShiftId;
                    // Convert time strings to TimeSpan,
                    objage.FromTime = ConvertTimeStringToTimeSpan(DisplayFromTime);
                    objage.ToTime = ConvertTimeStringToTimeSpan(DisplayToTime);

                    // The result is a status code: a positive value means saved, -102 a duplicate
                    // code, -103 a duplicate name, and anything else a failure.
                    long recordcount = await _CommonAgeGroupObj.CreateCompanyShiftMaster(SecuritySession.UserProfile.OrgId, objage);
                    if (recordcount > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                          (int)CommonScreenId.Master.CompanyShiftMaster, "Create", default, "Name" + Name, 3, 2023, false, false);
                        // Redirecting after success stops a browser refresh from posting the form
                        // again; the message reaches OnGet through TempData.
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
                    }
                    else if (recordcount == -103)
                    {
                        ErrorMessage = "Name already Exists";
                    }
                    else
                    {
                        ErrorMessage = "Error On Creation";
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a bad time string, is logged and reported with the
                    // same message as a failed save.
                    Serilog.Log.Error(ex, ex.Message);
                    ErrorMessage = "Error On Creation";
                }
            }
            return Page();
        }

        /// <summary>
        /// Called with a code; returns the encoded Id of the matching shift, or the string "0".
        /// </summary>
        public async Task<IActionResult> OnGetCodeCheckinList(string txtCode)
        {
            try
            {
                LordeFen.Core.Application.MasterBE.AgeGroupMaster objage = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
                // OrgId goes through short.Parse, so it must fit a 16-bit signed range; a larger
                // value throws and the handler answers "0".
                objage.OrgId = (int)short.Parse((SecuritySession.UserProfile.OrgId).ToString());
                CompanyShiftList = await _CommonAgeGroupObj.GetCompanyShiftMaster(SecuritySession.UserProfile.OrgId, objage);
                // Matching is exact and case-sensitive on the untrimmed txtCode, so " A1" does not
                // match "A1".
                var res = CompanyShiftList.FirstOrDefault(e => e.Code == txtCode);

                var x = CompanyShiftList.Where(x => x.Code == txtCode).First();
                if (res == null)
                {
                    return new JsonResult("0");
                }
                else
                {
                    // The Id is encoded with Common.Encode before it is returned, unlike the name
                    // check, which returns the raw Id.
                    return new JsonResult(LordeFen.Core.Common.Common.Encode(res.Id.ToString()));
                }
            }
            catch
            {
                return new JsonResult("0");
            }
        }

        /// <summary>
        /// Same lookup as the code check but on Name; a match returns the plain integer Id, so
        /// callers receive either a number or the string "0".
        /// </summary>
        public async Task<IActionResult> OnGetNameCheckinList(string txtName)
        {
            try
            {
                LordeFen.Core.Application.MasterBE.AgeGroupMaster objage = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
                objage.OrgId = (int)short.Parse((SecuritySession.UserProfile.OrgId).ToString());
                CompanyShiftList = await _CommonAgeGroupObj.GetCompanyShiftMaster(SecuritySession.UserProfile.OrgId, objage);
                var res = CompanyShiftList.FirstOrDefault(e => e.Name == txtName);
                if (res == null)
                {
                    return new JsonResult("0");
                }
                else
                {
                    return new JsonResult(res.Id);
                }
            }
            catch
            {
                return new JsonResult("0");
            }
        }

        // Method to convert time string to TimeSpan
        private TimeSpan ConvertTimeStringToTimeSpan(string timeString)
        {
            // Null, empty or whitespace input is rejected with ArgumentException, which OnPost's
            // catch turns into "Error On Creation".
            if (string.IsNullOrWhiteSpace(timeString))
            {
                throw new ArgumentException("Time string cannot be empty");
            }

            // TimeSpan.Parse reads "08:30" as 8 h 30 min and "17:45" as 17 h 45 min; a bare "8"
            // parses as eight days, and text such as "8 PM" throws FormatException.
            return TimeSpan.Parse(timeString);
        }
    }
}
