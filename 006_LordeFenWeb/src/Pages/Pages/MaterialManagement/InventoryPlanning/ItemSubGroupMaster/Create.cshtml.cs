/*
 * Serves the form for adding an item sub group. The constructor reads the connection options, the
 * screen title, the navigation id and the create permission for each request. OnGet fills the main
 * group dropdown. OnPost checks permission and validation, builds an ItemSubGroup with Id 0 and
 * passes it to ItemSubGroupMasterCommon.CreateOrUpdateItemSubGroupMaster. The reply is a
 * dictionary whose Id is "1" on success and "2" on failure, and it decides between redirecting to
 * a fresh Create page and redisplaying the form with the error. Every path that redisplays the
 * form reloads the dropdown first, so the select list has its options again.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.ItemSubGroupMaster
{
    public class CreateModel : MasterPageModel
    {
        // Properties for screen name, allow add, and navigation ID
        public string ScreenName { get; set; }
        /// <summary>
        /// Set only by GetPermission during construction, so OnPost reflects the current user's
        /// create permission for that request.
        /// </summary>
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        // Injected dependencies
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        // Bind properties to added fields
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public int ItemMainGroupId { get; set; }
        [BindProperty]
        public string OrderIndex { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlItemMainGroup { get; set; }

        // Access to common methods
        public ItemSubGroupMasterCommon _Common
        {
            // Each access builds a new helper from strConnectionString, so the helper carries no
            // state from one call to the next.
            get { return new ItemSubGroupMasterCommon(strConnectionString); }
        }

        /// <summary>
        /// Receives the helper's reply, whose "Id" key selects the success or error branch and
        /// whose "TempData" key holds the message to show.
        /// </summary>
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The helpers on this page use the options that getconnectionstring reads from
                // configuration; the injected _strConnectionString is passed only to the base
                // constructor.
                this.strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle((Int32)BaseFrameworkBE.MaterialManagementScreenId.InventoryPlanning.ItemSubGroupMaster, strConnectionString);
                // A missing query value converts to 0. A non-numeric value throws, and the catch
                // below then skips GetPermission, which leaves AllowCreate false so that OnPost
                // refuses every request.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        // Method to determine permissions for the user
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((Int32)BaseFrameworkBE.TaskId.InventoryManagement.ItemSubGroupMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        // Method to handle GET request
        public async Task OnGet()
        {
            try
            {
                this.ddlItemMainGroup = await _Common.LoadGenderDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        // Method to handle POST request for creating an item sub group
        public async Task<IActionResult> OnPost()
        {
            // The refused request still reloads the dropdown, because Page() renders the form
            // again.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                ddlItemMainGroup = await _Common.LoadGenderDropDownList();
                return Page();
            }
            // Code, Title and ItemMainGroupId are marked Required, so a blank value in any of them
            // stops the request here.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlItemMainGroup = await _Common.LoadGenderDropDownList();
                return Page();
            }
            try
            {
                if (ModelState.IsValid)
                {
                    ItemSubGroup itemSubGroups = new ItemSubGroup();
                    // Id 0 sends the helper down its create branch, which returns "Created
                    // Successfully" and writes a "Create" audit entry when the stored procedure
                    // reports a positive result.
                    itemSubGroups.Id = 0;
                    itemSubGroups.Code = Code;
                    itemSubGroups.Name = Title;
                    // A null OrderIndex converts to 0. Non-numeric text such as "1a" throws a
                    // FormatException, which the catch below reports as "Error on loading page".
                    itemSubGroups.OrderIndex = Convert.ToInt32(OrderIndex);
                    itemSubGroups.ItemMainGroupId = ItemMainGroupId;
                    // On a new record the creator and the last updater are both the signed-in
                    // user.
                    itemSubGroups.CreatedBy = SecuritySession.UserProfile.UserId;
                    itemSubGroups.UpdatedBy = SecuritySession.UserProfile.UserId;
                    itemSubGroups.IsObsolete = false;
                    keyValuePairs = await _Common.CreateOrUpdateItemSubGroupMaster(itemSubGroups);

                    if (keyValuePairs != null)
                    {
                        // On success the handler redirects to a GET of this page, so refreshing
                        // the browser does not post again; the message travels in TempData across
                        // the redirect.
                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            TempData["Message"] = keyValuePairs["TempData"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                        }
                        else if (keyValuePairs["Id"].ToString() == "2")
                        {
                            // "2" covers a duplicate code, a duplicate name and a general save
                            // failure; the form is redisplayed with the values the user entered.
                            TempData["ErrorMessage"] = keyValuePairs["TempData"].ToString();
                        }
                    }
                    ddlItemMainGroup = await _Common.LoadGenderDropDownList();
                    return Page();
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while building or saving the record ends here with a
                // generic message, and the dropdown is reloaded before the page renders.
                TempData["ErrorMessage"] = "Error on loading page";
                Log.Error(ex, ex.Message);
                ddlItemMainGroup = await _Common.LoadGenderDropDownList();
            }

            return Page();
        }
    }
}
