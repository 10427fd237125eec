/*
 * Edits or deletes one WellnessSessionSybType record identified by an encoded id in the request.
 * OnGet decodes the id with Common.Decode, loads the record for the user's organisation, fills the
 * bound fields and session-type dropdown, and writes a View audit entry. OnPost saves the posted
 * fields through the same AddOrUpdate call the Create page uses. OnPostDelete refuses records the
 * data layer reports as in use. Both post handlers end in redirects rather than Page(),
 * re-encoding the id with Common.Encode, so OnGet always rebuilds the edit form from stored data.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Wellness.WellnessSessionSybType
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }
        /// <summary>
        /// AllowEdit and AllowDelete are set once in the constructor. A failure before
        /// GetPermission leaves both false, and both post handlers then send the user to Index.
        /// </summary>
        public bool AllowDelete { get; set; }


        /// <summary>
        /// Carries the record across the post; OnPost uses it both for the saved entity and for the
        /// redirect back to this page.
        /// </summary>
        [Required]
        [BindProperty]
        public int Id { get; set; }

        [Required]
        [BindProperty]
        public string Title { get; set; }

        [Required]
        [BindProperty]
        public string Code { get; set; }
        [Required]
        [BindProperty]
        public int WellnessSessionTypeId { get; set; }

        /// <summary>
        /// Unlike Create, the active flag is editable here and is saved as posted.
        /// </summary>
        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Filled only in OnGet; the post handlers never need it because they always redirect.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> sessionTypeList { get; set; } = new List<SelectListItem>();


        public UpdateModel(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
            : base(httpContextAccessor, strConnectionString)
        {
            try
            {
                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.WellnessScreenId.Program.SessionSybType, _strConnectionString);
                // Unlike Create, the session-type list is not bound here but in OnGet.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each access builds a new data-access object from the connection set in the constructor.
        /// </summary>
        public WellnessSessionTypeDA _wellnessSessionTypeDA => new WellnessSessionTypeDA(_strConnectionString);
        public WellnessSessionSybTypeDA _wellnessSessionSybTypeDA => new WellnessSessionSybTypeDA(_strConnectionString);

        public async System.Threading.Tasks.Task OnGet(string WellnessSessionSybType)
        {
            try
            {
                // Bound first, so the dropdown exists even when the id is missing or the record is
                // not found.
                BindSessionTypeList();
                // The parameter arrives encoded, so Decode must run before CheckNullInt. An id
                // that does not come out above zero leaves every field at its default, and no
                // audit entry is written.
                WellnessSessionSybType = LordeFen.Core.Common.Common.Decode(WellnessSessionSybType);
                if (LordeFen.Core.Common.Common.CheckNullInt(WellnessSessionSybType) > 0)
                {
                    // The org id is passed with the record id, and a null result sends the browser
                    // to Index.
                    LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionSybType wellnessSessionSybType = await _wellnessSessionSybTypeDA.GetWellnessSessionSybType(LordeFen.Core.Common.Common.CheckNullInt(WellnessSessionSybType), (short)SecuritySession.UserProfile.OrgId);
                    if (wellnessSessionSybType != null)
                    {
                        // The View audit entry carries the record's title and is written before
                        // the fields are copied.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                           (int)BaseFrameworkBE.WellnessScreenId.Program.SessionSybType, "View", 0, wellnessSessionSybType.Title, (int)BaseFrameworkBE.Category.Wellness, (int)BaseFrameworkBE.EmployerCodingConfigurationCategory.Wellness);
                        Id = LordeFen.Core.Common.Common.CheckNullInt(wellnessSessionSybType.Id);
                        Title = wellnessSessionSybType.Title;
                        Code = wellnessSessionSybType.Code;
                        WellnessSessionTypeId=wellnessSessionSybType.WellnessSessionTypeId;
                        IsObsolete = wellnessSessionSybType.IsObsolete;
                    }
                    else
                    {
                        Response.Redirect(Url.Page("./Index"));
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Both rights are looked up once per request for the same task id the other pages of this
        /// screen use.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Wellness.SessionSybType,
                        BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Wellness.SessionSybType,
                          BaseFrameworkBE.PermissionType.Delete);
        }


        public async Task<IActionResult> OnPostDelete(string WellnessSessionSybType)
        {
            // Checked before decoding, so a user without delete rights is sent to Index with no
            // message.
            if (!AllowDelete)
            {
                return RedirectToPage("./Index");
            }
            try
            {
                WellnessSessionSybType = LordeFen.Core.Common.Common.Decode(WellnessSessionSybType);
                // Convert.ToInt32 throws on text that is not a number; the catch below logs it,
                // and the method falls through to the Index redirect.
                int convertedId = Convert.ToInt32(WellnessSessionSybType);

                int Result = 0;
                // A record the data layer reports as used is never deleted. -101 is a local marker
                // for that case, not a value returned by the delete call.
                int isReferenced = await _wellnessSessionSybTypeDA.IsWellnessSessionSybTypeUsed(convertedId, (short)SecuritySession.UserProfile.OrgId) ? 1 : 0;
                if (isReferenced == 0)
                {
                    int result = await _wellnessSessionSybTypeDA.DeleteWellnessSessionSybType(convertedId, (short)SecuritySession.UserProfile.OrgId);
                    Result = result;
                }
                else
                {
                    Result = -101;
                }

                if (Result != -101)
                {
                    // 1 means deleted: the handler audits, sets the message and redirects to an
                    // empty Create page, since this record no longer exists. 0 sets an error
                    // message and leaves the switch for the Index redirect; any other value
                    // reaches that redirect with no message.
                    switch (Result)
                    {
                        case 0:
                            TempData["ErrorMessage"] = "Error on Deletion";
                            break;
                        case 1:
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.WellnessScreenId.Program.SessionSybType,
                                "Delete", 0, "WellnessSessionSybTypeId - " + convertedId.ToString(), (int)BaseFrameworkBE.Category.Wellness, (int)BaseFrameworkBE.EmployerCodingConfigurationCategory.Wellness);

                            TempData["Message"] = "Record has been deleted successfully";
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                }
                else
                {
                    // The decoded id is encoded again, so the redirect returns to this same record
                    // with the message shown.
                    TempData["ValidationMessage"] = "Referred Record can not be Deleted";
                    return RedirectToPage("./Update", new
                    {
                        WellnessSessionSybType = LordeFen.Core.Common.Common.Encode(WellnessSessionSybType),
                        hdnNavId = hdnNavId
                    });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return RedirectToPage("./Index");
        }


        public async Task<IActionResult> OnPost()
        {
            // Without update rights the post goes to Index with no message.
            if (!AllowEdit)
            {
                return RedirectToPage("./Index");
            }
            if (!ModelState.IsValid)
            {
                TempData["ValidationMessage"] = "Please Fill all Required Field";
                // Invalid input redirects instead of redisplaying, so the form reloads the stored
                // record and the posted edits are not shown again.
                return RedirectToPage("./Update", new
                {
                    WellnessSessionSybType = LordeFen.Core.Common.Common.Encode(Id.ToString()),
                    hdnNavId = hdnNavId
                });
            }
            try
            {
                long Result = 0;


                // Carries the posted Id, so the AddOrUpdate call that Create uses gets an existing
                // id here. CreatedUserId is also set to the current user.
                LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionSybType sessionSybType = new LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionSybType
                {
                    Id = Id,
                    Title = Title,
                    Code = Code,
                    WellnessSessionTypeId=WellnessSessionTypeId,
                    IsObsolete = IsObsolete,
                    OrgId = SecuritySession.UserProfile.OrgId,
                    CreatedUserId = SecuritySession.UserProfile.UserId,
                    UpdatedUserId = SecuritySession.UserProfile.UserId
                };
                // Codes: above zero is the saved id, -102 a duplicate title, -103 a duplicate
                // code, -104 a referenced record that cannot be set inactive; anything else is a
                // failure.
                Result = await _wellnessSessionSybTypeDA.AddOrUpdateWellnessSessionSybType(sessionSybType);

                if (Result > 0)
                {
                    Id = LordeFen.Core.Common.Common.CheckNullInt(Result);
                    TempData["Message"] = "Updated Successfully";
                    if (SecuritySession.UserProfile.SessionId != null && SecuritySession.UserProfile.SessionId != string.Empty)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(),
                           (int)BaseFrameworkBE.WellnessScreenId.Program.SessionSybType, "Update", 0, "Title - " + Title, (int)BaseFrameworkBE.Category.Wellness, (int)BaseFrameworkBE.EmployerCodingConfigurationCategory.Wellness);
                    }
                    // Success redirects with the returned id, so a save that returns 42 reloads
                    // record 42 through Encode and OnGet.
                    return RedirectToPage("./Update", new
                    {
                        WellnessSessionSybType = LordeFen.Core.Common.Common.Encode(Result.ToString()),
                        hdnNavId = hdnNavId
                    });
                }
                else if (Result == -102)
                {
               
                    TempData["ValidationMessage"] = "Title Already Exists";
                }

                else if (Result == -103)
                {
                  
                    TempData["ErrorMessage"] = "Code Already Exists";
                }
                else if (Result == -104)
                {
                  
                    TempData["ValidationMessage"] = "Referred Record can not be InActive";
                }

                else
                {
                   
                    TempData["ErrorMessage"] = "Error on updation";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On updation";
            }

            // Every path that does not succeed ends here, including exceptions. The id is the
            // posted Id, so the user returns to the same record, which shows stored values and the
            // TempData message.
            return RedirectToPage("./Update", new
            {
                WellnessSessionSybType = LordeFen.Core.Common.Common.Encode(Id.ToString()),
                hdnNavId = hdnNavId
            });
        }


        private void BindSessionTypeList()
        {
            try
            {
                List<LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionType> sessionType = new List<LordeFen.Core.Business.WellnessBE.ProgramBE.WellnessSessionType>();
                short orgId = (short)SecuritySession.UserProfile.OrgId;
                // Blocks on the async call, since this synchronous helper is called from OnGet
                // before any await.
                sessionType = _wellnessSessionTypeDA.ListWellnessSessionType(orgId, 1, "", "").GetAwaiter().GetResult();
                sessionTypeList = sessionType.Select(x => new SelectListItem { Value = x.Id.ToString(), Text = x.Title }).ToList();

            }
            catch (Exception ex)
            {
                // A failure leaves the dropdown empty but lets OnGet go on loading the record.
                Serilog.Log.Error(ex, ex.Message);
            }
        }
    }
}
