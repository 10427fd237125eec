/*
 * Answers a page GET handler call with JSON: the request's JSON filter fields and the signed-in
 * user's location are passed to a stored procedure, and its first result table is serialized.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetLocationDepartmentGetAsync(string _str)
        {
            // _str must be a JSON object with LocationMainId, LocationSubId, FunctionId,
            // LocationId, DepartmentGroupId and Type, each read by dynamic binding.
            dynamic Data = Newtonsoft.Json.Linq.JObject.Parse(_str.ToString());
            DataSet dtResponse = await clConnObj.getDataSetAsync("sExamination.pExaminationLocationGet", System.Data.CommandType.StoredProcedure
            , clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.VarChar, Data.LocationMainId.Value)
            , clConnObj.GetSqlParam("@rLocationSubId", System.Data.SqlDbType.VarChar, Data.LocationSubId.Value)
            , clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.VarChar, Data.FunctionId.Value)
            , clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.VarChar, Data.LocationId.Value)
            , clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.VarChar, Data.DepartmentGroupId.Value)
            , clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.VarChar, SecuritySession.UserProfile.LocationId.ToString())
            , clConnObj.GetSqlParam("@rType", System.Data.SqlDbType.VarChar, Data.Type.Value));
            // Only the first result set is returned; any further tables are ignored.
            return new JsonResult(clConnObj.DataTableToJSON(dtResponse.Tables[0]));
        }
    }
}
