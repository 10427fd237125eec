/*
 * Razor page model that saves one link between a vertical and a location. The constructor resolves
 * the connection string and screen title, fills both drop-downs from a cache keyed by organization
 * id, reads the create permission and takes hdnNavId from the query string. OnPost copies the
 * bound form fields into a VerticalLocation and calls CreateUpdate. A positive result writes an
 * audit entry, and each outcome's message is stored in TempData before redirecting back to this
 * page with hdnNavId. OnGetCheckLocation answers a GET handler request with the matching links as
 * JSON, or with an empty JSON string.
 */
#region PRIVATE NAMESPACE IMPORTS

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using System.Resources;
using LazyCache;
using Microsoft.Data.SqlClient;
using Serilog;
using System.Text.Json;

#endregion PRIVATE NAMESPACE IMPORTS
namespace LordeFen.Web.Pages.Pages.Common.Master.VerticalWiseLocation
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public string Message { get; private set; } = string.Empty;
        [BindProperty]
        public string ErrorMessage { get; private set; } = string.Empty;
        [BindProperty]
        public int SearchVertical { get; set; }
        [BindProperty]
        public int SearchLocation { get; set; }
        [BindProperty]
        public int OrderIndex { get; set; }
        [BindProperty]
        public int VerticalId { get; set; }
        [BindProperty]
        public List<VerticalLocation> VerticalLocationList { get; set; }
        [BindProperty]
        public List<SelectListItem>? SearchVerticalItems { get; set; }
        [BindProperty]
        public List<SelectListItem>? SearchLocationItems { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Each access constructs a new helper around the current strConnectionString.
        /// </summary>
        private CommonVerticalWiseLocation CommonVerticalWiseLocationMasterObj
        {
            get { return new CommonVerticalWiseLocation(strConnectionString); }
        }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            IAppCache cache = new CachingService();
            // The field takes the connection string resolved from configuration, while the
            // injected options go only to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.VerticalWiseLocation, strConnectionString);
            // The keys include OrgId, so each organization gets its own cached list. GetOrAdd runs
            // the blocking loader only when the key is absent.
            SearchVerticalItems = cache.GetOrAdd("FillVerticalDropDown_" + SecuritySession.UserProfile.OrgId.ToString(), () => CommonVerticalWiseLocationMasterObj.LoadVerticalDropDownList());
            SearchLocationItems = cache.GetOrAdd("FillLocationDropDown_" + SecuritySession.UserProfile.OrgId.ToString(), () => CommonVerticalWiseLocationMasterObj.LoadLocationDropDownList());
            GetPermission();
            // Convert.ToInt32 turns a missing query value into 0, and a non-numeric value throws
            // FormatException while the page is being constructed.
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

        }

        /// <summary>
        /// Only AllowCreate is computed, so AllowEdit and AllowDelete keep their default of false.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.VerticalWiseLocation, PermissionType.Create);
        }
        public void OnGet()
        {  
                    
        }
        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();

            // This is the only path that renders the page directly. Here the ErrorMessage property
            // carries the text instead of TempData.
            if (!ModelState.IsValid)
            {
                ErrorMessage = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                VerticalLocation Vertical = new VerticalLocation();
                Vertical.OrgId = SecuritySession.UserProfile.OrgId;
                Vertical.LocationId = SearchLocation!;
                Vertical.VerticalId = SearchVertical!;
                Vertical.OrderIndex = OrderIndex;
                // The bound VerticalId field holds the record id, not a vertical id: 0 asks for a
                // new link, and a positive value updates that record.
                Vertical.Id = VerticalId;

                int ReturnCode = await CommonVerticalWiseLocationMasterObj.CreateUpdate(Vertical);
                // Any positive code counts as success. The audit entry always uses the action
                // "Create" and the detail "VerticalId-" plus the record id, so a new link logs
                // "VerticalId-0".
                if (ReturnCode > 0)
                {
                    await AuditHelper.CreateAuditActivityLog
                    (
                        SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId!,
                        (int)CommonScreenId.Master.VerticalWiseLocation,
                        "Create",
                        0,
                        "VerticalId-" + VerticalId.ToString(),
                        (int)AuditActivityTypeId.Create,
                        (int)AuditActivityId.Create,
                        false,
                        false
                    );

                    // The record id that was sent, not the return code, chooses the message: Id 0
                    // gives "Created SuccessFully" and Id 7 gives "Updated SuccessFully".
                    if (Vertical.Id == 0)
                    {
                        TempData["Message"] = "Created SuccessFully";
                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                    else
                    {
                        TempData["Message"] = "Updated SuccessFully";
                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                }
                else
                {
                    // Codes -102 and -103 map to duplicate messages. Any other code of zero or
                    // below falls back on the record id: for example, 0 returned for Id 5 gives
                    // "Error On Updation".
                    if (ReturnCode == -102)
                    {
                        TempData["ErrorMessage"] = "Vertical already Exists";
                    }else if (ReturnCode == -103) 
                    {
                        TempData["ErrorMessage"] = "Location already Exists";
                    }
                    else if (Vertical.Id == 0)
                    {
                        TempData["ErrorMessage"] = "Error On Creation";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error On Updation";
                    }
                }

            }
            catch (Exception ex)
            {
                // After an exception no TempData message is set, and the method still ends in the
                // redirect below.
                Log.Error(ex, ex.Message);
            }

            SearchVerticalItems = cache.GetOrAdd("FillVerticalDropDown_" + SecuritySession.UserProfile.OrgId.ToString(), () => CommonVerticalWiseLocationMasterObj.LoadVerticalDropDownList());
            SearchLocationItems = cache.GetOrAdd("FillLocationDropDown_" + SecuritySession.UserProfile.OrgId.ToString(), () => CommonVerticalWiseLocationMasterObj.LoadLocationDropDownList());

            // Reaching the redirect discards this request's model values. Only TempData entries
            // survive into the next GET.
            return RedirectToPage("./Create", new { hdnNavId });
        }
        /// <summary>
        /// Razor Pages routes GET requests with handler=CheckLocation here. Because the helper
        /// returns an empty list on database errors, the client receives "" both when nothing
        /// matches and when the lookup fails.
        /// </summary>
        public async Task<IActionResult> OnGetCheckLocation(int LocationId, int VerticalId)
        {
            try
            {
                List<VerticalLocation> VerticalLocationList = await CommonVerticalWiseLocationMasterObj.OnGetCheckLocation(LocationId, VerticalId);
                if (VerticalLocationList != null && VerticalLocationList.Count > 0)
                {
                    // Matching links are serialized as a JSON array of VerticalLocation objects.
                    return new JsonResult(VerticalLocationList);
                }
                return new JsonResult("");

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
