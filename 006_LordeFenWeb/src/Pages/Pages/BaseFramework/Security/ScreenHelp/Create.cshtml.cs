/*
 * Backs the screen-help create page. CommonScreenHelpMaster wraps the screen-help database calls,
 * and CreateModel drives the page through it. Each helper method builds its parameters, runs one
 * query or stored procedure, and on an exception logs it and returns an empty list, false or 0
 * instead of throwing. CreateModel loads the group dropdown on GET and fills the screen dropdown
 * through a JSON handler when a group is picked. On POST it saves the text through a procedure
 * whose return code picks the message. The index and update pages use the same helper class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using static LordeFen.Core.Common.Common;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ScreenHelp

{
    /// <summary>
    /// Holds only the connection options, and its methods share no other state, so the page models
    /// create a fresh instance on each property access.
    /// </summary>
    public class CommonScreenHelpMaster
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public CommonScreenHelpMaster(IOptions<Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read builds a new clConn from the stored options, so one method call here creates
        /// several of them: one per parameter and one for the execute.
        /// </summary>
        public Core.Common.clConn clConn
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns the non-obsolete screen groups of the signed-in user's organisation as dropdown
        /// items. The org id is read from SecuritySession, so a missing session profile throws
        /// inside the try and an empty list comes back.
        /// </summary>
        public async Task<List<SelectListItem>> GetScreenGroupList()
        {
            List<SelectListItem> screenGroups = new List<SelectListItem>();

            try
            {
                string query = NSql.aScreenGroupGetList.s;
                SqlParameter[] param ={ clConn.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,false.ToString()),
                    clConn.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()) };
                var resultset = await clConn.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, param);
                screenGroups = resultset.ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return screenGroups;

        }

        /// <summary>
        /// Same pattern as GetScreenGroupList, filtered by group instead of organisation. The page
        /// models call it for the initial load, after a post, and from the JSON handler that
        /// refreshes the screen dropdown.
        /// </summary>
        public async Task<List<SelectListItem>> GetScreenNameList(int screenGroupId)
        {
            List<SelectListItem> screenNames = new List<SelectListItem>();

            try
            {
                string query = NSql.aScreenGetList.s;
                SqlParameter[] param ={ clConn.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,false.ToString()),
                    clConn.GetSqlParam("@rScreenGroupId",System.Data.SqlDbType.Int,screenGroupId.ToString()) };
                var resultset = await clConn.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, param);
                screenNames = resultset.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return screenNames;
        }
        /// <summary>
        /// Row shape that ExecuteSQLAsync fills from sSecurity.pScreenHelpGet results. The index
        /// page lists these rows, and the update page reads the two descriptions from the first
        /// one.
        /// </summary>
        public class ScreenHelpList
        {
            public int ScreenId { get; set; }
            public string HelpDescription { get; set; }
            public string Title { get; set; }
            public string DependencyDescription { get; set; }
        }
        /// <summary>
        /// Returns help rows for a group, optionally narrowed to one screen. A null screenId
        /// becomes an empty string through ToString before it reaches GetSqlParam. Any failure
        /// yields an empty list, which the index page shows as no rows.
        /// </summary>
        public async Task<List<ScreenHelpList>> GetScreenHelpList(int screenGroupId, int? screenId)
        {
            List<ScreenHelpList> screenHelpList = new List<ScreenHelpList>();
            try
            {
                string spname = "sSecurity.pScreenHelpGet";
                SqlParameter[] Hparam =
                {

                    clConn.GetSqlParam("@rScreenId",System.Data.SqlDbType.Int,screenId.ToString()),
                    clConn.GetSqlParam("@rScreenGroupId",System.Data.SqlDbType.Int,screenGroupId.ToString()),
                };
                screenHelpList = (await clConn.ExecuteSQLAsync<ScreenHelpList>(spname, System.Data.CommandType.StoredProcedure, Hparam)).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return screenHelpList;
        }
        /// <summary>
        /// Runs the same procedure and parameters as GetScreenHelpList and reports true when at
        /// least one row comes back. A failed call also returns false, so the caller sees an error
        /// and a missing entry alike.
        /// </summary>
        public async Task<bool> CheckIfScreenHelpExists(int screenGroupId, int screenId)
        {
            bool exists = false;
            try
            {
                string spname = "sSecurity.pScreenHelpGet";
                SqlParameter[] Hparam =
                {
                    clConn.GetSqlParam("@rScreenId",System.Data.SqlDbType.Int,screenId.ToString()),
                    clConn.GetSqlParam("@rScreenGroupId",System.Data.SqlDbType.Int,screenGroupId.ToString()),
                };
                List<ScreenHelpList> list = (await clConn.ExecuteSQLAsync<ScreenHelpList>(spname, System.Data.CommandType.StoredProcedure, Hparam)).ToList();
                if(list.Count > 0)
                {
                    exists= true;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return exists;
        }

        public async Task<List<ScreenHelpList>> GetScreenHelpDetails(int screenId)
        {
            List<ScreenHelpList> screenHelp = new List<ScreenHelpList>();
            try
            {
                string spname = "sSecurity.pScreenHelpGet";
                SqlParameter[] Hparam =
                {
                    clConn.GetSqlParam("@rScreenId",System.Data.SqlDbType.Int,screenId.ToString()),
                };
                var list = await clConn.ExecuteSQLAsync<ScreenHelpList>(spname, System.Data.CommandType.StoredProcedure, Hparam);
                screenHelp =  list != null && list.ToList().Count>0 ? list.ToList():screenHelp;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return screenHelp;
        }
        /// <summary>
        /// Saves help text for a screen through sSecurity.pScreenHelpAdd and returns the
        /// procedure's scalar as an int; the page models treat 1 as a new record and 11 as an
        /// update. A null scalar converts to 0, and a non-numeric one throws inside the try. Both
        /// cases end as 0, which the callers show as a save error.
        /// </summary>
        public async Task<int> CreateOrUpdateScreenHelperMaster(int screenNameId, string helpDescription, string dependencyDescription)
        {
            int result = 0;
            try
            {
                string spName = "sSecurity.pScreenHelpAdd";
                // Null descriptions are sent as empty strings, so the procedure never receives a
                // null text value.
                SqlParameter[] param ={ clConn.GetSqlParam("@rScreenId",System.Data.SqlDbType.Int,screenNameId.ToString()),
                    clConn.GetSqlParam("@rHelpDescription",System.Data.SqlDbType.NVarChar,helpDescription==null ? string.Empty : helpDescription.ToString()),
                    clConn.GetSqlParam("@rDependencyDescription",System.Data.SqlDbType.NVarChar,dependencyDescription==null ? string.Empty : dependencyDescription.ToString())
                };
                string val = await clConn.ExecuteSQLScalarAsync(spName, System.Data.CommandType.StoredProcedure, param);
                result = Convert.ToInt32(val);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Looks up the group of a non-obsolete screen. A null or empty scalar, for example for a
        /// missing or obsolete screen, leaves the result at 0, and callers then load the screen
        /// names for group 0.
        /// </summary>
        public int GetScreenGroupIdByScreenId(int screenId)
        {
            int screenGroupId = 0;
            try
            {
                string query = "SELECT ScreenGroupId FROM [sSecurity].[tScreen] WITH (NOLOCK) WHERE IsObsolete = 0 and Id=" + screenId;
                string val = clConn.ExecuteSQLScalarQuery(query);
                if (!string.IsNullOrEmpty(val))
                    screenGroupId = Convert.ToInt32(val);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return screenGroupId;
        }
        
        /// <summary>
        /// Removes the help rows of one screen from tScreenHelp. It returns 1 once the statement
        /// runs without an exception and 0 otherwise.
        /// </summary>
        public int DeleteScreen(int screenId)
        {
            int result = 0;
            try
            {
                
                // short.Parse throws for ids outside -32768 to 32767. For example, screenId 40000
                // gives "40000", which raises an OverflowException, so the method returns 0
                // without deleting.
                string query = "delete from sSecurity.tScreenHelp WHERE ScreenId='" + short.Parse(screenId.ToString()) + "'";
                clConn.ExecuteQuerySQL(query);
                return result = 1;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return result;
        }
    }
    /// <summary>
    /// Page model for creating screen help. The id, group, screen and description properties are
    /// bound from the posted form.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        #region Page Properties
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int UpdateScreenId { get; set; }
        [BindProperty]
        public int ScreenGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ScreenGroupList { get; set; }
        [BindProperty]
        public int ScreenNameId { get; set; }
        [BindProperty]
        public List<SelectListItem> ScreenNameList { get; set; }
        [BindProperty]
        public string HelpDescription { get; set; }
        [BindProperty]
        public string DependencyDescription { get; set; }



        #endregion
        #region Constructor
        /// <summary>
        /// The injected options go only to the base class, and this page's own queries use options
        /// built from configuration. The title and permission flags are fixed when the model is
        /// constructed for the request.
        /// </summary>
        public CreateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
             : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.BaseframeworkScreenId.Security.ScreenHelp, strConnectionString);
            GetPermission();
        }
        #endregion
        /// <summary>
        /// Creates a new helper on every access, so a handler that uses it twice gets two instances
        /// that share only the connection options.
        /// </summary>
        public CommonScreenHelpMaster CommonScreenHelp
        {
            get
            {
                return new CommonScreenHelpMaster(strConnectionString);
            }
        }
        #region Private Methods
        /// <summary>
        /// Sets the edit and delete flags from the screen-help task permissions for the current
        /// user.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Security.ScreenHelp, Core.Framework.BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Security.ScreenHelp, Core.Framework.BaseFrameworkBE.PermissionType.Delete);
        }
        #endregion
        #region On Get or Post
        /// <summary>
        /// Expects an encoded screen id. A decoded value of 0 loads only the group list, while a
        /// non-zero id also preselects that screen's group and loads its screen names. A value that
        /// does not convert to a number throws before the group list loads, leaving both lists
        /// unset.
        /// </summary>
        public async Task OnGet(string id)
        {
            try
            {

                id = LordeFen.Core.Common.Common.Decode(id);
                ScreenNameId = Convert.ToInt32(id);

                ScreenGroupList = await CommonScreenHelp.GetScreenGroupList();

                if (ScreenNameId != 0)
                {
                    ScreenGroupId = CommonScreenHelp.GetScreenGroupIdByScreenId(ScreenNameId);
                    ScreenNameList = await CommonScreenHelp.GetScreenNameList(ScreenGroupId);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns the screens of the requested group as JSON so the client can rebuild the screen
        /// dropdown without reloading the page.
        /// </summary>
        public async Task<JsonResult> OnGetScreenNameList(int screenGroupId)
        {
            try
            {
                ScreenNameList = await CommonScreenHelp.GetScreenNameList(screenGroupId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(ScreenNameList);
        }
        /// <summary>
        /// Saves only when model validation passes. The procedure's return code picks the message:
        /// 11 for an update, 1 for a new record, and any other code, including the 0 returned on
        /// failure, shows an error.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            if (ModelState.IsValid)
            {
                try
                {
                    int result = await CommonScreenHelp.CreateOrUpdateScreenHelperMaster(ScreenNameId, HelpDescription, DependencyDescription);
                    switch (result)
                    {
                        case 11:
                            TempData["Message"] = "Updated Successfully";
                            break;
                        case 1:
                            TempData["Message"] = "Saved Successfully";
                            break;
                        default:
                            TempData["ErrorMessage"] = "Error in saving data";
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                }
            }
            // Both dropdown lists are reloaded on every post, valid or not, so the redisplayed
            // form has its options even when the save was skipped. The screen list follows the
            // posted ScreenGroupId.
            ScreenGroupList = await CommonScreenHelp.GetScreenGroupList();
            ScreenNameList = await CommonScreenHelp.GetScreenNameList(ScreenGroupId);
            return Page();
        }
        /// <summary>
        /// Tells the client whether help already exists for the chosen group and screen, and
        /// returns the encoded screen id. The group id is encoded only when no screen is chosen
        /// (screenNameId 0); otherwise that field stays an empty string. Update's OnGet reads an
        /// encoded screen id and an optional encoded group id separated by an underscore.
        /// </summary>
        public async Task<JsonResult> OnGetHelpDescription(int screenGroupId, int screenNameId)
        {
            var exist = false;
            string encryptedScreenId ="";
            string encryptedScreenGroupId = "";
            try
            {
                exist = await CommonScreenHelp.CheckIfScreenHelpExists(screenGroupId, screenNameId);
                encryptedScreenId = LordeFen.Core.Common.Common.Encode(screenNameId.ToString());
                if (screenNameId==0)
                {
                    encryptedScreenGroupId = LordeFen.Core.Common.Common.Encode(screenGroupId.ToString());
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { exist, encryptedScreenId, encryptedScreenGroupId });
        }
        #endregion
    }

}
