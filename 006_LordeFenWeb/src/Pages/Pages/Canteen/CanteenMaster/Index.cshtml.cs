/*
 * Backs the canteen master list page: the constructor loads connection settings, screen title,
 * navigation id and create permission, and the handlers pass browser requests to
 * CommonCanteenMaster and return its JSON. Both handlers log any exception through Serilog and
 * reply with an empty JSON string instead of an error.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenMaster
{
    public class IndexModel : MasterPageModel
    {
        #region Properties
        /// <summary>
        /// Built from IConfiguration in the constructor rather than taken from the injected
        /// options, which go only to the base constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor,_strConnectionString)
        {
            // Must be assigned first, because SetScreenTitle on the next line reads it.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CanteenScreenId.Master.CanteenMaster, strConnectionString) ;
            // Read from the current request's query string while the page model is being
            // constructed.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        /// <summary>
        /// Expression-bodied, so each access builds a new instance over the configuration-derived
        /// settings.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);

        public CommonCanteenMaster _common => new CommonCanteenMaster(strConnectionString);

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.CanteenMaster, PermissionType.Create);
        }
        public JsonResult OnGetOrgId()
        {
            try
            {
                // Reached by a GET with handler=OrgId under Razor Pages handler naming.
                return _common.OnPostGetOrgId();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostGetCanteenData([FromBody] Object Obj)
        {
            
            try
            {                
                // Reached by a POST with handler=GetCanteenData; the request body is bound as a
                // plain object and passed on unchanged.
                var data = await _common.OnPostGetCanteenData(Obj);
                return data;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public void OnGet()
        {
            
        }
        #endregion

    }
}
