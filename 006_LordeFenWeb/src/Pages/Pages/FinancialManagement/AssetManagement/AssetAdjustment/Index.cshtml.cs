/*
 * Razor page model that lists asset adjustments whose adjustment number matches the search text.
 * The constructor resolves the connection string, sets the screen title and reads the create
 * permission. GET and POST run the same search. On failure the exception is logged, a message is
 * put in TempData, and the page still renders.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using Quartz;
using Serilog;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetAdjustment
{
    public class IndexModel : MasterPageModel
    {
        private readonly IConfiguration configuration;
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
       : base(httpContextAccessor, _strConnectionString)
        {
            this.configuration = configuration;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(FinancialManagementScreenId.AssetManagement.AssetAdjustment, strConnectionString);
            GetPermission();
        }

        public bool AllowCreate { get; set; }

        public string ScreenName { get; set; }

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public string AssetAdjustmentNo { get; set; }

        [BindProperty]
        public List<Core.Business.FinancialManagementBE.AssetAdjustment> _AssetAdjustmentList { get; set; } = null;

        /// <summary>
        /// A new instance is built on every access.
        /// </summary>
        private CommonAssetAdjustment CommonAssetAdjustmentObject => new(this.strConnectionString, this.configuration);

        public AssetMaintenanceDB AssetMaintenanceDBObject => new(strConnectionString);

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetAdjustment, PermissionType.Create);
        }

        public void OnGet()
        {
            try
            {
                SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                // The list stays at its previous value, null on a fresh request.
                TempData["Message"] = "Error on loading data";
            }
        }

        public ActionResult OnPost()
        {
            try
            {
                SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                TempData["Message"] = "Error on loading data";
            }

            return Page();
        }

        private void SearchGridViewDataBind()
        {
            // Binding leaves the value null when no search text is posted and on every GET, so an
            // empty string is passed instead.
            if (AssetAdjustmentNo == null)
            {
                AssetAdjustmentNo = "";
            }

            // Blocking on Result wraps any failure in an AggregateException, which the callers'
            // catch blocks log.
            var list = this.CommonAssetAdjustmentObject.GetAssetAdjustmentNoList(AssetAdjustmentNo).Result;

            // A null result keeps the list null rather than empty.
            if (list != null)
            {
                this._AssetAdjustmentList = list;
            }
            
        }
    }
}
