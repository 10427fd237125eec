/*
 * Backs the page that adds department groups. The constructor resolves connection settings, the
 * screen title, create permission and the navigation id, and both handlers fill the function
 * drop-down through CommonDepartmentGroup before rendering. A post passes permission and
 * validation checks, and a reference check when IsObsolete is set, before saving. On success it
 * writes an audit entry, clears the org's cached department lists and redirects back here with a
 * TempData message; the next GET moves that message into Message and clears it. Failures stay on
 * the page with ErrorMessage set.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.DepartmentGroup
{
    public class CreateModel : MasterPageModel
    {
        public readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// A new helper is built on each access from the configuration-derived settings, not from
        /// the options injected into the constructor.
        /// </summary>
        public CommonDepartmentGroup commonDepartmentGroupObj
        {
            get
            {
                return new CommonDepartmentGroup(strConnectionString);
            }
        }
        [BindProperty]
        public string Message { get; private set; } = "";
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        public int IsUpdate;
        /// <summary>
        /// Permissions and the navigation id are set here once per request, so OnPost sees
        /// AllowCreate already decided. Only AllowCreate is assigned on this page, so AllowEdit and
        /// AllowDelete keep their default of false.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.DepartmentGroupMaster, strConnectionString);
            GetPermission();
            // Read from the query string and sent back on every redirect, so the navigation
            // context survives a save.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }



        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Together with the two required fields below, this makes ModelState invalid in OnPost
        /// when the form leaves the code, title or function out.
        /// </summary>
        [Required]
        [BindProperty]
        public string SearchCodeDescription { get; set; }

        [Required]
        [BindProperty]
        public string SearchDescriptionValue { get; set; }
        [Required]
        [BindProperty]
        public int ddlFunctionId { get; set; }

        /// <summary>
        /// Posted record id. It is copied into departmentGroup.Id and is also the row id passed to
        /// the reference check.
        /// </summary>
        [BindProperty]
        public int FunctionId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        public List<SelectListItem> ddlfunctionName { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }



        private void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.DepartmentGroupMaster, PermissionType.Create);
        }

        /// <summary>
        /// This is also the landing point after a successful post. TempData messages are copied
        /// into the page properties and then set to null, so they show only once.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlfunctionName = await commonDepartmentGroupObj.BindDropDownList();
                if (TempData["Message"] != null)
                {
                    this.Message = TempData["Message"].ToString();
                    TempData["Message"] = null;
                }

                if (TempData["ErrorMessage"] != null)
                {
                    this.ErrorMessage = TempData["ErrorMessage"].ToString();
                    TempData["ErrorMessage"] = null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnPost()
        {
            LazyCache.IAppCache cache = new LazyCache.CachingService();
            // Each early return rebinds the drop-down first, because ddlfunctionName is not a
            // bound property and is null on a post until it is reloaded.
            if (!AllowCreate)
            {
                ErrorMessage = "You do not have permission to create this record";
                ddlfunctionName = await commonDepartmentGroupObj.BindDropDownList();
                return Page();
            }
            if (!ModelState.IsValid)
            {
                ErrorMessage = "Please Fill all Required Field";
                ddlfunctionName = await commonDepartmentGroupObj.BindDropDownList();
                return Page();
            }
            try
            {
                var departmentGroup = new LordeFen.Core.Business.Hrm.EmployeeBE.DepartmentGroup();
                if (ModelState.IsValid)
                {
                    if (!string.IsNullOrEmpty(FunctionId.ToString()))
                    {
                        departmentGroup.Id = FunctionId;
                    }
                    else
                    {
                        departmentGroup.Id = 0;
                    }
                    departmentGroup.Code = this.SearchCodeDescription;
                    departmentGroup.Title = this.SearchDescriptionValue;
                    departmentGroup.FunctionId = ddlFunctionId;
                    departmentGroup.OrgId = SecuritySession.UserProfile.OrgId;
                    departmentGroup.IsObsolete = IsObsolete;

                    bool flag = false;
                    // Only a record that is being marked obsolete is checked for references; a
                    // referenced one is refused before anything is saved.
                    if (IsObsolete)
                    {
                        flag = await commonDepartmentGroupObj.IsReferedInTransaction(Convert.ToInt32(FunctionId));
                        if (flag)
                        {
                            this.ErrorMessage = "Referred record can not be InActive";
                            ddlfunctionName = await commonDepartmentGroupObj.BindDropDownList();
                            return Page();
                        }
                    }
                    // Positive results count as success. Zero and negative results fall through to
                    // the message mapping further down.
                    int Result = await commonDepartmentGroupObj.CreateUpdate(departmentGroup);
                    if (Result > 0)
                    {
                        // The audit entry records the org, user, session, task, the action
                        // "Create", the entered title prefixed with "DepartmentGroupName-" and the
                        // screen id.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(TaskId.Hrm.DepartmentGroupMaster), "Create", 0, "DepartmentGroupName-" + SearchDescriptionValue, Convert.ToInt32(AuditValueType.Update), Convert.ToInt32(HRScreenId.EmployeeManagement.DepartmentGroupMaster));
                        if (Result >= 1)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            // Cache keys are prefixed with the org id. For org 7 this removes
                            // "7_DepartmentDropDownList" and the two group-list keys for that org
                            // only.
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_DepartmentDropDownList");
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentGroupListsNg");
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentGroupListsLocationWiseNg");
                            // Redirecting after a successful save means a browser refresh repeats
                            // the GET rather than the post.
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                            cache.Remove("DepartmentDropDownList");
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });

                        }
                    }
                    else
                    {
                        // -103 maps to a duplicate name, -102 to a duplicate code, 0 to a creation
                        // error, and any other negative value to an update error.
                        if (Result == -103)
                        {
                            this.ErrorMessage = "Name already exist";
                        }
                        else if (Result == -102)
                        {
                            this.ErrorMessage = "Code Already Exists";
                        }
                        else if (Result == 0)
                        {
                            this.ErrorMessage = "Error On Creation";
                        }
                        else
                        {
                            this.ErrorMessage = "Error On Updation";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged. Execution continues to rebind the list and redisplay
                // the form, and ErrorMessage keeps whatever value it already had.
                Log.Error(ex, ex.Message);

            }
            ddlfunctionName = await commonDepartmentGroupObj.BindDropDownList();
            return Page();
        }
    }
}
