/*
 * Razor page model for editing or deleting one setup group record, relying on
 * SetupGroupMasterCommon for all data access. OnGet decodes the Id from the route, loads the
 * record through AssignValuesToControls, copies it into the bound properties and fills both
 * dropdowns. OnPost rebuilds an entity from the bound fields and saves it through
 * CreateOrUpdateSetupGroupMaster. On success it redirects to Create; otherwise it redirects back
 * to Update with the encoded id. OnPostDelete removes the row through CommonUtilityDB and clears
 * the same organisation-keyed cache entries that a save clears. Messages reach the next request
 * through TempData.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using LazyCache;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;
using LordeFen.Core.Framework;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.SetupGroupMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration rather than from the injected options, and
        /// used by both helper instances below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment _env;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public long SetupGroupMasterId { get; set; }
        [BindProperty]
        public string OrderIndex { get; set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public int MainTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMainTypeGroup { get; set; }
        [BindProperty]
        [Required]
        public int SetupGroupTypeId { get; set; } 
        /// <summary>
        /// IsActive, IsObsolete and IsPublish are bound as strings. OnPost treats only the exact
        /// lowercase "true" as true; any other text, or null, becomes false.
        /// </summary>
        [BindProperty]
        public string IsActive { get; set; }
        [BindProperty]
        public string IsObsolete { get; set; }
        [BindProperty]
        public string IsPublish { get; set; }
        [BindProperty]
        public bool IsProviderHealthCheckup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSetupGroupType { get; set; }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Holds the status dictionary from the last save, with "Id" set to "1" or "2" and
        /// "Tempvalue" holding the message.
        /// </summary>
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

        public UpdateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IWebHostEnvironment env) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The injected options go only to the base class. This page uses the connection
                // string rebuilt from configuration.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.SetupGroup, strConnectionString);
                // Permission flags are computed once per page instance. If anything in this block
                // throws, the catch only logs it, so AllowEdit and AllowDelete stay false.
                GetPermission();
                Configuration = configuration;
                _env = env;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #region Instances
        public CommonUtilityDB commonUtilityDB => new CommonUtilityDB(strConnectionString);
        /// <summary>
        /// A new SetupGroupMasterCommon is built on each access, sharing this page's accessor,
        /// connection string, configuration and environment.
        /// </summary>
        public SetupGroupMasterCommon _Common => new SetupGroupMasterCommon(_httpContextAccessor, strConnectionString, Configuration,_env);
        #endregion Instances
        private void GetPermission()
        {
            try
            {
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.SetupGroup, BaseFrameworkBE.PermissionType.Delete);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.SetupGroup, BaseFrameworkBE.PermissionType.Update);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Queries by Id and then picks the row whose Id matches. If no row matches, FirstOrDefault
        /// returns null, the first property read throws, and the catch only logs it. The bound
        /// fields keep their defaults and the dropdowns below still load.
        /// </summary>
        public async Task AssignValuesToControls(int Id)
        {
            try
            {
                
                SetupGroupMasterEntities setupGroupMasterEntities = new SetupGroupMasterEntities();
                setupGroupMasterEntities.Id = Id;
                List<SetupGroupMasterEntities> setupGroupMasterList = await _Common.GetAvailableSetupMaster(setupGroupMasterEntities);
                setupGroupMasterEntities = setupGroupMasterList.FirstOrDefault(e => e.Id == Id);
                SetupGroupMasterId = setupGroupMasterEntities.Id;
                Code = setupGroupMasterEntities.Code;
                Title = setupGroupMasterEntities.Title;
                MainTypeId = setupGroupMasterEntities.MainTypeId;
                SetupGroupTypeId = setupGroupMasterEntities.SetupGroupTypeId;
                OrderIndex = setupGroupMasterEntities.OrderIndex;
                // bool.ToString yields "True" or "False" with a capital letter.
                IsObsolete = setupGroupMasterEntities.IsObsolete.ToString();
                IsActive = setupGroupMasterEntities.IsActive.ToString();
                IsPublish = setupGroupMasterEntities.IsPublish.ToString();
                IsProviderHealthCheckup = setupGroupMasterEntities.IsProviderHealthCheckup;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Loaded outside the try block so the dropdowns are filled even when reading the
            // record failed. An exception here reaches OnGet's catch.
            ddlMainTypeGroup = await _Common.LoadMainTypeDropDopDown();
            ddlSetupGroupType = await _Common.LoadSetupTypeGroupDropDown();
        }


        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The route value arrives encoded. If decoding fails or the result is not numeric,
                // the catch sends the user to Index with "Record Not Found".
                Id = LordeFen.Core.Common.Common.Decode(Id);
                await AssignValuesToControls(Convert.ToInt32(Id));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index");
            }
            return Page();
        }

        public async Task<IActionResult> OnPost()
        {
            // On failed validation the page redirects instead of re-rendering. The GET request
            // then reloads the stored record, so the posted edits are not shown again.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlMainTypeGroup = await _Common.LoadMainTypeDropDopDown();
                ddlSetupGroupType = await _Common.LoadSetupTypeGroupDropDown();
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupGroupMasterId.ToString()) });
            }
            try
            {
                if (ModelState.IsValid)
                {
                    SetupGroupMasterEntities setupGroupMasterEntities = new SetupGroupMasterEntities();
                    setupGroupMasterEntities.Id = SetupGroupMasterId;
                    setupGroupMasterEntities.Code = Code;
                    setupGroupMasterEntities.Title = Title;
                    setupGroupMasterEntities.MainTypeId = MainTypeId;
                    setupGroupMasterEntities.SetupGroupTypeId = SetupGroupTypeId;
                    setupGroupMasterEntities.OrderIndex = OrderIndex;
                    // Only the lowercase string "true" maps to true. For example, a posted "True"
                    // gives false.
                    setupGroupMasterEntities.IsActive = IsActive == "true" ? true : false;
                    setupGroupMasterEntities.IsPublish = IsPublish == "true" ? true : false;
                    setupGroupMasterEntities.IsObsolete = IsObsolete == "true" ? true : false;
                    setupGroupMasterEntities.IsProviderHealthCheckup = IsProviderHealthCheckup;

                    keyValuePairs = await _Common.CreateOrUpdateSetupGroupMaster(setupGroupMasterEntities);

                    if (keyValuePairs != null)
                    {
                        // "1" means the save succeeded: the message goes to TempData and the user
                        // moves to Create. "2" stores the failure text, and execution falls
                        // through to the redirect back to Update.
                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                            return RedirectToPage("./Create");
                        }
                        else if (keyValuePairs["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = keyValuePairs["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading page";
                Log.Error(ex, ex.Message);
            }
            ddlMainTypeGroup = await _Common.LoadMainTypeDropDopDown();
            ddlSetupGroupType = await _Common.LoadSetupTypeGroupDropDown();
            // The id is re-encoded so that OnGet can decode it on the next request.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupGroupMasterId.ToString()) });
        }

        /// <summary>
        /// Deletion needs a positive bound SetupGroupMasterId. With 0 it skips straight to the
        /// redirect back to Update without setting a message.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            IAppCache cache = new CachingService();

            try
            {
                if (Convert.ToInt32(SetupGroupMasterId) > 0)
                {
                    int Result = 0;

                    // The organisation id, the record id and the table name are passed to the
                    // shared delete helper, which returns a status code.
                    Result = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId),
                        Convert.ToInt32(SetupGroupMasterId), "sExamination.tSetupGroupMaster");
                    // A result of 1 means the row was removed. 0 is reported as a general failure
                    // and -101 as a record that is still referenced. Any other value sets no
                    // message.
                    if (Result == 1)
                    {
                        // These are the same org-prefixed keys that a save clears, so the
                        // dropdowns that list setup groups are rebuilt.
                        cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadRoundDropDownListsNg");
                        cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadSetupGroupDropDownLists");
                        TempData["Message"] = "Deleted Successsfully";
                        if (SecuritySession.UserProfile.SessionId != null || !string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            // The delete is audited with the record id both as the audit record id
                            // and inside the "Id-" description text.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                            (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.SetupGroup, "Delete", Convert.ToInt32(SetupGroupMasterId), "Id-" + SetupGroupMasterId.ToString(), (int)appAction.Examination, (int)appScreen.ExaminationSetup, false, false);

                        }
                        return RedirectToPage("./Create");
                    }
                    else if (Result == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (Result == -101)
                    {
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            ddlMainTypeGroup = await _Common.LoadMainTypeDropDopDown();
            ddlSetupGroupType = await _Common.LoadSetupTypeGroupDropDown();
            // Every outcome except a successful delete returns to the Update page for the same
            // encoded id.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(SetupGroupMasterId.ToString()) });
        }
    }
}
