/*
 * Exposes four POST endpoints that accept a JSON array of employee records and hand it,
 * re-serialised into EmployeeDatas.JSONValues, to an EmployeeImport method for the organisation
 * named by the OrgId header. Each route calls a different import method. The v1 integration route
 * first copies source fields into internal field names and sends the list in batches, while the
 * other three send the whole list in one call. The import's status code and validation message are
 * copied into the response, and exceptions are logged and reported with the exception text.
 * EmployeeImport and AppointmentSchedulingService are created anew on each property read.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.EmployeeImportBE;
using LordeFen.Infrastructure.Component.EmployeeImport;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Portal.Portal.Entity.CommonDataOut;
using EmployeeDetailsNew = LordeFen.Portal.Portal.Entity.EmployeeDetailsNew;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// This Controller is used for Employee Activity
    /// Input      : Employee
    /// Outputs    : Employee
    /// </summary> 
    [ApiVersion("1.0")]
    [ApiVersion("2.0")]
    [ApiVersion("3.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class EmployeeController : ControllerBase
    {
        public readonly IConfiguration configuration;
        #region --> CONTRUCTOR
        /// <summary>
        /// The connection string always comes from the OrgId header and replaces the injected
        /// options. A missing or non-numeric header makes int.Parse throw, so every endpoint here
        /// needs that header.
        /// </summary>
        public EmployeeController(IConfiguration _configuration, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IOptions<AppSettings> _appSettings)
        {
            configuration = _configuration;
            strConnectionString = _strConnectionString;
            appSettings = _appSettings;
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), configuration);
        }
        #endregion

        #region --> CLASS VARIABLE DECLARATION
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        #endregion

        /// <summary>
        /// <property>
        /// Property reference for AppointmentSchedulingService 
        /// </summary>
        public AppointmentSchedulingService appointmentSchedulingService
        {
            get
            {
                // Built anew on each read with the header-derived connection string, configuration
                // and app settings.
                return new AppointmentSchedulingService(strConnectionString, configuration, appSettings);
            }
        }



        #region --> Client Employee Import
        private EmployeeImport EmployeeImportObj
        {
            // Each read creates a new EmployeeImport, so every batch in the loop below goes
            // through its own instance.
            get { return new EmployeeImport(strConnectionString, appSettings); }
        }

        #region -----> API to Save Employee Response Data with list 
        /// <summary>
        /// <method>
        /// this method give you success if all work good
        /// </summary>
        /// <return type="CommonDataoOut"></return>
        [Route("api/v1.0/Employee/EmployeeDataSAPIntegration")]
        [HttpPost]
        public async Task<CommonDataOut> SaveEmployeeResponseDataswithlist()
        {
            // Start, batch and result messages in this controller all go through Log.Error, so
            // they appear wherever error-level output is routed.
            Log.Error("api/v1.0/Employee/EmployeeDataSAPIntegration - Started");
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            // One input object is reused for every batch; only its JSONValues is replaced before
            // each import call.
            EmployeeDatas LoggedInUserInObj = new EmployeeDatas();
            EmployeeDatasOut ILoggedInUserTostrategicOutObj = new EmployeeDatasOut();
            try
            {
                String data;
                List<EmployeeDetailsNew> EmployeeDetailsNewObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    data = body;
                    // A body of the JSON literal null leaves the list null, so the ForEach below
                    // throws and the catch returns status -1.
                    EmployeeDetailsNewObj = JsonConvert.DeserializeObject<List<EmployeeDetailsNew>>(data.ToString());
                }

                // Batch size comes from a static value on Startup. For 250 records and a size of
                // 100, i runs 0, 100, 200, giving batches of 100, 100 and 50, logged as batches 1,
                // 2 and 3.
                int batchSize = Startup.CalterioBatchSize;
                bool batchFailed = false;
                // Copies each source field into the name the import reads. Location and
                // SubLocation both receive Location_City, and the source fields stay set, so both
                // sets are serialised.
                EmployeeDetailsNewObj.ForEach(emp =>
                {
                    emp.Business = emp.Strategic_BU;
                    emp.SubBusiness = emp.Business_Unit;
                    emp.Company = emp.Sub_Line_of_Business;
                    emp.CompanyGroup = emp.Line_of_Business;
                    emp.Function_ = emp.Department_1_0;
                    emp.DepartmentGroup = emp.Department_1_1;
                    emp.Department = emp.Department_1_1_1;
                    emp.SubLocation = emp.Location_City;
                    emp.Location = emp.Location_City;
                });

                // An empty list skips the loop, so the response keeps the status and message that
                // CommonDataOut starts with.
                for (int i = 0; i < EmployeeDetailsNewObj.Count; i += batchSize)
                {
                    var currentBatch = EmployeeDetailsNewObj.Skip(i).Take(batchSize).ToList();
                    String JSONValues = JsonConvert.SerializeObject(currentBatch);
                    LoggedInUserInObj.JSONValues = JSONValues;

                    Log.Error("batch started");
                    ILoggedInUserTostrategicOutObj = await EmployeeImportObj.adanisapintegration(LoggedInUserInObj);
                    // While no batch has failed, each successful batch overwrites the response, so
                    // a fully successful run returns the last batch's message.
                    if (ILoggedInUserTostrategicOutObj.StatusCode == 1)
                    {
                        if (!batchFailed)
                        {
                            CommonDataOutObj.StatusCode = ILoggedInUserTostrategicOutObj.StatusCode;
                            CommonDataOutObj.StatusMessage = ILoggedInUserTostrategicOutObj.ValidationMessage;
                        }
                        Log.Error(ILoggedInUserTostrategicOutObj.ValidationMessage + " ----- Updated Data Count = " + currentBatch.Count.ToString());
                    }
                    else
                    {
                        // Once any batch fails, later successes no longer touch the response, but
                        // a later failure overwrites it, so the last failure's status and message
                        // are returned. Remaining batches are still sent after a failure.
                        batchFailed = true;
                        CommonDataOutObj.StatusCode = ILoggedInUserTostrategicOutObj.StatusCode;
                        CommonDataOutObj.StatusMessage = ILoggedInUserTostrategicOutObj.ValidationMessage;
                        Log.Error($"Batch {i / batchSize + 1} Failed: {ILoggedInUserTostrategicOutObj.ValidationMessage} - {DateTime.Now:G}");

                    }
                }

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                // The full exception text, stack trace included, becomes the message, with status
                // -1.
                CommonDataOutObj.StatusMessage = ex.ToString();
                CommonDataOutObj.StatusCode = -1;
            }
            return CommonDataOutObj;
        }
        #endregion

        #region -----> API to Save Employee Response Data with list MELLETO
        /// <summary>
        /// <method>
        /// this method give you success if all work good
        /// </summary>
        /// <return type="CommonDataoOut"></return>
        [Route("api/v2.0/Employee/EmployeeDataSAPIntegration")]
        [HttpPost]
        public async Task<CommonDataOut> SaveEmployeeResponseDatasOfMELLETO()
        {
            Log.Error("api/v2.0/Employee/EmployeeDataSAPIntegration - Started");
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeDatas LoggedInUserInObj = new EmployeeDatas();
            EmployeeDatasOut ILoggedInUserTostrategicOutObj = new EmployeeDatasOut();
            try
            {
                String data;
                List<EmployeeDetailsNew> EmployeeDetailsNewObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    data = body;
                    EmployeeDetailsNewObj = JsonConvert.DeserializeObject<List<EmployeeDetailsNew>>(data.ToString());
                }
                // Unlike the v1 route, there is no field remapping and no batching, so a single
                // import call decides the result.
                String JSONValues = JsonConvert.SerializeObject(EmployeeDetailsNewObj);
                LoggedInUserInObj.JSONValues = JSONValues;
                ILoggedInUserTostrategicOutObj = await EmployeeImportObj.aemlsapintegration(LoggedInUserInObj);
                CommonDataOutObj.StatusCode = ILoggedInUserTostrategicOutObj.StatusCode;
                CommonDataOutObj.StatusMessage = ILoggedInUserTostrategicOutObj.ValidationMessage;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusMessage = ex.ToString();
                CommonDataOutObj.StatusCode = -1;
            }
            return CommonDataOutObj;
        }
        #endregion

        #region -----> API to Save Employee Response Data with batch for EvveTra
        /// <summary>
        /// <method>
        /// this method give you success if all work good
        /// </summary>
        /// <return type="CommonDataoOut"></return>
        [Route("api/v3.0/Employee/EmployeeDataSAPIntegration")]
        [HttpPost]
        public async Task<CommonDataOut> SaveEmployeeResponseDatasOfEvveTra()
        {
            Log.Error("api/v3.0/Employee/EmployeeDataSAPIntegration - Started");
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeDatas LoggedInUserInObj = new EmployeeDatas();
            EmployeeDatasOut ILoggedInUserTostrategicOutObj = new EmployeeDatasOut();
            try
            {
                String data;
                List<EmployeeDetailsNew> EmployeeDetailsNewObj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    data = body;
                    EmployeeDetailsNewObj = JsonConvert.DeserializeObject<List<EmployeeDetailsNew>>(data.ToString());
                }
                String JSONValues = JsonConvert.SerializeObject(EmployeeDetailsNewObj);
                LoggedInUserInObj.JSONValues = JSONValues;
                // Same flow as the v2 route, but handed to a different import method.
                ILoggedInUserTostrategicOutObj = await EmployeeImportObj.wecaresapintegration(LoggedInUserInObj);
                CommonDataOutObj.StatusCode = ILoggedInUserTostrategicOutObj.StatusCode;
                CommonDataOutObj.StatusMessage = ILoggedInUserTostrategicOutObj.ValidationMessage;

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusMessage = ex.ToString();
                CommonDataOutObj.StatusCode = -1;
            }
            return CommonDataOutObj;
        }
        #endregion

        #region -----> API to Save Employee Data For Torlalor Batch
        /// <summary>
        /// <method>
        /// this method give you success if all work good
        /// </summary>
        /// <return type="CommonDataoOut"></return>
        [Route("api/v1.0/Employee/ImportEmployeeList")]
        [HttpPost]
        public async Task<ObjectResult> SaveEmployeeResponseDatasOfTorlalor () {
            Log.Error("api/v1.0/Employee/ImportEmployeeList - Started");
            CommonDataOut CommonDataOutObj = new CommonDataOut();
            EmployeeDatas LoggedInUserInObj = new EmployeeDatas();
            EmployeeDatasOut ILoggedInUserTostrategicOutObj = new EmployeeDatasOut();

            try {
                string data;
                List<EmployeeDetailsNew> employeeDetailsNewObj;
                using (StreamReader sr = new StreamReader(Request.Body)) {
                    var body = await sr.ReadToEndAsync();
                    data = body;
                    employeeDetailsNewObj = JsonConvert.DeserializeObject<List<EmployeeDetailsNew>>(data);
                }
                // Every record's DateOfJoining is overwritten with one fixed value before import,
                // whatever the body contained.
                employeeDetailsNewObj.ForEach(emp => {
                    emp.DateOfJoining = "01/11/2023";
                });
                string JSONValues = JsonConvert.SerializeObject(employeeDetailsNewObj);
                LoggedInUserInObj.JSONValues = JSONValues;
                ILoggedInUserTostrategicOutObj = await EmployeeImportObj.torlalorsapintegration(LoggedInUserInObj);
                CommonDataOutObj.StatusCode = ILoggedInUserTostrategicOutObj.StatusCode;
                CommonDataOutObj.StatusMessage = ILoggedInUserTostrategicOutObj.ValidationMessage;
            } catch (Exception ex) {
                Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusMessage = ex.ToString();
                // 500 is set here because this method uses the status value as the HTTP status
                // code below.
                CommonDataOutObj.StatusCode = 500;
            }
            // The import's StatusCode becomes the HTTP status of the response and its message the
            // body; whatever number the import returns is passed through unchanged.
            return StatusCode(CommonDataOutObj.StatusCode,CommonDataOutObj.StatusMessage);
        }
        #endregion

        #endregion
    }
}
