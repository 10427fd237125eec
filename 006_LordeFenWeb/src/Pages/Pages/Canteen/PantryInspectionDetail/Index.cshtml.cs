/*
 * Razor page model for the pantry inspection detail screen, whose post handlers return JSON for
 * client-side script. The constructor sets up the connection string, screen title and create
 * permission before any handler runs. Handlers either delegate to CommonPantryInspectionDetail or
 * run a stored procedure through clConn. Each handler logs any exception with Serilog and returns
 * an empty JSON string instead of failing the request.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System.Data;
using System.Runtime;

namespace LordeFen.Web.Pages.Pages.Canteen.PantryInspectionDetail
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// A new clConn is built on every read of this property, and _common below likewise builds
        /// a new helper per access, both from the strConnectionString field.
        /// </summary>
        public clConn clConnObj { get { return new clConn(this.strConnectionString); } }
        public CommonPantryInspectionDetail _common => new CommonPantryInspectionDetail(strConnectionString, configuration);
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // The field is filled from getconnectionstring(configuration), not from the injected
            // options passed to the base class.
            strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;
            ScreenName = SetScreenTitle(CanteenScreenId.Master.PantryInspectionDetail, strConnectionString);
            GetPermission();
        }
        private void GetPermission()
        {
            // This class sets only AllowCreate, so AllowEdit and AllowDelete stay false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.PantryInspectionDetail, PermissionType.Create);
        }
        public void OnGet()
        {
        }
        public JsonResult OnPostGetOrgId()
        {
            try
            {
                var comb = _common.OnPostGetOrgId();
                return new JsonResult(comb);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                // On failure the client receives "" rather than an array, so callers must handle
                // both shapes.
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostLoadDropDowns()
        {
            try
            {
                var ds = await _common.LoadDropDowns();
                // Only the second table of the result is sent; a set with fewer than two tables
                // throws here and ends in the empty reply.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[1]));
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
                // Missing PentryId, FromDate or ToDate gives null, whose ToString call throws and
                // is caught below.
                dynamic data = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                DataSet Pentry = await clConnObj.getDataSetAsync("[sCanteen].[pPentryInspectionGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rPentryId", SqlDbType.Int, data.PentryId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, data.FromDate.ToString()),
                     clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, data.ToDate.ToString()));
                return new JsonResult(clConnObj.DataTableToJSONArray(Pentry.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostPantryDetailsListGet()
        {
            try
            {
                // The helper's result is returned as is.
                return await _common.PantryDetailsListGet();
            }
            catch (Exception ex)
            { Log.Error(ex, ex.Message); return new JsonResult(""); }
        }

    }
}
