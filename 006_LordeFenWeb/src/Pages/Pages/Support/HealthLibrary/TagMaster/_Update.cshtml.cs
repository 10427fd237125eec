/*
 * Edits or deletes one health library tag identified by an id that is encoded in the page URL.
 * OnGet decodes the id, loads the record for the session organization and fills the form, also
 * keeping the code in TempData for the delete audit entry. OnPost decodes the posted Id and checks
 * the edit permission and validation. It refuses to mark a referenced tag obsolete, using
 * IsReferedInTransaction, then saves through TagMasterCreateOrUpdate. OnPostDelete checks the
 * delete permission and removes the row through CommonUtilityDB.DeleteRecord. Failures redirect
 * back here with the id re-encoded, while successful saves and deletes go to the Create page.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Web;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.TagMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [Required]
        [BindProperty]
        public string Code { get; set; }
        [Required]
        [BindProperty]
        public string Description { get; set; }
        [Required]
        [BindProperty]
        public string Id { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }

        public LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // If anything here throws, it is only logged and AllowEdit and AllowDelete stay false,
            // so both post handlers answer "Permission Denied".
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.HealthLibrary.TagMaster, strConnectionString);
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
                AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.HealthLibrary.TagMaster, BaseFrameworkBE.PermissionType.Update);
                AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.HealthLibrary.TagMaster, BaseFrameworkBE.PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The route value arrives encoded. When Decode yields an empty string, no lookup is made
        /// and the page renders with empty fields.
        /// </summary>
        public async Task<IActionResult> OnGet(string id)
        {
            try
            {
                id = LordeFen.Core.Common.Common.Decode(id);
                if (id != "")
                {
                    LordeFen.Infrastructure.Business.Support.OtherDA.HealthLibraryDB HealthLibraryMasterDB = new LordeFen.Infrastructure.Business.Support.OtherDA.HealthLibraryDB(strConnectionString);
                    LordeFen.Core.Business.Support.OtherBE.HealthLibraryMaster HealthLibraryMaster = new LordeFen.Core.Business.Support.OtherBE.HealthLibraryMaster();

                    HealthLibraryMaster.Id = Convert.ToInt32(id);
                    HealthLibraryMaster.OrgId = Convert.ToInt16(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());
                    // The lookup reuses the list query, filtered by Id and organization, and takes
                    // the first row. If none comes back, the null makes the next line throw, which
                    // the catch reports as "Record Not Found" with a redirect to the index.
                    HealthLibraryMaster = (await HealthLibraryMasterDB.GetTagMasterList(HealthLibraryMaster)).FirstOrDefault();
                    Code = HealthLibraryMaster.Code;
                    Description = HealthLibraryMaster.Title;
                    Id = HealthLibraryMaster.Id.ToString();
                    IsObsolete = HealthLibraryMaster.IsObsolete;
                    // The code is kept in TempData so OnPostDelete can add it to the audit entry;
                    // if TempData no longer holds it, that part reads just "Code-".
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
        /// Runs for posts with the handler name Delete. The parameter Id shadows the bound
        /// property, so this method works only with the decoded parameter value.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // The id is decoded before the permission check so that the denial redirect can
                // encode it again for the URL.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Permission Denied";
                    return RedirectToPage("./Update", "", new { id = (LordeFen.Core.Common.Common.Encode(Id.ToString())) });
                }
                LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB objDB = new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);
                int d = 0;
                // The result is read as -101 for a row still referenced elsewhere, 1 for a deleted
                // row and 0 for a failure.
                d = await objDB.DeleteRecord(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "sHealth.tHealthLibraryTagMaster");
                // Any other result, for example 2, sets no message and falls through to the
                // redirect back to this page.
                if (d != -101)
                {
                    if (d == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (d == 1)
                    {
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId,
      (int)BaseFrameworkBE.SupportScreenId.HealthLibrary.TagMaster, "Delete", 0, "Id-" + Id + ",Code-" + TempData["Code"], 3, 2023);
                        TempData["Message"] = "Deleted Successfully";
                        // After a successful delete the record is gone, so the user is sent to the
                        // Create page instead of back here.
                        return RedirectToPage("./Create");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("./Update", "", new { id = (LordeFen.Core.Common.Common.Encode(Id.ToString())) });
        }
        public async Task<IActionResult> OnPost()
        {
            // Decoding first lets every redirect below encode the same id again.
            Id = LordeFen.Core.Common.Common.Decode(Id);
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                // Redirecting instead of returning Page() goes back through OnGet, so the form is
                // reloaded from the database and unsaved edits are not shown.
                return RedirectToPage("./Update", new { id = (LordeFen.Core.Common.Common.Encode(Id.ToString())) });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return RedirectToPage("./Update", new { id = (LordeFen.Core.Common.Common.Encode(Id.ToString())) });
            }
            try
            {
                int IsUpdate = 0;
                var HealthLibraryMaster = new LordeFen.Core.Business.Support.OtherBE.HealthLibraryMaster();
                if (ModelState.IsValid)
                {
                    // An empty decoded Id means Id 0 and the create path below. Otherwise the text
                    // must be numeric or Convert.ToInt32 throws into the catch.
                    if (!string.IsNullOrEmpty(Id))
                    {
                        HealthLibraryMaster.Id = Convert.ToInt32(Id);
                    }
                    else
                    {
                        HealthLibraryMaster.Id = 0;
                    }
                    HealthLibraryMaster.OrgId = Convert.ToInt16(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());
                    HealthLibraryMaster.Title = Description;
                    HealthLibraryMaster.Code = Code;
                    HealthLibraryMaster.CreatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    HealthLibraryMaster.IsObsolete = IsObsolete;
                    bool referedInTxn = false;
                    // Only a change to obsolete is checked. A tag still referenced by other
                    // records cannot be made inactive, and the save is skipped with a redirect
                    // back here.
                    if (IsObsolete)
                    {
                        referedInTxn = await IsReferedInTransaction(Convert.ToInt32(Id));
                        if (referedInTxn)
                        {
                            TempData["ErrorMessage"] = "Referred record can not be InActive";
                            return RedirectToPage("./Update", "", new { id = (LordeFen.Core.Common.Common.Encode(Id.ToString())) });
                        }
                    }
                    int id;
                    LordeFen.Infrastructure.Business.Support.OtherDA.HealthLibraryDB HealthLibraryMasterDB = new LordeFen.Infrastructure.Business.Support.OtherDA.HealthLibraryDB(strConnectionString);
                    // Both branches call the same save method; the else branch sets IsUpdate so
                    // the messages speak of an update. Example: decoded Id "15" gives Id 15, the
                    // else branch, and on success "Updated SuccessFully".
                    if (HealthLibraryMaster.Id == 0)
                    {
                        id = await HealthLibraryMasterDB.TagMasterCreateOrUpdate(HealthLibraryMaster);
                    }
                    else
                    {
                        HealthLibraryMaster.Id = Convert.ToInt32(Id);
                        id = await HealthLibraryMasterDB.TagMasterCreateOrUpdate(HealthLibraryMaster);
                        IsUpdate = 1;
                    }
                    if (id > 0)
                    {
                        // The audit action is "Update" whichever branch ran.
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId,
     (int)BaseFrameworkBE.SupportScreenId.HealthLibrary.TagMaster, "Update", 0, "Code-" + Code, 3, 2023);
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
                        // Same status mapping as in creation: -103 is a duplicate title and -102 a
                        // duplicate code. Any other non-positive value becomes a creation or
                        // update error depending on IsUpdate.
                        if (id == -103)
                        {
                            TempData["ErrorMessage"] = "Title already exist";
                        }
                        else if (id == -102)
                        {
                            TempData["ErrorMessage"] = "Code Already Exists";
                        }
                        else if (IsUpdate == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Creation";
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error On Updation";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Updation";
            }
            // Unsuccessful saves end here, returning the user to the edit page with the message
            // and a form reloaded from the stored record.
            return RedirectToPage("./Update", "", new { id = (LordeFen.Core.Common.Common.Encode(Id.ToString())) });
        }
        /// <summary>
        /// Asks CommonUtilityDB whether the given row of the tag master table, named by its enum
        /// value, is referenced elsewhere, requesting no screen name. The returned flag is passed
        /// straight back.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB CommonUtilityDB = new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);
            LordeFen.Core.Framework.UtilityBE.CommonUtility CommonUtility = new LordeFen.Core.Framework.UtilityBE.CommonUtility();
            CommonUtility.TableEnumValue = LordeFen.Core.Framework.DatabaseBE.TableEnum.sHealth_tHealthLibraryTagMaster;
            CommonUtility.IsScreenNameReturn = false;
            CommonUtility.TableRowId = Convert.ToInt32(tableRowId);
            bool referedInTxn = await CommonUtilityDB.CheckForReferalIntigrity(CommonUtility);
            return referedInTxn;
        }
    }

}
