/*
 * Backs the page that adds a company group record. The constructor resolves the connection
 * options, screen title, hdnNavId from the query string and the create permission before any
 * handler runs. OnGet only fills the vertical drop-down. OnPost checks permission and validation,
 * builds a new entity with Id 0 and hands it to CommonCompanyGroupMaster.InsertOrUpdate. A
 * successful save redirects back to this page with the message in TempData, while every failure
 * re-renders the form with the drop-down rebuilt.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using System;
using LordeFen.SessionHelper;
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.Extensions.Logging;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CompnyGroupMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration, not from the injected options. All helper
        /// properties depend on it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        /// <summary>
        /// Property for Create persmission
        /// </summary>
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and passed along on each redirect, so the
        /// target page receives it too.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }


        /// <summary>
        /// Property for CompanyGroupMaster Title
        /// </summary>
        [BindProperty, Required]
        public string Title { get; set; } = default!;

        /// <summary>
        /// The Required attributes on Code, Title and VerticalId drive the ModelState check in
        /// OnPost. IsObsolete carries no Required attribute.
        /// </summary>
        [BindProperty, Required]
        public string Code { get; set; }

        [BindProperty, Required]
        public int VerticalId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }

        [BindProperty]
        public List<CompanyGroupMaster> companyGroupMasters { get; set; }



        /// <summary>
        /// Holds the dictionary returned by InsertOrUpdate. Its "Id" and "TempData" keys are both
        /// set on every return, so the lookups in OnPost do not throw.
        /// </summary>
        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();


        public CreateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
               // The connection options must be set first, because SetScreenTitle and the _Common
               // and CompanyGroupMasterDb properties use them. If any step throws, the rest is
               // skipped and logged, leaving ScreenName, hdnNavId or AllowCreate at their
               // defaults.
               strConnectionString = getconnectionstring(configuration);
               ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.CompanyGroupMaster, strConnectionString);
               hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // The page model is built per request, so AllowCreate is fresh when OnPost checks
                // it.
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }


        private void GetPermission()
        {
            try
            {
                
                // Any error here leaves AllowCreate false, which makes OnPost refuse to save.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.CompanyGroupMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public CompanyGroupMasterDB CompanyGroupMasterDb
        {
            get
            {
                return new CompanyGroupMasterDB(strConnectionString);
            }
        }


        public CommonCompanyGroupMaster _Common
        {
            get
            {
                // A new helper on each access, built from this page's connection options.
                return new CommonCompanyGroupMaster(strConnectionString);
            }
        }

        #region "General Events"

        /// <summary>
        /// It will support to load default value in Create Page.
        /// </summary>
        public async Task OnGet()
        {
            // OnGet loads only the drop-down; the form fields start empty.
            ddlVertical = await _Common.DropDownComapnyGroupMaster();

        }


        /// <summary>
        /// It will support to Save or Update Values into CompanyGroupMaster
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            // Permission is checked before validation. Both refusals rebuild the drop-down before
            // Page(), so the re-rendered form still has its options.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create records.";
                ddlVertical = await _Common.DropDownComapnyGroupMaster();
                return Page();
            }

            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                ddlVertical = await _Common.DropDownComapnyGroupMaster();
                return Page();
            }

            try
            {
                if (ModelState.IsValid)
                {
                    // Id is left at its default of 0, which routes InsertOrUpdate to the insert
                    // path.
                    CompanyGroupMaster companyGroupMasterBE = new CompanyGroupMaster();
                    companyGroupMasterBE.Code = Code;
                    companyGroupMasterBE.Title = Title;
                    companyGroupMasterBE.IsObsolete = IsObsolete;
                    companyGroupMasterBE.VerticalId = VerticalId;


                    // The returned dictionary decides the outcome: "1" is success, and "2" carries
                    // a failure message.
                    keyValuePairs = await _Common.InsertOrUpdate(SecuritySession.UserProfile.OrgId, companyGroupMasterBE);

                    if (keyValuePairs["Id"] == "1")
                    {
                        TempData["Message"] = keyValuePairs["TempData"];
                        // On success the page redirects back to an empty Create form. TempData
                        // carries the message across the redirect, and hdnNavId is kept in the
                        // query string.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else if (keyValuePairs["Id"] == "2")
                    {
                        // Failure messages fall through to the drop-down reload and Page() below,
                        // so the entered values stay in the form.
                        TempData["ErrorMessage"] = keyValuePairs["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = keyValuePairs["TempData"];
                    }


                }

            }
            catch (Exception ex)
            {
                // An exception here is logged, and the form is re-rendered without a message.
                Serilog.Log.Error(ex, ex.Message);
            }
            ddlVertical = await _Common.DropDownComapnyGroupMaster();


            return Page();

        }
        #endregion
    }
}
