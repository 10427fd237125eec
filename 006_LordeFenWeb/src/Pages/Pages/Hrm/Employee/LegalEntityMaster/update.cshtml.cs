/*
 * Edits or deletes one legal entity master record, identified by an encoded id. OnGet decodes the
 * id, loads the record under the session user's organisation and copies its fields into bound
 * properties, keeping OldCode and OldTitle as copies of the loaded values. OnPost checks the edit
 * permission and the model state, and it confirms the record exists for the organisation. It
 * blocks marking the record obsolete while other data refers to it, then updates the record and
 * maps the result code to a message. OnPostDelete runs the same permission and existence checks
 * before deleting. Successful updates and deletes write an audit entry and redirect to Create.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using SessionSecurity = LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.LegalEntityMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Resolved from configuration in the constructor; it is used both for the entity queries
        /// and for the referral check.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        
        [BindProperty]
        public int LegalEntityMasterId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int CompanyMasterId { get; set; }
        [BindProperty]
        public string? Emailids { get; set; }

        [BindProperty]
        public long UpdatedUserId { get; set; }
        [BindProperty]
        public int LegalMasterCode { get; set; }

        [BindProperty]
        public string LegalTitle { get; set; }
        [BindProperty]
        public bool CheckCode { get; set; }

        [BindProperty]
        public bool Checktitle { get; set; }
        [BindProperty]
        public string OldTitle {get; set; }

        [BindProperty]
        public string OldCode {get; set; }

          [BindProperty]
        public string LegalEntityMasterID { get; set; }

         /// <summary>
         /// Unlike on the create page, this value is bound, so it is posted back with the form and
         /// survives a re-render after a failed update.
         /// </summary>
         [BindProperty]
        public string EmailVisible { get; set; }

        /// <summary>
        /// Each access returns a new LegalEntityMasterDB over strConnectionString.
        /// </summary>
        private LegalEntityMasterDB CommonLegalEntityMaster => new LegalEntityMasterDB(strConnectionString);
      
        /// <summary>
        /// Runs before binding on every request, so AllowEdit, AllowDelete and hdnNavId are already
        /// available to every handler.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
         ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.LegalEntityMaster, strConnectionString);
         hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
         GetPermission();
        }


         public void GetPermission()
         {
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LegalEntityMaster,PermissionType.Delete);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LegalEntityMaster,PermissionType.Update);
         }

        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The route id arrives encoded and must be decoded before it is converted to a
                // number. If it decodes to an empty string, no load happens and an empty form is
                // shown.
                Id = LordeFen.Core.Common.Common.Decode(Id);   
                if (Id!="")
                {
                EmailVisible = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible");
                   LegalEntitymasterBE LegalEntity = new LegalEntitymasterBE();
                   // Code and Title are unbound on GET and so are null; they are passed as "" so
                   // only the id and the organisation select the record. A non-numeric id makes
                   // Convert.ToInt32 throw, which the catch turns into the "Record not found"
                   // redirect.
                   var legalentitymaster =await CommonLegalEntityMaster.GetCompanyMasterMasterDetails(SessionSecurity.UserProfile.OrgId, Convert.ToInt32(Id), Code ?? "", Title ?? "");
                   // Each returned row overwrites the properties, so the last row wins. An empty
                   // result leaves the form blank with no error.
                   foreach(var legalmaster in legalentitymaster){
                    // OldCode and OldTitle capture the stored values so that the posted form
                    // carries them alongside any edited Code and Title.
                    OldCode=legalmaster.Code;
                    Code=legalmaster.Code;
                    Title=legalmaster.Title;
                    OldTitle=legalmaster.Title;
                    IsObsolete=legalmaster.IsObsolete;
                    UpdatedUserId=legalmaster.UpdatedUserId;
                    Emailids=legalmaster.Emailids;
                    LegalEntityMasterId=legalmaster.Id;
                   }
                }
            }
            catch (Exception ex)
            {    TempData["ErrorMessage"] = "Record not found";
                // A failed load redirects to the list with an error message instead of showing an
                // empty edit form.
                Serilog.Log.Error(ex, ex.Message);
               return RedirectToPage("./Index", new { hdnNavId });
            }


            return Page();
        }


     /// <summary>
     /// Asks the shared utility layer whether the given row of the legal entity master table is
     /// referenced elsewhere within the session organisation; true means it is referenced.
     /// </summary>
     private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
            CommonUtility commonInputs = new CommonUtility();
            commonInputs.TableEnumValue = TableEnum.sHrm_tEmployeeLegalEntitymaster;
            commonInputs.IsScreenNameReturn = false;
            commonInputs.OrgId = SessionSecurity.UserProfile.OrgId;
            commonInputs.TableRowId = Convert.ToInt32(tableRowId);
            bool result = await commonUtilityDB.CheckForReferalIntigrity(commonInputs);
            return result;
        }

        public async Task<IActionResult> OnPost()
        {
            // Both the permission and the validation failures redirect back to GET with the
            // re-encoded id, so the form is reloaded from the database and the posted edits are
            // discarded.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to edit";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(LegalEntityMasterId.ToString()), hdnNavId });
            }
            // Title and Code are marked Required, so a blank value fails here before any database
            // call is made.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Fill all required Field";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(LegalEntityMasterId.ToString()), hdnNavId });
            }
            try
            {

                if (ModelState.IsValid)
                {  
                      LegalEntitymasterBE LegalEntity = new LegalEntitymasterBE();
                    LegalEntity.Id=LegalEntityMasterId;
                    LegalEntity.Code=Code;
                    LegalEntity.Title=Title;
                   LegalEntity.IsObsolete=IsObsolete;
                    LegalEntity.UpdatedUserId = SessionSecurity.UserProfile.UserId;
                    // Both user ids are set to the current user for the update call.
                    LegalEntity.CreatedUserId = SessionSecurity.UserProfile.UserId;
                    LegalEntity.Emailids = Emailids != null ? Emailids : "";
   
                    // Reads the record again under the session OrgId, so a posted id that belongs
                    // to no record in this organisation is rejected before any update.
                    var ownedRecords = await CommonLegalEntityMaster.GetCompanyMasterMasterDetails(SessionSecurity.UserProfile.OrgId, LegalEntityMasterId, "", "");
                    if (ownedRecords == null || ownedRecords.Count == 0)
                    {
                        TempData["ErrorMessage"] = "Record not found";
                        return RedirectToPage("./Index", new { hdnNavId });
                    }
                    bool IsReferred = false;

                    // The referral check runs only when the record is being marked obsolete;
                    // records that stay active skip it.
                    if (IsObsolete)
                    {
                        //here while inactiving
                        IsReferred = await IsReferedInTransaction(Convert.ToInt32(LegalEntityMasterId));

                        if (IsReferred)
                        {
                            TempData["ErrorMessage"] = "Referred record can not be InActive";
                            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(LegalEntityMasterId.ToString()), hdnNavId });
                        }
                    }
                    
                   
                    // The update's result code decides the message: a value of zero or more means
                    // success, -102 a duplicate code, -103 a duplicate name, and anything else a
                    // general error.
                    int Intresult = await CommonLegalEntityMaster.UpdateLegalEntityMaster(LegalEntity);
                    int result = Convert.ToInt32(Intresult);
                    if (result >= 0)
                    {
                        TempData["Message"] = "Updated Successfully";

                        if (!string.IsNullOrEmpty(SessionSecurity.UserProfile.SessionId))
				        {
				            await AuditHelper.CreateAuditActivityLog(SessionSecurity.UserProfile.OrgId, SessionSecurity.UserProfile.UserId, SessionSecurity.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.LegalEntityMaster, "Update", LegalEntityMasterId, "Id-" + LegalEntityMasterId.ToString() +"Title - "+Title, 3, 2023, false,false, null);
                        }
                        // After a successful update the user is sent to the Create page, not back
                        // to this record.
                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                else if (result == -102)
                    {
                     TempData["ErrorMessage"] = "Code Already Exists";
                     
                    }
                     else if (result == -103)
                    {
                     TempData["ErrorMessage"] = "Name Already Exists";
                        
                    }
                    else
                    {
                    TempData["ErrorMessage"] = "Error In Updating Data";
                    
                    }
                    // Each error result re-renders the current page with the posted values rather
                    // than redirecting, so the user's edits remain in the form.
                    return Page();
                    }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after a logged exception; the page re-renders the posted values without
            // setting an error message.
            return Page();
        }

        /// <summary>
        /// Unlike OnPost, this handler does not check ModelState. It relies only on the posted
        /// LegalEntityMasterId, and on Title for the audit text.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(LegalEntityMasterId.ToString()), hdnNavId });
            }
            
            try
            {
                    // Same organisation-scoped existence check as in OnPost, so only a record
                    // visible to the session's OrgId can be deleted.
                    var ownedRecords = await CommonLegalEntityMaster.GetCompanyMasterMasterDetails(SessionSecurity.UserProfile.OrgId, LegalEntityMasterId, "", "");
                    if (ownedRecords == null || ownedRecords.Count == 0)
                    {
                        TempData["ErrorMessage"] = "Record not found";
                        return RedirectToPage("./Index", new { hdnNavId });
                    }
                    // A result of zero or more counts as success; any negative result is reported
                    // to the user as the record being referenced.
                    int Intresult = await CommonLegalEntityMaster.DeleteLegalEntityMaster(Convert.ToInt32(LegalEntityMasterId));
                    int result = Convert.ToInt32(Intresult);
                    if (result >= 0)
                    {
                        TempData["Message"] = "Deleted Successfully";

                        if (!string.IsNullOrEmpty(SessionSecurity.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SessionSecurity.UserProfile.OrgId, SessionSecurity.UserProfile.UserId, SessionSecurity.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.LegalEntityMaster, "Delete", LegalEntityMasterId, "Id-" + LegalEntityMasterId.ToString() +"Title - "+Title, 3, 2023, false, false, null);
                        }
                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                    else{
                        // Redirects to GET with the encoded id, so the form reloads from the
                        // database and shows the error message.
                        TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                         return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(LegalEntityMasterId.ToString()), hdnNavId });

                    }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only when an exception was logged; the current page is shown again with no
            // message.
            return Page();
        }

    }
}
