/*
 * Razor page model for viewing and saving the consent form of the signed-in user's organisation.
 * The constructor resolves the connection string, screen title and navigation id, then computes
 * the four task permissions that OnPost checks. OnGet and OnPostConsentForm load the
 * organisation's non-obsolete form through ConsentFormDetail. OnPostConsentForm returns it as JSON
 * only when the organisation's configuration enables consent forms. OnPost copies the bound fields
 * into a new entity, stamps the organisation and user from the session, saves it, writes an audit
 * entry and redirects, or redisplays the page with an error message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Common.Master.ConsentForm
{
   
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned from getconnectionstring(configuration), not from the options passed to the
        /// base class; every database and helper call here uses this field.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; private set; }
        public bool AllowEdit { get; private set; }
        public bool AllowDelete { get; private set; }
        public bool AllowRead { get; private set; }
        public int DefaultOrgId { get; set; }
        public string Message { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and passed back on each redirect, so the
        /// page keeps its navigation context after a save.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public LordeFen.Core.Application.MasterBE.ConsentForm ConsentForm { get; set; }

        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.ConsentForm, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        public void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.ConsentForm, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.ConsentForm, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.ConsentForm, PermissionType.Delete);
            AllowRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.ConsentForm, PermissionType.Read);
        }
        /// <summary>
        /// Builds a new ConsentFormDB on every access, so each call gets its own instance over the
        /// same connection string.
        /// </summary>
        private ConsentFormDB _ConsentFormDB => new ConsentFormDB(strConnectionString);
        public async Task OnGet()
        {
            this.ConsentForm = await ConsentFormDetail();
            DefaultOrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
        }
        public async Task<IActionResult> OnPostConsentForm()
        {
            try
            {
                Core.Helper helper = new Core.Helper(strConnectionString);
               // Reads the organisation-level setting "Security.IsActivateConsentForm". If the
               // value cannot be converted to a boolean, Convert.ToBoolean throws, and the catch
               // below turns that into the empty JSON result.
               bool IsActivateConsentForm = Convert.ToBoolean(helper.GetUserConfigurationValueDirect(int.Parse(SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), Convert.ToInt64(0), "Security.IsActivateConsentForm", 0));
                if (IsActivateConsentForm)
                {
                    this.ConsentForm = await ConsentFormDetail();
                    return new JsonResult(this.ConsentForm);
                }
                
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            // Returned when the setting is off or loading failed, so the caller receives an empty
            // string instead of a form.
            return new JsonResult("");

        }
        public async Task<LordeFen.Core.Application.MasterBE.ConsentForm> ConsentFormDetail()
        {
            LordeFen.Core.Application.MasterBE.ConsentForm item = new LordeFen.Core.Application.MasterBE.ConsentForm();
            try
            {

                item.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                item.IsObsolete = false;
                // The item acts as the query filter (session OrgId, IsObsolete false), and the
                // loaded result replaces it.
                item = await _ConsentFormDB.GetConsentForm(item);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrows after logging, so OnGet and OnPost fail outright, while
                // OnPostConsentForm catches the exception and returns empty JSON.
                throw;
            }
            return item;
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Id 0 means create and needs AllowCreate; any other Id means update and needs
                // AllowEdit. For example, Id 5 with AllowEdit false returns 403 before anything is
                // saved.
                if ((ConsentForm.Id == 0 && !AllowCreate) || (ConsentForm.Id != 0 && !AllowEdit))
                    return new StatusCodeResult(403);
                // A fresh entity is built so only Id, Remark, Description and Title come from the
                // post; the organisation and user always come from the session.
                LordeFen.Core.Application.MasterBE.ConsentForm item = new LordeFen.Core.Application.MasterBE.ConsentForm();
                item.Id = ConsentForm.Id;
                item.Remark = ConsentForm.Remark;
                item.Description = ConsentForm.Description;
                item.Title = ConsentForm.Title;
                item.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                item.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
                item.IsObsolete = false;
                int Id = await _ConsentFormDB.InsertUpdateConsentForm(item);
                // A positive returned Id counts as success, and the posted item.Id decides whether
                // the save is logged and reported as a create or an update.
                if (Id > 0)
                {
                    if (item.Id  == 0)
                    {                       

                       
                        await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.ConsentForm, "Create", 0, "Id - " + Id.ToString(), 3, 2023);

                        TempData["Message"] = "Created SuccessFully";
                        return RedirectToPage("./Index", new { hdnNavId });
                    }
                    else
                    {                      

                       
                        await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.ConsentForm, "Update", 0, "Id - " + Id.ToString(), 3, 2023);

                        TempData["Message"] = "Updated SuccessFully";
                        return RedirectToPage("./Index", new { hdnNavId });
                    }
                }
                else
                {
                    if (item.Id == 0)
                        TempData["ErrorMessage"] = "Error On Saving";
                    else
                        TempData["ErrorMessage"] = "Error On Updating";
                }
                // On a failed save, the stored form is reloaded, so the page shows the saved
                // values rather than what was posted.
                this.ConsentForm = await ConsentFormDetail();

                return Page();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
           
        }
    }
}
