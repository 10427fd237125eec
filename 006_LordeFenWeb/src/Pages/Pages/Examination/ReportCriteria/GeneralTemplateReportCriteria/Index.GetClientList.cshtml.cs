/*
 * Answers a posted JSON request for a client list. The body is parsed into a dynamic object. When
 * its CompanyGroup value is positive, a text SQL query runs with that group id and an obsolete
 * flag of false, and its rows come back as JSON select-list items. Otherwise, or on any failure
 * inside the try, the reply is an empty JSON string.
 */
#nullable disable
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Threading.Tasks;
using ListDictionary = System.Collections.Generic.IDictionary<string, object>;
using Microsoft.AspNetCore.Localization;
using Microsoft.CSharp.RuntimeBinder;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetClientList([FromBody] object Obj)
        {
            // Parsing sits outside the try, so a malformed body throws out of the handler instead
            // of being logged.
            dynamic Data = JObject.Parse(Obj.ToString());
            try
            {
                // A zero or negative group skips the query and yields the empty-string response.
                if (Data.CompanyGroup > 0)
                {
                    string companyGroupSQL = mr.auog.s;

                    var contactresult = await clConnObj.ExecuteSQLAsync<SelectListItem>(companyGroupSQL, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, Data.CompanyGroup.ToString()));

                    return new JsonResult(contactresult);
                }
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers see the same empty reply as for no
                // group.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
