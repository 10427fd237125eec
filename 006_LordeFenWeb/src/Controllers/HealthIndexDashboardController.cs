/*
 * Serves a set of POST actions that each return one result set from HealthIndexDashboardService,
 * each action forwarding to a different query method. Every action takes the same path: read the
 * raw request body, deserialize it as JSON into that action's input DTO, await one service method,
 * copy the result's StatusCode and StatusMessage onto a CommonDataOut, and set Data to the string
 * Common.EncryptAPIData_unicode returns for the serialized result. The only state the actions
 * share is the connection settings. The constructor resolves them once per controller instance
 * from the OrgId request header, and every service instance the private property creates reads
 * them. Exceptions inside an action are logged with Serilog and not rethrown, so the caller still
 * gets a CommonDataOut holding whatever fields were set before the failure.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Infrastructure;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route template puts the method name into the URL, so renaming an action changes its
    /// address. With version 1.0, for example, SectorwiseHealthIndex is reached by posting to
    /// api/v1.0/HealthIndexDashboard/SectorwiseHealthIndex. Every action also requires a caller
    /// authenticated through the Bearer scheme, and the DecryptAPIRequest attribute is applied with
    /// its three arguments to the whole class.
    /// </summary>
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [ApiVersion("1.0")]

    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class HealthIndexDashboardController : ControllerBase
    {
        /// <summary>
        /// strConnectionString holds the organisation-specific connection settings chosen in the
        /// constructor, and every service instance reads them. _Configuration keeps the injected
        /// configuration because the lookup by organisation id needs it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString; public readonly IConfiguration _Configuration;
        /// <summary>
        /// ASP.NET Core builds controllers per request by default. The constructor can therefore
        /// read the current request's headers through IHttpContextAccessor and fix the connection
        /// settings for this one request.
        /// </summary>
        public HealthIndexDashboardController(IOptions<ConnectionStrings> _strConnectionString, IConfiguration Configuration, IHttpContextAccessor context)
        {
            _Configuration = Configuration;
            // The OrgId header is converted to a string and parsed as an integer. A header of 12,
            // for example, passes 12 and the configuration to Common.GetConnectionStringByOrgId. A
            // missing header converts to null and a value such as abc fails parsing, so
            // Int32.Parse throws in either case. That happens during construction, outside every
            // action's try block, so the per-action catch never sees it.
            strConnectionString = Common.GetConnectionStringByOrgId(Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }

        /// <summary>
        /// Each read of this property builds a fresh HealthIndexDashboardService bound to the
        /// organisation's connection settings. Every action reads it once, so no service instance
        /// is reused across calls.
        /// </summary>
        HealthIndexDashboardService HealthIndexDashboardServiceClient
        {
            get
            {
                return new HealthIndexDashboardService(strConnectionString);
            }
        }

        /// <summary>
        /// Posted to api/v1.0/HealthIndexDashboard/LoadRoundGroupDropDownList with a
        /// LoadRoundGroupDropDownIn body, this action returns the DropDownList from
        /// GetDropDownDataList. The response object is created before the try block, so even a
        /// failure on the first step returns a non-null CommonDataOut instead of an error.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadRoundGroupDropDownList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            DropDownList dropDownListObj = new DropDownList();
            LoadRoundGroupDropDownIn inputDto = new LoadRoundGroupDropDownIn();

            // Everything that can fail sits inside this block: reading the body, deserializing it,
            // the service call, serializing the result and transforming it. The catch below
            // handles a failure at any of these steps the same way.
            try
            {
                string data;
                // By default, disposing the StreamReader at the end of the using block also
                // disposes Request.Body. The body can therefore be read only this once in the
                // action, and any later read of it fails.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    // Newtonsoft matches JSON property names to DTO members case-insensitively and
                    // ignores unknown properties. Missing properties keep their default values. An
                    // empty body yields null, which replaces the default DTO created above and
                    // goes to the service as is. Malformed JSON throws and ends in the catch.
                    inputDto = JsonConvert.DeserializeObject<LoadRoundGroupDropDownIn>(data.ToString());
                }
                // This service call is the action's only data access. If it returns null, reading
                // StatusCode on the next line throws a NullReferenceException. That exception is
                // caught, and the response keeps the default values it was constructed with.
                var dataService = await HealthIndexDashboardServiceClient.GetDropDownDataList(inputDto);
                dropDownListObj = dataService;
                // The status fields are copied before Data is built. If serialization or
                // Common.EncryptAPIData_unicode throws afterwards, the caller still receives the
                // service's status with Data left unset.
                commonDataOutObj.StatusCode = dropDownListObj.StatusCode;
                commonDataOutObj.StatusMessage = dropDownListObj.StatusMessage;
                // Data is built from the JSON of the whole DropDownList, status fields included.
                // After the client turns Data back into JSON, StatusCode and StatusMessage appear
                // in two places: at the top level and inside that payload.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dropDownListObj));
            }
            catch (Exception ex)
            {
                // Only the exception and its message are logged. No status is written here, so the
                // client cannot tell a failure from an empty default response except by the
                // missing fields. The action still returns normally, which ASP.NET Core sends as a
                // 200 result.
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The sector breakdown follows the same read, query and wrap sequence with a
        /// HealthIndexSectorIn body. GetSectorwiseHealthIndexList supplies a SectorList, which
        /// provides both the status and the Data payload.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SectorwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            // The SectorList created here is overwritten by the service result before anything
            // reads it. The response is therefore always built from the service's object, never
            // from this default.
            SectorList sectorWiselistResponseObj = new SectorList();
            HealthIndexSectorIn inputDto = new HealthIndexSectorIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexSectorIn>(data.ToString());
                }
                // A HealthIndexSectorIn that is null or only partly filled reaches the service
                // exactly as deserialized, because this action checks none of its fields before
                // the call.
                var dataService = await HealthIndexDashboardServiceClient.GetSectorwiseHealthIndexList(inputDto);
                sectorWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = sectorWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = sectorWiselistResponseObj.StatusMessage;
                // Data is built from every serialized member of SectorList. Adding or renaming a
                // member of that type therefore changes the payload that every caller of this
                // endpoint receives.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(sectorWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The vertical breakdown reads a HealthIndexVerticalIn body and returns the VerticalList
        /// produced by GetVerticalwiseHealthIndexList, posted at
        /// api/v1.0/HealthIndexDashboard/VerticalwiseHealthIndex.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> VerticalwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            VerticalList verticalWiselistResponseObj = new VerticalList();
            HealthIndexVerticalIn inputDto = new HealthIndexVerticalIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    // The ToString call on a string returns that same string, so the text read
                    // from the body is what gets deserialized.
                    inputDto = JsonConvert.DeserializeObject<HealthIndexVerticalIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetVerticalwiseHealthIndexList(inputDto);
                verticalWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = verticalWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = verticalWiselistResponseObj.StatusMessage;
                // The serialized VerticalList carries its own copies of StatusCode and
                // StatusMessage alongside the rows. Both copies come from the same object, so they
                // always agree.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(verticalWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The location breakdown binds HealthIndexLocationIn and returns a LocationList. The same
        /// input type is also the body of GetLocationWisehealthIndexListTypeWise at the end of this
        /// class, so a change to it affects both endpoints.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LocationwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            LocationList locationWiselistResponseObj = new LocationList();
            HealthIndexLocationIn inputDto = new HealthIndexLocationIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexLocationIn>(data.ToString());
                }
                // The await releases the request thread while the query runs. Any exception the
                // task ends with is rethrown here and lands in this action's catch like the other
                // failures.
                var dataService = await HealthIndexDashboardServiceClient.GetLocationwiseHealthIndexList(inputDto);
                locationWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = locationWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = locationWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(locationWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The employee-level list uses HealthIndexEmployeeIn as input and EmployeeList as result.
        /// Both types are shared with the Top and Bottom employee actions that follow, and those
        /// differ from this one only in the service method they call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            EmployeeList employeeWiselistResponseObj = new EmployeeList();
            HealthIndexEmployeeIn inputDto = new HealthIndexEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexEmployeeIn>(data.ToString());
                }
                // The only step that differs from the Top and Bottom variants is this call to
                // GetEmployeewiseHealthIndexList. The body parsing and the response wrapping
                // around it are the same in all three.
                var dataService = await HealthIndexDashboardServiceClient.GetEmployeewiseHealthIndexList(inputDto);
                employeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = employeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = employeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(employeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// This action accepts the same body and returns the same EmployeeList shape as
        /// EmployeewiseHealthIndex. It calls TopEmployeewiseHealthIndex instead, so which rows
        /// count as top, and how many are returned, is decided in the service, not in this
        /// controller.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TopEmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            EmployeeList employeeWiselistResponseObj = new EmployeeList();
            HealthIndexEmployeeIn inputDto = new HealthIndexEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexEmployeeIn>(data.ToString());
                }
                // The controller passes the input through unchanged. Any limit or ordering field
                // inside HealthIndexEmployeeIn only matters if the service reads it.
                var dataService = await HealthIndexDashboardServiceClient.TopEmployeewiseHealthIndex(inputDto);
                employeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = employeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = employeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(employeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// This is the counterpart that calls BottomEmployeewiseHealthIndex. Its request and
        /// response shapes match the Top action, so a client switches between the two by changing
        /// only the last URL segment.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BottomEmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            EmployeeList employeeWiselistResponseObj = new EmployeeList();
            HealthIndexEmployeeIn inputDto = new HealthIndexEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexEmployeeIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.BottomEmployeewiseHealthIndex(inputDto);
                employeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = employeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = employeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(employeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The grade breakdown maps a HealthIndexGradeIn body to the GradeList from
        /// GetGradewiseHealthIndexList. It is the base of the grade combinations below, each of
        /// which adds sector, vertical, location or employee.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GradewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            GradeList gradeWiselistResponseObj = new GradeList();
            HealthIndexGradeIn inputDto = new HealthIndexGradeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexGradeIn>(data.ToString());
                }
                // If the service call faults, neither status field is copied. The caller then gets
                // a CommonDataOut with constructor defaults and the failure appears only in the
                // Serilog output.
                var dataService = await HealthIndexDashboardServiceClient.GetGradewiseHealthIndexList(inputDto);
                gradeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = gradeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = gradeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(gradeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The grade and sector combination reads HealthIndexGradeSectorIn and returns a
        /// GradeSectorList from GetGradeSectorwiseHealthIndexList. Each combined action has its own
        /// input type, so filters for both dimensions travel in one body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GradeSectorwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            GradeSectorList gradeSectorWiselistResponseObj = new GradeSectorList();
            HealthIndexGradeSectorIn inputDto = new HealthIndexGradeSectorIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexGradeSectorIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetGradeSectorwiseHealthIndexList(inputDto);
                gradeSectorWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = gradeSectorWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = gradeSectorWiselistResponseObj.StatusMessage;
                // The GradeSectorList serialized here determines the Data layout for this endpoint
                // alone. The other grade actions use different result types and payload layouts.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(gradeSectorWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The grade and vertical combination maps a HealthIndexGradeVerticalIn body to a
        /// GradeVerticalList from GetGradeVerticalwiseHealthIndexList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GradeVerticalwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            GradeVerticalList gradeVerticalWiselistResponseObj = new GradeVerticalList();
            HealthIndexGradeVerticalIn inputDto = new HealthIndexGradeVerticalIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexGradeVerticalIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetGradeVerticalwiseHealthIndexList(inputDto);
                gradeVerticalWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = gradeVerticalWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = gradeVerticalWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(gradeVerticalWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The grade and location combination reads HealthIndexGradeLocationIn and returns a
        /// GradeLocationList from GetGradeLocationwiseHealthIndexList, reached at
        /// api/v1.0/HealthIndexDashboard/GradeLocationwiseHealthIndex.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GradeLocationwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            GradeLocationList gradeLocationWiselistResponseObj = new GradeLocationList();
            HealthIndexGradeLocationIn inputDto = new HealthIndexGradeLocationIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexGradeLocationIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetGradeLocationwiseHealthIndexList(inputDto);
                gradeLocationWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = gradeLocationWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = gradeLocationWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(gradeLocationWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The grade and employee combination shares HealthIndexGradeEmployeeIn and
        /// GradeEmployeeList with the Top and Bottom grade-employee actions below. One client
        /// payload therefore works against all three endpoints.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GradeEmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            GradeEmployeeList gradeEmployeeWiselistResponseObj = new GradeEmployeeList();
            HealthIndexGradeEmployeeIn inputDto = new HealthIndexGradeEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexGradeEmployeeIn>(data.ToString());
                }
                // GetGradeEmployeewiseHealthIndexList is the unranked variant. The next two
                // actions call the ranked Top and Bottom service methods with the same DTO.
                var dataService = await HealthIndexDashboardServiceClient.GetGradeEmployeewiseHealthIndexList(inputDto);
                gradeEmployeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = gradeEmployeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = gradeEmployeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(gradeEmployeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// This action is identical to GradeEmployeewiseHealthIndex except that it calls
        /// TopGradeEmployeewiseHealthIndex. Which rows are selected is decided in the service.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TopGradeEmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            GradeEmployeeList gradeEmployeeWiselistResponseObj = new GradeEmployeeList();
            HealthIndexGradeEmployeeIn inputDto = new HealthIndexGradeEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexGradeEmployeeIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.TopGradeEmployeewiseHealthIndex(inputDto);
                gradeEmployeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = gradeEmployeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = gradeEmployeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(gradeEmployeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// This action mirrors the Top grade-employee action through
        /// BottomGradeEmployeewiseHealthIndex. The request and response types are unchanged, so
        /// only the URL segment distinguishes the two.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BottomGradeEmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            GradeEmployeeList gradeEmployeeWiselistResponseObj = new GradeEmployeeList();
            HealthIndexGradeEmployeeIn inputDto = new HealthIndexGradeEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexGradeEmployeeIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.BottomGradeEmployeewiseHealthIndex(inputDto);
                gradeEmployeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = gradeEmployeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = gradeEmployeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(gradeEmployeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The function breakdown maps a HealthIndexFunctionIn body to the FunctionList returned by
        /// GetFunctionwiseHealthIndexList. It is the base of the function combinations that follow.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FunctionwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            FunctionList functionWiselistResponseObj = new FunctionList();
            HealthIndexFunctionIn inputDto = new HealthIndexFunctionIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexFunctionIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetFunctionwiseHealthIndexList(inputDto);
                functionWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = functionWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = functionWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(functionWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The function and sector combination reads HealthIndexFunctionSectorIn. Unlike the grade
        /// and age-group combinations, the function combinations use HealthIndex-prefixed result
        /// types, here HealthIndexFunctionSectorList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FunctionSectorwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndexFunctionSectorList functionSectorWiselistResponseObj = new HealthIndexFunctionSectorList();
            HealthIndexFunctionSectorIn inputDto = new HealthIndexFunctionSectorIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexFunctionSectorIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetFunctionSectorwiseHealthIndexList(inputDto);
                functionSectorWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = functionSectorWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = functionSectorWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(functionSectorWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The function and vertical combination maps HealthIndexFunctionVerticalIn to a
        /// HealthIndexFunctionVerticalList from GetFunctionVerticalwiseHealthIndexList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FunctionVerticalwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndexFunctionVerticalList functionVerticalWiselistResponseObj = new HealthIndexFunctionVerticalList();
            HealthIndexFunctionVerticalIn inputDto = new HealthIndexFunctionVerticalIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexFunctionVerticalIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetFunctionVerticalwiseHealthIndexList(inputDto);
                functionVerticalWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = functionVerticalWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = functionVerticalWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(functionVerticalWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The function and location combination reads HealthIndexFunctionLocationIn and returns a
        /// HealthIndexFunctionLocationList. The next action uses both of these types as well.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FunctionLocationwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndexFunctionLocationList functionLocationWiselistResponseObj = new HealthIndexFunctionLocationList();
            HealthIndexFunctionLocationIn inputDto = new HealthIndexFunctionLocationIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexFunctionLocationIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetFunctionLocationwiseHealthIndexList(inputDto);
                functionLocationWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = functionLocationWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = functionLocationWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(functionLocationWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// This action reuses the function-location input and result types but calls
        /// GetFunctionLocationTypewiseHealthIndexList. The two endpoints therefore accept the same
        /// body and return the same shape, while the service decides how the rows are grouped.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FunctionLocationTypewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndexFunctionLocationList functionLocationWiselistResponseObj = new HealthIndexFunctionLocationList();
            HealthIndexFunctionLocationIn inputDto = new HealthIndexFunctionLocationIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexFunctionLocationIn>(data.ToString());
                }
                // The service method name is the only thing that separates this action from
                // FunctionLocationwiseHealthIndex, so moving either action means keeping the two
                // service calls distinct.
                var dataService = await HealthIndexDashboardServiceClient.GetFunctionLocationTypewiseHealthIndexList(inputDto);
                functionLocationWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = functionLocationWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = functionLocationWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(functionLocationWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The function and employee combination shares HealthIndexFunctionEmployeeIn and
        /// HealthIndexFunctionEmployeeList with the Top and Bottom function-employee actions after
        /// it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FunctionEmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndexFunctionEmployeeList functionEmployeeWiselistResponseObj = new HealthIndexFunctionEmployeeList();
            HealthIndexFunctionEmployeeIn inputDto = new HealthIndexFunctionEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexFunctionEmployeeIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetFunctionEmployeewiseHealthIndexList(inputDto);
                functionEmployeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = functionEmployeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = functionEmployeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(functionEmployeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// This action calls TopFunctionEmployeewiseHealthIndex with the unchanged DTO. The shape
        /// of the result matches the unranked function-employee list, so a client can parse all
        /// three the same way.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TopFunctionEmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndexFunctionEmployeeList functionEmployeeWiselistResponseObj = new HealthIndexFunctionEmployeeList();
            HealthIndexFunctionEmployeeIn inputDto = new HealthIndexFunctionEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexFunctionEmployeeIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.TopFunctionEmployeewiseHealthIndex(inputDto);
                functionEmployeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = functionEmployeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = functionEmployeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(functionEmployeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// This is the Bottom counterpart through BottomFunctionEmployeewiseHealthIndex. All three
        /// function-employee endpoints take the same body and differ only in the service call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BottomFunctionEmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndexFunctionEmployeeList functionEmployeeWiselistResponseObj = new HealthIndexFunctionEmployeeList();
            HealthIndexFunctionEmployeeIn inputDto = new HealthIndexFunctionEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexFunctionEmployeeIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.BottomFunctionEmployeewiseHealthIndex(inputDto);
                functionEmployeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = functionEmployeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = functionEmployeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(functionEmployeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The age-group breakdown maps HealthIndexAgeGroupIn to the AgeGroupList from
        /// GetAgeGroupwiseHealthIndexList. It is the base of the age-group combinations below.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AgeGroupwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            AgeGroupList ageGroupWiselistResponseObj = new AgeGroupList();
            HealthIndexAgeGroupIn inputDto = new HealthIndexAgeGroupIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexAgeGroupIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetAgeGroupwiseHealthIndexList(inputDto);
                ageGroupWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = ageGroupWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = ageGroupWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ageGroupWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The age-group and sector combination reads HealthIndexAgeGroupSectorIn and returns an
        /// AgeGroupSectorList, posted at
        /// api/v1.0/HealthIndexDashboard/AgeGroupSectorwiseHealthIndex.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AgeGroupSectorwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            AgeGroupSectorList ageGroupSectorWiselistResponseObj = new AgeGroupSectorList();
            HealthIndexAgeGroupSectorIn inputDto = new HealthIndexAgeGroupSectorIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexAgeGroupSectorIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetAgeGroupSectorwiseHealthIndexList(inputDto);
                ageGroupSectorWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = ageGroupSectorWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = ageGroupSectorWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ageGroupSectorWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The age-group and vertical combination maps a HealthIndexAgeGroupVerticalIn body to an
        /// AgeGroupVerticalList from GetAgeGroupVerticalwiseHealthIndexList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AgeGroupVerticalwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            AgeGroupVerticalList ageGroupVerticalWiselistResponseObj = new AgeGroupVerticalList();
            HealthIndexAgeGroupVerticalIn inputDto = new HealthIndexAgeGroupVerticalIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexAgeGroupVerticalIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetAgeGroupVerticalwiseHealthIndexList(inputDto);
                ageGroupVerticalWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = ageGroupVerticalWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = ageGroupVerticalWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ageGroupVerticalWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The age-group and location combination reads HealthIndexAgeGroupLocationIn and returns
        /// the AgeGroupLocationList from GetAgeGroupLocationwiseHealthIndexList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AgeGroupLocationwiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            AgeGroupLocationList ageGroupLocationWiselistResponseObj = new AgeGroupLocationList();
            HealthIndexAgeGroupLocationIn inputDto = new HealthIndexAgeGroupLocationIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexAgeGroupLocationIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetAgeGroupLocationwiseHealthIndexList(inputDto);
                ageGroupLocationWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = ageGroupLocationWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = ageGroupLocationWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ageGroupLocationWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// The age-group and employee combination shares HealthIndexAgeGroupEmployeeIn and
        /// AgeGroupEmployeeList with the Top and Bottom age-group-employee actions that close the
        /// list of grouped endpoints.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AgeGroupEmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            AgeGroupEmployeeList ageGroupEmployeeWiselistResponseObj = new AgeGroupEmployeeList();
            HealthIndexAgeGroupEmployeeIn inputDto = new HealthIndexAgeGroupEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexAgeGroupEmployeeIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.GetAgeGroupEmployeewiseHealthIndexList(inputDto);
                ageGroupEmployeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = ageGroupEmployeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = ageGroupEmployeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ageGroupEmployeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// This action calls TopAgeGroupEmployeewiseHealthIndex. Row selection happens in the
        /// service, and the response keeps the AgeGroupEmployeeList shape.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TopAgeGroupEmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            AgeGroupEmployeeList ageGroupEmployeeWiselistResponseObj = new AgeGroupEmployeeList();
            HealthIndexAgeGroupEmployeeIn inputDto = new HealthIndexAgeGroupEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexAgeGroupEmployeeIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.TopAgeGroupEmployeewiseHealthIndex(inputDto);
                ageGroupEmployeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = ageGroupEmployeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = ageGroupEmployeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ageGroupEmployeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// This action calls BottomAgeGroupEmployeewiseHealthIndex with the same DTO and wraps the
        /// result exactly as the Top variant does.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BottomAgeGroupEmployeewiseHealthIndex()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            AgeGroupEmployeeList ageGroupEmployeeWiselistResponseObj = new AgeGroupEmployeeList();
            HealthIndexAgeGroupEmployeeIn inputDto = new HealthIndexAgeGroupEmployeeIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexAgeGroupEmployeeIn>(data.ToString());
                }
                var dataService = await HealthIndexDashboardServiceClient.BottomAgeGroupEmployeewiseHealthIndex(inputDto);
                ageGroupEmployeeWiselistResponseObj = dataService;
                commonDataOutObj.StatusCode = ageGroupEmployeeWiselistResponseObj.StatusCode;
                commonDataOutObj.StatusMessage = ageGroupEmployeeWiselistResponseObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ageGroupEmployeeWiselistResponseObj));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Get LocationWisehealthIndexListTypeWise
        /// </summary>
        /// <remarks>
        /// Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(inobj)) - For Params
        /// Sample Request:
        /// {
        ///  "Data":"------------------------------------------"
        /// }
        /// </remarks>
        [HttpPost]
        public async Task<CommonDataOut> GetLocationWisehealthIndexListTypeWise()
        {
            // The body is parsed straight into HealthIndexLocationIn, the same input type
            // LocationwiseHealthIndex uses, so one client payload serves both endpoints. The
            // result type, HealthIndexLocationHealthWiseList, differs from that action's
            // LocationList.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthIndexLocationHealthWiseList busWiseObj = new HealthIndexLocationHealthWiseList();
            HealthIndexLocationIn inputDto = new HealthIndexLocationIn();

            try
            {
                string data;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var bodyAsync = await reader.ReadToEndAsync();
                    data = bodyAsync;
                    inputDto = JsonConvert.DeserializeObject<HealthIndexLocationIn>(data.ToString());
                }
                // The service method called here is GetHealthIndexLocationHelathTypeWise, spelled
                // as it stands. Renaming it on the service side means updating this call.
                var dataService = await HealthIndexDashboardServiceClient.GetHealthIndexLocationHelathTypeWise(inputDto);
                busWiseObj = dataService;
                commonDataOutObj.StatusCode = busWiseObj.StatusCode;
                commonDataOutObj.StatusMessage = busWiseObj.StatusMessage;
                // Unlike every other action, Data holds only the
                // HelathIndexLocationHealthTypeWiseOut member, not the whole result object.
                // StatusCode and StatusMessage therefore appear only at the top level here. If
                // that member is null, JsonConvert produces the text null, which is what gets
                // passed to Common.EncryptAPIData_unicode.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(busWiseObj.HelathIndexLocationHealthTypeWiseOut));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
    }
}
