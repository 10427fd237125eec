/*
 * Exposes three POST actions for examination templates, all behind bearer authentication and the
 * DecryptAPIRequest filter. Each action reads the raw request body as JSON, hands it to a
 * data-access object and wraps the outcome in a CommonDataOut whose Data is the JSON-serialized
 * result passed through Common.EncryptAPIData_unicode. The database settings come from the
 * signed-in user's OrgId when the controller is constructed, and both data-access properties build
 * new objects from those settings. Any exception inside an action is logged through Serilog and
 * returned as StatusCode 0 with a generic message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Serilog;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Action names come from the method names, so a request looks like
    /// api/v1/ExaminationCustomAll/BindParameterList.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Portal.Portal.Entity.DecryptAPIRequest(2,5,4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ExaminationCustomAllController : ControllerBase
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IOptions<Core.AppSettings> options;

        private readonly IConfiguration _Configuration;
        
        public ExaminationCustomAllController(IOptions<Core.ConnectionStrings> _strConnectionString, IOptions<Core.AppSettings> options,
        IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _Configuration = configuration;
            // The session's OrgId is read at construction, so a security session with a user
            // profile must exist before the controller is created. The stored settings come from
            // this per-organisation lookup, not from the injected connection-string options.
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile.OrgId,configuration);
            this.options = options;
        }

        /// <summary>
        /// Each read creates a new ExaminationCustomAllDB from the current settings, so each action
        /// call uses its own instance.
        /// </summary>
        public ExaminationCustomAllDB examinationCustomAllDB
        {
            get
            {
                return new ExaminationCustomAllDB(strConnectionString,options,_Configuration);
            }
        }

        public ExaminationDB examinationDB
        {
            get
            {
                return new ExaminationDB(strConnectionString, options);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> BindGeneralTemplates()
        {
            CommonDataOut commonDataOut;
            GeneralTemplateExamination objGeneralTemplateExamination = new GeneralTemplateExamination();
            try
            {
                // Disposing the StreamReader also disposes Request.Body, so the body can be read
                // only once per request.
                using (StreamReader sr = new StreamReader(Request.Body))
            {
                var inputStream = await sr.ReadToEndAsync();
                var json = inputStream;
                // An empty body makes Newtonsoft return null, which replaces the default instance
                // created above.
                objGeneralTemplateExamination = Newtonsoft.Json.JsonConvert.DeserializeObject<GeneralTemplateExamination>(json);
            }
            var ds = await examinationCustomAllDB.BindGeneralTemplates(objGeneralTemplateExamination);
            commonDataOut = new CommonDataOut()
            {
                Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)),
                StatusCode = 1,
                StatusMessage = "Success"
            };
            }
            catch (Exception ex)
            {
               Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> BindParameterList()
        {
            CommonDataOut commonDataOut;
            GeneralTemplateExamination objGeneralTemplateExamination = new GeneralTemplateExamination();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
            {
                var inputStream = await sr.ReadToEndAsync();
                var json = inputStream;
                objGeneralTemplateExamination = Newtonsoft.Json.JsonConvert.DeserializeObject<GeneralTemplateExamination>(json);
            }
            // Same read, deserialize and encrypt pipeline as BindGeneralTemplates, but it queries
            // the parameter list.
            var ds = await examinationCustomAllDB.BindParameterList(objGeneralTemplateExamination);
            commonDataOut = new CommonDataOut()
            {
                Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)),
                StatusCode = 1,
                StatusMessage = "Success"
            };
            }
            catch (Exception ex)
            {
               Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateGeneralTemplateExamination()
        {
            CommonDataOut commonDataOut;
            try
            {
                int ResultCode = 1;
                Dictionary<string, object> insertTemplateData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var inputStream = await sr.ReadToEndAsync();
                    var json = inputStream;
                    // Values come back as Newtonsoft primitives or tokens, which is why each field
                    // below goes through Convert. A missing key throws KeyNotFoundException, which
                    // ends in the catch block.
                    insertTemplateData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                }
                // For example, both "ExaminationId": 42 and "ExaminationId": "42" give 42L.
                long ExaminationId = Convert.ToInt64(insertTemplateData["ExaminationId"]);
                // The organisation is taken from the session, not from the request body.
                int OrgId = Convert.ToInt32(SessionHelper.SecuritySession.UserProfile.OrgId);
                int SourceTypeId = Convert.ToInt32(insertTemplateData["SourceTypeId"]);
                string str = Convert.ToString(insertTemplateData["str"]);

                // The call is synchronous and not awaited, so it runs on the request thread before
                // the response is built.
                examinationDB.CreateGeneralTemplateExamination(ExaminationId, SourceTypeId, OrgId, str);

                // ResultCode is still 1 here, so Data is the encrypted form of the JSON text 1 and
                // the response reads StatusCode 1, "Success".
                commonDataOut = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
               // The exception goes only to the log. The caller sees only the fixed retry message.
               Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

    }
}
