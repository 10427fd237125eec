/*
 * Serves two POST actions for pulmonary examination data. Each action reads the request body as
 * JSON, calls a data-access object built for the current request, and returns a CommonDataOut
 * whose Data is the result serialized to JSON and passed through EncryptAPIData_unicode. The
 * database connection is chosen per organisation from the OrgId request header when the controller
 * is constructed. Exceptions are logged and turned into a StatusCode 0 reply rather than rethrown.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using LordeFen.Core;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;
using System.Collections.Generic;
using Serilog;
using System.IO;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using Asp.Versioning;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;


namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ExaminationPulmonaryAllController : ControllerBase
    {
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> options;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ExaminationPulmonaryAllController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> options)
        {
            // The OrgId header must be present and parse as an integer, otherwise Int32.Parse
            // throws while the controller is being built, before any action runs.
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), configuration);
            this.configuration = configuration;
            this.options = options;
        }
        /// <summary>
        /// Every access creates a new ExaminationPulmonaryAllDB, so each action call works with a
        /// fresh instance carrying the organisation's connection strings.
        /// </summary>
        ExaminationPulmonaryAllDB _examinationPulmonaryAll => new ExaminationPulmonaryAllDB(strConnectionString, options, configuration);

        [HttpPost]
        public async Task<CommonDataOut> GetSettingForPulmonary()
        {
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    keyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // A missing ExaminationId key throws KeyNotFoundException and a non-numeric value
                // throws FormatException, so both end in the catch and the "Please try again"
                // reply.
                var ExaminationId = Convert.ToInt64(keyValuePairs["ExaminationId"]);

                var pulmonarySettings = await _examinationPulmonaryAll.GetSettingForPulmonary(ExaminationId);
                // Status depends only on the first table: zero rows gives StatusCode 0 and "No
                // record found!!!", yet Data still carries the encrypted result.
                return new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(pulmonarySettings)),
                    StatusCode = pulmonarySettings.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = pulmonarySettings.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Reached only after an exception, so Data is left unset here.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        [HttpPost]
        public async Task<CommonDataOut> SavePulmonaryResults()
        {
            Pulmonary pulmonary = new Pulmonary();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    pulmonary = JsonConvert.DeserializeObject<Pulmonary>(body);

                }
                var pulmonaryResults = await _examinationPulmonaryAll.SavePulmonaryResults(pulmonary);
                // Unlike GetSettingForPulmonary, StatusCode is 1 whenever the save call returns
                // without throwing, whatever it returns.
                return new CommonDataOut()
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(pulmonaryResults)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
