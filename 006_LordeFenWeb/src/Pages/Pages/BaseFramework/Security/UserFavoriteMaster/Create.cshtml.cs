/*
 * Backs a Razor page that assigns a favourite screen to one or many users. OnGet fills the role,
 * module, resource type and screen dropdowns from stored procedures and queries scoped to the
 * session organisation. The page then calls the OnGetRole, OnGetScreenList and OnGetUserList
 * handlers, which return JSON to refresh dependent lists as choices change. OnPostSaveRecord takes
 * the chosen screen and user ids, writes one favourite or an XML batch through SecurityDB, logs an
 * audit entry and removes the organisation's favourites cache key. The constructor must set up the
 * connection string and permissions first, because every data call builds its helpers from that
 * string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;

using LordeFen.Infrastructure.Helper;
using System.Text;


namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.UserFavoriteMaster
{
    /// <summary>
    /// Each handler catches and logs its own exceptions, so the page gets null, 0 or an empty list
    /// back instead of an error response.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Not bound from the request; the constructor sets it from the screen title lookup.
        /// </summary>
        public string ScreenName { get; set; }
        [BindProperty]
        public long Id { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public long UserId { get; set; }
        [BindProperty]
        public int ModuleId { get; set; }
        [BindProperty]
        public List<SelectListItem> Module { get; set; }
        [BindProperty]
        public List<SelectListItem> ModuleAll { get; set; }
        [BindProperty]
        public int ResourceTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ResourceType { get; set; }
        [BindProperty]
        public int ScreenId { get; set; }

        [BindProperty]
        public int RoleId { get; set; }
        [BindProperty]
        public List<SelectListItem> RoleList { get; set; }

        [BindProperty]
        public List<SelectListItem> ScreenList { get; set; }

        [BindProperty]
        public int ExistingRoleId { get; set; }

        [BindProperty]
        public int _ModuleAssignId { get; set; }

        [BindProperty]
        public List<SelectListItem> ExistingRoleList { get; set; }

        [BindProperty]
        public List<SelectListItem> NewRoleList { get; set; }

        [BindProperty]
        public List<User> UsersList { get; set; }
        /// <summary>
        /// Both flags default to false, so if the constructor throws before GetPermission runs,
        /// OnPostSaveRecord refuses every save.
        /// </summary>
        public bool AllowCreate;
        public bool AllowDelete;
        readonly IAppCache cache = new LazyCache.CachingService();
        /// <summary>
        /// Read from configuration in the constructor; the injected options object is only handed
        /// to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.UserFavouriteMaster, strConnectionString);
                // Runs after the connection string and title are set; an exception in either
                // earlier step skips it and leaves both permissions false.
                GetPermission();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        private void GetPermission()
        {
            // Both checks use the same create task id, one asking for Create and one for Delete
            // permission.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.UserFavouriteMaster_Create, PermissionType.Create);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.UserFavouriteMaster_Create, PermissionType.Delete);

        }
        /// <summary>
        /// Builds a new SecurityDB on every access, so no instance is shared between calls.
        /// </summary>
        public SecurityDB _SecurityDB
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }
        /// <summary>
        /// Also builds a new instance on every access; OnGetUserList, for example, creates a
        /// separate clConn for each parameter and for the JSON conversion.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public async Task OnGet()
        {
            try
            {
                await GetRoleList();
                // The first load passes role 0; OnGetRole later reloads modules for the role the
                // user picks.
                Module = await GetModulebyRole(0);
                ModuleAll = await GetAllModules();
                ResourceType = await GetResourceType();
                // Bound properties without SupportsGet are only filled on POST, so this call
                // receives zeros and GetScreenDrp turns module 0 into -1.
                ScreenList = await GetScreenDrp(RoleId, ModuleId, ResourceTypeId, UserId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task<ActionResult> OnGetRole(int roleId)
        {
            try
            {
                // On failure the page receives a JSON null rather than an empty array.
                var data = await GetModulebyRole(roleId);
                return new JsonResult(data);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        public async Task<ActionResult> OnGetUserList(int RoleId, int ScreenId)
        {
            try
            {
                // Users are filtered by the session organisation, the chosen role and the chosen
                // screen; if the result set has no table, the indexer below throws and the handler
                // returns null.
                DataSet ds = await clConnObj.getDataSetAsync("sSecurity.pUserDrpGet", CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        , clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int, RoleId.ToString())
                        , clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, ScreenId.ToString()));
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }

        public async Task<ActionResult> OnPostSaveRecord([FromBody] object formData)
        {
            try
            {
                // A refused save returns 0, the same value the catch block returns, so the caller
                // cannot tell denial from failure.
                if (!AllowCreate)
                {
                    return new JsonResult(0);
                }
                // ScreenId must parse as an int; a missing or non-numeric value throws here and
                // the handler returns 0.
                dynamic formsList = JsonConvert.DeserializeObject(formData.ToString());
                string userId = formsList.UserId;
                string roleId = formsList.RoleId;
                int favraitescreenId = Convert.ToInt32(formsList.ScreenId.ToString());
                // This local instance, not the cache field, is the one both branches call Remove
                // on.
                var cache = new LazyCache.CachingService();
                // With no role chosen, UserId must be a single number: "5" saves one favourite,
                // while "5,7" fails Convert.ToInt64 and the handler returns 0.
                if (string.IsNullOrEmpty(roleId))
                {
                    List<LordeFen.Core.Framework.BaseFrameworkBE.User> Users = new List<LordeFen.Core.Framework.BaseFrameworkBE.User>();
                    var _user = new User();
                    _user.FavoraiteScreenId = favraitescreenId;
                    _user.UserId = Convert.ToInt64(userId);
                    Users.Add(_user);
                    var users = await _SecurityDB.UserFavoraiteScreenCreate(Users);
                    // Both branches log the same fixed activity values after the database write
                    // succeeds.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                                       SecuritySession.UserProfile.UserId,
                                                       SecuritySession.UserProfile.SessionId,
                                                       20699, "SaveUserFavourite",
                                                       0, "Screen Insert",
                                                       3,
                                                       2023,
                                                       false, false);
                    // For organisation 4 the removed key is "4_UserFavouriteListsNg".
                    cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "UserFavouriteListsNg");
                    return new JsonResult(users);
                }
                else
                {
                    // With a role chosen, UserId is a comma list; "5,7" and screen 12 become
                    // <Users><User  UserId='5' ScreenId='12' /><User  UserId='7' ScreenId='12'
                    // /></Users>.
                    StringBuilder SB = new StringBuilder();
                    var users = userId.Split(",");
                    SB.Append("<Users>");
                    for (int i = 0; i < users.Length; i++)
                    {
                        // Skips empty entries, so a trailing comma as in "5,7," still yields two
                        // User elements.
                        if (!String.IsNullOrEmpty(users[i].ToString()))
                        {
                            SB.Append("<User ");
                            // Escaping stops quotes or angle brackets in a user id from breaking
                            // the attribute or the XML.
                            SB.Append(" UserId='" + System.Security.SecurityElement.Escape(users[i].ToString()) + "'");
                            SB.Append(" ScreenId='" + favraitescreenId.ToString() + "'");
                            SB.Append(" />");
                        }
                    }
                    SB.Append("</Users>");
                    // The screen id is passed both inside each element and as a separate argument.
                    var _userss = await _SecurityDB.MultipleUserFavoraiteScreenCreate(SB.ToString(), favraitescreenId);
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                                       SecuritySession.UserProfile.UserId,
                                                       SecuritySession.UserProfile.SessionId,
                                                       20699, "SaveUserFavourite",
                                                       0, "Screen Insert",
                                                       3,
                                                       2023,
                                                       false, false);
                    cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "UserFavouriteListsNg");
                    return new JsonResult(_userss);
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);

            }
        }



        /// <summary>
        /// Fills three lists from one pRoleGet call: all roles, plus the roles split by their
        /// PermissionPresent flag.
        /// </summary>
        public async Task GetRoleList()
        {
            List<dynamic> result = (await clConnObj.ExecuteSQLAsync<dynamic>("sSecurity.pRoleGet", CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();

            RoleList = result.Select(m => new SelectListItem()
            {
                Text = m.Title,
                Value = m.Id.ToString()
            }).ToList();
            // A role goes to ExistingRoleList when the flag is true and to NewRoleList when it is
            // false.
            ExistingRoleList = result.Where(m => m.PermissionPresent == true).Select(m => new SelectListItem()
            {
                Text = m.Title,
                Value = m.Id.ToString()
            }).ToList();
            NewRoleList = result.Where(m => m.PermissionPresent == false).Select(m => new SelectListItem()
            {
                Text = m.Title,
                Value = m.Id.ToString()
            }).ToList();
        }

        public async Task<List<SelectListItem>> GetModulebyRole(int roleId)
        {
            // The query text comes from mr.aunm.s and is run as plain text with the role and
            // session organisation as parameters.
            string strQury = mr.aunm.s;
            IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strQury, CommandType.Text
                        , clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int, roleId.ToString())
                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return result.ToList();
        }
        public async Task<List<SelectListItem>> GetResourceType()
        {
            // The bit parameter @rIsObsolete is sent as the string form of false.
            bool eFalse = false;
            string strQury = mr.avbe.s;
            IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strQury, CommandType.Text
                        , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, eFalse.ToString()));
            return result.ToList();
        }
        /// <summary>
        /// Needs no try block because GetScreenDrp already logs errors and returns an empty list.
        /// </summary>
        public async Task<ActionResult> OnGetScreenList(int roleId, int moduleId, int resourceTypeId, long userId)
        {
            var data = await GetScreenDrp(roleId, moduleId, resourceTypeId, userId);
            return new JsonResult(data);
        }
        public async Task<List<SelectListItem>> GetScreenDrp(int roleId, int moduleId, int resourceTypeId, long userId)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            try
            {
                // Module 0 means nothing was chosen, and the procedure is sent -1 in its place, so
                // a request with moduleId=0 queries with @rModuleID = -1.
                if (moduleId == 0)
                { moduleId = -1; }
                IEnumerable<SelectListItem> output = await clConnObj.ExecuteSQLAsync<SelectListItem>("sSecurity.pScreenDrpGet", CommandType.StoredProcedure
                            , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                            , clConnObj.GetSqlParam("@rModuleID", SqlDbType.Int, moduleId.ToString())
                            , clConnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, resourceTypeId.ToString())
                            , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString())
                            , clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int, roleId.ToString())
                        );
                result = output.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Returns the empty list created above when the query fails, so callers never get
            // null.
            return result;
        }
        public async Task<List<SelectListItem>> GetAllModules()
        {
            // Passes 0 for both @rId and @rTypeId; only the session organisation narrows the
            // module list.
            List<dynamic> result = (await clConnObj.ExecuteSQLAsync<dynamic>("sCommon.pModuleMasterGet", CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        , clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0.ToString())
                            , clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 0.ToString()))).ToList();

            // Sets ModuleAll as a side effect and also returns it, so the assignment in OnGet
            // stores the same list again.
            ModuleAll = result.Select(m => new SelectListItem()
            {
                Text = m.Title,
                Value = m.Id.ToString()
            }).ToList();
            return ModuleAll;
        }
        public class GetScreenList
        {
            public int TaskId { get; set; }
            public string ScreenTitle { get; set; }
            public int ScreenId { get; set; }

        }
    }
}
