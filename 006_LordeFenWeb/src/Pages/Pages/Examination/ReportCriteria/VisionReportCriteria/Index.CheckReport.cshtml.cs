/*
 * Looks up the departments in one department group and returns them as JSON select-list items. The
 * request object is parsed as JSON. When its DepartmentGroup is positive, the command text in
 * pcDepartmentList runs with a non-obsolete flag and the group id as parameters. Any other value,
 * or any failure during the query, yields an empty JSON string.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.StaticFiles;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Portal;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetCheckReport(object Obj)
        {
            string str = "";
            // Parsing happens before the try block, so malformed input throws instead of returning
            // an empty result.
            dynamic Jobj = JObject.Parse(Obj.ToString());

            try
            {
                // A group of 0 or -1 skips the query entirely.
                if (Jobj.DepartmentGroup > 0)
                {
                    str = pr.pcDepartmentList + "";
                    var lstDepartmentGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                            str
                            , System.Data.CommandType.Text
                            , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false + "")
                            , clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, (Jobj.DepartmentGroup.ToString()))
                            );


                    return new JsonResult(lstDepartmentGroup);
                }
                else
                {
                    return new JsonResult("");
                }


            }
            catch (Exception ex)
            {
                // The error is logged, and the caller gets the same empty string as for a
                // non-positive group.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
