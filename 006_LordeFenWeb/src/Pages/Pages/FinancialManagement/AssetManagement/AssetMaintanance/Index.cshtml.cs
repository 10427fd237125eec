/*
 * Razor page that lists asset maintenance records. Both GET and POST fill the grid through
 * SearchGridViewDataBind, which calls CommonAssetMaintanance with the bound maintenance number as
 * the filter. On GET that number is not bound, so it becomes empty. Any exception is logged and
 * turned into a TempData message instead of an error page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaintanance;
using Serilog;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaintanance
{
    public class IndexModel : MasterPageModel
    {
        #region INIT
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Set once in the constructor from SecurityHelper's create permission for the asset
        /// maintenance task.
        /// </summary>
        public bool AllowCreate { get; set; }
        public string ScreenName { get; set; }

        [BindProperty]
        public int Id { get; set; }  
        [BindProperty]
        public string AssetMaintainanceNo { get; set; }

        /// <summary>
        /// Stays null when loading fails, because it is assigned only after a successful search.
        /// </summary>
        [BindProperty]
        public List<AssetMaintenance> _AssetMaintenanceList { get; set; }
        #endregion
        #region Constructor
        public IndexModel(
         IOptions<ConnectionStrings> _strConnectionString,
         Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor,
         Microsoft.Extensions.Configuration.IConfiguration configuration
         ) : base(httpContextAccessor, _strConnectionString)
        {

            // Connection settings come from configuration, and a new CommonAssetMaintanance is
            // built from them on each access.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetMaintenance, strConnectionString);
            GetPermission();
        }
        #endregion
        #region Properties
        public AssetMaintenanceDB AssetMaintenanceDBObject
        {
            get
            {
                return new AssetMaintenanceDB(strConnectionString);
            }
        }
        #endregion
        #region Developer Function
        private CommonAssetMaintanance CommonAssetMaintananceObject
        {
            get
            {
                return new CommonAssetMaintanance(strConnectionString);
            }
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetMaintainance, PermissionType.Create);
        }
        #endregion
        #region Event Function

        public async Task OnGet()
        {
            try
        {
                await SearchGridViewDataBind();
            } catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Posting the search form binds AssetMaintainanceNo, so the grid reloads filtered by the
        /// entered number.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
           
            try
            {
                await SearchGridViewDataBind();
            }
            catch (Exception emp)
            {
                Log.Error(emp, emp.Message);
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }



        #endregion
        #region Helper
        private async Task SearchGridViewDataBind()
        {
            // Null becomes an empty string so the @rCode parameter always gets a value. The GET
            // load also sends an empty code.
            if (AssetMaintainanceNo == null) {AssetMaintainanceNo = "";} 

            var _Result = await CommonAssetMaintananceObject.GetAssetMaintananceList(AssetMaintainanceNo);
            if (_Result != null)
            {
                _AssetMaintenanceList = _Result;
            }
        }
        #endregion
    }
}
