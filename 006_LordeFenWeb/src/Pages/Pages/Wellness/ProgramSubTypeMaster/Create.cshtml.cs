/*
 * Razor Pages model for adding a program sub type under a chosen program type. The constructor
 * resolves the connection options, the screen title, the hdnNavId query value and the Create
 * permission, then fills the program type dropdown. OnPost checks that permission, the model state
 * and each required field. It then builds a ProgramSubTypeMaster with Id 0 and passes it to
 * AddOrUpdateProgramSubTypeMaster. A positive result is audited and followed by a redirect to an
 * empty Create page; negative codes become TempData messages on the redisplayed form.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LazyCache;
using LazyCache.Providers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
namespace LordeFen.Web.Pages.Pages.Wellness.ProgramSubTypeMaster
{
    public class CreateModel : MasterPageModel
    {

        //common
        #region Common
        private readonly IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Stays false if the permission lookup throws, because both GetPermission and the
        /// constructor log and swallow errors, so OnPost then refuses to create.
        /// </summary>
        public bool AllowCreate { get; set; }
        #endregion
        #region BindField
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public int ProgramTypeId { get; set; }
        #endregion
        /// <summary>
        /// Read from the query string in the constructor and passed back on the success redirect,
        /// so the navigation value is kept across the round trip.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        //dropdown
        #region DropDown
        [BindProperty]
        public List<SelectListItem> programTypeList { get; set; } = new List<SelectListItem>();
        #endregion

        /// <summary>
        /// All steps share one try block, so a failure is only logged and the later steps
        /// (permission, dropdown) are skipped, leaving their defaults.
        /// </summary>
        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, strConnectionString)
        {

            try
            {
                _strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.WellnessScreenId.Program.ProgramSubTypeMaster, _strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);


                GetPermission();
                BindDropDownList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        //DA

        #region DataObject

        public LordeFen.Infrastructure.Business.Wellness.ProgramTypeMasterDA _programTypeMasterDA { get { return new LordeFen.Infrastructure.Business.Wellness.ProgramTypeMasterDA(_strConnectionString); } }

        /// <summary>
        /// Each read builds a new data access object from the connection options, so calls share no
        /// instance.
        /// </summary>
        public LordeFen.Infrastructure.Business.Wellness.ProgramSubTypeMasterDA _programSubTypeMasterDA { get { return new LordeFen.Infrastructure.Business.Wellness.ProgramSubTypeMasterDA(_strConnectionString); } }
        #endregion
        public void OnGet()
        {

        }
        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                // The dropdown is rebuilt before Page() because the select list must be filled
                // again for the redisplayed form.
                BindDropDownList();
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ValidationMessage"] = "Please Fill all Required Field";
                BindDropDownList();
                return Page();
            }
            try
            {
                // Title, Code and ProgramTypeId are checked in that order, and the first empty one
                // returns the page with a single message.
                if (LordeFen.Core.Common.Common.CheckNullString(Title) == "")
                {
                    TempData["ValidationMessage"] = "Enter Title";
                    return Page();
                }
                if (LordeFen.Core.Common.Common.CheckNullString(Code) == "")
                {
                    TempData["ValidationMessage"] = "Enter Code";
                    return Page();
                }
                // [Required] does not reject 0 on a non-nullable int, so a program type left
                // unselected arrives as 0 and is caught here.
                if (ProgramTypeId == 0)
                {
                    TempData["ValidationMessage"] = "Select Program Type";
                    return Page();
                }
                if (ModelState.IsValid)
                {
                    // Id is forced to 0 on both the page and the entity, so no posted Id value
                    // reaches AddOrUpdateProgramSubTypeMaster.
                    Id = 0;
                    long Result = 0;
                    Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster _ProgramSubTypeMaster = new Core.Business.WellnessBE.ProgramBE.ProgramSubTypeMaster();
                    _ProgramSubTypeMaster.Id = 0;
                    _ProgramSubTypeMaster.ProgramTypeMasterId = ProgramTypeId;
                    _ProgramSubTypeMaster.Title = Title;
                    _ProgramSubTypeMaster.Code = Code;
                    _ProgramSubTypeMaster.IsObsolete = false;
                    // Organisation and user come from the session profile, not from the form, and
                    // OrgId is narrowed to short for the entity.
                    _ProgramSubTypeMaster.OrgId = (short)SecuritySession.UserProfile.OrgId;
                    _ProgramSubTypeMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                    _ProgramSubTypeMaster.UpdatedUserId = SecuritySession.UserProfile.UserId;
                    Result = await _programSubTypeMasterDA.AddOrUpdateProgramSubTypeMaster(_ProgramSubTypeMaster);
                    // A positive result is taken as the new record's id. -102 and -103 mean a
                    // duplicate title or code, and any other value, including 0, is a general
                    // failure.
                    if (Result > 0)
                    {
                        Id = LordeFen.Core.Common.Common.CheckNullInt(Result);
                        TempData["Message"] = "Created Successfully";

                        // The audit entry is written only when the session profile has a
                        // SessionId.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)BaseFrameworkBE.WellnessScreenId.Program.ProgramSubTypeMaster, AuditActions.Create.ToString(), 0, "Title - " + Title);
                        }

                        // Redirecting after success means a browser refresh does not repost the
                        // form, and TempData carries the message across the redirect.
                        return RedirectToPage("./Create", "", new { hdnNavId });
                    }
                    else if (Result == -102)
                        TempData["ValidationMessage"] = "Title Already Exists";
                    else if (Result == -103)
                        TempData["ValidationMessage"] = "Code Already Exists";
                    else
                        TempData["ErrorMessage"] = "Error on creation";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            // The duplicate, failure and exception paths all end here and redisplay the posted
            // form with a fresh dropdown.
            BindDropDownList();
            return Page();
        }
        private void GetPermission()
        {
            try
            {
                // Only the Create permission is read here.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Wellness.ProgramSubTypeMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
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
                // The constructor cannot await and reaches this method through BindDropDownList,
                // so the query is waited on synchronously. Only program types of the Program
                // identity are listed, with both text filters empty.
                result = _programTypeMasterDA.ListProgramTypeMaster(orgId, (int)Wellness.ProgramTypeIdentity.Program, "", "").GetAwaiter().GetResult();

                // Each program type becomes an option whose value is its Id, which matches the
                // integer bound to ProgramTypeId.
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
