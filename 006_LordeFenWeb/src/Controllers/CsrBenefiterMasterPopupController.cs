/*
 * Two actions take an encrypted JSON request for CSR benefiter details and send back an encrypted
 * result wrapped in CommonDataOut. The connection string is chosen per organisation when the
 * controller is built. Each action then gets a fresh EmployeeDetailsDB through a property that
 * reads that connection. CsrBenefiterDataSave cleans the birth date and stamps the session's org
 * and location before creating the record. LoadOtherMaxCode asks the same DB class for a code
 * value. Both actions log any exception and return status 0 with a retry message instead of
 * throwing.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Net;
using System.Net.Http.Headers;
using static LordeFen.Core.Common.Common;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace LordeFen.Web.Controllers
{

    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5, 4)]
    public class CsrBenefiterMasterPopupController : ControllerBase
    {
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;
        /// <summary>
        /// The org id comes from the session profile when one exists; otherwise it is parsed from
        /// the "OrgId" request header. A missing or non-numeric header makes int.Parse throw here,
        /// so the request fails before any action runs.
        /// </summary>
        public CsrBenefiterMasterPopupController(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }

        /// <summary>
        /// Each property read builds a new DB or helper object bound to the org-specific connection
        /// string, so no instance is shared between calls.
        /// </summary>
        public CsrBenefiterMasterPopupDB csrBenefiterMasterPopupService { get { return new CsrBenefiterMasterPopupDB(strConnectionString); } }
        public EmployeeDetailsDB employeeDetailsDB { get { return new EmployeeDetailsDB(strConnectionString); } }
        public CommonFunction _commonFunction { get { return new CommonFunction(strConnectionString, _Configuration); } }

        #region New
        [HttpPost]
        public async Task<CommonDataOut> CsrBenefiterDataSave()
        {
            CommonDataOut commonDataOut;
            EmployeeDetails employeeDetails = new EmployeeDetails();
            try
            {
                string requestBody, text;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    text = await sr.ReadToEndAsync();
                    requestBody = text;
                    employeeDetails = JsonConvert.DeserializeObject<EmployeeDetails>(requestBody);
                }

                // Birth dates on or before 1 Jan 1900 are treated as not given and replaced with
                // DateTime.MinValue. For example, 1899-12-31 becomes MinValue, while 1990-05-10
                // passes through unchanged. The literal reads the same in day-first and
                // month-first cultures.
                if (employeeDetails.DateOfBirth <= Convert.ToDateTime("01/01/1900"))
                {
                    employeeDetails.DateOfBirth = DateTime.MinValue;
                }
                // Org and location always come from the logged-in session and overwrite whatever
                // the client sent, so a record cannot be created under another organisation.
                employeeDetails.OrgId = SecuritySession.UserProfile.OrgId;
                employeeDetails.LocationId = SecuritySession.UserProfile.LocationId;
                var dataOut = await employeeDetailsDB.CreateCsrDetails(employeeDetails);
                long result = dataOut;
                // A positive value from CreateCsrDetails counts as success. For example, a return
                // of 57 gives StatusCode 1 and encrypted "57"; a return of 0 gives StatusCode 0
                // with "No record found!!!", though Data still carries the encrypted 0.
                commonDataOut = new CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = (result > 0) ? 1 : 0,
                    StatusMessage = (result > 0) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Any failure, including bad JSON or a missing session profile, is logged and
                // reported as status 0 with no Data.
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadOtherMaxCode()
        {
            CommonDataOut commonDataOut;
            EmployeeDetails employeeDetails = new EmployeeDetails();
            try
            {
                // Get Body Data
                string requestBody, text;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    text = await sr.ReadToEndAsync();
                    requestBody = text;
                    employeeDetails = JsonConvert.DeserializeObject<EmployeeDetails>(requestBody);
                }

                // The returned code string is sent back encrypted. Status is 1 whenever no
                // exception occurs, even if the string is null or empty.
                var dataOut = await employeeDetailsDB.LoadOtherMaxCode();
                string result = dataOut;
                commonDataOut = new CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOut;
        }


        #endregion New
    }
}
