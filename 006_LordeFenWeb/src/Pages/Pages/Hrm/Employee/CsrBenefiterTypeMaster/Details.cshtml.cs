/*
 * Lists CSR benefiter type records filtered by code, title and main type within the user's
 * organisation and location. GET and POST both run the same search. A first visit searches with
 * empty filters, and a posted filter form searches with the bound values. Each search also reloads
 * the main-type dropdown for the filter form.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterTypeMaster;

using CsrBenefiterTypeMaster = LordeFen.Core.Business.Hrm.EmployeeBE.CsrBenefiterTypeMaster;

public class IndexModel : MasterPageModel
{
    private readonly IOptions<ConnectionStrings> strConnectionString;
    public string ScreenName { get; set; }
    public bool AllowEdit { get; set; }
    [BindProperty]
    public int? hdnNavId { get; private set; }
    [BindProperty]
    public string Title { get; set; }
    [BindProperty]
    public string Code { get; set; }
    [BindProperty]
    public int OtherTypeId { get; set; }
    [BindProperty]
    public List<SelectListItem> ddlMainType { get; set; }
    [BindProperty]
    public List<CsrBenefiterTypeMaster> csrBenefiterTypeMasterList { get; set; }
    /// <summary>
    /// Any failure in this block is logged, and the page is still built with whatever values were
    /// set before the failure.
    /// </summary>
    public IndexModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        try
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.CsrBenefiterTypeMaster, strConnectionString);
            var (AllowEdit, _, _) = _Common.GetPermission();
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            this.AllowEdit = AllowEdit;
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
    }
    public CsrBenefiterTypeMasterDB CsrBenefiterTypeMasterDB { get { return new CsrBenefiterTypeMasterDB(strConnectionString); } }
    public CommonCsrBenefiterTypeMastercs _Common => new CommonCsrBenefiterTypeMastercs(strConnectionString);
    /// <summary>
    /// The first load has no bound filters, so the search runs with empty code and title and
    /// OtherTypeId 0.
    /// </summary>
    public async Task OnGet()
    {
        try
        {
            await OnSearchClick();
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
    }
    /// <summary>
    /// Bound filter values from the posted form are used here.
    /// </summary>
    public async Task OnPost()
    {
        try
        {
            await OnSearchClick();
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }

    }
    /// <summary>
    /// Errors are caught here as well as in the callers. A failed search leaves the list null, and
    /// if the failure comes from the list query, the dropdown is not reloaded either.
    /// </summary>
    private async Task OnSearchClick()
    {
        try
        {
            CsrBenefiterTypeMaster CsrBenefiterTypeMasterBE = new CsrBenefiterTypeMaster();
            CsrBenefiterTypeMasterBE.OrgId = (short)SecuritySession.UserProfile.OrgId;
            // Null filters become empty strings before they reach the database call.
            CsrBenefiterTypeMasterBE.Code = Code ?? "";
            CsrBenefiterTypeMasterBE.Title = Title ?? "";
            // An unselected main type binds as 0.
            CsrBenefiterTypeMasterBE.OtherTypeId = OtherTypeId;
            // Organisation and location come from the session, not the form, so results stay
            // within the user's scope.
            CsrBenefiterTypeMasterBE.Subloacation = SecuritySession.UserProfile.LocationId;
            csrBenefiterTypeMasterList = await CsrBenefiterTypeMasterDB.GetCsrBenefiterTypeMasterDetail(CsrBenefiterTypeMasterBE);
            // The dropdown is loaded only after the list query succeeds.
            ddlMainType = await _Common.DropDownMainType();
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
    }
}
