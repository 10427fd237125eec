/*
 * Serves a Razor page that attaches item subgroups to the current user's store location in bulk,
 * answering AJAX POST handlers with JSON. Each handler reads the organisation and store location
 * from SecuritySession.UserProfile, builds a clConn from the injected connection strings and runs
 * a stored procedure. The bind handler returns the second result table of pBulckSubgroupBind. The
 * insert handler returns the first table of ppBulckSubgroupAdd and, for a positive user id, writes
 * an audit entry. Each POST handler catches exceptions, logs them through Serilog and returns an
 * empty JSON string.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Common.Master
{
    public class BulkSubgroupAddModel : MasterPageModel
    {
        #region -- Variable --
        /// <summary>
        /// Kept so that clConnObj can build database access objects on demand.
        /// </summary>
        public Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionStrings;
        public string ScreenName { get; set; }
        #endregion

        #region -- Class Object --
        /// <summary>
        /// Each read of this property creates a new clConn, so one handler may use several
        /// instances for a single request.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionStrings); } }
        #endregion

        #region -- Constructor --
        public BulkSubgroupAddModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor ) : base(httpContextAccessor, _strConnectionString)
        {
            // The screen title is looked up by screen id at construction, before any handler runs.
            ScreenName = SetScreenTitle(BaseFrameworkBE.CommonScreenId.Master.BulkSubgroupAdd, _strConnectionString);
            strConnectionStrings = _strConnectionString;
        }

        public void OnGet()
        {

        }
        #endregion

        #region -- On Post --
        //Load all permissions in script
        public IActionResult OnPostLoadPermissions()
        {
            try
            {
                // The four flags are all checked against the same screen id. The object is
                // serialized to a JSON string and then wrapped again by JsonResult, so the client
                // receives a string it must parse a second time.
                var data = new
                {
                    Load = SecurityHelper.IsTaskPermissionAllowed(CommonScreenId.Master.BulkSubgroupAdd, PermissionType.isLoad),
                    Add = SecurityHelper.IsTaskPermissionAllowed(CommonScreenId.Master.BulkSubgroupAdd, PermissionType.isAdd),
                    Edit = SecurityHelper.IsTaskPermissionAllowed(CommonScreenId.Master.BulkSubgroupAdd, PermissionType.isModify),
                    Delete = SecurityHelper.IsTaskPermissionAllowed(CommonScreenId.Master.BulkSubgroupAdd, PermissionType.isDelete)
                };
                return new JsonResult(JsonConvert.SerializeObject(data));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the client gets an empty string instead of the flag object.
                return new JsonResult("");
            }
        }
        public IActionResult OnPostGetOrgId()
        {
            try
            {
                // "0" is returned when there is no profile, so the response is always a string.
                string loc = "0";
                if (SecuritySession.UserProfile != null)
                {
                    loc = SecuritySession.UserProfile.OrgId.ToString();
                }
                return new JsonResult((loc));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        
        /// <summary>
        /// To Bind all item subgroups for the store location
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnPostCheckingParameterItemBind([FromBody] object Obj)
        {
            try
            {
                // The procedure's parameters come from the session profile, not from the request
                // body. If the profile is null, or the procedure returns fewer than two tables,
                // the exception is caught and "" is sent.
                var function = JObject.Parse(Obj.ToString());
                // Getting Data using ADO.NET
                var ds = await clConnObj.getDataSetAsync("pBulckSubgroupBind", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgID", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString())
                    );
                // returing values to the client side 
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[1]));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Bulk add the item subgroup to the store location
        /// </summary>
        /// <param name="Obj"></param>
        /// <returns></returns>
        public async Task<IActionResult> OnPostInsertCheckingParameterItem([FromBody] object Obj)
        {
            try
            {
                // With a body such as {"CheckingParameterSubgroupId": 12}, the value "12" is
                // passed as the Int parameter. If the property is missing, the dynamic member is
                // null and ToString throws, which lands in the catch.
                dynamic ddd = JObject.Parse(Obj.ToString());
                //Insert and return the result at response
                DataSet ds = await clConnObj.getDataSetAsync("ppBulckSubgroupAdd", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rItemSubGroupId", System.Data.SqlDbType.Int, ddd.CheckingParameterSubgroupId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()));

                // The audit entry is written only after the insert has completed. It records
                // action "Save" with id 0 and a text such as "StoreLocationId-5".
                if (SecuritySession.UserProfile.UserId > 0)
                 await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.BulkSubgroupAdd, "Save", 0, "StoreLocationId-" + SecuritySession.UserProfile.StoreLocationId.ToString());
                // returning value to the client side
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                // A failure in the audit call also ends here, so the client sees "" even though
                // the insert already ran.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion

    }
}
