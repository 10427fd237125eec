/*
 * Backs the page that creates pentry master records. On each request the constructor resolves
 * connection strings, reads hdnNavId from the query string, loads the screen title and checks the
 * create permission. Its POST handlers pass their work to a CommonPentryMaster, and any exception
 * is logged and returned as an empty JSON string.
 */
using System;
#nullable enable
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


namespace LordeFen.Web.Pages.Pages.Canteen.PentryMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Filled from configuration in the constructor, not from the options passed to the base
        /// class; both getters below read it.
        /// </summary>
        public Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionStrings;

        // Properties
        [BindProperty]
        public int? hdnNavId { get; set; }

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Builds a new connection object on every read.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionStrings); }
        }

        /// <summary>
        /// Also rebuilt on every read, so each handler call gets its own CommonPentryMaster.
        /// </summary>
        public CommonPentryMaster _common
        {
            get { return new CommonPentryMaster(strConnectionStrings); }
        }

        // Constructor
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
           : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before the title lookup, which takes these connection strings.
            strConnectionStrings = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle(CanteenScreenId.Master.PentryMaster, strConnectionStrings);
            GetPermission();
        }

        // Permission Handling
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.PentryMaster, PermissionType.Create);
        }

        public void OnGet()
        {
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
                // A failure reaches the client as a normal response holding an empty string rather
                // than as an error status.
                return new JsonResult("");
            }

        }

        /// <summary>
        /// The JSON body is bound as an untyped object and forwarded unchanged for insertion, and
        /// the shared class's result is returned as is.
        /// </summary>
        public async Task<IActionResult> OnPostInsertPentryData([FromBody] object Obj)
        {
            try
            {
                return await _common.InsertPentryData(Obj);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

    }
}
