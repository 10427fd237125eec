/*
 * Serves employee types as select-list items to a client posting JSON: it reads EmployeeTypeGroup
 * from the body, runs one query limited to the signed-in user's organisation and non-obsolete
 * rows, and returns the rows as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Web.Constants;
using Serilog;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Filters;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction : clCommonBase
    {
        public async Task<IActionResult> OnPostFetchEmpTypeList([FromBody] object Obj)
        {
            try
            {
                // The body arrives as an untyped object, so it is turned back into text and parsed
                // to reach EmployeeTypeGroup dynamically.
                dynamic oData = JObject.Parse(Obj.ToString());
                // A positive group id adds the group filter parameter; zero or negative sends the
                // same query without it.
                if (oData.EmployeeTypeGroup > 0)
                {
                    string qry = mySpecialObject.Common_GetEmployeeTypeList.ToString();
                    var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(qry, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId", System.Data.SqlDbType.Int, oData.EmployeeTypeGroup.ToString())
                    );
                    return new JsonResult(data);
                }
                else
                {
                    string qry = mySpecialObject.Common_GetEmployeeTypeList.ToString();
                    var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(qry, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    );
                    return new JsonResult(data);
                }
            }
            catch (Exception exc)
            {
                // Failures are logged and fall through, so the client gets an empty JSON string
                // instead of a list.
                Log.Error(exc, exc.Message);
            }
            return new JsonResult("");
        }
    }
}
