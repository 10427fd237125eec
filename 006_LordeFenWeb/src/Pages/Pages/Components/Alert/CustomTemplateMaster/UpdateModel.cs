/*
 * Loads, edits and deletes one custom template. OnGet decodes the Id from the query, reads the
 * matching record through CustomTemplateMasterDB and copies it into the bound properties. OnPost
 * rebuilds the record from the posted values and saves it through
 * CommonCustomTemplateMaster.CreateUpdateValidation. OnPostDelete removes it through
 * CommonUtilityDB.DeleteRecord and writes an audit entry. Edit and delete permissions are resolved
 * in the constructor. Failure paths redirect back to this page with the Id re-encoded by
 * Common.Encode, so the record is reloaded from the database.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using CustomTemplateMasterBE = LordeFen.Core.Components.AlertBE.CustomTemplateMaster;

namespace LordeFen.Web.Pages.Pages.Components.Alert.CustomTemplateMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        #region Properties
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int CustomTemplateMasterId { get; set; }
        [BindProperty]
        public string Title { get; set; }
        /// <summary>
        /// Filled with the same stored title as Title during OnGet.
        /// </summary>
        [BindProperty]
        public string DisableTitle { get; set; }
        /// <summary>
        /// Only MailSubject, MailTemplate and SMSTemplate are required here; Title carries no
        /// [Required], so an empty posted title does not fail validation.
        /// </summary>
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
        /// <summary>
        /// Reused by OnGet as the search filter for the single record.
        /// </summary>
        public CustomTemplateMasterBE DBObj = new CustomTemplateMasterBE();
        #endregion
        #region Constructor
        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            #region ScreenTitle
            ScreenName = SetScreenTitle((int)ComponentsScreenId.Alert.CustomTemplateMaster, strConnectionString);
            #endregion
            #region TaskPermission
            GetPermission();
            #endregion
        }
        /// <summary>
        /// Runs from the constructor, so both flags are set before any handler reads them; OnPost
        /// checks AllowEdit and OnPostDelete checks AllowDelete.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Alert.CustomTemplateMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Alert.CustomTemplateMaster, PermissionType.Delete);
        }
        #endregion

        #region database
        /// <summary>
        /// Each of these three properties returns a new object on every access, all built from the
        /// same connection settings.
        /// </summary>
        public CommonCustomTemplateMaster commonCustomTemplateMaster
        {
            get
            {
                return new CommonCustomTemplateMaster(strConnectionString);
            }
        }
        public CustomTemplateMasterDB customTemplateMasterDb
        {
            get
            {
                return new CustomTemplateMasterDB(strConnectionString);
            }
        }
        public CommonUtilityDB common
        {
            get
            {
                return new CommonUtilityDB(strConnectionString);
            }
        }
        #endregion

        #region OnGet
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // If the decoded value is not a valid integer, int.Parse throws and the catch
                // below redirects to the list with "Record Not Found".
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // An Id of 0 or less skips the lookup, so the page renders with empty fields.
                if (int.Parse(Id) > 0)
                {
                    DBObj.OrgId = SecuritySession.UserProfile.OrgId;
                    DBObj.Id = Convert.ToInt32(Id);
                    // Title is not bound on a GET, so this passes its current value, which is null
                    // then, into the filter.
                    DBObj.Title = Title;
                    customTemplateMasters = await customTemplateMasterDb.GetCustomTemplateList(DBObj);
                    // Every returned row overwrites the bound fields, so with several matches the
                    // last one wins, and with none the fields stay empty.
                    foreach (CustomTemplateMasterBE documentCategoryBEObj in customTemplateMasters)
                    {
                        CustomTemplateMasterId = documentCategoryBEObj.Id;
                        Title = documentCategoryBEObj.Title;
                        DisableTitle = documentCategoryBEObj.Title;
                        MailSubject = documentCategoryBEObj.MailSubject;
                        MailTemplate = documentCategoryBEObj.MailTemplate;
                        SMSTemplate = documentCategoryBEObj.SMSTemplate;
                        IsObsolete = documentCategoryBEObj.IsObsolete;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index");
            }
            return Page();
        }
        #endregion

        #region OnPost
        public async Task<ActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                // Redirecting rather than returning Page() makes OnGet reload the stored record,
                // so the posted edits are discarded.
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CustomTemplateMasterId.ToString()) });
            }
            #region server validation
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                // Missing required fields take the same redirect; only the TempData message
                // survives.
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CustomTemplateMasterId.ToString()) });
            }
            #endregion
            try
            {
                if (ModelState.IsValid)
                {
                    CustomTemplateMasterBE customTemplateMaster = new CustomTemplateMasterBE();
                    // Carrying the bound Id makes CreateUpdateValidation take its update branch
                    // when the Id is above 0 and the save returns a positive number.
                    customTemplateMaster.Id = CustomTemplateMasterId;
                    customTemplateMaster.OrgId = SecuritySession.UserProfile.OrgId;
                    customTemplateMaster.Title = Title;
                    customTemplateMaster.MailSubject = MailSubject;
                    customTemplateMaster.MailTemplate = MailTemplate;
                    customTemplateMaster.SMSTemplate = SMSTemplate;
                    customTemplateMaster.IsObsolete = IsObsolete;
                    customTemplateMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                    keyValuePairs = await commonCustomTemplateMaster.CreateUpdateValidation(SecuritySession.UserProfile.OrgId, customTemplateMaster);
                    // On success the user is sent to the create page, not back to this record.
                    // Failure messages fall through to the redirect at the end of the method.
                    if (keyValuePairs["Id"] == "1")
                    {
                        TempData["Message"] = keyValuePairs["TempData"];
                        return RedirectToPage("./Create");
                    }
                    else if(keyValuePairs["Id"] == "2")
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
                // Exceptions, including a missing status key, are only logged before the final
                // redirect.
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CustomTemplateMasterId.ToString()) });
        }
        #endregion

        #region Delete
        /// <summary>
        /// Named by the Razor Pages handler convention, so it runs for a POST that selects the
        /// Delete handler.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CustomTemplateMasterId.ToString()) });
            }
            try
            {
                // An Id of 0 or less skips the delete and simply redirects back with no message.
                if (CustomTemplateMasterId > 0)
                {
                    // The table is named by a string. Any result of 0 or more counts as success,
                    // and a negative one is reported as a referenced record.
                    var Result = await common.DeleteRecord(SecuritySession.UserProfile.OrgId, CustomTemplateMasterId, "sAlert.tCustomTemplateMaster");
                    if (Result >= 0)
                    {
                        // Unlike the save path in CommonCustomTemplateMaster, this audit call is
                        // made without checking for a non-empty session id.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ComponentsScreenId.Alert.CustomTemplateMaster, "Delete", CustomTemplateMasterId, "Id- " + CustomTemplateMasterId.ToString(), (int)PermissionType.Update, 2023, false, false);
                        TempData["Message"] = "Delete Successfully";
                        return RedirectToPage("./Create");
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Referred Record Cannot Be Deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached when the delete is skipped, refused or throws, and reloads this record
            // through OnGet.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CustomTemplateMasterId.ToString()) });
        }
        #endregion
    }
}
