/*
 * Lists the signed-in organization's visit purpose records, filtered by code, name, severity and
 * type, and exports the filtered list as a tab-separated file. All data work goes through
 * CommonVisitPurposeMaster. The constructor sets the create permission, a department dropdown and
 * hdnNavId from the query string. OnGet and OnPost run the same load, and the export handler
 * either returns the file or redirects back to Index with a message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.VisitPurposeMaster;

public class IndexModel : MasterPageModel
{
    private readonly IOptions<ConnectionStrings> strConnectionString;

    public string ScreenName { get; set; }
    public bool AllowCreate { get; set; }
    [BindProperty] public string SearchCode { get; set; }

    [BindProperty] public string SearchName { get; set; }

    [BindProperty] public int SeverityId { get; set; }
    public List<SelectListItem> SeverityList { get; set; }


    [BindProperty] public int TypeId { get; set; }
    public List<SelectListItem> TypeList { get; set; }

    [BindProperty] public List<VisitPurposeMaster> VisitPurposeList { get; set; }

    public int? hdnNavId { get; private set; }
    public List<SelectListItem> ddlDepatmentGroup { get; set; }
    public IConfiguration Configuration { get; }

    public IStringLocalizer<SharedResources> _localizer { get; set; }

    public CommonFunction commonFunction
    {
        get { return new CommonFunction(strConnectionString, Configuration); }
    }


    public IndexModel(IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString,
        IHttpContextAccessor httpContextAccessor, IConfiguration configuration) :
        base(httpContextAccessor, _strConnectionString)
    {
        strConnectionString = getconnectionstring(configuration);
        ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.VisitPurposeMaster, strConnectionString);

        // AllowCreate reflects the user's CanCreate permission for this task.
        GetPermission();

        // .Result waits synchronously on the async call inside the constructor.
        ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
        hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        Configuration = configuration;
        _localizer = localizer;
    }

    public CommonVisitPurposeMaster
        CommonVisitPurpose
    {
        get { return new CommonVisitPurposeMaster(strConnectionString); }
    }

    private void GetPermission()
    {
        AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.VisitPurposeMaster, PermissionType.CanCreate);
    }

    public async Task OnGet()
    {
        try
        {
            SeverityList = await CommonVisitPurpose.GetSeverityList();
            TypeList = await CommonVisitPurpose.GetTypeList();
            // Empty search boxes are sent as empty strings. On GET, BindProperty does not bind by
            // default, so the filters are empty and SeverityId and TypeId stay 0.
            var code = !string.IsNullOrEmpty(SearchCode) ? SearchCode.ToString() : "";
            var name = !string.IsNullOrEmpty(SearchName) ? SearchName.ToString() : "";
            VisitPurposeList = await CommonVisitPurpose.GetVisitPurposeMasterList(code, name, SeverityId, TypeId);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Error in Loading Data";
        }
    }

    /// <summary>
    /// Same load as OnGet, but with the search values bound from the posted form.
    /// </summary>
    public async Task OnPost()
    {
        try
        {
            SeverityList = await CommonVisitPurpose.GetSeverityList();
            TypeList = await CommonVisitPurpose.GetTypeList();
            var code = !string.IsNullOrEmpty(SearchCode) ? SearchCode.ToString() : "";
            var name = !string.IsNullOrEmpty(SearchName) ? SearchName.ToString() : "";
            VisitPurposeList = await CommonVisitPurpose.GetVisitPurposeMasterList(code, name, SeverityId, TypeId);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Error in Loading Data";
        }
    }

    public async Task<IActionResult> OnPostExportToExcel()
    {
        try
        {
            // The name includes DateTime.Now formatted in the current culture. The .xls extension
            // sits on tab-separated UTF-16 text sent as "application/text".
            var FileName = "VisitPurposeMasterList" + DateTime.Now.ToString() + ".xls";
            var code = !string.IsNullOrEmpty(SearchCode) ? SearchCode.ToString() : "";
            var name = !string.IsNullOrEmpty(SearchName) ? SearchName.ToString() : "";
            var ds = await CommonVisitPurpose
                .GetFilteredCauseMasterList(code, name, SeverityId, TypeId);
            byte[]? Getbyte = null;
            // The file is built only when CheckDsIsNull returns true. Otherwise the user gets
            // "There is no Record" and a redirect.
            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
            {
                Getbyte = CommonVisitPurpose.GetByteData_FromDataSet_ForExport(ds);
                return File(Getbyte, "application/text", FileName);
            }
            else
                TempData["ErrorMessage"] = "There is no Record";
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Error in Export To Excel";
        }

        // Reached on no records or on error. The redirect drops the current filters, and TempData
        // carries the message to the list page.
        return RedirectToPage("./Index");
    }
}
