/*
 * Handles a posted JSON search by reading location, function, department-group and type filters
 * from the body, running a stored procedure with them and the signed-in user's location, and
 * returning the first result table as JSON.
 */
#region "Using"
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
#endregion

namespace LordeFen.Web.Pages.Pages.HealthTracker.LSDDiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostApprovalSearchAsync([FromBody] JsonElement _str)
        {
            // The body is read as a dynamic JObject, so its property names must match the keys
            // read below, such as LocationMainId and DepartmentGroupId.
            dynamic obj = JObject.Parse(_str.ToString());
            // Every filter comes from the request body except the store location, which is taken
            // from the session's user profile.
            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationLocationGet", CommandType.StoredProcedure
            , clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, obj.LocationMainId.Value)
            , clConnObj.GetSqlParam("@rLocationSubId", SqlDbType.Int, obj.LocationSubId.Value)
            , clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, obj.FunctionId.Value)
            , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, obj.LocationId.Value)
            , clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, obj.DepartmentGroupId.Value)
            , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
            , clConnObj.GetSqlParam("@rType", SqlDbType.Int, obj.Type.Value)
            );
            // Only the first result set is serialized; any further tables the procedure returns
            // are ignored.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
    }
}
