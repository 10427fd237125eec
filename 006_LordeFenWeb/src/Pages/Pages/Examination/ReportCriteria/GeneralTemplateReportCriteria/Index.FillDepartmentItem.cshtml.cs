/*
 * Answers a POST whose JSON body holds DepartmentGroup with matching select-list items as JSON; a
 * positive id runs a parameterized text query, otherwise an empty JSON string is returned.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using System.Data;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria;

public partial class IndexModel : MasterPageModel
{
  public async Task<JsonResult> OnPostFillDepartmentItem([FromBody] object Obj)
  {
    // Parsing sits outside the try, so a malformed body throws instead of returning an empty
    // result.
    dynamic objDic = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
    try
    {
      if (objDic.DepartmentGroup > 0)
      {
        var strSQLGetMajorComponent = R.aunn.s;

        var ddl = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQLGetMajorComponent, CommandType.Text,
          clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
          clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, objDic.DepartmentGroup.ToString()));

        return new JsonResult(ddl);
      }
      else
        return new JsonResult("");
    }
    catch (Exception ex)
    {
      // Logged, not rethrown, so failures look like empty results.
      Log.Error(ex, ex.Message);
      return new JsonResult("");
    }
  }
}
