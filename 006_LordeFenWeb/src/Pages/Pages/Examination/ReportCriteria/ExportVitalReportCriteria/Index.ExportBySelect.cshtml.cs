/*
 * Returns vital report criteria as select-list items for a posted department group: the JSON
 * body's DepartmentGroup gates a text SQL query through the shared connection helper, and its rows
 * are returned as JSON, otherwise an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Logging;
using Serilog;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using System.Security.AccessControl;
using Microsoft.AspNetCore.Http.Extensions;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostExportBySelectAsync([FromBody] Object Obj)
        {
            try
            {
                // Going through ToString lets the posted JSON be read by property name.
                dynamic _Obj = JObject.Parse(Obj.ToString());

                if (_Obj.DepartmentGroup > 0)
                {
                    string _cmd = clsVitalRepo.sprVitalReportCriteriaObj;
                    // The obsolete flag is fixed at false; only the group id varies.
                    var _results = await clConnObj.ExecuteSQLAsync<SelectListItem>(_cmd, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, _Obj.DepartmentGroup.ToString()));
                    return new JsonResult(_results);
                }
                else
                {
                    // Group ids of 0 or below never reach the database.
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and answered like a missing group.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
    }
}
