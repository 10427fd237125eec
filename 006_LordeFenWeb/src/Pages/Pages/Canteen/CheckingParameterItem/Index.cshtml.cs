/*
 * Backs the canteen checking-parameter-item page. On construction it resolves the connection
 * string, the screen title and the create permission. Its post handlers answer the page's scripts
 * with JSON. Listing and adding items both call stored procedures scoped by the session user's
 * organisation ID and turn the first result table into a JSON array. Adding also writes an audit
 * activity entry once the procedure has returned. On any exception a handler logs it and replies
 * with an empty string.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Canteen.CheckingParameterItem
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration, so the injected options are passed only to
        /// the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        public clConn clConnObj
        {
            // Each read builds a new connection helper, so a handler that uses this property twice
            // works with two separate instances.
            get { return new clConn(strConnectionString); }
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            // The title lookup needs the connection string assigned just above, so these two steps
            // must keep their order.
            ScreenName = SetScreenTitle((int)BaseFrameworkBE.CanteenScreenId.Master.CheckingParameterItem, strConnectionString);
            GetPermission();
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.CanteenScreenId.Master.CheckingParameterItem, BaseFrameworkBE.PermissionType.Create);
        }
        public void OnGet()
        {

        }

        public JsonResult OnPostGetOrgId()
        {
            try
            {
                // Falls back to "0" when the session holds no profile, so the client always
                // receives a string.
                var UserOrgID = "0";
                if (SessionHelper.SecuritySession.UserProfile != null)
                {
                    UserOrgID = SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                }
                return new JsonResult(UserOrgID);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostCheckingParameterItemBind()
        {
            try
            {
                // The organisation ID comes from the session rather than from the posted data.
                var dataSet = await clConnObj.getDataSetAsync("[sCanteen].[pCheckingParameterItemBind]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(clConnObj.DataTableToJSONArray(dataSet.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostInsertCheckingParameterItem([FromBody] Object Obj)
        {
            try
            {
                // The body is reparsed from its text form, and the item ID property is resolved at
                // runtime; a malformed body or failed lookup ends in the catch block.
                dynamic json = JObject.Parse(Obj.ToString());

                DataSet dataSet = await clConnObj.getDataSetAsync("[sCanteen].[pCheckingParameterItemAdd]",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCheckingParameterItemID", SqlDbType.Int, json.CheckingParameterItemID.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                    );

                //Audit Track
                await AuditHelper.CreateAuditActivityLog
                    (
                     SessionHelper.SecuritySession.UserProfile.OrgId,
                     SessionHelper.SecuritySession.UserProfile.UserId,
                     SessionHelper.SecuritySession.UserProfile.SessionId,//string SessionId
                     (int)BaseFrameworkBE.CanteenScreenId.Master.CheckingParameterItem,
                     BaseFrameworkBE.AuditTrailEvent.Save.ToString(),//string AuditTrailEvent
                     0,//long ActiveId
                     "",//string ExtraInformation,
                     3,//int AuditTrailDataTypeId
                     2023,//int AuditTrailDataActionId
                     false,
                     false
                     );

                // Returned only after the audit write completes; if auditing throws, the caller
                // gets an empty string even though the add procedure has already run.
                return new JsonResult(clConnObj.DataTableToJSONArray(dataSet.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
          
        }

    }
}
