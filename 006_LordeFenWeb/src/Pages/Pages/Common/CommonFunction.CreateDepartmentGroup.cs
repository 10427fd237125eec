/*
 * Parses the posted JSON and, when its DepartmentGroup is positive, runs the department-group
 * insert SQL resource with that id and obsolete set to false, returning the result rows as JSON.
 */
using System;
using Microsoft.AspNetCore.Html;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        public async Task<IActionResult> CreateDepartmentGroup(object Obj)
        {
            try
            {
                dynamic jObject = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                // Zero or negative ids skip the insert and return an empty string.
                if (jObject.DepartmentGroup > 0)
                {
                    string Query = Properties.Resources.insert_DepartmentGroup;
                    var exString = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, jObject.DepartmentGroup.ToString()));
                    return new JsonResult(exString);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so callers get the same empty result.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }

    }
}
