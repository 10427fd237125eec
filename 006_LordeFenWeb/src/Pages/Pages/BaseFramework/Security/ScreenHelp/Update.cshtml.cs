/*
 * Backs the screen-help edit page, which loads an existing entry, saves changes and deletes it.
 * GET decodes the screen id, and an optional group id, from the route value, fills both dropdowns
 * and reads the stored descriptions through CommonScreenHelpMaster. POST saves through the same
 * create-or-update procedure as the create page and writes an audit entry on success. The delete
 * handler removes the screen's help rows and redirects to the create page for that screen. Both
 * write handlers return 403 unless the matching permission flag, set in the constructor, is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static LordeFen.Web.Pages.Pages.BaseFramework.Security.ScreenHelp.CommonScreenHelpMaster;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using static LordeFen.Core.Common.Common;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ScreenHelp

{
    public class UpdateModel : MasterPageModel
    {
        #region Page Properties
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int UpdateScreenId { get; set; }
        [BindProperty]
        public int ScreenGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ScreenGroupList { get; set; }
        [BindProperty]
        public int ScreenNameId { get; set; }
        [BindProperty]
        public List<SelectListItem> ScreenNameList { get; set; }
        [BindProperty]
        public string HelpDescription { get; set; }
        [BindProperty]
        public string DependencyDescription { get; set; }



        #endregion
        #region Constructor
        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
             : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.BaseframeworkScreenId.Security.ScreenHelp, strConnectionString);
            GetPermission();
        }
        #endregion
        public CommonScreenHelpMaster CommonScreenHelp
        {
            get
            {
                return new CommonScreenHelpMaster(strConnectionString);
            }
        }
        #region Private Methods
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Security.ScreenHelp, Core.Framework.BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Security.ScreenHelp, Core.Framework.BaseFrameworkBE.PermissionType.Delete);
        }
        #endregion
        #region On Get or Post
        /// <summary>
        /// The id is either "&lt;encoded screen&gt;" or "&lt;encoded screen&gt;_&lt;encoded
        /// group&gt;". A non-zero screen id replaces any decoded group id with the group stored for
        /// that screen. Only when the screen id is 0 does the second part decide which group's
        /// screens are listed. A null id throws at Split, and the catch leaves every property
        /// unset.
        /// </summary>
        public async Task OnGet(string id)
        {
            try
            {
                string[] idList = id.Split("_");
                if (idList.Length>1)
                {
                    var idValue = idList[1];
                    idValue = LordeFen.Core.Common.Common.Decode(idValue);
                    ScreenGroupId = Convert.ToInt32(idValue);
                }
                id = LordeFen.Core.Common.Common.Decode(idList[0]);
                ScreenNameId = Convert.ToInt32(id);
                UpdateScreenId = ScreenNameId;

                ScreenGroupList = await CommonScreenHelp.GetScreenGroupList();

                if (ScreenNameId != 0)
                {
                    ScreenGroupId = CommonScreenHelp.GetScreenGroupIdByScreenId(ScreenNameId);
                }
                ScreenNameList = await CommonScreenHelp.GetScreenNameList(ScreenGroupId);
                // Runs last so the descriptions are loaded for the screen id just decoded.
                await GetScreenDetails();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task<ActionResult> OnPost()
        {
            // Returns 403 before validation or saving when the user lacks update permission.
            if (!AllowEdit)
            {
                return StatusCode(StatusCodes.Status403Forbidden);
            }
            if (ModelState.IsValid)
            {
                try
                {
                    // As on the create page, 11 means updated and 1 means inserted, and each
                    // success also records an audit entry.
                    int result = await CommonScreenHelp.CreateOrUpdateScreenHelperMaster(ScreenNameId, HelpDescription, DependencyDescription);
                    switch (result)
                    {
                        case 11:
                            TempData["Message"] = "Updated Successfully";
                            // The audit call is awaited inside the try. If it throws, the success
                            // message is already set and the error is only logged.
                            await AuditHelper.CreateAuditActivityLog(OrgId: SecuritySession.UserProfile.OrgId,
                                                                       UserId: SecuritySession.UserProfile.UserId,
                                                                       SessionId: SecuritySession.UserProfile.SessionId,
                                                                       ScreenId: (int)LordeFen.Core.Framework.BaseFrameworkBE.BaseframeworkScreenId.Security.ScreenHelp,
                                                                       Activity: "Update",
                                                                       RecordSourceId: ScreenNameId,
                                                                       RecordDetail: "Id :" + ScreenNameId.ToString(),
                                                                       OSType: 3,
                                                                       SourceTypeId: 2023);
                            break;
                        case 1:
                            TempData["Message"] = "Saved Successfully";
                            await AuditHelper.CreateAuditActivityLog(OrgId: SecuritySession.UserProfile.OrgId,
                                                                       UserId: SecuritySession.UserProfile.UserId,
                                                                       SessionId: SecuritySession.UserProfile.SessionId,
                                                                       ScreenId: (int)LordeFen.Core.Framework.BaseFrameworkBE.BaseframeworkScreenId.Security.ScreenHelp,
                                                                       Activity: "Save",
                                                                       RecordSourceId: ScreenNameId,
                                                                       RecordDetail: "Id" + ScreenNameId.ToString(),
                                                                       OSType: 3,
                                                                       SourceTypeId: 2023);
                            break;
                        default:
                            TempData["ErrorMessage"] = "Error in saving data";
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                }
            }
            ScreenGroupList = await CommonScreenHelp.GetScreenGroupList();
            ScreenNameList = await CommonScreenHelp.GetScreenNameList(ScreenGroupId);
            return Page();
        }
        /// <summary>
        /// Takes the first returned row. When no row exists, FirstOrDefault returns null and the
        /// property access throws into the catch, so both descriptions stay null and the form shows
        /// empty fields. A null HelpDescription throws before either field is set, while a null
        /// DependencyDescription throws after HelpDescription has been set.
        /// </summary>
        private async Task GetScreenDetails()
        {
            try
            {
                var result = await CommonScreenHelp.GetScreenHelpDetails(ScreenNameId);
                var list = result;
                HelpDescription = list.FirstOrDefault().HelpDescription.ToString();
                DependencyDescription = list.FirstOrDefault().DependencyDescription.ToString();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task<JsonResult> OnGetScreenNameList(int screenGroupId)
        {

            try
            {
                ScreenNameList = await CommonScreenHelp.GetScreenNameList(screenGroupId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(ScreenNameList);
        }

        /// <summary>
        /// Deletes the help of UpdateScreenId after the delete permission check. DeleteScreen
        /// returns 1 after the statement runs and 0 when it throws, which picks the message. The
        /// handler always redirects to the create page with the encoded screen id, so the message
        /// reaches that page through TempData.
        /// </summary>
        public async Task<ActionResult> OnPostDeleteScreen()
        {
            if (!AllowDelete)
            {
                return StatusCode(StatusCodes.Status403Forbidden);
            }
            try
            {
                int result = CommonScreenHelp.DeleteScreen(UpdateScreenId);
                if (result == 1)
                {
                    TempData["Message"] = "Deleted Successfully";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on deleting data";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on deleting data";
            }
            ScreenGroupList = await CommonScreenHelp.GetScreenGroupList();
            ScreenNameList = await CommonScreenHelp.GetScreenNameList(UpdateScreenId);
            return RedirectToPage("./Create", new { id = LordeFen.Core.Common.Common.Encode(UpdateScreenId.ToString())});
        }
        /// <summary>
        /// Same check as the create page's handler, except exist starts as true, so the JSON
        /// reports true if the call throws before assigning it.
        /// </summary>
        public async Task<JsonResult> OnGetHelpDescription(int screenGroupId, int screenNameId)
        {
            var exist = true;
            string encryptedScreenId = "";
            string encryptedScreenGroupId = "";
            try
            {
                exist = await CommonScreenHelp.CheckIfScreenHelpExists(screenGroupId, screenNameId);
                encryptedScreenId = LordeFen.Core.Common.Common.Encode(screenNameId.ToString());
                if (screenNameId == 0)
                {
                    encryptedScreenGroupId = LordeFen.Core.Common.Common.Encode(screenGroupId.ToString());
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { exist, encryptedScreenId, encryptedScreenGroupId });
        }
        #endregion
    }

}
