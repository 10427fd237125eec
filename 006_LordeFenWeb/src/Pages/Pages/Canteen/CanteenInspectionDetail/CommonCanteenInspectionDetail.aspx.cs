/*
 * Runs an employee search for the canteen inspection page. It parses the JSON request, calls the
 * stored procedure with the signed-in user's organisation and store location plus the request's
 * paging and filter values, and returns the first result table as a JSON array.
 */
using DocumentFormat.OpenXml.Office2010.Excel;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using LordeFen.Web;
using LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail;
using LordeFen.Web.Pages.Pages.Common;

using System;
using System.CodeDom;
using System.Data;
using System.Runtime.Intrinsics.Arm;
using System.Text.Unicode;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail
{
    public partial class CommonCanteenInspectionDetail
    {
        // 検索処理
        public async Task<IActionResult> GetEmployees(dynamic Obj)
        {
            // The argument is turned into a string and parsed as a JSON object, so pageindex,
            // code, name and id must all be present.
            dynamic jsonReqObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            // Every "?" in the code filter becomes a backslash, so "A?01" is sent as "A\01".
            jsonReqObj.code = jsonReqObj.code.ToString().Replace("?", "\\");

            // Organisation and location come from the session profile rather than the request, and
            // every value is passed as a string with its declared SQL type.
            DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[pGetEmployees]", 
                                              CommandType.StoredProcedure,
                                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                              clConnObj.GetSqlParam("@rPageindex", SqlDbType.Int, jsonReqObj.pageindex.ToString()),
                                              clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, jsonReqObj.code.ToString()),
                                              clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, jsonReqObj.name.ToString()),
                                              clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar, jsonReqObj.id.ToString()),
                                              clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                                          
                                          );

            // Any further tables in the data set are ignored.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0],false));
        }
    }
}
