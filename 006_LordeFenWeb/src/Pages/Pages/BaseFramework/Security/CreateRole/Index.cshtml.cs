/*
 * Lists the roles of the current user's organisation for the role screen, filtered by title and
 * remark. Both GET and POST run the same wildcard search and keep the result in _Rolelist for the
 * page to render. The Create permission is worked out in the constructor. Errors are logged, and
 * the page is still shown.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

using Role = LordeFen.Core.Framework.BaseFrameworkBE.Role;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateRole
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string Role { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Framework.BaseFrameworkBE.Role> _Rolelist { get; set; }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }

        /// <summary>
        /// Connection settings, screen title and permission are all set up in the constructor,
        /// before any handler runs.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration)
        : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.CreateRole, strConnectionString);
            GetPermission();
        }

        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.Role, PermissionType.Create);

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }
        /// <summary>
        /// On a GET the bound properties are not filled from the request, so Role and Remark are
        /// null and the search runs with empty filters.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await SearchRoleList();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A post carries the typed filters and returns the same page with the new results.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await SearchRoleList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        public async Task SearchRoleList()
        {

            try
            {
                // The search is skipped only when both filters are empty strings; null values go
                // on and are sent as empty text.
                if (Role == string.Empty && Remark == string.Empty)
                    return;
                Role RoleObj = new Role();
                if (Role == null)
                    RoleObj.Title = "";
                else
                    RoleObj.Title = Role;

                if (Remark == null)
                    RoleObj.Remark = "";
                else
                    RoleObj.Remark = Remark;

                RoleObj.OrgId = SecuritySession.UserProfile.OrgId;
                // The search matches partial values; an empty title and remark leave both
                // unfiltered.
                RoleObj.IsWildCardSearch = true;
                // If the search throws, _Rolelist keeps its earlier value, which is null on a
                // fresh request.
                _Rolelist = await SecurityServiceClient.RoleSearch(RoleObj);
            }
            catch (Exception x)
            {
                Log.Error(x, x.Message);
            }
        }
    }
}
