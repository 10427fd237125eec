/*
 * Serves the canteen inspection detail screen: the constructor resolves a connection string,
 * screen title and create permission, and each POST handler forwards to a
 * CommonCanteenInspectionDetail helper. The handlers share no state beyond the connection string
 * and configuration, and each call builds a fresh helper through _common. Any exception is logged
 * and turned into a JSON result holding an empty string, so callers get a response instead of an
 * error status.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail
{
    public class IndexModel : MasterPageModel
    {
        public readonly IConfiguration configuration;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Both this property and _common construct a new object on every read, so each handler
        /// call gets its own helper and connection wrapper.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public CommonCanteenInspectionDetail _common { get { return new CommonCanteenInspectionDetail(strConnectionString, configuration); } }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.configuration = configuration;
            // The connection string comes from configuration, not from the injected options, which
            // go only to the base class. It must be set before the screen title lookup below uses
            // it.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CanteenScreenId.Master.CanteenInspectionDetail, strConnectionString);
            GetPermission();
        }
        private void GetPermission()
        {
            // Only create rights are read here, so AllowEdit and AllowDelete keep their default
            // value of false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.CanteenInspectionDetail, PermissionType.Create);
        }
        public void OnGet()
        {
        }

        public JsonResult OnPostGetOrgId()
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

        public async Task<JsonResult> OnPostLoadDropDowns()
        {
            try
            {
                return await _common.OnPostLoadDropDowns();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// The request body is bound as an untyped object and handed to the helper unchanged.
        /// </summary>
        public async Task<IActionResult> OnPostGetCanteenInspectionDetail([FromBody] object Obj)
        {
            try
            {
                return await _common.OnPostGetCanteenInspectionDetail(Obj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostCheckingParameterItemBind()
        {
            try
            {
                return await _common.OnPostCheckingParameterItemBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

    }
}
