/*
 * Razor Pages model for editing or deleting one program sub type, identified by an encoded
 * ProgramSubType value. OnGet decodes that value, loads the record for the session's organisation
 * and copies its fields into the bound properties; when no record is found it redirects to the
 * index page. OnPost sends the edited fields to AddOrUpdateProgramSubTypeMaster, and OnPostDelete
 * removes the record unless IsProgramSubTypeMasterUsed reports it in use. Both handlers first
 * check the Edit or Delete permission set in the constructor. Apart from a permission refusal,
 * every OnPost outcome redirects back to Update, so messages travel in TempData and the next OnGet
 * refills the form.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Wellness.ProgramSubTypeMaster
{
    public class UpdateModel : MasterPageModel
    {

        //common
        #region Common
        private readonly IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Both flags stay false if the permission lookup throws, since GetPermission logs and
        /// swallows the error.
        /// </summary>
        public bool AllowDelete { get; set; }
        #endregion


        #region BindProperty
        /// <summary>
        /// Carries the record id from OnGet into the post, and OnPost encodes it to build its
        /// redirect value.
        /// </summary>
        [BindProperty]
        [Required]
        public int Id { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public int ProgramTypeMasterId { get; set; }
        /// <summary>
        /// Sent to the update as posted; making a referenced record inactive comes back as -104.
        /// </summary>
        [BindProperty]
        public bool IsObsolete { get; set; }
        #endregion
        [BindProperty]
        public int? hdnNavId { get; private set; }
        //dropdown
        #region DropDown
        [BindProperty]
        public List<SelectListItem> programTypeList { get; set; } = new List<SelectListItem>();
        #endregion
        /// <summary>
        /// Unlike the Create page, the dropdown is not filled here; OnGet fills it.
        /// </summary>
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, strConnectionString)
        {
            try
            {
                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.WellnessScreenId.Program.ProgramSubTypeMaster, _strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        //DA

        #region DataObject

        public LordeFen.Infrastructure.Business.Wellness.ProgramTypeMasterDA _programTypeMasterDA { get { return new LordeFen.Infrastructure.Business.Wellness.ProgramTypeMasterDA(_strConnectionString); } }

        public LordeFen.Infrastructure.Business.Wellness.ProgramSubTypeMasterDA _programSubTypeMasterDA { get { return new LordeFen.Infrastructure.Business.Wellness.ProgramSubTypeMasterDA(_strConnectionString); } }
        #endregion

        public async Task OnGet(string ProgramSubType)
        {
            try
            {
                // The dropdown is filled before the id is checked, so it is present even when no
                // valid id is given.
                BindDropDownList();
                // The route value arrives encoded, and after decoding, a value that CheckNullInt
                // does not turn into a positive number leaves the form empty.
                ProgramSubType = LordeFen.Core.Common.Common.Decode(ProgramSubType);
                if (LordeFen.Core.Common.Common.CheckNullInt(ProgramSubType) > 0)
                {
                    Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster result = new Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster();
                    // The lookup passes the session's organisation together with the decoded id.
                    result = await _programSubTypeMasterDA.GetProgramSubTypeMaster(LordeFen.Core.Common.Common.CheckNullInt(ProgramSubType), (short)SecuritySession.UserProfile.OrgId);
                    // A null result sends the browser to the index page instead of filling the
                    // form.
                    if (result != null)
                    {
                        // The View audit is written before the fields are copied, with the
                        // record's title as its detail text.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)BaseFrameworkBE.WellnessScreenId.Program.ProgramSubTypeMaster, AuditActions.View.ToString(), 0, result.Title);
                        Id = LordeFen.Core.Common.Common.CheckNullInt(result.Id);
                        Title = result.Title;
                        Code = result.Code;
                        ProgramTypeMasterId = result.ProgramTypeMasterId;
                        IsObsolete = result.IsObsolete;
                    }
                    else
                        Response.Redirect(Url.Page("./index"));

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Wellness.ProgramSubTypeMaster, BaseFrameworkBE.PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Wellness.ProgramSubTypeMaster, BaseFrameworkBE.PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task<IActionResult> OnPostDelete(string ProgramSubType)
        {
            // Permission is checked before anything is decoded; without it the user is sent to the
            // index with no message.
            if (!AllowDelete)
                return RedirectToPage("./index");
            try
            {
                ProgramSubType = LordeFen.Core.Common.Common.Decode(ProgramSubType);
                // Convert.ToInt32 throws on a non-numeric decoded value; the catch logs it and the
                // method ends at the index redirect.
                var convertedProgramId = Convert.ToInt32(ProgramSubType);
                var Result = 0;
                var reference = 0;
                // A record reported as in use is never passed to DeleteProgramSubTypeMaster, and
                // -101 marks that case locally so the check below can send it back to Update.
                reference = (await _programSubTypeMasterDA.IsProgramSubTypeMasterUsed(convertedProgramId, (short)SecuritySession.UserProfile.OrgId)) ? 1 : 0;
                if (reference == 0)
                {
                    Result = await _programSubTypeMasterDA.DeleteProgramSubTypeMaster(convertedProgramId, (short)SecuritySession.UserProfile.OrgId);
                }
                else
                {
                    Result = -101;
                }
                if (Result != -101)
                {
                    // Only 0 and 1 are handled. 1 writes the Delete audit and redirects to a blank
                    // Create page, 0 sets an error, and any other value falls through to the index
                    // redirect.
                    switch (Result)
                    {
                        case 0:
                            TempData["ErrorMessage"] = "Error on Deletion";
                            break;
                        case 1:
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.WellnessScreenId.Program.ProgramSubTypeMaster, AuditActions.Delete.ToString(), 0, "ProgramSubTypeId - " + ProgramSubType);
                            TempData["Message"] = "Record has been deleted successfully";

                            return RedirectToPage("./Create", "", new { hdnNavId });
                    }
                }
                else
                {
                    TempData["ValidationMessage"] = "Referred Record can not be Deleted";
                    // The decoded id is encoded again so the Update page can reload the same
                    // record and show the message.
                    return RedirectToPage("./Update", "", new { ProgramSubType = LordeFen.Core.Common.Common.Encode(ProgramSubType), hdnNavId });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./index");
        }
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
                return RedirectToPage("./index");
            if (!ModelState.IsValid)
            {
                TempData["ValidationMessage"] = "Please Fill all Required Field";
                BindDropDownList();
                // Nothing is rendered from this request; the redirect reloads the record from
                // storage, so the form shows stored values again next to the message.
                return RedirectToPage("./Update", "", new { ProgramSubType = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
            }
            try
            {
                if (ModelState.IsValid)
                {
                    long Result = 0;
                    Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster _ProgramSubTypeMaster = new Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster();
                    _ProgramSubTypeMaster.Id = Id;
                    _ProgramSubTypeMaster.Title = Title;
                    _ProgramSubTypeMaster.Code = Code;
                    _ProgramSubTypeMaster.ProgramTypeMasterId = ProgramTypeMasterId;
                    _ProgramSubTypeMaster.IsObsolete = IsObsolete;
                    _ProgramSubTypeMaster.OrgId = (short)SecuritySession.UserProfile.OrgId;
                    _ProgramSubTypeMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                    _ProgramSubTypeMaster.UpdatedUserId = SecuritySession.UserProfile.UserId;
                    Result = await _programSubTypeMasterDA.AddOrUpdateProgramSubTypeMaster(_ProgramSubTypeMaster);
                    // A positive result is taken as the saved record's id and used for the
                    // redirect. -102 and -103 mean a duplicate title or code, -104 refuses to make
                    // a referenced record inactive, and anything else is a general failure.
                    if (Result > 0)
                    {
                        Id = LordeFen.Core.Common.Common.CheckNullInt(Result);
                        TempData["Message"] = "Updated Successfully";
                        // The Update audit entry is written only when the session profile has a
                        // SessionId.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)BaseFrameworkBE.WellnessScreenId.Program.ProgramSubTypeMaster, AuditActions.Update.ToString(), 0, "Title - " + Title);

                        }
                        return RedirectToPage("./Update", "", new { ProgramSubType = LordeFen.Core.Common.Common.Encode(Result.ToString()), hdnNavId });
                    }
                    else if (Result == -102)
                        TempData["ErrorMessage"] = "Title Already Exists";
                    else if (Result == -103)
                        TempData["ErrorMessage"] = "Code Already Exists";
                    else if (Result == -104)
                        TempData["ValidationMessage"] = "Referred Record can not be InActive";
                    else
                        TempData["ErrorMessage"] = "Error on updation";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On updation";
            }
            // Failure and exception paths reload the page by the posted Id, so their TempData
            // message appears over freshly loaded values.
            return RedirectToPage("./Update", "", new { ProgramSubType = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
        }

        //dropdownlist
        #region DropDown
        public void BindDropDownList()
        {
            try
            {
                BindProgramTypeList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        public void BindProgramTypeList()
        {
            try
            {
                List<Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster> result = new List<Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster>();

                short orgId = (short)SecuritySession.UserProfile.OrgId;
                // OnGet reaches this through the synchronous BindDropDownList, so the async query
                // is waited on with GetAwaiter().GetResult().
                result = _programTypeMasterDA.ListProgramTypeMaster(orgId, (int)Wellness.ProgramTypeIdentity.Program, "", "").GetAwaiter().GetResult();

                // Option values are the program type Ids, which match the integer bound to
                // ProgramTypeMasterId.
                programTypeList = result.Select(x => new SelectListItem
                {
                    Value = x.Id.ToString(),
                    Text = x.Title,
                }).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion
    }
}
