/*
 * Serves a POST endpoint that searches employees: it reads filters from a JSON body, runs a stored
 * procedure with them plus the caller's organisation and locations, and returns the first result
 * table as a JSON array.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
namespace LordeFen.Web.Controllers
{
    public partial class CommonController : CommonBaseController
    {
        #region "BindEmployeeDetails"
        [HttpPost]
        public JsonResult BindEmployeeDetails([FromBody] dynamic str)
        {
            DataSet ds = new DataSet();
            // The dynamic body is turned back into text and reparsed so its properties can be read
            // by name.
            dynamic json = JObject.Parse(str.ToString());
            try
            {
                // Code, name, type, page and view filters come from the client, while
                // organisation, store location and location come only from the session profile;
                // integer parameters are passed as strings.
                ds = clConnObj.getDataSet("[sExamination].[pBindEmployees]",
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, json.empcode.Value),
                    clConnObj.GetSqlParam("@rEmpFirstName", SqlDbType.VarChar, json.empfname.Value),
                    clConnObj.GetSqlParam("@rEmpLastName", SqlDbType.VarChar, json.emplname.Value),
                    clConnObj.GetSqlParam("@rEmpType", SqlDbType.Int, json.emptype.Value.ToString()),
                    clConnObj.GetSqlParam("@rOtherType", SqlDbType.Int, json.othertype.Value.ToString()),
                    clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, json.pageindex.Value.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rViewFlag", SqlDbType.Int, json.empviewflag.Value.ToString()));
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        #endregion
    }
}
