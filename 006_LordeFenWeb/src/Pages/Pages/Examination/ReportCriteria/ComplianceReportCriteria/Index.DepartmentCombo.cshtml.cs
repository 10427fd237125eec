/*
 * Handles a GET request by parsing a JSON payload. When its DepartmentGroup is positive, it runs a
 * text SQL command with that group id and a false obsolete flag, and returns the rows as
 * select-list items in JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Serilog;
using SkiaSharp;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetDepartmentComboAsync(object Obj)
        {
            // The parse runs before the try, so a payload that is not valid JSON is not caught or
            // logged here.
            dynamic Data = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                // Zero or negative groups skip the query.
                if (Data.DepartmentGroup > 0)
                {
                    string sParam = mr.auno.s;
                    var GetDepartmentList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sParam, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, Data.DepartmentGroup.ToString()));
                    return new JsonResult(GetDepartmentList);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The client gets the same empty string as for no group.
                return new JsonResult("");
            }
        }
    }
}
