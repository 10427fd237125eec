/*
 * Handles a POST of employee search filters: the JSON body is parsed, its fields and the signed-in
 * user's organisation id are passed to a paged search stored procedure, and the first result table
 * is returned as a JSON array.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;

namespace LordeFen.Web.Controllers
{
    public partial class CommonController : CommonBaseController
    {
        [HttpPost]
public JsonResult BindEmployeeGeneralDetails([FromBody] object str)
{
    DataSet ds = new();
    // Parsing sits outside the try, so a malformed body is not handled by the catch below; fields
    // are then read dynamically, each expected to expose a Value.
    dynamic? jObject = JObject.Parse(str.ToString());
    try
    {
        // OrgId comes from the session rather than the request body, so the search is scoped to
        // the caller's organisation; epi supplies the page index.
        ds = clConnObj.getDataSet("[sHrm].[pGetEmployeeListGeneralSearch]",
                                  clConnObj.GetSqlParam("@rPageIndex", System.Data.SqlDbType.Int, jObject.epi.Value),
                                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                  clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, 200, jObject.empcode.Value),
                                  clConnObj.GetSqlParam("@rFirstName", System.Data.SqlDbType.VarChar, 200, jObject.empfname.Value),
                                  clConnObj.GetSqlParam("@rLastName", System.Data.SqlDbType.VarChar, 200, jObject.emplname.Value),
                                  clConnObj.GetSqlParam("@rMobileNo", System.Data.SqlDbType.VarChar, 12, jObject.emob.Value),
                                  clConnObj.GetSqlParam("@rReferenceCode", System.Data.SqlDbType.VarChar, 200, jObject.erefcode.Value),
                                  clConnObj.GetSqlParam("@rUID", System.Data.SqlDbType.VarChar, 200, jObject.euid.Value)
                               );
    }
    catch (Exception ex)
    {
        Serilog.Log.Error(ex, ex.Message);
    }
    // Only the first table of the returned DataSet is serialised.
    return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
}
    }
}
