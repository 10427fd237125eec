/*
 * Two AJAX POST handlers that fill dropdowns for the audiometry export criteria. Each one parses
 * the posted object's text as JSON and reads its CompanyGroup value. For a positive group it runs
 * a stored procedure through the page model's clConnObj and returns the rows as SelectListItem
 * JSON. Otherwise, or on any exception, it returns an empty JSON string.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetYear(object Obj)
        {
            try
            {
                dynamic VDynObj;

                VDynObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                // A CompanyGroup of zero or less skips the database call entirely.
                if (VDynObj.CompanyGroup > 0)
                {
                    string sql = "";

                    sql = "INS_CompanyGroupYearByCompanyGroupId";
                    // The year id is fixed at "0" and is not read from the request.
                    var IResult = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.StoredProcedure, this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), this.clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, VDynObj.CompanyGroup.ToString()), this.clConnObj.GetSqlParam("@rCompanyGroupYearId", SqlDbType.Int, "0"));

                    return new JsonResult(IResult);
                }
                else
                {
                    // The client gets an empty string here, not an empty list, so the JavaScript
                    // must handle both shapes.
                    return new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the client sees the same empty string as
                // for a non-positive group.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }

        /// <summary>
        /// Returns the periods for a company group, following the same path as OnPostGetYear.
        /// </summary>
        public async Task<JsonResult> OnPostGetComapnyPeriod(object Obj)
        {
            try
            {
                dynamic VDynObj;

                VDynObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                if (VDynObj.CompanyGroup > 0)
                {
                    string sql = "";

                    sql = "INS_CompanyGroupPeriodByCompanyGroupIdGetList";
                    // The year id and period id are both sent as "0", so the list depends only on
                    // the group and @rIsObsolete.
                    var IResult = await this.clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.StoredProcedure, this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), this.clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, VDynObj.CompanyGroup.ToString()), this.clConnObj.GetSqlParam("@rCompanyGroupYearId", SqlDbType.Int, "0"), this.clConnObj.GetSqlParam("@rCompanyGroupPeriodId", SqlDbType.Int, "0"));
                    return new JsonResult(IResult);
                }
                else
                {
                    return new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
    }
}
