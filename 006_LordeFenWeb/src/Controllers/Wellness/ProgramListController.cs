/*
 * Exposes Bearer-protected POST endpoints that feed program dropdowns and the program search and
 * registration screens from ProgramListDA. Every action takes the same path. It reads the raw
 * request body into a string and deserializes it with Newtonsoft.Json into the input type its
 * data-access call expects. It then awaits that call, serializes the result to JSON, passes it
 * through Common.EncryptAPIData_unicode and returns it in a CommonDataOut with a status code and
 * message. No state is shared between requests, and any exception is logged and answered with
 * StatusCode 0 and "Please try again".
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers.Wellness
{
    /// <summary>
    /// The route template puts the controller name, without its Controller suffix, and the action
    /// name into the path, so each method below is its own POST endpoint under version 1.0, and
    /// every one needs a Bearer-authenticated caller.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ProgramListController : ControllerBase
    {
        /// <summary>
        /// The connection strings, host environment and configuration are what each data-access
        /// property below hands to the object it builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        public ProgramListController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> appSettingsProperties)
        {
            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
        }
        /// <summary>
        /// Each read of this property constructs a new ProgramListDA from the injected settings, so
        /// nothing is cached across calls and two uses inside one action would get two separate
        /// instances.
        /// </summary>
        public ProgramListDA _programsListDB
        {
            get { return new ProgramListDA(_strConnectionString, _webHostEnvironment, _configuration); }
        }
        /// <summary>
        /// Built fresh on every read, in the same way as _programsListDB.
        /// </summary>
        public ProgramMasterDA _programMasterDA
        {
            get { return new ProgramMasterDA(_strConnectionString, _webHostEnvironment, _configuration); }
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadProgramListDropDown()
        {
            CommonDataOut oCommonDataOut;
            try
            {
                var data = string.Empty;
                // The body is read to the end as one string; disposing the StreamReader also
                // disposes Request.Body, so the body cannot be read a second time later in the
                // request.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                }
                Auditory AuditInfo = JsonConvert.DeserializeObject<Auditory>(data.ToString());
                // The list is fetched with no input from the body, and its Count decides the
                // status: 3 items give StatusCode 1 and "Success", while 0 items give StatusCode 0
                // and "No record found!!!" with Data still holding the serialized empty list; a
                // null list makes Count throw and ends in the catch.
                var lstTemplateMaster = await _programsListDB.GetProgramsList();
                oCommonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstTemplateMaster)),
                    StatusCode = (lstTemplateMaster.Count > 0) ? 1 : 0,
                    StatusMessage = (lstTemplateMaster.Count > 0 ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                // Any failure, such as a malformed body or a null list, is logged through Serilog
                // and returns StatusCode 0, the same code an empty list gets, so callers can tell
                // the two apart only by StatusMessage.
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return oCommonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadCoachProgramTypeListDropDown()
        {
            CommonDataOut oCommonDataOut;
            try
            {
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                }
                Auditory AuditInfo = JsonConvert.DeserializeObject<Auditory>(data.ToString());
                // Same flow as LoadProgramListDropDown, but the data comes from
                // GetCoachProgramTypeList, and the status again follows the item count.
                var lstIncomeTransactionFormMaster = await _programsListDB.GetCoachProgramTypeList();
                oCommonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstIncomeTransactionFormMaster)),
                    StatusCode = (lstIncomeTransactionFormMaster.Count > 0) ? 1 : 0,
                    StatusMessage = (lstIncomeTransactionFormMaster.Count > 0 ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return oCommonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadCoachProgramSubTypeListDropDown()
        {
            CommonDataOut oCommonDataOut;
            try
            {
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                }
                // The body is read as a ProgramType and handed to GetCoachProgramSubTypeList as
                // its input; a body that deserializes to null is passed on as null.
                ProgramType lstIncomeTransactionFormMasterInput = JsonConvert.DeserializeObject<ProgramType>(data.ToString());
                var lstIncomeTransactionFormMaster = await _programsListDB.GetCoachProgramSubTypeList(lstIncomeTransactionFormMasterInput);
                oCommonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstIncomeTransactionFormMaster)),
                    StatusCode = (lstIncomeTransactionFormMaster.Count > 0) ? 1 : 0,
                    StatusMessage = (lstIncomeTransactionFormMaster.Count > 0 ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return oCommonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadCoachProgramListDropDown()
        {
            CommonDataOut oCommonDataOut;
            try
            {
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                }
                // The body is read as a ProgramSubTypeMaster, so the input types of the three
                // coach actions line up as type, then sub-type, then program.
                ProgramSubTypeMaster lstIncomeTransactionFormMasterInput = JsonConvert.DeserializeObject<ProgramSubTypeMaster>(data.ToString());
                var lstIncomeTransactionFormMaster = await _programsListDB.GetCoachProgramsList(lstIncomeTransactionFormMasterInput);
                oCommonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstIncomeTransactionFormMaster)),
                    StatusCode = (lstIncomeTransactionFormMaster.Count > 0) ? 1 : 0,
                    StatusMessage = (lstIncomeTransactionFormMaster.Count > 0 ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return oCommonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetProgramSearchEmployeeList()
        {
            CommonDataOut oCommonDataOut;
            try
            {
                ProgramMaster? ProgramMasterInput = null;
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                    // Deserializing inside the using block works because data already holds the
                    // full string, so the stream is no longer needed.
                    ProgramMasterInput = JsonConvert.DeserializeObject<ProgramMaster>(data);
                }
                var EmployeeList = await _programsListDB.GetProgramMasterEmployeeList(ProgramMasterInput);
                // Unlike the dropdown actions, StatusCode is 1 whenever the call returns, so an
                // empty list yields 1 with "No record found!!!" and only an exception gives 0.
                oCommonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeList)),
                    StatusCode = 1,
                    StatusMessage = (EmployeeList.Count > 0 ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return oCommonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> RegisterEmployeeProgram()
        {
            CommonDataOut oCommonDataOut;
            long retValue = 0;
            try
            {
                ProgramMaster input = null;
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                    input = JsonConvert.DeserializeObject<ProgramMaster>(data);
                }
                // RegisterEmployeeProgram returns a number rather than a list, and that number
                // alone is serialized as Data; StatusCode is 1 for any returned value, and only a
                // value above zero gives "Success", so 0 yields StatusCode 1 with "No record
                // found!!!".
                var EmployeeList = await _programsListDB.RegisterEmployeeProgram(input);
                retValue = EmployeeList;
                oCommonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(retValue)),
                    StatusCode = 1,
                    StatusMessage = (retValue > 0 ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return oCommonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetProgramSearchByCoachList()
        {
            CommonDataOut oCommonDataOut;
            try
            {
                ProgramMaster? ProgramMasterInput = null;
                var data = string.Empty;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                    ProgramMasterInput = JsonConvert.DeserializeObject<ProgramMaster>(data);
                }
                // Same flow as GetProgramSearchEmployeeList, with the ProgramMaster body passed to
                // GetProgramSearchByCoachList; StatusCode stays 1 even when the list is empty.
                var EmployeeList = await _programsListDB.GetProgramSearchByCoachList(ProgramMasterInput);
                oCommonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeList)),
                    StatusCode = 1,
                    StatusMessage = (EmployeeList.Count > 0 ? "Success" : "No record found!!!"),
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return oCommonDataOut;
        }
    }
}
