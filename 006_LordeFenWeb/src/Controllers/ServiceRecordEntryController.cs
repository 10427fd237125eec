/*
 * Exposes one endpoint that searches service record entries for an organization. The constructor
 * picks the organization from the OrgId header, defaulting to 1, and builds the connection string
 * for it. The action deserializes the body into ServiceRecordEntryIn and returns the CommonDataOut
 * produced by ExportOpdExaminationDB unchanged. An exception is logged and turns the response into
 * status -1 with a message asking the user to contact the administrator.
 */
#nullable disable
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
using System;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;


namespace LordeFen.Web.Controllers
{
    
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4, 10)]
    public class ServiceRecordEntryController : ControllerBase
    {
        public readonly Microsoft.Extensions.Configuration.IConfiguration configuration;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        public readonly IHttpContextAccessor _context;
       
        private int cOrgId;
        public ServiceRecordEntryController(
             Microsoft.Extensions.Configuration.IConfiguration _configuration
            , IOptions<ConnectionStrings> _strConnectionString
            , IHttpContextAccessor context
            , IOptions<AppSettings> _appSettings
            )
        {

            _context = context;
            configuration = _configuration;
            strConnectionString = _strConnectionString;
            appSettings = _appSettings;
            // An empty or absent header falls back to organization 1, but a present non-numeric
            // value still makes Int32.Parse throw.
            int orgId = (!string.IsNullOrEmpty(_context.HttpContext.Request.Headers["OrgId"]) ? Int32.Parse(_context.HttpContext.Request.Headers["OrgId"]) : 1);
            // Overwrites the injected connection options, so every database object uses the
            // per-organization string.
            strConnectionString = Common.GetConnectionStringByOrgId(orgId, configuration);
            // Only ids above 1 are kept; 1, whether sent or defaulted, and zero or negative values
            // are replaced by appSettings:DefaultOrgId. Example: header 7 gives 7, and no header
            // gives the configured default.
            cOrgId = orgId > 1 ? orgId : Int32.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value);
           
        }

        private ExportOpdExaminationDB ExportOPDExaminationDBObj { get { return new ExportOpdExaminationDB(strConnectionString, appSettings); } }
       

        [ActionName("SearchServiceRecordEntryList")]
        [HttpPost]
        public async Task<CommonDataOut> SearchServiceRecordEntryList()
        {
            CommonDataOut commonDataOutObj = new();
            ServiceRecordEntryIn serviceRecordEntryIn = new ServiceRecordEntryIn();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string jsonString = await reader.ReadToEndAsync();
                    string requestBody = jsonString;
                    serviceRecordEntryIn = JsonConvert.DeserializeObject<ServiceRecordEntryIn>(requestBody.ToString());
                }
                // The database layer builds the full response, status and Data included, and this
                // method adds nothing on success.
                commonDataOutObj = await ExportOPDExaminationDBObj.SearchServiceRecordEntryList(serviceRecordEntryIn);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // If the exception came before or during the database call, commonDataOutObj is
                // still the empty object created above, so only the status and message are set.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOutObj;

        }
    }
}
