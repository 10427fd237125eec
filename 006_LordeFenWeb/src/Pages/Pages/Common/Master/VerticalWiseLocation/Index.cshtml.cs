/*
 * Declares VerticalLocation, the record type shared by the helper and both page models, and
 * IndexModel, the page that lists links. The IndexModel constructor resolves the connection string
 * and screen title, loads both drop-downs straight from the database without a cache, reads
 * hdnNavId and sets the create permission. OnGet lists links with no filter. OnPost lists them
 * filtered by the selected vertical and location, and both handlers reload the drop-downs before
 * rendering the page.
 */
#region PRIVATE NAMESPACE IMPORTS

using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Serilog;

#endregion PRIVATE NAMESPACE IMPORTS

namespace LordeFen.Web.Pages.Pages.Common.Master.VerticalWiseLocation
{
    /// <summary>
    /// GetLists fills Id, OrgId, both ids, both names and OrderIndex. CreateUpdate sends the ids
    /// and OrderIndex, while the user ids sent to the database come from the session rather than
    /// from these fields.
    /// </summary>
    public class VerticalLocation
    {
        public int Id { get; set; }
        public int OrgId { get; set; }
        public int LocationId { get; set; }
        public string? LocationName { get; set; }
        public int VerticalId { get; set; }
        public string? VerticalName { get; set; }
        public int OrderIndex { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdateduserId { get; set; }
    }
}

namespace LordeFen.Web.Pages.Pages.Common.Master.VerticalWiseLocation
{
    public class IndexModel : MasterPageModel
    {
        public readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string Message { get; private set; } = string.Empty;
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int SearchVertical { get; set; }
        [BindProperty]
        public int SearchLocation { get; set; }
        [BindProperty]
        public int OrderIndex { get; set; }
        [BindProperty]
        public List<VerticalLocation> VerticalLocationList { get; set; }
        [BindProperty]
        public List<SelectListItem>? SearchVerticalItems { get; set; }
        [BindProperty]
        public List<SelectListItem>? SearchLocationItems { get; set; }
        public CommonVerticalWiseLocation CommonVerticalWiseLocationMasterObj
        {
            get
            {
                return new CommonVerticalWiseLocation(strConnectionString);
            }
        }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // As in CreateModel, the field takes the configuration-based connection string, and
            // the injected options go only to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.VerticalWiseLocation, strConnectionString);
            // These loads are not cached. Since OnGet and OnPost load both lists again, each
            // request runs every drop-down query twice.
            SearchLocationItems = CommonVerticalWiseLocationMasterObj.LoadLocationDropDownList();
            SearchVerticalItems = CommonVerticalWiseLocationMasterObj.LoadVerticalDropDownList();
            // A missing hdnNavId becomes 0, and a non-numeric value throws during construction.
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.VerticalWiseLocation, PermissionType.Create);
        }

        public async Task<IActionResult> OnPost()
        {
            VerticalLocation verticalLocation = new VerticalLocation();
            verticalLocation.LocationId = SearchLocation;
            verticalLocation.VerticalId = SearchVertical;
            // OrderIndex is copied, but GetLists sends only the vertical and location ids, so it
            // has no effect on the results. Unselected filters of 0 are sent as "0".
            verticalLocation.OrderIndex = OrderIndex;

            try
            {
                SearchLocationItems = CommonVerticalWiseLocationMasterObj.LoadLocationDropDownList();
                SearchVerticalItems = CommonVerticalWiseLocationMasterObj.LoadVerticalDropDownList();
                VerticalLocationList = await CommonVerticalWiseLocationMasterObj.GetLists(verticalLocation);
            }
            catch (Exception ex)
            {
                // GetLists catches its own errors, so exceptions here come from the drop-down
                // loaders. Any property not yet assigned keeps its previous value, which can leave
                // VerticalLocationList null.
                Log.Error(ex, ex.Message);
            }

            return Page();
        }
        public async Task<IActionResult> OnGet()
        {
            // A default VerticalLocation has both ids at 0, so GetLists sends "0" for both
            // filters.
            VerticalLocation VerticalLocation = new VerticalLocation();
            try
            {
                SearchLocationItems = CommonVerticalWiseLocationMasterObj.LoadLocationDropDownList();
                SearchVerticalItems = CommonVerticalWiseLocationMasterObj.LoadVerticalDropDownList();
                VerticalLocationList = await CommonVerticalWiseLocationMasterObj.GetLists(VerticalLocation);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
    }
}
