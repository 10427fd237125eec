/*
 * Backs a Razor page for editing role security: the modules a role may use, task permissions by
 * role or by user, dashlet permissions and task-wise assignments. The constructor resolves the
 * connection string and reads the caller's task permissions into the Allow flags. OnGet uses those
 * flags to shape the dashlet type list, and the save handlers use them to refuse edits. OnPost
 * takes a form id, handles it and redirects back with encoded query values, so OnGet rebuilds the
 * chosen list from the query, with _Id choosing which one. The save handlers send the checked
 * modules to a stored procedure as an XML table, clear a role-keyed cache entry and write an audit
 * record.
 */
#nullable disable
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Common = LordeFen.Core.Common;


namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class AssignPermissionsModel : MasterPageModel
    {
        /// <summary>
        /// Cache instance used only to drop the role-keyed page suggestion entry after a module
        /// save. It is created with the page model.
        /// </summary>
        private readonly LazyCache.IAppCache cache = new LazyCache.CachingService();
        /// <summary>
        /// Assigned in the constructor from getconnectionstring rather than from the injected
        /// options passed to the base class. Every query made through clConnObj reads it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Builds a new clConn on every access, so a single query call constructs several: one for
        /// the execute call and one for each GetSqlParam.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Permission flags are filled by GetPermission in the constructor. They stay false if the
        /// constructor fails before that call. AllowEdit gates both save handlers.
        /// </summary>
        public bool AllowEdit;
        public bool AllowCreate;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Dashlet read permissions. OnGet uses the four flags after this one to decide which
        /// dashlet types are offered.
        /// </summary>
        public bool AllowManageDashlet;
        public bool AllowOPDManageDashlet;
        public bool AllowEmployeeDashboardDashlet;
        public bool AllowFrontOfficeDashboardDashlet;
        public bool AllowBioMedicalWasteDashboardDashlet;

        public string ScreenName { get; set; }

        /// <summary>
        /// Chooses which list OnGet loads: 1 for role modules, 2 for task permissions, 4 for
        /// dashlets and 5 for task-wise permissions. OnPost sets it to the posted id.
        /// </summary>
        [BindProperty] public int _Id { get; set; }
        /// <summary>
        /// Radio choice for the task list. A value of 1 or 0 loads by role and any other value
        /// loads by user. OnGet turns 0 into 1.
        /// </summary>
        [BindProperty] public int rdId { get; set; }
        [BindProperty] public int RoleId { get; set; }
        [BindProperty] public int DashletTypeId { get; set; }
        [BindProperty] public List<SelectListItem> RoleList { get; set; }
        [BindProperty] public List<SelectListItem> DashletTypeList { get; set; }

        [BindProperty] public int ExistingRoleId { get; set; }
        [BindProperty] public List<SelectListItem> ExistingRoleList { get; set; }
        [BindProperty] public int NewRoleId { get; set; }
        [BindProperty] public List<SelectListItem> NewRoleList { get; set; }
        [BindProperty] public int ModuleId { get; set; }
        [BindProperty] public List<SelectListItem> Module { get; set; }
        /// <summary>
        /// _ModuleAssignId and _ModuleTaskId hold the module choice for the user-based task list
        /// and for the task-wise form. OnGet copies ModuleId into both.
        /// </summary>
        [BindProperty] public int _ModuleAssignId { get; set; }
        [BindProperty] public int _ModuleTaskId { get; set; }
        [BindProperty] public List<SelectListItem> ModuleAll { get; set; }
        [BindProperty] public int Task_Id { get; set; }
        [BindProperty] public List<SelectListItem> _Task { get; set; }
        [BindProperty] public string Title { get; set; }
        [BindProperty] public long UserId { get; set; }
        [BindProperty] public int ResourceTypeId { get; set; }
        [BindProperty] public bool IsView { get; set; }
        [BindProperty] public List<SelectListItem> ResourceType { get; set; }
        [BindProperty] public List<GetModulePermissionList> ModuleList { get; set; }
        /// <summary>
        /// Role id of the signed-in user, read from the session. It is compared with org-mapped ids
        /// to set IsFormDisabled.
        /// </summary>
        public int LoginRole { get; set; }
        public bool IsFormDisabled { get; set; }

        [BindProperty] public List<GetDashletPermissionList> DashletList { get; set; }
        [BindProperty] public List<GetAssignPermissionList> AssignList { get; set; }
        [BindProperty] public List<GetAssignPermissionList> AssignTaskList { get; set; }

        /// <summary>
        /// Task rows loaded by OnPostModuleAssignBaseOnPermission. Each row's ModuleId marks a
        /// module as checked.
        /// </summary>
        public List<GeneralList> List { get; set; }


        /// <summary>
        /// Exceptions here are only logged. The model is still built, with ScreenName unset and the
        /// permission flags left false if the failure came before GetPermission.
        /// </summary>
        public AssignPermissionsModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                _configuration = configuration;
                // Replaces the options used for every query on this page. SetScreenTitle on the
                // next line already receives the replaced value.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.AssignPermissions, strConnectionString);
                // Runs after the connection string is set, so the permission checks happen once,
                // when the model is constructed.
                GetPermission();
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
        }

        private void GetPermission()
        {
            // Create and Update are checked on the AssignPermissions task. The remaining checks
            // are Read checks on separate dashlet tasks.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.AssignPermissions, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.AssignPermissions, PermissionType.Update);
            AllowManageDashlet = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.ManageDashlet, PermissionType.Read);
            AllowOPDManageDashlet = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.OPDManageDashlet, PermissionType.Read);
            AllowEmployeeDashboardDashlet = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeDashboardDashlet, PermissionType.Read);
            AllowFrontOfficeDashboardDashlet = SecurityHelper.IsTaskPermissionAllowed(TaskId.Appointment.FrontOfficeDashboardDashlet, PermissionType.Read);
            AllowBioMedicalWasteDashboardDashlet = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.BioMedicalWasteDashboardDashlet, PermissionType.Read);
        }

        
        public async Task OnGet(string _roleid, string _moduleId, string _resId, string _user, int? _id, int? _rdId, string _exroleid, string _newroleid, string _taskid, bool view, int _DashletTypeId)
        {
            try
            {
                // The redirects in OnPost and the save handlers encode every query value, so each
                // one is decoded here before any Convert call.
                _roleid = LordeFen.Core.Common.Common.Decode(_roleid);
                _moduleId = LordeFen.Core.Common.Common.Decode(_moduleId);
                _resId = LordeFen.Core.Common.Common.Decode(_resId);
                _user = LordeFen.Core.Common.Common.Decode(_user);
                _exroleid = LordeFen.Core.Common.Common.Decode(_exroleid);
                _newroleid = LordeFen.Core.Common.Common.Decode(_newroleid);
                _taskid = LordeFen.Core.Common.Common.Decode(_taskid);


                IsView = view;
                // Fills RoleList before RoleId is set from the query.
                await GetRoleList();
                RoleId = Convert.ToInt32(_roleid);
                DashletTypeId = _DashletTypeId;
                ExistingRoleId = Convert.ToInt32(_exroleid);
                NewRoleId = Convert.ToInt32(_newroleid);
                // Module choices are limited to the decoded role, and GetModulebyRole also filters
                // them by the signed-in user's organisation.
                Module = await GetModulebyRole(Convert.ToInt32(_roleid));
                ModuleAll = await GetAllModules();
                ModuleId = Convert.ToInt32(_moduleId);
                // One module query value feeds all three module selectors, so whichever form
                // posted it sees its choice restored.
                _ModuleAssignId = ModuleId;
                _ModuleTaskId = ModuleId;
                ResourceType = await GetResourceType();
                ResourceTypeId = Convert.ToInt32(_resId);
                UserId = Convert.ToInt64(_user);
                await GetUsername(UserId);
                // Task choices are filtered by module and resource type, so both must be set
                // before this call.
                _Task = await GetTasks(_ModuleTaskId, ResourceTypeId);
                Task_Id = Convert.ToInt32(_taskid);
                // A missing nullable id converts to 0 through Convert.ToInt32. That leaves _Id at
                // 0, and none of the lists below are loaded.
                _Id = Convert.ToInt32(_id);
                LoginRole = SecuritySession.UserProfile.RoleId;

                // Dashboard (value 1) is always offered and the other types are added per
                // permission. With all four flags true the values come out in the order 1, 2, 3,
                // 5, 6, 4.
                DashletTypeList = new List<SelectListItem>
                {
                    new SelectListItem { Text="Dashboard", Value = "1" }
                };

                if (AllowOPDManageDashlet)
                {
                    DashletTypeList.Add(new SelectListItem { Text = "OPD", Value = "2" });
                }
                if (AllowEmployeeDashboardDashlet)
                {
                    DashletTypeList.Add(new SelectListItem { Text = "Employee Detail Dashboard", Value = "3" });
                }
                if (AllowFrontOfficeDashboardDashlet)
                {
                    DashletTypeList.Add(new SelectListItem { Text = "Front Office Dashboard", Value = "5" });
                }
                if (AllowBioMedicalWasteDashboardDashlet)
                {
                    DashletTypeList.Add(new SelectListItem { Text = "Bio Medical Waste Dashboard", Value = "6" });
                }
                // Health Survey needs both the OPD permission and the employee dashboard
                // permission.
                if (AllowOPDManageDashlet && AllowEmployeeDashboardDashlet)
                {
                    DashletTypeList.Add(new SelectListItem { Text = "Health Survey", Value = "4" });
                }

                //Role wise module and Reource type wise task
                if (_Id == 1)
                {
                    // Each list load uses the decoded query values rather than bound properties,
                    // so only the query string decides what is shown.
                    ModuleList = await GetRoleModule(Convert.ToInt32(_roleid));
                }

                if (_Id == 2)
                {
                    AssignList = await GetTaskList(Convert.ToInt32(_roleid), Convert.ToInt32(_moduleId), Convert.ToInt32(_resId), Convert.ToInt64(_user), IsView);
                }
                
                if (_Id == 4) // Dashlet Permission
                {
                    DashletList = await GetDashletList(RoleId, DashletTypeId);
                }

                if(_Id == 5) // AssignTaskwisePermission
                {
                    AssignTaskList = await GetAssignTaskWiseList(_ModuleTaskId, ResourceTypeId, Task_Id);
                }

                // Treats 0 as the role option, so a GET with no _rdId behaves like rdId 1.
                rdId = Convert.ToInt32(_rdId) == 0 ? 1 : Convert.ToInt32(_rdId);


                // The form is read-only only when the signed-in role equals the org-mapped id for
                // 38 and the edited role equals the org-mapped id for 2. For example, both matches
                // give true, while a single match gives false.
                IsFormDisabled = LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2);
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The error is reported through TempData, and the page still renders with whatever
                // properties were set before the failure.
                TempData["ErrorMessage"] = "Error on Loading";
            }
        }

        /// <summary>
        /// Returns modules for a role within the signed-in user's organisation. OnGetRole serves
        /// the same data as JSON.
        /// </summary>
        public async Task<List<SelectListItem>> GetModulebyRole(int roleId)
        {
           var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(SqlQuery.GetModulesbyRoleIdandOrgId, System.Data.CommandType.Text,
                  new SqlParameter[] { clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, roleId.ToString()),
                                           clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())});
            return res.ToList();
        }
        public async Task<List<SelectListItem>> GetResourceType()
        {
            // Sent as the obsolete flag for the resource type query.
            bool IsObsolete = false;
            var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(SqlQuery.GetResourceType, System.Data.CommandType.Text,
                   new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString())});
            return res.ToList();
        }

        /// <summary>
        /// Returns tasks filtered by resource type and module. OnGetModule returns them as JSON for
        /// the task-wise form.
        /// </summary>
        public async Task<List<SelectListItem>> GetTasks(int ModuleId, int resid)
        {
            var res = await clConnObj.ExecuteSQLAsync<SelectListItem>(SqlQuery.GetTasks, System.Data.CommandType.Text,
                   new SqlParameter[] { clConnObj.GetSqlParam("@rResid", System.Data.SqlDbType.Int, resid.ToString()),
                      clConnObj.GetSqlParam("@rModuleId", System.Data.SqlDbType.Int, ModuleId.ToString())});
            return res.ToList();
        }

        public async Task<ActionResult> OnGetRole(int roleId)
        {
            var ModuleName = await GetModulebyRole(roleId);
            return new JsonResult(ModuleName);
        }

        public async Task<ActionResult> OnGetModule(int ModuleId, int resid, int formid)
        {
            // Only formid 5 returns tasks. Any other form id ignores ModuleId and resid and
            // returns the GetResourceType list.
            if (formid == 5)
            {

                var Task = await GetTasks(ModuleId, resid);
                return new JsonResult(Task.ToList());
            }

            var ResourceTypeName = await GetResourceType();
            return new JsonResult(ResourceTypeName.ToList());
        }

        /// <summary>
        /// id names the posted form. Every path, including the exception path, ends in a redirect,
        /// so the lists computed here are not rendered; the GET rebuilds them from the encoded
        /// query values.
        /// </summary>
        public async Task<ActionResult> OnPost(int id)
        {
            try
            {
                if (id == 1)
                {
                    _Id = 1;
                    ModuleList = await GetRoleModule(RoleId);
                   
                }

                if (id == 2)
                {
                    _Id = 2;

                    // rdId 1 or 0 means "by role": the user id passed is 0 and no _user value is
                    // sent.
                    if (rdId == 1 || rdId == 0)
                    {
                        AssignList = await GetTaskList(RoleId, ModuleId, ResourceTypeId, 0, IsView);
                        return RedirectToPage("./AssignPermissions", new
                        {
                            _roleid = LordeFen.Core.Common.Common.Encode((RoleId).ToString()),
                            _moduleId = LordeFen.Core.Common.Common.Encode((ModuleId).ToString()),
                            _resId = LordeFen.Core.Common.Common.Encode((ResourceTypeId).ToString()),
                            _id = id,
                            _rdId = rdId,
                            IsView
                        });


                    }
                    else
                    {
                        // "By user": the role id passed is 0, and the module comes from
                        // _ModuleAssignId, which is also sent as _moduleId so OnGet restores it.
                        AssignList = await GetTaskList(0, _ModuleAssignId, ResourceTypeId, UserId, IsView);
                        return RedirectToPage("./AssignPermissions", new
                        {
                            _roleid = LordeFen.Core.Common.Common.Encode((RoleId).ToString()),
                            _moduleId = LordeFen.Core.Common.Common.Encode((_ModuleAssignId).ToString()),
                            _resId = LordeFen.Core.Common.Common.Encode((ResourceTypeId).ToString()),
                            _user = LordeFen.Core.Common.Common.Encode((UserId).ToString()),
                            _id = id,
                            _rdId = rdId,
                            IsView
                        });


                    }

                }

                if(id == 4) // Dashlet Permission
                {
                    _Id = 4;
                    DashletList = await GetDashletList(RoleId, DashletTypeId);

                }
                else if(id == 5) // Assign Taskwise Permission
                {
                    _Id = 5;
                    AssignTaskList = await GetAssignTaskWiseList(_ModuleTaskId, ResourceTypeId, Task_Id);
                    // Sends only the module, resource type and task, so OnGet sees no role for
                    // this form.
                    return RedirectToPage("./AssignPermissions", new
                    {
                        _moduleId = LordeFen.Core.Common.Common.Encode((_ModuleTaskId).ToString()),
                        _resId = LordeFen.Core.Common.Common.Encode((ResourceTypeId).ToString()),
                        _taskid = LordeFen.Core.Common.Common.Encode((Task_Id).ToString()),
                        _id = id
                    });
                }

                await GetRoleList();
               
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }

            // Reached for ids 1 and 4, for any unmatched id and after an exception. A failing post
            // therefore still lands back on the page with its TempData message.
            return RedirectToPage("./AssignPermissions", new { _roleid = LordeFen.Core.Common.Common.Encode((RoleId).ToString()), _id = id, DashletTypeId = DashletTypeId });
        }

        //Role wise module save
        public async Task<ActionResult> OnPostSave()
        {
            // Saves the module checkboxes posted in ModuleList for RoleId, after re-checking edit
            // rights against the session.
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                // && binds tighter than ||, so the form is blocked when AllowEdit is false or when
                // the signed-in role is org id 38 while the edited role is org id 2. Either case
                // blocks the save.
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2);

                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", new
                    {
                        _roleid = LordeFen.Core.Common.Common.Encode((RoleId).ToString()),
                        _id = 1
                    });
                }
                // Builds the XML text sent as @rRoleModuleImpXml, with one RoleDashlet element per
                // checked module. For RoleId 5 with modules 12 and 14 checked, it holds <Table>,
                // then <RoleDashlet RoleId = '5' ModuleId = '12' /> and the same element for 14,
                // then </Table>. With nothing checked, only the empty Table element is sent.
                string jsonStr = string.Empty;
                StringBuilder sb = new StringBuilder();
                sb.Append("<Table>\r\n");
                List<int> distinctModule = new List<int>();

                for (int i = 0; i < ModuleList.Count; i++)
                {
                    if (ModuleList[i].IsChecked == true)
                    {
                       
                        var upTB = "RoleDashlet";

                        sb.Append("<" + upTB + " ");
                        sb.Append("RoleId = '" + RoleId.ToString() + "' ");
                        sb.Append("ModuleId = '" + ModuleList[i].ModuleId.ToString() + "' ");

                        sb.Append("/>\r\n");
                    }
                }

                sb.Append("</Table>");
                jsonStr = sb.ToString();

                // The procedure returns a scalar, and only the exact string 1 counts as success.
                string Status = await clConnObj.ExecuteSQLScalarAsync("sSecurity.pRoleModuleUpdate", System.Data.CommandType.StoredProcedure,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rRoleModuleImpXml", System.Data.SqlDbType.NVarChar, jsonStr.ToString()),
                        clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, RoleId.ToString())});

                if (Status == "1")
                {
                    TempData["Message"] = "Save Successfully";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Saving Data";
                }
                // Drops the suggestion cache entry for this role whether or not the save
                // succeeded. For example, RoleId 5 removes the key
                // GetPagelistForSuggestionRoleWiseNg_5.
                cache.Remove("GetPagelistForSuggestionRoleWiseNg_" + RoleId.ToString());
                await GetRoleList();

                // Looks up the role's display name for the audit entry. The result is null if
                // RoleList has no item with this id.
                var RoleName = RoleList.Where(m => m.Value == RoleId.ToString()).Select(n => n.Text).FirstOrDefault();
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Security.AssignPermissions, "Save", 0, RoleName, 3, 2023, false);

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }

            // Returns to the role module view (_id 1) so the GET reloads the saved state.
            return RedirectToPage("./AssignPermissions", new
            {
                _roleid = LordeFen.Core.Common.Common.Encode((RoleId).ToString()),
                _id = 1
            });
        }

        /// <summary>
        /// Instead of using posted checkboxes, derives the role's modules from the tasks already
        /// assigned to it. It then saves that set with the same XML shape and procedure as
        /// OnPostSave.
        /// </summary>
        public async Task<ActionResult> OnPostModuleAssignBaseOnPermission()
        {
            try
            {
		LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2);

                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", new
                    {
                        _roleid = LordeFen.Core.Common.Common.Encode((RoleId).ToString()),
                        _id = 1
                    });
                }

                // Loads task rows for this organisation and role. Only their ModuleId values are
                // used below.
                var querryGetChild = SqlQuery.GetTask;
                var List_ = await clConnObj.ExecuteSQLAsync<GeneralList>(querryGetChild, System.Data.CommandType.Text,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, RoleId.ToString()) });
                List = List_.ToList();

                // Passes role 0 to the module permission procedure, and the rows returned form the
                // candidate list to mark.
                var res = await clConnObj.ExecuteSQLAsync<GetModulePermissionList>("sSecurity.pRoleModulePermissionGet", System.Data.CommandType.StoredProcedure,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, "0") });
                ModuleList = res.ToList();
                ModuleList.ForEach(m =>
                {
                    // A module is checked when at least one task row shares its ModuleId;
                    // otherwise FirstOrDefault over an empty sequence gives false. For example,
                    // task rows in modules 3, 3 and 8 check modules 3 and 8.
                    m.IsChecked = List.Where(c => c.ModuleId == m.ModuleId).Select(a => true).FirstOrDefault();
                });



                // Same XML shape as OnPostSave: one element per checked module row, so several
                // tasks in one module still yield a single element for it.
                string jsonStr = string.Empty;
                StringBuilder sb = new StringBuilder();
                sb.Append("<Table>\r\n");
                List<int> distinctModule = new List<int>();

                for (int i = 0; i < ModuleList.Count; i++)
                {
                    if (ModuleList[i].IsChecked == true)
                    {
                        var upTB = "RoleDashlet";

                        sb.Append("<" + upTB + " ");
                        sb.Append("RoleId = '" + RoleId.ToString() + "' ");
                        sb.Append("ModuleId = '" + ModuleList[i].ModuleId.ToString() + "' ");

                        sb.Append("/>\r\n");
                    }
                }

                sb.Append("</Table>");
                jsonStr = sb.ToString();

                string Status = await clConnObj.ExecuteSQLScalarAsync("sSecurity.pRoleModuleUpdate", System.Data.CommandType.StoredProcedure,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rRoleModuleImpXml", System.Data.SqlDbType.NVarChar, jsonStr.ToString()),
                        clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, RoleId.ToString())});

                if (Status == "1")
                {
                    TempData["Message"] = "Save Successfully";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Saving Data";
                }
                await GetRoleList();

                var RoleName = RoleList.Where(m => m.Value == RoleId.ToString()).Select(n => n.Text).FirstOrDefault();
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Security.AssignPermissions, "ModuleAssignBaseOnPermission", 0, RoleName, 3, 2023, false);
                // Runs after the audit call, so it is skipped if the audit write or any earlier
                // step throws.
                cache.Remove("GetPagelistForSuggestionRoleWiseNg_" + RoleId.ToString());
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }

            // Both success and failure return to the role module view for RoleId.
            return RedirectToPage("./AssignPermissions", new
            {
                _roleid = LordeFen.Core.Common.Common.Encode((RoleId).ToString()),
                _id = 1
            });
        }
    }
}
