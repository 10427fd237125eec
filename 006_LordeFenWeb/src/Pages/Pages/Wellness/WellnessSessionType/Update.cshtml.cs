/*
 * Edits and deletes one wellness session type, named by an encoded id in the WellnessSessionType
 * value. The constructor resolves the connection string, the screen title, hdnNavId and the edit
 * and delete permissions. OnGet decodes the id, loads the record for the user's organisation and
 * copies it into the bound properties. OnPost saves the posted values, and OnPostDelete removes
 * the record unless it is in use. Both post handlers finish with a redirect that re-encodes an id,
 * so the page reloads from the store and shows the TempData message set along the way.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Authorization;

namespace LordeFen.Web.Pages.Pages.Wellness.WellnessSessionType
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public string ScreenName { get; set; }
        /// <summary>
        /// Both flags stay false unless GetPermission completes, and each post handler sends a user
        /// without the matching right back to Index.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [Required]
        [BindProperty]
        public int Id { get; set; }

        [Required]
        [BindProperty]
        public string Title { get; set; }

        [Required]
        [BindProperty]
        public string Code { get; set; }

        /// <summary>
        /// Posted back with the other fields, so a save can mark the record obsolete or active
        /// again.
        /// </summary>
        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Read from the query in the constructor and passed on every redirect back to this page.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        public CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new CommonUtilityDB(_strConnectionString);
            }
        }

        public UpdateModel(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, strConnectionString)
        {
            // Exceptions are only logged. A non-numeric hdnNavId throws before GetPermission,
            // which leaves both permission flags false. A missing hdnNavId converts to 0.
            try
            {
                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.SessionType, _strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Creates a new data-access object on each read.
        /// </summary>
        public WellnessSessionTypeDA _wellnessSessionTypeDA
        {
            get
            {
                return new WellnessSessionTypeDA(_strConnectionString);
            }
        }

        /// <summary>
        /// The parameter arrives encoded and is decoded in place. A value that CheckNullInt does
        /// not turn into a positive number skips the lookup, so the bound properties keep their
        /// defaults and the form is empty.
        /// </summary>
        public async Task OnGet(string WellnessSessionType)
        {
            try
            {
                WellnessSessionType = LordeFen.Core.Common.Common.Decode(WellnessSessionType);
                if (LordeFen.Core.Common.Common.CheckNullInt(WellnessSessionType) > 0)
                {
                    // The decoded id is passed together with the user's organisation id, narrowed
                    // to short.
                    var wellnessSessionType = await _wellnessSessionTypeDA.GetWellnessSessionType(LordeFen.Core.Common.Common.CheckNullInt(WellnessSessionType), (short)SecuritySession.UserProfile.OrgId);
                    if (wellnessSessionType != null)
                    {
                        // The View audit entry carries the loaded record's title.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        (int)Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.SessionType,
                        AuditActions.View.ToString(), 0, wellnessSessionType.Title, (int)Core.Framework.BaseFrameworkBE.ProductType.Wellness, (int)Core.Framework.BaseFrameworkBE.ProductActivityType.Program);

                        Id = LordeFen.Core.Common.Common.CheckNullInt(wellnessSessionType.Id);
                        Title = wellnessSessionType.Title;
                        Code = wellnessSessionType.Code;
                        IsObsolete = wellnessSessionType.IsObsolete;
                    }
                    else
                    {
                        // When no record comes back, the browser is sent to Index through the
                        // response object rather than through a returned action result.
                        Response.Redirect(Url.Page("./Index"));
                    }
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
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)Core.Framework.BaseFrameworkBE.TaskId.Wellness.SessionType, Core.Framework.BaseFrameworkBE.PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)Core.Framework.BaseFrameworkBE.TaskId.Wellness.SessionType, Core.Framework.BaseFrameworkBE.PermissionType.Delete);

            }
            catch (Exception ex)
            {
                 Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Checks the delete permission, decodes the id, asks whether the record is in use, deletes
        /// only if it is not, then maps the result to a message and a redirect.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string WellnessSessionType)
        {
            if (!AllowDelete)
            {
                return RedirectToPage("./Index");
            }
            try
            {
                WellnessSessionType = LordeFen.Core.Common.Common.Decode(WellnessSessionType);
                // Convert.ToInt32 throws on a non-numeric decoded value; the catch below logs it
                // and the handler falls through to the Index redirect.
                int convertedId = Convert.ToInt32(WellnessSessionType);
                int Result = 0;





            // The usage check runs first, so a referenced record never reaches the delete call.
            bool IsUsed = await _wellnessSessionTypeDA.IsWellnessSessionTypeUsed(convertedId, (short)SecuritySession.UserProfile.OrgId);
            if(!IsUsed)
            {
                    Result = await _wellnessSessionTypeDA.DeleteWellnessSessionType(convertedId, (short)SecuritySession.UserProfile.OrgId);

            }
            
            else
            {
                // -101 marks an in-use record here; a delete that returned -101 itself would take
                // the same branch.
                Result = -101;
            }

            if (Result != -101)
            {
                // Only 0 and 1 have cases. A 0 sets the error and then reaches the Index redirect
                // at the end, and any other value reaches that redirect with no message.
                switch (Result)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                    case 1:

                        // The delete is audited with the numeric id rather than a title.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                            SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                            (int)Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.SessionType,
                            AuditActions.Delete.ToString(), 0, "WellnessSessionTypeId - " + convertedId.ToString(),
                            (int)Core.Framework.BaseFrameworkBE.ProductType.Wellness, (int)Core.Framework.BaseFrameworkBE.ProductActivityType.Program);

                        TempData["Message"] = "Record has been deleted successfully";

                        return RedirectToPage("./Index");
                }
            }
            else
            {
                // An in-use record returns to this page, with the decoded id string encoded again,
                // so the message appears beside the unchanged record.
                TempData["ValidationMessage"] = "Referred Record can not be Deleted";
                return RedirectToPage("./Update", "", new { WellnessSessionType = LordeFen.Core.Common.Common.Encode(WellnessSessionType.ToString()), hdnNavId = hdnNavId  });
            }
        }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached after a zero result, an unmatched result or an exception.
            return RedirectToPage("./Index");

        }

        /// <summary>
        /// Permission is checked before validation, and a user without edit rights goes to Index
        /// with no message.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                return RedirectToPage("./Index");
            }
            if (!ModelState.IsValid)
            {
                TempData["ValidationMessage"] = "Please Fill all Required Field";
                // Invalid input redirects instead of returning Page(), so the posted values are
                // lost and OnGet reloads the stored record under the validation message.
                return RedirectToPage("./Update", "", new { WellnessSessionType = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
            }

            try
            {
                long Result = 0;
                // Carries the bound Id and IsObsolete into the same save call that Create uses
                // with Id 0. The organisation id is cast through short here as well.
                Core.Business.WellnessBE.ProgramBE.WellnessSessionType wellnessSessionType = new Core.Business.WellnessBE.ProgramBE.WellnessSessionType()
                {
                    Id = Id,
                    Title = Title,
                    Code = Code,
                    IsObsolete = IsObsolete,
                    OrgId =(int)(short) SecuritySession.UserProfile.OrgId,
                    CreatedUserId = SecuritySession.UserProfile.UserId,
                    UpdatedUserId = SecuritySession.UserProfile.UserId

                };
                Result = await _wellnessSessionTypeDA.AddOrUpdateWellnessSessionType(wellnessSessionType);
                if (Result > 0)
                {
                    // On success the returned id replaces Id and is encoded into the redirect
                    // below.
                    Id = LordeFen.Core.Common.Common.CheckNullInt(Result);
                    TempData["Message"] = "Updated Successfully";
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {

                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                            SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId.ToString(),
                            (int)Core.Framework.BaseFrameworkBE.WellnessScreenId.Program.SessionType,
                            AuditActions.Update.ToString(), 0, "Title - " + Title,(int)Core.Framework.BaseFrameworkBE.ProductType.Wellness,(int)Core.Framework.BaseFrameworkBE.ProductActivityType.Program);
                    }

                    // Redirecting after success makes OnGet reload the saved values, and TempData
                    // keeps the success message for that request.
                    return RedirectToPage("./Update", "", new { WellnessSessionType = LordeFen.Core.Common.Common.Encode(Result.ToString()), hdnNavId = hdnNavId });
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
                    // -104 is reported as an attempt to make a referenced record inactive.
                    TempData["ValidationMessage"] = "Referred Record can not be InActive";
                }

                else
                {
                    TempData["ErrorMessage"] = "Error on updation";

                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On updation";
            }
            // Every non-success result and every exception end here. The page reloads for the
            // posted Id, so the stored values reappear with the message.
            return RedirectToPage("./Update", "", new { WellnessSessionType = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });

        }
    }




}
