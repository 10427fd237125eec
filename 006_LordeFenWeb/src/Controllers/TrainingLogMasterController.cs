/*
 * Provides bearer-authenticated, versioned POST endpoints for training log data: training type
 * drop-down options, filtered log lists, employee lookups and adding a log entry. Each action
 * reads the raw JSON body into a request object and passes it to a data-access object that is
 * built fresh from the injected connection strings. The result is serialized, passed through
 * Common.EncryptAPIData_unicode and wrapped in a CommonDataOut with a status code and message. Any
 * exception is logged through Serilog and returned as status 0 with a generic message and no Data,
 * so the exception never reaches the client. No per-request state is kept between calls.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Business.Support.HealthCheckupBE;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 4, 5, 10 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class TrainingLogMasterController : ControllerBase
    {
        // Connection string options, passed to every data-access object this controller creates
        // and never read directly here.
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        // Configuration, passed on only to CommonFunction together with the connection strings.
        private readonly IConfiguration _Configuration;

        public TrainingLogMasterController(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = configuration;
        }

        // Builds a new TrainingLogMasterDB on every access, so no database object is held across
        // requests or shared between actions.
        private TrainingLogMasterDB TrainingLogMasterDB
        {
            get
            {
                return new TrainingLogMasterDB(_strConnectionString);
            }
        }

        // Created anew on each access from both injected settings.
        public CommonFunction CommonFunction
        {
            get
            {
                return new CommonFunction(_strConnectionString, _Configuration);
            }
        }

        // New AppointmentSchedulingDB on every access; GetEmpCodeChange uses it for employee
        // lookups.
        public AppointmentSchedulingDB appointmentSchedulingDB
        {
            get
            {
                return new AppointmentSchedulingDB(_strConnectionString);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetTrainingTypeDropDownList()
        {
            CommonDataOut outdata;
            try
            {

                TrainingLogMaster _vSmartTrainingLogMaster;
                // Reads the whole request body as text before deserializing it, and the reader is
                // disposed when the block ends; every action in this controller uses the same
                // pattern.
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _vSmartTrainingLogMaster = JsonConvert.DeserializeObject<TrainingLogMaster>(data.ToString());
                }
                // The drop-down query takes no arguments, so its result does not depend on what
                // was posted.
                DataSet datas = await TrainingLogMasterDB.GetTrainingTypeDropDownList();

                // The status depends only on the first table's rows: 3 rows give 1 and "Success",
                // while 0 rows give 0 and "No record found!!!", but Data still carries the
                // encrypted empty set; a DataSet with no tables makes Tables[0] throw, and the
                // catch handles it.
                outdata = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(datas)),
                    StatusCode = datas.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = datas.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // The full exception is logged, but the client gets only status 0 and a retry
                // message, with Data left unset.
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return outdata;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetTrainingLogMasterList()
        {
            CommonDataOut outdata;
            try
            {
                TrainingLogMaster SmartTrainingLogMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    SmartTrainingLogMaster = JsonConvert.DeserializeObject<TrainingLogMaster>(data.ToString());
                }

                // Only a null result counts as "no record"; an empty list from the data layer is
                // still reported with StatusCode 1 and "Success".
                List<TrainingLogMaster> SmartTrainingLogMasterList = await TrainingLogMasterDB.GetTrainingLogData(SmartTrainingLogMaster);

                outdata = new CommonDataOut
                {
                    Data = SmartTrainingLogMasterList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SmartTrainingLogMasterList)) : null,
                    StatusCode = SmartTrainingLogMasterList != null ? 1 : 0,
                    StatusMessage = SmartTrainingLogMasterList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return outdata;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetEmpCodeChange()
        {
            CommonDataOut outdata;
            try
            {
                EmployeeSearch _employeeSearch;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _employeeSearch = JsonConvert.DeserializeObject<EmployeeSearch>(data.ToString());
                }
                // The lookup uses EmployeeSearch criteria and goes through the appointment
                // scheduling data layer, not TrainingLogMasterDB.
                List<EmployeeSearchDetail> _empList = await appointmentSchedulingDB.GetEmployeeDetails(_employeeSearch);

                // The status is fixed at 1 whenever the lookup returns without throwing; a null
                // list is serialized as JSON null before encryption.
                outdata = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_empList)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return outdata;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeList()
        {
            CommonDataOut outdata;
            try
            {
                TrainingLogMaster _trainingLogMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _trainingLogMaster = JsonConvert.DeserializeObject<TrainingLogMaster>(data.ToString());
                }
                // The employee list comes from TrainingLogMasterDB, filtered by whatever fields
                // the posted TrainingLogMaster carries.
                List<TrainingLogMaster> _empList = await TrainingLogMasterDB.GetEmployeeList(_trainingLogMaster);

                outdata = new CommonDataOut
                {
                    Data = _empList != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_empList)) : null,
                    StatusCode = _empList != null ? 1 : 0,
                    StatusMessage = _empList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return outdata;
        }

        [HttpPost]
        public async Task<CommonDataOut> AddTrainingLogMaster()
        {
            CommonDataOut outdata;
            try
            {
                TrainingLogMaster _trainingLogMaster;
                using (var sr = new StreamReader(Request.Body))
                {
                    var data = await sr.ReadToEndAsync();
                    _trainingLogMaster = JsonConvert.DeserializeObject<TrainingLogMaster>(data.ToString());
                }
                // The add call returns a list, not a status tuple: a non-null list is reported as
                // success and sent back encrypted, and null gives status 0 with "No record
                // found!!!".
                List<TrainingLogMaster> _ls = await TrainingLogMasterDB.AddTrainingLogMaster(_trainingLogMaster);

                outdata = new CommonDataOut
                {
                    Data = _ls != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_ls)) : null,
                    StatusCode = _ls != null ? 1 : 0,
                    StatusMessage = _ls != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                outdata = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return outdata;
        }


    }
}
