/*
 * Serves bearer-authenticated POST endpoints that feed dropdowns, examination lists and employee
 * lookups for employee medical record screens. Nearly every action reads the raw JSON request body
 * into a dictionary or an entity and passes it to a data-access object. That object is built fresh
 * on each property access from the injected connection strings. The result is serialized with
 * Newtonsoft, passed through Common.EncryptAPIData_unicode and wrapped in a CommonDataOut with
 * StatusCode 1. Any exception is logged through Serilog, and the action then returns StatusCode 0,
 * "Please try again", with no Data.
 */
using Microsoft.AspNetCore.Mvc;
using Asp.Versioning;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System.IO;
using Serilog;
using System.Collections.Generic;
using Microsoft.Extensions.Options;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Common;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Portal.Portal.Entity;
using Microsoft.AspNetCore.Authorization;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// With the route template below, an action resolves as, for example, POST
    /// api/v1/EmployeeMedicalRecords/LoadDocterDropDownLists, because [controller] drops the
    /// Controller suffix and [action] is the method name.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class EmployeeMedicalRecordsController : ControllerBase
    {
        /// <summary>
        /// These injected connection strings are handed to every data-access object this controller
        /// creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _configuration;

        public EmployeeMedicalRecordsController(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            _configuration = configuration;
        }

        /// <summary>
        /// Each read constructs a new EmployeeMedicalRecordDB, so no instance or cached state is
        /// carried between calls or between actions.
        /// </summary>
        public EmployeeMedicalRecordDB employeeMedicalRecordDB
        {
            get { return new EmployeeMedicalRecordDB(strConnectionString); }
        }

        public EmployeeSearchDB _employeeSearchDB
        {
            get { return new EmployeeSearchDB(strConnectionString); }
        }
        /// <summary>
        /// Unlike the DB wrappers, CommonFunction also receives the configuration.
        /// </summary>
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, _configuration); }
        }
        #region Post
        [HttpPost]
        public async Task<CommonDataOut> LoadDocterDropDownLists()
        {
            try
            {
                // The result is serialized unchanged, so its shape is whatever the data layer
                // returns.
                var result = await employeeMedicalRecordDB.LoadDocterDropDownLists();
                var dtEmployeeMedicalView = result;
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtEmployeeMedicalView)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, so control falls through to the generic failure
                // response below.
                Log.Error(ex, ex.Message);
            }
            // The client must check StatusCode, because Data is left null on failure.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }
        [HttpPost]
        public async Task<CommonDataOut> LoadStorelcationDropDownLists()
        {
            try
            {
                // Fixed arguments 0 and 3 are passed, and this action reads no request body.
                var result = await commonFunction.GetUserStoreLocation(0, 3);
                var dtEmployeeMedicalView = result;
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtEmployeeMedicalView)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> StoreLocationDropDownList_SelectedChange()
        {
            try
            {
                Dictionary<string, object> lstDictionary = new Dictionary<string, object>();
                // Disposing the StreamReader also disposes Request.Body, so the body can be read
                // only once per action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    // A body of literal null or an empty body deserializes to null, and the
                    // indexer below then throws and lands in the catch.
                    lstDictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                }
                // A missing "MaintypeId" key throws KeyNotFoundException, which gives StatusCode
                // 0. Newtonsoft boxes JSON integers as Int64, and numeric strings also convert, so
                // {"MaintypeId": 12} and {"MaintypeId": "12"} both give 12.
                long LocationTypeId = Convert.ToInt64(lstDictionary["MaintypeId"]);
                var result = await employeeMedicalRecordDB.StoreLocationDropDownList_SelectedChange(LocationTypeId);
                var dtEmployeeMedicalView = result;
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtEmployeeMedicalView)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> SourceTypeDropDownList_SelectedIndexChanged()
        {
            try
            {
                Examination _examination = new Examination();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    // The whole Examination entity is passed through, so which of its properties
                    // matter is decided by the data layer.
                    _examination = JsonConvert.DeserializeObject<Examination>(data);
                }

                var result = await employeeMedicalRecordDB.SourceTypeDropDownList_SelectedIndexChanged(_examination);
                var dtSetupSource = result;
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtSetupSource)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> LoadSetupDropDownList()
        {
            try
            {
                Dictionary<string, object> lstDictionary = new Dictionary<string, object>();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    lstDictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                }
                // Convert.ToInt32 throws OverflowException for values beyond the int range, such
                // as 3000000000, and that is reported as StatusCode 0.
                int ExaminationId = Convert.ToInt32(lstDictionary["ExaminationId"]);
                var result = await employeeMedicalRecordDB.LoadSetupDropDownList(ExaminationId);
                var dtSetup = result;
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtSetup)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> EncryptUserSourceId()
        {
            try
            {
                Dictionary<string, object> lstDictionary = new Dictionary<string, object>();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    lstDictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                }
                // The id is read from the "ExaminationId" key. No database call is made; the id is
                // only turned back into text, so {"ExaminationId": 57} becomes "57" before
                // Common.Encode.
                long SourceId = Convert.ToInt64(lstDictionary["ExaminationId"]);
                string encryptUserId = Common.Encode(SourceId.ToString());
                // Serializing a string produces a quoted JSON string, so the encrypted payload is
                // the encoded id wrapped in double quotes.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(encryptUserId)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeExaminationList()
        {
            try
            {
                Examination _examination = new Examination();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    _examination = JsonConvert.DeserializeObject<Examination>(data);
                }

                var result = await employeeMedicalRecordDB.GetEmployeeExaminationList(_examination);
                var dtSetupSource = result;
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtSetupSource)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDetails()
        {
            try
            {
                EmployeeSearch employeeSearch = new EmployeeSearch();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();
                    employeeSearch = JsonConvert.DeserializeObject<EmployeeSearch>(data.ToString());
                }
                {
                    // The search goes through EmployeeSearchDB rather than
                    // EmployeeMedicalRecordDB.
                    var result = await _employeeSearchDB.GetEmployeeDetails(employeeSearch);
                    var dtUserList = result;
                    // An empty list still returns its encrypted empty array with StatusCode 0 and
                    // "No record found!!!". StatusCode 0 therefore means either no rows or an
                    // error, and StatusMessage tells the two apart.
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtUserList)),
                        StatusCode = dtUserList.Count > 0 ? 1 : 0,
                        StatusMessage = dtUserList.Count > 0 ? "Success" : "No record found!!!"
                    };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion
    }
}
