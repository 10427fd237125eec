/*
 * Edits or deletes one CSR benefiter type record. OnGet reads an encoded id from the query string
 * and loads the record into the bound properties. OnPost checks the edit permission, validation
 * and, when the record is being made obsolete, whether it is referenced elsewhere, then saves
 * through the shared CreateUpdateValidation using the update path. OnPostDelete calls the generic
 * delete routine and clears related cache entries. Every outcome redirects: success goes to
 * Create, and failure goes back to Update with the id encoded again, so the message shows on a
 * fresh GET.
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
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterTypeMaster;

using CsrBenefiterTypeMaster = LordeFen.Core.Business.Hrm.EmployeeBE.CsrBenefiterTypeMaster;
using ActionTypes = LordeFen.Core.Framework.BaseFrameworkBE.AuditActivityType;
using Common = LordeFen.Core.Common.Common;

public class UpdateModel : MasterPageModel
{
    private readonly IOptions<ConnectionStrings> strConnectionString;
    public readonly IConfiguration Configuration;
    public string ScreenName { get; set; }
    public bool AllowEdit { get; set; }
    public bool AllowDelete { get; set; }
    [BindProperty]
    public int? hdnNavId { get; private set; }
    /// <summary>
    /// Record id bound from the form on post and set from the decoded query value on get. It is
    /// what every redirect re-encodes.
    /// </summary>
    [BindProperty]
    public int CrcBenefiterTypeMasterId { get; set; }
    [BindProperty]
    public string Title { get; set; }
    [BindProperty]
    public string Code { get; set; }
    [BindProperty]
    public bool IsObsolete { get; set; }
    [BindProperty]
    public bool IndividualWithUID { get; set; }
    [BindProperty]
    public string OtherLabel { get; set; }
    [BindProperty]
    public int OtherTypeId { get; set; }
    [BindProperty]
    public List<SelectListItem> ddlMainType { get; set; }

    [BindProperty]
    public List<CsrBenefiterTypeMaster> csrBenefiterTypeMasterList { get; set; }

    /// <summary>
    /// Holds the result dictionary from CreateUpdateValidation during OnPost.
    /// </summary>
    private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
    /// <summary>
    /// If any step throws, later steps are skipped. For example, if reading hdnNavId fails,
    /// AllowEdit and AllowDelete keep their default of false, and both post handlers will refuse to
    /// act.
    /// </summary>
    public UpdateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        try
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.CsrBenefiterTypeMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // The first tuple element, the create flag, is discarded. Only the edit and delete
            // flags are kept.
            var (_, AllowEdit, AllowDelete) = _Common.GetPermission();
            this.AllowEdit = AllowEdit;
            this.AllowDelete = AllowDelete;
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
    }

    public CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);

    /// <summary>
    /// A new utility DB object is created on each access and is used only by the delete handler.
    /// </summary>
    public CommonUtilityDB commonUtilityDB { get { return new CommonUtilityDB(strConnectionString); } }
    public CsrBenefiterTypeMasterDB CsrBenefiterTypeMasterDB { get { return new CsrBenefiterTypeMasterDB(strConnectionString); } }

    public CommonCsrBenefiterTypeMastercs _Common => new CommonCsrBenefiterTypeMastercs(strConnectionString);

    /// <summary>
    /// The parameter name must match the query key used in every redirect that returns to this
    /// page.
    /// </summary>
    public async Task<IActionResult> OnGet(string csrbenefitertypemasterid)
    {
        try
        {
            // If the decoded value is not a valid integer, int.Parse throws. The catch then sends
            // the user to Index with "Record Not Found".
            csrbenefitertypemasterid = LordeFen.Core.Common.Common.Decode(csrbenefitertypemasterid);
            // An id of 0 or less skips loading, and the page renders with empty fields.
            if (int.Parse(csrbenefitertypemasterid) > 0)
            {
                CsrBenefiterTypeMaster CsrBenefiterTypeMasterBE = new CsrBenefiterTypeMaster();
                CrcBenefiterTypeMasterId = Convert.ToInt32(csrbenefitertypemasterid);
                CsrBenefiterTypeMasterBE.OrgId = (short)SecuritySession.UserProfile.OrgId;
                CsrBenefiterTypeMasterBE.Id = Convert.ToInt32(csrbenefitertypemasterid);
                CsrBenefiterTypeMasterBE.Code = Code ?? "";
                CsrBenefiterTypeMasterBE.Title = Title ?? "";
                CsrBenefiterTypeMasterBE.OtherTypeId = OtherTypeId;
                CsrBenefiterTypeMasterBE.Subloacation = SecuritySession.UserProfile.LocationId;
                // IsObsolete is set to true on the lookup entity before the detail query. This is
                // fixed, not taken from the form.
                CsrBenefiterTypeMasterBE.IsObsolete = true;
                CsrBenefiterTypeMasterBE.IndividualWithUID = IndividualWithUID;
                CsrBenefiterTypeMasterBE.OtherLabel = OtherLabel ?? "";

                csrBenefiterTypeMasterList = await CsrBenefiterTypeMasterDB.GetCsrBenefiterTypeMasterDetail(CsrBenefiterTypeMasterBE);
                // Each returned row overwrites the bound fields, so if several rows come back, the
                // last one wins. An empty list leaves the fields unset. A null list makes foreach
                // throw, which leads to the "Record Not Found" redirect.
                foreach (var data in csrBenefiterTypeMasterList)
                {
                    CrcBenefiterTypeMasterId = data.Id;
                    Code = data.Code;
                    Title = data.Title;
                    OtherTypeId = data.OtherTypeId;
                    IsObsolete = data.IsObsolete;
                    IndividualWithUID = data.IndividualWithUID;
                    OtherLabel = data.OtherLabel;
                }
            }
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
            TempData["ErrorMessage"] = "Record Not Found";
            return RedirectToPage("./Index", new
            {
                hdnNavId = hdnNavId,
            });
        }
        // Reached only when no exception occurred, including the id ≤ 0 case.
        ddlMainType = await _Common.DropDownMainType();
        return Page();
    }

    /// <summary>
    /// Every path ends in a redirect, not Page(), so the form is always rebuilt by OnGet from
    /// stored data, not from the posted values.
    /// </summary>
    public async Task<ActionResult> OnPost()
    {
        // AllowEdit is read per request in the constructor, so the check cannot be bypassed by
        // posted data.
        if (!AllowEdit)
        {
            TempData["ErrorMessage"] = "You do not have permission to update this record";
            return RedirectToPage("./Update", new
            {
                csrbenefitertypemasterid = LordeFen.Core.Common.Common.Encode(CrcBenefiterTypeMasterId.ToString()),
                hdnNavId = hdnNavId,
            });
        }
        try
        {
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                return RedirectToPage("./Update", new
                {
                    csrbenefitertypemasterid = LordeFen.Core.Common.Common.Encode(CrcBenefiterTypeMasterId.ToString()),
                    hdnNavId = hdnNavId,
                });
            }

            // A fresh entity is built from the bound fields, not from what OnGet loaded.
            CsrBenefiterTypeMaster CrsBenefiterMasterEntities = new CsrBenefiterTypeMaster();

            // A positive Id routes CreateUpdateValidation to its update branch, with the "Updated
            // Successfully" message and an Update audit action.
            CrsBenefiterMasterEntities.Id = CrcBenefiterTypeMasterId;
            CrsBenefiterMasterEntities.OrgId = (short)SecuritySession.UserProfile.OrgId;
            CrsBenefiterMasterEntities.Code = Code;
            CrsBenefiterMasterEntities.Title = Title;
            CrsBenefiterMasterEntities.IsObsolete = IsObsolete;
            CrsBenefiterMasterEntities.IndividualWithUID = IndividualWithUID;
            CrsBenefiterMasterEntities.OtherLabel = OtherLabel ?? "";
            CrsBenefiterMasterEntities.CreatedUserId = SecuritySession.UserProfile.UserId;
            CrsBenefiterMasterEntities.UpdatedUserId = Convert.ToBoolean(SecuritySession.UserProfile.UserId);
            CrsBenefiterMasterEntities.OtherTypeId = OtherTypeId;
            CrsBenefiterMasterEntities.Subloacation = SecuritySession.UserProfile.LocationId;

            bool IsReference = false;
            // The reference check runs only when the record is being marked obsolete. Saving it as
            // active skips this query.
            if (IsObsolete)
            {
                // A positive result blocks the save, and the user is sent back to the edit form
                // with an error.
                IsReference = await commonFunction.IsReferedInTransaction(Convert.ToInt32(CrcBenefiterTypeMasterId), TableEnum.sHrm_tCsrBenefiterTypeMaster, true);
                if (IsReference)
                {
                    TempData["ErrorMessage"] = "Referred Record Cannot Be InActive";
                    return RedirectToPage("./Update", new
                    {
                        csrbenefitertypemasterid = LordeFen.Core.Common.Common.Encode(CrcBenefiterTypeMasterId.ToString()),
                        hdnNavId = hdnNavId,
                    });
                }
            }

            // The dictionary's "Id" is "1" for success and "2" for any reported failure, with the
            // message in "TempData".
            keyValuePairs = await _Common.CreateUpdateValidation(CrsBenefiterMasterEntities);
            if (keyValuePairs["Id"] == "1")
            {
                TempData["Message"] = keyValuePairs["TempData"];
                // A successful update goes to the Create page, not back to this record.
                return RedirectToPage("./Create", new
                {
                    hdnNavId = hdnNavId,
                });
            }
            else if (keyValuePairs["Id"] == "2")
            {
                // Failures fall through to the redirect at the end, which reloads this record with
                // the error shown.
                TempData["ErrorMessage"] = keyValuePairs["TempData"];
            }
            else
            {
                TempData["ErrorMessage"] = keyValuePairs["TempData"];
            }
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
        return RedirectToPage("./Update", new
        {
            csrbenefitertypemasterid = LordeFen.Core.Common.Common.Encode(CrcBenefiterTypeMasterId.ToString()),
            hdnNavId = hdnNavId,
        });
    }

    /// <summary>
    /// Named handler for the delete button. DeleteRecord returns 1 for a successful delete, 0 for a
    /// failed one, and -101 when the record is referenced.
    /// </summary>
    public async Task<IActionResult> OnPostDelete()
    {
        if (!AllowDelete)
        {
            TempData["ErrorMessage"] = "You do not have permission to delete this record";
            return RedirectToPage("./Update", new
            {
                csrbenefitertypemasterid = LordeFen.Core.Common.Common.Encode(CrcBenefiterTypeMasterId.ToString()),
                hdnNavId = hdnNavId,
            });
        }
        // The cache object is created before the try so it can be used in the success branch
        // below.
        LazyCache.IAppCache cache = new LazyCache.CachingService();
        try
        {
            // An id of 0 or less skips the delete entirely and falls through to the redirect with
            // no message.
            if (Convert.ToInt32(CrcBenefiterTypeMasterId) > 0)
            {
                CsrBenefiterTypeMaster CrsBenefiterMasterEntities = new CsrBenefiterTypeMaster();

                int Result = 0;
                // The table name is passed as a string to the shared delete routine, together with
                // the organisation id and the record id.
                Result = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt32(CrcBenefiterTypeMasterId), "sHrm.tCsrBenefiterTypeMaster");
                if (Result == 1)
                {
                    TempData["Message"] = "Deleted Successsfully";
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Hrm.CsrBenefiterTypeMaster, ActionTypes.Delete, CrsBenefiterMasterEntities.Id, "Id-" + CrcBenefiterTypeMasterId.ToString(), (int)ModuleId.Hrm, (int)ScreenId.EmployeeManagement);
                    }
                    // Same organisation-scoped keys that CreateUpdateValidation clears after a
                    // save.
                    cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "LoadOthertypeDropDownListNg");
                    cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "LoadOthertypeDropDownListOnOtherIdNg");
                    // This key has no organisation prefix, unlike the two above.
                    cache.Remove("DropDownMainType");
                    return RedirectToPage("./Create", new
                    {
                        hdnNavId = hdnNavId,
                    });
                }
                else if (Result == 0)
                {
                    // Result 0 is reported as a general deletion error.
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (Result == -101)
                {
                    // -101 means the record is referenced elsewhere. Any other non-1 value sets no
                    // message and just redirects back.
                    TempData["ErrorMessage"] = "Referred Record CanNot Be Deleted";
                }
            }
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
        ddlMainType = await _Common.DropDownMainType();
        // Failures and exceptions return to the same record through its re-encoded id, so OnGet
        // reloads it and shows any TempData message.
        return RedirectToPage("./Update", new
        {
            csrbenefitertypemasterid = LordeFen.Core.Common.Common.Encode(CrcBenefiterTypeMasterId.ToString()),
            hdnNavId = hdnNavId,
        });
    }

}
