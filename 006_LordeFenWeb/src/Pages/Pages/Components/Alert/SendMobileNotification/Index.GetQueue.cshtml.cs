/*
 * Answers a page POST by reading location and type filters from a JSON body, running one stored
 * procedure with them plus the signed-in user's store location, and returning the first result
 * table as JSON.
 */
using System;
using System.Data;
using System.Dynamic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SendMobileNotification
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetQueueAsync(object _object)
        {
            IActionResult result;
            try
            {
                // Each field is read through its token's Value, so a missing property makes the
                // dynamic access throw, which the catch below turns into an error reply.
                dynamic param = JObject.Parse(_object.ToString());
                DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationLocationGet", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, param.LocationMainId.Value.ToString())
                    , clConnObj.GetSqlParam("@rLocationSubId", SqlDbType.Int, param.LocationSubId.Value.ToString())
                    , clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, param.FunctionId.Value.ToString())
                    , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, param.LocationId.Value.ToString())
                    , clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int,param.DepartmentGroupId.Value.ToString())
                    , clConnObj.GetSqlParam("@rType", SqlDbType.Int, param.Type.Value.ToString())
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString())
                );

                // Only the first table of the data set is returned.
                result = new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                // Failures still reply with an ordinary JSON result, so callers must check for
                // StatusCode 0 in the body.
                var response = new { StatusCode = 0, Message = ex.Message };
                result = new JsonResult(response);
            }
            return result;
        }
    }
}
