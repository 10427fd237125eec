/*
 * Adds an employee to a canteen inspection by passing the posted canteen, employee and row number,
 * plus the signed-in user's organisation, to a stored procedure, and returns its first result
 * table as JSON.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail
{
    public partial class CommonCanteenInspectionDetail
    {
        public async Task<IActionResult> AddCanteenInspectionEmployee(dynamic Obj)
        {
            // The dynamic argument is re-parsed as a JObject so its CanteenId, EmployeeId and
            // RowNum fields can be read by name below.
            dynamic jsonData = JObject.Parse(Obj.ToString());
            // OrgId comes from the session profile, not the request body.
            DataSet dt = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenInspectionEmployeeAdd]", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rCanteenId", SqlDbType.Int, jsonData.CanteenId.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, jsonData.EmployeeId.ToString()),
            clConnObj.GetSqlParam("@rRowNum", SqlDbType.SmallInt, jsonData.RowNum.ToString()));
            // Any further tables in the returned DataSet are ignored.
            return new JsonResult(clConnObj.DataTableToJSONArray(dt.Tables[0], false));
        }
    }
}
