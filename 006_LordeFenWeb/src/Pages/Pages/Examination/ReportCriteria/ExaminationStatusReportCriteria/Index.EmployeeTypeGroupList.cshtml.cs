/*
 * Returns dropdown items as JSON for the examination status report criteria page, choosing one of
 * two SQL statements by the posted employee type group and limiting both to the signed-in user's
 * organisation with @rIsObsolete set to false.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetEmployeeTypeGroupList(object Obj)
        {
            // Parsing runs before the try block, so a payload that is not valid JSON throws out of
            // the handler instead of reaching the catch below.
            dynamic objData = JObject.Parse(Obj.ToString());
            try
            {
                // A positive id filters by that group: 3 runs ssql_701433 with 3 as
                // @rEmployeeTypeGroupId, while 0 runs the unfiltered ssql_701434.
                if (objData.EmployeeTypeGroup > 0)
                {
                    var sql = SQLStatement.ssql_701433;

                    var lstDropDownList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, objData.EmployeeTypeGroup.ToString()));

                    return new JsonResult(lstDropDownList);
                }
                else
                {
                    var sql = SQLStatement.ssql_701434;

                    IEnumerable<SelectListItem> lstDropDownList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                    return new JsonResult(lstDropDownList);

                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                // On failure the client gets an empty JSON string, not an empty array.
                return new JsonResult("");
            }
        }
    }
}
