/*
 * Handles the page that adds a new custom template. The constructor resolves the connection
 * settings, the screen title and the create permission. OnPost rejects users without that
 * permission and checks the required fields. It then builds a record from the posted values and
 * the session's organisation and user, and hands it to
 * CommonCustomTemplateMaster.CreateUpdateValidation. The returned status dictionary decides
 * between redirecting to a fresh create page and re-rendering with an error.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using CustomTemplateMasterBE = LordeFen.Core.Components.AlertBE.CustomTemplateMaster;

namespace LordeFen.Web.Pages.Pages.Components.Alert.CustomTemplateMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        #region Properties 
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Title, MailSubject, MailTemplate and SMSTemplate carry [Required], so an empty value for
        /// any of them makes ModelState invalid in OnPost; IsObsolete does not.
        /// </summary>
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public string MailSubject { get; set; }
        [BindProperty]
        [Required]
        public string MailTemplate { get; set; }
        [BindProperty]
        [Required]
        public string SMSTemplate { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        public List<CustomTemplateMasterBE> customTemplateMasters { get; set; }
        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        #endregion

        #region Constructor
        public CreateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The injected options go only to the base class; this page's own data calls use the
            // settings returned by getconnectionstring.
            strConnectionString = getconnectionstring(configuration); ;
            #region ScreenTitle
            ScreenName = SetScreenTitle((int)ComponentsScreenId.Alert.CustomTemplateMaster, strConnectionString);
            #endregion
            #region TaskPermission
            // Runs in the constructor, so AllowCreate is set before any handler reads it.
            GetPermission();
            #endregion
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Alert.CustomTemplateMaster, PermissionType.Create);
        }
        #endregion

        #region database object
        /// <summary>
        /// Each access builds a new CommonCustomTemplateMaster over the same connection settings.
        /// </summary>
        public CommonCustomTemplateMaster commonCustomTemplateMaster
        {
            get
            {
                return new CommonCustomTemplateMaster(strConnectionString);
            }
        }
        #endregion

        #region OnPost
        public async Task<ActionResult> OnPost()
        {
            if (!AllowCreate)
            {
                // Answers with a bare 403 status, so no TempData message is set.
                return StatusCode(StatusCodes.Status403Forbidden);
            }
            #region server validation
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                // Re-renders the current page with the posted values still bound instead of
                // redirecting.
                return Page();
            }
            #endregion
            try
            {
                if (ModelState.IsValid)
                {
                    // Id is not set here, so the record reaches CreateUpdateValidation with its
                    // default Id, which that method treats as a create when it is 0.
                    CustomTemplateMasterBE customTemplateMaster = new CustomTemplateMasterBE();
                    customTemplateMaster.OrgId = SecuritySession.UserProfile.OrgId;
                    customTemplateMaster.Title = Title;
                    customTemplateMaster.MailSubject = MailSubject;
                    customTemplateMaster.MailTemplate = MailTemplate;
                    customTemplateMaster.IsObsolete = IsObsolete;
                    customTemplateMaster.SMSTemplate = SMSTemplate;
                    customTemplateMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                    keyValuePairs = await commonCustomTemplateMaster.CreateUpdateValidation(SecuritySession.UserProfile.OrgId, customTemplateMaster);
                    // CreateUpdateValidation always fills both keys, so these indexers find them.
                    // Status "1" redirects to a fresh create page, and the message travels in
                    // TempData across the redirect.
                    if (keyValuePairs["Id"] == "1")
                    {
                        TempData["Message"] = keyValuePairs["TempData"];
                        return RedirectToPage("./Create");
                    }
                    else if (keyValuePairs["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = keyValuePairs["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = keyValuePairs["TempData"];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the save path, is only logged; the page is
                // then re-rendered with whatever TempData has been set.
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        #endregion
    }
}
