/*
 * Backs the Razor page for editing or deleting one CSR benefiter record at the signed-in user's
 * location. The constructor sets the screen title, the navigation id and the permission and config
 * flags, and the page model is rebuilt on each request. OnGet decodes the record id, fills the
 * bound fields and loads both dropdowns. OnPost checks permission, the UID rule and model state,
 * then saves the record and redirects to Create on success or back to Update on failure.
 * OnPostDelete deletes the record only after confirming it still exists for the user's location.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterMaster;
public class UpdateModel : MasterPageModel
{

    public string ScreenName { get; set; }
    public bool AllowEdit { get; set; }
    public bool AllowDelete { get; set; }
    /// <summary>
    /// Filled from the query string in the constructor and passed on every redirect, so the
    /// navigation context survives the round trips.
    /// </summary>
    [BindProperty]
    public int? hdnNavId { get; private set; }
    /// <summary>
    /// The pattern accepts only letters and digits, so "AB12" passes and "AB-12" fails; OnPost
    /// looks for this message text to set a dedicated validation notice.
    /// </summary>
    [Required]
    [BindProperty]
    [RegularExpression("^[a-zA-Z0-9]*$", ErrorMessage = "Only alpha numeric characters are allowed in code.")]
    public string Code { get; set; }
    [Required]
    [BindProperty]
    public string FirstName { get; set; }
    [BindProperty]
    public string? MiddleName { get; set; }
    [Required]
    [BindProperty]
    public string LastName { get; set; }
    [BindProperty]
    public bool DateofBirthUnknow { get; set; }
    [BindProperty]
    [DataType(DataType.DateTime)]
    [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
    public string? DateOfBirth { get; set; }
    [Required]
    [BindProperty]
    public int GenderId { get; set; }
    [Required]
    [BindProperty]
    public int OtherTypeId { get; set; }
    [BindProperty]
    public List<SelectListItem>? ddlSearchGenderType { get; set; }
    [BindProperty]
    public List<SelectListItem>? ddlSearchOtherType { get; set; }
    [BindProperty]
    public string Remark { get; set; }
    [BindProperty]
    public int Age { get; set; }
    [BindProperty]
    public long EmployeeOtherMasterId { get; set; }
    [BindProperty]
    public bool IsCodeEnable { get; set; }
    [BindProperty]
    public bool IsEnableDisableUID { get; set; }
    [BindProperty]
    public string? MobileNo { get; set; }
    [BindProperty]
    public string UIDNumber { get; set; }
    [BindProperty]
    public string? Email { get; set; }
    /// <summary>
    /// Set from the configuration in the constructor, not from the injected options; every
    /// data-access property below builds its object from this value.
    /// </summary>
    private readonly IOptions<ConnectionStrings> strConnectionString;
    public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
    {
        try
        {
            // Must run before SetScreenTitle and the data-access properties, since they all use
            // this connection string.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.CsrBenefiterMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
    }
    /// <summary>
    /// Each read creates a new helper object, so repeated uses within one handler each get their
    /// own instance.
    /// </summary>
    public CommonCsrBenefiterMaster _commonCsrBenefiterMaster
    {
        get
        {
            return new CommonCsrBenefiterMaster(strConnectionString);
        }
    }
    public EmployeeDetailsDB employeeDetailsDB
    {
        get
        {
            return new EmployeeDetailsDB(strConnectionString);
        }
    }
    public clConn _clConnObj
    {
        get
        {
            return new clConn(strConnectionString);
        }
    }
    public CommonUtilityDB _CommonDB
    {
        get
        {
            return new CommonUtilityDB(strConnectionString);
        }
    }
    /// <summary>
    /// Because the model is rebuilt per request, these flags are recomputed before every handler
    /// runs. If a lookup throws, the catch logs it and any flag not yet assigned keeps its default
    /// of false.
    /// </summary>
    private void GetPermission()
    {
        try
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.CsrBenefiterMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.CsrBenefiterMaster, PermissionType.Delete);

            // The code field is editable only when automatic code generation is switched off in
            // the user configuration.
            if (!Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsOtherCodeAuto")))
            {
                IsCodeEnable = true;
            }
            else
            {
                IsCodeEnable = false;
            }

            // When this flag is on, OnPost rejects a blank UID number.
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("OtherMaster.IsEnableDisableUID")))
            {
                IsEnableDisableUID = true;
            }
            else
            { IsEnableDisableUID = false; }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
    }

    public async Task<IActionResult> OnGet(String othermasterid)
    {
        try
        {
            // The id arrives encoded in the query. A value that does not decode to a number makes
            // long.Parse throw, and the catch sends the user to Index with "Record Not Found".
            othermasterid = LordeFen.Core.Common.Common.Decode(othermasterid);
            // For an id of zero or less, the page renders with empty fields and no dropdown lists
            // loaded.
            if (long.Parse(othermasterid) > 0)
            {
                // Pairs the name IsDateOfBirthNotKnown with the IsBirthDateUnknown property.
                // customMapper receives it before the query runs.
                Dictionary<string, string> employee = new Dictionary<string, string>();
                employee.Add("IsDateOfBirthNotKnown", "IsBirthDateUnknown");

                EmployeeDetails oEmployeeBE = new EmployeeDetails();
                oEmployeeBE.Id = Convert.ToInt64(othermasterid);
                oEmployeeBE.LocationId = SecuritySession.UserProfile.LocationId;


                _clConnObj.customMapper<EmployeeDetails>(employee);
                var employeeBE = await _commonCsrBenefiterMaster.GetAvailableEmployeeDetail(oEmployeeBE);
                List<EmployeeDetails> lstEmployeeBE = employeeBE.ToList();

                // Each row overwrites the same fields, so if several rows come back, the last one
                // is shown.
                foreach (EmployeeDetails item in lstEmployeeBE)
                {
                    EmployeeOtherMasterId = item.Id;
                    Code = item.Code;
                    FirstName = item.FirstName;
                    MiddleName = item.MiddleName;
                    LastName = item.LastName;
                    DateofBirthUnknow = item.IsBirthDateUnknown;
                    // 1900-01-01 is the stored stand-for-no-date value, and OnPost writes it back
                    // when the date is null. It is shown as an empty box rather than as a real
                    // date.
                    if (item.DateOfBirth == new DateTime(1900, 01, 01))
                    {
                        DateOfBirth = "";
                    }
                    else
                    {
                        DateOfBirth = (item.DateOfBirth).ToString("dd/MM/yyyy");
                    }
                    GenderId = item.GenderId;
                    // A null CSRBenefiterTypeId throws InvalidOperationException here, which sends
                    // the user to Index with "Record Not Found".
                    OtherTypeId = item.CSRBenefiterTypeId.Value;
                    Remark = item.Remark;
                    MobileNo = item.MobileNo;
                    UIDNumber = item.UIDNumber;
                    Email = item.Email;


                }

                ddlSearchOtherType = await _commonCsrBenefiterMaster.LoadOtherTypeDropDownList();


                ddlSearchGenderType = await _commonCsrBenefiterMaster.LoadGenderDropDownList();
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Record Not Found";
            return RedirectToPage("./Index", new { @hdnNavId = hdnNavId });
        }
        return Page();
    }

    public async Task<IActionResult> OnPost()
    {
        try
        {
            // AllowEdit comes from GetPermission in the constructor, not from the posted form, so
            // this check reflects the current user's rights.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update this record";
                return RedirectToPage("./Index", new { @hdnNavId = hdnNavId });
            }
            // Whitespace counts as empty, so "   " is rejected when UID is enforced. When UID is
            // not enforced, the same input is trimmed to "" and saved.
            if ((UIDNumber == null) || (UIDNumber.Trim() == ""))
            {
                if (IsEnableDisableUID)
                {
                    TempData["ErrorMessage"] = "UID Number is Not Valid";
                    // The page is re-rendered instead of redirected, so the dropdowns must be
                    // reloaded for the form to show its options.
                    ddlSearchOtherType = await _commonCsrBenefiterMaster.LoadOtherTypeDropDownList();
                    ddlSearchGenderType = await _commonCsrBenefiterMaster.LoadGenderDropDownList();
                    return Page();
                }
            }

            if (!ModelState.IsValid)
            {
                // Copies the alphanumeric failure for Code into its own TempData entry, in
                // addition to the general error message set below.
                if (ModelState.TryGetValue("Code", out var entry) && entry.Errors.Count > 0)
                {
                    foreach (var error in entry.Errors)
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

            EmployeeDetails employeemasterBE = new EmployeeDetails();
            employeemasterBE.Id = EmployeeOtherMasterId;
            employeemasterBE.OrgId = SecuritySession.UserProfile.OrgId;
            // A fixed source-type value is sent with every save from this page.
            employeemasterBE.ParticipantSourceType = 1009;
            employeemasterBE.Code = Code;
            employeemasterBE.FirstName = FirstName;
            employeemasterBE.MiddleName = MiddleName ?? "";
            employeemasterBE.LastName = LastName;
            employeemasterBE.IsBirthDateUnknown = DateofBirthUnknow;
            // A null date is saved as 1900-01-01, which OnGet turns back into an empty box.
            employeemasterBE.DateOfBirth = DateOfBirth == null ? Convert.ToDateTime("01/01/1900") : Convert.ToDateTime(DateOfBirth);
            employeemasterBE.LocationId = SecuritySession.UserProfile.LocationId;
            employeemasterBE.CSRBenefiterTypeId = OtherTypeId;
            employeemasterBE.GenderId = GenderId;
            employeemasterBE.Remark = Remark ?? "";
            employeemasterBE.MobileNo = MobileNo ?? "";
            // IsNullOrEmpty passes whitespace through, and Trim then reduces it to "".
            employeemasterBE.UIDNumber = !string.IsNullOrEmpty(UIDNumber) ? UIDNumber.Trim() : "";
            employeemasterBE.Email = Email ?? "";
            // Sends the form's existing Id with the other fields. A non-negative result means
            // success, and -102 and -103 mark a duplicate code or UID.
            var value = await employeeDetailsDB.CreateCsrDetails(employeemasterBE);
            long csrId = value;

            if (csrId >= 0)
            {
                TempData["Message"] = "Updated Successfully";

                // The audit entry is written only after a successful save, with the id and first
                // name in its description.
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 440, "Update", EmployeeOtherMasterId, "Id- " + EmployeeOtherMasterId.ToString() + "Title-" + FirstName, 3, 2023, false, false, null);
                // After a successful update the user is sent to the Create page, not back to this
                // record.
                return RedirectToPage("./Create", new { @hdnNavId = hdnNavId });
            }
            else if (csrId == -102)
            {
                TempData["ErrorMessage"] = "Code already exist";
            }
            else if (csrId == -103)
            {
                TempData["ErrorMessage"] = "UID Number already exist";
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        // Reached for duplicates, any other negative result and any exception. The redirect runs
        // OnGet again, so the form reloads the stored values and shows the TempData message.
        ddlSearchOtherType = await _commonCsrBenefiterMaster.LoadOtherTypeDropDownList();
        ddlSearchGenderType = await _commonCsrBenefiterMaster.LoadGenderDropDownList();
        return RedirectToPage("./Update", new { @othermasterid = LordeFen.Core.Common.Common.Encode(EmployeeOtherMasterId.ToString()), @hdnNavId = hdnNavId });
    }


    /// <summary>
    /// The delete uses the record id from the posted form rather than the query string.
    /// </summary>
    public async Task<IActionResult> OnPostDelete()
    {
        try
        {
            // All three conditions must hold: a positive id, delete permission, and a record that
            // still exists for the user's location. If any one fails, the handler returns to
            // Update with no message.
            if (EmployeeOtherMasterId > 0 && AllowDelete && (await _commonCsrBenefiterMaster.GetAvailableEmployeeDetail(new EmployeeDetails { Id = EmployeeOtherMasterId, LocationId = SecuritySession.UserProfile.LocationId })).Any())
            {
                // DeleteRecord is called with the organisation, the record id and the table name.
                // A negative result leads to the referred-record message in the else branch.
                int result = await _CommonDB.DeleteRecord(SecuritySession.UserProfile.OrgId, EmployeeOtherMasterId, "sHrm.tCsrBenefiterMaster");
                if (result >= 0)
                {
                    // As with updates, the audit entry is written only after the delete succeeds.
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 440, "Delete", EmployeeOtherMasterId, "Id- " + EmployeeOtherMasterId.ToString(), 3, 2023, false, false, null);
                    TempData["Message"] = "Record Deleted";
                    return RedirectToPage("./Create", new { @hdnNavId = hdnNavId });
                }
                else
                {
                    TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                }
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        // A failed delete or an exception returns the user to this record with the id encoded
        // again, in the same form OnGet expects.
        return RedirectToPage("./Update", new { @othermasterid = LordeFen.Core.Common.Common.Encode(EmployeeOtherMasterId.ToString()), @hdnNavId = hdnNavId });
    }
}
