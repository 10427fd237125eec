/*
 * Returns, as JSON, the locations linked to a given role in the signed-in user's organisation,
 * shaped as select-list options. The query filters by organisation, by role and by two
 * parent-table ids derived from the organisation. Each row becomes a text/value pair, and an "all"
 * entry is placed first.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using Newtonsoft.Json.Linq;
using Microsoft.Data.SqlClient;
using Serilog;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;
using LordeFen.Portal;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class UserLocationModel : MasterPageModel
    {
        public async Task<IActionResult> OnGetUserLocation([FromQuery] object Obj)
        {
            try
            {
                // Obj must parse as a JSON object with RoleId and SourceTypeId; if a member is
                // absent, calling ToString on it throws, and control goes to the catch.
                dynamic oJsonObject = JObject.Parse(Obj.ToString());
                string sqlSELECT = "SELECT U.LocationId, U.DisplayTitle FROM dbo.Directory_Location AS U JOIN dbo.Directory_LocationRoleXrf AS X ON (U.LocationId = X.LocationId) WHERE U.IsObsolete = 0 AND U.OrgId = @rOrgId AND X.RoleId = @rRoleId AND X.ParentTableId IN (" + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, 1L) + "," + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, 2L) + ") ORDER BY U.DisplayTitle";
                DataSet dsUserLocation = await clConnObj.getDataSetAsync(sqlSELECT, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int, oJsonObject.RoleId.ToString()), clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, oJsonObject.SourceTypeId.ToString()));
                // Field<long>(0) requires LocationId to come back as bigint, otherwise it throws.
                var list = dsUserLocation.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>(1)).Select(
                    r => new SelectListItem()
                    {
                        Text = r.Field<string>(1),
                        Value = r.Field<long>(0).ToString(),
                    }).ToList();
                var allItem = new SelectListItem() { Text = "---All---", Value = "0" };
                // Inserting at index 0 keeps the "all" option (value 0) ahead of the title-sorted
                // rows.
                list.Insert(0, allItem);
                return new JsonResult(list);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A failure yields an empty JSON string rather than an empty list, so callers see
                // a different shape.
                return new JsonResult("");
            }
        }
    }
}
