/*
 * Razor page model for viewing and editing the per-task permission flags of the organization held
 * in the user's session, filtered by module, resource type and module type. A GET fills the three
 * dropdowns from the database and shows the task list cached in SecuritySession. A plain POST
 * clears that cache, reloads it through SearchOrganizationTaskPermissionList and redirects back to
 * GET with the filters in the query string. A Save POST checks AllowUpdate, the organization and
 * the module, applies a read rule to default tasks, packs the posted rows into an XML string and
 * passes it to ModifyOrganizationTaskPermissions. The session list is the state shared between the
 * POST handlers and the next GET.
 */
#region Imports
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Serilog;
using System.Text;
using LordeFen.Core.Framework;
using Microsoft.Extensions.Options;
using System.Data;
using Microsoft.Data.SqlClient;

using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;

using static LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB;


#endregion


using PermissionEnum = LordeFen.Core.Framework.BaseFrameworkBE.PermissionType;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.OrganizationTaskPermission
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), so the injected
        /// options are only handed to the base constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Not bound from the form; it is computed in the constructor for every request, so
        /// OnPostSave always sees the current user's right.
        /// </summary>
        public bool AllowUpdate { get; set; }


        [Required]
        [BindProperty]
        public int ModuleId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlModule { get; set; }

        [Required]
        [BindProperty]
        public int ResourceTypeId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlResourceType { get; set; }

        [BindProperty]
        public string Organization { get; set; }

        [BindProperty]
        public string DisplayTitle { get; set; }

        [BindProperty]
        public List<TaskPermissions> _UserTaskPermissionsList { get; set; }

        [Required]
        [BindProperty]
        public int ModulePermissionTypeId { get; set; }

        /// <summary>
        /// Mirrors ModulePermissionTypeId on GET; the search and every redirect use
        /// ModulePermissionTypeId instead.
        /// </summary>
        [BindProperty]
        public int hdnModuleTypeId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlModuleType { get; set; }

        #region Common Methods
        /// <summary>
        /// Each access builds a new clConn, so BindResourceTypeList creates two: one to run the
        /// query and one to build its parameter.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        #endregion

        /// <summary>
        /// Exceptions are logged and swallowed, so a failure leaves strConnectionString or
        /// AllowUpdate at their defaults instead of failing page creation.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                ScreenName = "Organization Task Permission";
                strConnectionString = getconnectionstring(configuration);
                GetPermission();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            // For any other user AllowUpdate stays false, and OnPostSave refuses to save.
            if (SecuritySession.UserProfile.UserId == 1 && SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
                AllowUpdate = SecurityHelper.IsTaskPermissionAllowed(true, PermissionType.Update);
        }

        #region Common Methods
        /// <summary>
        /// A new SecurityDB is built on every access, the same way clConnObj is.
        /// </summary>
        public SecurityDB securityDBObj
        {
            get { return new SecurityDB(strConnectionString); }
        }

        public async Task BindModuleList()
        {
            try
            {
                // If the call throws, ddlModule keeps its previous value (null on a fresh GET) and
                // the error is only logged.
                List<ModuleBase> lstModule = await securityDBObj.GetModules(0, SecuritySession.UserProfile.OrgId);
                ddlModule = lstModule.Select(m => new SelectListItem
                {
                    Text = m.Title,
                    Value = m.Id.ToString()
                }).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Binds ResourceType DDL
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelectListItem>> BindResourceTypeList()
        {
            try
            {
                bool rIsObsolete = false;
                // With rIsObsolete fixed at false, the first OR branch is true for every row, so
                // all resource types come back sorted by name. The aliases Value and Text let each
                // row map onto a SelectListItem.
                string strSQL = @"SELECT ResourceTypeId as Value
                            ,ResourceTypeName as Text
                        FROM [bfw].[ResourceType]
                        Where(@rIsObsolete = 0 or (@rIsObsolete = 1 and ResourceTypeId = 2))
                        Order By ResourceTypeName ";


                IEnumerable<SelectListItem> reader = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL,
               System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete",
               System.Data.SqlDbType.Bit, rIsObsolete.ToString()));

                return reader.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the caller assigns this null to ddlResourceType.
                return null;

            }
        }

        public async Task LoadModuleTypeId()
        {
            ddlModuleType = await securityDBObj.GetModuleTypeDDL();
        }


        /// <summary>
        /// Set Page default properties
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnGet(int _Module, int _ResourceType, int _ModuleTypeId)



        {
            try
            {
                // A missing _Module query value binds to 0, so opening the page fresh clears the
                // cached list and shows no rows from an earlier search.
                if (LordeFen.Core.Common.Common.CheckNullInt(_Module) == 0)
                {
                    SecuritySession.AssignPermissions_TaskPermissionsDataList = null;
                }

                // The organization id and the session DisplayTitle must both be non-empty;
                // otherwise no dropdown is bound and only the error message is set.
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    DisplayTitle = LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle"));
                    Organization = DisplayTitle;
                    await BindModuleList();
                    ddlResourceType = await BindResourceTypeList();
                    await LoadModuleTypeId();
                    // The query values are copied back into the bound properties so the view
                    // reselects the filters used by the redirecting POST.
                    ModuleId = _Module;
                    ResourceTypeId = _ResourceType;
                    ModulePermissionTypeId = _ModuleTypeId;
                    hdnModuleTypeId = _ModuleTypeId;
                    // This list comes from the session, where a POST handler stored it before
                    // redirecting here.
                    _UserTaskPermissionsList = SecuritySession.AssignPermissions_TaskPermissionsDataList;
                }
                else
                {
                    TempData["ErrorMessage"] = "Please configure organization";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Cleared first because the search only stores a non-empty result, so an empty or
                // failed search would otherwise leave the old rows showing.
                SecuritySession.AssignPermissions_TaskPermissionsDataList = null;
                await SearchOrganizationTaskPermissionList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading Data";
                // The search is tried once more after an error; that call catches its own
                // exceptions.
                await SearchOrganizationTaskPermissionList();
            }

            // Post-Redirect-Get: the filters travel in the query string and OnGet rebuilds the
            // page from the session list.
            return RedirectToPage("./Index", "", new { _Module = ModuleId, _ResourceType = ResourceTypeId, _ModuleTypeId = ModulePermissionTypeId });
        }
        public async Task SearchOrganizationTaskPermissionList()
        {
            try
            {
                _UserTaskPermissionsList = null;
                // Returns early only when the organization id and DisplayTitle are both empty.
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) == "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) == "")
                {
                    TempData["ErrorMessage"] = "Please configure organization first";
                    return;
                }
                var userpermissions = await securityDBObj.GetOrganizationTaskDetails(SecuritySession.UserProfile.OrgId, ModuleId, LordeFen.Core.Common.Common.CheckNullInt(ResourceTypeId), LordeFen.Core.Common.Common.CheckNullInt(ModulePermissionTypeId));
                // A null or empty result leaves the session value untouched, and both callers have
                // already cleared it.
                if (userpermissions != null && userpermissions.Count > 0)
                {
                    SecuritySession.AssignPermissions_TaskPermissionsDataList = userpermissions;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading Data";
            }
        }

        public async Task<IActionResult> OnPostSave()
        {
            try
            {
                // AllowUpdate was set by GetPermission in the constructor, not by the posted form.
                if (!AllowUpdate)
                {
                    TempData["ErrorMessage"] = "You do not have permission to update";
                    return RedirectToPage("./Index", "", new { _Module = ModuleId, _ResourceType = ResourceTypeId, _ModuleTypeId = ModulePermissionTypeId });
                }
                if ((LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) == "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) == ""))
                {
                    TempData["ErrorMessage"] = "Please configure organization first";
                    // Returns Page() directly instead of redirecting, so the response renders
                    // without OnGet's dropdown and list loading.
                    return Page();
                }
                if (LordeFen.Core.Common.Common.CheckNullInt(ModuleId) <= 0)
                {
                    TempData["ErrorMessage"] = "Please Select Module";
                    return Page();
                }

                int _OrgId = LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId);
                // Non-default rows that have Read, Create, Update, Delete, Execute or Print set;
                // Search alone does not count.
                var lstUserTaskPermissionList = _UserTaskPermissionsList.Where(m => m.IsDefault == false && (m.Read || m.Create || m.Update || m.Delete || m.Execute || m.Print)).ToList();
                for (int i = 0; i < _UserTaskPermissionsList.Count; i++)
                {
                    // Once any such row exists, every default row must have Read. Example: row A
                    // is default without Read and row B is non-default with Update, so the save
                    // stops and names A's Id. If B had no flags set, the list is empty and the
                    // save goes on.
                    if (lstUserTaskPermissionList.Count > 0 && _UserTaskPermissionsList[i].IsDefault == true && _UserTaskPermissionsList[i].Read == false)
                    {
                        TempData["ErrorMessage"] = "Please Assign atleast a Read Permission to Task: " + _UserTaskPermissionsList[i].Id;
                        return RedirectToPage("./Index", "", new { _Module = ModuleId, _ResourceType = ResourceTypeId, _ModuleTypeId = ModulePermissionTypeId });
                    }
                }

                // The XML covers every posted row, not only the filtered ones above.
                var TaskList = GetXMLData();


                // _OrgId is the session OrgId converted by CheckNullInt.
                bool IsSuccess = await securityDBObj.ModifyOrganizationTaskPermissions(TaskList, _OrgId);
                if (IsSuccess == true)
                {
                    TempData["Message"] = "Updated Successfully";
                    // Reloads the session list so the redirected GET shows the values just saved.
                    await SearchOrganizationTaskPermissionList();
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on updation";
                }



            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading Data";
            }

            return RedirectToPage("./Index", "", new { _Module = ModuleId, _ResourceType = ResourceTypeId, _ModuleTypeId = ModulePermissionTypeId });
        }


        /// <summary>
        /// Builds &lt;Tasks&gt; with one &lt;Task&gt; per posted row, each holding its TaskID and a
        /// Permission total. The total is the sum of the PermissionType values for each flag that
        /// is set, so a row with no flags gets 0.
        /// </summary>
        private string GetXMLData()
        {
            var sb = new StringBuilder();
            int perValue = 0;
            sb.Append("<Tasks>");
            foreach (var m in _UserTaskPermissionsList)
            {
                sb.Append("<Task>");
                sb.Append("<TaskID>" + m.Id.ToString() + "</TaskID>");
                // Reset for each row so totals do not carry over from one task to the next.
                perValue = 0;
                if (m.Create == true)
                {
                    perValue = perValue + Convert.ToInt32(PermissionEnum.Create);
                }
                if (m.Read == true)
                {
                    perValue = perValue + Convert.ToInt32(PermissionEnum.Read);
                }
                if (m.Update == true)
                {
                    perValue = perValue + Convert.ToInt32(PermissionEnum.Update);
                }
                if (m.Delete == true)
                {
                    perValue = perValue + Convert.ToInt32(PermissionEnum.Delete);
                }
                if (m.Search == true)
                {
                    perValue = perValue + Convert.ToInt32(PermissionEnum.Search);
                }
                if (m.Print == true)
                {
                    perValue = perValue + Convert.ToInt32(PermissionEnum.Print);
                }
                if (m.Execute == true)
                {
                    perValue = perValue + Convert.ToInt32(PermissionEnum.Execute);
                }
                sb.Append("<Permission>" + perValue.ToString() + "</Permission>");
                sb.Append("</Task>");
            }
            sb.Append("</Tasks>");
            return sb.ToString();
        }
        #endregion
    }
}
