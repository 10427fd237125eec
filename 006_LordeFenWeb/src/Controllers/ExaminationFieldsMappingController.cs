/*
 * Handles two authenticated POST actions that read a JSON body into an ExaminationFieldsMappingIn
 * and pass it to ExaminationFieldsMappingDB: one searches mappings and one saves fields. The
 * connection settings come from the OrgId header when it parses as an integer, and from the
 * signed-in user's profile otherwise. Each action builds a new data-access object over them.
 * Search returns the data layer's CommonDataOut as is, while save turns the integer it gets back
 * into a status.
 */
#region NameSpaces
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Administration.AdministrationDA;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using Asp.Versioning;
#endregion

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ExaminationFieldsMappingController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        public ExaminationFieldsMappingController(IOptions<ConnectionStrings> _strConnectionString,
                                                 IOptions<AppSettings> _appSettingsProperties,
           IHttpContextAccessor context,
            IConfiguration configuration)

        {
            _context = context;
            _Configuration = configuration;
            // Example: OrgId "12" selects organisation 12's settings, while a missing or
            // non-numeric header such as "abc" falls back to SecuritySession.UserProfile.OrgId,
            // which then needs a current user profile.
            this.strConnectionString = int.TryParse(_context.HttpContext.Request.Headers["OrgId"], out int orgId)
                ? Common.GetConnectionStringByOrgId(orgId, _Configuration)
                : Common.GetConnectionStringByOrgId(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// A new ExaminationFieldsMappingDB is created on each read, carrying the connection
        /// settings, app settings, HTTP context accessor and configuration.
        /// </summary>
        private ExaminationFieldsMappingDB ExaminationFieldsMappingDBObj => new ExaminationFieldsMappingDB(strConnectionString, appSettingsProperties, _context, _Configuration);

        #region SearchExaminationFieldsMapping
        /// <summary>
        /// SearchExaminationFieldsMapping
        /// </summary>
        [HttpPost]
        [ActionName("SearchExaminationFieldsMapping")]
        public async Task<CommonDataOut> SearchExaminationFieldsMapping()
        {

            // Created before the try so the catch can fill in a failure status when the data layer
            // throws before returning its own object.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ExaminationFieldsMappingIn _ExaminationFieldsMappingIn = new ExaminationFieldsMappingIn();
            try
            {

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    _ExaminationFieldsMappingIn = JsonConvert.DeserializeObject<ExaminationFieldsMappingIn>(body.ToString());
                }

                // The data layer's result, including its Data and status, is returned untouched;
                // no Common.EncryptAPIData_unicode call is made at this level.
                commonDataOutObj = await ExaminationFieldsMappingDBObj.SearchExaminationFieldsMapping(_ExaminationFieldsMappingIn);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Failure here is status -1, unlike the 0 returned by SaveExaminationFields.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOutObj;
        }
        #endregion

        #region SaveExaminationFields
        /// <summary>
        /// Save Examination Fields
        /// </summary>
        [HttpPost]
        [ActionName("SaveExaminationFields")]
        public async Task<CommonDataOut> SaveExaminationFields()
        {
            try
            {
                ExaminationFieldsMappingIn _ExaminationFieldsMappingModelIn;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    _ExaminationFieldsMappingModelIn = JsonConvert.DeserializeObject<ExaminationFieldsMappingIn>(content.ToString());
                }
                var outPut = await ExaminationFieldsMappingDBObj.SaveExaminationFields(_ExaminationFieldsMappingModelIn);
                int _output = outPut;

                // Only a positive count is success: for 3, Data holds the serialized "3" with
                // status 1, while 0 or a negative value falls through to the status 0 response
                // below, the same one an exception produces.
                if (_output > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_output)),
                        StatusCode = 1,
                        StatusMessage = "Success"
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
        #endregion
    }
}
