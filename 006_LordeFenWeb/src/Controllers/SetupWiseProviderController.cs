/*
 * Serves POST endpoints for group-wise provider setup: saving and listing setup rows, resending a
 * provider's mail, and loading provider, round-group and sub-location data. Each action reads the
 * JSON request body, calls a new ProviderSetupWiseDB built from the organisation connection
 * string, app settings, the HTTP context accessor and configuration, and wraps the result in
 * CommonDataOut. Results travel in Data as JSON encrypted by Common.EncryptAPIData_unicode, with
 * StatusCode 1 for success, 3 for an empty list and 0 for failure. Exceptions are logged and
 * turned into status 0 with "Please try again", so the client never sees the exception itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class SetupWiseProviderController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// The OrgId header picks the connection string through Common.GetConnectionStringByOrgId,
        /// and a missing or non-numeric header makes Int32.Parse throw while the controller is
        /// being created.
        /// </summary>
        public SetupWiseProviderController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            strConnectionString = Common.GetConnectionStringByOrgId(Int32.Parse((_context.HttpContext.Request.Headers["OrgId"])),_Configuration!);
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// This is built anew on every access, so each action works with its own
        /// ProviderSetupWiseDB and nothing carries over between calls.
        /// </summary>
        private ProviderSetupWiseDB _CommonProviderDB
        {
            get { return new ProviderSetupWiseDB(strConnectionString, appSettingsProperties, _context,_Configuration!); }
        }
        private MISExaminationDashboardService MISExaminationDashboardServiceClient
        {
            get
            {
                return new MISExaminationDashboardService(strConnectionString!);
            }
        }


        [HttpPost]
        public async Task<CommonDataOut> CreateProviderSetupGroupwise()
        {
            try
            {
                SetupGroupWiseProvider providerDetail = new SetupGroupWiseProvider();
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var req = body;
                    providerDetail = JsonConvert.DeserializeObject<SetupGroupWiseProvider>(req.ToString());
                }


                // Only a positive result counts as saved; zero or a negative value falls through
                // to the generic status 0 reply below, the same reply an exception produces.
                int objResponse = await _CommonProviderDB.AddProviderSetupGroupWise(providerDetail);
                if (objResponse > 0)
                {
                    // Data holds the encrypted number itself, for example "5" for a returned 5,
                    // rather than the saved object.
                    return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResponse)), StatusCode = 1, StatusMessage = "Success" };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> ResendMail()
        {
            try
            {
                ProviderMaster providerMaster = new ProviderMaster();
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var req = body;
                    providerMaster = JsonConvert.DeserializeObject<ProviderMaster>(req.ToString());
                }
                List<ProviderMaster> providerDetails = new List<ProviderMaster>();
                // A ProviderId of zero or less is refused before any database call, and the reply
                // is an encrypted -1 with status 0.
                if (providerMaster.ProviderId > 0)
                {
                    // ReSendEmail takes a list, so the single provider from the body is wrapped in
                    // one. The organisation id passed along comes from the body's OrgId, not from
                    // the header that chose the connection string.
                    providerDetails.Add(providerMaster);
                    long objResponse = await _CommonProviderDB.ReSendEmail(providerDetails,providerMaster.OrgId);
                    // A positive count means the mail went out, so Data is the encrypted count
                    // with status 1; otherwise Data is null and the status is 0 with a mail error
                    // message.
                    return new CommonDataOut { Data = objResponse > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objResponse)) : null, StatusCode = objResponse > 0 ? 1 : 0, StatusMessage = objResponse > 0 ? "Success" : "Error in sending Mail" };
                }
                else
                {
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-1)), StatusCode =0, StatusMessage = "Not a valid provider" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetProviderSetupGroupwise()
        {

            CommonDataOut CommonDataOutObj = new CommonDataOut();
            List<SetupGroupWiseProvider> lstObjResponse = new List<SetupGroupWiseProvider>();
            try
            {
                SetupGroupWiseProvider providerDetail = new SetupGroupWiseProvider();
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var req = body;
                    providerDetail = JsonConvert.DeserializeObject<SetupGroupWiseProvider>(req.ToString());
                }

                // If the database layer returns null, reading Count throws, the catch logs it and
                // the client gets status 0 instead of 3.
                List<SetupGroupWiseProvider> objResponse = await _CommonProviderDB.GetProviderSetupGroupWise(providerDetail);
                lstObjResponse = objResponse;


                // An empty list is not treated as an error: it returns status 3, "No Record Found"
                // and null Data, so clients can tell no data apart from a failure.
                return new CommonDataOut { Data = lstObjResponse.Count > 0 ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstObjResponse)) : null, StatusCode = lstObjResponse.Count > 0 ? 1 : 3, StatusMessage = lstObjResponse.Count > 0 ? "Success" : "No Record Found" };



            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };



        }

        [HttpPost]
        public async Task<CommonDataOut> LoadProviderMaster()
        {
            try
            {
                SetupGroupWiseProvider providerDetail = new SetupGroupWiseProvider();
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var req = body;
                    providerDetail = JsonConvert.DeserializeObject<SetupGroupWiseProvider>(req.ToString());
                }

                DataSet objResponse = await _CommonProviderDB.LoadProviderMaster(providerDetail);
                DataSet dsResponse = objResponse!;
                // The whole DataSet, with all its tables, is serialized only when
                // Common.CheckDsIsNull returns true; when it returns false, the action gives the
                // same status 0 reply as an exception.
                if (Common.CheckDsIsNull(dsResponse))
                {
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResponse)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadRoundGroupMaster()
        {
            try
            {
                SetupGroupWiseProvider providerDetail = new SetupGroupWiseProvider();
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    var req = body;
                    providerDetail = JsonConvert.DeserializeObject<SetupGroupWiseProvider>(req.ToString());
                }

                // This follows the same pattern as LoadProviderMaster, with the parsed body passed
                // unchanged to LoadRoundGroupMaster.
                DataSet objResponse = await _CommonProviderDB.LoadRoundGroupMaster(providerDetail);
                DataSet dsResponse = objResponse!;
                if (Common.CheckDsIsNull(dsResponse))
                {
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResponse)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// This action takes no request body and has no HTTP method attribute, so under attribute
        /// routing it answers any method at its action route. The sub-location DataSet is returned
        /// under the same CheckDsIsNull rule as the other loaders.
        /// </summary>
        public async Task<CommonDataOut> LoadSubLocationMaster()
        {
            try
            {
                DataSet objResponse = await _CommonProviderDB.GetSubLocationList();
                DataSet dsResponse = objResponse!;
                if (Common.CheckDsIsNull(dsResponse))
                {
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsResponse)), StatusCode = 1, StatusMessage = "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
