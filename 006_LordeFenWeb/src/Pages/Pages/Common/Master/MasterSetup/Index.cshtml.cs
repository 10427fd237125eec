/*
 * Razor page model that shows the page-level menu entries under one menu for the current user. The
 * constructor takes MenuID from the query string. If it is absent, it looks up the menu for a
 * fixed screen id, then turns the menu id into a screen id to set the title. OnGet picks the menu
 * id and calls GetModuleMaster. That method reads the user's menu tree from one of two queries,
 * chosen by a configuration flag, and keeps only the third-level entries that have a page URL.
 * Errors in every step are logged and not rethrown.
 */
using Microsoft.AspNetCore.Http;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.Common.CommonMaster.CommonNavigationMaster;
using LordeFen.Core;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Core.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
namespace LordeFen.Web.Pages.Pages.Common.Master.MasterSetup
{
    public class IndexModel : MasterPageModel
    {
        public readonly IHttpContextAccessor _accessor;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration Configuration;


        #region General Variable Section
        public String ScreenName { get; set; }
        [BindProperty]
        public string MenuID_ { get; set; }
     
		/// <summary>
		/// Set only in the constructor and used there to resolve the screen title.
		/// </summary>
		private int ScreenID_ { get; set; }
        [BindProperty]
        public List<Menu> _menuList { get; set; }
        public CommonNavigationMaster commonNavigationMaster
        {
            get { return new CommonNavigationMaster(this.strConnectionString, this._accessor); }
        }
        
        public SecurityCommonFunctionsDB securityCommonFunctionsDB
        {
            get { return new SecurityCommonFunctionsDB(this.strConnectionString, this._accessor); }
        }
        #endregion
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor _httpContextAccessor, IConfiguration configuration) : base(_httpContextAccessor, _strConnectionString)

        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                Configuration = configuration;
                _accessor = _httpContextAccessor;
            
                MenuID_ = (string)_httpContextAccessor.HttpContext.Request.Query["MenuID"];
                if (string.IsNullOrEmpty(MenuID_))
                {
                    // .Result waits synchronously for the lookup inside the constructor.
                    MenuID_ = commonNavigationMaster.GetMenuIdByScreenId(20541).Result;
                }
               
				// A null MenuID_ converts to 0; non-numeric text throws, and the catch below then
				// leaves ScreenName unset.
				ScreenID_ = LordeFen.Core.Common.Common.GetScreenIdFromMenuId(Convert.ToInt32(MenuID_));
				ScreenName = SetScreenTitle(ScreenID_, strConnectionString);
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
            }
        }
        public void OnGet(int menuid)
        {
            try
            {
                // A menuid of 0 means none was supplied, so the value resolved in the constructor
                // is used. For example, a request with no menuid and ?MenuID=12 loads menu 12.
                GetModuleMaster(menuid == 0 ? Convert.ToInt32(MenuID_) : menuid);
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        private void GetModuleMaster(int menuid)
        {
            try
            {
                // A missing appSettings:IsWellness key reads as false and selects the standard
                // menu query.
                if(Configuration.GetValue<bool>("appSettings:IsWellness"))
                {
                    _menuList = securityCommonFunctionsDB.GetUserMenu_Wellness(SecuritySession.UserProfile.UserId, menuid, 1, SecuritySession.UserProfile.OrgId);
                }
                else
                {
                    _menuList = securityCommonFunctionsDB.GetUserMenu(SecuritySession.UserProfile.UserId, menuid, 1, SecuritySession.UserProfile.OrgId);
                }
                if (_menuList.Count > 0)
                {
                    // Keeps only the children of the first child of the first root entry, dropping
                    // any without a PageURL. If the first root has no children, indexing throws
                    // and the catch below handles it, leaving the full list in place.
                    _menuList = _menuList[0].ChildMenuList[0].ChildMenuList.Where(p => p.PageURL != null).ToList();
                }
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                // The failure is logged, and the view gets a generic error message through
                // TempData.
                TempData["ErrorMessage"] = "Error On Loading Data";

            }
        }

    }


}
