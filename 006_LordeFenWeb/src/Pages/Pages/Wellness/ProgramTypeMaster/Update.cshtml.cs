/*
 * Loads one program type record for editing and handles its update and delete posts. The record id
 * travels in the ProgramTypeMaster route value, passed through Common.Decode on the way in and
 * Common.Encode on every redirect back to this page. The constructor sets the connection string,
 * screen title, hdnNavId and the edit and delete flags that the post handlers check first. Each
 * post ends in a redirect, so TempData carries the result message to the next GET, which reloads
 * the record from the database.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;


using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
  
 using Microsoft.Extensions.Configuration;
using System;
using System.ComponentModel.DataAnnotations;
using Serilog;
 using Microsoft.Extensions.Options;
 
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Wellness.ProgramTypeMaster
{
    public class UpdateModel : MasterPageModel  
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }


        [Required]
        [BindProperty]
        public int Id { get; set; }

        [Required]
        [BindProperty]
        public string? Title { get; set; }

        [Required]
        [BindProperty]
        public string? Code { get; set; }
        /// <summary>
        /// Sent with the update; the data layer can answer -104, which is shown as a referred
        /// record that cannot be made inactive.
        /// </summary>
        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        public UpdateModel(IOptions<ConnectionStrings> strConnectionString,
           
            IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor,strConnectionString)
        {
            try
            {
                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)WellnessScreenId.Program.ProgramTypeMaster, _strConnectionString);

                // If this line throws, the catch only logs, GetPermission is skipped and both
                // flags stay false, so both post handlers send the user to the index.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
        }
        #region-------DA--------
        /// <summary>
        /// Each access creates a new data-access object over _strConnectionString.
        /// </summary>
        public ProgramTypeMasterDA _programTypeMasterDA => new ProgramTypeMasterDA(
       _strConnectionString
       );
        #endregion

        public async Task OnGet(string ProgramTypeMaster)
        {
          
            try
            {
                // The decoded value must give a positive integer through CheckNullInt; otherwise
                // nothing is loaded and the form stays empty with no redirect.
                ProgramTypeMaster = LordeFen.Core.Common.Common.Decode(ProgramTypeMaster);


                if (LordeFen.Core.Common.Common.CheckNullInt(ProgramTypeMaster) > 0)
                {


                    // The lookup is scoped to the user's OrgId as well as the id.
                    LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster programTypeMasterBE = await _programTypeMasterDA.GetProgramTypeMaster(LordeFen.Core.Common.Common.CheckNullInt(ProgramTypeMaster), (short)SecuritySession.UserProfile.OrgId);

                    // A missing record sends the browser to the index page through
                    // Response.Redirect rather than a returned result.
                    if (programTypeMasterBE != null)
                    {
                        // The View audit entry is written before the fields are copied, so if it
                        // throws the catch reports a load error and the form stays empty.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                   SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)WellnessScreenId.Program.ProgramTypeMaster, "View", 0, programTypeMasterBE.Title);
                        Id = LordeFen.Core.Common.Common.CheckNullInt(programTypeMasterBE.Id);
                        Title = programTypeMasterBE.Title;
                        Code = programTypeMasterBE.Code;
                        IsObsolete = programTypeMasterBE.IsObsolete;
                    }
                    else
                        Response.Redirect(Url.Page("./index"));
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }


        }
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)LordeFen.Core.Framework.
                   BaseFrameworkBE.TaskId.Wellness.ProgramTypeMaster, PermissionType.Update);
              
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)LordeFen.Core.Framework.
                    BaseFrameworkBE.TaskId.Wellness.ProgramTypeMaster, PermissionType.Delete);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Delete flow: decode the id, refuse when the record is in use, otherwise delete it and
        /// branch on the returned status.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string ProgramTypeMaster)
        {
            if (!AllowDelete)
                return RedirectToPage("./index");


            try
            {
                ProgramTypeMaster = LordeFen.Core.Common.Common.Decode(ProgramTypeMaster);
                // Convert.ToInt32 throws on a non-numeric value; the catch logs it and the method
                // falls through to the index redirect.
                int convertedProgramTypeMasterId = Convert.ToInt32(ProgramTypeMaster);

                int DeleteStatus = 0;
                var UsedStatus = 0;

                // The in-use check runs first, so a referenced record is never passed to
                // DeleteProgramTypeMaster.
                bool usedCheck = await _programTypeMasterDA.IsProgramTypeMasterUsed(convertedProgramTypeMasterId, (short)SecuritySession.UserProfile.OrgId);
                UsedStatus = (usedCheck) ? 1 : 0;

                if (UsedStatus == 0)
                {
                    DeleteStatus = await _programTypeMasterDA.DeleteProgramTypeMaster(convertedProgramTypeMasterId, (short)SecuritySession.UserProfile.OrgId);

                }
                else
                {
                    // -101 is a local marker for an in-use record, kept apart from the statuses
                    // the delete call returns.
                    DeleteStatus = -101;
                }

                if (DeleteStatus != -101)
                {
                    // Only 0 and 1 are handled: 0 sets an error and falls out to the index
                    // redirect, 1 audits and opens a fresh Create page; any other status reaches
                    // the index redirect with no message.
                    switch (DeleteStatus)
                    {
                        case 0:
                            TempData["ErrorMessage"] = "Error on Deletion";
                            break;
                        case 1:
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                   SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)WellnessScreenId.Program.ProgramTypeMaster, "Delete", 0, "Program Type Master -" + convertedProgramTypeMasterId.ToString());
                            TempData["Message"] = "Record has been deleted successfully";
                          
                            return RedirectToPage("./Create", "", new { hdnNavId = hdnNavId });
                    }
                }
                else
                {
                    TempData["ValidationMessage"] = "Referred Record can not be Deleted";
                    // The id is re-encoded so the redirect returns to this page for the same
                    // record with the validation message.
                    return RedirectToPage("./Update", "", new { ProgramTypeMaster = LordeFen.Core.Common.Common.Encode(ProgramTypeMaster), hdnNavId = hdnNavId });
                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached after a 0 status, an unhandled status or an exception.
            return RedirectToPage("./index");
        }


        public async Task<IActionResult> OnPost()
        {
            // Checked before validation, so a user without edit rights never reaches the data
            // layer.
            if (!AllowEdit)
                return RedirectToPage("./index");

            if (!ModelState.IsValid)//Checking the model is valid.
            {
                TempData["ValidationMessage"] = "Please Fill all Required Field";
                // This redirect keeps the id but drops hdnNavId.
                return RedirectToPage("./Update", "", new { ProgramTypeMaster = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
            }
            try
            {

                if (ModelState.IsValid)
                {
                    long Result = 0;
                    LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster programTypeMasterBE = new LordeFen.Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster();
                    // Unlike the create page, the posted Id and IsObsolete go into the entity, so
                    // AddOrUpdateProgramTypeMaster receives the existing record's id.
                    programTypeMasterBE.Id = Id;
                    programTypeMasterBE.Title = Title;
                    programTypeMasterBE.Code = Code;
                        programTypeMasterBE.IsObsolete = IsObsolete;

                    programTypeMasterBE.OrgId = (short)SecuritySession.UserProfile.OrgId;
                    programTypeMasterBE.CreatedUserId = SecuritySession.UserProfile.UserId;
                    programTypeMasterBE.UpdatedUserId = SecuritySession.UserProfile.UserId;
                    Result = await _programTypeMasterDA.AddOrUpdateProgramTypeMaster(programTypeMasterBE);

                    // Positive results are treated as the saved record's id and drive the
                    // redirect; -102, -103 and -104 become validation messages and other values a
                    // generic error.
                    if (Result > 0)
                    {
                        Id = LordeFen.Core.Common.Common.CheckNullInt(Result);
                        TempData["Message"] = "Updated Successfully";

                        // Audit is skipped when the session has no id; if it throws after a save,
                        // the catch still reports an update error.
                        if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)WellnessScreenId.Program.ProgramTypeMaster, "Update", 0, "Title - "+Title);

                        }
                        return RedirectToPage("./Update", "", new { ProgramTypeMaster = LordeFen.Core.Common.Common.Encode(Result.ToString()), hdnNavId = hdnNavId });
                    }
                    else if (Result == -102)
                    {
                        TempData["ValidationMessage"] = "Title Already Exists";
                    }
                    else if (Result == -103)
                    {
                        TempData["ValidationMessage"] = "Code Already Exists";
                    }
                    else if (Result == -104)
                    {
                        TempData["ValidationMessage"] = "Referred Record can not be InActive";
                    }
                    else
                        TempData["ErrorMessage"] = "Error on updation";
                }

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On updation";
            }

            // Failures redirect rather than redraw, so the posted edits are dropped and the GET
            // reloads the stored values; Id here is still the posted id.
            return RedirectToPage("./Update", "", new { ProgramTypeMaster = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
        }



    }
}
