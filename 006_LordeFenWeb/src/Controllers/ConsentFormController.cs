/*
 * Serves an organization's consent form through one POST endpoint that needs no authentication.
 * The response is a CommonDataOut envelope whose Data holds encrypted JSON. The constructor picks
 * the tenant connection string once per request, and each read of _ConsentFormDB builds a fresh
 * ConsentFormDB on that string. The endpoint checks an organization setting first and queries the
 * form only when that setting is on.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ConsentFormController : ControllerBase
    {
        public int cOrgId = 0;
        public int cLocationId = 0;
        public int cStoreLocationId = 0;
        public long cUserId = 0;
        private readonly IConfiguration _configuration;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// The OrgId request header chooses the connection string only when no session profile
        /// exists. Whenever a profile is present, its OrgId is used instead, even if the header
        /// names another organization.
        /// </summary>
        public ConsentFormController(IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            this._configuration = configuration;

            if (httpContextAccessor.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                this.strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(httpContextAccessor.HttpContext.Request.Headers["OrgId"]), _configuration);
            }
            else
            {
                this.strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _configuration);
            }
        }

        public ConsentFormDB _ConsentFormDB
        {
            get
            {
                return new ConsentFormDB(this.strConnectionString);
            }
        }


        /// <summary>
        /// Anonymous callers are allowed, so no bearer token is needed to reach this action.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        public async Task<CommonDataOut> GetConsentForm()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {

                ConsentForm ConsentFormObj;
                // A malformed body makes JsonConvert throw, and an empty body yields null, which
                // fails on the OrgId read below; both cases end in the -1 response.
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    ConsentFormObj = JsonConvert.DeserializeObject<ConsentForm>(body);
                }

                LordeFen.Core.Helper helper = new LordeFen.Core.Helper(strConnectionString);
                // The switch is read for the OrgId in the body, not the one that chose the
                // connection string, with user id 0. A value Convert.ToBoolean cannot convert
                // throws and also ends in -1.
                Boolean IsConsentFormConfigurationActive = Convert.ToBoolean(helper.GetUserConfigurationValueDirect(ConsentFormObj.OrgId, Convert.ToInt64(0), "Security.IsActivateConsentForm", 0));
                
                // Outcomes are 1 for found, 3 for nothing returned, 0 for the setting off, and -1
                // for any exception.
                if (IsConsentFormConfigurationActive)
                {
                    ConsentForm ConsentForms = await _ConsentFormDB.GetConsentForm(ConsentFormObj);

                    if (ConsentForms != null)
                    {
                        commonDataOutObj.StatusCode = 1;
                        commonDataOutObj.StatusMessage = "Success";
                        // Only the found form is serialized and encrypted; every other outcome
                        // leaves Data unset.
                        commonDataOutObj.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ConsentForms));
                    }
                    else
                    {
                        commonDataOutObj.StatusCode = 3;
                        commonDataOutObj.StatusMessage = "No Record Found";
                    }
                    
                }
                else
                {
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "Configuration is off";
                }

            }
            catch (Exception ex)
            {
                // The exception is only logged, and the caller gets a fixed message.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";

                return commonDataOutObj;
            }

            return commonDataOutObj;
        }
    }
}
