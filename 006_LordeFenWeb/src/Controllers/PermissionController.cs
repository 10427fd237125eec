/*
 * Serves HTTP POST endpoints that return a user's permissions, their permission configuration and
 * the dashboard data filter type. Each result is wrapped in a CommonDataOut, with the result
 * encrypted as JSON in Data. The organisation database is chosen per controller instance from the
 * OrgId request header, and every PermissionService and Helper is built fresh against it on each
 * property read. Unlike the periodic search actions, a failure here is logged and the partly
 * filled CommonDataOut is returned as it stands, with no fallback status message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest()]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PermissionController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        public PermissionController(IOptions<ConnectionStrings> _strConnectionString, IConfiguration Configuration, IHttpContextAccessor context)
        {
            _Configuration = Configuration;
            // OrgId is taken only from the request header, with no session fallback. A missing or
            // non-numeric header makes int.Parse throw during construction, outside every action's
            // try/catch.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }
        private PermissionService PermissionServiceClient
        {
            get
            {
                return new PermissionService(strConnectionString);
            }
        }

        /// <summary>
        /// A new Helper is made on each read, so every helperObj.GetUserConfigurationValue call
        /// below is a separate lookup.
        /// </summary>
        private Helper helperObj
        {
            get
            {
                return new Helper(strConnectionString);
            }
        }

        #region Permission

        [HttpPost]
        public async Task<CommonDataOut> PermissionGet()
        {
            PermissionIn permissionIn = new PermissionIn();
            PermissionList permissionList = new PermissionList();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    json = body;
                }
                permissionIn = JsonConvert.DeserializeObject<PermissionIn>(json);
                // Status and message are copied from the service result, and the whole
                // PermissionList, including those status fields, is encrypted into Data.
                permissionList = await PermissionServiceClient.UserPermission(permissionIn);
                CommonDataOutObj.StatusCode = permissionList.StatusCode;
                CommonDataOutObj.StatusMessage = permissionList.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(permissionList));
            }
            catch (Exception ex)
            {
                // Whatever was set before the exception stays, so a failure in deserialization or
                // in the service call leaves status, message and Data unset.
                Serilog.Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetConfigutaion()
        {
            PermissionConfigurationIn permissionConfigurationIn = new PermissionConfigurationIn();
            PermissionConfigurationOut permissionConfigurationOut = new PermissionConfigurationOut();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    json = body;
                }
                permissionConfigurationIn = JsonConvert.DeserializeObject<PermissionConfigurationIn>(json);
                permissionConfigurationOut = await PermissionServiceClient.UserPermissionConfiguration(permissionConfigurationIn);
                if (permissionConfigurationOut.PermissionOut != null)
                {
                    // IsWellness comes from the appSettings:IsWellness configuration key, not from
                    // the database, and is false when the key is absent. It is set only when
                    // PermissionOut is present.
                    permissionConfigurationOut.PermissionOut.IsWellness = _Configuration.GetValue<bool>("appSettings:IsWellness");
                }
                CommonDataOutObj.StatusCode = permissionConfigurationOut.StatusCode;
                CommonDataOutObj.StatusMessage = permissionConfigurationOut.StatusMessage;
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(permissionConfigurationOut));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetDashboardDataFilterConfiguration()
        {
            DashboardFilterConfigurationOut DashboardDataFilterConfigurationOutObj = new DashboardFilterConfigurationOut();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                string json;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    json = body;
                }
                DashboardFilterConfiguration dashboardFilterConfiguration = new DashboardFilterConfiguration();
                // The configured value is compared after ToUpper and Trim, so " statewise "
                // matches STATEWISE. The mapping is LOCATIONWISE to 3, SUB BUSINESS WISE to 1,
                // STATEWISE to 2 and anything else to 0, and the normalised text is kept as
                // FilterType. Each branch test fetches the value again, so a STATEWISE setting is
                // read four times. A null value makes ToUpper throw, and the reply goes back
                // empty.
                if (helperObj.GetUserConfigurationValue("scommon.MobDataFilterType").ToUpper().Trim() == "LOCATIONWISE")
                {
                    dashboardFilterConfiguration.FilterType = helperObj.GetUserConfigurationValue("scommon.MobDataFilterType").ToUpper().Trim();
                    dashboardFilterConfiguration.FilterTypeId = 3;
                }
                else if (helperObj.GetUserConfigurationValue("scommon.MobDataFilterType").ToUpper().Trim() == "SUB BUSINESS WISE")
                {
                    dashboardFilterConfiguration.FilterType = helperObj.GetUserConfigurationValue("scommon.MobDataFilterType").ToUpper().Trim();
                    dashboardFilterConfiguration.FilterTypeId = 1;
                }
                else if (helperObj.GetUserConfigurationValue("scommon.MobDataFilterType").ToUpper().Trim() == "STATEWISE")
                {
                    dashboardFilterConfiguration.FilterType = helperObj.GetUserConfigurationValue("scommon.MobDataFilterType").ToUpper().Trim();
                    dashboardFilterConfiguration.FilterTypeId = 2;
                }
                else
                {
                    dashboardFilterConfiguration.FilterType = helperObj.GetUserConfigurationValue("scommon.MobDataFilterType").ToUpper().Trim();
                    dashboardFilterConfiguration.FilterTypeId = 0;
                }

                DashboardDataFilterConfigurationOutObj.DashboardFilterTypeOut = dashboardFilterConfiguration;
                CommonDataOutObj.StatusCode = 1;
                CommonDataOutObj.StatusMessage = "Get Configuration Succesfully";
                // Data holds the DashboardFilterConfiguration itself, for example FilterType
                // "STATEWISE" with FilterTypeId 2. The status is always 1 once the mapping
                // completes.
                CommonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dashboardFilterConfiguration));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }
        #endregion Permission
    }
}
