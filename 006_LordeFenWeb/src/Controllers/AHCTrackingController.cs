/*
 * Serves AHC tracking queries. GetAHCTracking reads a JSON AHCTrackingRequest from the body, while
 * GetAllAHCDoctorTeam takes no input. Both get a DataSet from a fresh AHCTrackingDB and return it
 * JSON-serialized and encrypted in a CommonDataOut. The constructor fixes the per-organisation
 * connection strings for the request: from the OrgId header when no session profile exists, and
 * from the profile otherwise. Failures are logged and answered with StatusCode 0 and "Please try
 * again".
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
using System.Data;
using System.IO;
using System.Threading.Tasks;

#endregion

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Reached at api/v{version}/AHCTracking/{method name}, for example
    /// api/v1/AHCTracking/GetAHCTracking, by Bearer-authenticated callers only.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    public class AHCTrackingController : ControllerBase
    {
        #region --- Version 1.0 ---
        #region --- Initialization ---
        readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> options;
        readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment Environment;
        public readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _context;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;

        private readonly LordeFen.Core.Framework.BaseFrameworkBE.ICache Cache;

        public AHCTrackingController(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> options, Microsoft.AspNetCore.Hosting.IWebHostEnvironment webHostEnvironment, Microsoft.AspNetCore.Http.IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration configuration
             , LordeFen.Core.Framework.BaseFrameworkBE.ICache cache)
        {
            _context = context;
            _Configuration = configuration;

            Cache = cache;

            // A non-empty header is used only when there is no session profile, and it must parse
            // as an integer or int.Parse throws during construction. Otherwise the profile's OrgId
            // selects the connection strings that every AHCTrackingDB built below uses.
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
        /// A new AHCTrackingDB is created on every read of this property.
        /// </summary>
        public LordeFen.Infrastructure.Business.Support.HealthCheckupDA.AHCTrackingDB _AHCTrackingDB => new(strConnectionString, options, _Configuration);
        #endregion
        /// <summary>
        /// Search and Fetch AHC tracking data
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAHCTracking()
        {
            CommonDataOut dataOut;

            try
            {
                string strJson;
                using (var sr = new StreamReader(Request.Body))
                    strJson = await sr.ReadToEndAsync();

                // Body fields are mapped by name onto AHCTrackingRequest, and fields absent from
                // the JSON keep the values the type starts with.
                AHCTrackingRequest filter = Newtonsoft.Json.JsonConvert.DeserializeObject<AHCTrackingRequest>(strJson.ToString());

                DataSet dsResult = await _AHCTrackingDB.GetAHCTrackingData(filter);
                dataOut = new CommonDataOut();
                dataOut.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dsResult));
                // StatusCode 1 means the DataSet has at least one table, not that any table has
                // rows, and Data is set either way.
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
        /// Get all AHC Doctor Team's
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAllAHCDoctorTeam()
        {
            CommonDataOut dataOut;

            try
            {
                // No request body is read here; the doctor-team list is fetched with no filter
                // arguments.
                DataSet dsResult = await _AHCTrackingDB.GetAllAHCDoctorTeam();
                // When Common.CheckDsIsNull returns true, the DataSet is sent with StatusCode 1.
                // When it returns false, the response has no Data and says No record found!!!.
                if (Common.CheckDsIsNull(dsResult))
                {
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dsResult)), StatusCode = 1, StatusMessage = "Success" };
                }
                else
                {
                    dataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                dataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return dataOut;
        }
    }
        #endregion
    }
