/*
 * Razor page model for creating an employee sub-type. The constructor sets the screen title, reads
 * hdnNavId from the query string and works out the Create permission, and the handlers then use a
 * fresh CommonEmployeeSubTypeMaster for every call. GET fills the two dropdowns, POST checks
 * permission and then validation before saving, and a JSON handler serves the second dropdown when
 * the first one changes. Every path that re-renders the page reloads both dropdowns, because the
 * lists are not posted back.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeSubTypeMaster;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeSubTypeMaster
{
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Navigation id carried across the redirect after a successful save; its value comes from
        /// the query string in the constructor.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Holds the selected type-group value, which OnPost copies into EmployeeTypeGroupId; it is
        /// also the group used to load the type list when the page re-renders.
        /// </summary>
        [BindProperty]
        [Required]
        public int EmployeeSubTypeId { get; set; }

        [BindProperty]
        [Required]
        public int EmployeeTypeId { get; set; }


        public List<SelectListItem> ddlEmployeeSubTypeGroup { get; set; }

        public List<SelectListItem> ddlEmployeeType { get; set; }

        public List<SelectListItem> _EmployeeSubGroup { get; set; }

        /// <summary>
        /// Status dictionary from the last save, read by its "Id" and "Tempvalue" keys.
        /// </summary>
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.EmployeeSubTypeMaster, strConnectionString);
                // A missing hdnNavId converts to 0. A non-numeric value throws, and because
                // GetPermission comes after this line in the same try block, AllowCreate then
                // stays false and every POST in that request is refused.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }


            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
        /// <summary>
        /// Builds a new helper on each access, so that helper's shared Result list starts empty on
        /// every call.
        /// </summary>
        public CommonEmployeeSubTypeMaster _Common
        {
            get { return new CommonEmployeeSubTypeMaster(strConnectionString); }
        }
        private void GetPermission()
        {
            try
            {
                // Evaluated once per request in the constructor, before any handler reads
                // AllowCreate.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeSubTypeMaster, PermissionType.Create);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
        }
        /// <summary>
        /// On GET the bound properties are not filled from the request, so EmployeeSubTypeId is 0
        /// and the type list is loaded for group 0.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlEmployeeSubTypeGroup = await _Common.FillEmployeeSubTyprGroupMaster();
                ddlEmployeeType = await _Common.LoadEmployeeSubgroupId(EmployeeSubTypeId);
                
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);

            }
        }

        public async Task<IActionResult> OnPost()
        {
            // Permission is checked before validation, so a user without Create permission gets
            // the permission message even when required fields are missing.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create records";
                ddlEmployeeSubTypeGroup = await _Common.FillEmployeeSubTyprGroupMaster();
                ddlEmployeeType = await _Common.LoadEmployeeSubgroupId(EmployeeSubTypeId);
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
                ddlEmployeeSubTypeGroup = await _Common.FillEmployeeSubTyprGroupMaster();
                ddlEmployeeType = await _Common.LoadEmployeeSubgroupId(EmployeeSubTypeId);

                return Page();
            }



            try
            {

                if (ModelState.IsValid)
                {
                    // OrgId comes from the session rather than the form, and Id is not set here.
                    EmployeeDetails employeeDetails = new EmployeeDetails();

                    employeeDetails.OrgId = SecuritySession.UserProfile.OrgId;
                    employeeDetails.Code = Code;
                    employeeDetails.Title = Title;
                    employeeDetails.IsObsolete = IsObsolete;
                    employeeDetails.EmployeeTypeGroupId = EmployeeSubTypeId;
                    employeeDetails.EmployeeTypeId = EmployeeTypeId;

                    keyValuePairs = await _Common.CreateOrUpdatePrintTemplate(employeeDetails);
                    if (keyValuePairs != null)
                    {
                        // Id "1" means saved: the message goes into TempData, and the browser is
                        // redirected back to a blank form with hdnNavId so the navigation context
                        // survives.
                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else if (keyValuePairs["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = keyValuePairs["Tempvalue"].ToString();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            ddlEmployeeSubTypeGroup = await _Common.FillEmployeeSubTyprGroupMaster();
            ddlEmployeeType = await _Common.LoadEmployeeSubgroupId(EmployeeSubTypeId);

            return Page();

        }

        /// <summary>
        /// Named handler reached with handler=EmployeeSubGroup. A null MainGroupId converts to 0; a
        /// non-numeric one is logged, and the answer is JSON null because the list is never set.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeSubGroup(string MainGroupId)

        {

            try
            {
                _EmployeeSubGroup = await _Common.LoadEmployeeSubgroupId(Convert.ToInt32(MainGroupId));
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);

            }
            return new JsonResult(_EmployeeSubGroup);

        }

    }
}
