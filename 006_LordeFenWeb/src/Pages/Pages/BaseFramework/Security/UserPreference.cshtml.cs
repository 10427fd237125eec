/*
 * Serves a Razor page where the signed-in user manages a list of favourite screens and picks a
 * default location. OnGet and OnPost build the module, resource type and location dropdowns, then
 * load the user's stored favourites that are not flagged deleted. The remaining handlers are
 * called with JSON bodies. OnPostLoadUserScreen returns the screens for a chosen module and
 * resource type. OnPostAdd rejects a screen already in the stored list and returns the new entry
 * to the caller. OnPostSave sends the full edited list, with removed entries flagged for deletion,
 * to the database, then reloads the organisation's cached favourites.
 */
#region NameSpaces

using LordeFen.SessionHelper;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Web.Pages. Pages.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using System.Data;
using System.Reflection.Metadata.Ecma335;
using Microsoft.Extensions.Configuration;
using LazyCache;
#endregion
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    /// <summary>
    /// Permissions and the screen title are resolved in the constructor, so every handler runs with
    /// them already set.
    /// </summary>
    public class UserPreferenceModel : MasterPageModel
    {
        #region variable

        public string ScreenName { get; set; }
        /// <summary>
        /// AllowEdit and AllowCreate are filled by GetPermission from the Update and Create
        /// permissions of the user preference task.
        /// </summary>
        public bool AllowEdit { get; set; } = false;
        public bool AllowCreate { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        [BindProperty]
        public string      MappingXml             { get; set; }
        [BindProperty]
        public string      hdnListArea            { get; set; }
        [BindProperty]
        public string  MandatoryTextSpan { get; set; }
        [BindProperty]
        public int ddlModule { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlModuleList { get; set; }
        /// <summary>
        /// Holds the selected resource type; that list uses "0" for its All entry.
        /// </summary>
        [BindProperty]
        public int ddlResourceType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlResourceTypeList { get; set; }
        [BindProperty]
        public int ddlScreen { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlScreenList { get; set; }
        [BindProperty]
        public List<User> UsersList { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> LocationList { get; set; }

        /// <summary>
        /// Static, so one value is shared by every instance of this page model rather than held per
        /// request; OnPostSave overwrites it with the last list it saved.
        /// </summary>
        [BindProperty]
        public static List<User> UsersListFinal { get; set; }

        #endregion variable


        /// <summary>
        /// Each read builds a new clConn, so no connection object is kept between calls.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionStrings); }
        }
        public CommonFunction _commonFunctionObj
        {
            get { return new CommonFunction(strConnectionStrings, _configuration); }
        }
        /// <summary>
        /// Set from getconnectionstring(configuration), not from the options passed to the
        /// constructor, which only reach the base class.
        /// </summary>
        public readonly IOptions<ConnectionStrings> strConnectionStrings;
        public readonly IConfiguration _configuration;
        public SecurityDB _SecurityDB
        {
            get { return new SecurityDB(strConnectionStrings); }
        }
        [BindProperty]
        public string Message { get; private set; } = "";
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        public UserPreferenceModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : 
            base(httpContextAccessor, _strConnectionString)
        {
            strConnectionStrings = getconnectionstring(configuration);
            _configuration = configuration;

            // The title is looked up with the connection strings just assigned, so the assignment
            // must come first.
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.UserPreference, strConnectionStrings);
            GetPermission();
        }
        /// <summary>
        /// Only Create and Update are checked; AllowDelete keeps its false default.
        /// </summary>
        private void GetPermission()
        {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.UserPreference, PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.UserPreference, PermissionType.Update);
        }

        /// <summary>
        /// Messages left in TempData by the POST handlers are copied into Message and ErrorMessage
        /// and then cleared, so each one shows only once.
        /// </summary>
        public async Task OnGet()
        {
            if (TempData["Message"] != null)
            {
                Message = TempData["Message"]!.ToString();
                TempData["Message"] = null;
            }
            if (TempData["ErrorMessage"] != null)
            {
                ErrorMessage = TempData["ErrorMessage"]!.ToString();
                TempData["ErrorMessage"] = null;
            }
            await LoadDropDownLists();
            await BindUserGridview();
            // Passes the bound LocationId, which is 0 on a plain GET unless set by the query, and
            // replaces it with the stored default.
            LocationId = await _SecurityDB.GetDefaultLocation(SecuritySession.UserProfile.UserId, LocationId);
        }

        /// <summary>
        /// Returns only favourites whose IsDelete is false. If the database call throws, the error
        /// is logged and UsersList keeps whatever value it had before.
        /// </summary>
        private async Task<List<User>> BindUserGridview()
        {
            List<User> UserLstObj = new List<User>();
            try
            {
                List<User> essUserLstObj = await _SecurityDB.GetUserFavoraiteScreen(SecuritySession.UserProfile.UserId);
                UserLstObj = essUserLstObj;
                UsersList = UserLstObj.FindAll(item => !item.IsDelete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return UsersList;
        }

        /// <summary>
        /// Builds three lists: modules from the user's module list, resource types from a pick list
        /// query, and locations from CommonFunction.
        /// </summary>
        private async Task LoadDropDownLists()
        {
            List<User> essUserLstObj = await _SecurityDB.UserPreferenceModuleGet(SecuritySession.UserProfile.UserId);
            List<User> ModuleList = essUserLstObj;

            var list = new List<SelectListItem>();
            SelectListItem objSelectList;

            objSelectList = new SelectListItem() { Text = "---All---", Value = "-1" };
            list.Add(objSelectList);

            // ddlModuleList is assigned only when at least one module comes back, so with none it
            // keeps its earlier value.
            if (ModuleList != null && ModuleList.Count > 0)
            {
                foreach (var item in ModuleList)
                {
                    objSelectList = new SelectListItem();
                    objSelectList.Text = item.DisplayTitle;
                    objSelectList.Value = Convert.ToString(item.Id);
                    list.Add(objSelectList);
                }
                ddlModuleList = list;
            }
            bool IsObsolete = false;
            // Passes false for @rIsObsolete and reads the Value and Text columns of the first
            // result table.
            string query = SelteVexQueries.PickListGetWithMappingByIdStatus();
            System.Data.DataSet ds = await clConnObj.getDataSetAsync(query, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, IsObsolete.ToString())
            });
            var list2 = new List<SelectListItem>();
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                list2.Add(new SelectListItem()
                {
                    Value = ds.Tables[0].Rows[i]["Value"].ToString(),
                    Text = ds.Tables[0].Rows[i]["Text"].ToString()
                });
            }
            SelectListItem  resourceTypeobjSelectList = new SelectListItem() { Text = "---All---", Value = "0" };
            // The All entry is inserted at index 0 after the rows are added, so it always comes
            // first.
            list2.Insert(0, resourceTypeobjSelectList);
            ddlResourceTypeList = list2;
            LocationList = await _commonFunctionObj.GetUserSubLocation();
        }

        /// <summary>
        /// Rebuilds the dropdowns and grid so the page can render again, then saves the posted
        /// location.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await LoadDropDownLists();
                await BindUserGridview();
                // Only a positive id is saved; 0, the unselected value, stores an error in
                // TempData instead.
                if (LocationId > 0)
                {
                    // The value returned by the update replaces LocationId, so the page shows what
                    // the database returned.
                    LocationId = await _SecurityDB.UpdateDefaultLocation(SecuritySession.UserProfile.UserId, LocationId);
                }
                else
                {
                    TempData["ErrorMessage"] = "Please select Location to save";
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Page();
        }
        /// <summary>
        /// Expects a body such as {"ScreenId":"12","ScreenName":"Orders","ResourceTypeId":"3"}. A
        /// missing or non-numeric field throws, the error is logged, and an empty JSON string is
        /// returned.
        /// </summary>
        public async Task<IActionResult> OnPostAdd([FromBody] object Obj)
        {
            try
            {
                dynamic Object = JObject.Parse(Obj.ToString());
                ///for get values from json array
                User screenObj = new User();
                screenObj.FavoraiteScreenId = Convert.ToInt32(Object.ScreenId.ToString());
                screenObj.UserFavoraiteScreen = Object.ScreenName.ToString();
                screenObj.ResourceTypeId = Convert.ToInt32(Object.ResourceTypeId.ToString());

                screenObj.UserId = SecuritySession.UserProfile.UserId;
                screenObj.IsDelete = false;

                List<User> essgetAllObj = await _SecurityDB.GetUserFavoraiteScreen(SecuritySession.UserProfile.UserId);
                // Checks for a duplicate against the stored, non-deleted favourites only, not
                // against entries the client has added but not yet saved.
                List<User> userScreenExists = essgetAllObj.FindAll(item => item.FavoraiteScreenId == Convert.ToInt32(Object.ScreenId.ToString()) && !item.IsDelete);
                if (userScreenExists.Count == 0)
                {
                    // The empty match list is reused to carry the one new entry back to the
                    // client.
                    userScreenExists.Add(screenObj);
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        (int)BaseframeworkScreenId.Security.UserPreference, "Add", 0, "FavoraiteScreenId-" + Convert.ToInt32(Object.ScreenId.ToString())
                    );
                }
                else
                {
                    // A duplicate returns an empty JSON string; the message waits in TempData for
                    // the next OnGet.
                    TempData["ErrorMessage"] = "Screen already exists";
                    return new JsonResult("");
                }

                if (userScreenExists != null && userScreenExists.Count > 0)
                {
                    // Reloads UsersList from the database before appending, because a fresh page
                    // model starts with UsersList unset.
                    await BindUserGridview();
                }
                var list = UsersList;
                list.AddRange(userScreenExists);
                UsersList = list;

                return new JsonResult(userScreenExists);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Expects a JSON array whose first element is an array of objects with ScreenId and
        /// ScreenName. The list sent to the database is the client's list plus every stored
        /// favourite the client dropped, flagged IsDelete.
        /// </summary>
        public async Task<IActionResult> OnPostSave([FromBody] object formData)
        {
            List<User> UserCurrent = new List<User>();
            List<User> UserOriginal = new List<User>();
            var screenObj = new User();
            try
            {
                dynamic objectData = JsonConvert.DeserializeObject(formData.ToString());

                List<User> essUserOriginalLstObj = await _SecurityDB.GetUserFavoraiteScreen(SecuritySession.UserProfile.UserId);
                UserOriginal = essUserOriginalLstObj;
                // Builds both lists on a thread pool thread; the loop reads SecuritySession there
                // for the user id.
                await Task.Run(() =>
                {
                    foreach (var element in objectData[0])
                    {
                        User Users = new User();
                        Users.FavoraiteScreenId = Convert.ToInt32(element.ScreenId);
                        Users.UserFavoraiteScreen = Convert.ToString(element.ScreenName);
                        Users.UserId = SecuritySession.UserProfile.UserId;
                        UserCurrent.Add(Users);
                    }

                    // A stored favourite counts as removed when no incoming entry with a non-zero
                    // ScreenId matches it. For example, with stored {5, 7} and incoming {5, 9},
                    // only 7 is added back with IsDelete true, so the list sent is {5, 9, 7
                    // deleted}.
                    var FinalUserlstCheckDelete = UserOriginal.Where(original => !UserCurrent.Where(e => e.FavoraiteScreenId != 0).Any(current => current.FavoraiteScreenId == original.FavoraiteScreenId)).ToList();
                    foreach (var item in FinalUserlstCheckDelete)
                    {
                        var Sobj = new User();
                        Sobj.FavoraiteScreenId = item.FavoraiteScreenId;
                        Sobj.UserFavoraiteScreen = item.UserFavoraiteScreen;
                        Sobj.UserId = SecuritySession.UserProfile.UserId;
                        Sobj.IsDelete = true;
                        UserCurrent.Add(Sobj);
                    }
                });

                UsersList = UserCurrent;
                UsersListFinal = UsersList;
                // A result of 0 means nothing was written, and the error branch runs.
                long res = await _SecurityDB.UserFavoraiteScreenCreate(UsersList);
                //when 0 nothing to save
                if (res > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        (int)BaseframeworkScreenId.Security.UserPreference, "SaveUserFavoraite", 0, "Screen Inserted", (int)AuditEvent.Modify, (int)AuditSubEvent.Create
                    );
                    //get cache and remove 
                    IAppCache cache = new CachingService();
                    // The cache key is per organisation, for example "4_UserFavouriteListsNg" when
                    // OrgId is 4. The entry is removed and then filled again at once from
                    // pUserFavoriteScreenGet, called with @rUserId 0.
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_UserFavouriteListsNg");
                    await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_UserFavouriteListsNg", async () => await clConnObj.getDataSetAsync("[sSecurity].[pUserFavoriteScreenGet]", CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, 0.ToString())
                    }));
                    return new JsonResult(UsersList);
                }
                else
                {
                    // Sets the message and returns an empty JSON string, the same result the catch
                    // block gives.
                    TempData["ErrorMessage"] = "No record for save";
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Expects a body with ModuleId and ResourceTypeId. A ResourceTypeId of 0 or less is sent
        /// as 0, matching the "0" All entry. ModuleId is passed unchanged, so the "-1" All entry
        /// reaches the query as -1.
        /// </summary>
        public async Task<IActionResult> OnPostLoadUserScreen([FromBody] object Obj)
        {
            try
            {
                dynamic Object = JObject.Parse(Obj.ToString());    ///for get values from json array
                ddlScreenList = new List<SelectListItem>();

                // The "--Select--" entry is added before the query, so even an empty result
                // returns a one-item list.
                ddlScreenList.Add(new SelectListItem() { Text = "--Select--", Value = "-1" });
                int ResourceTypeId = 0;
                if (Convert.ToInt32(Object.ResourceTypeId.ToString()) > 0)
                {
                    ResourceTypeId = Convert.ToInt32(Object.ResourceTypeId.ToString());
                }

                // int.Parse throws on a missing or non-numeric ModuleId; the catch block logs it
                // and returns an empty JSON string.
                var AllData = _SecurityDB.UserPreferenceModuleScreenGet(SecuritySession.UserProfile.UserId, int.Parse(Object.ModuleId.ToString()), ResourceTypeId);
                List<User> selectlistitems = await AllData;
                
                if(selectlistitems != null && selectlistitems.Count > 0)
                {
                    foreach (var item in selectlistitems)
                    {
                        var objSelectList = new SelectListItem() { Text = item.DisplayTitle, Value = Convert.ToString(item.Id) };
                        ddlScreenList.Add(objSelectList);
                    }
                    ddlScreenList = ddlScreenList;
                }
                else
                {
                    ddlScreenList = ddlScreenList;
                }
                   

                // Returns the SelectListItem objects as JSON, so the client reads each one's Text
                // and Value.
                return new JsonResult(this.ddlScreenList);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
