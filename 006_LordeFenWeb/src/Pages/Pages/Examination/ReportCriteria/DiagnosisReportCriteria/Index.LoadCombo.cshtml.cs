/*
 * Serves a GET request that returns an employee dropdown's items: it parses the JSON argument,
 * runs one of two SQL queries depending on whether a positive employee type was sent, and returns
 * the rows as SelectListItem JSON. Both queries are limited to the session user's organisation and
 * pass false for the obsolete flag.
 */
using Autofac;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using System.Data;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
	public partial class IndexModel : MasterPageModel
	{
        public async Task<JsonResult> OnGetLoadCombo(object Obj)
        {
            try
            {
                dynamic data = JObject.Parse(Obj.ToString());

                // A type of zero or less, for example 0, takes the branch whose query gets no
                // employee-type parameter.
                if (data.EmployeeType > 0)
                {
                    var rQuery = mr.auol.s;
                    // The type value is sent as text and typed as Int by GetSqlParam.
                    var sdsEmployee = await clConnObj.ExecuteSQLAsync<SelectListItem>(rQuery, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, data.EmployeeType.ToString())
                        );

                    return new JsonResult(sdsEmployee);
                }
                else
                {
                    var rQuery = mr.auok.s;
                    var sdsEmployee = await clConnObj.ExecuteSQLAsync<SelectListItem>(rQuery, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                        );

                    return new JsonResult(sdsEmployee);
                }

            }
            catch (Exception E)
            {
                Log.Error(E, E.Message);
                // Any failure, unparsable input included, is logged and answered with an empty
                // JSON string rather than a list.
                return new JsonResult("");
            }
        }
    }
}
