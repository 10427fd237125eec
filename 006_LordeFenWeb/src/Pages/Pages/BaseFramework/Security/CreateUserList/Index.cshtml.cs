/*
 * Serves a Razor page that searches users in the signed-in user's organisation and manages each
 * user's favourite screens. The constructor resolves the connection string, screen title and
 * permission flags before any handler runs. OnGet fills the role and sub-location drop-downs, and
 * OnPost runs the filtered user search and refills them. JSON handlers list, delete or reorder a
 * user's favourite screens, audit the change and clear the organisation's cached favourites list.
 * Exceptions are logged and turned into empty lists or zero counts rather than error responses.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateUserList
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the value from getconnectionstring, so every later
        /// database call uses the configuration-derived strings rather than the injected options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        /// <summary>
        /// The three Allow flags are filled once per request by GetPermission in the constructor,
        /// and the POST handlers read them before changing data.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowEdit { get; set; }

        [BindProperty]
        public int Role { get; set; }

        [BindProperty]
        public string DisplayName { get; set; }

        [BindProperty]
        public List<SelectListItem> _Role { get; set; }

        [BindProperty]
        public string UserName { get; set; }

        [BindProperty]
        public string IDNocode { get; set; }

        [BindProperty]
        public string EmployeeName { get; set; }

        [BindProperty]
        public int SubLocation { get; set; }

        [BindProperty]
        public List<User> _userList { get; set; }

        [BindProperty]
        public List<SelectListItem> _SubLocation { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        [Required]
        public short Employee { get; set; } = 0;

        /// <summary>
        /// Compared case-insensitively with "Other" when the search parameters are built, so any
        /// other value, including null, selects the non-Other source type.
        /// </summary>
        [BindProperty]
        public string SourceTypeCheckBoxList { get; set; }

        [BindProperty]
        public string? UserSourceTypeId { get; set; }

        /// <summary>
        /// Each access builds a new clConn, so the repeated clConnObj references within one search
        /// each use a separate instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public SecurityDB _SecurityDB
        {
            get { return new SecurityDB(strConnectionString); }
        }
        /// <summary>
        /// Created per page-model instance, and used by OnPostScreenDelete to drop the
        /// organisation's favourites key after a delete.
        /// </summary>
        private readonly IAppCache cache = new CachingService();

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {


            // Must run before SetScreenTitle and GetPermission-related calls that need a
            // connection string, since the field is otherwise unset at this point.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.CreateUserList, this.strConnectionString);
            GetPermission();
        }
        /// <summary>
        /// Edit rights come from the CreateUserList task, while create and delete rights come from
        /// the User task.
        /// </summary>
        public void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.CreateUserList, PermissionType.Update);
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.User, PermissionType.Create);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.User, PermissionType.Delete);
        }

        /// <summary>
        /// Only the drop-downs are loaded here; the user list stays null until a POST search fills
        /// it.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                _Role = await BindDropDownListRole();
                _SubLocation = await BindDropDownListSubLocation();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// Errors from the search are logged, and the drop-downs are bound again afterwards so the
        /// page can still render its filters when the try block fails part-way.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {

            try
            {
                _userList = await SearchUserList();
                _Role = await BindDropDownListRole();
                _SubLocation = await BindDropDownListSubLocation();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            _Role = await BindDropDownListRole();
            _SubLocation = await BindDropDownListSubLocation();
            return Page();
        }

        /// <summary>
        /// Returns an empty list when the stored procedure throws, so callers cannot tell a failed
        /// search from a search with no matches.
        /// </summary>
        public async Task<List<User>> SearchUserList()
        {
            var ListUserScreenData = new List<User>();
            try
            {

                // Requests page 1 with a page size of 1000; null text filters are sent as empty
                // strings, and the location id is always sent as 0.
                var list = await clConnObj.ExecuteSQLAsync<User>("[sSecurity].[pUserByLoginUserNameLocationWiseGet]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rDisplayTitle", SqlDbType.NVarChar,DisplayName??""),
                    clConnObj.GetSqlParam("@PageIndex", SqlDbType.NVarChar,"1"),
                    clConnObj.GetSqlParam("@PageSize", SqlDbType.NVarChar,"1000"),
                    clConnObj.GetSqlParam("@rLoginTitle", SqlDbType.NVarChar,UserName??""),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int,Role.ToString()??"0"),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int,(SourceTypeCheckBoxList?.ToUpper()=="Other".ToUpper()?"1":"95")),
                    clConnObj.GetSqlParam("@rSublocationId", SqlDbType.BigInt,SubLocation.ToString()),
                    clConnObj.GetSqlParam("@rSourcename", SqlDbType.NVarChar,EmployeeName??""),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.SmallInt,SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rSourceCode", SqlDbType.NVarChar,IDNocode??""),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, 0),
                });

                ListUserScreenData = list.ToList();

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ListUserScreenData;
        }
        /// <summary>
        /// A local IsObsolete of false shadows the bound property, so the role list is always
        /// queried with the obsolete flag off for the current organisation.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListRole()
        {
            var IsObsolete = false;
            string strQuery = Queries.BindDropDownUserRole;

            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                    });
            return list.ToList();

        }
        /// <summary>
        /// Like the role list, this ignores the bound IsObsolete and additionally filters by the
        /// signed-in user's id.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListSubLocation()
        {
            var IsObsolete = false;
            string strQuery = Queries.BindDropDownUserSubLocation;

            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
						clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString())
                    });
            return list.ToList();

        }

        /// <summary>
        /// Returns the user's favourite screens together with AllowDelete, so the client receives
        /// the delete permission alongside the rows; on failure the list is empty but the response
        /// shape is the same.
        /// </summary>
        public async Task<ActionResult> OnGetUserScreenDetails(long userId)
        {
            var users = new List<User>();
            try
            {
                users = await _SecurityDB.GetUserFavoraiteScreen(userId);

                var data = new { users, AllowDelete };
                return new JsonResult(data);

            }
            catch (Exception ex) { Log.Error(ex, ex.Message);  var data1 = new { users, AllowDelete };
                return new JsonResult(data1); }

        }

        /// <summary>
        /// Deletion goes through UserFavoraiteScreenCreate with a single User whose IsDelete is
        /// true, then writes an audit entry and removes the organisation's "_UserFavouriteListsNg"
        /// cache key. Without delete permission, or on any exception, it returns 0.
        /// </summary>
        public async Task<ActionResult> OnPostScreenDelete(long userId, int screenId)
        {
            long dataCount = 0;
            if (!AllowDelete)
                return new JsonResult(dataCount);
            try
            {
                var users = new List<User>();
                var _user = new User();
                _user.FavoraiteScreenId = screenId;
                _user.UserId = userId;
                _user.IsDelete = true;
                users.Add(_user);
                // The returned count is passed straight back to the client as the JSON result.
                dataCount = await _SecurityDB.UserFavoraiteScreenCreate(users);
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20699, "SaveUserFavourite", 0, "Screen Delete", 3, 2023, false);

                // BugID:48127/1311 removed screen also need to refresh navbar from cache
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_UserFavouriteListsNg");
                return new JsonResult(dataCount);
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); return new JsonResult(dataCount); }

        }

        /// <summary>
        /// Without edit permission, or when parsing or saving fails, the client receives 0 instead
        /// of a row count.
        /// </summary>
        public async Task<ActionResult> OnPostUpdateRecord([FromBody] dynamic formData)
        {
            if (!AllowEdit)
                return new JsonResult(0);
            try
            {

                // The body is serialised back to text and parsed again, giving a dynamic JSON
                // token whose first element holds the rows to save.
                dynamic data = JsonConvert.DeserializeObject(formData.ToString());
                CachingService cache = new CachingService();
                var users = new List<User>();
                    // For example [[{"UserId":5,"ScreenId":12,"OrderIndex":1}]] yields one User
                    // with UserId 5, FavoraiteScreenId 12, OrderIndex 1 and IsUserListScreen true;
                    // a missing or non-numeric field throws and the whole request returns 0.
                    foreach (var datas in data[0])
                    {
                        var userId = Convert.ToInt64(datas.UserId.ToString());
                        var screenId = Convert.ToInt32(datas.ScreenId.ToString());
                        var orderIndex = Convert.ToInt32(datas.OrderIndex.ToString());
                        users.Add(new User { FavoraiteScreenId = screenId, OrderIndex = orderIndex, UserId = userId, IsUserListScreen = true });
                    }

                  // All collected rows are sent in one call, so the order indexes are saved
                  // together rather than one screen at a time.
                  var dataCount = await _SecurityDB.UserFavoraiteScreenCreate(users);
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Security.CreateUserList, "SaveUserFavourite", 0, "Screen Insert", 3, 2023, false);
                // This uses the local CachingService created above, not the page's cache field, to
                // remove the organisation's favourites key.
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_UserFavouriteListsNg");
                return new JsonResult(dataCount);

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); return new JsonResult(0); }
        }



    }



}
