/*
 * Returns dropdown options as JSON for an AJAX GET handler. The request payload is parsed as JSON,
 * and its EmployeeType value chooses between two SQL text queries. Both queries get a false
 * @rIsObsolete flag and the signed-in user's organization id from the session. The first query
 * also gets the employee type id. Results come back as SelectListItem rows, and any exception
 * inside the try is logged and replaced by an empty-string JSON result.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Http;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using Serilog;
using System.Data;
using System.Net.Http;
using Newtonsoft.Json;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.StaticFiles;
using System;
using Microsoft.Azure.Services.AppAuthentication;
using Microsoft.AspNetCore.SignalR;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json.Linq;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage.Auth;
using Microsoft.Azure.Storage;
using System.Collections.Generic;
using System.Transactions;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetDataSourceEmpType(object Obj)
        {
            // Parsing happens before the try block, so a payload that is not valid JSON propagates
            // out of the handler instead of reaching the catch below.
            dynamic Objects = JObject.Parse(Obj.ToString());
            try
            {
                // A positive type such as 3 takes the filtered query with @rEmployeeTypeId bound
                // to "3"; a value of 0 or below takes the unfiltered query.
                if (Objects.EmployeeType > 0)
                {
                    string Qry = mr.auom.s;
                    // Values are passed as strings with explicit SqlDbType, and the organization
                    // id comes from the session rather than the request.
                    List<SqlParameter> Par = new List<SqlParameter>
                    { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                      clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, Objects.EmployeeType.ToString()),
                    };
                    var GetData = await clConnObj.ExecuteSQLAsync<SelectListItem>(Qry, System.Data.CommandType.Text, Par.ToArray());

                    return new JsonResult(GetData);
                }
                else
                {
                    // Same query shape without the employee type parameter.
                    string Qry = mr.auon.s;
                    List<SqlParameter> Par = new List<SqlParameter>
                    { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    };
                    var GetData = await clConnObj.ExecuteSQLAsync<SelectListItem>(Qry, System.Data.CommandType.Text, Par.ToArray());

                    return new JsonResult(GetData);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Callers receive an empty JSON string rather than an array on failure, so client
                // code must handle both shapes.
                return new JsonResult("");
            }
        }
    }
}
