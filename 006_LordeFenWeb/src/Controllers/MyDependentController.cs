/*
 * Exposes two authorized POST actions that read a JSON body from the raw request stream, pass the
 * deserialized input to a dashboard service, and return the service's status code and message. The
 * whole service result goes into Data, serialized to JSON and passed through a Unicode encryption
 * helper. The constructor picks the connection strings for each request from the numeric OrgId
 * header. Every read of the service property builds a new service from those strings, the
 * accessors and the hosting environment. Exceptions are logged through Serilog and never reach the
 * caller.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class MyDependentController : ControllerBase
    {
        public readonly IConfiguration configuration;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IHttpContextAccessor _accessor;
        /// <summary>
        /// This is static, so all instances of the controller share it across requests; each
        /// construction overwrites it, and a service gets whatever value it holds when the service
        /// property is read.
        /// </summary>
        public static IHttpContextAccessor? _context { get; set; }
        public IWebHostEnvironment _environment;
        public MyDependentController(IConfiguration _configuration, IHttpContextAccessor Context, IHttpContextAccessor accessor, IWebHostEnvironment env)
        {
            configuration = _configuration;
            _accessor = accessor;
            _context = Context;
            _environment = env;
            // int.Parse throws when the OrgId header is absent or not numeric, so the controller
            // is never built and no action runs.
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), configuration);
        }

        private MyDashboardService EmployeeExaminationServiceClient => new MyDashboardService(strConnectionString, _accessor, _context, _environment);
 
        [HttpPost]
        public async Task<CommonDataOut> EmployeeExaminationRoundList()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeRoundListIn EmployeeRoundListInObj = new EmployeeRoundListIn();
            RoundList RoundListObj = new RoundList();
            // On any exception the action logs it and still returns the object as filled so far:
            // default values if the service call never completed, or the service's status without
            // Data if serialization or encryption failed.
            try
            {
                String Data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    Data = await reader.ReadToEndAsync();
                    EmployeeRoundListInObj = JsonConvert.DeserializeObject<EmployeeRoundListIn>(Data.ToString());
                }

                RoundListObj = await EmployeeExaminationServiceClient.GetEmployeeExaminationRoundList(EmployeeRoundListInObj);
                CommonDataOutObj.StatusCode = RoundListObj.StatusCode;
                CommonDataOutObj.StatusMessage = RoundListObj.StatusMessage;
                // Data carries the full result as encrypted JSON, status fields included, while
                // StatusCode and StatusMessage stay readable without decryption.
                CommonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RoundListObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> EmployeeOPDDetail()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeDetailIn EmployeeDetailInObj = new EmployeeDetailIn();
            EmployeeDetail EmployeeDetailObj = new EmployeeDetail();
            try
            {
                string Data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    Data = await reader.ReadToEndAsync();
                    EmployeeDetailInObj = JsonConvert.DeserializeObject<EmployeeDetailIn>(Data.ToString());
                }

                EmployeeDetailObj = await EmployeeExaminationServiceClient.GetEmployeeOPDDetail(EmployeeDetailInObj);
                CommonDataOutObj.StatusCode = EmployeeDetailObj.StatusCode;
                CommonDataOutObj.StatusMessage = EmployeeDetailObj.StatusMessage;
                CommonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeDetailObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }
    }
}
