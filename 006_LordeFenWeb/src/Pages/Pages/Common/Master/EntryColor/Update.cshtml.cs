/*
 * Backs the screen that shows one entity color assignment and deletes it. OnGet receives the type
 * id, entity id and color as encoded query values, decodes them with Common.Decode, loads the
 * entities of that type and puts the leading "#" back on the color. OnPostDelete checks the delete
 * permission set in the constructor, decodes the same three values, calls DeleteEntity and
 * branches on its numeric result. Success writes an audit entry and moves to the Create page;
 * every other outcome returns to this page with the values encoded again. Failures are logged and
 * reported to the user through TempData messages.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using Serilog;
using LordeFen.SessionHelper;
using System;

namespace LordeFen.Web.Pages.Pages.Common.Master.EntryColor
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public List<SelectListItem> EntityTypeList { get; set; }
        [BindProperty]
        public List<SelectListItem> EntityList { get; set; }
        [BindProperty]
        public string EntityColorCode { get; set; }
        [BindProperty]
        public long EntityId { get; set; }
        [BindProperty]
        public long EntityTypeId { get; set; }
        [BindProperty]
        public List<GetSelectList> EntryColorList { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        public EntityColorMasterDB EntityDBObject
        {
            get
            {
                return new EntityColorMasterDB(strConnectionString);
            }
        }
        public EntryColorCommon _EntryScreenCommon
        {
            get
            {
                return new EntryColorCommon(strConnectionString);
            }
        }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Settings from configuration replace the injected ones and are used by every data
                // call on this page.
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)CommonScreenId.Master.EntityColorMaster, strConnectionString);
                GetPermission();
                // Flag 0 gives "---Select---" as the first type choice, since here one type is
                // picked rather than filtered.
                EntityTypeList = _EntryScreenCommon.GetEntityTypeList(0);
                // Read on each request so that every redirect below carries the same navigation id
                // back.
                hdnNavId = Convert.ToInt32(this._httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                // Errors are only logged. A failure before GetPermission leaves all three Allow
                // flags false, which makes OnPostDelete refuse the delete.
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.EntityColorMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.EntityColorMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.EntityColorMaster, PermissionType.Delete);
        }

        /// <summary>
        /// Each argument is decoded before conversion. A value that fails to decode or is not a
        /// number sends the user to Index with "Record Not Found".
        /// </summary>
        public async Task<IActionResult> OnGet(string entitytype_id, string entity_id, string color)
        {
            try
            {
                entitytype_id = LordeFen.Core.Common.Common.Decode(entitytype_id);
                entity_id = LordeFen.Core.Common.Common.Decode(entity_id);
                color = LordeFen.Core.Common.Common.Decode(color);

                EntityTypeId = Convert.ToInt64(entitytype_id);
                // The type's entities are loaded first so the drop-down already has its choices
                // when EntityId is set next.
                await OnGetEntityType(EntityTypeId);
                EntityId = Convert.ToInt64(entity_id);
                // The color arrives without its "#", because the redirect in OnPostDelete strips
                // it before encoding, so one is added here. For example, a decoded "FF0000"
                // becomes "#FF0000".
                EntityColorCode = "#" + color;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId }); ;
            }
            return Page();
        }
        /// <summary>
        /// Shared loader for the entity drop-down. Unlike the list page's version, it returns
        /// nothing and lets exceptions reach the caller, where OnGet turns them into a redirect.
        /// </summary>
        public async Task OnGetEntityType(long EntityTypeId)
        {
            EntityList = await _EntryScreenCommon.LoadEntity(EntityTypeId);
        }

        public async Task<IActionResult> OnPostDelete(string entitytype_id, string entity_id, string color)
        {
            // The permission check runs before any decoding, so a user without delete rights goes
            // back to Index and no data is read or changed.
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            try
            {
                entitytype_id = LordeFen.Core.Common.Common.Decode(entitytype_id);
                entity_id = LordeFen.Core.Common.Common.Decode(entity_id);
                color = LordeFen.Core.Common.Common.Decode(color);

                
                // The type list is rebuilt before the delete runs.
                EntityTypeList = _EntryScreenCommon.GetEntityTypeList(0);

                EntityTypeId = Convert.ToInt64(entitytype_id);
                var res = 0;
                EntityColorMaster EntityDetails = new EntityColorMaster();
                EntityDetails.Color = color;
                EntityDetails.EntityTypeId = Convert.ToInt64(entitytype_id);
                EntityDetails.EntityId = Convert.ToInt64(entity_id);

                // DeleteEntity reports its outcome as an int. The branches below treat 1 as
                // success and 0 or -101 as errors; any other value falls through with no message.
                var result = await EntityDBObject.DeleteEntity(EntityDetails);
                res = result;
                if (res == -101)
                {
                    TempData["ErrorMessage"] = "Error on loading data";
                }
                else if (res == 1)
                {
                    // Only a successful delete is audited, using the session's organisation, user
                    // and session ids plus fixed values for the remaining arguments.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20431, "Delete", 0, "");
                    TempData["Message"] = "Record Deleted";
                    // On success the flow continues on the Create page instead of returning here.
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
                else if (res == 0)
                {
                    TempData["ErrorMessage"] = "Error on loading data";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }


            // Every outcome except success, including exceptions, returns here with the values
            // encoded again. Any "#" is removed from the color first so OnGet adds back exactly
            // one.
            return RedirectToPage("./Update", new { entitytype_id = LordeFen.Core.Common.Common.Encode(entitytype_id), entity_id = LordeFen.Core.Common.Common.Encode(entity_id), color = LordeFen.Core.Common.Common.Encode(color.Replace("#", "")), hdnNavId = hdnNavId });
        }
        /// <summary>
        /// Row shape matching the list page's grid row: type and entity names, their ids and the
        /// color code.
        /// </summary>
        public class GetSelectList
        {
            public string EntityType { get; set; }
            public Int64 EntityTypeId { get; set; }
            public string Entity { get; set; }
            public Int64 EntityId { get; set; }
            public string EntityColorCode { get; set; }
        }
    }
}
