/*
 * Returns select-list items for a department group to an AJAX post as JSON, by running the SQL
 * text in mrSql.spGetSelectListStr. A missing or non-positive group id, or any error, yields an
 * empty-string JSON response instead of a list.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Quartz;
using Quartz.Impl;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region ajax
        public async Task<JsonResult> OnPostGetDepartmentGroup(dynamic Obj)
        {
            dynamic data = JObject.Parse(Obj.ToString());
            try
            {
                // Only a positive group id runs the query, so 0 skips the database.
                if (data.DepartmentGroup > 0)
                {
                    string sqlCmd = mrSql.spGetSelectListStr;
                    // Both parameters are sent as strings with explicit SQL types, and
                    // @rIsObsolete is always bound to false.
                    var t1 = clConnObj.ExecuteSQLAsync<SelectListItem>(sqlCmd, CommandType.Text
                        , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                        , clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, data.DepartmentGroup.ToString())
                        );
                    var result = await t1;
                    return new JsonResult(result);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The response is the same as for a non-positive id, so the caller cannot tell a
                // failure from an empty selection.
                return new JsonResult("");
            }
        }
        #endregion ajax
    }
}
