/*
 * Exposes diet consultation operations as versioned, bearer-authenticated POST actions. Each
 * action reads the raw request body as JSON into a DietConsultation (or DietPlan), calls the
 * same-named or matching method on a DietConsultationDB, and wraps the result in a CommonDataOut.
 * Data holds the result serialized to JSON and then passed through Common.EncryptAPIData_unicode.
 * StatusCode and StatusMessage are chosen from the shape or value of the result. Any exception
 * thrown inside an action is logged through Serilog and turned into a generic Info response.
 * Nothing is shared between requests beyond the injected services, and DBObj builds a new store
 * object on each access.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.DietPlannerDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using System.Data;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// With version 1.0 the route template yields URLs such as
    /// api/v1.0/DietConsultation/GetDietPlanList, one per action method name.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class DietConsultationController : ControllerBase
    {
        /// <summary>
        /// The connection strings, configuration and app settings are handed to every
        /// DietConsultationDB the DBObj property builds.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> _strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IOptions<Core.AppSettings> appSettings;
        /// <summary>
        /// The host environment and context accessor are public fields assigned only in the
        /// constructor and read in MailUploadedPDF.
        /// </summary>
        public IWebHostEnvironment Environment;
        public IHttpContextAccessor _context;
        public DietConsultationController(IOptions<Core.ConnectionStrings> strConnectionString, IConfiguration configuration, IOptions<Core.AppSettings> _appSettings, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment _env)
        {
            _strConnectionString = strConnectionString;
            this.configuration = configuration;
            appSettings = _appSettings;
            _context = httpContextAccessor;
            Environment = _env;
        }
        /// <summary>
        /// Expression-bodied property, so every read creates a fresh DietConsultationDB.
        /// MailUploadedPDF reads it twice and so may work with two separate instances.
        /// </summary>
        private DietConsultationDB DBObj => new DietConsultationDB(_strConnectionString, this.configuration, this.appSettings);
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateDietConsultation()
        {
            CommonDataOut responseStatus = new CommonDataOut();
            try
            {
                string s;
                // The body is read as raw text instead of being model-bound, so its JSON must
                // match the target type's property names. Disposing the reader also closes the
                // request body, so it cannot be read a second time.
                using (var sr = new StreamReader(Request.Body))
                    s = await sr.ReadToEndAsync();
                // An empty body deserializes to null. Any later member access on input then
                // throws, and the catch block below handles it.
                var input = JsonConvert.DeserializeObject<DietConsultation>(s.ToString());
                int statusCode = 0;
                string statusMessage = string.Empty;
                var outputdynamic = await DBObj.CreateorUpdateDietConsultation(input);
                int output = outputdynamic;
                // A positive store result means the write succeeded. input.Id picks the wording:
                // Id 0 with result 15 gives "Saved Successfully", while Id 7 gives "Updated
                // Successfully".
                if (output > 0)
                {
                    if (input.Id <= 0)
                        statusMessage = "Saved Successfully";
                    else
                        statusMessage = "Updated Successfully";
                    statusCode = (int)StatusType.Success;
                }
                else if (output == (int)EntityError.NoMatch)
                {
                    statusCode = (int)StatusType.Warning;
                    statusMessage = "No record found!!!";
                }
                else if (output == (int)EntityError.DuplicateTitle)
                {
                    statusCode = (int)StatusType.Error;
                    statusMessage = "Title already exist";
                }
                else
                {
                    if (input.Id <= 0)
                        statusMessage = "Error in Saving";
                    else
                        statusMessage = "Error in Updation";
                    statusCode = (int)StatusType.Info;
                }
                // Data is filled only for a positive result. For example, 15 serializes to the
                // JSON text 15 before encryption; other outcomes send null Data.
                responseStatus = new CommonDataOut
                {
                    Data = output > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output)) : null,
                    StatusCode = statusCode,
                    StatusMessage = statusMessage
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // responseStatus was created before the try, so only the two status fields are set
                // here and Data keeps its default.
                responseStatus.StatusCode = (int)StatusType.Info;
                responseStatus.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return responseStatus;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetViewDietConsultationListHTML()
        {
            CommonDataOut responseStatus;
            try
            {
                string s;
                using (var sr = new StreamReader(Request.Body))
                    s = await sr.ReadToEndAsync();
                var input = JsonConvert.DeserializeObject<DietConsultation>(s.ToString());

                // The store returns a DataSet, which Newtonsoft serializes as an object whose
                // properties are its tables, each an array of row objects.
                var outputdynamic = await DBObj.GetViewDietConsultationListHTML(input);
                DataSet Output = outputdynamic;

                responseStatus = new CommonDataOut
                {
                    Data = Common.CheckDsIsNull(Output) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)) : null,
                    StatusCode = Common.CheckDsIsNull(Output) ? (int)StatusType.Success : (int)StatusType.Warning,
                    StatusMessage = Common.CheckDsIsNull(Output) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseStatus = new CommonDataOut
                {
                    StatusCode = (int)StatusType.Info,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return responseStatus;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetDietConsultationListOrDetail()
        {
            CommonDataOut responseStatus;
            try
            {
                string s;
                using (var sr = new StreamReader(Request.Body))
                    s = await sr.ReadToEndAsync();
                var input = JsonConvert.DeserializeObject<DietConsultation>(s.ToString());

                // The store method used here is GetDietConsultationById; the action's name and the
                // store method's name differ.
                var outputdynamic = await DBObj.GetDietConsultationById(input);
                List<DietConsultation> Output = outputdynamic;

                responseStatus = new CommonDataOut
                {
                    Data = Output != null && Output.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)) : null,
                    StatusCode = Output != null && Output.Count > 0 ? (int)StatusType.Success : (int)StatusType.Warning,
                    StatusMessage = Output != null && Output.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseStatus = new CommonDataOut
                {
                    StatusCode = (int)StatusType.Info,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return responseStatus;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetDietConsultationSearchListOrDetail()
        {
            CommonDataOut responseStatus;
            try
            {
                string s;
                using (var sr = new StreamReader(Request.Body))
                    s = await sr.ReadToEndAsync();
                var input = JsonConvert.DeserializeObject<DietConsultation>(s.ToString());

                var outputdynamic = await DBObj.GetDietConsultationSearchListOrDetail(input);
                List<DietConsultation> Output = outputdynamic;

                responseStatus = new CommonDataOut
                {
                    Data = Output != null && Output.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Output)) : null,
                    StatusCode = Output != null && Output.Count > 0 ? (int)StatusType.Success : (int)StatusType.Warning,
                    StatusMessage = Output != null && Output.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseStatus = new CommonDataOut
                {
                    StatusCode = (int)StatusType.Info,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return responseStatus;
        }


        [HttpPost]
        public async Task<CommonDataOut> GetDietPlanList()
        {

            CommonDataOut responseStatus;
            // The empty list assigned here is always replaced by the store result before it is
            // read.
            List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<string, string>> objData = new();
            try
            {
                string s;
                using (var sr = new StreamReader(Request.Body))
                    s = await sr.ReadToEndAsync();
                // Unlike the other actions, the body is read as a DietPlan.
                var input = JsonConvert.DeserializeObject<DietPlan>(s.ToString());

                var outputdynamic = await DBObj.GetDietPlanList(input);
                objData = outputdynamic;

                responseStatus = new CommonDataOut
                {
                    Data = objData != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objData)) : null,
                    StatusCode = objData != null ? (int)StatusType.Success : (int)StatusType.Warning,
                    StatusMessage = objData != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseStatus = new CommonDataOut
                {
                    StatusCode = (int)StatusType.Info,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return responseStatus;
        }
        [HttpPost]
        public async Task<CommonDataOut> DeleteDietConsultation()
        {
            CommonDataOut responseStatus;
            try
            {
                string s;
                using (var sr = new StreamReader(Request.Body))
                    s = await sr.ReadToEndAsync();
                var input = JsonConvert.DeserializeObject<DietConsultation>(s.ToString());
                int statusCode = 0;
                string statusMessage = string.Empty;
                var outputdynamic = await DBObj.DeleteDietConsultation(input);
                // A positive store result becomes the StatusCode itself, so a result of 1 is sent
                // as StatusCode 1 with message "Success".
                statusCode = outputdynamic;
                if (statusCode > 0)
                {
                    statusMessage = "Success";
                }
                else if (statusCode == (int)EntityError.NoMatch)
                {
                    statusCode = (int)StatusType.Warning;
                    statusMessage = "No record found!!!";
                }
                else
                {
                    statusCode = (int)StatusType.Info;
                    statusMessage = "Error in Deleting";
                }
                responseStatus = new CommonDataOut
                {
                    Data = statusCode > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(statusCode)) : null,
                    StatusCode = statusCode,
                    StatusMessage = statusMessage
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseStatus = new CommonDataOut
                {
                    StatusCode = (int)StatusType.Info,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return responseStatus;
        }
        [HttpPost]
        public async Task<CommonDataOut> MailUploadedPDF()
        {
            CommonDataOut responseStatus;
            try
            {
                string s;
                using (var sr = new StreamReader(Request.Body))
                    s = await sr.ReadToEndAsync();
                var input = JsonConvert.DeserializeObject<DietConsultation>(s.ToString());
                CommonController obj = new CommonController(_strConnectionString, _context, configuration, Environment);
                string extraHtml = "";
                // Only planner type 2 pulls the stored diet HTML for appending. Other types send
                // DocHtml as posted.
                if (input.PlannerTypeId == 2)
                {
                    var outputdynamic = await DBObj.GetViewDietConsultationListHTML(input);
                    var output = outputdynamic;
                    // The guard covers a null DataSet, no tables, and an empty first table. A
                    // DBNull in the Diet column converts to an empty string.
                    if (output != null && output.Tables.Count > 0 && output.Tables[0].Rows.Count > 0)
                    {
                        // Carriage returns, tabs and line feeds are stripped, so
                        // "<p>a</p>\r\n\t<p>b</p>" becomes "<p>a</p><p>b</p>".
                        extraHtml = output.Tables[0].Rows[0]["Diet"].ToString().Replace("\r", "").Replace("\t", "").Replace("\n", "");
                    }
                }
                // Concatenation treats a null DocHtml as empty, so the result is never null even
                // when nothing is appended.
                input.DocHtml = input.DocHtml + extraHtml;

                // The combined HTML is passed to the store's MailUploadedPDF.
                var outputdynamic1 = await DBObj.MailUploadedPDF(input);
                StatusInfo output1 = outputdynamic1;
                responseStatus = new CommonDataOut
                {
                    Data = output1 != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(output1)) : null,
                    StatusCode = output1 != null ? (int)StatusType.Success : (int)StatusType.Info,
                    StatusMessage = output1 != null ? "Success" : "Error on sending Email!!!"
                };
            }
            catch (Exception ex)
            {
                // The exception is logged with its message as the template text. The client only
                // sees the fixed failure message.
                Log.Error(ex, ex.Message);
                responseStatus = new CommonDataOut
                {
                    StatusCode = (int)StatusType.Info,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return responseStatus;
        }
    }
}
