/*
 * Answers a POST whose JSON body carries DepartmentGroup: for a positive id it runs a text SQL
 * query filtered by that group and a false obsolete flag, returning the rows as select-list items
 * in JSON; otherwise it returns an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{

    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult?> OnPostGetDepartmentGroupCboAsync([FromBody] dynamic Obj)
        {
            // The body is turned back into text and parsed as a JObject so its members can be read
            // dynamically.
            dynamic? obj = JObject.Parse(Obj.ToString());
            try
            {
                if (obj.DepartmentGroup > 0)
                {
                    string strSql = mr.aunn.s;
                    var lioUserCboList = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, obj.DepartmentGroup.ToString()));
                    return new JsonResult(lioUserCboList);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // After logging, the caller gets the same empty result as for a non-positive id.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
