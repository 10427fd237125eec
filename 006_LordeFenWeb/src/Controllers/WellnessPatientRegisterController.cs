/*
 * Backs wellness patient registration: fetching time slots, creating a registration, listing
 * registrations and returning the last saved height for an Id. The constructor picks connection
 * strings from configuration for the logged-in user's OrgId in SecuritySession, and both data
 * objects built below use them. Every action reads and deserializes the raw body with Newtonsoft,
 * calls one data method, and wraps the JSON-serialized, encrypted result in a CommonDataOut. Any
 * exception is logged and swallowed, after which the action falls through to a generic status 0
 * response asking to try again.
 */
using Asp.Versioning;
using JsonConvertAlias = Newtonsoft.Json.JsonConvert;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5, 4)]
    public class WellnessPatientRegisterController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        public WellnessPatientRegisterController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment Environment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // Resolves the connection once per controller instance from the session user's OrgId,
            // so a user profile must be available when the controller is constructed, not only
            // when an action runs.
            this.strConnectionString = Common.GetConnectionStringByOrgId((int)SecuritySession.UserProfile.OrgId, _Configuration);

        }
        /// <summary>
        /// Both properties build a new data object on every access, each bound to the org-specific
        /// connection strings chosen in the constructor.
        /// </summary>
        public WellnessPateintRegisterDB _WellnessPatientRegister => new WellnessPateintRegisterDB(strConnectionString);
        public ExaminationVitalAllDB _ExaminationDB => new ExaminationVitalAllDB(strConnectionString);
        [HttpPost]
        public async Task<CommonDataOut> GetTimeSlotList()
        {
            CommonDataOut commonDataOutObj;
            try
            {

                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string request = await reader.ReadToEndAsync();
                    var input = request;
                    PatientRegister Inputdata = JsonConvertAlias.DeserializeObject<PatientRegister>(input.ToString());
                    List<CommonIDTitle<int, string>> output = await _WellnessPatientRegister.GetTimeSlotList(Inputdata);
                    // Data is filled even when the list is empty: an empty list serializes to []
                    // and is encrypted, while the status drops to 0 with the no-record message.
                    commonDataOutObj = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvertAlias.SerializeObject(output)),
                        StatusCode = output.Count > 0 ? 1 : 0,
                        StatusMessage = output.Count > 0 ? "Success" : "No record found!!!"
                    };
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after a caught exception, since the try block returns on every other
            // path.
            commonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return commonDataOutObj;

        }
        [HttpPost]
        public async Task<CommonDataOut> CreateWellnessPatientRegister()
        {
            CommonDataOut commonDataOutObj;
            try
            {

                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string request = await reader.ReadToEndAsync();
                    var input = request;
                    PatientRegister Inputdata = JsonConvertAlias.DeserializeObject<PatientRegister>(input.ToString());
                    // OrgId, StoreLocationId and CreatedUserId from the body are replaced by the
                    // session user's values before the insert, so the stored record carries the
                    // caller's own organisation, location and user.
                    Inputdata.OrgId = (short)SecuritySession.UserProfile.OrgId;
                    Inputdata.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    Inputdata.CreatedUserId =(long) SecuritySession.UserProfile.UserId;
                    long output = await _WellnessPatientRegister.CreateWellnessPatientRegister(Inputdata);
                    // Any positive return counts as success; for 0 or a negative value the status
                    // is 0 but the number is still serialized and encrypted into Data, for example
                    // 0 becomes the text 0.
                    commonDataOutObj = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvertAlias.SerializeObject(output)),
                        StatusCode = (int)(output > 0 ? 1 : 0),
                        StatusMessage = output > 0 ? "Success" : "No record found!!!"
                    };
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            commonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return commonDataOutObj;

        }
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessPatientRegistrationList()
        {
            CommonDataOut commonDataOutObj;
            try
            {

                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string request = await reader.ReadToEndAsync();
                    var input = request;
                    PatientRegister Inputdata = JsonConvertAlias.DeserializeObject<PatientRegister>(input.ToString());
                    // OrgId is converted through its string form with short.Parse, so a value
                    // outside the short range, such as 40000, throws OverflowException and ends in
                    // the generic failure response.
                    Inputdata.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    // Unlike the create action, CreatedUserId is left as sent; only organisation
                    // and store location come from the session.
                    Inputdata.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    List<PatientRegister> output = await _WellnessPatientRegister.GetWellnessPatientRegistrationList(Inputdata);
                    commonDataOutObj = new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvertAlias.SerializeObject(output)),
                        StatusCode = output.Count > 0 ? 1 : 0,
                        StatusMessage = output.Count > 0 ? "Success" : "No record found!!!"
                    };
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            commonDataOutObj = new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
            return commonDataOutObj;

        }
        [HttpPost]
        public async Task<CommonDataOut> getLastSavedHeight()
        {

            try
            {

                using (StreamReader reader = new StreamReader(this.Request.Body))
                {
                    string request = await reader.ReadToEndAsync();
                    var input = request;
                    // Only the Id of the posted CommonIDTitle<long, int> is used; a body of
                    // literal null deserializes to null, the Id read throws, and the action ends
                    // in the failure response.
                    CommonIDTitle<long, int> data = JsonConvertAlias.DeserializeObject<CommonIDTitle<long, int>>(input.ToString());
                    string output = await _ExaminationDB.getLastSavedHeight(data.Id);
                    // Status is 1 whenever the call returns, even for a null or empty height; a
                    // null string serializes to the JSON text null before encryption.
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvertAlias.SerializeObject(output)),
                        StatusCode = (int)(1),
                        StatusMessage ="Success"
                    };
                    
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
           
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

    }
}
