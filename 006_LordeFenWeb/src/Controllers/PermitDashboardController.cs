/*
 * Exposes versioned, bearer-authenticated POST endpoints for the permit dashboard: chart data,
 * signature documents, status changes and a permit request count. The constructor picks one
 * organisation's connection options per request. Each endpoint then gets a fresh PermitDashboardDA
 * over those options through the permitDashboardDA property. Three endpoints read the raw body,
 * deserialize it with Newtonsoft.Json and check required ids, then return a CommonDataOut whose
 * Data is the JSON result passed through Common.EncryptAPIData_unicode. For these three, rejected
 * input and caught exceptions end in the same StatusCode 0 "Please try again" reply, while
 * PermitRequestCount binds its body and returns a plain JSON string.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using static LordeFen.Core.Business.Safety.PermitBE.PermitDashboard;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.PermitDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PermitDashboardController : ControllerBase
    {
        /// <summary>
        /// Set once by the constructor from the organisation it selects; every data-access object
        /// built by the properties below reads its connection from here.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Gets PermitDashboardDA
        /// </summary>
        public PermitDashboardDA permitDashboardDA { get => new(strConnectionString); }
        /// <summary>
        /// Also built anew on every access, from the resolved connection options and the
        /// configuration.
        /// </summary>
        public CommonFunction commonFunction { get => new CommonFunction(strConnectionString, _Configuration); }
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Chooses the organisation in this order: the OrgId header when there is no session
        /// profile, then the session profile's OrgId, then Startup.DefaultOrgId. The header must
        /// hold an integer string, because int.Parse throws on anything else and the controller is
        /// then not created.
        /// </summary>
        public PermitDashboardController(
                                           IOptions<ConnectionStrings> _strConnectionString,
          IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            _Configuration = configuration;
            if (httpContextAccessor.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(httpContextAccessor.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else if (SecuritySession.UserProfile != null)
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            else
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(Convert.ToInt32(Startup.DefaultOrgId),_Configuration);
            }
        }
        [HttpPost]
        public async Task<CommonDataOut> GetChartDetails()
        {
            try
            {
                PermitDashboardIn permitDashboardIn;

                // The body is read by hand rather than model-bound. JsonConvert returns null for
                // an empty body, and the id check below then throws into the catch.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string request = await sr.ReadToEndAsync();
                    permitDashboardIn = JsonConvert.DeserializeObject<PermitDashboardIn>(request);
                }
                // All three ids must be positive. If any is zero or negative the query is skipped
                // and the method falls through to the generic failure reply.
                if (permitDashboardIn.UserSourceId > 0 && permitDashboardIn.StoreLocationId > 0 && permitDashboardIn.OrgId > 0)
                {
                    DataSet result = await permitDashboardDA.GetChartDetails(permitDashboardIn);
                    // The whole DataSet, with every table, is serialized before encryption. A
                    // DataSet with no tables makes Tables[0] throw, which the catch turns into the
                    // failure reply.
                    return new CommonDataOut
                    {
                        Data = (result.Tables[0] != null) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null,
                        StatusCode = (result.Tables[0] != null) ? 1 : 0,
                        StatusMessage = (result.Tables[0] != null) ? "Success" : "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Shared exit for failed validation and for caught exceptions, so a caller cannot tell
            // them apart by status or message.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetSignatureDocuments()
        {
            try
            {
                SignatureDocumentsIn signatureDocumentsIn;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string request = await sr.ReadToEndAsync();
                    signatureDocumentsIn = JsonConvert.DeserializeObject<SignatureDocumentsIn>(request);
                }
                // EmployeeCode only has to be non-null, so an empty string passes. The three ids
                // must be positive.
                if (signatureDocumentsIn.OrgId > 0 && signatureDocumentsIn.LocationId > 0 && signatureDocumentsIn.EmployeeCode != null && signatureDocumentsIn.StoreLocationId > 0)
                {
                    SignatureDocumentOut result = await permitDashboardDA.GetSignatureDocuments(signatureDocumentsIn);
                    // A null result still leaves through this branch with Data null, StatusCode 0
                    // and "No record found!!!", rather than the retry message.
                    return new CommonDataOut
                    {
                        Data = (result != null) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null,
                        StatusCode = (result != null) ? 1 : 0,
                        StatusMessage = (result != null) ? "Success" : "No record found!!!"
                    };
                }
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
        [HttpPost]
        public async Task<CommonDataOut> StatusChange()
        {
            // This instance is replaced by the deserialized one, which is null for an empty body;
            // the check below then throws into the catch.
            StatusChangeIn statusChangeIn = new StatusChangeIn();
            try
            {

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestData = await reader.ReadToEndAsync();
                    statusChangeIn = JsonConvert.DeserializeObject<StatusChangeIn>(requestData.ToString());
                }
                // UserId must be positive, while UserSourceId and Status are only checked for
                // null.
                if (statusChangeIn.UserId > 0 && statusChangeIn.UserSourceId != null && statusChangeIn.Status != null)
                {
                    long result = await permitDashboardDA.StatusChange(statusChangeIn);
                    // The long from StatusChange is encrypted into Data even when it is 0. Only
                    // StatusCode and the message mark the outcome: 3 gives StatusCode 1 and
                    // "Success", 0 gives StatusCode 0 and "No record found!!!".
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                        StatusCode = (result > 0) ? 1 : 0,
                        StatusMessage = (result > 0) ? "Success" : "No record found!!!"
                    };
                }                  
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
        /// <summary>
        /// Unlike the other endpoints, the body is model-bound and the reply is an unencrypted JSON
        /// string with camel-case keys. A non-empty result other than "0" gives statusCode 1 with
        /// the value in data, and "0" gives statusCode 0 but still carries data. Null or empty
        /// gives statusCode 0 without data, and an exception gives statusCode -1.
        /// </summary>
        [HttpPost]
        public async Task<string> PermitRequestCount([FromBody] PermitDashboardIn permitDashboardIn)
        {
            try
            {
                string result = await permitDashboardDA.OnGetPermitRequestCount(permitDashboardIn);
                if (!string.IsNullOrEmpty(result))
                {
                    var response = new { data = result, statusCode = (result != "0") ? 1 : 0, statusMessage = (result != "0") ? "Success" : "No record found!!!" };
                    return JsonConvert.SerializeObject(response);
                }
                else
                {
                    var response = new { statusCode = 0, statusMessage = "No record found!!!" };
                    return JsonConvert.SerializeObject(response);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                var response = new { statusCode = -1, statusMessage = "Internal server error" };
                return JsonConvert.SerializeObject(response);
            }
        }
    }
}
