/*
 * Serves the security dashboard: a dashboard list, an employee count log, and the same log grouped
 * by month, all for the organization named in the OrgId request header. Each action reads the body
 * as a SecurityDashboard model and passes it to a new SecurityDashboardDB built over that
 * organization's connection string. When Common.CheckDsIsNull reports true, the result set is
 * returned encrypted; otherwise the response is status 0 with "No record found!!!". Exceptions are
 * only logged, so the response object goes back holding whatever it had before the failure.
 */
#nullable disable
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Data;


namespace LordeFen.Web.Controllers
{

    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4,10)]
    public class SecurityDashboardController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
         public readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;
        /// <summary>
        /// The organization comes only from the OrgId header here, with no session fallback. A
        /// missing or non-numeric header makes Int32.Parse throw, and the controller is not
        /// created. The injected connection options are not kept.
        /// </summary>
        public SecurityDashboardController(IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration Configuration, IHttpContextAccessor context)
        {
            _Configuration=Configuration;

           strConnectionString=Common.GetConnectionStringByOrgId(Int32.Parse(context.HttpContext.Request.Headers["OrgId"]),_Configuration);

        }

        /// <summary>
        /// Creates a new SecurityDashboardDB on each access, bound to the header organization's
        /// connection string.
        /// </summary>
        private SecurityDashboardDB securityDashboardDB { get { return new SecurityDashboardDB(strConnectionString); } }

        /// <summary>
        /// this method is used to  get Security Dashboard List
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     POST /api/v{version:apiVersion}/SecurityDashboard/GetSecurityDashboardList
        ///     
        ///
        /// </remarks>
        /// <response code="200">Returns success message and Security Dashboard List data</response>
        /// <response code="0">If the item is Null</response> 
        /// <returns>A IActionResult list</returns>         
        [HttpPost]
        public async Task<CommonDataOut> GetSecurityDashboardList()
        {
            // These starting values matter: if reading the body or the database call throws,
            // commonDataOutObj is returned as created here, with no status or message set by this
            // method.
            SecurityDashboard model = new SecurityDashboard();
            DataSet dataSetObj = new DataSet();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody, jsonString;
                using (var reader = new StreamReader(Request.Body))
                {
                    jsonString = await reader.ReadToEndAsync();
                    requestBody = jsonString;
                    // requestBody is already a string, so ToString returns it unchanged. A JSON
                    // null body leaves model null before the database call.
                    model = JsonConvert.DeserializeObject<SecurityDashboard>(requestBody.ToString());
                }
                var res = await securityDashboardDB.GetSecurityDashboardList(model);
                dataSetObj = res;
                // A true result from CheckDsIsNull is the success branch: the whole set is
                // encrypted and returned with status 1.
                if (Common.CheckDsIsNull(dataSetObj))
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }


        /// <summary>
        /// Uses the same request and response handling as GetSecurityDashboardList, but queries the
        /// employee count log.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeCountLog()
        {
            SecurityDashboard model = new SecurityDashboard();
            DataSet dataSetObj = new DataSet();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody, jsonString;
                using (var reader = new StreamReader(Request.Body))
                {
                    jsonString = await reader.ReadToEndAsync();
                    requestBody = jsonString;
                    model = JsonConvert.DeserializeObject<SecurityDashboard>(requestBody.ToString());
                }
                var res = await securityDashboardDB.GetEmployeeCountLog(model);
                dataSetObj = res;
                if (Common.CheckDsIsNull(dataSetObj))
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }




        /// <summary>
        /// Uses the same handling again; only the database call differs, returning the count log by
        /// month.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeCountLogMonthwise()
        {
            SecurityDashboard model = new SecurityDashboard();
            DataSet dataSetObj = new DataSet();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string requestBody, jsonString;
                using (var reader = new StreamReader(Request.Body))
                {
                    jsonString = await reader.ReadToEndAsync();
                    requestBody = jsonString;
                    model = JsonConvert.DeserializeObject<SecurityDashboard>(requestBody.ToString());
                }
                var res = await securityDashboardDB.GetEmployeeCountLogMonthwise(model);
                dataSetObj = res;
                if (Common.CheckDsIsNull(dataSetObj))
                {
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj));
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
                else
                {
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "No record found!!!";

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

       
    }
}
