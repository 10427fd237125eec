/*
 * Razor page model for viewing and saving one organization's module permissions. The constructor
 * decides whether saving is allowed. OnGet and the JSON filter handler load permission rows for a
 * module type into _UserDataList through SearchModulePermissionList. OnPost merges the posted
 * selections into the stored rows, serializes them as XML and hands them to
 * CreateModulePermission. Each request builds a new SecurityDB from strConnectionString, and
 * SearchModulePermissionList also copies loaded rows into SecuritySession.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ModulePermission
{  

    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor with the value read from IConfiguration, so database calls
        /// use that string rather than the injected options passed to the base class.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowUpdate { get; set; }

        [BindProperty]
        public string DisplayTitle { get; set; }
        [BindProperty]
        public int ModulePermissionTypeId { get; set; }
        [BindProperty]
        public int hdnModuleTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlModuleType { get; set; }
        [BindProperty]
        public List<User> _UserDataList { get; set; }

        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Failures here are logged and swallowed, so the page is still built, with AllowUpdate
            // left false.
            try
            {
                ScreenName = "Module Permission";
                strConnectionString = getconnectionstring(configuration);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            // This checks the profile's DisplayTitle, not the session value that OnGet copies into
            // the DisplayTitle property. For any other user AllowUpdate stays false and OnPost
            // rejects saves.
            if (SecuritySession.UserProfile.UserId == 1 && SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
            {
                AllowUpdate = SecurityHelper.IsTaskPermissionAllowed(true, PermissionType.Allow);
            }
        }
        /// <summary>
        /// Each access constructs a new SecurityDB, so one request can open several instances.
        /// </summary>
        public LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB securityDBObj => new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityDB(strConnectionString);
        public async Task<IActionResult> OnGet(int? ModuleTypeId)
        {
            try
            {
                await LoadModuleTypeId();
                // When ModuleTypeId is null, the Convert.ToInt32 call on the search line receives
                // a null boxed value and yields 0, so the search runs for module type 0.
                if (ModuleTypeId != null)
                {
                    ModulePermissionTypeId = Convert.ToInt32(ModuleTypeId);
                    hdnModuleTypeId = Convert.ToInt32(ModuleTypeId);
                }
                // Loading requires both an organization id and a session display title; otherwise
                // only an error message is set.
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    DisplayTitle = LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle"));
                    await SearchModulePermissionList(Convert.ToInt32(ModuleTypeId));
                }
                else
                {
                    TempData["ErrorMessage"] = "Please configure organization";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }

        public async Task<JsonResult> OnPostLoadDataByFilter([FromBody] object Obj)
        {
            // Parsing happens outside the try block, so a body that is not valid JSON throws out
            // of the handler instead of being logged.
            dynamic json = JObject.Parse(Obj.ToString());
            try
            {
                int ModuleTypeIdFin = LordeFen.Core.Common.Common.CheckNullInt(json.ModuleTypeId.Value);
                await SearchModulePermissionList(ModuleTypeIdFin);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // If the search failed or found no rows, this serializes null because
            // SearchModulePermissionList resets the list first.
            return new JsonResult(_UserDataList);          
        }
        public async Task LoadModuleTypeId()
        {
            ddlModuleType = await securityDBObj.GetModuleTypeDDL();
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await LoadModuleTypeId();
                // hdnModuleTypeId comes from the posted hidden field. Copying it keeps the
                // selected type for the search and for the redirect.
                ModulePermissionTypeId = hdnModuleTypeId;
                // Which submit control posted is detected by whether its form key is present at
                // all, not by its value.
                if (Request.Form["btnSaveClicked"].Count > 0)
                {
                    if (!AllowUpdate)
                    {
                        TempData["ErrorMessage"] = "You do not have permission to update";
                        return RedirectToPage("./Index", new { ModuleTypeId = this.ModulePermissionTypeId });
                    }
                    System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                    if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                    {
                        // The success message is set before saving, so the later outcome message
                        // is added alongside it.
                        TempData["SuccessMessage"] = "Configuration Successfull";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Please configure organization first";
                        return Page();
                    }
                    strBuilder.Append("<Table>");
                    int result;
                    // Stored rows are fetched with module type 0 rather than the selected type.
                    // Posted selections are then copied onto those rows by Id.
                    var PermsnList = await securityDBObj.GetModulePermision(SecuritySession.UserProfile.OrgId, 0);
                    // Posted selections are merged only when the stored list has at least as many
                    // rows as were posted; otherwise the stored Selected values are saved
                    // unchanged.
                    if (PermsnList.Count >= _UserDataList.Count)
                    {
                        foreach (User User in _UserDataList)
                        {
                            // Select is used only for its assignment side effect. ToList forces it
                            // to run, since a LINQ query alone is lazy.
                            PermsnList.Where(p2 => p2.Id == User.Id).Select(p2 => p2.Selected = User.Selected).ToList();

                        }
                    }
                    if (PermsnList != null && PermsnList.Count > 0)
                    {
                        for (int i = 0; i < PermsnList.Count; i++)
                        {
                            string TypeValue = LordeFen.Core.Common.Common.CheckNullString(PermsnList[i].Selected);

                            int IsPermission = 0;
                            // A Selected value whose string form upper-cases to "TRUE" counts as
                            // granted; null becomes an empty string and counts as denied.
                            if (TypeValue.ToUpper().ToString() == "TRUE")
                            {
                                IsPermission = 1;
                            }

                            int TypeID = 0;
                            TypeID = LordeFen.Core.Common.Common.CheckNullInt(PermsnList[i].Id);

                            string TypeName = "RoleDashlet";
                            // For example, row Id 5 selected in org 7 produces <RoleDashlet
                            // ModuleId = '5' IsPermission = 'True' OrgId = '7' /> followed by CRLF
                            // inside the <Table> root.
                            strBuilder.Append("<" + TypeName + " ");

                            strBuilder.Append("ModuleId = '" + TypeID.ToString() + "' ");
                            if (IsPermission == 1)
                            {
                                strBuilder.Append("IsPermission = 'True' ");
                            }
                            else
                            {
                                strBuilder.Append("IsPermission = 'False' ");
                            }
                            strBuilder.Append("OrgId = '" + SecuritySession.UserProfile.OrgId.ToString() + "' ");
                            strBuilder.Append("/>\r\n");


                        }
                    }
                    strBuilder.Append("</Table>");
                    result = await securityDBObj.CreateModulePermission(SecuritySession.UserProfile.OrgId, strBuilder.ToString());
                    // A return value of 1 is treated as success; any other value is reported as a
                    // save error.
                    if (result == 1)
                    {
                        await SearchModulePermissionList(ModulePermissionTypeId);
                        TempData["Message"] = "Save Successfully";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error In Saving";
                    }
                }
                else if (Request.Form["ddlModuleTypeChange"].Count > 0)
                {

                    await SearchModulePermissionList(ModulePermissionTypeId);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error In Saving";
                await SearchModulePermissionList(ModulePermissionTypeId);
            }
            // Every path that gets this far redirects to OnGet, which reloads the list. Messages
            // reach the reloaded page through TempData.
            return RedirectToPage("./Index", new { ModuleTypeId = this.ModulePermissionTypeId });
        }

        public async Task SearchModulePermissionList(int ModuleTypeId)
        {
            try
            {
                // Cleared first so that an empty result or an exception leaves the list null
                // rather than holding earlier data.
                _UserDataList = null;
                // The early return happens only when both the organization id and the session
                // display title are empty; if just one is empty, the query still runs.
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) == "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) == "")
                {
                    TempData["ErrorMessage"] = "Please configure organization first";
                    return;
                }
                var UserDataList = await securityDBObj.GetModulePermision(SecuritySession.UserProfile.OrgId, ModuleTypeId);
                if (UserDataList != null && UserDataList.Count > 0)
                {
                    // Loaded rows are also stored in the session under UserFavoraiteScreenList,
                    // replacing whatever it held.
                    SecuritySession.UserFavoraiteScreenList = UserDataList;
                    _UserDataList = UserDataList;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading Data";
            }
        }
        
    }
}
