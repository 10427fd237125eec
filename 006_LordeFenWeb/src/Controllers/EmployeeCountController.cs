/*
 * Serves three POST dashboard actions that return employee counts for the organisation given in
 * the OrgId header. Each reads a JSON EmployeeCountIn from the raw request body and passes it to
 * the matching EmployeeCountService method. It then copies the service's status code and message
 * into CommonDataOut. The whole service result is serialised, run through
 * Common.EncryptAPIData_unicode and placed in Data. On any exception the error is logged and
 * whatever had been set on the response so far is returned.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// This Controller is used for  Manage counter dashboard Activity
    /// Input      : "No Input mapping required"
    /// Outputs    : "No Output mapping required"
    /// </summary> 
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(new object[] { 2, 5, 4 })]
    public class EmployeeCountController : ControllerBase
    {
        #region --> CONTRUCTOR
        // A missing or non-numeric OrgId header makes int.Parse throw, so every action here needs
        // that header.
        public EmployeeCountController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration)
        {
            this._Configuration = configuration;
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }
        #endregion

        #region --> CLASS VARIABLE DECLARATION
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        #endregion
        /// <summary>
        /// <property>
        /// Property reference for EmployeeCountService 
        /// </summary>
        private EmployeeCountService EmployeeCountServiceClient
        {
            get
            {
                // A new service is built on each read with the header-derived connection string.
                return new EmployeeCountService(strConnectionString);
            }
        }

        #region --> Get Dashboard Employee count List 
        /// <summary>
        /// <method>
        /// this method give you counter dashboard Colores
        /// </summary>
        /// <return type="CommonDataOut"></return> 
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeCountList()
        {
            EmployeeCountIn EmployeeCountObj = new EmployeeCountIn();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            EmployeeCountList EmployeeCountListObj = new EmployeeCountList();
            try
            {
                String data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                    // The filter is passed to the service as sent; nothing in it is set or
                    // replaced from the session here.
                    EmployeeCountObj = JsonConvert.DeserializeObject<EmployeeCountIn>(data.ToString());
                }
                
                EmployeeCountListObj = await EmployeeCountServiceClient.GetEmployeeCountList(EmployeeCountObj);
                commonDataOutObj.StatusCode = EmployeeCountListObj.StatusCode;
                commonDataOutObj.StatusMessage = EmployeeCountListObj.StatusMessage;
                // Because the full result object is serialised, the status appears both in the
                // plain fields and inside the encrypted payload.
                commonDataOutObj.Data =Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeCountListObj));
                
                

            }
            catch (Exception ex)
            {
                // If the service call throws, the response keeps the values CommonDataOut starts
                // with and has no Data. If only serialisation or encryption throws, the copied
                // status and message remain but Data is empty.
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        #region--> Get Employee Count List Type Wise
        /// <summary>
        /// <method>
        /// this method give you counter dashboard Colores  Type Wise
        /// </summary>
        /// <return type="CommonDataOut"></return> 
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeCountListTypeWise()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ExaminationSummaryTypeWiseOut ExaminationSummaryTypeWiseOutObj = new ExaminationSummaryTypeWiseOut();
            EmployeeCountIn EmployeeCountObj = new EmployeeCountIn();
            try
            {
                String data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                    EmployeeCountObj = JsonConvert.DeserializeObject<EmployeeCountIn>(data.ToString());
                }
                // Same request handling as GetEmployeeCountList, but the service returns a
                // type-wise summary object.
                ExaminationSummaryTypeWiseOutObj = await EmployeeCountServiceClient.GetEmployeeCountListTypeWise(EmployeeCountObj);
                commonDataOutObj.StatusCode = ExaminationSummaryTypeWiseOutObj.StatusCode;
                commonDataOutObj.StatusMessage = ExaminationSummaryTypeWiseOutObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationSummaryTypeWiseOutObj));
            }
            catch (Exception ex)
            {
                // The failure is logged and the response is returned as far as it was filled.
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion

        #region --> Get Employee Count Employee List
        /// <summary>
        /// <method>
        /// this method give you counter dashboard Colores for Employee
        /// </summary>
        /// <return type="CommonDataOut"></return> 
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeCountEmployeeList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            ExaminationCountEmployeeDetailOut EmployeeCountObj = new ExaminationCountEmployeeDetailOut();
            EmployeeCountIn EmployeeCountIn = new EmployeeCountIn();
            try
            {
                String data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    data = body;
                    EmployeeCountIn = JsonConvert.DeserializeObject<EmployeeCountIn>(data.ToString());
                }
                // Same request handling again, with the service returning per-employee count
                // details.
                EmployeeCountObj= await EmployeeCountServiceClient.GetEmployeeCountEmployeeList(EmployeeCountIn);
                commonDataOutObj.StatusCode = EmployeeCountObj.StatusCode;
                commonDataOutObj.StatusMessage = EmployeeCountObj.StatusMessage;
                commonDataOutObj.Data =Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmployeeCountObj));

                
            }
            catch (Exception ex)
            {
                // The failure is logged and the response is returned as far as it was filled, with
                // no Data if the service call threw.
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        #endregion
    }
}
