/*
 * Saves a canteen inspection by sending the posted canteen id and inspection date, plus the
 * session's user and organisation ids, to a stored procedure, and returns the first result table
 * as JSON. An audit entry is written only when a table comes back, and exceptions inside the try
 * become a serialized error object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Http;
using Microsoft.Azure.Storage.Blob;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web;
using Microsoft.Extensions.Localization;
using LordeFen.Portal;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail
{
    public partial class CommonCanteenInspectionDetail
    {
        public async Task<IActionResult> CreateCanteenInspectionDetail(dynamic Obj)
        {
            // Parsing runs before the try, so malformed input throws to the caller instead of
            // producing the error JSON.
            dynamic obj = JObject.Parse(Obj.ToString());
            DataSet ds = new DataSet();
            string policyPath = string.Empty;
            try
            {
                ds = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenInspectionAdd_New]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rCanteenId", SqlDbType.VarChar, obj.CanteenId.ToString()),
                                    clConnObj.GetSqlParam("@rInspectionDate", SqlDbType.VarChar, obj.InspectionDate.ToString()),
                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, (SecuritySession.UserProfile.UserId).ToString()),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (SecuritySession.UserProfile.OrgId).ToString()));
                // With no table, policyPath stays empty, an empty string is returned and no audit
                // entry is written.
                if (ds != null && ds.Tables.Count > 0)
                {
                    policyPath = clConnObj.DataTableToJSONArray(ds.Tables[0], false);

                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20404, "Save", 0, "", 3, 2023, false, false, null);
                }
            }
            catch (Exception ex)
            {
                // The error object holds 0 and the exception message, and it is returned in place
                // of the data array.
                fc<int, string> fc = new fc<int, string>(0, ex.Message);
                policyPath = JsonConvert.SerializeObject(fc);
            }
            return new JsonResult(policyPath);
        }
    }
}
