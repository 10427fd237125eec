/*
 * Adds a sector master record for the signed-in user's organisation. The constructor resolves the
 * connection string, screen title, navigation id and create permission before any handler runs, so
 * OnPost can rely on AllowCreate. OnPost checks that permission and the required fields, copies
 * Code, Title and IsObsolete into a new SectorMaster and inserts it under the session's OrgId. The
 * insert's result picks the message; success also writes an audit entry, clears cached dropdown
 * data and redirects to a fresh Create page.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.SectorMaster
{
    #region Create
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Set only by GetPermission and not bound from the form, so a posted value cannot switch
        /// it on.
        /// </summary>
        public bool AllowCreate { get; set; }
        public string ScreenName { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        #region Sector Master Details
        [BindProperty, Required]
        public string Title { get; set; }
        [BindProperty, Required]
        public string Code { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        #endregion
        public CreateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.SectorMaster, strConnectionString);
                // Read from the query string so each redirect below can carry the same navigation
                // id.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch
            {
                throw;
            }

        }
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.SectorMaster, PermissionType.Create);
            }
            catch
            {
                throw;
            }
        }
        public SectorMasterDB sectorMasterdb
        {
            // Each access builds a new SectorMasterDB over the stored connection string.
            get { return new SectorMasterDB(strConnectionString); }
        }

        public async Task<ActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                return Page();
            }
            try
            {
                if (ModelState.IsValid)
                {
                    LordeFen.Core.Business.Hrm.EmployeeBE.SectorMaster sectorMaster = new LordeFen.Core.Business.Hrm.EmployeeBE.SectorMaster();
                    sectorMaster.Code = Code;
                    sectorMaster.Title = Title;
                    sectorMaster.IsObsolete = IsObsolete;
                    Int32 result;
                    // A non-negative result means the row was added; -102 and -103 are the
                    // duplicate cases handled below, and any other negative value is a generic
                    // failure.
                    result = await sectorMasterdb.InsertSectorMaster(SecuritySession.UserProfile.OrgId, sectorMaster);
                    if (result >= 0)
                    {
                        TempData["Message"] = "Created Successfully";
                        // The audit entry needs a session id, so users without one are saved but
                        // not logged.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.SectorMaster, UserActivity.ActivityType.Create, 0, " Title-" + sectorMaster.Title, (int)UserActivity.DataType.Nvarchar, (int)UserActivity.SystemModule.HR, false, false);
                        }
                        // The key joins org, location and a suffix, e.g. OrgId 5 and LocationId 2
                        // give "5_2_LoadDropDownsBussiness", so cached dropdown lists are rebuilt
                        // with the new sector.
                        cache.Remove(SecuritySession.UserProfile.OrgId + "_" + SecuritySession.UserProfile.LocationId + "_LoadDropDownsBussiness");
                        // Redirecting after the insert keeps a browser refresh from posting the
                        // same record again.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else if (result == -102)
                    {
                        TempData["ErrorMessage"] = "Code Already Exists";
                    }
                    else if (result == -103)
                    {
                        TempData["ErrorMessage"] = "Name Already Exists";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Creating Data";
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the form is shown again with whatever message was
                // set before the failure.
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        #endregion
    }
}
