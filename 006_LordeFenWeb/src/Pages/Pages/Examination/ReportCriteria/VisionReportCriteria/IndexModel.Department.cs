/*
 * Returns a list of select items as JSON for a GET handler, filtered by the session user's
 * organisation and, when the request carries a positive employee type, by that type as well. The
 * request JSON picks one of two command texts and parameter sets, and any failure inside the try
 * is logged and becomes an empty-string JSON result.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Portal;
using System.Data;
using OccuSession = LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        //Filter
        public async Task<JsonResult> OnGetDepartmentAsync(object Obj)
        {
            // Parsing runs before the try, so malformed input throws out of the handler instead of
            // reaching the catch below.
            dynamic jsonObject = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                // For example, EmployeeType 3 takes this branch and binds "3" to @rEmployeeTypeId,
                // while 0 or below uses the two-parameter query.
                if (jsonObject.EmployeeType > 0)
                {
                    string _strConn = mr.auol.s;

                    // Each value is passed as a string with its SQL type, so the bit flag arrives
                    // as "False".
                    var PList = await clConnObj.ExecuteSQLAsync<SelectListItem>(_strConn, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OccuSession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, jsonObject.EmployeeType.ToString()));

                    return new JsonResult(PList);
                }
                else
                {
                    string _strConn = mr.auok.s;

                    var PList = await clConnObj.ExecuteSQLAsync<SelectListItem>(_strConn, CommandType.Text,
                       new SqlParameter[]
                       {
                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OccuSession.UserProfile.OrgId.ToString())
                       });

                    return new JsonResult(PList);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers receive "" instead of a list here, so client code must handle both
                // shapes.
                return new JsonResult("");
            }
        }
    }
}
