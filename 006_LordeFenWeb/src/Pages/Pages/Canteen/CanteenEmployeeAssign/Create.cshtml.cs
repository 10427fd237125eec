/*
 * Razor page model for assigning employees to a canteen, serving AJAX POST handlers that answer
 * with JSON. Each handler gets fresh helper objects through the _common and clConnObj getters,
 * built from the connection strings the constructor resolves. The employee search runs a stored
 * procedure filtered by the session's location and organisation plus name and code fields from the
 * request body. The save handler writes an audit record and then hands the payload to the shared
 * helper.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenEmployeeAssign
{
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public string hdnValue { get; set; }
        private readonly IConfiguration configuration;
        public readonly IOptions<ConnectionStrings> strConnectionStrings;

        /// <summary>
        /// Each read constructs a new clConn, so one statement that reads it several times creates
        /// several instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionStrings); }
        }
        /// <summary>
        /// Built anew on every access from the same connection strings and configuration.
        /// </summary>
        public CommonCanteenEmployeeAssign _common
        {
            get
            {
                return new CommonCanteenEmployeeAssign(strConnectionStrings, configuration);
            }
        }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before the next line, because the screen title lookup uses these connection
            // strings.
            strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CanteenScreenId.Master.CanteenEmployeeAssign, strConnectionStrings);
            this.configuration = configuration;
            // Only create permission is checked, so AllowEdit and AllowDelete stay at their
            // default of false.
            GetPermission();
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(CanteenScreenId.Master.CanteenEmployeeAssign, PermissionType.Create);
        }
        public void OnGet()
        {

        }
        public void OnPost() { }
        public JsonResult OnPostOrgIdGet()
        {
            try
            {
                return _common.OrgIdGet();
            }
            catch (Exception Err)
            {
                // Any failure is logged and the client receives an empty JSON string instead of an
                // error response.
                Serilog.Log.Error(Err.Message, Err);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnPostLoadDropDowns()
        {
            try
            {
                return await _common.OnPostLoadDropDowns();

            }
            catch (Exception Err)
            {
                Serilog.Log.Error(Err.Message, Err);
                return new JsonResult("");

            }
        }
        public async Task<JsonResult> OnPostCanteenEmployeeBindList([FromBody] object canteen)
        {
            try
            {
                // The body must carry FName, LName and EmployeeCode; if one is missing, the
                // ToString call on it throws and the catch returns an empty result.
                dynamic employeeDetails = JObject.Parse(canteen.ToString());
                // Location and organisation come from the session, not the request, so results
                // stay scoped to the signed-in user's store and organisation.
                DataSet dsCanteenEmployee = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenEmployeeBindList]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()), clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rFirstName", SqlDbType.NVarChar, employeeDetails.FName.ToString()), clConnObj.GetSqlParam("@rLastName", SqlDbType.NVarChar, employeeDetails.LName.ToString()), clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, employeeDetails.EmployeeCode.ToString()));
                await _common.OnPostLoadDropDowns();
                // Only the first table of the result set is serialised.
                return new JsonResult(clConnObj.DataTableToJSONArray(dsCanteenEmployee.Tables[0], false));
            }
            catch (Exception Err)
            {
                Serilog.Log.Error(Err, Err.Message);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostInsertCanteenEmployeeList([FromBody] Object Obj)
        {
            // The audit entry is written before the save, so it is recorded whatever the insert's
            // outcome.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CanteenScreenId.Master.CanteenEmployeeAssign, "Save", 0, "", 3, (int)GlobalActions.Save, false, false, null);

            JsonResult objec = await _common.InsertCanteenEmployeeList(Obj);
            await _common.OnPostLoadDropDowns();
            return objec;
        }
    }
}
