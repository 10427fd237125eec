/*
 * Edits or deletes one health library category, identified by an encoded id carried in the URL and
 * the form. OnGet decodes the id, loads the matching row for the user's organization into the
 * bound fields and keeps its code in TempData for the delete audit. OnPost decodes the posted id,
 * checks edit permission and validation, refuses to mark a referenced record obsolete, then saves.
 * OnPostDelete decodes its id and removes the row through a generic table delete. Each failure
 * path redirects back here with the id encoded again, and each success goes to the Create page.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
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
using Serilog;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.CategoryMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Both flags are set by GetPermission in the constructor and stay false if that check
        /// fails, which denies both actions.
        /// </summary>
        public bool AllowDelete { get; set; }
        
        [Required, BindProperty]
        public string Code { get; set; }

        [Required, BindProperty]
        public string Description { get; set; }
       
        /// <summary>
        /// Kept as a string because it holds the encoded id while the form is posted; the handlers
        /// decode it before use.
        /// </summary>
        [Required, BindProperty]
        public string Id { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
       
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
            // A failure while resolving the title or permissions is only logged, so the page still
            // loads with both permission flags false.
            ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.HealthLibrary.CategoryMaster, strConnectionString);
            GetPermission();
        }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((long)BaseFrameworkBE.TaskId.HealthLibrary.CategoryMaster, BaseFrameworkBE.PermissionType.Update);

                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((long)BaseFrameworkBE.TaskId.HealthLibrary.CategoryMaster, BaseFrameworkBE.PermissionType.DELETE);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnGet(string id)
        {
            try
            {
                // The route id arrives encoded; an empty decoded value skips loading and renders
                // the form empty.
                id = LordeFen.Core.Common.Common.Decode(id);
                if (id != "")
                {
                    HealthLibraryDB sDB = new HealthLibraryDB(strConnectionString);
                   
                    HealthLibraryMaster sm = new HealthLibraryMaster();
                    sm.Id = Convert.ToInt32(id);
                    sm.OrgId = Convert.ToInt16(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
                   
                    // The list query is called with Id set and only its first row is used; if it
                    // returns no rows, sm becomes null, the next line throws, and the catch
                    // redirects to the index with a not-found message.
                    var TypemasterList = await sDB.GetCategoryMasterList(sm);
                    sm = TypemasterList.FirstOrDefault();
                    Code = sm.Code;
                    Description = sm.Title;
                    Id = sm.Id.ToString();
                    IsObsolete = sm.IsObsolete;
                    // The code is kept in TempData so that OnPostDelete can include it in its
                    // audit text on a later request.
                    TempData["Code"] = Code;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./index");
            }
            return Page();
        }

        /// <summary>
        /// The Id parameter hides the bound Id property, so this handler works only from the posted
        /// argument.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            
            try
            {
                // Decoding happens inside the try, so a failure here is logged and the final
                // redirect still runs.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Permission Denied";
                    return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                }
                LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB comDB = new CommonUtilityDB(strConnectionString);
                int result = 0;
                // Passes the session OrgId, the plain row id and the table name; the cases below
                // treat 1 as deleted, 0 as a failure and -101 as a row still referred to
                // elsewhere.
                result = await comDB.DeleteRecord(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "sHealth.tHealthLibraryCategoryMaster");
                switch (result)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                    case 1:

                        // The audit text combines the id with the code saved by OnGet; if TempData
                        // no longer holds it, the code part is empty.
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(
                                        LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                                        LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                                        LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                                        (int)BaseFrameworkBE.SupportScreenId.HealthLibrary.CategoryMaster, "Delete", (long)0, "Id-" + Id + ",Code-" + TempData["Code"], 3, 2023
                                        , false);
                        TempData["Message"] = "Deleted Successfully";
                        // After a delete there is no record left to show, so the user goes to
                        // Create instead of back to Update.
                        return RedirectToPage("./Create");

                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;
                    // Other results set no message and fall through to the redirect back to
                    // Update.
                    default:
                        break;

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });

        }


        public async Task<IActionResult> OnPost()
        {
            // The hidden Id is posted encoded. This decode and the permission and validation
            // checks run outside the try, so exceptions here do not become an error message.
            Id = LordeFen.Core.Common.Common.Decode(Id);
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission Denied";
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
                    

                    // An empty Id maps to 0, which sends the entity through the create branch
                    // below.
                    if (!string.IsNullOrEmpty(Id))
                    {
                        HealthLibraryMaster.Id = Convert.ToInt32(Id);
                       
                    }
                    else
                    {
                        HealthLibraryMaster.Id = 0;
                    }
                    HealthLibraryMaster.OrgId = Convert.ToInt16(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
                    HealthLibraryMaster.Title = Description;
                    HealthLibraryMaster.Code = Code;
                    HealthLibraryMaster.CreatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    HealthLibraryMaster.IsObsolete = IsObsolete;
                    bool IsRefered = false;
                    int value=0;
                    // Whenever the record is to be saved as obsolete, it is first checked for
                    // references, and a referenced row is rejected before any save.
                    if (IsObsolete == true)
                    {
                        IsRefered = await IsReferedInTransaction(Convert.ToInt32(Id));
                        if (IsRefered == true)
                        {
                            TempData["ErrorMessage"] = "Referred record can not be InActive";
                            return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                        }
                    }
                    
                    HealthLibraryDB sDB = new HealthLibraryDB(strConnectionString);
                    // Both branches call the same create-or-update method; only the else branch
                    // sets IsUpdate, which picks the wording of the messages below.
                    if (HealthLibraryMaster.Id == 0)
                    {
                        int result = await sDB.CategoryMasterCreateOrUpdate(HealthLibraryMaster);
                        value = result;
                    }
                    else
                    {
                        HealthLibraryMaster.Id = Convert.ToInt32(Id);
                        int result = await sDB.CategoryMasterCreateOrUpdate(HealthLibraryMaster);
                        value= result;
                        IsUpdate = 1;
                    }
                    

                    if (value > 0)
                    {
                        // The audit action is recorded as Update in both branches, with the code
                        // as its detail text.
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                        LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                          LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                        (int)BaseFrameworkBE.SupportScreenId.HealthLibrary.CategoryMaster, "Update", (long)0, "Code-" + Code, 3, 2023
                       , false);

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
                        // -103 and -102 are the save's duplicate-title and duplicate-code results;
                        // other non-positive values give the generic create or update error.
                        if (value == -103)
                        {
                            TempData["ErrorMessage"] = "Title already exist";
                        }
                        else if(value == -102)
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
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Updation";
            }
            // Failed saves and exceptions return to this page with the id encoded again, so OnGet
            // reloads the stored values instead of the posted ones.
            return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
        }
        /// <summary>
        /// Asks CommonUtilityDB whether this category row, identified by its table enum value and
        /// row id, is referenced; OnPost uses a true result to block marking it obsolete.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB comDB = new CommonUtilityDB(strConnectionString);
            CommonUtility comModel = new CommonUtility();
            comModel.TableEnumValue = TableEnum.sHealth_tHealthLibraryCategoryMaster;
            comModel.IsScreenNameReturn = false;
            comModel.TableRowId = Convert.ToInt32(tableRowId);

            bool IsRefered;
            IsRefered = await comDB.CheckForReferalIntigrity(comModel);
            return IsRefered;
        }
    }
}
