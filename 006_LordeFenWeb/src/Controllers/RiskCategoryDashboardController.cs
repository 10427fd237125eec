/*
 * Serves two POST actions that each read a JSON request body into a RiskCategoryDashboard model,
 * pass it to a RiskCategoryDashboardDB query, and wrap the resulting DataSet in a CommonDataOut.
 * Both actions follow the same order: read the body, deserialize it, query, then map the first
 * table's row count to a status. The controller keeps no per-request state besides the injected
 * connection strings, which feed every DB object it creates.
 */
using System.Data;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class RiskCategoryDashboardController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public RiskCategoryDashboardController(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration)
        {
            this.configuration = _configuration;
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property builds a new RiskCategoryDashboardDB from the injected
        /// connection strings, so each action call gets its own instance and no DB object is shared
        /// between requests.
        /// </summary>
        public RiskCategoryDashboardDB riskCategoryDashboardDB
        {
            get { return new RiskCategoryDashboardDB(strConnectionString); }
        }

        [HttpPost]
        public async Task<CommonDataOut> RiskCategoryDashboardDataGet()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                RiskCategoryDashboard riskCategoryDashboard = new RiskCategoryDashboard();
                string callerData;

                // The body is read to the end as text and then deserialized with Newtonsoft.Json;
                // disposing the reader also disposes the request body stream it wraps.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    callerData = await sr.ReadToEndAsync();
                    riskCategoryDashboard = JsonConvert.DeserializeObject<RiskCategoryDashboard>(callerData.ToString());
                }
                DataSet ds = await riskCategoryDashboardDB.RiskCategoryDashboardDataGet(riskCategoryDashboard);
                // Only the first table's row count decides the outcome. With rows, the whole
                // DataSet, including all its tables, is serialized to JSON, encrypted and returned
                // with status 1. With zero rows, Data is null and the status is 0. For example,
                // three rows in table 0 give status 1 and "Success".
                return new CommonDataOut
                {
                    Data = ds.Tables[0].Rows.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                // Any exception, such as a malformed body or a DataSet with no tables, is logged
                // through Serilog and returned as status -1 with a generic message, so the caller
                // never sees exception details.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }


        [HttpPost]
        public async Task<CommonDataOut> RiskCategoryHighRiskEmployeeGet()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                RiskCategoryDashboard riskCategoryDashboard = new RiskCategoryDashboard();
                string callerData;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    callerData = await sr.ReadToEndAsync();
                    riskCategoryDashboard = JsonConvert.DeserializeObject<RiskCategoryDashboard>(callerData.ToString());
                }
                // This action reads, queries and maps statuses in the same way as
                // RiskCategoryDashboardDataGet, but it runs the DB layer's high-risk employee
                // query.
                DataSet ds = await riskCategoryDashboardDB.RiskCategoryHighRiskEmployeeGet(riskCategoryDashboard);
                return new CommonDataOut
                {
                    Data = ds.Tables[0].Rows.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
        }
    }
}
