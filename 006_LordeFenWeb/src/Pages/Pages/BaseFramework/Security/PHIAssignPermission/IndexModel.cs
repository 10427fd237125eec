/*
 * Serves a page for assigning PHI permissions, with three views picked by _Id: 1 edits role-wise
 * permissions for one task, 2 edits one user's task permissions, and 3 lists existing user PHI
 * permissions. Form posts go to OnPost, which redirects to OnGet with encoded query values, so
 * every view is rebuilt from the query string. The save handlers turn each posted row's flags into
 * a bit mask, wrap it in a small XML fragment for ModifyPermissions, and write an audit entry on
 * success. AllowEdit is computed in the constructor on every request and gates saving and
 * deleting.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static LordeFen.Core.Framework.BaseFrameworkBE.BaseframeworkScreenId;
using static LordeFen.Infrastructure.Helper.AuditHelper;

using Role = LordeFen.Core.Framework.BaseFrameworkBE.Role;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.PHIAssignPermission
{
    /// <summary>
    /// A new instance is built per request, so the connection string, screen title and AllowEdit
    /// are resolved again each time.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned from configuration in the constructor rather than from the injected options,
        /// and shared by every SecurityDB and CommonPHIAssignPermission the page creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Selects the view (1 role-wise, 2 user-wise, 3 list); OnGet treats 0 as 1, and
        /// SaveAssignPermission reads it to pick which posted list to use.
        /// </summary>
        [BindProperty]
        public int _Id { get; set; }
        /// <summary>
        /// Round-tripped through every user-wise redirect; OnGet turns a missing or zero value into
        /// 1.
        /// </summary>
        [BindProperty]
        public int rdId { get; set; }

        [BindProperty]
        public List<SelectListItem> ModuleList { get; set; }//Module
        [BindProperty]
        public List<SelectListItem> ResourceTypeList { get; set; }//ResourseType
        [BindProperty]
        public List<SelectListItem> TaskList { get; set; }//Task
        /// <summary>
        /// PHIPermissionModuleId, PHIPermissionResourceId and PHIPermissionTaskId are fixed by
        /// OnGet; the role-wise save writes PHIPermissionTaskId as the task, not Task_Id.
        /// </summary>
        [BindProperty]
        public int PHIPermissionModuleId { get; set; }
        [BindProperty]
        public int PHIPermissionResourceId { get; set; }
        [BindProperty]
        public int PHIPermissionTaskId { get; set; }
        [BindProperty]
        public int ModuleId { get; set; }
        [BindProperty]
        public int ResourceTypeId { get; set; }
        [BindProperty]
        public int Task_Id { get; set; }

        /// <summary>
        /// Rows here are roles: the role-wise save uses each row's Id as the role id.
        /// </summary>
        [BindProperty]
        public List<AssignPermission> AssignPermissionList { get; set; }
        [BindProperty]
        public long UserId { get; set; }

        [BindProperty]
        public string UserTitle { get; set; }

        [BindProperty]
        public bool IsView { get; set; }

        [BindProperty]
        public int UserModuleId { get; set; }
        [BindProperty]
        public int UserResourceTypeId { get; set; }
        /// <summary>
        /// Rows here are tasks: the user-wise save uses each row's Id as the task id.
        /// </summary>
        [BindProperty]
        public List<AssignPermission> UserAssignPermissionList { get; set; }

        public List<UserPHIPermission> UserPHIPermissionList { get; set; }

        /// <summary>
        /// Each access constructs a new SecurityDB.
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            get
            {
                return new SecurityDB(this.strConnectionString);
            }
        }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Any exception is logged and swallowed, so the page still builds and AllowEdit
                // keeps its default of false, which blocks every save and delete.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.PHIPermissions, this.strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Each access constructs a new instance, so loops that read it create one per call.
        /// </summary>
        public CommonPHIAssignPermission commonPHIAssignPermission
        {
            get
            {
                return new CommonPHIAssignPermission(this.strConnectionString);
            }
        }

        private void GetPermission()
        {
            // Computed once per request; OnPostSavePHIAssginTaskwise,
            // OnPostSaveAssginUserPermission and OnPostDeleteRolePermission all refuse to write
            // when it is false.
            AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.PHIAssignPermission, PermissionType.Update);
        }

        /// <summary>
        /// Query values arrive encoded by OnPost and are decoded first. A missing value becomes 0
        /// through Convert, so a bare first visit has _Id 0 and falls into the default role-wise
        /// setup below.
        /// </summary>
        public async Task OnGet(string _roleId, string _moduleId, string _resId, int? _id, int? _rdId, string _taskId, string _user, string _userName, bool view)
        {
            try
            {
                _moduleId = LordeFen.Core.Common.Common.Decode(_moduleId);
                _resId = LordeFen.Core.Common.Common.Decode(_resId);
                _taskId = LordeFen.Core.Common.Common.Decode(_taskId);
                _user = LordeFen.Core.Common.Common.Decode( _user);

                // Example: _rdId null or 0 gives 1; _rdId 3 stays 3.
                rdId = Convert.ToInt32(_rdId)==0?1:Convert.ToInt32(_rdId);
                _Id = Convert.ToInt32(_id);
                // On a GET, [BindProperty] values are not bound by default, so ModuleId and
                // ResourceTypeId are still 0 when TaskList is loaded here; the role-wise block
                // below reloads TaskList.
                await GetDropdownList();

                if (_Id == 1)
                {
                    ModuleId = Convert.ToInt32(_moduleId);
                    ResourceTypeId = Convert.ToInt32(_resId);
                    Task_Id = Convert.ToInt32(_taskId);
                    AssignPermissionList = await commonPHIAssignPermission.GetAssignTaskWiseList(ModuleId, ResourceTypeId, Task_Id);

                    List<Role> SelectedRoleListData = await SecurityServiceClient.GetRolesOfUser(SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.OrgId);
                    // Drops rows whose Id matches a role of the signed-in user, so those roles are
                    // not shown for editing. Example: user roles {3, 7} and row ids {1, 3, 5, 7}
                    // leave rows {1, 5}.
                    AssignPermissionList = AssignPermissionList.Except(AssignPermissionList.Where(o => SelectedRoleListData.Select(s => s.Id).ToList().Contains(o.Id))).ToList();
                }
                else if (_Id == 2)
                {
                    UserModuleId = Convert.ToInt32(_moduleId);
                    UserResourceTypeId = Convert.ToInt32(_resId);
                    IsView = view;
                    UserId = Convert.ToInt64(_user);
                    UserTitle = _userName;
                    // A user may not edit their own permissions: UserId and UserTitle are cleared
                    // and the method returns before any list is loaded.
                    if (SecuritySession.UserProfile.UserId != UserId)
                    {
                        UserAssignPermissionList = await commonPHIAssignPermission.GetUserTaskList(0, Convert.ToInt32(_moduleId), Convert.ToInt32(_resId), Convert.ToInt64(_user), IsView);
                    }
                    else
                    {
                        UserTitle = string.Empty;
                        UserId = 0;
                        TempData["ErrorMessage"] = "Cannot Choose Your Own User!";
                        return;
                    }
                }
                else if (_Id == 3)
                {
                    UserPHIPermissionList = await commonPHIAssignPermission.GetUserPHIPermissionList();
                }

                // For a first visit or the role-wise view, module, resource type and task are
                // reset to fixed values and the list is reloaded, so the ids decoded in the _Id 1
                // branch above are replaced by these.
                if (_Id == 0 || _Id == 1)
                {
                    _Id = 1;
                    PHIPermissionModuleId = 1;
                    PHIPermissionResourceId = 5;
                    // This is the task id later written into the XML by the role-wise save.
                    PHIPermissionTaskId = (int)TaskId.Security.HIPPACompliancePHIPermission;

                    ModuleId = 1;
                    ResourceTypeId = 5;

                    TaskList = await commonPHIAssignPermission.GetTaskList(ModuleId, ResourceTypeId);
                    Task_Id = 20594;
                    AssignPermissionList = await commonPHIAssignPermission.GetAssignTaskWiseList(ModuleId, ResourceTypeId, Task_Id);

                    // Same filtering as above, applied to the reloaded list.
                    List<Role> SelectedRoleListData = await SecurityServiceClient.GetRolesOfUser(SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.OrgId);
                    AssignPermissionList = AssignPermissionList.Except(AssignPermissionList.Where(o => SelectedRoleListData.Select(s => s.Id).ToList().Contains(o.Id))).ToList();
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
        }

        /// <summary>
        /// Loads the module, resource type and task selectors; TaskList depends on the ModuleId and
        /// ResourceTypeId values current at call time.
        /// </summary>
        private async Task GetDropdownList()
        {
            ModuleList = await commonPHIAssignPermission.GetModuleList();//Module
            ResourceTypeList = await commonPHIAssignPermission.GetResourceTypeList(); ;//ResourseType
            TaskList = await commonPHIAssignPermission.GetTaskList(ModuleId, ResourceTypeId);//Task
        }

        /// <summary>
        /// Handler for refreshing the task selector; only formid 1 returns tasks, any other value
        /// returns a JSON null.
        /// </summary>
        public async Task<ActionResult> OnGetModule(int ModuleId, int resid, int formid)
        {
            if (formid == 1)
            {
                return new JsonResult((await commonPHIAssignPermission.GetTaskList(ModuleId, resid)).ToList());
            }
            else
            {
                return new JsonResult(null);
            }
        }
        /// <summary>
        /// Turns the posted selection into a GET redirect so OnGet rebuilds the view. Ids other
        /// than 1, 2 or 3, or an exception, fall through to Page() without reloading the lists.
        /// </summary>
        public ActionResult OnPost(int id)
        {
            try
            {
                if (id == 1)
                {
                    _Id = 1;
                    return RedirectToPage("./Index", new { _moduleId = LordeFen.Core.Common.Common.Encode(ModuleId.ToString()), _resId = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()), _taskId= LordeFen.Core.Common.Common.Encode(Task_Id.ToString()), _id = id });
                }
                else if (id == 2)
                {
                    _Id = 2;
                    // Numeric ids are encoded, while _userName, _rdId and view are passed as plain
                    // values.
                    return RedirectToPage("./Index", new { _roleId= LordeFen.Core.Common.Common.Encode(0.ToString()), 
                        _moduleId = LordeFen.Core.Common.Common.Encode(UserModuleId.ToString()),
                        _resId = LordeFen.Core.Common.Common.Encode(UserResourceTypeId.ToString()), _user = LordeFen.Core.Common.Common.Encode(UserId.ToString()), _userName = UserTitle, _id = id, _rdId = rdId, view = IsView });
                }
                else if (id == 3)
                {
                    _Id = 3;
                    return RedirectToPage("./Index", new { _id = id });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
            return Page();
        }


        /// <summary>
        /// Saves role-wise permissions one row at a time, each with its own ModifyPermissions call
        /// and audit entry, so the TempData message reflects the last row processed.
        /// </summary>
        public async Task<ActionResult> OnPostSavePHIAssginTaskwise()
        {
            try
            {
                // Must be set before SaveAssignPermission runs, because it reads _Id to choose
                // AssignPermissionList as the source of the flags.
                _Id = 1;
                if (!AllowEdit)
                {
                    TempData["ErrorMessage"] = "You do not have permission to update";
                    return RedirectToPage("./Index", new { _moduleId = LordeFen.Core.Common.Common.Encode(ModuleId.ToString()), _resId = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()),_taskId= LordeFen.Core.Common.Common.Encode(Task_Id.ToString()), _id = 1 });
                }

                for (int i = 0; i < AssignPermissionList.Count; i++)
                {
                    long permissionRoleId = AssignPermissionList[i].Id;
                    int permissionTaskId = PHIPermissionTaskId;
                    string action = "Save Assign Permission Taskwise";
                    await SaveAssignPermission(i, permissionRoleId, permissionTaskId, 0, action);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }
            // Redirects back to the role-wise view with the bound selection, whether the loop
            // succeeded or failed.
            return RedirectToPage("./Index", new { _moduleId = LordeFen.Core.Common.Common.Encode(ModuleId.ToString()), _resId = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()),_taskId= LordeFen.Core.Common.Common.Encode(Task_Id.ToString()), _id = 1 });
        }

        /// <summary>
        /// Saves one user's task permissions row by row, passing role id 0 and the bound UserId to
        /// SaveAssignPermission.
        /// </summary>
        public async Task<ActionResult> OnPostSaveAssginUserPermission()
        {
            try
            {
                // Makes SaveAssignPermission read UserAssignPermissionList.
                _Id = 2;
                if (!AllowEdit)
                {
                    TempData["ErrorMessage"] = "You do not have permission to update";
                    return RedirectToPage("./Index", new { _roleId = LordeFen.Core.Common.Common.Encode(0.ToString()), 
                        _moduleId = LordeFen.Core.Common.Common.Encode(UserModuleId.ToString()), 
                        _resId = LordeFen.Core.Common.Common.Encode(UserResourceTypeId.ToString()), _user = LordeFen.Core.Common.Common.Encode(UserId.ToString()), _userName = UserTitle, _id = 2, _rdId = rdId, view = IsView });
                }

                for (int i = 0; i < UserAssignPermissionList.Count; i++)
                {
                    // The self-check and the existence check run again for every row; a failing
                    // row only sets an error message, and the loop moves on to the next row.
                    if (SecuritySession.UserProfile.UserId == this.UserId)
                    {
                        TempData["ErrorMessage"] = "Cannot Choose Your Own User!";
                    }
                    else if (commonPHIAssignPermission.CheckIfUserwiseAnyPermissionExists(this.UserId, SecuritySession.UserProfile.OrgId))
                    {
                        long permissionUserId = this.UserId;
                        int permissionTaskId = UserAssignPermissionList[i].Id;
                        string action = "Save Assign Permission User wise";
                        await SaveAssignPermission(i, 0, permissionTaskId, permissionUserId, action);
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "User wise Permission does not exists. Please assign Role wise permission";
                    }
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }
            return RedirectToPage("./Index", new { _roleId = LordeFen.Core.Common.Common.Encode(0.ToString()), 
                _moduleId = LordeFen.Core.Common.Common.Encode(UserModuleId.ToString()), 
                _resId = LordeFen.Core.Common.Common.Encode(UserResourceTypeId.ToString()), _user = LordeFen.Core.Common.Common.Encode(UserId.ToString()), _userName = UserTitle, _id = 2, _rdId = rdId, view = IsView });
        }

        /// <summary>
        /// Builds a one-task XML fragment and hands it to ModifyPermissions with either a role id
        /// (role-wise, user 0) or a user id (user-wise, role 0). Example: task 42 with Create, Read
        /// and Update checked gives
        /// &lt;Tasks&gt;&lt;Task&gt;&lt;TaskID&gt;42&lt;/TaskID&gt;&lt;Permission&gt;7&lt;/Permission&gt;&lt;/Task&gt;&lt;/Tasks&gt;.
        /// If _Id is neither 1 nor 2, the mask stays 0.
        /// </summary>
        private async Task SaveAssignPermission(int i, long permissionRoleId, int permissionTaskId, long permissionUserId, string action)
        {
            StringBuilder permissionXmlString = new StringBuilder();
            int permissionValue = 0;
            permissionXmlString.Append("<Tasks>");
            permissionXmlString.Append("<Task>");
            permissionXmlString.Append("<TaskID>" + permissionTaskId.ToString() + "</TaskID>");

            if (_Id == 1)
            {
                permissionValue = GetTaskAssignPermission(i, permissionValue);
            }
            else if (_Id == 2)
            {
                permissionValue = GetUserAssignPermission(i, permissionValue);
            }
            permissionXmlString.Append("<Permission>" + permissionValue.ToString() + "</Permission>");
            permissionXmlString.Append("</Task>");
            permissionXmlString.Append("</Tasks>");
            string permissionXml = permissionXmlString.ToString();
            // On success, sets the message and writes an audit entry for this screen with the
            // caller's action text; on failure, sets only the error message.
            if (commonPHIAssignPermission.ModifyPermissions(permissionRoleId, permissionXml, permissionUserId))
            {
                TempData["Message"] = "Updated Successfully";

                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Security.PHIPermissions, action, 0, "", 3, 2023, false, false);

            }
            else
            {
                TempData["ErrorMessage"] = "Error in Updation";
            }
        }

        /// <summary>
        /// Sums the enum values of the checked flags on row i; because each value is a distinct
        /// power of two, the sum equals the bit mask. Example: Create, Read and Print give 1 + 2 +
        /// 32 = 35. The Search flag and the paired *Permission flags are not read.
        /// </summary>
        private int GetTaskAssignPermission(int i, int permissionValue)
        {
            if (this.AssignPermissionList[i].Create == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Create);
            }
            if (this.AssignPermissionList[i].Read == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Read);
            }
            if (this.AssignPermissionList[i].Update == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Update);
            }
            if (this.AssignPermissionList[i].Delete == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Delete);
            }
            if (this.AssignPermissionList[i].Print == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Print);
            }
            if (this.AssignPermissionList[i].Execute == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Execute);
            }

            return permissionValue;
        }

        /// <summary>
        /// Same mapping as GetTaskAssignPermission, but reads row i of UserAssignPermissionList.
        /// </summary>
        private int GetUserAssignPermission(int i, int permissionValue)
        {
            if (this.UserAssignPermissionList[i].Create == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Create);
            }
            if (this.UserAssignPermissionList[i].Read == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Read);
            }
            if (this.UserAssignPermissionList[i].Update == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Update);
            }
            if (this.UserAssignPermissionList[i].Delete == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Delete);
            }
            if (this.UserAssignPermissionList[i].Print == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Print);
            }
            if (this.UserAssignPermissionList[i].Execute == true)
            {
                permissionValue += Convert.ToInt32(PermissionEnum.Execute);
            }
            return permissionValue;
        }

        

        /// <summary>
        /// Deletes all permissions of the bound UserId, gated by AllowEdit, then returns to the
        /// user-wise view.
        /// </summary>
        public async Task<ActionResult> OnPostDeleteRolePermission()
        {
            try
            {
                if (!AllowEdit)
                {
                    TempData["ErrorMessage"] = "You do not have permission to update";
                    return RedirectToPage("./Index", new { _roleId = LordeFen.Core.Common.Common.Encode(0.ToString()), 
                        _moduleId = LordeFen.Core.Common.Common.Encode(UserModuleId.ToString()), 
                        _resId = LordeFen.Core.Common.Common.Encode(UserResourceTypeId.ToString()), _user = LordeFen.Core.Common.Common.Encode(UserId.ToString()), _userName = UserTitle, _id = 2, _rdId = rdId, view = IsView });
                }
                // The success message and the audit entry are written only when the returned count
                // is greater than 1; a result of 0 or 1 leaves no message.
                int temp = this.commonPHIAssignPermission.DeleteUserPermissions(this.UserId);

                if (temp > 1)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 124, "Delete User Permission", 0, "UserId -" + this.UserId.ToString(), 3, 2023, false, false);
                    TempData["Message"] = "Deleted Permission Successfully";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }
            return RedirectToPage("./Index", new { _roleId = LordeFen.Core.Common.Common.Encode(0.ToString()), 
                _moduleId = LordeFen.Core.Common.Common.Encode(UserModuleId.ToString()), 
                _resId = LordeFen.Core.Common.Common.Encode(UserResourceTypeId.ToString()), _user = LordeFen.Core.Common.Common.Encode(UserId.ToString()), _userName = UserTitle, _id = 2, _rdId = rdId, view = IsView }); ;
        }


        /// <summary>
        /// Row model bound from the form; Id is a role id in AssignPermissionList and a task id in
        /// UserAssignPermissionList. The save code reads only the plain flags (Create, Read,
        /// Update, Delete, Print, Execute).
        /// </summary>
        public class AssignPermission
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public string ModuleName { get; set; }
            public string ResourceTypeName { get; set; }

            public bool Create { get; set; }
            public bool CPermission { get; set; }
            public bool Read { get; set; }
            public bool RPermission { get; set; }
            public bool Update { get; set; }
            public bool UPermission { get; set; }
            public bool Delete { get; set; }
            public bool DPermission { get; set; }
            public bool Search { get; set; }
            public bool SPermission { get; set; }
            public bool Print { get; set; }
            public bool PPermission { get; set; }


            public bool Execute { get; set; }
            public bool XPermission { get; set; }
        }


        /// <summary>
        /// Display row for the list view (_Id 3); it is not posted back.
        /// </summary>
        public class UserPHIPermission
        {
            public int TaskId { get; set; }
            public string TaskTitle { get; set; }
            public long UserId { get; set; }
            public string DisplayTitle { get; set; }
            public string LoginTitle { get; set; }
            public string EmployeeCode { get; set; }
            public string UserFullName { get; set; }
            public string RoleName { get; set; }
            public string UserSourceTypeName { get; set; }
        }

        /// <summary>
        /// Powers of two, so the distinct flags added in GetTaskAssignPermission and
        /// GetUserAssignPermission combine without overlap; all seven together sum to 127.
        /// </summary>
        public enum PermissionEnum
        {
            Create = 1,
            Read = 2,
            Update = 4,
            Delete = 8,
            Search = 16,
            Print = 32,
            Execute = 64
        }
    }
}
