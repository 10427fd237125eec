/*
 * Serves a user search screen and checks whether licensed users may be added. The constructor sets
 * the connection options, screen title, create permission and licensed-user flag, blocking on each
 * async call with Result. OnGet fills the role drop-down and preselects No for the permission
 * filter. OnPostGetUserData turns a JSON filter into a User query scoped to the session's
 * organisation, fetches matches through SecurityDB, optionally keeps only Y or N permission rows,
 * and returns them with encoded IDs. SearchRoleList runs the same query from the bound form
 * properties and stores the result in UserListData.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateUser
{
    public class IndexModel : MasterPageModel
    {
        #region "Global Declaration"
        /// <summary>
        /// Assigned once in the constructor from getconnectionstring, replacing the injected
        /// options. Every helper property below builds its client from this field.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public string UserName { get; set; }
        [BindProperty]
        public string Role { get; set; }
        [BindProperty]
        public int RoleId { get; set; }
        [BindProperty]
        public long Id { get; set; }

        [BindProperty]
        public string DisplayName { get; set; }

        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public string SourceTypeCheckBoxList { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public bool IsMultiRole { get; set; }

        [BindProperty]
        public bool IsLicencedUser { get; set; }

        [BindProperty]
        public List<SelectListItem> _Rolelist { get; set; }
        [BindProperty]
        public int PermissionId { get; set; }

        [BindProperty]
        public List<User> UserListData { get; set; }

        /// <summary>
        /// Each read creates a new instance. Nothing is cached, so every use in the constructor or
        /// handlers gets a fresh object.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public CreateUserCommon CommonObj
        {
            get { return new CreateUserCommon(strConnectionString); }
        }

        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }
        #endregion

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
                                  IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before the following lines, because the title lookup and the CommonObj and
            // SecurityServiceClient properties all read this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.CreateUser, strConnectionString);
            GetPermission();
            // Result blocks the constructor until the lookup completes, and any fault surfaces
            // here as an exception.
            IsLicencedUser = CommonObj.GetLicensedUser().Result;

            var userCount = SecurityServiceClient.CheckLicencedUserLimit(SecuritySession.UserProfile.OrgId).Result;

            // The flag stays true only when both the count is exactly -104 and GetLicensedUser
            // returned true. For example, a count of 5 clears the flag even when the licence
            // lookup was true.
            if (userCount == -104 && IsLicencedUser)
            {
                IsLicencedUser = true;
            }
            else
            {
                IsLicencedUser = false;
            }

        }

        /// <summary>
        /// If the permission check throws, the error is only logged and AllowCreate keeps its
        /// default of false.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.CreateUserList, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task OnGet()
        {
            try
            {
                // Set before the drop-downs load, so the first render shows the No option
                // selected.
                PermissionId = (int)DropDown.No;
                await LoadDropDowns();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        //Purpose: Use to get user data
        public async Task<JsonResult> OnPostGetUserData([FromBody] UserDataList filter)
        {
            try
            {
                // Null text filters become empty strings, and a role ID of zero or below becomes
                // 0. The source type is 1 only when the text upper-cases to "OTHER"; everything
                // else, including null, gives 95. For example, "other" gives 1 and "Employee"
                // gives 95.
                User userObj = new User()
                {
                    OrgId = SecuritySession.UserProfile.OrgId,
                    DisplayTitle = filter.DisplayName != null ? filter.DisplayName : "",
                    LoginTitle = filter.UserName != null ? filter.UserName : "",
                    RoleId = filter.RoleId > 0 ? filter.RoleId : 0,
                    UserSourceTypeId = filter.SourceTypeCheckBoxList != null && filter.SourceTypeCheckBoxList.ToUpper() == "OTHER" ? 1 : 95,
                    EmployeeCode = filter.Code != null ? filter.Code : "",
                    EmployeeFullName = filter.Name != null ? filter.Name : "",
                    IsObsolete = filter.IsObsolete,
                    IsMultiRole = filter.IsMultiRole,
                };

                List<User> UserListData1 = await SecurityServiceClient.GetUserByLoginUserName(userObj, 0);
                var UserListData = UserListData1;

                // Yes keeps only rows whose UserPermission is exactly "Y", and No keeps only "N".
                // Any other PermissionId value returns every row unfiltered. The match is
                // case-sensitive.
                if (filter.PermissionId == (int)DropDown.Yes)
                {
                    UserListData = UserListData.Where(p => p.UserPermission == "Y".ToString()).ToList();
                }
                else if (filter.PermissionId == (int)DropDown.No)
                {
                    UserListData = UserListData.Where(p => p.UserPermission == "N".ToString()).ToList();
                }

                // Copies only the listed columns into the response. EncodedId is Common.Encode
                // applied to the numeric Id's string form.
                var UserDataList = UserListData.Select(u => new UserDataList
                {
                    Id = u.Id,
                    EmployeeCode = u.EmployeeCode,
                    UserFullName = u.UserFullName,
                    DisplayTitle = u.DisplayTitle,
                    LoginTitle = u.LoginTitle,
                    RoleName = u.RoleName,
                    UserSourceTypeName = u.UserSourceTypeName,
                    IsObsolete = u.IsObsolete,
                    UserPermission = u.UserPermission,
                    EncodedId = LordeFen.Core.Common.Common.Encode(u.Id.ToString())
                }).ToList();

                // Callers tell the outcomes apart by ResponseText, and only the success shape
                // carries Data.
                return new JsonResult(new { ResponseText = "success", Data = UserDataList });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any exception in building the query, fetching or projecting ends here, with no
                // details sent to the client.
                return new JsonResult(new { ResponseText = "error" });
            }
        }

        /// <summary>
        /// Mirrors OnPostGetUserData but reads the bound page properties instead of a posted body.
        /// It leaves its result in UserListData rather than returning it. On failure, UserListData
        /// keeps whatever value it held before.
        /// </summary>
        public async Task SearchRoleList()
        {
            try
            {
                if (SourceTypeCheckBoxList == null)
                {
                    // Replacing null with an empty string keeps the ToUpper call below from
                    // throwing, and sends the search down the 95 branch.
                    SourceTypeCheckBoxList = "";
                }
                User userObj = new User();
                userObj.DisplayTitle = DisplayName != null ? DisplayName : "";
                userObj.LoginTitle = UserName != null ? UserName : "";
                userObj.OrgId = SecuritySession.UserProfile.OrgId;
                if (RoleId > 0)
                {
                    userObj.RoleId = RoleId;
                }
                else
                {
                    userObj.RoleId = 0;
                }
                if (SourceTypeCheckBoxList.ToUpper() == "OTHER")
                {
                    userObj.UserSourceTypeId = 1;
                }
                else
                {
                    userObj.UserSourceTypeId = 95;
                }
                userObj.EmployeeCode = Code != null ? Code : "";
                userObj.EmployeeFullName = Name != null ? Name : "";
                userObj.IsObsolete = IsObsolete;
                userObj.IsMultiRole = IsMultiRole;
                // Overwrites the bound UserListData with the fresh result before the permission
                // filter narrows it.
                UserListData = await SecurityServiceClient.GetUserByLoginUserName(userObj, 0);
                if (PermissionId == (int)DropDown.Yes)
                {
                    UserListData = UserListData.AsEnumerable().Where(p => p.UserPermission == "Y".ToString()).ToList();
                }
                else if (PermissionId == (int)DropDown.No)
                {
                    UserListData = UserListData.AsEnumerable().Where(p => p.UserPermission == "N".ToString()).ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        //load role dropdown values
        private async Task LoadDropDowns()
        {
            // Replaces any role list posted back with the form with the freshly loaded one.
            _Rolelist = await CommonObj.LoadRole();
        }
    }
}
