/*
 * Loads one work location for the signed-in user's organisation, saves edits to it, or deletes it.
 * OnGet decodes the encoded Id from the link and fills the bound fields through
 * AssignValuesToControls. OnPost checks the update permission and the required fields, and blocks
 * marking a referenced record obsolete. It then confirms the record exists within the user's
 * organisation before updating and auditing it. OnPostDelete removes the row through
 * CommonUtilityDB and audits the deletion. Every outcome of a post is a redirect, so messages
 * travel in TempData and the page reloads its fields from the store.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System.ComponentModel.DataAnnotations;
using static LordeFen.Core.Common.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.WorkLocMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #region Properties
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        #endregion

        #region Control Properties
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        [Required]
        public string? Code { get; set; }

        [BindProperty]
        [Required]
        public string? Title { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public int WorkLocationId { get; set; }
        #endregion

        #region ReferenceMethods
        public WorkLocationDB _Common
        {
            get { return new WorkLocationDB(strConnectionString); }
        }

        /// <summary>
        /// Like _Common, this creates a new CommonUtilityDB on each access. It serves the referral
        /// check and the delete.
        /// </summary>
        private CommonUtilityDB commonUtilityDB
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }
        #endregion

        #region Constructors
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.WorkLocMaster, strConnectionString);
            hdnNavId = Convert.ToInt32((string?)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }



        private void GetPermission()
        {
            try
            {
                // If either lookup throws, the error is logged and both flags keep their default
                // of false, so edits and deletes are refused.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.WorkLocMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.WorkLocMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion

        #region Methods

        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The Id arrives encoded. If Decode or the Convert.ToInt32 below throws, the catch
                // sends the user back to the list with "Record Not Found".
                Id = LordeFen.Core.Common.Common.Decode(Id);
                await AssignValuesToControls(Convert.ToInt32(Id));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new{ hdnNavId });
            }
            return Page();
        }

        /// <summary>
        /// Logs and swallows its own exceptions, so OnGet still returns the page, with empty
        /// fields, when the query fails.
        /// </summary>
        public async Task AssignValuesToControls(int worklocationmasterid)
        {
            try
            {
                Core.Business.Hrm.EmployeeBE.WorkLocation _workLocation = new Core.Business.Hrm.EmployeeBE.WorkLocation();

                // Code and Title are not bound on a GET, so the query receives "" for both
                // filters.
                var result = await _Common.GetWorkLocationMasterDetails(SecuritySession.UserProfile.OrgId, worklocationmasterid, (Code ?? ""), (Title ?? ""));
                // Each row overwrites the fields, so the last row wins. An empty result leaves
                // WorkLocationId at 0.
                foreach (var items in result)
                {
                    WorkLocationId = items.Id;
                    Code = items.Code;
                    Title = items.Title;
                    IsObsolete = items.IsObsolete;
                }
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Access Denied";
                // Redirects instead of calling Page(), so the posted values are discarded and the
                // page reloads the stored record.
                return RedirectToPage("./Update",new{Id = LordeFen.Core.Common.Common.Encode(WorkLocationId.ToString()), hdnNavId});
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please fill all the required Fields";
                return RedirectToPage("./Update",new{Id = LordeFen.Core.Common.Common.Encode(WorkLocationId.ToString()), hdnNavId});
            }
            try
            {
                int returnResult = 0;
                
                // The referral check runs only when the record is being marked obsolete. Clearing
                // the flag skips it.
                if (IsObsolete == true)
                {
                     var referalCheck = new CommonUtility
                    {
                        TableEnumValue = TableEnum.sHrm_tWorkLocationMaster,
                        IsScreenNameReturn = false,
                        TableRowId = WorkLocationId
                    };
                    bool isReferalCheck; 
                    isReferalCheck = await commonUtilityDB.CheckForReferalIntigrity(referalCheck);
                    // A true result means other rows still refer to this work location, so it is
                    // not allowed to become obsolete.
                    if (isReferalCheck == true)
                    {
                        TempData["ErrorMessage"] = "ReferralIntegrityCheck";
                        return RedirectToPage("./Update",new{ Id = LordeFen.Core.Common.Common.Encode(WorkLocationId.ToString()), hdnNavId });
                    }
                }
                
                // A WorkLocationId of 0, as left by an empty lookup, skips the update and falls
                // through to the final redirect, which encodes "0".
                if (ModelState.IsValid && WorkLocationId > 0)
                {
                    // Filtering by OrgId confirms that the id belongs to the user's organisation
                    // before anything is written.
                    var ownedRecords = await _Common.GetWorkLocationMasterDetails(SecuritySession.UserProfile.OrgId, WorkLocationId, "", "");
                    if (ownedRecords == null || ownedRecords.Count == 0)
                    {
                        TempData["ErrorMessage"] = "Record Not Found";
                        return RedirectToPage("./Index", new { hdnNavId });
                    }
                    Core.Business.Hrm.EmployeeBE.WorkLocation _workLocation = new Core.Business.Hrm.EmployeeBE.WorkLocation();
                    _workLocation.Id = WorkLocationId;
                    _workLocation.Code = Code;
                    _workLocation.Title = Title;
                    _workLocation.IsObsolete = IsObsolete;
                    // CreatedUserId is set to the editing user's id.
                    _workLocation.CreatedUserId = SecuritySession.UserProfile.UserId;
                    // Uses the same result codes as create: positive means success, -102 means the
                    // code is taken and -103 means the title is taken.
                    var result =await _Common.UpdateEmployeeDesignationMaster(_workLocation);
                    returnResult = result;

                    if (returnResult > 0)
                    {
                        if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                        {
                            // For id 7 the audit text begins "Id-7 Code-", and the row id is also
                            // passed as its own argument.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.WorkLocMaster,
                            AuditActivityType.Update, WorkLocationId,"Id-"+WorkLocationId.ToString() + " Code-"+Code+ " Title-" + Title);
                        }

                        TempData["Message"] = "Updated Successfully";
                        // After a successful update the user lands on the Create page, not on the
                        // list.
                        return RedirectToPage("./Create",new{ hdnNavId });
                    }
                    else if (returnResult == -102)
                    {
                        TempData["ErrorMessage"] = "Code Already Exsists";
                    }
                    else if (returnResult == -103)
                    {
                        TempData["ErrorMessage"] = "Name Already Exsists";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Updating Data";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached after a duplicate or failure message, and after a logged exception, which
            // sets no message.
            return RedirectToPage("./Update",new{ Id =LordeFen.Core.Common.Common.Encode(WorkLocationId.ToString()), hdnNavId});
        }

        public async Task<IActionResult> OnPostDelete()
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Access Denied";
                return RedirectToPage("./Update",new{Id = LordeFen.Core.Common.Common.Encode(WorkLocationId.ToString()), hdnNavId});
            }
            try
            {
                int returnResult = 0;
                
                if (WorkLocationId > 0)
                {
                    // Takes the table name as a string. The result means: 0 for failure, 1 for
                    // deleted and -101 when the row is still referenced.
                    var result = await commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, WorkLocationId, "sHrm.tWorkLocationMaster");
                    returnResult = result;

                    switch(returnResult){
                        case 0 :
                            TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                        case 1 :
                            // This audit call is not gated on the session id. It logs row id 0,
                            // with the text "Id-" followed by the id.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.WorkLocMaster,
                            AuditActivityType.Delete, 0,"Id-"+WorkLocationId.ToString());

                            TempData["Message"] = "Deleted Successfully";
                             return RedirectToPage("./Create",new{ hdnNavId });
                        // Any other result code leaves the switch without a message and redirects
                        // back to the update page.
                        case -101:
                            TempData["ErrorMessage"]  = "Referred Record can not be Deleted";
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // An exception from the delete or from the audit call shows this message, even
                // after the row was already removed.
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("./Update",new{Id = LordeFen.Core.Common.Common.Encode(WorkLocationId.ToString()), hdnNavId});
            
        }
        
        #endregion
    }
}
