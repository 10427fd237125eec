/*
 * Handles a POST whose JSON filter string is passed, with the signed-in user's location, to the
 * stored procedure sExamination.pExaminationLocationGet; the procedure's first result table comes
 * back as a JSON array. Any exception is logged and the caller gets an empty JSON string instead
 * of an array.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Common;
using static LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{
    public partial class IndexModel : MasterPageModel 
    {
        public async Task<IActionResult> OnPostGetDetails(string Obj)
        {
            try
            {
                DataSet DsResponse = null;

                // Obj must be a JSON object with LocationMainId, LocationSubId, FunctionId,
                // LocationId, DepartmentGroupId and Type; a missing property makes its .Value
                // access throw, which lands in the catch below.
                dynamic objdata = JObject.Parse(Obj.ToString());

                DsResponse = await clConnObj.getDataSetAsync
                (
                    "sExamination.pExaminationLocationGet",
                     CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, objdata.LocationMainId.Value),
                    clConnObj.GetSqlParam("@rLocationSubId", SqlDbType.Int, objdata.LocationSubId.Value),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, objdata.FunctionId.Value),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, objdata.LocationId.Value),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, objdata.DepartmentGroupId.Value),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rType", SqlDbType.Int, objdata.Type.Value)
                );

                // Only Tables[0] is serialised; any further result sets are dropped.
                return (new JsonResult(clConnObj.DataTableToJSONArray(DsResponse.Tables[0])));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
