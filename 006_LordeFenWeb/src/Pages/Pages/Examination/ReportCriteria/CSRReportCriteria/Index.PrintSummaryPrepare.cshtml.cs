/*
 * Answers a JSON POST with employee-type rows as select list items, choosing between two SQL texts
 * taken from mr depending on the posted EmployeeType. Both queries bind the current user's
 * organisation id and an obsolete flag of false. Any exception is logged and turns into an
 * empty-string JSON reply.
 */
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CSRReportCriteria
{
    #region Using Directives

    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using LordeFen.Core.Common;
    using LordeFen.Core.Framework;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading.Tasks;

    #endregion Using Directives

    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostPrintSummaryPrepareAsync([FromBody] object Obj)
        {
            // Convert the received data to a manageable object
            dynamic jsonData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

            try
            {
                // A positive id, such as 3, runs the query narrowed to that one type; zero or a
                // negative value falls through to the query that lists every type for the
                // organisation.
                if (jsonData.EmployeeType > 0)
                {
                    var lsSql = mr.GetEmployeeTypeXPath;

                    // Beyond the else branch, this query also binds the posted id as
                    // @rEmployeeTypeId.
                    var results = await clConnObj.ExecuteSQLAsync<SelectListItem>(lsSql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, jsonData.EmployeeType.ToString())
                        );

                    return new JsonResult(results);
                }
                else
                {
                    var sql = mr.EmployeeTypeLeftNavSQL;

                    IEnumerable<SelectListItem> results = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                        );

                    return new JsonResult(results);
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers get a string here instead of a list, so client code must handle both
                // shapes.
                return new JsonResult("");
            }

        }
    }
}
