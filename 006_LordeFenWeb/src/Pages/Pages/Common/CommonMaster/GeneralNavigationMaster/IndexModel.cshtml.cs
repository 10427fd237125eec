/*
 * Lists the entries of a generic master table for the current screen, optionally filtered by code
 * and description text. The constructor resolves the menu and screen the same way as the create
 * and update pages and reads the create and edit rights. OnGet and OnPost follow the same path.
 * GetMasterScreenData reloads the master definition for the session screen id and stores it in
 * CommonSession. SearchDetails then applies the search text and the user's visibility scope before
 * loading the list. The session GeneralMaster left behind supplies the table title and fields that
 * the create and update pages read.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.CommonMaster;
using LordeFen.Web.Pages.Pages.Common.CommonMaster.CommonNavigationMaster;
using Serilog;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.Common.CommonMaster.GeneralNavigationMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IHttpContextAccessor httpContextAccessor;

        /// <summary>
        /// Passed between GetMasterScreenData and SearchDetails through both this field and
        /// CommonSession.GeneralMasterObject.
        /// </summary>
        private GeneralMaster GeneralMasterObject = new GeneralMaster();
        /// <summary>
        /// Set at the start of each handler before GetMasterScreenData copies it onto the master
        /// object; otherwise it stays 0.
        /// </summary>
        private int orgId;

        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Bound only on POST, so on GET both filters are empty and SearchDetails clears the code
        /// and remark filters.
        /// </summary>
        [BindProperty]
        public string SearchCodeDescription { get; set; }

        [BindProperty]
        public string SearchDescriptionValue { get; set; }

        [BindProperty]
        public int SearchFunctionId { get; set; }



        [BindProperty]
        public string MenuID_ { get; set; }
        /// <summary>
        /// Rows returned by GetGeneralMasterList for the current filters.
        /// </summary>
        [BindProperty]
        
        public List<GeneralMaster> _GeneralnavigationDataList { get; set; }

        public SecurityCommonFunctionsDB securityCommonFunctionsDB
        {
            get { return new SecurityCommonFunctionsDB(strConnectionString, httpContextAccessor); }
        }
        public GeneralMasterDB generalMasterDB
        {
            get { return new GeneralMasterDB(strConnectionString); }
        }
        public CommonGeneralNavigationMaster commonGeneralNavigationMaster
        {
            get { return new CommonGeneralNavigationMaster(strConnectionString); }
        }
        public CommonNavigationMaster.CommonNavigationMaster commonNavigationMaster
        {
            get { return new CommonNavigationMaster.CommonNavigationMaster(strConnectionString, httpContextAccessor); }
        }

        public int ScreenID
        {
            get { return Convert.ToInt32(CommonSession.ScreenID); }
            set { CommonSession.ScreenID = value; }
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor _httpContextAccessor) : base(_httpContextAccessor, _strConnectionString)
        {

            strConnectionString = getconnectionstring(configuration);
            this.httpContextAccessor = _httpContextAccessor;
            // MenuID from the query string wins; otherwise the session screen id is mapped back to
            // a menu id, waited on synchronously.
            MenuID_ = (string)_httpContextAccessor.HttpContext.Request.Query["MenuID"];
            if (string.IsNullOrEmpty(MenuID_))
            {
                Task<string> t = Task.Run(() => commonNavigationMaster.GetMenuIdByScreenId(CommonSession.ScreenID));
                MenuID_ = t.Result;
            }
            Task<Screen> screenValue = Task.Run(() => securityCommonFunctionsDB.GetScreenByMenuId(Convert.ToInt32(MenuID_), 0));
            CommonSession.ScreenID = screenValue.Result.ScreenId;

            ScreenName = SetScreenTitle(screenValue.Result.ScreenId, strConnectionString);
            // A missing hdnNavId converts to 0.
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // Item1 and Item2 are the create and edit rights; the delete right is not read on this
            // page.
            Tuple<bool, bool, bool> PermissionValue = commonGeneralNavigationMaster.GetPermission(screenValue.Result.TaskId);
            this.AllowCreate = PermissionValue.Item1;
            this.AllowEdit = PermissionValue.Item2;
        }




        /// <summary>
        /// GetMasterScreenData runs outside the try, so an exception from it is not logged here but
        /// leaves the handler.
        /// </summary>
        public async Task OnGet()
        {
            this.orgId = SecuritySession.UserProfile.OrgId;
            // The session screen id set in the constructor is stored as MenuID on the object sent
            // to GetMasterDetails.
            GeneralMasterObject = await GetMasterScreenData(CommonSession.ScreenID);

            CommonSession.GeneralMasterObject = GeneralMasterObject;
            try
            {
               

                    await SearchDetails();
                

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }



        }
        /// <summary>
        /// Same path as OnGet, but the search fields are now bound from the posted form.
        /// </summary>
        public async Task OnPost()
        {

            this.orgId = SecuritySession.UserProfile.OrgId;
            GeneralMasterObject = await GetMasterScreenData(CommonSession.ScreenID);

            CommonSession.GeneralMasterObject = GeneralMasterObject;
            try
            {
                await SearchDetails();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Writes the filters into the session object and loads the list from it.
        /// </summary>
        private async Task SearchDetails()
        {

            GeneralMasterObject = CommonSession.GeneralMasterObject;
            // An empty filter is stored as "" so a search value left in the reused session object
            // from an earlier request is not applied again.
            if (!string.IsNullOrEmpty(SearchCodeDescription))
            {
                GeneralMasterObject.Code = commonGeneralNavigationMaster.ReplaceSpecialChar(SearchCodeDescription.Trim());
            }
            else { GeneralMasterObject.Code = ""; }
            if (!string.IsNullOrEmpty(SearchDescriptionValue))
            {
                GeneralMasterObject.Remark = commonGeneralNavigationMaster.ReplaceSpecialChar(SearchDescriptionValue.Trim());

            }
            else { GeneralMasterObject.Remark = ""; }
            GeneralMasterObject.OrgId = SecuritySession.UserProfile.OrgId;
            // VisibilityField names which profile id scopes the list; any other value leaves
            // VisibilityId as the loaded definition had it.
            if (GeneralMasterObject.VisibilityField == "OrgId")
            {
                GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.OrgId;
            }
            else if (GeneralMasterObject.VisibilityField == "StoreLocationId")
            {
                GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.StoreLocationId;
            }
            else if (GeneralMasterObject.VisibilityField == "LocationId")
            {
                GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.LocationId;
            }
            CommonSession.GeneralMasterObject = GeneralMasterObject;
            _GeneralnavigationDataList = await generalMasterDB.GetGeneralMasterList(CommonSession.GeneralMasterObject);
        }

        /// <summary>
        /// Fills the lookup keys, fetches the master definition and keeps it in the session. OrgId
        /// and UserId are put back after the fetch because the returned object replaces the one
        /// sent.
        /// </summary>
        private async Task<GeneralMaster> GetMasterScreenData(int screenId)
        {
            GeneralMasterObject.MenuID = screenId;
            GeneralMasterObject.OrgId = orgId;
            GeneralMasterObject.UserId = SecuritySession.UserProfile.UserId;
            CommonSession.UserId = GeneralMasterObject.UserId;


            GeneralMasterObject = await generalMasterDB.GetMasterDetails(GeneralMasterObject);
            GeneralMasterObject.OrgId = orgId;

            CommonSession.GeneralMasterObject = GeneralMasterObject;
            // The menu id is taken from the fetched definition.
            CommonSession.MenuID = CommonSession.GeneralMasterObject.MenuID;
            GeneralMasterObject = CommonSession.GeneralMasterObject;
            GeneralMasterObject.UserId = CommonSession.UserId;
            CommonSession.GeneralMasterObject = GeneralMasterObject;
            // The code scale of this master is kept in the session for other pages.
            CommonSession.CodeScale = GeneralMasterObject.CodeContentScale;
            return GeneralMasterObject;
        }

      
    }


}
