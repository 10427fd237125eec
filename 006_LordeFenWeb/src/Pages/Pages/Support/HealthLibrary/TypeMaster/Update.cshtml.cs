/*
 * Shows one type master record for editing and handles saving or deleting it. The record id
 * travels encoded in the URL and form. Each handler decodes it with Common.Decode and re-encodes
 * it for every redirect back to this page. OnGet loads the record and keeps its code in TempData
 * for the delete audit entry. OnPost validates the form, uses IsReferedInTransaction to block
 * marking a referenced record obsolete, and saves through HealthLibraryDB; OnPostDelete removes
 * the row through CommonUtilityDB. Edit and delete permissions are read in the constructor and
 * checked by the post handlers.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using System.ComponentModel.DataAnnotations;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.TypeMaster
{
    public class UpdateModel : MasterPageModel
    {
        #region "Declaration"
        /// <summary>
        /// Read from configuration in the constructor rather than taken from the injected options;
        /// shared by every database helper this page creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [Required]
        [BindProperty]
        public string Code { get; set; }

        [Required]
        [BindProperty]
        public string Description { get; set; }

        /// <summary>
        /// Holds the encoded id as posted; OnPost replaces it with the decoded value before any
        /// other use.
        /// </summary>
        [Required]
        [BindProperty]
        public string Id { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        #endregion

        #region "Constructor"
        /// <summary>
        /// Failures are logged and swallowed; AllowEdit and AllowDelete then remain false, so both
        /// post handlers deny their action.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.HealthLibrary.TypeMaster, strConnectionString);
                GetPermission();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.HealthLibrary.TypeMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.HealthLibrary.TypeMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnGet(string id)
        {
            try
            {
                // An id that decodes to an empty string skips loading and renders the form with
                // empty fields.
                id = LordeFen.Core.Common.Common.Decode(id);
                if (id != "")
                {
                    HealthLibraryDB healthLibraryDB = new HealthLibraryDB(strConnectionString);
                    HealthLibraryMaster HealthLibraryMaster = new HealthLibraryMaster();
                    HealthLibraryMaster.Id = Convert.ToInt32(id);
                    HealthLibraryMaster.OrgId = Convert.ToInt16(SecuritySession.UserProfile.OrgId);
                    // The list query receives Id and OrgId as filter values and only the first row
                    // is used. When nothing comes back, FirstOrDefault gives null, the property
                    // reads below throw, and the catch redirects to the index with "Record Not
                    // Found".
                    List<HealthLibraryMaster> TypeMasters = (await healthLibraryDB.GetTypeMasterListForOPD(HealthLibraryMaster)).ToList();
                    HealthLibraryMaster = TypeMasters.FirstOrDefault();
                    Code = HealthLibraryMaster.Code;
                    Description = HealthLibraryMaster.Title;
                    Id = HealthLibraryMaster.Id.ToString();
                    IsObsolete = HealthLibraryMaster.IsObsolete;
                    // Kept in TempData so a later delete request can put the code into its audit
                    // text.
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

        public async Task<IActionResult> OnPostDelete(string Id)
        {
            try
            {
                // The posted value is encoded; it is decoded before the permission check so every
                // redirect below can re-encode the plain id.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Permission Denied";
                    return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                }
                int MethodResult = 0;
                CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
                // The switch maps 1 to success, -101 to a referenced-record message and 0 to a
                // deletion error. Any other value sets no message and falls through to the
                // redirect back to this page.
                MethodResult = await commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "sHealth.tHealthLibraryTypeMaster");
                switch (MethodResult)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                    case 1:
                        // TempData["Code"] is the value stored by OnGet; if it is no longer
                        // present, the concatenation leaves the code part of the audit text empty.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthLibrary.TypeMaster, "Delete", 0, "Id-" + Id + ",Code-" + TempData["Code"], 3, 2023, false, false, null);
                        TempData["Message"] = "Deleted Successfully";
                        // The record no longer exists, so the user goes to the create page instead
                        // of back to this one.
                        return RedirectToPage("./Create");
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
            return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
        }

        public async Task<IActionResult> OnPost()
        {
            // Decoded first so every redirect below, including the permission and validation ones,
            // can re-encode the plain id.
            Id = LordeFen.Core.Common.Common.Decode(Id);
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                // Redirecting instead of returning Page makes OnGet reload the stored values, so
                // the user's unsaved edits are discarded.
                return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
            }
            try
            {
                int IsUpdate = 0;
                HealthLibraryMaster HealthLibraryMaster = new HealthLibraryMaster();
                if (ModelState.IsValid)
                {
                    // An empty Id falls back to 0, which sends the save down the create branch
                    // below.
                    if (!string.IsNullOrEmpty(Id))
                    {
                        HealthLibraryMaster.Id = Convert.ToInt32(Id);
                    }
                    else
                    {
                        HealthLibraryMaster.Id = 0;
                    }
                    HealthLibraryMaster.OrgId = Convert.ToInt16(SecuritySession.UserProfile.OrgId);
                    HealthLibraryMaster.Title = Description;
                    HealthLibraryMaster.Code = Code;
                    HealthLibraryMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                    HealthLibraryMaster.IsObsolete = IsObsolete;
                    
                    var refer = false;
                    // Only a change to obsolete is checked; a record still referenced elsewhere
                    // may not be made inactive. An empty Id makes the conversion throw, and the
                    // catch reports an update error.
                    if (IsObsolete)
                    {
                        refer = await IsReferedInTransaction(Convert.ToInt32(Id));
                        if (refer)
                        {
                            TempData["ErrorMessage"] = "Referred record can not be InActive";
                            return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                        }

                    }
                    int MethodResult;
                    HealthLibraryDB healthLibraryDB = new HealthLibraryDB(strConnectionString);
                    // Both branches call the same save; a non-zero Id counts as an update and sets
                    // IsUpdate so the messages below say updated.
                    if (HealthLibraryMaster.Id == 0)
                    {
                        MethodResult = await healthLibraryDB.TypeMasterCreateOrUpdate(HealthLibraryMaster);
                    }
                    else
                    {
                        HealthLibraryMaster.Id = Convert.ToInt32(Id);
                        MethodResult = await healthLibraryDB.TypeMasterCreateOrUpdate(HealthLibraryMaster);
                        IsUpdate = 1;
                    }

                    // Example: a save returning -102 sets "Code Already Exists", and the final
                    // redirect reloads the stored record, so the conflicting code the user typed
                    // is not shown again.
                    if (MethodResult > 0)
                    {
                        // The audit action is recorded as "Update" on both the create and update
                        // branches.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthLibrary.TypeMaster, "Update", 0, "Code-" + Code, 3, 2023, false, false, null);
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
                    else if (MethodResult == -103)
                    {
                        TempData["ErrorMessage"] = "Title already exist";
                    }
                    else if (MethodResult == -102)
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
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Updation";
            }
            // Every path that does not succeed ends here, redirecting to this page with the id
            // encoded again so OnGet reloads the record.
            return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
        }

        /// <summary>
        /// This function check the transactional referral integrity
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            // Describes the row to check by its table enum value and id. IsScreenNameReturn is
            // false, so only the yes or no answer is asked for; true means the row is referenced
            // and OnPost refuses to mark it obsolete.
            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
            CommonUtility commonUtility = new CommonUtility();
            commonUtility.TableEnumValue = TableEnum.sHealth_tHealthLibraryTypeMaster;
            commonUtility.IsScreenNameReturn = false;
            commonUtility.TableRowId = Convert.ToInt32(tableRowId);

            bool refer;

            refer = await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
            return refer;
        }
    }
}
