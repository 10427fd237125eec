/*
 * Serves the page that edits or deletes one first-aid record. OnGet decodes the incoming id, loads
 * the record and copies its fields into the bound properties, which the form posts back to OnPost
 * for saving. OnPostDelete removes the record when the user has delete permission and writes an
 * audit entry. OnGetEmployeeCodeAndName answers employee lookups with JSON. The constructor sets
 * the title, the navigation id and the edit and delete permission flags before any handler runs.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Common.Master.FirstAidMaster;

using FirstAidMaster = LordeFen.Core.Application.MasterBE.FirstAidMaster;

public class UpdateModel : MasterPageModel
{
    public string? ScreenName { get; set; }
    public bool AllowEdit { get; set; }
    public bool AllowDelete { get; set; }
    [BindProperty]
    public int? hdnNavId { get; private set; }
    [BindProperty]
    public long FirstAidMasterId { get; set; }
    [BindProperty]
    public string? Code { get; set; }
    [BindProperty]
    public string? Name { get; set; }
    [BindProperty]
    public int DepartmentId { get; set; }
    public List<SelectListItem>? DepartmentList { get; set; }
    [BindProperty]
    public bool DeputationCheck { get; set; }
    [BindProperty]
    public string? EmployeeCode { get; set; }
    [BindProperty]
    public string? EmployeeName { get; set; }
    [BindProperty]
    public long CustodianEmployeeId { get; set; }
    [BindProperty]
    public bool IsObsolete { get; set; }
    [BindProperty]
    public int LocationId { get; set; }

    private readonly IOptions<ConnectionStrings> strConnectionString;
    public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        strConnectionString = getconnectionstring(configuration);
        ScreenName = SetScreenTitle(CommonScreenId.Master.FirstAidMaster, strConnectionString);
        hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        GetPermission();
    }

    public CommonFirstAidMaster CommonFirstAid
    {
        get
        {
            CommonFirstAidMaster _CommonMaster = new CommonFirstAidMaster(strConnectionString);
            return _CommonMaster;
        }
    }
    /// <summary>
    /// Creates a new CommonUtilityDB on each access.
    /// </summary>
    public CommonUtilityDB commonUtilityDB
    {
        get
        {
            CommonUtilityDB _clConn = new CommonUtilityDB(strConnectionString);
            return _clConn;
        }
    }

    /// <summary>
    /// Run from the constructor, so AllowDelete is already set when OnPostDelete checks it.
    /// </summary>
    public void GetPermission()
    {
        AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.FirstAidMaster, PermissionType.Update);
        AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.FirstAidMaster, PermissionType.Delete);
    }

    /// <summary>
    /// The id arrives encoded and is decoded before use. If decoding, parsing or loading fails, the
    /// error is logged and the form shows empty fields; a missing record also leaves the fields
    /// empty.
    /// </summary>
    public async Task OnGet(string id)
    {
        try
        {
            id = LordeFen.Core.Common.Common.Decode(id);
            DepartmentList = await CommonFirstAid.GetDepartmentList();
            LocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
            var _firstAidMasterDetails = await CommonFirstAid.GetFirstAidMasterDetails(Convert.ToInt32(id));
            if (_firstAidMasterDetails != null)
            {
                FirstAidMasterId = _firstAidMasterDetails.Id;
                Code = _firstAidMasterDetails.Code;
                Name = _firstAidMasterDetails.Title;
                DepartmentId = _firstAidMasterDetails.OrganizationDepartmentId;
                EmployeeCode = _firstAidMasterDetails.EmployeeCode;
                EmployeeName = _firstAidMasterDetails.EmployeeName;
                IsObsolete = _firstAidMasterDetails.IsObsolete;
                CustodianEmployeeId = _firstAidMasterDetails.CustodianEmployeeId;
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
    }

    /// <summary>
    /// Saves edits with the posted id, so the helper updates instead of inserting. Unlike the
    /// create page, it does not redirect on success: the page re-renders with the posted values and
    /// the message.
    /// </summary>
    public async Task<IActionResult> OnPost()
    {
        try
        {
            // The custodian is cleared to 0 when no employee code was posted.
            FirstAidMaster _firstAidMaster = new FirstAidMaster
            {
                Id = FirstAidMasterId,
                Code = Code,
                Title = Name,
                OrganizationDepartmentId = DepartmentId,
                CustodianEmployeeId = EmployeeCode != null ? CustodianEmployeeId : 0,
                IsObsolete = IsObsolete
            };
            var validationResult = await CommonFirstAid.CreateAndUpdateFirstAidDetails(_firstAidMaster);
            if (validationResult["Id"] == "1")
            {
                TempData["Message"] = validationResult["TempData"];
            }
            else if (validationResult["Id"] == "2")
            {
                TempData["ErrorMessage"] = validationResult["TempData"];
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Error in Updating Data";
        }
        // Dropdown and location are not posted, so they are reloaded for every render.
        DepartmentList = await CommonFirstAid.GetDepartmentList();
        LocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
        return Page();
    }

    /// <summary>
    /// Deletes only when the user holds delete permission and an id was posted. Result 1 logs a
    /// "Delete" audit entry and redirects to the Create page. Results 0 and -101 set error
    /// messages, and any other value sets none.
    /// </summary>
    public async Task<IActionResult> OnPostDelete()
    {
        try
        {

            if (AllowDelete && FirstAidMasterId > 0)
            {
                int result = await CommonFirstAid.DeleteFirstAidMaster(FirstAidMasterId);
                if (result == 1)
                {
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.FirstAidMaster, "Delete", 0, "", (int)CommonModuleId.Masters, (int)CommonFunctionalityId.Masters);
                    TempData["Message"] = "Deleted Successsfully";
                    return RedirectToPage("./Create", new { hdnNavId });
                }
                else if (result == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (result == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        // Every path other than a successful delete returns to this Update page with the id
        // encoded again, so TempData carries any error across the redirect.
        return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(FirstAidMasterId.ToString()), hdnNavId });
    }
    /// <summary>
    /// Same employee lookup as on the create page, answered as JSON.
    /// </summary>
    public async Task<JsonResult> OnGetEmployeeCodeAndName(string Code, bool IsDeptationChecked)
    {
        try
        {
            var employee = await CommonFirstAid.GetEmployeeCodeAndName(Code, IsDeptationChecked);
            return new JsonResult(employee);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        return new JsonResult(null);
    }
}
