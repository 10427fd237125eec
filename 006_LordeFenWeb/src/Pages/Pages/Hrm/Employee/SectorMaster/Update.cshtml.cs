/*
 * Shows, edits and deletes one sector master record. OnGet decodes the incoming Id, loads the
 * matching record for the session's OrgId and copies it into the bound fields; the form posts
 * those fields back, with SectorMasterId naming the record. OnPost and OnPostDelete each check the
 * permission set in the constructor, re-read the record under the same OrgId, and run the
 * CheckSectorMaster command to count references before changing anything. Every handler outcome
 * after loading ends in a redirect, and messages travel in TempData so they survive it; success
 * also writes an audit entry and clears the cached dropdown data.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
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
using System.Data;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.SectorMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// AllowEdit and AllowDelete are set only in GetPermission and never bound, so posted
        /// values cannot grant rights.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        #region Sector Master Details
        [BindProperty]
        public int SectorMasterId { get; set; }
        [BindProperty, Required]
        public string Code { get; set; }
        [BindProperty, Required]
        public string Title { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Business.Hrm.EmployeeBE.SectorMaster> sectorMasters { get; set; }
        #endregion

        public UpdateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.SectorMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.SectorMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.SectorMaster, PermissionType.Delete);
        }
        private clConn clConnObj
        {
            // Each access creates a new clConn; it is used only for the reference count query.
            get { return new clConn(strConnectionString); }
        }
        public SectorMasterDB sectorMasterdb
        {
            get { return new SectorMasterDB(strConnectionString); }
        }

        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The Id arrives encoded; if decoding or int.Parse fails, the catch below sends
                // the user to Index with "Record Not Found".
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // An Id of 0 or less skips the lookup and shows an empty form.
                if (int.Parse(Id) > 0)
                {
                    sectorMasters = await sectorMasterdb.GetSectorMasterMasterDetails(SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "", "");
                    // Each matching row overwrites the fields, so with several rows the last one
                    // wins; with none the fields stay empty.
                    foreach (LordeFen.Core.Business.Hrm.EmployeeBE.SectorMaster result in sectorMasters)
                    {
                        SectorMasterId = result.Id;
                        Code = result.Code;
                        Title = result.Title;
                        IsObsolete = result.IsObsolete;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }

        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            // Checked before validation so a user without edit rights is sent to Index whatever
            // they posted.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You Do Not Have Permission To Edit";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                // The id is encoded again for the query string, matching the Decode done in OnGet.
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SectorMasterId.ToString()), hdnNavId = hdnNavId });
            }
            try
            {
                if (ModelState.IsValid)
                {
                    LordeFen.Core.Business.Hrm.EmployeeBE.SectorMaster employee = new LordeFen.Core.Business.Hrm.EmployeeBE.SectorMaster();
                    employee.Id = SectorMasterId;
                    employee.Code = Code;
                    employee.Title = Title;
                    employee.IsObsolete = IsObsolete;
                    // Looked up with the session's OrgId, so an id outside the user's organisation
                    // finds nothing and is treated as missing.
                    var ownedRecords = await sectorMasterdb.GetSectorMasterMasterDetails(SecuritySession.UserProfile.OrgId, SectorMasterId, "", "");
                    if (ownedRecords == null || ownedRecords.Count == 0)
                    {
                        TempData["ErrorMessage"] = "Record Not Found";
                        return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                    }
                    Int32 refCount = 0;
                    // Counts records that refer to this sector; a null scalar converts to 0.
                    refCount = Convert.ToInt32(clConnObj.ExecuteSQLScalar("CheckSectorMaster", clConnObj.GetSqlParam("@rId", SqlDbType.Int, SectorMasterId)));
                    // A referenced sector may still be edited but not marked obsolete; e.g.
                    // refCount 3 with IsObsolete true stops here, while refCount 3 with it false
                    // goes on.
                    if (refCount > 0 && IsObsolete)
                    {
                        TempData["ErrorMessage"] = "Reference Record Cannot Be InActive";
                        return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SectorMasterId.ToString()), hdnNavId = hdnNavId });
                    }
                    Int32 result;
                    // Same result codes as the insert: 0 or more is success, -102 a duplicate
                    // code, -103 a duplicate name.
                    result = await sectorMasterdb.UpdateSectorMaster(employee);
                    if (result >= 0)
                    {
                        TempData["Message"] = "Updated Successfully";
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.SectorMaster, UserActivity.ActivityType.Update, SectorMasterId, "Id-" + SectorMasterId + " Title-" + Title, (int)UserActivity.DataType.Nvarchar, (int)UserActivity.SystemModule.HR, false, false);
                        }
                        cache.Remove(SecuritySession.UserProfile.OrgId + "_" + SecuritySession.UserProfile.LocationId + "_LoadDropDownsBussiness");
                        // A successful update lands on the Create page rather than back on this
                        // record.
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
                        TempData["ErrorMessage"] = "Error in Updating Data";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Failure paths and caught exceptions all return here, so any message set above is
            // shown on the reloaded record.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SectorMasterId.ToString()), hdnNavId = hdnNavId });
        }
        public async Task<IActionResult> OnPostDelete()
        {
            IAppCache cache = new CachingService();
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You Do Not Have Permission To Delete";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            try
            {
                // An id of 0 or less skips all work and falls to the redirect below.
                if (SectorMasterId > 0)
                {
                    var ownedRecords = await sectorMasterdb.GetSectorMasterMasterDetails(SecuritySession.UserProfile.OrgId, SectorMasterId, "", "");
                    if (ownedRecords == null || ownedRecords.Count == 0)
                    {
                        TempData["ErrorMessage"] = "Record Not Found";
                        return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                    }
                    Int32 refCount = 0;
                    refCount = Convert.ToInt32(clConnObj.ExecuteSQLScalar("CheckSectorMaster", clConnObj.GetSqlParam("@rId", SqlDbType.Int, SectorMasterId)));
                    // Any reference blocks deletion outright, while an update is only blocked from
                    // marking the sector obsolete.
                    if (refCount > 0)
                    {
                        TempData["ErrorMessage"] = "Referred Record Cannot Be Deleted";
                        return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SectorMasterId.ToString()), hdnNavId = hdnNavId });
                    }
                    Int32 result = 0;
                    result = await sectorMasterdb.DeleteSectorMaster(Convert.ToInt32(SectorMasterId));
                    // Only a positive result counts as deleted; 0 or a negative value sets no
                    // message and falls through to the final redirect.
                    if (result > 0)
                    {
                        TempData["Message"] = "Deleted Successfully";
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.SectorMaster, UserActivity.ActivityType.Delete, SectorMasterId, "Id-" + SectorMasterId, (int)UserActivity.DataType.Nvarchar, (int)UserActivity.SystemModule.HR, false, false);
                        }
                        // Same org and location key as on update, so the dropdowns stop offering
                        // the deleted sector.
                        cache.Remove(SecuritySession.UserProfile.OrgId + "_" + SecuritySession.UserProfile.LocationId + "_LoadDropDownsBussiness");
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SectorMasterId.ToString()), hdnNavId = hdnNavId });
        }
    }
}
