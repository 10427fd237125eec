/*
 * Dashboard data shapes: DashboardInformationEntity gathers greeting, menus, permissions, login
 * and two-factor flags, status fields and the logged-in user's profile.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Portal.Portal.Entity
{
    public class DashboardInformationEntity
    {
        public string WelcomeText { get; set; }
        public string DashboardUsername { get; set; }
        public List<Permissions> PermissionListData { get; set; }
        public string HtmlString { get; set; }
        public string HorizontalUserMenuList { get; set; }
        public bool IsUserLoggedIn { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public bool TwoFactorAuthenticated { get; set; }
        public LoggedInUser UserProfileInformation { get; set; }
    }
    /// <summary>
    /// Carries the user and org ids that select which dashboard to load.
    /// </summary>
    public class DashboardInformationQuerystring
    {
        public long UserId { get; set; }
        public int OrgId { get; set; }
    }
}
