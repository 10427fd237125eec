/*
 * Edits or deletes one health library sub-category whose id travels in the URL in encoded form.
 * GET decodes the id, loads the matching record through GetSubCategoryMasterList, copies its
 * fields into the bound properties, and keeps the code in TempData for the delete audit entry.
 * POST decodes the bound Id and checks edit permission and validation. It will not mark a record
 * obsolete while it is referred to elsewhere, and it saves through
 * SubCategoryMasterCreateOrUpdate. Delete goes through CommonUtilityDB.DeleteRecord. Success sends
 * the user to Create; failures redirect back here with the id encoded again, so each handler
 * decodes before use and encodes before redirecting.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.SubCategoryMaster
{
    public class UpdateModel : MasterPageModel

    {

        /// <summary>
        /// Settings from getconnectionstring, shared by every database helper the handlers create.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string? ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [Required]
        [BindProperty]
        public string? Code { get; set; }
        [Required]
        [BindProperty]
        public string? Description { get; set; }

        [Required]
        [BindProperty]
        public int ddlHealthLibraryCategoryId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem>? ddlHealthLibraryCategory { get; set; }
        /// <summary>
        /// Kept as a string because it arrives encoded; OnPost decodes it in place before
        /// converting it to a number.
        /// </summary>
        [Required]
        [BindProperty]
        public string? Id { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Errors are only logged; a failure before GetPermission leaves AllowEdit and
            // AllowDelete false, so both save and delete are refused.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.SupportScreenId.HealthLibrary.SubCategoryMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.HealthLibrary.SubCategoryMaster, BaseFrameworkBE.PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.HealthLibrary.SubCategoryMaster, BaseFrameworkBE.PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The drop-down loads before the record, so it is filled even when the id is empty.
        /// </summary>
        public async Task<IActionResult> OnGet(string id)
        {
            try
            {
                await BindddlHealthLibraryCategory();
                id = LordeFen.Core.Common.Common.Decode(id);
                // An id that decodes to an empty string skips loading and shows the form with
                // default values.
                if (id != "")
                {
                    HealthLibraryDB _HealthLibraryDB = new HealthLibraryDB(strConnectionString);
                    HealthLibraryMaster HealthLibraryMaster = new HealthLibraryMaster();
                    // A decoded id that is not a number makes int.Parse throw. A record that is
                    // not found leaves FirstOrDefault returning null, so reading Code throws. Both
                    // reach the catch and redirect to the index with Record Not Found.
                    HealthLibraryMaster.Id = int.Parse(id);
                    HealthLibraryMaster.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    var GetTypeList = await _HealthLibraryDB.GetSubCategoryMasterList(HealthLibraryMaster);
                    HealthLibraryMaster = GetTypeList.FirstOrDefault();
                    Code = HealthLibraryMaster.Code;
                    Description = HealthLibraryMaster.Title;
                    ddlHealthLibraryCategoryId = HealthLibraryMaster.HealthLibraryCategoryId;
                    Id = HealthLibraryMaster.Id.ToString();
                    IsObsolete = HealthLibraryMaster.IsObsolete;
                    // TempData carries the code to the later delete request, where it goes into
                    // the audit entry.
                    TempData["Code"] = Code;
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./index");
            }
            return Page();

        }

        /// <summary>
        /// The Id parameter shadows the bound property. It is decoded in place, then encoded again
        /// for every redirect back to this page.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // The permission check comes after decoding so its redirect can re-encode the
                // plain id.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Permission Denied";
                    return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                }
                CommonUtilityDB _commonUtilityDB = new CommonUtilityDB(strConnectionString);
                int result = 0;
                // Deletion is keyed by organisation, numeric id and table name, and the returned
                // code selects the outcome below.
                result = await _commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "sHealth.tHealthLibrarySubCategoryMaster");

                // 1 means deleted, 0 a deletion error, and -101 a record still referred to
                // elsewhere. Any other value sets no message and falls through to the redirect.
                switch (result)
                {
                    case 1:
                        {
                            // The audit detail combines the decoded id with the code kept in
                            // TempData by GET; for example, id 12 with code ABC gives
                            // Id-12,Code-ABC.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SupportScreenId.HealthLibrary.SubCategoryMaster, "Delete", 0, "Id-" + Id + ",Code-" + TempData["Code"], 3, 2023, false, false, null);
                            TempData["Message"] = "Deleted Successfully";
                            // After a delete the user goes to the Create page, since the record is
                            // gone and cannot be shown again.
                            return RedirectToPage("./Create");
                        }
                    case 0:
                        TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            await BindddlHealthLibraryCategory();
            string id = LordeFen.Core.Common.Common.Encode(Id.ToString());
            // Every unsuccessful delete, including one that threw, lands back on this page with
            // the id re-encoded.
            return RedirectToPage("./Update", "", new { Id = id });
        }
        public async Task<IActionResult> OnPost()
        {
            // Decoding comes before the permission and validation checks so their redirects can
            // re-encode the plain id. This step sits outside the try block.
            Id = LordeFen.Core.Common.Common.Decode(Id);
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
            }
            // Invalid input redirects instead of rendering, so the message travels through
            // TempData and GET reloads the form from the database.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
            }
            try
            {
                int IsUpdate = 0;
                HealthLibraryMaster HealthLibraryMaster = new HealthLibraryMaster();
                if (ModelState.IsValid)
                {
                    // An empty Id falls back to 0, which sends the record down the create branch
                    // below.
                    if (!String.IsNullOrEmpty(Id))
                    {
                        HealthLibraryMaster.Id = Convert.ToInt32(Id);
                    }
                    else
                    {
                        HealthLibraryMaster.Id = 0;
                    }
                    HealthLibraryMaster.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    HealthLibraryMaster.Title = Description;
                    HealthLibraryMaster.HealthLibraryCategoryId = ddlHealthLibraryCategoryId;
                    HealthLibraryMaster.Code = Code;
                    HealthLibraryMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                    HealthLibraryMaster.IsObsolete = IsObsolete;
                    // Only a change to obsolete is checked, and nothing is saved if
                    // IsReferedInTransaction finds the row referenced. Convert.ToInt32 on an empty
                    // Id throws here, and the catch reports it as an update error.
                    if (IsObsolete)
                    {
                        var isref = await IsReferedInTransaction(Convert.ToInt32(Id));
                        if (isref)
                        {
                            TempData["ErrorMessage"] = "Referred record can not be InActive";
                            return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                        }
                    }

                    int AddSubCategoryMasterDetails = 0;
                    HealthLibraryDB _HealthLibraryDB = new HealthLibraryDB(strConnectionString);

                    // Both branches call the same SubCategoryMasterCreateOrUpdate. Only the
                    // non-zero branch sets IsUpdate, which selects the Updated and Error On
                    // Updation messages.
                    if (HealthLibraryMaster.Id == 0)
                    {
                        var resultAdd = await _HealthLibraryDB.SubCategoryMasterCreateOrUpdate(HealthLibraryMaster);
                        AddSubCategoryMasterDetails = (int)resultAdd;
                    }
                    else
                    {
                        HealthLibraryMaster.Id = Convert.ToInt32(Id);
                        var resultAdd = await _HealthLibraryDB.SubCategoryMasterCreateOrUpdate(HealthLibraryMaster);
                        AddSubCategoryMasterDetails = (int)resultAdd;
                        IsUpdate = 1;
                    }
                    // A positive save result is audited under the Update action and followed by a
                    // redirect to Create. -103 maps to a duplicate title and -102 to a duplicate
                    // code.
                    if (AddSubCategoryMasterDetails > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SupportScreenId.HealthLibrary.SubCategoryMaster, "Update", 0, "Code-" + Code, 3, 2023, false, false, null);
                        if (IsUpdate == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            return RedirectToPage("./Create");
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                            return RedirectToPage("./Create");
                        }
                    }
                    else
                    {
                        if (AddSubCategoryMasterDetails == -103)
                        {
                            TempData["ErrorMessage"] = "Title already exist";
                        }
                        else if (AddSubCategoryMasterDetails == -102)
                        {
                            TempData["ErrorMessage"] = "Code Already Exists";
                        }
                        else
                        {
                            if (IsUpdate == 0)
                                TempData["ErrorMessage"] = "Error On Creation";
                            else
                                TempData["ErrorMessage"] = "Error On Updation";
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported as an update error, and the user is sent back
                // to this page with the id encoded again.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Updation";
            }
            await BindddlHealthLibraryCategory();
            return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
        }

        /// <summary>
        /// Asks CheckForReferalIntigrity whether this sub-category row is referred to elsewhere,
        /// without asking for screen names. It has no catch, so errors propagate to OnPost's
        /// handler.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB _commonUtilityDB = new CommonUtilityDB(strConnectionString);
            CommonUtility _objCommon = new CommonUtility();
            _objCommon.TableEnumValue = TableEnum.sHealth_tHealthLibrarySubCategoryMaster;
            _objCommon.IsScreenNameReturn = false;
            _objCommon.TableRowId = Convert.ToInt32(tableRowId);
            var response = await _commonUtilityDB.CheckForReferalIntigrity(_objCommon);
            return response;

        }
        /// <summary>
        /// Builds the drop-down as the create and index pages do; a null or empty list leaves
        /// ddlHealthLibraryCategory unset.
        /// </summary>
        private async Task BindddlHealthLibraryCategory()
        {
            try
            {

                HealthLibraryDB _HealthLibraryDB = new HealthLibraryDB(strConnectionString);
                HealthLibraryMaster HealthLibraryMaster = new HealthLibraryMaster();
                HealthLibraryMaster.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                var HealthLibraryCategoryList = await _HealthLibraryDB.GetHealthLibraryCategoryMasterListForOPD(HealthLibraryMaster);
                if (HealthLibraryCategoryList != null && HealthLibraryCategoryList.Count > 0)
                {
                    List<SelectListItem> includeDD = new List<SelectListItem>();
                    foreach (HealthLibraryListOut master in HealthLibraryCategoryList)
                    {
                        includeDD.Add(new SelectListItem { Text = master.Title, Value = master.Id.ToString() });
                    }
                    ddlHealthLibraryCategory = includeDD;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }
    }
}
