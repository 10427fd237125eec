/*
 * Serves a page's AJAX POST that fills an employee-related dropdown. The JSON body is parsed, and
 * its EmployeeType value picks one of two SQL texts held on mr. The chosen query runs with the
 * organisation id from the current session, and the resulting rows come back as SelectListItem
 * objects in JSON. On any exception the error is logged and an empty JSON string is returned.
 */
using Dapper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Web;
using System;
using System.Data;
using System.Numerics;
using System.Threading.Tasks;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using System.Security.Cryptography;
using static System.Net.Mime.MediaTypeNames;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json.Converters;
using LordeFen.Core.Common;
using static System.Net.WebRequestMethods;
using System.Diagnostics.Metrics;
using Org.BouncyCastle.Crypto.Macs;
using Quartz.Impl;
using Microsoft.Extensions.Configuration;
using static System.Reflection.Metadata.BlobBuilder;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Razor Pages binds this handler by naming convention, so clients reach it by posting with
        /// handler=FillEmployeeTypeDropdownValues.
        /// </summary>
        public async Task<JsonResult> OnPostFillEmployeeTypeDropdownValues([FromBody] object Obj)
        {
            try
            {
                // The body is converted back to JSON text and parsed into a dynamic JObject, so
                // fields are read by name at runtime without a typed model.
                dynamic data = JObject.Parse(Obj.ToString());

                // For example, EmployeeType 3 runs the query filtered by that type id, while 0 or
                // a negative value runs the query without a type filter.
                if (data.EmployeeType > 0)
                {
                    string V_SQLSTRING = mr.auom.s;

                    // Each value is passed as a string, so the false bit flag is sent as "False"
                    // and the ids as decimal text.
                    var selectListItems = await clConnObj.ExecuteSQLAsync<SelectListItem>(V_SQLSTRING, CommandType.Text,
                                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, data.EmployeeType.ToString()));

                    return new JsonResult(selectListItems);
                }
                else
                {
                    // This query takes no @rEmployeeTypeId parameter.
                    string V_SQLSTRING = mr.auon.s;

                    var selectListItems = await clConnObj.ExecuteSQLAsync<SelectListItem>(V_SQLSTRING, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                    return new JsonResult(selectListItems);
                }
            }
            catch (Exception ex)
            {
                // The client then receives a JSON string instead of an array, so the calling
                // script must handle both shapes.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
