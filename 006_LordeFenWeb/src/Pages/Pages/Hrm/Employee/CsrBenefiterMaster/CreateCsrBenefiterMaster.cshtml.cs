/*
 * Backs the page that creates a CSR benefiter record. Before any handler runs, the constructor
 * resolves the connection settings, the screen title and the navigation id from the query string.
 * It also sets the user's create, edit and delete permissions and two user configuration switches.
 * OnGet fills the benefiter-type and gender lists and pre-fills Code with the next numeric code
 * from CommonCsrBenefiterMaster. OnPost checks permission, the UID requirement and model
 * validation in that order. It then maps the bound fields onto EmployeeDetails, saves through
 * EmployeeDetailsDB, writes an audit entry and redirects on success; every failure path refills
 * both lists and re-renders with a TempData message.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        /// <summary>
        /// Set in the constructor from the user's permissions and not bound, so a posted form
        /// cannot change it.
        /// </summary>
        public bool AllowCreate { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        public bool AllowEdit { get; set; } = false;

        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Required and limited to ASCII letters and digits; OnPost looks for this regex message to
        /// raise a dedicated ValidationMessage.
        /// </summary>
        [BindProperty]
        [Required]
        [RegularExpression(@"^[a-zA-Z0-9]*$", ErrorMessage = "Only alpha numeric characters are allowed in code.")]
        public string? Code { get; set; }

        [BindProperty]
        [Required]
        public string? FirstName { get; set; }

        [BindProperty]
        public string? MiddleName { get; set; }

        [BindProperty]
        [Required]
        public string? LastName { get; set; }

        [BindProperty]
        public Boolean DateofBirthUnknow { get; set; }

        /// <summary>
        /// Bound as text and converted to a DateTime only when the record is built in OnPost.
        /// </summary>
        [DataType(DataType.DateTime)]
        [BindProperty]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public string? DateOfBirth { get; set; }

        [BindProperty]
        [Required]
        public int GenderId { get; set; }

        [BindProperty]
        [Required]
        public int OtherTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSearchGenderType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSearchOtherType { get; set; }

        [BindProperty]
        public string? Remark { get; set; }

        [BindProperty]
        public int Age { get; set; }

        /// <summary>
        /// True when automatic coding is switched off, letting the user edit Code.
        /// </summary>
        [BindProperty]
        public bool IsCodeEnable { get; set; }

        /// <summary>
        /// When true, OnPost rejects a blank UID number before model validation runs.
        /// </summary>
        [BindProperty]
        public bool IsEnableDisableUID { get; set; }

        [BindProperty]
        public string? MobileNo { get; set; }

        [BindProperty]
        public string? UIDNumber { get; set; }

        [BindProperty]
        public string? Email { get; set; }

        public CreateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.CsrBenefiterMaster, strConnectionString);
                // Read from the query string so the redirect after a successful save can carry the
                // same value back.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query[nameof(hdnNavId)]);
                GetPermission();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Hrm.CsrBenefiterMaster, PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Hrm.CsrBenefiterMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Hrm.CsrBenefiterMaster, PermissionType.Delete);

                // The configuration value is read as text and converted to a boolean; Code becomes
                // editable only when automatic coding is off.
                if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsOtherCodeAuto")))
                {
                    IsCodeEnable = true;
                }
                else
                {
                    IsCodeEnable = false;
                }

                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("OtherMaster.IsEnableDisableUID")))
                {
                    IsEnableDisableUID = true;
                }
                else
                {
                    IsEnableDisableUID = false;
                }

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }

        /// <summary>
        /// Each access creates a new helper, so each list load in a handler works on its own
        /// selectListItems field.
        /// </summary>
        public CommonCsrBenefiterMaster _commonCsrBenefiterMaster { get { return (new CommonCsrBenefiterMaster(strConnectionString)); } }

        public EmployeeDetailsDB employeeDetailsDB { get { return (new EmployeeDetailsDB(strConnectionString)); } }
        public async Task OnGet()
        {

            try
            {
                ddlSearchOtherType = await _commonCsrBenefiterMaster.LoadOtherTypeDropDownList();
                ddlSearchGenderType = await _commonCsrBenefiterMaster.LoadGenderDropDownList();
                // Pre-fills Code with the next numeric code; if that lookup fails the field is
                // left empty.
                Code = await _commonCsrBenefiterMaster.LoadOtherMaxCode();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }

        public async Task<IActionResult> OnPost()
        {
            // AllowCreate comes from the constructor's permission check, so this test does not
            // depend on posted values.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create records";
                ddlSearchOtherType = await _commonCsrBenefiterMaster.LoadOtherTypeDropDownList();
                ddlSearchGenderType = await _commonCsrBenefiterMaster.LoadGenderDropDownList();
                return Page();
            }
            // Null and whitespace-only both count as blank; a blank UID is rejected only when the
            // configuration switch is on.
            if (UIDNumber == null || UIDNumber.Trim() == "")
            {
                if (IsEnableDisableUID)
                {
                    TempData["ErrorMessage"] = "UID Number is Not Valid";
                    ddlSearchOtherType = await _commonCsrBenefiterMaster.LoadOtherTypeDropDownList();
                    ddlSearchGenderType = await _commonCsrBenefiterMaster.LoadGenderDropDownList();
                    return Page();
                }
            }

            if (!ModelState.IsValid)
            {
                // Picks out the regex failure on Code so the page can show a specific message
                // alongside the generic one.
                var codeError = ModelState["Code"];
                if (codeError != null && codeError.Errors.Count > 0)
                {
                    foreach (var error in codeError.Errors)
                    {
                        if (error.ErrorMessage.Contains("Only alpha numeric"))
                        {
                            TempData["ValidationMessage"] = "Only alpha numeric characters are allowed in code.";
                        }
                    }
                }

                TempData["ErrorMessage"] = "Some Fields are not Valid";
                ddlSearchOtherType = await _commonCsrBenefiterMaster.LoadOtherTypeDropDownList();
                ddlSearchGenderType = await _commonCsrBenefiterMaster.LoadGenderDropDownList();
                return Page();
            }

            try
            {

                if (ModelState.IsValid)
                {
                    EmployeeDetails employeeDetails = new EmployeeDetails();
                    {
                        employeeDetails.OrgId = SecuritySession.UserProfile.OrgId;
                        employeeDetails.Code = Code;
                        employeeDetails.FirstName = FirstName;
                        employeeDetails.MiddleName = MiddleName ?? "";
                        employeeDetails.LastName = LastName;
                        employeeDetails.GenderId = GenderId;
                        employeeDetails.CSRBenefiterTypeId = OtherTypeId;
                        employeeDetails.ParticipantSourceType = 1009;
                        employeeDetails.LocationId = SecuritySession.UserProfile.LocationId;
                        employeeDetails.IsBirthDateUnknown = DateofBirthUnknow;
                        employeeDetails.Remark = Remark ?? "";
                        // A null DateOfBirth converts to DateTime.MinValue; other text is parsed
                        // with the current culture, and an unparsable value throws into the catch
                        // below.
                        employeeDetails.DateOfBirth = Convert.ToDateTime(DateOfBirth);
                        employeeDetails.MobileNo = MobileNo ?? "";
                        // Trimmed here, so a whitespace-only UID, which passes when UID is
                        // optional, is stored as an empty string.
                        employeeDetails.UIDNumber = !string.IsNullOrEmpty(UIDNumber) ? UIDNumber.Trim() : "";
                        employeeDetails.Email = Email ?? "";
                    };

                    var flag = await employeeDetailsDB.CreateCsrDetails(employeeDetails);
                    // Zero or above means saved; -102 and -103 report a duplicate code or UID, and
                    // any other negative value re-shows the form without a message.
                    if (flag >= 0)
                    {
                        TempData["Message"] = "Created Successfully";
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId,
                                (short)HRScreenId.EmployeeManagement.CsrBenefiterMaster,
                                "Create",
                                0,
                                "Title-" + FirstName,
                                3,
                                (short)CommonMasterScreenId.EmployeeMaster);

                        // Redirecting instead of returning Page() gives a fresh form with a newly
                        // computed code and keeps the navigation id in the query.
                        return RedirectToPage("./Create", new { hdnNavId }); ;
                    }
                    else if (flag == -102)
                    {
                        TempData["ErrorMessage"] = "Code already exist";
                    }
                    else if (flag == -103)
                    {
                        TempData["ErrorMessage"] = "UID Number already exist";
                    }

                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            // Reached after a duplicate or other failed result or an exception; the form
            // re-renders with the posted values and freshly loaded lists.
            ddlSearchOtherType = await _commonCsrBenefiterMaster.LoadOtherTypeDropDownList();
            ddlSearchGenderType = await _commonCsrBenefiterMaster.LoadGenderDropDownList();
            return Page();
        }
    }
}
