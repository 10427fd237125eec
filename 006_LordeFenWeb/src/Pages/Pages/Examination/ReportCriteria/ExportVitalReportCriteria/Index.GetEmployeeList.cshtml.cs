/*
 * Answers an AJAX post with the employees of a chosen vertical as select-list items in JSON. The
 * posted object is parsed as JSON, and only a positive Vertical runs the query.
 */
using System.Data;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using LordeFen.SessionHelper;
using Serilog;
using System;


namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostGetEmployeeListAsync([Bind(Prefix = "Obj")] object Obj)
    {
        try
        {
            // Parsed into a dynamic JObject so the Vertical property can be read without a typed
            // model.
            dynamic  obj = JObject.Parse(Obj.ToString());
            if (obj.Vertical > 0)
            {
                string Func = ARCommonConstant.SpGetEmployee;
                // Runs the constant as a text command, passing the obsolete flag as false and the
                // vertical id, and maps each row to a SelectListItem.
                var employeeList = await clConnObj.ExecuteSQLAsync<SelectListItem>(Func, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, obj.Vertical.ToString()));
                return new JsonResult(employeeList);
            }
            // A zero or negative Vertical yields an empty string rather than an empty list, so the
            // client must accept both shapes.
            return new JsonResult("");
        }
        catch (Exception ex)
        {
            // Failures are logged and answered with the same empty string, so the caller cannot
            // tell an error from no selection.
            Log.Error(ex, ex.Message);
            return new JsonResult("");
        }

    }
}
