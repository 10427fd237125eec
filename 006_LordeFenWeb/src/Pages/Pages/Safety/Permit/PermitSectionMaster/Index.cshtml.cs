/*
 * Lists the permit sections of the user's organisation and store location, optionally filtered by
 * code and name, and sorts them by order index for display. GET and POST both run the same search,
 * with POST supplying the filter values typed into the form. The constructor resolves the screen
 * title, the hdnNavId query value and the create, edit and delete permissions that the page uses.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Safety.PermitDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitSectionMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString = null;

        public bool AllowCreate { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public int PermitId { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public List<GetSelectList> PermitSectionList { get; set; }

        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // If any step throws, the rest are skipped and the permission flags stay false.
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

        public PermitSectionMasterDB CityDBObject => new PermitSectionMasterDB(strConnectionString);

        /// <summary>
        /// Bound properties are filled only on POST by default, so on GET Code and Name are null
        /// and the search runs with empty filters.
        /// </summary>
        public async Task OnGet()
        {
            await this.OnSearchClick();
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Permit.PermitSectionMaster, BaseFrameworkBE.PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Permit.PermitSectionMaster, BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Permit.PermitSectionMaster, BaseFrameworkBE.PermissionType.Delete);
        }
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await this.OnSearchClick();
            }
            catch (Exception ex)
            {
                // Errors are logged and reported through TempData "Message", and the page still
                // renders.
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }

        public async Task OnSearchClick()
        {
            // Null filters become empty strings before the database call, so an empty search box
            // sends "" rather than null.
            if (Code == null)
            {
                Code = "";
            }
            if (Name == null)
            {
                Name = "";
            }
            // Passes 0 as the id argument, whereas the Update page passes a specific id to fetch a
            // single row.
            var searchresult = await CityDBObject.GetAvailablePermits(SecuritySession.UserProfile.OrgId, 0, Code, Name, SecuritySession.UserProfile.StoreLocationId);

            // Each row is projected into GetSelectList with IsActive copied into IsObsolete, then
            // sorted ascending by OrderIndex. Rows with OrderIndex 3, 1, 2 come out as 1, 2, 3,
            // and ties keep the database order because OrderBy is stable.
            PermitSectionList = searchresult.Select(m => new GetSelectList
            {
                Name = m.Name,
                Id = m.Id,
                Code = m.Code,
                IsObsolete = m.IsActive,
                OrderIndex = m.OrderIndex
            }).OrderBy(m => m.OrderIndex).ToList();
        }

        /// <summary>
        /// Display row for the list; IsObsolete holds the entity's IsActive value.
        /// </summary>
        public class GetSelectList
        {
            public string Name { get; set; }
            public int Id { get; set; }
            public string Code { get; set; }

            public int OrderIndex { set; get; }

            public bool IsObsolete { set; get; }
        }
    }
}
