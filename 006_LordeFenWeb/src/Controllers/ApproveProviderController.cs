/*
 * Exposes one POST-style action that changes a provider record's status. It reads a ProviderMaster
 * from the raw body, passes its Id, Status and Remark to ApproveProviderDB, and returns that
 * call's numeric result both as the encrypted Data and as the StatusCode, with its message text.
 * The connection string is chosen in the constructor from the OrgId request header alone.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routed as api/v1/ApproveProvider/ followed by the action name, with a Bearer token required
    /// and DecryptAPIRequest applied with the arguments 2, 4, 5, 10.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ApproveProviderController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;
        private readonly ICache Cache;

        public ApproveProviderController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, ICache cache)
        {
            _Configuration = configuration;
            // There is no session fallback here: the OrgId header must be present and numeric, or
            // int.Parse throws while the controller is being built.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            Cache = cache;
        }

        /// <summary>
        /// Each read creates a new ApproveProviderDB over the organisation's connection options.
        /// </summary>
        public ApproveProviderDB ApproveProviderDB => new ApproveProviderDB(strConnectionString);
        public CommonFunction commonFunction => new CommonFunction(strConnectionString, _Configuration);


        public async Task<CommonDataOut> ChangeStatusProviderMaster()
        {
            try
            {
                ProviderMaster objProviderMaster;

                // The reader is disposed once the body has been read, before the database call is
                // awaited.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestBody = await sr.ReadToEndAsync();
                    objProviderMaster = JsonConvert.DeserializeObject<ProviderMaster>(requestBody);
                }

                // An empty body deserializes to null, so reading Id throws and the action returns
                // the failure reply.
                var result = await ApproveProviderDB.ChangeStatusProviderMaster(objProviderMaster.Id, objProviderMaster.Status, objProviderMaster.Remark);
                // Item1 serves twice, as the encrypted payload and cast to int as StatusCode, so
                // the database result sets the status the client sees; Item2 becomes the message.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)), StatusCode = (int)result.Item1, StatusMessage = result.Item2 };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception has been logged; StatusCode 0 matches what the other
            // controllers send on failure, with a different message.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

       
    }


}
