/*
 * Answers a Razor Pages GET request for examination location rows: it reads filter ids from a JSON
 * query value, passes them with the signed-in user's location to a stored procedure, and returns
 * the first result table as JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Collections.Concurrent;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages routes requests with handler=GetExaminationsDataList here. str holds a JSON
        /// object with LocationMainId, LocationSubId, FunctionId, LocationId, DepartmentGroupId and
        /// Type.
        /// </summary>
        public async Task<JsonResult> OnGetGetExaminationsDataListAsync(string? str)
        {
            dynamic json = JObject.Parse(str.ToString());


            DataSet ds;
            // Each value is passed as text tagged SqlDbType.Int. @rStoreLocationId is read from
            // the session profile rather than from str.
            ds = await clConnObj.getDataSetAsync("sExamination.pExaminationLocationGet", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, json.LocationMainId.Value.ToString()), clConnObj.GetSqlParam("@rLocationSubId", SqlDbType.Int, json.LocationSubId.Value.ToString()),
                                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, json.FunctionId.Value.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, json.LocationId.Value.ToString()),
                                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, json.DepartmentGroupId.Value.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                                    , clConnObj.GetSqlParam("@rType", SqlDbType.Int, json.Type.Value.ToString()));

            // Only the DataSet's first table is serialized, so any further result sets are
            // dropped.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

    }
}
