/*
 * Serves the health-checkup dashboard API. Each action reads the raw JSON request body and turns
 * it into filter values. It then asks an AHCDashboardDB query object for a DataSet and returns
 * that DataSet serialized to JSON and encrypted inside a CommonDataOut. The constructor picks the
 * database per request: from the OrgId request header when no session profile exists, and from the
 * session profile's OrgId otherwise. Every action answers with StatusCode 1 and "Success" when the
 * DataSet holds at least one table, and 0 otherwise. Any exception is logged and becomes
 * StatusCode 0 with "Please try again" instead of propagating.
 */
#region --- Namespaces ---

using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;

#endregion

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes resolve to api/v{version}/AHCDashboard/{method name}, for example
    /// api/v1/AHCDashboard/LoadSearchCount, and only Bearer-authenticated callers reach the
    /// actions.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    public class AHCDashboardController : ControllerBase
    {
        #region --- Version 1.0 ---
        #region --- Initialization ---
        readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> options;
        readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment Environment;
        public readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _context;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;

        private readonly LordeFen.Core.Framework.BaseFrameworkBE.ICache Cache;

        public AHCDashboardController(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> options, Microsoft.AspNetCore.Hosting.IWebHostEnvironment webHostEnvironment, Microsoft.AspNetCore.Http.IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration configuration
             , LordeFen.Core.Framework.BaseFrameworkBE.ICache cache)
        {
            _context = context;
            _Configuration = configuration;

            Cache = cache;

            // The header is used only when it is non-empty and there is no session profile, and
            // then it must hold an integer, because int.Parse throws on anything else and the
            // controller is never built. Otherwise the profile's OrgId picks the connection
            // strings that every AHCDashboardDB below uses.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            this.options = options;
            Environment = webHostEnvironment;
        }

        /// <summary>
        /// Expression-bodied, so each read builds a new AHCDashboardDB from the per-organisation
        /// connection strings; each action reads it once.
        /// </summary>
        public LordeFen.Infrastructure.Business.Support.HealthCheckupDA.AHCDashboardDB _AHCDashboardDB => new(strConnectionString, options, _Configuration);
        #endregion

        /// <summary>
        /// Load Rounds DropDown List data 
        /// </summary>
        /// <returns></returns>
        public async Task<CommonDataOut> LoadRoundDropDownListsBySetupGroupId()
        {
            CommonDataOut dataOut;

            try
            {
                string strJson;
                // Disposing the reader also disposes Request.Body, so each action reads the body
                // exactly once, here.
                using (var sr = new StreamReader(Request.Body))
                    strJson = await sr.ReadToEndAsync();

                // Values arrive as JSON numbers (Int64) or strings, and Convert.ToInt32 accepts
                // both, so {"maintype": 3} and {"maintype": "3"} both give 3. A missing key throws
                // KeyNotFoundException and ends in the catch block.
                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(strJson.ToString());

                var mainType = Convert.ToInt32(obj["maintype"]);
                var roundGroupId = Convert.ToInt32(obj["roundGroupId"]);
                var StoreLocationId = Convert.ToInt32(obj["StoreLocationId"]);                
                var OrgId = Convert.ToInt32(obj["OrgId"]);
                // The rounds query is always asked with test id 0.
                var testId = 0;
                DataSet dsRoundDetails = await _AHCDashboardDB.BindRounds(mainType,OrgId, StoreLocationId, roundGroupId, testId);

                dataOut = new CommonDataOut();
                // Data is filled even when the DataSet has no tables, so callers must use
                // StatusCode to tell an empty result from a real one.
                dataOut.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dsRoundDetails));
                dataOut.StatusCode = dsRoundDetails.Tables.Count > 0 ? 1 : 0;
                dataOut.StatusMessage = dsRoundDetails.Tables.Count > 0 ? "Success" : "No record found!!!";
            }
            catch (Exception ex)
            {
                // The exception detail goes only to the log; the caller gets a generic message.
                Serilog.Log.Error(ex, ex.Message);
                dataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }

            return dataOut;
        }

        /// <summary>
        /// Search and Fetch PreCount,Count,Actual,Remaining count
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadSearchCount()
        {
            CommonDataOut dataOut;

            try
            {
                string strJson;
                using (var sr = new StreamReader(Request.Body))
                    strJson = await sr.ReadToEndAsync();

                // Body fields are mapped onto AHCDashboard by property name, and the whole object
                // goes to the data layer as the search filter.
                AHCDashboard filter = Newtonsoft.Json.JsonConvert.DeserializeObject<AHCDashboard>(strJson.ToString());

                DataSet dsResult = await _AHCDashboardDB.LoadSearchCount(filter);
                dataOut = new CommonDataOut();
                dataOut.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dsResult));
                dataOut.StatusCode = dsResult.Tables.Count > 0 ? 1 : 0;
                dataOut.StatusMessage = dsResult.Tables.Count > 0 ? "Success" : "No record found!!!";
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                dataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }

            return dataOut;
        }

        /// <summary>
        /// Search and Fetch AHC Employee data 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> getListAHCEmployee()
        {
            CommonDataOut dataOut;

            try
            {
                string strJson;
                using (var sr = new StreamReader(Request.Body))
                    strJson = await sr.ReadToEndAsync();

                AHCDashboard filter = Newtonsoft.Json.JsonConvert.DeserializeObject<AHCDashboard>(strJson.ToString());

                // Follows the same read, query and encrypt path as LoadSearchCount, with the
                // filter sent to the employee list query instead.
                DataSet dsResult = await _AHCDashboardDB.getListAHCEmployee(filter);
                dataOut = new CommonDataOut();
                dataOut.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dsResult));
                dataOut.StatusCode = dsResult.Tables.Count > 0 ? 1 : 0;
                dataOut.StatusMessage = dsResult.Tables.Count > 0 ? "Success" : "No record found!!!";
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                dataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }

            return dataOut;
        }
        #endregion
    }
}
