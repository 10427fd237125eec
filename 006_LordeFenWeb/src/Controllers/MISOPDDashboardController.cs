/*
 * Serves a set of dashboard report endpoints that all follow one path: read the raw JSON request
 * body, deserialize it into an input type, pass it to a MISOPDDashboardService, then wrap the
 * result in a CommonDataOut envelope. The service is built on every access from a connection
 * string that the constructor picks per request from the OrgId header, so each action queries the
 * database chosen for that organisation. Most reports come in pairs: a list action and an Html
 * action, each with its own input and output types and its own service method. Any exception
 * inside an action is logged and an envelope holding only the fields set so far is returned.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;
namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The [action] route token makes each public method name the last URL segment, for example
    /// api/v1/MISOPDDashboard/MISOPDExpenseDetailList. The class-level attributes apply to every
    /// action: Bearer authentication is required and DecryptAPIRequest runs with the arguments
    /// shown.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class MISOPDDashboardController : ControllerBase
    {
        //Strings
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Keeps the configuration that the constructor passes to Common.GetConnectionStringByOrgId
        /// when it resolves the organisation's connection string.
        /// </summary>
        public readonly IConfiguration _Configuration;
        /// <summary>
        /// ASP.NET Core builds a controller for each request, so the OrgId header of the current
        /// request decides which connection string every action on this instance uses.
        /// </summary>
        public MISOPDDashboardController(IOptions<ConnectionStrings> _strConnectionString, IConfiguration Configuration, IHttpContextAccessor context)
        {
            _Configuration = Configuration;
            // int.Parse runs outside any action's try/catch. A missing, empty or non-numeric OrgId
            // header therefore throws while the controller is being built, and no action runs. For
            // a header of "3", the organisation id 3 is passed to the lookup.
            this.strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }
        /// <summary>
        /// Creates a new service on every get. Each action reads the property once, so each call
        /// gets a service bound to this request's connection string.
        /// </summary>
        private MISOPDDashboardService MISOPDDashboardServiceClient
        {
            get
            {
                return new MISOPDDashboardService(strConnectionString);
            }
        }

        /// <summary>
        /// Returns the report rows for the request's filter. The response also carries the status
        /// of the service call and the full output, encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDStoreLocationDropDownList()
        {
            // Created before the try block so there is always something to return. If anything
            // fails, StatusCode, StatusMessage and Data keep whatever CommonDataOut's defaults
            // are.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            // These starting objects are replaced by the deserialized input and by the service
            // result before they are read. On the failure path they are never returned.
            MISOPDStoreLocationDropDownIn input = new MISOPDStoreLocationDropDownIn();
            MISOPDStoreLocationDropDownList output = new MISOPDStoreLocationDropDownList();
            try
            {
                string contents;
                // The body is read once as text. Disposing the reader also disposes Request.Body,
                // so nothing later in the request can read the body again.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    // Newtonsoft returns null for an empty body, and that null is passed to the
                    // service as it is. Malformed JSON throws here and ends up in the catch block.
                    input = JsonConvert.DeserializeObject<MISOPDStoreLocationDropDownIn>(contents);
                }
                // This is the only database work in the action. The service decides the StatusCode
                // and StatusMessage that get copied below.
                output = await MISOPDDashboardServiceClient.MISOPDStoreLocationDropDownList(input);
                // The status is copied to the envelope in clear text so callers can check the
                // outcome without decrypting Data. The same values are also inside the encrypted
                // payload.
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                // The whole output object, status fields included, is serialized to JSON and then
                // passed through Common.EncryptAPIData_unicode. Clients must reverse that step to
                // read the rows.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                // The exception is only logged. If the service call fails, all three envelope
                // fields stay at their defaults. If serialization or encryption fails, StatusCode
                // and StatusMessage are already set but Data is not.
                Log.Error(ex, ex.Message);
            }
            // Because a plain object is returned, ASP.NET Core answers with HTTP 200 even after an
            // exception. Callers must judge success from StatusCode in the body.
            return commonDataOutObj;
        }
        /// <summary>
        /// Same read, call, wrap and encrypt steps as the action above, using ExpenseDetailIn and
        /// ExpenseDetailList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDExpenseDetailList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ExpenseDetailIn input = new ExpenseDetailIn();
            ExpenseDetailList output = new ExpenseDetailList();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<ExpenseDetailIn>(contents);
                }
                // The service's list result supplies both the envelope status and the encrypted
                // payload.
                output = await MISOPDDashboardServiceClient.MISOPDExpenseDetailList(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// The Html counterpart of the expense detail list. It takes its own ExpenseDetailHtmlIn
        /// and calls a separate service method, so the JSON body shape differs from the list
        /// action's.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDExpenseDetailListHtml()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ExpenseDetailHtmlIn input = new ExpenseDetailHtmlIn();
            ExpenseDetailHtmlOut output = new ExpenseDetailHtmlOut();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<ExpenseDetailHtmlIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDExpenseDetailListHtml(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Count detail report. The steps match the other actions, and a null or malformed body is
        /// handled the same way.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDCountDetailList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            OPDCountDetailIn input = new OPDCountDetailIn();
            OPDCountDetailList output = new OPDCountDetailList();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<OPDCountDetailIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDCountDetailList(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Html form of the count detail report, using OPDCountDetailHtmlIn and
        /// OPDCountDetailHtmlOut. The encrypted Data field holds the serialized
        /// OPDCountDetailHtmlOut.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDCountDetailListHtml()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            OPDCountDetailHtmlIn input = new OPDCountDetailHtmlIn();
            OPDCountDetailHtmlOut output = new OPDCountDetailHtmlOut();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<OPDCountDetailHtmlIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDCountDetailListHtml(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Employee type report. It returns the service's MISOPDEmployeeTypeList with status copied
        /// out and the full object encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDEmployeeTypeList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            MISOPDEmployeeTypeIn input = new MISOPDEmployeeTypeIn();
            MISOPDEmployeeTypeList output = new MISOPDEmployeeTypeList();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<MISOPDEmployeeTypeIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDEmployeeTypeList(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Html form of the employee type report. Its input and output types carry no MISOPD
        /// prefix, unlike the list action's types.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDEmployeeTypeListHtml()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            EmployeeTypeListHtmlIn input = new EmployeeTypeListHtmlIn();
            EmployeeTypeListHtmlOut output = new EmployeeTypeListHtmlOut();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<EmployeeTypeListHtmlIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDEmployeeTypeListHtml(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Visit purpose counts. The URL segment is MISOPDVisitPurposeCountList, which matches the
        /// service method name.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDVisitPurposeCountList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            MISOPDVisitPurposeIn input = new MISOPDVisitPurposeIn();
            MISOPDVisitPurposeList output = new MISOPDVisitPurposeList();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<MISOPDVisitPurposeIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDVisitPurposeCountList(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Html form of the visit purpose counts. It calls MISOPDVisitPurposeCountListHtml on the
        /// service with a MISOPDVisitPurposeHtmlIn body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDVisitPurposeCountListHtml()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            MISOPDVisitPurposeHtmlIn input = new MISOPDVisitPurposeHtmlIn();
            MISOPDVisitPurposeHtmlOut output = new MISOPDVisitPurposeHtmlOut();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<MISOPDVisitPurposeHtmlIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDVisitPurposeCountListHtml(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// The URL segment is MISOPDHealthConnectCountList, but the service method called is
        /// MISOPDHealthConnectList. Searching for one name will not find the other.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDHealthConnectCountList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            MISOPDHealthConnectIn input = new MISOPDHealthConnectIn();
            MISOPDHealthConnectList output = new MISOPDHealthConnectList();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<MISOPDHealthConnectIn>(contents);
                }
                // Same name difference as the action itself: the service method has no Count in
                // its name.
                output = await MISOPDDashboardServiceClient.MISOPDHealthConnectList(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Html form of the HealthConnect counts. The route ends in
        /// MISOPDHealthConnectCountListHtml, and it calls the service's
        /// MISOPDHealthConnectListHtml.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDHealthConnectCountListHtml()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            MISOPDHealthConnectHtmlIn input = new MISOPDHealthConnectHtmlIn();
            MISOPDHealthConnectHtmlOut output = new MISOPDHealthConnectHtmlOut();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<MISOPDHealthConnectHtmlIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDHealthConnectListHtml(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Disease system report, following the same read, call and encrypt sequence with
        /// MISOPDDiseaseSystemIn and MISOPDDiseaseSystemList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDDiseaseSystemList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            MISOPDDiseaseSystemIn input = new MISOPDDiseaseSystemIn();
            MISOPDDiseaseSystemList output = new MISOPDDiseaseSystemList();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<MISOPDDiseaseSystemIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDDiseaseSystemList(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Html form of the disease system report, using MISOPDDiseaseSystemHtmlIn and
        /// MISOPDDiseaseSystemHtmlOut.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDDiseaseSystemListHtml()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            MISOPDDiseaseSystemHtmlIn input = new MISOPDDiseaseSystemHtmlIn();
            MISOPDDiseaseSystemHtmlOut output = new MISOPDDiseaseSystemHtmlOut();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<MISOPDDiseaseSystemHtmlIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDDiseaseSystemListHtml(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Disease analysis list. Its body is deserialized into MISOPDDiseaseAnalysisIn.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDDiseaseAnalysisList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            MISOPDDiseaseAnalysisIn input = new MISOPDDiseaseAnalysisIn();
            // Unlike the other actions, output has no initial value. The compiler allows this
            // because output is only read inside the try block, after the await has assigned it.
            MISOPDDiseaseAnalysisList output;
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<MISOPDDiseaseAnalysisIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDDiseaseAnalysisList(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Shares its input and output types with MISOPDDiseaseAnalysisListHtml but calls the
        /// service's MISOPDDiseaseAnalysisListHtml1. The same JSON body can be posted to either
        /// route, and the two routes reach different service methods.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDDiseaseAnalysisListHtml1()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            MISOPDDiseaseAnalysisHtmlIn input = new MISOPDDiseaseAnalysisHtmlIn();
            MISOPDDiseaseAnalysisHtmlOut output = new MISOPDDiseaseAnalysisHtmlOut();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<MISOPDDiseaseAnalysisHtmlIn>(contents);
                }
                // The two Html routes differ only in this call. Any difference between their
                // results comes from the service.
                output = await MISOPDDashboardServiceClient.MISOPDDiseaseAnalysisListHtml1(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Second Html route for disease analysis. It calls the service's
        /// MISOPDDiseaseAnalysisListHtml and wraps the result exactly as
        /// MISOPDDiseaseAnalysisListHtml1 does.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MISOPDDiseaseAnalysisListHtml()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            MISOPDDiseaseAnalysisHtmlIn input = new MISOPDDiseaseAnalysisHtmlIn();
            MISOPDDiseaseAnalysisHtmlOut output = new MISOPDDiseaseAnalysisHtmlOut();
            try
            {
                string contents;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    contents = await reader.ReadToEndAsync();
                    input = JsonConvert.DeserializeObject<MISOPDDiseaseAnalysisHtmlIn>(contents);
                }
                output = await MISOPDDashboardServiceClient.MISOPDDiseaseAnalysisListHtml(input);
                commonDataOutObj.StatusCode = output.StatusCode;
                commonDataOutObj.StatusMessage = output.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // As in every action, a failure still returns this envelope with HTTP 200. Only its
            // StatusCode, and the presence of Data, show the outcome.
            return commonDataOutObj;
        }
    }
}
