/*
 * Serves a GET handler that answers with a JSON list of select-list items from a SQL query. Rows
 * are limited to non-obsolete ones for the signed-in user's organisation, and also to one employee
 * type when a positive EmployeeType is sent.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections;
using System.Data;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestReportCriteriaNew
{
    [CheckSession]
    [PageInfoAttribute(pPermission = "Examination.ReportCriteria")]
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetFetchEmployeeType(object Obj)
        {
            try
            {
                dynamic Data = JObject.Parse(Obj.ToString());



                // A positive EmployeeType, such as 3, takes the filtered query with
                // @rEmployeeTypeId. Zero or a negative value takes the query with only the
                // organisation and obsolete parameters.
                if (Data.EmployeeType > 0)
                {
                    var S = mr.auol.s;
                    // Each parameter value is passed as a string and typed through SqlDbType.
                    // @rIsObsolete is always false.
                    var EmployeeTypeList = await clConnObj.ExecuteSQLAsync<SelectListItem>(S, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, Data.EmployeeType.ToString()));
                    return new JsonResult(EmployeeTypeList);
                }
                else
                {
                    var S = mr.auok.s;
                    var Parameters = new[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) };
                    IEnumerable<SelectListItem> EmployeeTypeList = await clConnObj.ExecuteSQLAsync<SelectListItem>(S, CommandType.Text, Parameters);
                    return new JsonResult(EmployeeTypeList);
                }


            }
            catch (Exception ex)
            {
                // Any failure, including a JSON parse error, is logged and answered with an empty
                // JSON string rather than an empty list, so callers get one of two shapes.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }



    }
}
