/*
 * Backs the list page of entity color assignments. It loads the type filter, searches the saved
 * assignments that match the bound filter fields, and returns the entities of a type as JSON. The
 * constructor resolves the connection settings, screen title, navigation id and permissions before
 * any handler runs. OnGet and OnPost both refill the type list and run OnSearchClick, which builds
 * an EntityColorMaster filter and maps the results into GetSelectList rows for the grid. OnPost
 * then reloads the entity drop-down for the selected type so it keeps its choices after the post.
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
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.EntryColor
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public List<SelectListItem> EntityList { get; set; }
        [BindProperty]
        public List<SelectListItem> EntityTypeList { get; set; }
        [BindProperty]
        public string EntityColorCode { get; set; }
        [BindProperty]
        public long EntityId { get; set; }
        [BindProperty]
        public long _EntityTypeId { get; set; }
        [BindProperty]
        public List<GetSelectList> EntryColorList { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Replaces the injected settings with ones read from configuration; the title,
                // data objects and helper below all use this value.
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)CommonScreenId.Master.EntityColorMaster, strConnectionString);
                // The navigation id is read from the query string on every request.
                hdnNavId = Convert.ToInt32(this._httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the page is still created, and any step
                // after the error is left unset.
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A new data-access object is created on each read, using the resolved settings.
        /// </summary>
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
        /// <summary>
        /// Works out the current user's create, update and delete rights for this screen once per
        /// request and exposes them as public flags.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.EntityColorMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.EntityColorMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.EntityColorMaster, PermissionType.Delete);
        }
        public async Task OnGet()
        {
            // Flag 1 makes the first choice "---All---", the no-filter option for searching.
            EntityTypeList = _EntryScreenCommon.GetEntityTypeList(1);
            // On first load no filter is posted, so the search runs with an empty color and zero
            // ids.
            await OnSearchClick();
        }
        public async Task<ActionResult> OnPost()
        {
            try
            {
                EntityTypeList = _EntryScreenCommon.GetEntityTypeList(1);
                // The posted color, type and entity are bound before this runs and become the
                // search criteria.
                await OnSearchClick();
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Called outside the try, so the entity drop-down is refilled even if the search
            // failed. Its JsonResult is discarded; only the EntityList it sets is used.
            await OnGetEntityType(_EntityTypeId);
            return Page();
        }
        /// <summary>
        /// Razor Pages also exposes this as the GET handler "EntityType", which returns a type's
        /// entities as JSON. On failure it returns the number 0 instead of a list.
        /// </summary>
        public async Task<ActionResult> OnGetEntityType(long EntityTypeId)
        {
            try
            {
                // Keeps the chosen type in the bound property so the page posts it back.
                _EntityTypeId = EntityTypeId;
                EntityList = await _EntryScreenCommon.LoadEntity(EntityTypeId);
                return new JsonResult(EntityList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        private async Task OnSearchClick()
        {
            // A null color becomes an empty string before it goes into the filter.
            if (EntityColorCode == null)
            {
                EntityColorCode = "";
            }
            EntityColorMaster EntityDetails = new EntityColorMaster();
            EntityDetails.Color = EntityColorCode;
            EntityDetails.EntityTypeId = _EntityTypeId;
            EntityDetails.EntityId = EntityId;

            var res = await EntityDBObject.GetAllEntitys(EntityDetails);

            // Copies each result into a grid row, converting both ids to long. A value that cannot
            // convert throws out of OnSearchClick; OnPost catches that, but OnGet does not.
            EntryColorList = res.Select(m => new GetSelectList
            {
                EntityType = m.EntityType,
                EntityTypeId = Convert.ToInt64(m.EntityTypeId),
                Entity = m.Entity,
                EntityId = Convert.ToInt64(m.EntityId),
                EntityColorCode = m.Color
            }).ToList();
        }


        /// <summary>
        /// Grid row: the type and entity names with their ids and the stored color code.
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
