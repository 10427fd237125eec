/*
 * Serves a GET handler that parses a JSON object and, when its DepartmentGroup is positive, runs a
 * SQL text query for that group with the obsolete flag set to false, returning the rows as
 * SelectListItem JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetgetTypeCriteria(dynamic Obj)
        {
            var oParam = JObject.Parse(Obj.ToString());
            
            try
            {
                string sSqlStatement = string.Empty;
                // A group of 0 or less skips the query and returns an empty string, the same
                // result the caller gets on failure.
                if (oParam.DepartmentGroup > 0)
                {
                    sSqlStatement = mr.auno.getTypeCriteriaWIP;
                }
                else
                {
                    return new JsonResult("");
                }

                var x = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSqlStatement, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, oParam.DepartmentGroup.ToString()));
                return new JsonResult(x);
            }
            catch (Exception ex)
            {
                // Errors from the query are logged with their message and answered with an empty
                // string.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
