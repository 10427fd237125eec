/*
 * Serves the test parameter list used for graph filters, encrypted as JSON inside a CommonDataOut.
 * The constructor chooses the connection string per request from the OrgId header. A new
 * ViewHistoryDB is built from that string each time viewHistoryService is read.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;


namespace LordeFen.Web.Controllers
{
    #region ApiCalls
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5,4)]
    public class ViewGraphController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        private readonly IConfiguration _Configuration;
        public ViewGraphController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            // int.Parse throws when the OrgId header is missing or not a number. This happens
            // while the controller is being built, outside any action's try block, so no
            // CommonDataOut is returned in that case.
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }

        public ViewHistoryDB viewHistoryService
        {
            get
            {
                return new ViewHistoryDB(strConnectionString, appSettingsProperties);
            }
        }
        #region Action Methods

        /// <summary>
        /// The body is read, but the list comes from GetParameterList with no request input.
        /// StatusCode is 1 even for an empty list, where only the message changes. A null list
        /// throws on Count and the caller gets Please try again.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFilterList()
        {
            try
            {
                string strObject = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    strObject = await sr.ReadToEndAsync();
                }
                List<TestParameter> testParameters= await viewHistoryService.GetParameterList();

                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(testParameters)),
                    StatusCode = 1,
                    StatusMessage = testParameters.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        #endregion
    }
    #endregion
}
