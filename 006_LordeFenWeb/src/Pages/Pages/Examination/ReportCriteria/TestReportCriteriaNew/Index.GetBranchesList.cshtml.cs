/*
 * Answers a page POST whose JSON body carries a department group id with select-list items queried
 * for that group, excluding obsolete rows; a group id of zero or less, or any exception, yields an
 * empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json.Nodes;
using static System.Net.Mime.MediaTypeNames;
using static System.Linq.Enumerable;
using System.IO.Compression;
using System.Net.Http;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostGetBranchesListAsync(object Obj)
    {
        // Parsing runs before the try block, so malformed JSON propagates to the caller instead of
        // being logged.
        dynamic jsonObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
        try
        {
            if (jsonObj.DepartmentGroup > 0)
            {
                var RType = "";
                // The obsolete flag is fixed to false, and the group id is passed as text for an
                // Int parameter.
                var Result = await clConnObj.ExecuteSQLAsync<SelectListItem>(RType, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonObj.DepartmentGroup.ToString()));
                return new JsonResult(Result);
            }
            else
            {
                return new JsonResult("");
            }

        }
        catch(Exception ex)
        {
            // The exception is logged and the client gets the same empty-string reply as for a
            // non-positive id.
            Serilog.Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
}
