/*
 * Answers a POST whose JSON body carries a DepartmentGroup value by returning that group's
 * departments as dropdown items in JSON, or an empty string when the group is not positive or the
 * query fails.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetDepartment(object Obj)
        {
            dynamic ObjD = JObject.Parse(Obj.ToString());

            try
            {
                // A group of zero or less skips the query, for example when nothing is selected.
                if ((ObjD.DepartmentGroup > 0))
                {
                    var htRef = mr.auno.s;
                    // The query runs as a stored procedure and asks only for rows not marked
                    // obsolete.
                    var DataDropDrepartment = await clConnObj.ExecuteSQLAsync<SelectListItem>(htRef, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, ObjD.DepartmentGroup.ToString()));

                    return new JsonResult(DataDropDrepartment);
                }

                return new JsonResult("");
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // Errors give the same empty result as an unselected group, so the caller cannot
                // tell the two apart.
                return new JsonResult("");
            }
        }
    }
}
