/*
 * Serves the page that creates first-aid records. The constructor resolves the connection
 * settings, the screen title and the navigation id from the query string. OnGet fills the
 * department dropdown, OnPost builds a record from the bound fields and saves it through
 * CommonFirstAidMaster, and OnGetEmployeeCodeAndName answers employee lookups with JSON. A
 * successful save redirects back to an empty Create page, while a failure re-renders the form with
 * the posted values and an error message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Common.Master.FirstAidMaster;

using FirstAidMaster = LordeFen.Core.Application.MasterBE.FirstAidMaster;

public class CreateModel : MasterPageModel
{
    public string? ScreenName { get; set; }
    [BindProperty]
    public int? hdnNavId { get; private set; }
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
    public int LocationId { get; set; }
    private readonly IOptions<ConnectionStrings> strConnectionString;
    /// <summary>
    /// The connection settings this page uses come from configuration, not from the injected
    /// options.
    /// </summary>
    public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        strConnectionString = getconnectionstring(configuration);
        ScreenName = SetScreenTitle(CommonScreenId.Master.FirstAidMaster, strConnectionString);
        hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
    }

    public CommonFirstAidMaster CommonFirstAid
    {
        get
        {
            CommonFirstAidMaster _CommonMaster = new CommonFirstAidMaster(strConnectionString);
            return _CommonMaster;
        }
    }

    public async Task OnGet()
    {
        try
        {
            DepartmentList = await CommonFirstAid.GetDepartmentList();
            LocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
    }

    /// <summary>
    /// Id is left at 0, so the helper inserts rather than updates.
    /// </summary>
    public async Task<IActionResult> OnPost()
    {
        try
        {
            // The custodian is kept only when the employee code field was posted non-null;
            // otherwise 0 is sent.
            FirstAidMaster firstAidMaster = new FirstAidMaster
            {
                Code = Code,
                Title = Name,
                OrganizationDepartmentId = DepartmentId,
                CustodianEmployeeId = EmployeeCode != null ? CustodianEmployeeId : 0
            };
            var validationResult = await CommonFirstAid.CreateAndUpdateFirstAidDetails(firstAidMaster);
            // On "1" the message goes into TempData and the browser is redirected, so the message
            // survives the redirect and a refresh does not repost the form.
            if (validationResult["Id"] == "1")
            {
                TempData["Message"] = validationResult["TempData"];
                return RedirectToPage("./Create", new { hdnNavId });
            }
            else if (validationResult["Id"] == "2")
            {
                TempData["ErrorMessage"] = validationResult["TempData"];
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Error in Adding Data";
        }
        // Reached on failure. The dropdown and location are not posted back, so they are reloaded
        // before the page renders again.
        DepartmentList = await CommonFirstAid.GetDepartmentList();
        LocationId = SessionHelper.SecuritySession.UserProfile.LocationId;
        return Page();
    }

    /// <summary>
    /// Handler for the page's employee lookup; returns the matching employee, or JSON null when
    /// none is found or the lookup throws.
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
