/*
 * Provides HTTP POST endpoints that list assignment types, list survey templates for a type, and
 * save a survey-template assignment, all through AssignSurveyTemplateService. Each action reads
 * the raw JSON body, deserializes it into the request type, calls the service, and fills one
 * CommonDataOut. The list actions return 1 with encrypted JSON data, -103 for an empty or null
 * result, and -101 after a logged exception. The save action passes on the service's own status.
 */
#region NameSpaces
using System;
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
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Serilog;
#endregion

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 10 })]
    public class AssignSurveyTemplateController : ControllerBase
    {
        #region Variabes
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> _appSetting;
        #endregion
        #region  Constructor
        public AssignSurveyTemplateController(IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> appSetting)
        {
            _Configuration = configuration;
            _appSetting = appSetting;
            // Parses the OrgId header to pick the organisation's connection string before any
            // action runs. A missing or non-numeric header makes int.Parse throw during
            // construction.
            _strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }
        #endregion

        // A new service instance is created on every access, sharing the connection options and
        // app settings captured by the constructor.
        private AssignSurveyTemplateService _assignSurveyTemplate => new AssignSurveyTemplateService(_strConnectionString, _appSetting);

        #region HttpPost
        [HttpPost]
        public async Task<CommonDataOut> GetAssignTypeListDropdown()
        {
            // The response object is created before the try block so the catch block can fill in
            // -101 and the message and still return it.
            CommonDataOut commonDataOutObj = new();
            try
            {
                string objReq = null;
                // Reading to the end and disposing the reader consumes Request.Body, which cannot
                // be read again in this request.
                using (StreamReader reader = new(Request.Body))
                {
                    objReq = await reader.ReadToEndAsync();
                }
                var deserializeRequestObj = (AssignTypeList)JsonConvert.DeserializeObject(objReq.ToString(), typeof(AssignTypeList));
                var resultObject = await _assignSurveyTemplate.GetAssignTypeListDropdown(deserializeRequestObj);
                // The two checks together cover both a null result and an empty list. Either way
                // the response is -103 with Data cleared, so no encryption is attempted.
                if ((resultObject?.Count == 0) || (resultObject == null))
                {
                    commonDataOutObj.StatusCode = -103;
                    commonDataOutObj.StatusMessage = "No record found";
                    commonDataOutObj.Data = null;
                    return commonDataOutObj;
                }
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                // The list is serialized to JSON and encrypted only on success.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultObject));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -101;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetAssignHealthSurveyTemplateListByTypeId()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                string objReq = null;
                using (StreamReader reader = new(Request.Body))
                {
                    objReq = await reader.ReadToEndAsync();
                }
                var deserializeRequestObj = (AssignHealthSurveyTemplate)JsonConvert.DeserializeObject(objReq.ToString(), typeof(AssignHealthSurveyTemplate));
                var resultObject = await _assignSurveyTemplate.GetAssignHealthSurveyTemplateListByTypeId(deserializeRequestObj);
                // Uses the same empty-or-null rule as the type list: 0 items or null gives -103,
                // and 1 or more items gives 1 with encrypted data.
                if ((resultObject?.Count == 0) || (resultObject == null))
                {
                    commonDataOutObj.StatusCode = -103;
                    commonDataOutObj.StatusMessage = "No record found";
                    commonDataOutObj.Data = null;
                    return commonDataOutObj;
                }
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultObject));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -101;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> SaveAssignHealthSurveyTemplateMaster()
        {
            CommonDataOut commonDataOutObj = new();
            try
            {
                string objReq = null;
                using (StreamReader reader = new(Request.Body))
                {
                    objReq = await reader.ReadToEndAsync();
                }
                var deserializeRequestObj = (AssignHealthSurveyTemplate)JsonConvert.DeserializeObject(objReq.ToString(), typeof(AssignHealthSurveyTemplate));
                var resultObject = await _assignSurveyTemplate.SaveAssignHealthSurveyTemplateMaster(deserializeRequestObj);
                // Status code and message come straight from the service result's StatuCode and
                // StatusMessage, and Data is left unset. A null result throws here and becomes the
                // -101 response.
                commonDataOutObj.StatusCode = resultObject.StatuCode;
                commonDataOutObj.StatusMessage = resultObject.StatusMessage;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -101;
                commonDataOutObj.StatusMessage = "Something went wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        #endregion
    }
}
