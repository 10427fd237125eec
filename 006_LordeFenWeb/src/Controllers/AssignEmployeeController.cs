/*
 * Serves the employee-assignment endpoints of a versioned API that requires a Bearer token. Each
 * action optionally reads a JSON body and passes it to an AssignEmployeeDB method. It serializes
 * the result with Json.NET, encrypts that text with Common.EncryptAPIData_unicode and returns it
 * in a CommonDataOut with a numeric status and message. The database connection string is picked
 * once per request in the constructor from the OrgId header. Every action body sits in a try/catch
 * that logs through Serilog and returns a generic error object instead of throwing.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.IO;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// With this route template an action is reached at a path such as
    /// api/v1/AssignEmployee/GetAssignEmployeeList, where the last segment is the method name.
    /// </summary>
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [ApiVersion("1.0")]
    public class AssignEmployeeController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Expression-bodied, so each read of this property builds a new AssignEmployeeDB from the
        /// organisation-specific connection string chosen in the constructor.
        /// </summary>
        AssignEmployeeDB _AssignEmployeeDB => new AssignEmployeeDB(strConnectionString);

        private readonly IConfiguration _Configuration;
        CommonFunction _CommonFunction => new CommonFunction(strConnectionString, _Configuration);

        public AssignEmployeeController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
           
            _Configuration = configuration; 
                    // The OrgId header is parsed with int.Parse, so a missing, empty or
                    // non-numeric header throws here. Construction then fails before any action's
                    // try/catch can turn the error into a CommonDataOut.
                    strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(Convert.ToString(context.HttpContext.Request.Headers["OrgId"])), _Configuration);
                    appSettingsProperties = _appSettingsProperties;

        }


        #region New Web API for Assign Employee
        [HttpPost]

        public async Task<CommonDataOut> BindEmployeeDetails()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                // This is the only data call in the controller made without await; BindDropDowns
                // returns its DataSet directly.
                var HealthPackageDetails = _AssignEmployeeDB.BindDropDowns();


                // Data is encrypted and sent even when the first table is empty; only the status
                // and message switch to Error and "No record found!!!". If the DataSet has no
                // tables, indexing Tables[0] throws and the catch below handles it.
                commonDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HealthPackageDetails)),
                    StatusCode = HealthPackageDetails.Tables[0].Rows.Count > 0 ? (int)status.Success : (int)status.Error,
                    StatusMessage = HealthPackageDetails.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"

                };
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, because the try block always returns.
            return new CommonDataOut
            {
                StatusCode = (int)status.Error,
                StatusMessage = "Please try again"
            };
        }





        [HttpPost]


        public async Task<CommonDataOut> GetAssignEmployeeList()
        {

            CommonDataOut commonDataOut;
            try
            {
                string requestBody = "";
                AssignEmployee assignEmployee;
                // Disposing the StreamReader at the end of this using also disposes the request
                // body stream it wraps, so the body can be read only here.
                using (StreamReader sr = new StreamReader(Request.Body))

                {
                    requestBody = await sr.ReadToEndAsync();

                    // Json.NET returns null for an empty body, so the DB call below can receive a
                    // null AssignEmployee.
                    assignEmployee = JsonConvert.DeserializeObject<AssignEmployee>(requestBody.ToString());
                }

                var CompantDetailsOnAppLoadData = await _AssignEmployeeDB.GetAssignEmployeeList(assignEmployee);


                // Success here depends only on the result being non-null, not on a row count. A
                // null result gives Error with Data left null.
                commonDataOut = new CommonDataOut
                {
                    Data = CompantDetailsOnAppLoadData != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CompantDetailsOnAppLoadData)) : null,
                    StatusCode = CompantDetailsOnAppLoadData != null ? (int)status.Success : (int)status.Error,
                    StatusMessage = CompantDetailsOnAppLoadData != null ? "Success" : "No record found!!!"

                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // This action alone returns the administrator-contact message on failure; the
                // others return "Please try again".
                return new CommonDataOut
                {

                    StatusCode = (int)status.Error,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }


        [HttpPost]

        public async Task<CommonDataOut> LoadRoundGroupMaster()
        {

            try
            {
                string requestBody = "";
                AssignHealthPackage assignEmployee;
                using (StreamReader sr = new StreamReader(Request.Body))

                {
                    requestBody = await sr.ReadToEndAsync();

                    // The body is bound to AssignHealthPackage, not AssignEmployee, before it is
                    // passed to LoadRoundGroupMaster.
                    assignEmployee = JsonConvert.DeserializeObject<AssignHealthPackage>(requestBody.ToString());
                }

                var CompantDetailsOnAppLoadData = await _AssignEmployeeDB.LoadRoundGroupMaster(assignEmployee);


                // The encrypted data is returned only when Common.CheckDsIsNull returns true.
                // Otherwise control falls through to the generic error below.
                if (Common.CheckDsIsNull(CompantDetailsOnAppLoadData))
                {

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CompantDetailsOnAppLoadData)),
                        StatusCode = (int)status.Success,
                        StatusMessage = "Success"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            // The same response covers a false check and a caught exception, so a caller cannot
            // tell the two apart.
            return new CommonDataOut
            {

                StatusCode = (int)status.Error,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]

        public async Task<CommonDataOut> EmployeeAssignDropDown()
        {

            try
            {

                // No request body is read; the dropdown data comes from the database call alone.
                var sectionData = await _AssignEmployeeDB.EmployeeAssignDropDownList();


                if (Common.CheckDsIsNull(sectionData))
                {

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(sectionData)),
                        StatusCode = (int)status.Success,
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

                StatusCode = (int)status.Error,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]

        public async Task<CommonDataOut> AddAssignEmployeeList()
        {

            try
            {
                string requestBody = "";
                AssignEmployee assignEmployee;
                using (StreamReader sr = new StreamReader(Request.Body))

                {
                    requestBody = await sr.ReadToEndAsync();

                    assignEmployee = JsonConvert.DeserializeObject<AssignEmployee>(requestBody.ToString());
                }

                var assignsdata = await _AssignEmployeeDB.AddAssignEmployeeList(assignEmployee);
                // The integer from AddAssignEmployeeList decides the outcome. For example, 3 is
                // positive, so the response is Success with Data holding the encrypted JSON text
                // "3". Zero or a negative value falls through to "Please try again".
                int result = assignsdata;

            if(result >0)
                    {

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(assignsdata)),
                        StatusCode = (int)status.Success,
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

                StatusCode = (int)status.Error,
                StatusMessage = "Please try again"
            };
        }



        /// <summary>
        /// Unlike the other actions, this one has no HTTP method attribute, so its route accepts
        /// any HTTP method.
        /// </summary>
        public async Task<CommonDataOut> EmployeeAssignListGet()
        {
            try
            {
                string requestBody = "";
                AssignEmployee assignEmployee;
                using (StreamReader sr = new StreamReader(Request.Body))

                {
                    requestBody = await sr.ReadToEndAsync();

                    assignEmployee = JsonConvert.DeserializeObject<AssignEmployee>(requestBody.ToString());
                }

                var listdata = await _AssignEmployeeDB.EmployeeAssignListGet(assignEmployee);


                // A null DataSet goes straight to the generic error. A non-null one is always
                // returned with its data, and an empty first table only changes the status to
                // Error and the message to "No record found!!!".
                if (listdata != null)
                {

                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(listdata)),
                        StatusCode = listdata.Tables[0].Rows.Count > 0 ? (int)status.Success : (int)status.Error,
                        StatusMessage = listdata.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"

                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
                // Reached when listdata is null or when any step above threw.
                return new CommonDataOut
                {

                    StatusCode = (int)status.Error,
                    StatusMessage = "Please try again"
                };
            
        }
        #endregion

    }
}
