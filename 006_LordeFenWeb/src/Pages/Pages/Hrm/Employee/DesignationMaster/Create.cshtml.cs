/*
 * Adds a designation (code, title and obsolete flag) to the current user's organisation. The
 * constructor resolves the connection string, screen title, navigation id and create right, in
 * that order. OnPost then checks that right and the required fields, and inserts through
 * EmployeeDesignationDB. It writes an audit entry, clears two cache keys scoped to the
 * organisation and redirects to an empty Create form. Duplicate codes or titles come back as
 * negative result codes and are shown on the same page.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.DesignationMaster
{
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }          // Screen Title

        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options, and used by every database call below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        //------ Getting Roles/ Rights on the basis of the Task Given
        public bool AllowCreate { get; set; }

        //for navigation cotroll
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        [Required]
        public string Title { get; set; }

        [BindProperty]
        [Required]
        public string Code { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        //OPTIONS
        public EmployeeDesignationDB employeeDesignationDB { get { return new EmployeeDesignationDB(strConnectionString); } }

        public CreateModel(Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle((int)LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.DesignationMaster, strConnectionString);

                //-------- Retrieving Querystring vlaue present in Layout-page.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                // Runs last, so an exception in any earlier step (for example a hdnNavId that will
                // not convert) skips it and leaves AllowCreate false, which makes OnPost return
                // Forbid.
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                // A failing permission lookup is logged and leaves AllowCreate at its default of
                // false.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.DesignationMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            // Rights are checked before validation, so a user without create rights gets Forbid
            // even for an incomplete form.
            if (!AllowCreate)
            {
                return Forbid();
            }
            if (ModelState.IsValid == false)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";

                return Page();
            }
            try
            {
                if (ModelState.IsValid == true)
                {
                    EmployeeDesignation data = new EmployeeDesignation {Code=Code,Title=Title,IsObsolete=IsObsolete };

                    // The insert is scoped to the session's organisation id; a result of zero or
                    // more counts as success, while -102 and -103 are mapped below to duplicate
                    // code and duplicate name.
                    int rowAffected = await employeeDesignationDB.InsertEmployeeDesignationMaster(SecuritySession.UserProfile.OrgId, data);

                    if (rowAffected >= 0)
                    {
                        TempData["Message"] = "Created Successfully";
                        // Audited with record id 0, since no new id is returned, and a description
                        // such as "Title-Manager".
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.DesignationMaster, "Create", 0, "Title-" + Title, (int)LordeFen.Core.Framework.BaseFrameworkBE.ApplicationId.HRM, (int)LordeFen.Core.Framework.BaseFrameworkBE.DatabaseId.HRMaster, false, false);

                        // Each key is the organisation id plus a fixed suffix, e.g. org 7 gives
                        // "7_LoadDropDownsEmployeeDesignationMaster", so only this organisation's
                        // cached designation lists are dropped.
                        string hashKey = SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeDesignationMaster";
                        cache.Remove(hashKey);

                        string employeeDesignations = SecuritySession.UserProfile.OrgId.ToString() + "_" + "GetDesignationListNg";
                        cache.Remove(employeeDesignations);

                        // Redirecting instead of returning Page clears the posted values and
                        // carries hdnNavId along.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else if (rowAffected == -102)
                    {
                        TempData["ErrorMessage"] = "Code already exist";
                    }
                    else if (rowAffected == -103)
                    {
                        TempData["ErrorMessage"] = "Name already exist";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached for -102, -103, any other negative result (with no message set) and
            // exceptions, redisplaying the form with the posted values.
            return Page();
        }
    }
}
