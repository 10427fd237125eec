/*
 * Lists asset restoration records, optionally narrowed by a restoration number. OnGet and OnPost
 * both run SearchGridViewDataBind, which reads the bound AssetRestorationNo and queries through
 * AssetMaintanance.CommonAssetMaintanance. It stores the rows in _AssetMaintenanceList for the
 * view. Errors are logged and reported through TempData["Message"], and AllowCreate is worked out
 * once in the constructor.
 */
namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetRestorationance
{
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using LordeFen.Core.Business.FinancialManagementBE;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.SessionHelper;
         using LordeFen.Core.Business.FinancialManagementBE;
         using LordeFen.Core.Framework.BaseFrameworkBE;
         using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
         using LordeFen.Infrastructure.Helper;
         using LordeFen.SessionHelper;
         using Serilog;

         /// <summary>
         /// Represents the Index Page Model for the Restoration 
         /// </summary>
         public class IndexModel : MasterPageModel
    {
        #region "Data Members"              
        /// <summary>
        /// Built from IConfiguration in the constructor; the helper objects returned by the
        /// properties below are created from it.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        #endregion

        #region "Properties"

        public bool AllowCreate { get; set; }
        public string ScreenName { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string AssetRestorationNo { get; set; }
        [BindProperty]
        public List<AssetMaintenance> _AssetMaintenanceList { get; set; }

        #endregion

        #region "Constructor" 

        /// <summary>
        /// Each read of this property builds a new AssetMaintanance.CommonAssetMaintanance.
        /// </summary>
        private AssetMaintanance.CommonAssetMaintanance CommonAssetMaintananceObject
        {
            get
            {
                return new AssetMaintanance.CommonAssetMaintanance(strConnectionString);
            }
        }

        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(FinancialManagementScreenId.AssetManagement.AssetRestoration, strConnectionString);
            GetPermission();
            
        }

        /// <summary>
        /// Returns a new AssetMaintenanceDB on each read.
        /// </summary>
        public AssetMaintenanceDB AssetMaintenanceDBObject
        {
            get
            {
                return new AssetMaintenanceDB(strConnectionString);
            }
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetRestoration, PermissionType.Create);
            
        }
        #endregion

        /// <summary>
        /// Called newly and also with refresh button
        /// </summary>
        public void OnGet()
        {
            try
            {
               
                // A plain GET binds no AssetRestorationNo, so the first search runs with an empty
                // string.
                SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                TempData["Message"] = "Error on loading data";
            }
            
        }
        
        /// <summary>
        /// Posting the search form binds AssetRestorationNo and reruns the same search, returning
        /// the page with the new rows.
        /// </summary>
        public ActionResult OnPost()
        {
            try
            {
                
                SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                TempData["Message"] = "Error on loading data";
            }
           
            return Page();
        }

        private void SearchGridViewDataBind()
        {

            if (AssetRestorationNo == null) { AssetRestorationNo = ""; }
            // Waits on the task with .Result, so a failure inside the query arrives as an
            // AggregateException, which the callers' catch blocks handle like any other exception.
            var result = CommonAssetMaintananceObject.GetAssetMaintananceList(AssetRestorationNo).Result;

            // When the query gives null, _AssetMaintenanceList keeps its earlier value, which is
            // null on a fresh request because the model is created per request.
            if (result != null)
            {
                _AssetMaintenanceList = result;
            }
        }
    }
}
