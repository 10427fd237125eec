/*
 * Serves entity head details to callers that present a Bearer token. The constructor picks the
 * organisation's connection settings from the OrgId request header. The action builds a service on
 * those settings, deserializes the body into an EntityHeadIn and queries through the service. It
 * copies the service's status into a CommonDataOut and attaches the whole result, serialized and
 * encrypted, as Data.
 */
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest()]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class EntityHeadController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public readonly IConfiguration _Configuration;

        public EntityHeadController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            _Configuration = configuration;
            // The OrgId header must be present and numeric, since int.Parse throws while the
            // controller is being constructed, before any action runs.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);

        }

        /// <summary>
        /// Each access creates a new service bound to the connection settings chosen in the
        /// constructor.
        /// </summary>
        private EntityHeadService EntityHeadServiceClient
        {
            get
            {
                return new EntityHeadService(strConnectionString);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> EntityHead()
        {
            EntityHeadIn DataObject = new EntityHeadIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            EntityHeadList _EntityHeadListClient = new EntityHeadList();
            try
            {
                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    var postDataJson = body;
                    DataObject = JsonConvert.DeserializeObject<EntityHeadIn>(postDataJson.ToString());
                }

                _EntityHeadListClient = await this.EntityHeadServiceClient.EntityHeadDetailGet(DataObject);
                commonDataOutObj.StatusCode = _EntityHeadListClient.StatusCode;
                commonDataOutObj.StatusMessage = _EntityHeadListClient.StatusMessage;
                // The full list object, including its own status fields, is serialized before
                // encryption, so the payload repeats the StatusCode and StatusMessage set just
                // above.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_EntityHeadListClient));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On an exception the pre-built object comes back with whatever defaults CommonDataOut
            // has, because nothing has been assigned to it yet.
            return commonDataOutObj;
        }

    }
}
