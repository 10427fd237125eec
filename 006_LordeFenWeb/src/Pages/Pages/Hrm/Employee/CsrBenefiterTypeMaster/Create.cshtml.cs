/*
 * Backs the create form for a CSR benefiter type. The constructor reads the screen title, the
 * navigation id from the query string and the create permission. OnGet fills the main-type
 * dropdown. OnPost checks the permission and model validation, then builds an entity with Id left
 * at 0 so the shared CreateUpdateValidation takes its create path. On success it redirects back to
 * this page so the TempData message shows on a fresh GET. On failure it re-renders the form with
 * the error.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using LordeFen.Infrastructure.Helper;
using System.ComponentModel.DataAnnotations;
using static LordeFen.Core.Common.Common;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterTypeMaster;

using CsrBenefiterTypeMaster = LordeFen.Core.Business.Hrm.EmployeeBE.CsrBenefiterTypeMaster;

public class CreateModel : MasterPageModel
{
    private readonly IOptions<ConnectionStrings> strConnectionString;
    public string ScreenName { get; set; }
    public bool AllowCreate { get; set; }

    /// <summary>
    /// Navigation id read from the query string and carried into redirects, so the next request's
    /// constructor can read it again.
    /// </summary>
    [BindProperty]
    public int? hdnNavId { get; private set; }

    /// <summary>
    /// Required fields make ModelState invalid when missing, which OnPost checks before saving.
    /// </summary>
    [BindProperty, Required]
    public string Title { get; set; }

    [BindProperty, Required]
    public string Code { get; set; }

    [BindProperty, Required]
    public int OtherTypeId { get; set; }

    [BindProperty]
    public bool IndividualWithUID { get; set; }

    [BindProperty]
    public string OtherLabel { get; set; }
    public List<SelectListItem> ddlMainType { get; set; }

    public CreateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        try
        {
            // If any step in this block throws, later steps are skipped. For example, if reading
            // hdnNavId fails, AllowCreate keeps its default of false and OnPost will refuse to
            // save.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.CsrBenefiterTypeMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            // Only the first tuple element, the create flag, is used here.
            var (AllowCreate, _, _) = _Common.GetPermission();
            this.AllowCreate = AllowCreate;
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
    }

    /// <summary>
    /// Each access creates a new helper from the connection options set in the constructor.
    /// </summary>
    public CommonCsrBenefiterTypeMastercs _Common => new CommonCsrBenefiterTypeMastercs(strConnectionString);

    public CsrBenefiterTypeMasterDB CsrBenefiterTypeMasterDB { get { return new CsrBenefiterTypeMasterDB(strConnectionString); } }

    /// <summary>
    /// The dropdown is not a posted value, so it has to be loaded on every request that renders the
    /// page.
    /// </summary>
    public async Task OnGet()
    {
        ddlMainType = await _Common.DropDownMainType();
    }

    public async Task<ActionResult> OnPost()
    {
        // The dropdown is reloaded before returning Page() so the form still shows its options
        // when the save is refused.
        if (!AllowCreate)
        {
            TempData["ErrorMessage"] = "You do not have permission to create records";
            ddlMainType = await _Common.DropDownMainType();
            return Page();
        }
        try
        {
            // This return skips the dropdown reload at the end of the method.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                return Page();
            }

            // Id is not set, so it stays 0, and CreateUpdateValidation treats the entity as new.
            CsrBenefiterTypeMaster CsrBenefiterTypeMasterBE = new CsrBenefiterTypeMaster();
            CsrBenefiterTypeMasterBE.OrgId = (short)SecuritySession.UserProfile.OrgId;
            CsrBenefiterTypeMasterBE.Code = Code;
            CsrBenefiterTypeMasterBE.Title = Title;
            CsrBenefiterTypeMasterBE.OtherTypeId = OtherTypeId;
            CsrBenefiterTypeMasterBE.CreatedUserId = SecuritySession.UserProfile.UserId;
            CsrBenefiterTypeMasterBE.Subloacation = SecuritySession.UserProfile.LocationId;
            CsrBenefiterTypeMasterBE.IndividualWithUID = IndividualWithUID;
            // A null OtherLabel is stored as an empty string.
            CsrBenefiterTypeMasterBE.OtherLabel = OtherLabel ?? "";

            // The result dictionary always has "Id" and "TempData" keys. "1" means saved and "2"
            // means a reported failure.
            var result = await _Common.CreateUpdateValidation(CsrBenefiterTypeMasterBE);
            if (result["Id"] == "1")
            {
                TempData["Message"] = result["TempData"];
                // Redirecting after a successful post gives a fresh GET, so a browser refresh does
                // not resubmit the form. The message travels in TempData.
                return RedirectToPage("./Create", new
                {
                    hdnNavId = hdnNavId,
                });
            }
            else if (result["Id"] == "2")
            {
                TempData["ErrorMessage"] = result["TempData"];
            }
            else
            {
                TempData["ErrorMessage"] = result["TempData"];
            }

        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
        // Failed saves and caught exceptions both reach this point. The dropdown is reloaded so
        // the re-rendered form keeps its options.
        ddlMainType = await _Common.DropDownMainType();
        return Page();
    }
}
