/*
 * Backs the canteen master create page and is set up the same way as the list page, with
 * connection settings read from configuration before the navigation id, screen title and create
 * permission are resolved. Its handlers forward the organisation lookup and the insert request to
 * a new CommonCanteenMaster and return its JSON. On any exception they log it and reply with an
 * empty JSON string.
 */
using System;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenMaster
{
    public class CreateModel : MasterPageModel
    {
        public readonly IOptions<ConnectionStrings> strConnectionStrings;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; set; }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor,_strConnectionString)
        {
            // Assigned before SetScreenTitle below, which needs these settings.
            strConnectionStrings = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle(CanteenScreenId.Master.CanteenMaster, strConnectionStrings);
            GetPermission();
        }
        /// <summary>
        /// Expression-bodied, so every handler call gets a new helper.
        /// </summary>
        public CommonCanteenMaster _common => new CommonCanteenMaster(strConnectionStrings);

        private void GetPermission()
        {
            // Only the create permission is looked up for this screen.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.CanteenMaster, PermissionType.Create);
        }
        public void OnGet()
        {
            
        }
        public JsonResult OnGetOrgId()
        {
            try
            {
                return _common.OnPostGetOrgId();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostInsertCanteenData([FromBody] Object Obj)
        {
            try
            {                
                // Reached by a POST with handler=InsertCanteenData; the JSON body arrives as an
                // untyped object and is passed through unchanged.
                var data = await _common.OnPostInsertCanteenData(Obj);
                return data;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
    }
}
