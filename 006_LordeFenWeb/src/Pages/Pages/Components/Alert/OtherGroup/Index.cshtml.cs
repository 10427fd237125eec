/*
 * Lists the current organisation's alert "other group" records, filtered by code and title. The
 * constructor resolves the connection string, the screen title and the create permission, in that
 * order. GET and POST both run the same search. The search builds a filter entity from the bound
 * search fields and the session's organisation, then stores the data layer's result in
 * `otherGroups` for the page to render.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Serilog;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Infrastructure;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Component.AlertDA;

namespace LordeFen.Web.Pages.Pages.Components.Alert.OtherGroup
{
    public class IndexModel : MasterPageModel
    {
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;

        public IndexModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Set before `SetScreenTitle` and `_Common`, which both depend on it.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(ComponentsScreenId.Alert.OtherGroup, strConnectionString);
            GetPermission();
        }

        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        public bool AllowCreate { get; set; }

        [BindProperty]
        public string SearchLocationCode { get; set; }

        [BindProperty]
        public string SearchLocationTitle { get; set; }

        [BindProperty]
        public string IsObsolete { get; set; }

        public List<Core.Components.AlertBE.OtherGroup> listObject { get; set; }

        public List<Core.Components.AlertBE.OtherGroup> otherGroups { get; set; }

        /// <summary>
        /// A new data-access object is created each time this property is read.
        /// </summary>
        public OtherGroupMasterDB _Common => new LordeFen.Infrastructure.Component.AlertDA.OtherGroupMasterDB(strConnectionString);

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.OtherGroup, PermissionType.Save);
        }

        public async Task OnGet()
        {
            // `BindProperty` does not bind on GET by default, so the search fields are null here
            // and the filter is empty strings.
            await SearchData();
        }
        
        public async Task OnPost()
        {
            await SearchData();
        }

        public async Task SearchData()
        {
            LordeFen.Core.Components.AlertBE.OtherGroup otherGroup = new LordeFen.Core.Components.AlertBE.OtherGroup();
            // Null search text becomes an empty string before it reaches the data layer. For
            // example, a POST with only a title gives Code "".
            otherGroup.Title = SearchLocationTitle ?? "";
            otherGroup.Code = SearchLocationCode ?? "";
            // The session's organisation id always scopes the search, whatever the user entered.
            otherGroup.OrgId = SecuritySession.UserProfile.OrgId;

            // Replaces any earlier list with the data layer's result for this filter.
            otherGroups = await _Common.GetOtherGroupDetailList(otherGroup);
        }
    }
}
