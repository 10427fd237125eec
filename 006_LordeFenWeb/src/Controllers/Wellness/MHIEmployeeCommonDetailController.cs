/*
 * Provides four POST actions that list an employee's past programs, assigned tasks, encounter
 * notes and consultation history. All four share one shape: the JSON body becomes an
 * MHIEmployeeCommonSearch, a fresh MHIEmployeeCommonDetailDA built from the connection string
 * options runs the matching list query, and the result is wrapped in a CommonDataOut. A null
 * result leaves Data null instead of serializing it, and an empty one serializes but reports
 * StatusCode 0. Any exception is logged and answered with an administrator-contact message rather
 * than the retry text of the other wellness controllers.
 */
using System.IO;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using Serilog;

namespace LordeFen.Web.Controllers.Wellness
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class MHIEmployeeCommonDetailController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _Configuration;

        public MHIEmployeeCommonDetailController(
            IOptions<ConnectionStrings> strConnectionString,
            IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }
        /// <summary>
        /// Each read builds a new MHIEmployeeCommonDetailDA from the connection string options; the
        /// property is private, so only this controller's actions use it.
        /// </summary>
        private MHIEmployeeCommonDetailDA _mhiEmployeeCommonDetailDA
        {
            get
            {
                return new MHIEmployeeCommonDetailDA(_strConnectionString);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> ListPastProgramForEmployee()
        {
            CommonDataOut response;
            // resData starts as an empty list, but it is replaced by whatever the data layer
            // returns, including null, before the response is built.
            List<EmployeePastProgram>? resData = new List<EmployeePastProgram>();
            try
            {
                MHIEmployeeCommonSearch? request = null;
                 
                string requestData;
                // The same search type drives all four actions, so a change to
                // MHIEmployeeCommonSearch affects every list here; a JSON null body reaches the
                // data layer as a null request.
                using (StreamReader sr = new StreamReader(Request.Body)) { requestData = await sr.ReadToEndAsync(); request = JsonConvert.DeserializeObject<MHIEmployeeCommonSearch>(requestData.ToString()); }

                resData  = await this._mhiEmployeeCommonDetailDA.ListPastProgramForEmployee(request);

                // Data is filled only when resData is non-null, and StatusCode is 1 only for a
                // non-empty list. For example, a two-item list gives StatusCode 1 and "Success",
                // an empty list gives Data from [] with StatusCode 0, and null gives Data null
                // with StatusCode 0.
                response = new CommonDataOut()
                {
                    Data = resData != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resData)) : null,
                    StatusCode = resData != null && resData.Count > 0 ? 1 : 0,
                    StatusMessage = resData != null && resData.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return response;
        }

        [HttpPost]
        public async Task<CommonDataOut> ListAssignedEmployeeTask()
        {
            CommonDataOut response;
            List<EmployeeAssignedTask> resData = new List<EmployeeAssignedTask>();
            try
            {
                MHIEmployeeCommonSearch? request = null;

                string requestData;
                using (StreamReader sr = new StreamReader(Request.Body)) { requestData = await sr.ReadToEndAsync(); request = JsonConvert.DeserializeObject<MHIEmployeeCommonSearch>(requestData.ToString()); }

                // Assigned tasks are fetched with the same search object and response rules as the
                // past-program list above.
                resData = await this._mhiEmployeeCommonDetailDA.ListAssignedEmployeeTask(request);

                response = new CommonDataOut()
                {
                    Data = resData != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resData)) : null,
                    StatusCode = resData != null && resData.Count > 0 ? 1 : 0,
                    StatusMessage = resData != null && resData.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return response;
        }
        [HttpPost]
        public async Task<CommonDataOut> ListEmployeeEncounterNotes()
        {
            CommonDataOut response;
            List<EmployeeEncounterNotes> resData = new List<EmployeeEncounterNotes>();
            try
            {
                MHIEmployeeCommonSearch? request = null;

                string requestData;
                using (StreamReader sr = new StreamReader(Request.Body)) { requestData = await sr.ReadToEndAsync(); request = JsonConvert.DeserializeObject<MHIEmployeeCommonSearch>(requestData.ToString()); }

                // Encounter notes follow the same pattern; the status depends only on the returned
                // list, not on anything in the request.
                resData = await this._mhiEmployeeCommonDetailDA.ListEmployeeEncounterNotes(request);

                response = new CommonDataOut()
                {
                    Data = resData != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resData)) : null,
                    StatusCode = resData != null && resData.Count > 0 ? 1 : 0,
                    StatusMessage = resData != null && resData.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                // The caller sees no exception detail in the response; the exception itself is
                // written to the Serilog log.
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return response;
        }

        [HttpPost]
        public async Task<CommonDataOut> ListEmployeeConsultionHistory()
        {
            CommonDataOut response;
            List<EmployeeConsultionHistory> resData = new List<EmployeeConsultionHistory>();
            try
            {
                MHIEmployeeCommonSearch? request = null;

                string requestData;
                using (StreamReader sr = new StreamReader(Request.Body)) { requestData = await sr.ReadToEndAsync(); request = JsonConvert.DeserializeObject<MHIEmployeeCommonSearch>(requestData.ToString()); }

                // Consultation history uses the ListEmployeeConsultionHistory query with the same
                // null and empty handling as the other three lists.
                resData = await this._mhiEmployeeCommonDetailDA.ListEmployeeConsultionHistory(request);

                response = new CommonDataOut()
                {
                    Data = resData != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resData)) : null,
                    StatusCode = resData != null && resData.Count > 0 ? 1 : 0,
                    StatusMessage = resData != null && resData.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                response = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return response;
        }
    }
}
