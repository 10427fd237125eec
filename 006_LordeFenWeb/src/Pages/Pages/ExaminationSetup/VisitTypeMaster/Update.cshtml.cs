/*
 * Backs the edit screen for one visit type, reached with an encoded id. OnGet decodes the id and
 * loads the record, and OnPost saves changes when the user may edit. OnPostDelete removes the
 * record when the user may delete it and its stored OrgId is not 1. Permissions are recomputed in
 * the constructor on every request. Both POST handlers redirect back here with the id encoded
 * again, so results reach the user only through TempData.
 */
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.VisitTypeMaster
{
    #region USING DIRETIVES
    using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using LordeFen.Core;
    using LordeFen.Core.Common;
    using LordeFen.Core.Framework;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.SessionHelper;
    using Serilog;

    #endregion
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public VisitTypeMaster VisitType { get; set; }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.VisitTypeMaster, strConnectionString);
            // Because this runs in the constructor, AllowEdit and AllowDelete are reset from the
            // user's permissions alone on every request, including posts.
            GetPermission();
        }
        public CommonVisitTypeMaster CommonVisitType
        {
            get { return new CommonVisitTypeMaster(strConnectionString); }
        }
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.VisitTypeMaster, BaseFrameworkBE.PermissionType.EditDataInEditView);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.VisitTypeMaster, BaseFrameworkBE.PermissionType.DeleteDataInEditView);
        }

        public async Task OnGet(string id)
        {
            try
            {
                // The id arrives in the form produced by Common.Encode, as in the redirects below,
                // and is decoded before conversion to int.
                id = LordeFen.Core.Common.Common.Decode(id);
                VisitType = await CommonVisitType.GetVisitTypeMaster(Convert.ToInt32(id));
                // This flag affects only the current GET, because a delete post gets fresh
                // permissions and must check the stored OrgId again. If no row matched, VisitType
                // is null here, and the resulting exception is logged as a load error.
                if (VisitType.OrgId == 1)
                {
                    AllowDelete = false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
        }


        public async Task<IActionResult> OnPost()
        {
            VisitType.Code = VisitType.Code?.Trim();
            VisitType.Title = VisitType.Title?.Trim();

            if (string.IsNullOrWhiteSpace(VisitType.Code))
            {
                TempData["ErrorMessage"] = "Please Enter Code";
                ModelState.AddModelError("VisitType.Code", "Please Enter Code");
            }
            if (string.IsNullOrWhiteSpace(VisitType.Title))
            {
                TempData["ErrorMessage"] = "Please Enter Title";
                ModelState.AddModelError("VisitType.Title", "Please Enter Title");
            }

            // Without edit permission the save is skipped, but the handler still redirects.
            if (ModelState.IsValid && AllowEdit)
            {
                try
                {
                    IDictionary<string, string> result = null;
                    result = await CommonVisitType.SaveVisitTypeMasterDetails(VisitType);
                    if (result != null)
                    {
                        if (result["Id"].ToString() == "1")
                        {
                            TempData["Message"] = result["TempData"].ToString();
                        }
                        else if (result["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = result["TempData"].ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error in Updating Data";
                }

            }

            // The redirect drops ModelState, so validation errors reach the user only through the
            // TempData message. VisitType.Id is whatever value the form posted.
            return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(VisitType.Id.ToString()) });
        }

        public async Task<ActionResult> OnPostDelete()
        {
            try
            {
                // The record is re-read because the OrgId 1 restriction set in OnGet does not
                // survive to this request. If no row matches, the read returns null and the
                // resulting exception lands in the catch below.
                if (VisitType.Id > 0 && AllowDelete && (await CommonVisitType.GetVisitTypeMaster(VisitType.Id)).OrgId != 1)
                {
                    int result = 0;
                    result = await CommonVisitType.DeleteVisitTypeMaste(VisitType.Id);
                    if (result == 1)
                    {
                        TempData["Message"] = "Deleted Successfully";
                        // The record no longer exists, so the user is sent to the create page
                        // instead of back here.
                        return RedirectToPage("./Create");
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
                Log.Error(ex, ex.Message);
            }
            // Reached after a refused or failed delete, or after an exception that is only logged.
            // Codes other than 0 and -101 set no message.
            return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(VisitType.Id.ToString()) });
        }
    }
}
