/*
 * Serves the canteen employee assignment page, which has Razor page handlers for its AJAX POST
 * calls. The constructor resolves connection settings, the screen title and the create permission.
 * The handlers then return organisation ids and dropdown data, list one canteen's employees
 * through a stored procedure, and insert single or multiple assignments. Each use of clConnObj or
 * _common builds a fresh helper from the stored connection options. The three read handlers log
 * any exception and return an empty-string JSON result instead.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Session;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Antiforgery;
using Serilog;
using LordeFen.SessionHelper;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenEmployeeAssign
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
        /// A new instance is created on every access, so two uses within one handler share no
        /// state.
        /// </summary>
        public clConn clConnObj { get => new clConn(strConnectionString); }

        public CommonCanteenEmployeeAssign _common { get => new CommonCanteenEmployeeAssign(strConnectionString, configuration); }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
           
            // The field is taken from configuration through the base class rather than from the
            // injected options. It must be assigned before SetScreenTitle, which reads it.
            strConnectionString = base.getconnectionstring(configuration);
            this.configuration = configuration;
            ScreenName = SetScreenTitle(CanteenScreenId.Master.CanteenEmployeeAssign, strConnectionString);
            GetPermission();

        }

        private void GetPermission()
        {
            // Only AllowCreate is assigned here; AllowEdit and AllowDelete keep their default of
            // false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.CanteenEmployeeAssign, PermissionType.Create);

        }

        public void OnGet()
        {
        }

        public void OnPost()
        {
        }

        public JsonResult OnPostOrgIdGet()
        {
            try
            {
                return _common.OrgIdGet();
            }
            catch (Exception ex) { Log.Error(ex.Message, ex); return new JsonResult(""); }
        }

        public async Task<JsonResult> OnPostLoadDropDowns()
        {
            try
            {
              return   await _common.OnPostLoadDropDowns();
            }
            catch (Exception ex) { Log.Error(ex.Message, ex); return new JsonResult(""); }
        }

        public async Task<JsonResult> OnPostCanteenEmployeeBind([FromBody] object Obj)
        {
            try
            {
                // If the body is not valid JSON or lacks CanteenId, this throws inside the try,
                // and the caller receives an empty-string result.
                dynamic searchValue = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

                // Store location and organisation come from the session's user profile; only the
                // canteen id comes from the request. Only the first result table is returned.
                DataSet dsRes = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenEmployeeBind]", CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                  clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rCanteenId", SqlDbType.Int, searchValue.CanteenId.ToString()));

                await _common.OnPostLoadDropDowns();
                return new JsonResult(clConnObj.DataTableToJSONArray(dsRes.Tables[0], false));
            }
            catch (Exception ex) { Log.Error(ex.Message, ex); return new JsonResult(""); }
        }

        public async Task<IActionResult> OnPostInsertCanteenEmployee([FromBody] object Obj)
        {
            // This has no try block, so exceptions from the insert propagate to the framework
            // rather than becoming an empty JSON result.
            JsonResult Objec = await _common.InsertCanteenEmployee(Obj);
            await  _common.OnPostLoadDropDowns(); 
            return Objec;
        }

		public async Task<IActionResult> OnPostInsertCanteenEmployeeList([FromBody] object Obj)
		{
			JsonResult objec = await _common.InsertCanteenEmployeeList(Obj);
			await _common.OnPostLoadDropDowns();
			return objec;
		}
	}
}
