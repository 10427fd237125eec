/*
 * Edits and deletes one designation of the current organisation. OnGet decodes the id from the
 * link and loads the record into the bound fields; the form posts back DesignationId with the
 * edited values. OnPost refuses to mark a record obsolete while it is still referenced. It then
 * requires the edit right and that the id exists in the user's organisation before updating.
 * OnPostDelete applies the same existence check with the delete right. Each successful change is
 * audited, clears two organisation-scoped cache keys and redirects to Create; failures redirect
 * back here with the id re-encoded and a TempData message.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.DesignationMaster
{
    public class UpdateModel : MasterPageModel
    {
        public string ScreenName { get; set; }          // Screen Title

        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration) and used for both the
        /// designation and referral checks.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        //------ Getting Roles/ Rights on the basis of the Task Given
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Set together with AllowEdit in GetPermission; both stay false if the constructor fails
        /// before that call.
        /// </summary>
        public bool AllowDelete { get; set; }

        //for navigation cotroll
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        [Required]
        public string Title { get; set; }

        [BindProperty, Required]
        public string Code { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Carries the record id from OnGet to the posts; a value of 0 or less makes OnPostDelete
        /// do nothing but redirect.
        /// </summary>
        [BindProperty]
        public int DesignationId { get; set; }

        //OPTIONS
        public EmployeeDesignationDB employeeDesignationDB { get { return new EmployeeDesignationDB(strConnectionString); } }

        public UpdateModel(Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle((int)LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.DesignationMaster, strConnectionString);

                //-------- Retrieving Querystring vlaue present in Layout-page.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                // Runs last, so an exception earlier, such as a hdnNavId that will not convert,
                // leaves both rights false and every edit or delete is refused.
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
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.DesignationMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.DesignationMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The link carries the id encoded; if the decoded text is not a number, int.Parse
                // throws and the catch redirects to Index with "Record Not Found".
                Id = LordeFen.Core.Common.Common.Decode(Id);

                // A decoded id of 0 or less skips the lookup and shows the form with empty fields.
                if (int.Parse(Id) > 0)
                {
                    List<EmployeeDesignation> list = await employeeDesignationDB.GetEmployeeDesignationMasterDetails(SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "", "", 0);

                    // The lookup filters by id, so at most one row is expected; if several come
                    // back the last one wins, and if none do the fields stay empty and
                    // DesignationId stays 0.
                    foreach (EmployeeDesignation data in list)
                    {
                        Code = data.Code;
                        Title = data.Title;
                        IsObsolete = data.IsObsolete;
                        DesignationId = data.Id;
                        
                    }
                    return Page();
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index",new { hdnNavId = hdnNavId });

            }
            return Page();
        }

        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            // An invalid form redirects rather than redisplaying, so OnGet reloads the stored
            // values and the unsaved edits are dropped.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
                return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(DesignationId.ToString()), hdnNavId=hdnNavId });
            }
            try
            {
                if (ModelState.IsValid == true)
                {
                    bool referred = false;

                    // The referral check runs only when the record is being made obsolete; leaving
                    // or clearing the flag needs no check.
                    if(IsObsolete == true)
                    {
                        referred = await IsReferedInTransaction(Convert.ToInt32(DesignationId));

                        if (referred == true)
                        {
                            TempData["ErrorMessage"] = "Referred record cannot be InActive";
                            return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(DesignationId.ToString()), hdnNavId = hdnNavId });
                        }
                    }

                    // Re-reading the record with the session's organisation id confirms the id
                    // exists in the user's organisation, since the update call below is given no
                    // organisation id; a missing record and a missing edit right both show
                    // "Permission denied".
                    if (!AllowEdit || (await employeeDesignationDB.GetEmployeeDesignationMasterDetails(SecuritySession.UserProfile.OrgId, DesignationId, "", "", 0)).Count == 0)
                    {
                        TempData["ErrorMessage"] = "Permission denied";
                        return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                    }

                    EmployeeDesignation data = new EmployeeDesignation { Id=DesignationId, Code=Code, Title=Title, IsObsolete=IsObsolete };
                    // Results follow Create: zero or more is success, -102 duplicate code, -103
                    // duplicate name, and any other value a generic error.
                    int rowAffected = await employeeDesignationDB.UpdateEmployeeDesignationMaster(data);

                    if (rowAffected >= 0)
                    {
                        TempData["Message"] = "Updated Successfully";
                        // Audited with the designation id and a description such as "Id12
                        // Title-Manager" for id 12 and title Manager.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.DesignationMaster, "Update", Convert.ToInt64(DesignationId), "Id"+ DesignationId.ToString()+ " Title-" + Title, (int)LordeFen.Core.Framework.BaseFrameworkBE.ApplicationId.HRM, (int)LordeFen.Core.Framework.BaseFrameworkBE.DatabaseId.HRMaster, false, false);

                        // Removes the same organisation-prefixed keys as Create, e.g.
                        // "7_GetDesignationListNg" for org 7.
                        string hashKey = SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeDesignationMaster";
                        cache.Remove(hashKey);

                        string employeeDesignations = SecuritySession.UserProfile.OrgId.ToString() + "_" + "GetDesignationListNg";
                        cache.Remove(employeeDesignations);

                        // Success goes to the empty Create page, not back to this record or to
                        // Index.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else if (rowAffected == -102)
                    {
                        TempData["ErrorMessage"] = "Code already exist";
                        return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(DesignationId.ToString()), hdnNavId = hdnNavId });
                    }
                    else if (rowAffected == -103)
                    {
                        TempData["ErrorMessage"] = "Name already exist";
                        return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(DesignationId.ToString()), hdnNavId = hdnNavId });
                    }
                    else
                    {
                        // No return here, so control falls through to the final redirect back to
                        // this record.
                        TempData["ErrorMessage"] = "Error in Loading Data";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Reached on the generic error or an exception; the id is re-encoded so OnGet can
            // decode it again.
            return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(DesignationId.ToString()), hdnNavId = hdnNavId });
        }


        public async Task<IActionResult> OnPostDelete()
        {
            IAppCache cache = new CachingService();
            try
            {
                // Without a positive id nothing is checked or deleted, and the request only
                // redirects back to Update.
                if (DesignationId > 0)
                {
                    // Same existence check as OnPost, here paired with the delete right.
                    if (!AllowDelete || (await employeeDesignationDB.GetEmployeeDesignationMasterDetails(SecuritySession.UserProfile.OrgId, DesignationId, "", "", 0)).Count == 0)
                    {
                        TempData["ErrorMessage"] = "Permission denied";
                        return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                    }
                    int result = await employeeDesignationDB.DeleteEmployeeDesignationMaster(DesignationId);
                    // Any negative result is reported as the record being referenced; this path
                    // has no other failure message.
                    if (result >= 0)
                    {
                        // The audit entry is written before the message is set, so if auditing
                        // throws, the delete has already run but the catch sends the user back to
                        // Update with no message and the cache keys kept.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.DesignationMaster, "Delete", Convert.ToInt64(DesignationId), "Id" + DesignationId.ToString(), (int)LordeFen.Core.Framework.BaseFrameworkBE.ApplicationId.HRM, (int)LordeFen.Core.Framework.BaseFrameworkBE.DatabaseId.HRMaster, false, false);
                        TempData["Message"] = "Deleted Successfully";

                        string hashKey = SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeDesignationMaster";
                        cache.Remove(hashKey);

                        string employeeDesignations = SecuritySession.UserProfile.OrgId.ToString() + "_" + "GetDesignationListNg";
                        cache.Remove(employeeDesignations);

                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(DesignationId.ToString()), hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Asks CommonUtilityDB.CheckForReferalIntigrity whether this designation row is
        /// referenced, naming the table through TableEnum and asking for no screen names. An
        /// exception is logged and returns false, which OnPost treats as not referenced.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            bool isRefferred = false;
            try
            {

                CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
                Core.Framework.UtilityBE.CommonUtility cu = new() { TableEnumValue = TableEnum.sHrm_tEmployeeDesignationMaster, IsScreenNameReturn = false, TableRowId = Convert.ToInt32(tableRowId) };
                isRefferred = await commonUtilityDB.CheckForReferalIntigrity(cu);
                return isRefferred;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
 
            }

            return isRefferred;
        }

    }
}
