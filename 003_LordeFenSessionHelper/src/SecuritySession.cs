/*
 * Keeps security and UI state in ASP.NET Core session through SessionWrapper's JSON helpers: user
 * profile, permissions, screens, menus, dashboard text, configuration items and flags. Most keys
 * start with Security_, but several use other prefixes or none, and the key string alone
 * identifies each entry. Reference-type properties read null until set, int reads 0 and bool reads
 * false.
 */
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Collections.Generic;

namespace LordeFen.SessionHelper
{
    public class SecuritySession : SessionWrapper
    {

        public SecuritySession(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor)
        {
        }

        public static List<TaskPermissions> AssignPermissions_TaskPermissionsDataList
        {
            get
            {
                return GetFromSession_Obj<List<TaskPermissions>>("Security_AssignPermissions_TaskPermissionsDataList");
            }
            set
            {
                SetInSession("Security_AssignPermissions_TaskPermissionsDataList", value);
            }
        }

        /// <summary>
        /// The dictionary round-trips as a JSON object. A missing key returns null rather than an
        /// empty dictionary, so callers must check for null before lookups.
        /// </summary>
        public static Dictionary<string, string> ConfigurationItemList
        {
            get
            {
                return GetFromSession_Obj<Dictionary<string, string>>("Configuration_ConfigurationItemList");
            }
            set
            {
                SetInSession("Configuration_ConfigurationItemList", value);
            }
        }

        public static List<Permissions> TaskPermissionsByUserId
        {
            get
            {
                return GetFromSession_Obj<List<Permissions>>("Security_TaskPermissionsByUserId");
            }
            set
            {
                SetInSession("Security_TaskPermissionsByUserId", value);
            }
        }

        /// <summary>
        /// The key uses the BaseFramwork_Utility_UserLocation_ prefix exactly as written, and it
        /// must match exactly for stored entries to be found.
        /// </summary>
        public static List<User> UserFavoraiteScreenList
        {
            get
            {
                return GetFromSession_Obj<List<User>>("BaseFramwork_Utility_UserLocation_UserFavoraiteScreen");
            }
            set
            {
                SetInSession("BaseFramwork_Utility_UserLocation_UserFavoraiteScreen", value);
            }
        }
        public static List<StoreLocation> UserLocationListData
        {
            get
            {
                return GetFromSession_Obj<List<StoreLocation>>("ExaminationSetup_UserLocation_UserLocationListData");
            }
            set
            {
                SetInSession("ExaminationSetup_UserLocation_UserLocationListData", value);
            }
        }

        /// <summary>
        /// The whole LoggedInUser is serialized to JSON. Changing a property on the returned object
        /// does not reach the session until UserProfile is assigned again.
        /// </summary>
        public static LoggedInUser UserProfile
        {
            get
            {
                return GetFromSession_Obj<LoggedInUser>("Security_UserProfile");
            }
            set
            {
                SetInSession("Security_UserProfile", value);
            }
        }

        /// <summary>
        /// Strings are stored JSON-encoded, with surrounding quotes, so they must be read through
        /// GetFromSession_Obj. GetFromSession would return the raw quoted text.
        /// </summary>
        public static string DashboardWelcomeText
        {
            get
            {
                return GetFromSession_Obj<string>("Security_DashboardWelcomeText");
            }
            set
            {
                SetInSession("Security_DashboardWelcomeText", value);
            }
        }
        public static string DashboardUsername
        {
            get
            {
                return GetFromSession_Obj<string>("Security_DashboardUsername");
            }
            set
            {
                SetInSession("Security_DashboardUsername", value);
            }
        }

        public static string EnableBackLinkButton
        {
            get
            {
                return GetFromSession_Obj<string>("Security_EnableBackLinkButton");
            }
            set
            {
                SetInSession("Security_EnableBackLinkButton", value);
            }
        }
        /// <summary>
        /// Markup survives JSON escaping intact, so the getter yields exactly the string that was
        /// stored.
        /// </summary>
        public static string HorizontalUserMenuHTML
        {
            get
            {
                return GetFromSession_Obj<string>("Security_HorizontalUserMenuHTML");
            }
            set
            {
                SetInSession("Security_HorizontalUserMenuHTML", value);
            }
        }
        public static string VerticalUserMenuHTML
        {
            get
            {
                return GetFromSession_Obj<string>("Security_VerticalUserMenuHTML");
            }
            set
            {
                SetInSession("Security_VerticalUserMenuHTML", value);
            }
        }
        public static List<Screen> ScreenListData
        {
            get
            {
                return GetFromSession_Obj<List<Screen>>("Security_ScreenListData");
            }
            set
            {
                SetInSession("Security_ScreenListData", value);
            }
        }

        /// <summary>
        /// A missing key reads 0. For example, setting 7 stores "7", and setting 0 stores "0"
        /// instead of removing the key, because an int is never null; this property therefore
        /// cannot clear the entry.
        /// </summary>
        public static int TaskId
        {
            get
            {
                return GetFromSession_Obj<int>("Security_TaskId");
            }
            set
            {
                SetInSession("Security_TaskId", value);
            }
        }
        /// <summary>
        /// This key has no Security_ prefix, unlike HorizontalUserMenuHTML, so the two are
        /// independent entries despite their similar names.
        /// </summary>
        public static string HorizontalUserMenuList
        {
            get
            {
                return GetFromSession_Obj<string>("HorizontalUserMenuList");
            }
            set
            {
                SetInSession("HorizontalUserMenuList", value);
            }
        }
        /// <summary>
        /// Reads false in a new session or wherever this key was never written. Setting false
        /// stores "false" rather than removing the key.
        /// </summary>
        public static bool TwoFactorAuthenticated
        {
            get
            {
                return GetFromSession_Obj<bool>("Security_TwoFactorAuthenticated");
            }
            set
            {
                SetInSession("Security_TwoFactorAuthenticated", value);
            }
        }
        public static string UserChatDetail
        {
            get
            {
                return GetFromSession_Obj<string>("Security_UserChatDetail");
            }
            set
            {
                SetInSession("Security_UserChatDetail", value);
            }
        }

        public static string UserBgColor
        {
            get
            {
                return GetFromSession_Obj<string>("Security_UserBgColor");
            }
            set
            {
                SetInSession("Security_UserBgColor", value);
            }
        }
    }
}
