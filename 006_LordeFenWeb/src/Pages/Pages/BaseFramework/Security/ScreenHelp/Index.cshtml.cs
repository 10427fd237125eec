/*
 * Backs the screen-help list page. GET loads the group dropdown, and a JSON handler fills the
 * screen dropdown for a chosen group. POST looks up the help rows for the posted group and screen
 * through CommonScreenHelpMaster and rebuilds both dropdowns. The create permission is read once
 * at construction into AllowCreate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static LordeFen.Web.Pages.Pages.BaseFramework.Security.ScreenHelp.CommonScreenHelpMaster;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.SessionHelper;
using static LordeFen.Core.Common.Common;
using LordeFen.Infrastructure.Helper;
using Microsoft.Data.SqlClient;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ScreenHelp
{
    public class IndexModel : MasterPageModel
    {
        #region Page Properties
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int ScreenGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ScreenGroupList { get; set; }
        [BindProperty]
        public int ScreenNameId { get; set; }
        [BindProperty]
        public List<SelectListItem> ScreenNameList { get; set; }
        /// <summary>
        /// Filled only by OnPost, so it stays null after a plain GET.
        /// </summary>
        public List<ScreenHelpList> ScreenList { get; set; }


        #endregion
        #region Constructor
        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
             : base(httpContextAccessor, _strConnectionString)
        {
            // The page's queries use connection options built from configuration, while the
            // injected options are passed only to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.BaseframeworkScreenId.Security.ScreenHelp, strConnectionString);
            GetPermission();
        }
        #endregion
        public CommonScreenHelpMaster CommonScreenHelp
        {
            get
            {
                return new CommonScreenHelpMaster(strConnectionString);
            }
        }
        #region Private Methods
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Security.ScreenHelp, Core.Framework.BaseFrameworkBE.PermissionType.Create);
        }
        #endregion
        #region On Get or Post
        public async Task OnGet()
        {
            try
            {
                ScreenGroupList = await CommonScreenHelp.GetScreenGroupList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns the screens of a group as JSON for the client-side dropdown refresh.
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
        /// Searches with the posted group and screen ids. ScreenNameId is 0 when no screen was
        /// posted, and that 0 goes to the procedure as is. The dropdowns are then reloaded so the
        /// redisplayed page shows the chosen filters with their options.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                ScreenList = await CommonScreenHelp.GetScreenHelpList(ScreenGroupId, ScreenNameId);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            ScreenGroupList = await CommonScreenHelp.GetScreenGroupList();
            ScreenNameList = await CommonScreenHelp.GetScreenNameList(ScreenGroupId);
        }
        #endregion
    }

}
