/*
 * Backs the page for adding a permit section. The bound Code, Name and OrderIndex fields are
 * copied into a new permit section entity and saved through CommonPermitSectionMaster, and the
 * result message is stored in TempData. The constructor resolves the screen title, the hdnNavId
 * query value and the create permission before any handler runs. A successful post redirects to a
 * fresh Create page, and a failed one re-renders the current page with the entered values and the
 * error message.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitSectionMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString = null;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Code { set; get; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int OrderIndex { set; get; }

        public CommonPermitSectionMaster _Common => new CommonPermitSectionMaster(strConnectionString);

        public CreateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is logged and swallowed, so the steps after the failing one are
            // skipped; a throw from SetScreenTitle, for example, leaves hdnNavId unset and
            // AllowCreate at its default false.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = base.SetScreenTitle((int)BaseFrameworkBE.SafetyScreenId.Permit.PermitSectionMaster, strConnectionString);
                // Get Screen Permissions //
                this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Permit.PermitSectionMaster, BaseFrameworkBE.PermissionType.Create);
        }

        public void OnGet()
        {
        }

        public async Task<ActionResult> OnPost()
        {
            try
            {
                // CreatePermit returns 1 only when the save reported success; the redirect then
                // gives an empty form and the success message in TempData shows on the next
                // request.
                if (await this.CreatePermit() == 1)
                {
                    return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Reached on failure or exception; returning Page keeps the posted values in the bound
            // properties so the user can correct them.
            return Page();
        }

        public async Task<int> CreatePermit()
        {
            LordeFen.Core.Business.Safety.PermitBE.PermitSectionMaster _Master = new LordeFen.Core.Business.Safety.PermitBE.PermitSectionMaster();
            _Master.Name = Name;
            _Master.Code = Code;
            _Master.CreatedBy = SecuritySession.UserProfile.UserId;
            // New sections are saved with IsActive set to false, whatever the form holds.
            _Master.IsActive = false;
            _Master.OrderIndex = OrderIndex;
            IDictionary<string, string>? MasterData = null;
            MasterData = await _Common.CreateOrUpdatePermit(_Master, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId);


            // Id "1" sets the success message and returns 1, and Id "2" sets the error message and
            // returns 0; any other outcome returns 0 without a message.
            if (MasterData != null)
            {
                if (MasterData["Id"].ToString() == "1")
                {
                    TempData["Message"] = MasterData["Tempvalue"].ToString();
                    return 1;
                }
                else if (MasterData["Id"].ToString() == "2")
                {
                    TempData["ErrorMessage"] = MasterData["Tempvalue"].ToString();
                }
            }
            return 0;
        }
    }
}
