/*
 * Shows a list of asset movement records, filtered by a movement number that is bound from the
 * form. The constructor resolves the connection string, sets the screen title and reads the user's
 * create permission. GET and POST both run the same search. Errors are logged and a message is put
 * in TempData instead of being thrown.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Serilog;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMovement
{
    public class IndexModel : MasterPageModel
    {
        // Services
        private readonly IOptions<ConnectionStrings> strConnectionString;
        // Screen Contents
        
        public bool AllowCreate { get; set; }

        public string ScreenName { get; set; }
       
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public string AssetMovementNo { get; set; }

        [BindProperty]
        public List<global::LordeFen.Core.Business.FinancialManagementBE.AssetMovement> _AssetMovementList { get; set; }




        /// <summary>
        /// Each read builds a new CommonAssetMovement from strConnectionString, so it only works
        /// after the constructor has assigned that field.
        /// </summary>
        private CommonAssetMovement CommonAssetMovementObject
        {
            get
            {
                return new CommonAssetMovement(strConnectionString);
            }
        }

        // Constructor
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Essential initializeation code which is required for every screen
            strConnectionString = getconnectionstring(configuration);
            // This must stay after the connection string assignment above, or the title lookup
            // receives a null connection string.
            ScreenName = SetScreenTitle(FinancialManagementScreenId.AssetManagement.AssetMovement, strConnectionString);

            // Get permission for the current user
            GetPermission();
        }
        public AssetMaintenanceDB AssetMaintenanceDBObject
        {
            get
            {
                return new AssetMaintenanceDB(strConnectionString);
            }
        }

        private void GetPermission()
        {
            // Only the Create permission for the asset movement task is checked, and AllowCreate
            // stays false unless the helper returns true.
            AllowCreate = 
                SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMovement, PermissionType.Create);
        }



        public async Task OnGet()
        {          
            try
            {
                
                await SearchGridViewDataBind();

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The exception is swallowed, so the page still renders, with _AssetMovementList
                // left unset if the search failed.
                TempData["Message"] = "Error on loading data";
            }
        }

        public async Task<ActionResult> OnPost()
        {

         
            
            try
            {
                
                await SearchGridViewDataBind();

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            // The same page is returned, so the posted AssetMovementNo and the refreshed list are
            // shown together.
            return Page();
        }


        private async Task SearchGridViewDataBind()
        {
           
            // A missing number, such as on a first GET or an empty field, is turned into "" before
            // the call.
            if (AssetMovementNo == null)
            {
                AssetMovementNo = "";
            }
            List<global::LordeFen.Core.Business.FinancialManagementBE.AssetMovement> _List = new List<LordeFen.Core.Business.FinancialManagementBE.AssetMovement>();
            var Temp = await CommonAssetMovementObject.GetAssetMaintananceList(AssetMovementNo);
            _List = Temp;
            // A null result leaves _AssetMovementList as it was, which on a fresh request is null.
            if(_List != null)
            {
                _AssetMovementList = _List;
            }

        }



    }

}
