/*
 * Page model for adding a new checking parameter item. On every request the constructor resolves
 * the connection options, the screen title, hdnNavId and the create permission. OnGet fills the
 * dropdown. OnPost validates the bound fields and saves through CommonCheckingParameterItemMaster.
 * On success it redirects back to a blank form; otherwise it redisplays the posted form with the
 * error.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using static LordeFen.Web.Pages.Pages.Canteen.CheckingParameterItemMaster.CommonCheckingParameterItemMaster;

namespace LordeFen.Web.Pages.Pages.Canteen.CheckingParameterItemMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Built from configuration by getconnectionstring in the constructor, not from the
        /// injected options passed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int CheckingParameterId { get; set; }
        [BindProperty]
        public int OrderIndex { get; set; }
        [BindProperty]
        public List<SelectListItem> CheckingParameterList { get; set; }
        [BindProperty]
        public string Name { get; set; }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
                 Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CanteenScreenId.Master.CheckingParameterItemMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        public CommonCheckingParameterItemMaster _Common
        {
            get
            {
                return new CommonCheckingParameterItemMaster(strConnectionString);
            }
        }
        private void GetPermission()
        {
            // AllowCreate is worked out once per request here, and OnPost refuses to save when it
            // is false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Master.CheckingParameterItemMaster, PermissionType.Create);
        }
        public async Task OnGet()
        {
            CheckingParameterList = await GetCheckingParameter();
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Checks run in order and stop at the first failure. Each failure path reloads the
                // dropdown before returning Page() so the form can render its options again.
                if (!AllowCreate)
                {
                    TempData["ErrorMessage"] = "You do not have permission to create";
                    CheckingParameterList = await GetCheckingParameter();
                    return Page();
                }
                if (string.IsNullOrEmpty(Name))
                {
                    TempData["ErrorMessage"] = "Name is required";
                    CheckingParameterList = await GetCheckingParameter();
                    return Page();
                }
                if (CheckingParameterId <= 0)
                {
                    TempData["ErrorMessage"] = "Checking Parameter is required";
                    CheckingParameterList = await GetCheckingParameter();
                    return Page();
                }
                // Id stays 0 and IsObsolete stays false, so AddUpdate takes its create branch and
                // the new record is active. OrderIndex is 0 if the form did not post it.
                var data = new CommonCheckingParameterItemMaster.CheckingParameterItemMaster();
                data.CheckingParameterId = CheckingParameterId;
                data.OrderIndex = OrderIndex;
                data.Title = Name ?? "";
                var result = await _Common.OnPostCheckingParameterItemMasterAddUpdate(data);
                if (result != null)
                {
                    // "1" means saved. Redirecting to a fresh Create page clears the form, and
                    // TempData keeps the success message across the redirect. "2" falls through
                    // and redisplays the posted values with the error.
                    if ((string)(result["Id"].ToString()) == "1")
                    {
                        TempData["Message"] = (string)(result["Tempvalue"].ToString());
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else if ((string)(result["Id"].ToString()) == "2")
                    {
                        TempData["ErrorMessage"] = (string)(result["Tempvalue"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                // Exceptions here surface under the Message key, not ErrorMessage.
                TempData["Message"] = "Error on loading data";
            }
            // Reached after a failed save or an exception. It loads only active parameters (false)
            // for the session organisation.
            CheckingParameterList = await _Common.LoadCheckingParameterDropdown(false, Convert.ToInt16(SessionHelper.SecuritySession.UserProfile.OrgId));
            return Page();

        }
        /// <summary>
        /// Loads the active checking parameters for the session organisation and returns an empty
        /// list if anything throws.
        /// </summary>
        public async Task<List<SelectListItem>> GetCheckingParameter()
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            try
            {
                selectListItems = await _Common.LoadCheckingParameterDropdown(false, Convert.ToInt16(SessionHelper.SecuritySession.UserProfile.OrgId));
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return selectListItems;
        }
    }
}
