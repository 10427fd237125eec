/*
 * Backs the pantry inspection list page. The organisation id, dropdowns and inspection data are
 * fetched by forwarding to a CommonPantryInspectionList, while a single inspection is read
 * directly through a stored procedure. The constructor swaps in connection strings read from
 * configuration, uses them for the screen title, and then sets the create permission. The
 * forwarding handlers log any exception's message and return an empty JSON string, but the by-id
 * lookup has no such catch.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Canteen.PantryInspectionList;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.CSharp.RuntimeBinder;

namespace LordeFen.Web.Pages.Pages.Canteen.PantryInspectionList
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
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
        /// Both helpers are expression-bodied, so every reference creates a new instance. The by-id
        /// method below builds three clConn objects in a single call.
        /// </summary>
        public clConn clConnObj => new(strConnectionString);
        public CommonPantryInspectionList _common => new(strConnectionString, configuration);
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // This overwrites the injected options with values from configuration. It must run
            // before SetScreenTitle, which receives them.
            strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            ScreenName = SetScreenTitle(CanteenScreenId.Master.PantryInspectionList, strConnectionString);
            // Only AllowCreate is set, so AllowEdit and AllowDelete stay false.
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
        /// <summary>
        /// Unlike the create page's version of this handler, this one writes no audit log before
        /// forwarding.
        /// </summary>
        public async Task<IActionResult> OnPostPentryInspectionGet([FromBody] object Obj)
        {
            try
            {
                return await _common.OnPostPentryInspectionGet(Obj);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> PentryInspectionGetById([FromBody] object Obj) {
            // The body is turned back into text with ToString and parsed into a dynamic JObject.
            // If the body has no PantryInspectionId, that value is null, and calling ToString on
            // it throws; the exception propagates because nothing here catches it.
            dynamic rObj = JObject.Parse(Obj.ToString());

            // For example, a body of {"PantryInspectionId": 15} passes "15" as the Int parameter
            // @rPantryInspectionId.
            DataSet ds = await clConnObj.getDataSetAsync(
                    "[sCanteen].[pPentryInspectionGetById]", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rPantryInspectionId", SqlDbType.Int, rObj.PantryInspectionId.ToString())
            );
            // Only the first result table is returned, and indexing it fails if the procedure
            // returns no table.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
    }
}
