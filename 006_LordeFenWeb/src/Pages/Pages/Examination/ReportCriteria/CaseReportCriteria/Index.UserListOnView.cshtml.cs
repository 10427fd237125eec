/*
 * Razor page POST handler that fetches a list for a department group: it reads the JSON body, runs
 * the command text held in cnVariables.mrNotSelected with the group id, and returns the resulting
 * SelectListItem rows as JSON.
 */
using System;
using System.Data;
using System.Net.Http;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostUserListOnView(object Obj)
    {
        // Parsing sits outside the try, so a malformed body throws before the catch and is not
        // logged here.
        dynamic JsonDatas = JObject.Parse(Obj.ToString());
        try
        {


            // A group of zero or below skips the query and yields an empty-string result.
            if (JsonDatas.DepartmentGroup > 0)
            {
                var serviceName = cnVariables.mrNotSelected;
                var DepartmentGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(serviceName, CommandType.Text, 
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, JsonDatas.DepartmentGroup.ToString())
                    );
                return new JsonResult(DepartmentGroup);
            }

            else
            {
                return new JsonResult("");
            }

        }
        catch (Exception ex)
        {

            // After logging, the caller receives the same empty result as when no group was given.
            Serilog.Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
}
