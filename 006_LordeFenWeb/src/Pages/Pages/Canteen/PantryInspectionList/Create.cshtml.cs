/*
 * Serves the pantry inspection create page as a thin Razor Pages layer whose POST handlers forward
 * to a CommonPantryInspectionList that is built on each access. The constructor reads the
 * connection strings from configuration, uses them for the screen title, and then records whether
 * the current user may create. Most handlers catch any exception, log its message and answer with
 * an empty JSON string, so the client gets a normal response instead of an error status. Fetching
 * inspections also writes an audit activity record for the signed-in user's organisation, user and
 * session before the data is read.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Canteen.PantryInspectionList;
using Serilog;
using System;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Canteen.PantryInspectionList
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// The constructor replaces this with the value from getconnectionstring, so the handlers
        /// use that value and not the injected options passed to the base class.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionStrings;
        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate
        { get; set; }
        public bool AllowEdit
        {
            get;
            set;
        }
        public bool AllowDelete
        {
            get;
            set;
        }
        /// <summary>
        /// This is expression-bodied, so each access builds a new instance from the current
        /// connection strings.
        /// </summary>
        public clConn clConnObj => new(strConnectionStrings);

        /// <summary>
        /// This is also rebuilt on every access. It needs configuration, which the constructor
        /// assigns before any handler can run.
        /// </summary>
        public CommonPantryInspectionList _common => new(strConnectionStrings, configuration);

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // This must come first, because SetScreenTitle on the next line reads these connection
            // strings.
            strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CanteenScreenId.Master.PantryInspectionList, strConnectionStrings);
            this.configuration = configuration;
            // Only AllowCreate is assigned, so AllowEdit and AllowDelete keep their default value
            // of false.
            GetPermission();
        }
        private void GetPermission()
        {
             AllowCreate = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.PantryInspectionList, PermissionType.Create);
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

        public async Task<IActionResult> OnPostLoadDropDowns()
        {
            try
            {                
                return await _common.LoadDropDowns();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostPantryItemListGet([FromBody] object Obj)
        {
            try
            {
                return await _common.OnPostPantryItemListGet(Obj);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostPentryInspectionGet([FromBody] object Obj)
        {
            try
            {
                // The audit entry is written first. If it throws, the catch below logs the error
                // and the inspection data is not fetched.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, 
                    SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, (int)CanteenScreenId.Master.PantryInspectionList, "Save", 0L, "", 3, 2023, false, false, null);
                return await _common.OnPostPentryInspectionGet(Obj);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostInsertPantryInspection([FromBody] object Obj)
        {
            // There is no try/catch here, so an exception from the insert reaches the framework
            // instead of being turned into an empty JSON result.
            return await _common.OnPostInsertPantryInspection(Obj);
        }
    }
}
