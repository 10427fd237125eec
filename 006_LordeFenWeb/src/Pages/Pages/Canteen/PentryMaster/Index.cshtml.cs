/*
 * Backs the pentry master listing page. Construction sets up the same state as the create page:
 * connection strings from configuration, the hdnNavId query value, the screen title and the create
 * permission. Its POST handlers return the organisation id and canteen data fetched through a
 * CommonPentryMaster built for each call. Any exception is logged and answered with an empty JSON
 * string.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Canteen.PentryMaster
{
    public class IndexModel : MasterPageModel
    {
        // Private Readonly Fields
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;

        // Public Properties
        [BindProperty]
        public int? hdnNavId { get; private set; }

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Expression-bodied, so a new instance is created on every access.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        public CommonPentryMaster _common => new CommonPentryMaster(strConnectionString);

        // Constructor
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Runs first because the screen title lookup needs these connection strings.
            strConnectionString = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle(CanteenScreenId.Master.PentryMaster, strConnectionString);
            GetPermission();
        }

        // Permission Handling
        private void GetPermission()
        {
            // Decides whether the page may offer record creation, using the create permission for
            // the pentry master screen.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.PentryMaster, PermissionType.Create);
        }

        public JsonResult OnPostGetOrgId()
        {
             try
            {
                return new JsonResult(_common.GetOrgId());
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                // Callers get an empty string instead of an organisation id, with no error status,
                // when the lookup throws.
                return new JsonResult("");
            }
            
        }

        /// <summary>
        /// Forwards the posted JSON unchanged as an untyped object, and GetCanteenData builds the
        /// whole response.
        /// </summary>
        public async Task<IActionResult> OnPostGetCanteenData([FromBody] object Obj)
        {
            try
            {
                return await _common.GetCanteenData(Obj);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        
        }
    }
}
