/*
 * Exposes authenticated POST lookups of employee detail by code, first and last name, and location
 * for the organisation given in the OrgId header. Each action deserializes the body into a string
 * dictionary, copies the needed keys onto an EmployeeSearchViewEntitys object and calls a new
 * EmployeeSearchViewDB synchronously. One table from the returned DataSet is serialized and passed
 * through EncryptAPIData_unicode as Data, and the status is set from the first table's row count.
 * Any exception, including a missing key, is logged, and the action returns StatusCode 0 with
 * "Please try again".
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Collections.Generic;
using System.Data;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Application.SearchDA;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// DecryptAPIRequest is applied here without arguments; routes are
    /// api/v1.0/EmployeeSearchView/{action name} and need a Bearer token.
    /// </summary>
    [ApiController]
    [DecryptAPIRequest]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class EmployeeSearchViewController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;
        public EmployeeSearchViewController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context,
            IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            // A missing or non-numeric OrgId header makes int.Parse throw, so the controller
            // cannot be built for that request.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string?)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }
        #region Private Member Function
        /// <summary>
        /// Returns a new data-access object on every read, bound to this request's organisation
        /// settings; its methods are called without await.
        /// </summary>
        private EmployeeSearchViewDB _Service { get { return new EmployeeSearchViewDB(strConnectionString); } }
        #endregion

        #region Methods
        [HttpPost]
        public async Task<CommonDataOut> BindEmployeeDetails()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            Dictionary<string, string> handlerIn = new Dictionary<string, string>();
            var employeeSearchViewEntity = new EmployeeSearchViewEntitys();
            try
            {
                DataSet dataSetObj = new DataSet();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestFromPost = await sr.ReadToEndAsync();
                    string stringToDecrypt = requestFromPost;
                    handlerIn = JsonConvert.DeserializeObject<Dictionary<string, string>>(stringToDecrypt);
                }
                // All four keys must be present: the dictionary indexer throws
                // KeyNotFoundException for any absent key, and the catch turns that into the
                // fallback response.
                employeeSearchViewEntity.EmployeeCode = handlerIn["EmployeeCode"];
                employeeSearchViewEntity.FirstName = handlerIn["FirstName"];
                employeeSearchViewEntity.LastName = handlerIn["LastName"];
                // Convert.ToInt32 maps a JSON null to 0, but a non-numeric string such as "abc"
                // throws FormatException.
                employeeSearchViewEntity.EmployeeLocationId = Convert.ToInt32(handlerIn["EmployeeLocationId"]);
                dataSetObj = this._Service.BindEmployeeDetails(employeeSearchViewEntity);
                // Data comes from the second table while the status comes from the first, so a
                // DataSet with fewer than two tables throws and yields the fallback response.
                return commonDataOutObj = new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj.Tables[1])), StatusCode = dataSetObj.Tables[0].Rows.Count > 0 ? 1 : 0
                , StatusMessage = dataSetObj.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"};
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            // Reached only after a logged exception; every success path has already returned
            // inside the try.
            return commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> BindEmployeeCommonDetails()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            Dictionary<string, string> handlerIn = new Dictionary<string, string>();
            var employeeSearchViewEntity = new EmployeeSearchViewEntitys();
            try
            {
                DataSet dataSetObj = new DataSet();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestFromPost = await sr.ReadToEndAsync();
                    string stringToDecrypt = requestFromPost;
                    handlerIn = JsonConvert.DeserializeObject<Dictionary<string, string>>(stringToDecrypt);
                }
                // The same four keys are required as in BindEmployeeDetails.
                employeeSearchViewEntity.EmployeeCode = handlerIn["EmployeeCode"];
                employeeSearchViewEntity.FirstName = handlerIn["FirstName"];
                employeeSearchViewEntity.LastName = handlerIn["LastName"];
                employeeSearchViewEntity.EmployeeLocationId = Convert.ToInt32(handlerIn["EmployeeLocationId"]);
                dataSetObj = this._Service.BindEmployeeCommonDetails(employeeSearchViewEntity);
                // Here Data and the status both come from the first table, so one table is enough.
                return commonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj.Tables[0])),
                    StatusCode = dataSetObj.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataSetObj.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        public async Task<CommonDataOut> BindEmployeeDetailsByCodeAndName()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            Dictionary<string, string> handlerIn = new Dictionary<string, string>();
            var employeeSearchViewEntity = new EmployeeSearchViewEntitys();
            try
            {
                DataSet dataSetObj = new DataSet();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestFromPost = await sr.ReadToEndAsync();
                    string stringToDecrypt = requestFromPost;
                    handlerIn = JsonConvert.DeserializeObject<Dictionary<string, string>>(stringToDecrypt);
                }
                // Only EmployeeCode is read, defaulting to an empty string when the key is absent;
                // the other entity fields are not set before the shared BindEmployeeCommonDetails
                // query runs.
                employeeSearchViewEntity.EmployeeCode = handlerIn.ContainsKey("EmployeeCode") ? handlerIn["EmployeeCode"] : "";
                dataSetObj = this._Service.BindEmployeeCommonDetails(employeeSearchViewEntity);
                return commonDataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSetObj.Tables[0])),
                    StatusCode = dataSetObj.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dataSetObj.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion
    }
}
