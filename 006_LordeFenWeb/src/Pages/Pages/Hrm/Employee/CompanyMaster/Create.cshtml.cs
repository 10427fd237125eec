/*
 * Backs the page for adding a company master record. The constructor resolves the connection
 * options, screen title, navigation id and create permission once per request. OnGet only fills
 * the dropdowns. OnPost checks permission and validation, copies the bound fields into a new
 * CompanyMaster and hands it to CommonCompanyMaster.InsertOrUpdate. A success redirects back to an
 * empty Create page carrying hdnNavId, with the message in TempData, while a failure re-renders
 * the page with the posted values and refreshed dropdowns.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CompanyMaster
{
    using CompanyMaster = LordeFen.Core.Business.Hrm.EmployeeBE.CompanyMaster;

    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Filled from configuration in the constructor, not from the injected options, which only
        /// go to the base class.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings>? strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        #region Declarations
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        [Required]
        public string? Code { get; set; }

        [BindProperty]
        [Required]
        public string? Title { get; set; }

        [BindProperty]
        [Required]
        public int CompanyGroupId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public string? Emailids { get; set; }
        /// <summary>
        /// Configuration value read in BindDropdowns; it is not bound from the form.
        /// </summary>
        public string? EmailVisible { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlCompanyGroup { get; set; }
        [BindProperty]
        public List<CompanyMaster>? CompanyMaster { get; set; }
        /// <summary>
        /// Receives the InsertOrUpdate result; every dictionary that method returns has "Id" and
        /// "TempData" keys, so the lookups below do not miss.
        /// </summary>
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        /// <summary>
        /// Any failure here is logged and swallowed, so the handlers can run with a null connection
        /// option or with AllowCreate left false.
        /// </summary>
        public CreateModel(IHttpContextAccessor httpContextAccessor, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.CompanyMaster, strConnectionString);
                // hdnNavId comes from the query string and is passed on every redirect so the
                // navigation context survives.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// AllowCreate stays false if the permission lookup throws, so OnPost then rejects the
        /// save.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.CompanyMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each read builds a new data access object from the page's connection options.
        /// </summary>
        public CompanyMasterDB companyMaster
        {
            get
            {
                return new CompanyMasterDB(strConnectionString);
            }
        }
        public CommonCompanyMaster _Common
        {
            get
            {
                return new CommonCompanyMaster(strConnectionString);
            }
        }
        #endregion
        public async Task OnGet()
        {
            await BindDropdowns();
        }
        /// <summary>
        /// Permission is checked before validation, so a user without create rights gets the
        /// permission message even for a complete form. Both early exits rebind the dropdowns
        /// because Page() re-renders without running OnGet.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to add records";
                await BindDropdowns();
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ValidationMessage"] = "Please Fill All Required Fields";
                await BindDropdowns();
                return Page();
            }
            try
            {
                if (ModelState.IsValid)
                {
                    // No Id is set, so it stays 0 and InsertOrUpdate takes the insert path.
                    var companyMasterBE = new CompanyMaster();
                    companyMasterBE.Code = Code;
                    companyMasterBE.Title = Title;
                    companyMasterBE.IsObsolete = IsObsolete;
                    companyMasterBE.CompanyGroupId = CompanyGroupId;
                    companyMasterBE.CreatedUserId = SecuritySession.UserProfile.UserId;
                    // A missing email list is stored as an empty string rather than null.
                    companyMasterBE.Emailids = Emailids == null ? "" : Emailids;
                    keyValuePairs = await _Common.InsertOrUpdate(SecuritySession.UserProfile.OrgId, companyMasterBE);
                    if (keyValuePairs["Id"] == "1")
                    {
                        TempData["Message"] = keyValuePairs["TempData"];
                        // Redirecting after success gives a fresh form, so refreshing the browser
                        // does not post the record again.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }

                    if (keyValuePairs["Id"] == "2")
                    {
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
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached after a failed save or a logged exception; the page shows the posted values
            // with the error in TempData.
            await BindDropdowns();
            return Page();
        }
        private async Task BindDropdowns()
        {
            EmailVisible = ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible");
            ddlCompanyGroup = await _Common.DropDownComapnyGroup();

        }
    }
}
