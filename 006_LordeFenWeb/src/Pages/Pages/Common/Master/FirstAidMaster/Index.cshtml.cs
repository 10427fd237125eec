/*
 * Serves the first-aid record search page. The constructor sets the screen title, the navigation
 * id and the AllowCreate permission. OnGet and OnPost both run the same search from the bound
 * search fields and refill the department dropdown, so posting the form just reruns the search and
 * renders the results.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Common.Master.FirstAidMaster;

using FirstAidMaster = LordeFen.Core.Application.MasterBE.FirstAidMaster;

public class IndexModel : MasterPageModel
{
    public string? ScreenName { get; set; }
    public bool AllowCreate { get; set; }
    [BindProperty]
    public int? hdnNavId { get; private set; }
    [BindProperty]
    public string? SearchCode { get; set; }
    [BindProperty]
    public string? SearchName { get; set; }
    [BindProperty]
    public int SearchDepartmentId { get; set; }
    public List<SelectListItem>? DepartmentList { get; set; }

    [BindProperty]
    public List<FirstAidMaster>? FirstAidMasterList { get; set; }

    private readonly IOptions<ConnectionStrings> strConnectionString;
    public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        strConnectionString = getconnectionstring(configuration);
        ScreenName = SetScreenTitle(CommonScreenId.Master.FirstAidMaster, strConnectionString);
        hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        GetPermission(); // Check permission of create button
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
    /// Computed once per request, from the constructor.
    /// </summary>
    public void GetPermission()
    {
        AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.FirstAidMaster, PermissionType.Create);
    }

    public async Task OnGet()
    {
        try
        {
            DepartmentList = await CommonFirstAid.GetDepartmentList();
            await GetFirstAidMasterList();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
    }

    /// <summary>
    /// A search failure is logged, and the page still renders with the dropdown reloaded.
    /// </summary>
    public async Task<IActionResult> OnPost()
    {
        try
        {
            await GetFirstAidMasterList();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        DepartmentList = await CommonFirstAid.GetDepartmentList();
        return Page();
    }

    /// <summary>
    /// Null search fields become empty strings and an unset department stays 0 before the filter is
    /// sent. Organization and location are added by the helper from the session.
    /// </summary>
    private async Task GetFirstAidMasterList()
    {
        FirstAidMaster firstAidMaster = new FirstAidMaster
        {
            Code = SearchCode != null ? SearchCode : "",
            Title = SearchName != null ? SearchName : "",
            OrganizationDepartmentId = SearchDepartmentId
        };
        FirstAidMasterList = await CommonFirstAid.GetFirstAidMasterList(firstAidMaster);
        // Reloads the dropdown here as well, so any caller of this method gets it filled.
        DepartmentList = await CommonFirstAid.GetDepartmentList();
    }
}
