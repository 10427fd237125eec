/*
 * Drives a Razor page where a user is given a set of item category restrictions. The GET request
 * fills three drop-downs: a fixed source-type list, plus roles and users from one batched query.
 * Browser scripts then post JSON to three handlers. One saves a mapping for a user and writes an
 * audit entry on success, one loads a user's current mapping, and one reloads users filtered by
 * role and source type. AllowEdit is worked out once in the constructor, and the save handler
 * depends on it. Each handler logs any exception and returns an empty JSON string.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.UserRestrictItemCategory
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from configuration; the injected options are only passed to
        /// the base class.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionStrings;
        public string ScreenName { get; set; }
        /// <summary>
        /// Computed once per page-model instance in the constructor; OnPostSave refuses to write
        /// when it is false.
        /// </summary>
        public bool AllowEdit { get; set; }

        [BindProperty]
        public string Message { get; private set; } = "";
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        [BindProperty]
        public string MappingXml { get; set; }
        [BindProperty]
        public int ddlUser { get; set; }
        [BindProperty]
        public string hdnListArea { get; set; }
        [BindProperty]
        public string ItemCategoryIdList { get; set; }
        [BindProperty]
        public int ddlSourceTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSourceTypeList { get; set; }
        [BindProperty]
        public int ddlRoleId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRoleList { get; set; }
        [Required]
        [BindProperty]
        public long ddlUserId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlUserList { get; set; }

        /// <summary>
        /// Each read builds a new clConn from strConnectionStrings, so every call below works on
        /// its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionStrings);
            }
        }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle, which takes these connection strings.
            this.strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.UserRestrictItemCategory, strConnectionStrings);
            GetPermission();
        }

        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.UserRestrictItemCategory, PermissionType.Update);
        }

        public async Task OnGet()
        {
            await this.LoadDropDowns();
        }

        /// <summary>
        /// Source-type values are the enum members cast to int, so the "Employee" entry carries the
        /// Worker value.
        /// </summary>
        public async Task LoadDropDowns()
        {
            bool strSys = false;
            List<SelectListItem> arrItemSourceType = new List<SelectListItem>();
            arrItemSourceType.Add(new SelectListItem { Text = "Other", Value = ((int)UserRestrictItemCategorySourceType.Other).ToString() });
            arrItemSourceType.Add(new SelectListItem { Text = "Employee", Value = ((int)UserRestrictItemCategorySourceType.Worker).ToString() });
            ddlSourceTypeList = arrItemSourceType;

            // Two SELECT statements in one batch give two result tables: roles in Tables[0] and
            // users in Tables[1]. The indexing below depends on this order.
            string strSQL = "SELECT R.RoleId ,R.ShortTitle  FROM sSecurity.Role R;";
            // Users are limited to the User and Admin type ids that IdHelper derives for the
            // current organisation.
            strSQL += " SELECT U.UserId ,P.DisplayTitle  FROM sSecurity.[User] U INNER JOIN sSecurity.Person P on P.LinkId = U.UserId  WHERE U.[Type] IN(" + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)UserType.User) + "," + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)UserType.Admin) +
                ") ORDER BY DisplayTitle";
            DataSet dsRole = await clConnObj.getDataSetAsync(strSQL, System.Data.CommandType.Text,
new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, strSys.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });

            // Sorting happens in memory on column 1 (the title); RoleId is read as int.
            ddlRoleList = dsRole.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>(1))
            .Select(r => new SelectListItem
            {
                Text = r.Field<string>(1),
                Value = r.Field<int>(0).ToString()
            }).ToList();

            // Inserted after sorting so the "All" entry, value 0, stays first.
            var itemTemp = new SelectListItem() { Text = "---All---", Value = "0" };
            ddlRoleList.Insert(0, itemTemp);

            // UserId is read as long, matching the long ddlUserId.
            ddlUserList = dsRole.Tables[1].AsEnumerable().OrderBy(r => r.Field<string>(1))
            .Select(r => new SelectListItem
            {
                Text = r.Field<string>(1),
                Value = r.Field<long>(0).ToString()
            }).ToList();

            itemTemp = new SelectListItem() { Text = "---All---", Value = "0" };
            ddlUserList.Insert(0, itemTemp);
        }

        /// <summary>
        /// Expects a JSON body with UserId and MappingXml. If either is missing, the dynamic access
        /// throws, and the catch returns an empty string.
        /// </summary>
        public async Task<IActionResult> OnPostSave([FromBody] Object Obj)
        {
            try
            {
                // Checked before the body is parsed, so a caller without permission never reaches
                // the database.
                if (!AllowEdit)
                {
                    this.TempData["ErrorMessage"] = "You do not have permission to save";
                    // The caller receives 0 and the reason is left in TempData.
                    return new JsonResult(0);
                }
                dynamic Data = JObject.Parse(Obj.ToString());
                string SQLProcedure = "[sSecurity].[pUserRestrictItemCategoryAdd]";
                DataSet Ds = await this.clConnObj.getDataSetAsync(
                     SQLProcedure,
                     CommandType.StoredProcedure,
                     this.clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, Data.UserId.ToString()),
                     this.clConnObj.GetSqlParam("@rMapping", SqlDbType.NVarChar, Data.MappingXml.ToString())
                     );
                // Success needs a first cell that converts to a positive integer. For example, "3"
                // succeeds, while "0" or an empty first table falls to "Error on save". A
                // non-numeric cell makes Convert.ToInt32 throw, which ends in the catch.
                if (Ds != null && Ds.Tables[0].Rows.Count > 0 && Convert.ToInt32(Ds.Tables[0].Rows[0][0].ToString()) > 0)
                {
                    // The audit entry is written only after a successful save and records the
                    // target user id.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                    SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Security.UserRestrictItemCategory,
                                    "Save", (int)AuditLogActionType.Save, "UserLocation(UserId) - " + Data.UserId.ToString());
                    // The procedure's first result table goes back to the browser as a JSON array.
                    return new JsonResult(clConnObj.DataTableToJSONArray(Ds.Tables[0], false));
                }
                else
                {
                    this.TempData["ErrorMessage"] = "Error on save";
                    return new JsonResult(0);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only when an exception was logged above.
            return new JsonResult("");
        }

        /// <summary>
        /// Returns the stored restriction rows for the posted UserId within the current
        /// organisation, as a JSON array.
        /// </summary>
        public async Task<IActionResult> OnPostChangeddlUser([FromBody] Object Obj)
        {
            try
            {
                dynamic Data = JObject.Parse(Obj.ToString());
                DataSet Ds = await clConnObj.getDataSetAsync("sSecurity.puserrestrictitemcategoryListGet", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, Data.UserId.ToString()));
                // Assumes the procedure returns at least one table; if it does not, the exception
                // is logged and an empty string is returned.
                return new JsonResult(clConnObj.DataTableToJSONArray(Ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }

        /// <summary>
        /// Rebuilds the user list for the posted RoleId and SourceTypeId, which are bound as SQL
        /// parameters.
        /// </summary>
        public async Task<IActionResult> OnPostChangeddlSourceType([FromBody] Object Obj)
        {
            try
            {
                dynamic Data = JObject.Parse(Obj.ToString());
                string strSQL = "SELECT U.UserId, P.DisplayTitle FROM [sSecurity].[User] U";
                strSQL += " INNER JOIN sSecurity.Person P ON P.LinkId = U.UserId";
                strSQL += " WHERE U.RoleId = @rRoleId";
                strSQL += " AND U.SourceTypeId = @rSourceTypeId";
                strSQL += " AND U.[Type] IN(" + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)UserType.User) + "," + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)UserType.Admin) +
                ") ORDER BY U.DisplayTitle";
                DataSet dsUser = await clConnObj.getDataSetAsync(strSQL, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int, Data.RoleId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, Data.SourceTypeId.ToString()));
                // This local list shadows the ddlUserList property, so the page state is left
                // unchanged and only the JSON result carries the list.
                var ddlUserList = dsUser.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>(1))
                .Select(r => new SelectListItem
                {
                    Text = r.Field<string>(1),
                    Value = r.Field<long>(0).ToString()
                }).ToList();

                // Gives the same leading "All" entry, value 0, as LoadDropDowns, so the client can
                // treat both lists alike.
                var itemTemp = new SelectListItem() { Text = "---All---", Value = "0" };
                ddlUserList.Insert(0, itemTemp);
                return new JsonResult(ddlUserList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
    }
}
