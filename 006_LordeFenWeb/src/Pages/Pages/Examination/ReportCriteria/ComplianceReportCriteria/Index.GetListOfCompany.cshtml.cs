/*
 * Returns, as JSON, the select-list items of companies in the company group posted in the request
 * body, read with the SQL text from mrSQL.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
  public partial class IndexModel : MasterPageModel
  {
    // get list of company
    public async Task<JsonResult> OnPostGetListOfCompanyAsync([FromBody] object Obj)
    {
      dynamic JObj = JObject.Parse(Obj.ToString());
      try
      {
        // A group id of zero or less skips the query.
        if (JObj.CompanyGroup > 0)
        {
          string strSQL = mrSQL.spSelectCompanyByCompanyGroup;
          // Binds @rIsObsolete to false and @rCompanyGroupId to the posted group, both passed as
          // strings.
          var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL,
                     System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, JObj.CompanyGroup.ToString()));
          return new JsonResult(data);
        }
        return new JsonResult("");
      }
      catch (Exception ex)
      {
        Serilog.Log.Error(ex, ex.Message);
        return new JsonResult("");
      }
    }
  }
}
