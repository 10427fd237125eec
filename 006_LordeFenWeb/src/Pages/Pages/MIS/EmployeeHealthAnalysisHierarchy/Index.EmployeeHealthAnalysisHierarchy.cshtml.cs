/*
 * Handles a posted JSON filter for employee health analysis. It reads location, function,
 * department and type ids from the body, adds the user's session location, runs a stored procedure
 * and returns its first result table as a JSON array, or an empty string on any error.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthAnalysisHierarchy
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostEmployeeHealthAnalysisHierarchyAsync([FromBody] dynamic Obj)
        {
            try
            {
                DataSet ds = null;

                // Obj is dynamic, so the parse result is dynamic and the fields below bind at
                // runtime; a missing field fails there and lands in the catch.
                var jObject = JObject.Parse(Obj.ToString());

                // The store location comes from the signed-in user's session, not the request
                // body.
                ds = await clConnObj.getDataSetAsync(
                    
                    "sExamination.pExaminationLocationGet",
                    System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.Int, jObject.LocationMainId.Value),
                    clConnObj.GetSqlParam("@rLocationSubId", System.Data.SqlDbType.Int, jObject.LocationSubId.Value),
                    clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, jObject.FunctionId.Value),
                    clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, jObject.LocationId.Value),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, jObject.DepartmentGroupId.Value),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rType", System.Data.SqlDbType.Int, jObject.Type.Value)
                    
                );

                // Only the first result table is sent back.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }

            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                // Failures are answered with an empty JSON string rather than an error status.
                return new JsonResult("");
            }
        }
    }
}
