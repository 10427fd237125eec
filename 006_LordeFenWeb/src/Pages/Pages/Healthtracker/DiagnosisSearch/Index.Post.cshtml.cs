/*
 * Answers a JSON POST by reading several ids from the request body, sending them with the
 * signed-in user's location id to a stored procedure, and returning the first result table as
 * JSON.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
using System.Data;
using System.Security.Claims;
using LordeFen.SessionHelper;


using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json.Linq;
using System.Windows;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostAsync([FromBody] object str)
        {
            // The body is bound as a plain object, so it is turned back into JSON text here to be
            // parsed dynamically.
            string json = str.ToString();

            dynamic data = Newtonsoft.Json.Linq.JObject.Parse(json);

            // Every listed property must be present in the body, or reading its Value fails; the
            // store location comes from the session, not the request.
            DataSet dsLocations = await clConnObj.getDataSetAsync("sExamination.pExaminationLocationGet", CommandType.StoredProcedure

                  , clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, data.LocationMainId.Value.ToString())
                  , clConnObj.GetSqlParam("@rLocationSubId", SqlDbType.Int, data.LocationSubId.Value.ToString())
                  , clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, data.FunctionId.Value.ToString())
                  , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, data.LocationId.Value.ToString())

                  , clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, data.DepartmentGroupId.Value.ToString())
                  , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())

                  , clConnObj.GetSqlParam("@rType", SqlDbType.Int, data.Type.Value.ToString())



             );

            // Only the first result table is returned; any further tables are ignored.
            return new JsonResult(clConnObj.DataTableToJSON(dsLocations.Tables[0]));
        }
    }
}
