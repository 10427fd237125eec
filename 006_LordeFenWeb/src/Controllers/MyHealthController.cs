/*
 * Serves five authorized POST actions over employee examination data: round lists, test type
 * lists, examination detail, OPD detail and graph results. Each action reads the raw request body
 * as JSON into its input type and calls the matching dashboard service method. It copies the
 * result's status code and message into the response and puts the whole result, serialized to JSON
 * and passed through a Unicode encryption helper, in Data. The constructor picks connection
 * strings once per request from either the OrgId header or the session user profile. The service,
 * helper and connection properties build new objects bound to those strings on every read.
 * Exceptions are logged through Serilog and not rethrown.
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
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using System.Net;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class MyHealthController : ControllerBase
    {
        /// <summary>
        /// The constructor never stores the injected connection strings here; it stores the
        /// organisation-specific strings, and only those reach the service and the helpers.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        public readonly IConfiguration _Configuration;
        public IHttpContextAccessor _accessor;
        public IWebHostEnvironment _environment;
        public MyHealthController(IOptions<ConnectionStrings> _strConnectionString, IConfiguration Configuration, IHttpContextAccessor context, IHttpContextAccessor accessor, IWebHostEnvironment env)
        {
            _context = context;
            _Configuration = Configuration;
            _accessor = accessor;
            _environment = env;

            // The header is used only when it is non-empty and no session profile exists; whenever
            // a profile is present its OrgId wins, even over a header. For example, header "7"
            // together with a profile for organisation 3 selects organisation 3's strings.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId
                                        (int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId
                                        (SecuritySession.UserProfile.OrgId, _Configuration);
            }
        }
        /// <summary>
        /// Each read creates a new service from this request's connection strings, both injected
        /// accessors and the hosting environment; each action reads it once.
        /// </summary>
        private MyDashboardService EmployeeExaminationServiceClient => new MyDashboardService(strConnectionString, _accessor, _context, _environment);
        /// <summary>
        /// Each read returns a new helper bound to the organisation chosen in the constructor;
        /// nothing is cached between reads.
        /// </summary>
        public Helper HelperObject
        {
            get { return new Helper(this.strConnectionString); }
        }
        /// <summary>
        /// Each read returns a new connection object bound to the same organisation-specific
        /// strings as the service.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(this.strConnectionString); }
        }

        /// <summary>
        /// This function is used to get all employee examination round.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeExaminationRoundList()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeRoundListIn EmployeeRoundListInObj = new EmployeeRoundListIn();
            RoundList RoundListObj = new RoundList();
            // On any exception the action logs it and returns the object as filled so far:
            // defaults if the service never returned, or the service's status without Data if the
            // final serialization or encryption failed.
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
                // Data holds the full result, status fields included, as encrypted JSON; the plain
                // StatusCode and StatusMessage copies can be read without decrypting.
                CommonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RoundListObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }
        /// <summary>
        /// This function is used to get test type list(Routine\Non-Routine) .
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ParameterList(EmployeeExaminationTestTypeIn EmployeeExaminationTestType)
        {
            LordeFen.Portal.Portal.Entity.EmployeeExaminationTestType EmployeeExaminationTestTypeObj = new LordeFen.Portal.Portal.Entity.EmployeeExaminationTestType();
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            try
            {
                String Data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    Data = await reader.ReadToEndAsync();
                    // Whatever value the argument arrived with is replaced here by the body's own
                    // deserialization, so only this value reaches the service.
                    EmployeeExaminationTestType = JsonConvert.DeserializeObject<EmployeeExaminationTestTypeIn>(Data.ToString());
                }
                EmployeeExaminationTestTypeObj = await EmployeeExaminationServiceClient.GetEmployeeExaminationTestTypeList(EmployeeExaminationTestType);
                CommonDataOutObj.StatusCode = EmployeeExaminationTestTypeObj.StatusCode;
                CommonDataOutObj.StatusMessage = EmployeeExaminationTestTypeObj.StatusMessage;
                CommonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeExaminationTestTypeObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }
        /// <summary>
        /// This function is used to get employee examination Detail result.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeExaminationDetail()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeDetailIn EmployeeDetailInObj = new EmployeeDetailIn();
            EmployeeDetail EmployeeDetailObj = new EmployeeDetail();
            try
            {
                String Data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    Data = await reader.ReadToEndAsync();
                    EmployeeDetailInObj = JsonConvert.DeserializeObject<EmployeeDetailIn>(Data.ToString());
                }

                // The input and result types match those of EmployeeOPDDetail; the two actions
                // differ only in which service method produces the result.
                EmployeeDetailObj = await EmployeeExaminationServiceClient.GetEmployeeExaminationDetail(EmployeeDetailInObj);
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
        /// <summary>
        /// This function is used to get employee OPD Detail.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeOPDDetail()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeDetailIn EmployeeDetailInObj = new EmployeeDetailIn();
            EmployeeDetail EmployeeDetailObj = new EmployeeDetail();
            try
            {
                String Data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    Data = await reader.ReadToEndAsync();
                    EmployeeDetailInObj = JsonConvert.DeserializeObject<EmployeeDetailIn>(Data.ToString());
                }

                // Same flow as EmployeeExaminationDetail with the same input type, but the result
                // comes from the OPD service method.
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
        /// <summary>
        /// This function is used to get Graph datawise.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeExaminationGraphResult()
        {
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            GraphResult GraphResultObj = new GraphResult();
            EmployeeExaminationGraphIn EmployeeExaminationGraphObj = new EmployeeExaminationGraphIn();
            try
            {
                string Data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    Data = await reader.ReadToEndAsync();
                    EmployeeExaminationGraphObj = JsonConvert.DeserializeObject<EmployeeExaminationGraphIn>(Data.ToString());
                }

                // The graph action has its own input type, but its result is wrapped the same way:
                // status copied in plain form, whole result encrypted into Data.
                GraphResultObj = await EmployeeExaminationServiceClient.GetEmployeeExaminationGraph(EmployeeExaminationGraphObj);
                CommonDataOutObj.StatusCode = GraphResultObj.StatusCode;
                CommonDataOutObj.StatusMessage = GraphResultObj.StatusMessage;
                CommonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(GraphResultObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return CommonDataOutObj;
        }
    }
}
