/*
 * Handles patient registration actions: time-slot lookup, creating a registration, listing
 * registrations, fetching the last saved height and checking a registration lock. Each action
 * reads the raw JSON body inside its try block and calls PateintRegisterDB or
 * ExaminationVitalAllDB, built from the organization's connection strings. The response is a
 * CommonDataOut whose Data is the JSON result passed through EncryptAPIData_unicode. Empty results
 * give NOOUTPUT, and any exception is logged and answered with ERROR and "Please try again".
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Authorization;
using Asp.Versioning;
using System.Net;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using CommonDataOut = LordeFen.Portal.Portal.Entity.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routing, bearer authorization and DecryptAPIRequest are set up as on
    /// PatientRegisterAnalysisController, so each action is a POST at its own name under the
    /// version segment.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class PatientRegisterController : ControllerBase
    {
        #region Connection

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// A non-empty OrgId header is used only when there is no session profile; in every other
        /// case the profile's OrgId picks the connection strings, so an empty header with no
        /// profile throws here.
        /// </summary>
        public PatientRegisterController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment Environment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;

            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
        }

        /// <summary>
        /// Each access builds a new data-access object over the same connection strings, so nothing
        /// is shared between calls.
        /// </summary>
        public PateintRegisterDB _PatientRegister
        {
            get
            {
                return new PateintRegisterDB(strConnectionString);
            }
        }

        /// <summary>
        /// Built fresh on each access, like _PatientRegister.
        /// </summary>
        public ExaminationVitalAllDB _ExaminationDB
        {
            get
            {
                return new ExaminationVitalAllDB(strConnectionString);
            }
        }
        #endregion Connection

        #region Commands

        /// <summary>
        /// The deserialized body is passed to GetTimeSlotList unchanged; unlike the create and list
        /// actions below, no session values are written into it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTimeSlotList()
        {
            try
            {
                PatientRegister PatientRegister = new PatientRegister();
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    PatientRegister = JsonConvert.DeserializeObject<PatientRegister>(body.ToString());
                }

                List<CommonIDTitle<int, string>> timeSlotList = await _PatientRegister.GetTimeSlotList(PatientRegister);

                // An empty slot list is still serialized and encrypted, but StatusCode is NOOUTPUT
                // and the message is "No record found!!!".
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(timeSlotList)),
                    StatusCode = timeSlotList.Count > 0 ? (int)Constants.StatusCode.SUCCESS : (int)Constants.StatusCode.NOOUTPUT,
                    StatusMessage = timeSlotList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Reached only after an exception; successful paths return inside the try.
            return new CommonDataOut
            {
                StatusCode = (int)Constants.StatusCode.ERROR,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Creates a registration. The organization, store location and creating user are forced
        /// from the session before saving, so the body cannot set them.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreatePatientRegister()
        {
            try
            {
                PatientRegister patientRegister = new PatientRegister();
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    patientRegister = JsonConvert.DeserializeObject<PatientRegister>(body.ToString());
                }

                patientRegister.OrgId = (short)SecuritySession.UserProfile.OrgId;
                patientRegister.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                patientRegister.CreatedUserId = SecuritySession.UserProfile.UserId;

                // The returned id decides the status: any value above 0 is SUCCESS, while 0 or a
                // negative id gives NOOUTPUT, with the id still encrypted in Data.
                long apptId = await _PatientRegister.CreatePatientRegister(patientRegister);
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(apptId)),
                    StatusCode = apptId > 0 ? (int)Constants.StatusCode.SUCCESS : (int)Constants.StatusCode.NOOUTPUT,
                    StatusMessage = apptId > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {
                StatusCode = (int)Constants.StatusCode.ERROR,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Lists registrations matching the body's filters, scoped to the session's organization
        /// and store location.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPatientRegistrationList()
        {
            try
            {
                List<PatientRegister> patientRegister;
                PatientRegister PatientRegister = new PatientRegister();
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    PatientRegister = JsonConvert.DeserializeObject<PatientRegister>(body.ToString());
                }


                // short.Parse of the organization id's text throws OverflowException for ids above
                // 32767, which the catch turns into an ERROR response.
                PatientRegister.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                PatientRegister.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                patientRegister = await _PatientRegister.GetPatientRegistrationList(PatientRegister);

                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(patientRegister)),
                    StatusCode = patientRegister.Count > 0 ? (int)Constants.StatusCode.SUCCESS : (int)Constants.StatusCode.NOOUTPUT,
                    StatusMessage = patientRegister.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {
                StatusCode = (int)Constants.StatusCode.ERROR,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// The body is read as an id/title pair, and only its Id, typed long, is used to look up
        /// the height. The response is SUCCESS whenever no exception occurs, even when the height
        /// is empty or null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getLastSavedHeight()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    CommonIDTitle<long, int> CommonIDTitleObj = JsonConvert.DeserializeObject<CommonIDTitle<long, int>>(body.ToString());

                    string height = await _ExaminationDB.getLastSavedHeight(CommonIDTitleObj.Id);

                    return new CommonDataOut
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(height)),
                        StatusCode = (int)Constants.StatusCode.SUCCESS,
                        StatusMessage = "Success"
                    };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {
                StatusCode = (int)Constants.StatusCode.ERROR,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Passes the body, without session overrides, to the data layer's
        /// CheckAndUpdatePatientRegisterLock. That method returns ClinicalInformationBE's own
        /// CommonDataOut type, which differs from the response type aliased at the top of the file.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckAndUpdatePatientRegisterLock()
        {
            try
            {
                PatientRegister PatientRegister = new PatientRegister();
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    PatientRegister = JsonConvert.DeserializeObject<PatientRegister>(body.ToString());
                }

                LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut LockExists = await _PatientRegister.CheckAndUpdatePatientRegisterLock(PatientRegister);

                // The whole lock result object is serialized and encrypted into Data; only a null
                // result gives NOOUTPUT.
                return new CommonDataOut
                {
                    Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LockExists)),
                    StatusCode = LockExists != null ? (int)Constants.StatusCode.SUCCESS : (int)Constants.StatusCode.NOOUTPUT,
                    StatusMessage = LockExists != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {
                StatusCode = (int)Constants.StatusCode.ERROR,
                StatusMessage = "Please try again"
            };
        }
        #endregion
    }
}
