/*
 * Serves employee search data: checkbox option lists, filtered employee lists and two employee
 * health dashboards. The constructor picks the database connection for one organization, taken
 * from the signed-in user's session profile or, if there is none, from the OrgId request header,
 * and every helper object built afterwards uses that connection. Each action reads the raw body as
 * JSON into a request model, calls a stored procedure or a service, and returns a CommonDataOut
 * whose Data is the encrypted JSON of the result. The list actions answer 0 with no Data when
 * nothing is found, the dashboard actions pass on the service's own status, and exceptions are
 * logged and turned into failure responses.
 */
#nullable disable
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Component.EmployeeImport;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// All actions require a Bearer token and carry DecryptAPIRequest, here with no arguments.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest]
    public class SearchEmployeesController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;
        /// <summary>
        /// ASP.NET Core creates a controller per request, so the organization chosen here applies
        /// only to the current call.
        /// </summary>
        public SearchEmployeesController(
            IOptions<ConnectionStrings> _strConnectionString
           , IWebHostEnvironment webHostEnvironment
           , IHttpContextAccessor context
           , Microsoft.Extensions.Configuration.IConfiguration configuration
           , IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration = configuration;
            // The session OrgId is used when a profile exists; otherwise the OrgId header is
            // parsed. A missing or non-numeric header makes Int32.Parse throw, so the controller
            // cannot be created and no action runs. Example: with no session profile and the
            // header OrgId: 12, the connection string for organization 12 is used.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// Builds a new clConn over the organization's connection string on each access.
        /// GetCheckBoxLists reads it once for the call and once for each parameter, so all of these
        /// are separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Creates a new CriteriaGroupDB on each access, using the organization's connection and
        /// the app settings.
        /// </summary>
        public CriteriaGroupDB criteriaGroupDB
        {
            get { return new CriteriaGroupDB(strConnectionString, appSettingsProperties); }
        }
        EmployeeImport EmployeeImportObj
        {
            get
            {
                return new EmployeeImport(strConnectionString, appSettingsProperties); ;
            }
        }

        /// <summary>
        /// Creates a new AppointmentSchedulingService on each access; both dashboard actions use
        /// it.
        /// </summary>
        public AppointmentSchedulingService appointmentSchedulingService { get { return new AppointmentSchedulingService(strConnectionString, _Configuration, appSettingsProperties); } }

        #region "GetCheckBoxLists"

        [HttpPost]
        public async Task<CommonDataOut> GetAllCheckBoxLists()
        {
            try
            {
                TestDue testDue;
                string requestBody, jsonString;
                // The body must deserialize into TestDue. A JSON null body leaves testDue null,
                // which makes GetCheckBoxLists fail and return null.
                using (StreamReader sr = new(Request.Body))
                {
                    jsonString = await sr.ReadToEndAsync();
                    requestBody = jsonString;
                    testDue = JsonConvert.DeserializeObject<TestDue>(requestBody);
                }

                // GetCheckBoxLists returns null on any error. Reading Count on null then throws,
                // so that case ends in the generic "Please try again" response rather than "No
                // record found!!!".
                var lstRes = await GetCheckBoxLists(testDue);
                var _ddlRound = lstRes;
                // An empty list gives status 0 and leaves Data null.
                CommonDataOut commonDataOutObj = new()
                {
                    Data = _ddlRound.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_ddlRound)) : null,
                    StatusCode = _ddlRound.Count > 0 ? 1 : 0,
                    StatusMessage = _ddlRound.Count > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion "GetCheckBoxLists"

        [HttpPost]
        public async Task<CommonDataOut> GetSearchLists()
        {
            try
            {
                CriteriaGroup criteriaGroupObj;
                string requestBody, jsonString;
                using (StreamReader sr = new(Request.Body))
                {
                    jsonString = await sr.ReadToEndAsync();
                    requestBody = jsonString;
                    criteriaGroupObj = JsonConvert.DeserializeObject<CriteriaGroup>(requestBody);
                }

                // The whole CriteriaGroup from the body is passed to BindEmployeeDatas. Only the
                // first table of the returned DataSet decides the status, while Data carries every
                // table.
                var lstRes = await criteriaGroupDB.BindEmployeeDatas(criteriaGroupObj);
                var _ret = lstRes;
                CommonDataOut commonDataOutObj = new()
                {
                    Data = _ret.Tables[0].Rows.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_ret)) : null,
                    StatusCode = _ret.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = _ret.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }


        #region "GetCheckBoxLists"
        /// <summary>
        /// Loads checkbox options through the stored procedure
        /// [sExamination].[pGetCheckBoxLists_Ng]. Organization and location come from the session
        /// profile rather than from the request or the constructor's header lookup, so a request
        /// with no session profile throws here. That exception is caught and returns null. The flag
        /// and the two id strings come from the TestDue body.
        /// </summary>
        private async Task<List<DDlRoundDropDownList>> GetCheckBoxLists(TestDue testDue)
        {
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>("[sExamination].[pGetCheckBoxLists_Ng]", CommandType.StoredProcedure,
              new Microsoft.Data.SqlClient.SqlParameter[]
                 {
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())
                            ,clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, 4, testDue.flag.ToString())
                            ,clConnObj.GetSqlParam("@rlocationid", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                            ,clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, testDue.DepartmentGroupStr)
                            ,clConnObj.GetSqlParam("@rEmployeeTypeIds", SqlDbType.NVarChar, testDue.EmployeeTypeStr)


                 });
                var resultObj = result;
                return resultObj.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        #endregion "GetCheckBoxLists"


        #region "GetEmployeeHealthDataList"
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeHealthDataList()
        {
            // These initial objects are replaced by the deserialized body and the service result;
            // they only give the variables a value before the try.
            StoreLocationListIn regulatoryModel = new StoreLocationListIn();
            EmployeeDashboardDetailsOut employeeDashboardDetailsOut = new EmployeeDashboardDetailsOut();
            CommonDataOut commonDataOutObj = new();
            try
            {
                string requestBody, jsonString;
                using (var reader = new StreamReader(Request.Body))
                {
                    jsonString = await reader.ReadToEndAsync();
                    requestBody = jsonString;
                    regulatoryModel = JsonConvert.DeserializeObject<StoreLocationListIn>(requestBody);
                }
                var res = await appointmentSchedulingService.getEmployeeHealthDataList(regulatoryModel);
                employeeDashboardDetailsOut = res;
                // The status code and message come straight from the service result, and Data
                // encrypts that whole result, including its own status fields.
                commonDataOutObj.StatusCode = employeeDashboardDetailsOut.StatusCode;
                commonDataOutObj.StatusMessage = employeeDashboardDetailsOut.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(employeeDashboardDetailsOut));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                // -1 marks an exception, distinct from whatever status the service reports on its
                // own. Data stays unset.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;


        }

        #endregion "GetEmployeeHealthDataList"


        #region "GetEmployeeMHIDetailDashboard"
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeMHIDetailDashboard()
        {
            StoreLocationListIn regulatoryModel = new StoreLocationListIn();
            EmployeeDashboardDetailsOut employeeDashboardDetailsOut = new EmployeeDashboardDetailsOut();
            CommonDataOut commonDataOutObj = new();
            try
            {
                string requestBody, jsonString;
                using (var reader = new StreamReader(Request.Body))
                {
                    jsonString = await reader.ReadToEndAsync();
                    requestBody = jsonString;
                    regulatoryModel = JsonConvert.DeserializeObject<StoreLocationListIn>(requestBody);
                }
                // Follows the same flow as GetEmployeeHealthDataList, but calls the MHI detail
                // dashboard instead.
                var res = await appointmentSchedulingService.GetEmployeeMHIDetailDashboard(regulatoryModel);
                employeeDashboardDetailsOut = res;
                commonDataOutObj.StatusCode = employeeDashboardDetailsOut.StatusCode;
                commonDataOutObj.StatusMessage = employeeDashboardDetailsOut.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(employeeDashboardDetailsOut));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return commonDataOutObj;
            }
            return commonDataOutObj;


        }

        #endregion "GetEmployeeMHIDetailDashboard"

    }

    public class TestDue
    {
        /// <summary>
        /// Sent to the procedure as NVarChar text, exactly as received in the body.
        /// </summary>
        public string DepartmentGroupStr { get; set; }
        public string EmployeeTypeStr { get; set; }
        public int flag { get; set; }
    }
}
