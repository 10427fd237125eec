/*
 * Exposes examination endpoints for a bearer-authenticated API, all on POST except one PUT. Each
 * action reads the raw request body and turns it into a string dictionary or an entity. It hands
 * those values to a fresh ExaminationDB and wraps the result in a CommonDataOut whose Data, on
 * success, is the JSON-serialized result passed through Common.EncryptAPIData_unicode. StatusCode
 * is 1 or 0, and any exception (a missing key, a bad number, a failing query) is logged through
 * Serilog and answered with StatusCode 0 and "Please try again" instead of an HTTP error. URLs
 * follow api/v{version}/Examination/{ActionName}, so the ActionName attribute values, not the
 * method names, are the paths, for example api/v1.0/Examination/getNextAreaScreen.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;


using Microsoft.Extensions.Options;

using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using System.Reflection.Metadata;
using Microsoft.AspNetCore.Authorization;
using System.Net.Http.Headers;
using System.Net.Http;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Service;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Web.Pages.Pages.Common;
using static LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB;
using LordeFen.Portal.Portal.Entity;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using Asp.Versioning;


namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 5, 4 })]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public partial class ExaminationController : ControllerBase

    {
        // Options bound to the connection strings, handed to every service and DB object the
        // properties below build.
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;
        private readonly IOptions<LordeFen.Core.AppSettings> appSetting;
        private readonly IWebHostEnvironment Environment;
        private readonly string StorageConnection;
        // Static, so it is shared across all controller instances and overwritten from
        // configuration each time a controller is constructed.
        public static string DocumentPath { get; private set; } = null!;



        public ExaminationController(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString,
           IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context,
             IConfiguration configuration,
             IOptions<LordeFen.Core.AppSettings> _appSetting
            )
        {
            _Configuration = configuration;
            strConnectionString = _strConnectionString;
            appSetting = _appSetting;
            Environment = webHostEnvironment;
            // Reads the "appSettings:DocumentPath" key; if the key is absent the indexer yields
            // null and DocumentPath becomes null.
            DocumentPath = configuration["appSettings:DocumentPath"];

        }
        // Expression-bodied: every read creates a new ExaminationService, so no state carries over
        // between reads.
        private ExaminationService ExaminationServiceClient => new ExaminationService(strConnectionString);

        // Each read builds a new ExaminationDB from the connection strings and app settings; every
        // action below reads it exactly once per request.
        private ExaminationDB ExaminationDbClient => new ExaminationDB(strConnectionString, appSetting);

        private clConn clConnObj => new clConn(strConnectionString);
        public EmployeeDetailsDB employeeDetailsDB => new EmployeeDetailsDB(strConnectionString);

        // Like the properties above, a new CommonFunction is created on every read.
        public LordeFen.Web.Pages.Pages.Common.CommonFunction _commonFunction => new CommonFunction(strConnectionString, _Configuration);
        // Resolves the next area screen for an examination from five dictionary keys and returns
        // it as a string.
        [HttpPost]
        [ActionName("getNextAreaScreen")]
        public async Task<CommonDataOut> GetNextAreaScreen()
        {
            CommonDataOut op = new CommonDataOut();
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();

                // Disposing the StreamReader also disposes the request body stream, so the body
                // can be read only once per request.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    // Dictionary keys use the default case-sensitive comparer, and this action
                    // expects camel-case "orgId", "examinationId" and "areaId" while most others
                    // use "OrgId"; a body sending "OrgId" here throws KeyNotFoundException and
                    // ends in the catch.
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                string next_step = string.Empty;

                // Convert.ToInt32("12") gives 12, "abc" throws FormatException, and a missing key
                // throws KeyNotFoundException; all of these fall into the catch and yield
                // StatusCode 0.
                next_step = await ExaminationDbClient.GetNextAreaScreen(
                    Convert.ToInt32(data["orgId"]),
                    Convert.ToInt64(data["examinationId"]),
                    Convert.ToInt32(data["areaId"]),
                    data["TypeName"].ToString(),
                    data["TypeValue"].ToString()
                    );

                // The string is serialized as JSON, so a result of A becomes the quoted text "A"
                // before it is passed to EncryptAPIData_unicode.
                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(next_step));
                // Any non-empty string counts as success; a null result makes .Length throw
                // NullReferenceException, which the catch turns into "Please try again".
                op.StatusCode = next_step.Length > 0 ? 1 : 0;
                op.StatusMessage = op.StatusCode == 1 ? "Success" : "No record found!!!";



            }

            catch (Exception sqlex)
            {
                // The error is logged with its message, then control jumps past the success
                // return.
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            // The success path returns here, so the quit block below is reached only through the
            // goto in the catch.
            return op;
        quit:
            op.StatusCode = 0;
            // Data keeps whatever it held before the failure, usually null because the exception
            // arises before Data is set.
            op.StatusMessage = "Please try again";

            return op;
        }
        // Creates an area participant from a ParticipantArea posted as the whole JSON body and
        // returns its new id.
        [HttpPost]
        [ActionName("createAreaPartcipant")]
        public async Task<CommonDataOut> CreateAreaPartcipant()
        {
            CommonDataOut op = new CommonDataOut();
            ParticipantArea obj = new ParticipantArea();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    // A body of the literal null yields a null obj, which is passed on unchanged
                    // to CreateAreaPartcipant.
                    obj = JsonConvert.DeserializeObject<ParticipantArea>(body);

                }
                long partcipantid = 0;

                partcipantid = await ExaminationDbClient.CreateAreaPartcipant(
                    obj);
                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(partcipantid));
                // Only a positive id counts as success; 0 or a negative id gives StatusCode 0 with
                // "No record found!!!" even though Data still carries that id.
                op.StatusCode = partcipantid > 0 ? 1 : 0;
                op.StatusMessage = op.StatusCode == 1 ? "Success" : "No record found!!!";

            }

            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";

            return op;
        }
        // Returns examination areas filtered by criteria group, read from PascalCase dictionary
        // keys.
        [HttpPost]
        [ActionName("getAreaPartcipantListCriteriaGroupwise")]
        public async Task<CommonDataOut> GetAreaPartcipantListCriteriaGroupwise()
        {
            CommonDataOut op = new CommonDataOut();
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                // ExaminationId is parsed as Int32 here, so a value above 2,147,483,647 throws
                // OverflowException and ends in the catch.
                List<ExaminationArea> examinationAreas = await ExaminationDbClient.GetAreaPartcipantListCriteriaGroupwise(
                    Convert.ToInt32(data["OrgId"]),
                     Convert.ToInt64(data["EmployeeId"]),
                     Convert.ToInt32(data["ExaminationId"]),
                     Convert.ToInt32(data["ExaminationMainTypeId"]),
                     Convert.ToBoolean(data["SelectedOnly"]),
                     Convert.ToInt32(data["CriteriaGroupId"]));

                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examinationAreas));
                // An empty list gives StatusCode 0, yet Data still holds the serialized empty
                // array "[]".
                op.StatusCode = examinationAreas.Count > 0 ? 1 : 0;
                op.StatusMessage = op.StatusCode == 1 ? "Success" : "No record found!!!";

            }

            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";

            return op;
        }

        // Like the groupwise list above, but it packs the filter values into an Examination and
        // returns ExaminationAreaEntity items.
        [HttpPost]
        [ActionName("getAreaPartcipantList")]
        public async Task<CommonDataOut> GetAreaPartcipantList()
        {
            CommonDataOut op = new CommonDataOut();
            try
            {

                Dictionary<string, string> data = new Dictionary<string, string>();

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                // The Examination object only carries filter values here; the key
                // "ExaminationMainTypeId" feeds the MainTypeId property.
                Examination examinationshort = new Examination();
                examinationshort.OrgId = Convert.ToInt32(data["OrgId"]);
                examinationshort.EmployeeId = Convert.ToInt64(data["EmployeeId"]);
                examinationshort.ExaminationId = Convert.ToInt64(data["ExaminationId"]);
                examinationshort.MainTypeId = Convert.ToInt32(data["ExaminationMainTypeId"]);
                examinationshort.SetupId = Convert.ToInt32(data["SetupId"]);
                examinationshort.CriteriaGroupId = Convert.ToInt32(data["CriteriaGroupId"]);
                // IsAreaExposurewise is passed as the raw string without parsing; a missing key
                // still throws KeyNotFoundException.
                List<ExaminationAreaEntity> examinationAreas = await ExaminationDbClient.GetAreaPartcipantList(examinationshort,
                     Convert.ToBoolean(data["SelectedOnly"]),
                     data["IsAreaExposurewise"]);

                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examinationAreas));
                op.StatusCode = examinationAreas.Count > 0 ? 1 : 0;
                op.StatusMessage = op.StatusCode == 1 ? "Success" : "No record found!!!";

            }

            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";

            return op;
        }



        // Finds the next or previous examination relative to ExaminationId, with the direction
        // given as the raw "Type" string.
        [HttpPost]
        [ActionName("getExaminationNextPrevious")]
        public async Task<CommonDataOut> GetExaminationNextPrevious()
        {
            CommonDataOut op = new CommonDataOut();
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                LordeFen.Core.Business.ClinicalInformationBE.Examination op2 = await ExaminationDbClient.GetExaminationNextPrevious(Convert.ToInt32(data["OrgId"]),
                      Convert.ToInt64(data["EmployeeId"]),
                      Convert.ToInt32(data["ExaminationId"]),
                      data["Type"]);
                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(op2));
                // StatusCode stays 1 even when op2 is null; only StatusMessage changes, and Data
                // then holds the serialized text null.
                op.StatusCode = 1;
                op.StatusMessage = op2 != null ? "Success" : "No record found!!!";
            }

            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";

            return op;
        }
        // OPD variant of the next/previous lookup that also filters by SetupId and
        // ParticipantSourceTypeId.
        [HttpPost]
        [ActionName("getOPDExaminationNextPrevious")]
        public async Task<CommonDataOut> GetOPDExaminationNextPrevious()
        {
            CommonDataOut op = new CommonDataOut();
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                LordeFen.Core.Business.ClinicalInformationBE.Examination op2 = await ExaminationDbClient.GetOPDExaminationNextPrevious(Convert.ToInt32(data["OrgId"]),
                      Convert.ToInt64(data["EmployeeId"]),
                      Convert.ToInt32(data["ExaminationId"]),
                      data["Type"],
                      Convert.ToInt32(data["SetupId"]),
                      Convert.ToInt32(data["ParticipantSourceTypeId"])
                      );
                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(op2));
                // Here a null result gives StatusCode 0, unlike GetExaminationNextPrevious, where
                // it stays 1.
                op.StatusCode = op2 != null ? 1 : 0;
                op.StatusMessage = op2 != null ? "Success" : "No record found!!!";
            }

            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";

            return op;
        }

        // Next/previous lookup keyed by examination and store location that does not fail on
        // missing or malformed numeric keys.
        [HttpPost]
        [ActionName("getOPDExaminationWiseNextPrevious")]
        public async Task<CommonDataOut> GetOPDExaminationWiseNextPrevious()
        {
            CommonDataOut op = new CommonDataOut();
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    data = JsonConvert.DeserializeObject<Dictionary<string, string>>(body.ToString());
                }
                // GetValueOrDefault returns null for an absent key, TryParse then fails and the
                // value becomes 0; "abc" also becomes 0, so only a null dictionary (for example a
                // body of null) reaches the catch.
                int OrgId = int.TryParse(data.GetValueOrDefault("OrgId"), out int orgIdVal) ? orgIdVal : 0;
                long ExaminationId = long.TryParse(data.GetValueOrDefault("ExaminationId"), out long exIdVal) ? exIdVal : 0;
                // A missing Type becomes the empty string rather than null.
                string Type = data.GetValueOrDefault("Type") ?? "";
                int SetupId = int.TryParse(data.GetValueOrDefault("SetupId"), out int setupIdVal) ? setupIdVal : 0;
                int StoreLocationId = int.TryParse(data.GetValueOrDefault("StoreLocationId"), out int storeIdVal) ? storeIdVal : 0;

                // Unlike the other next/previous actions, no EmployeeId is read or passed.
                LordeFen.Core.Business.ClinicalInformationBE.Examination op2 = await ExaminationDbClient.GetOPDExaminationWiseNextPrevious(OrgId, ExaminationId, Type, SetupId, StoreLocationId);
                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(op2));
                op.StatusCode = op2 != null ? 1 : 0;
                op.StatusMessage = op2 != null ? "Success" : "No record found!!!";
            }

            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";

            return op;
        }


        // Stores a new examination request posted as an Examination body and returns its id.
        [HttpPost]
        [ActionName("CreateExaminationRequest")]
        public async Task<CommonDataOut> CreateExaminationRequest()
        {
            CommonDataOut op = new CommonDataOut();
            try
            {
                LordeFen.Core.Business.ClinicalInformationBE.Examination examRequest;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    examRequest = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(body);

                }
                long exReqId = 0;

                exReqId = await ExaminationDbClient.CreateExaminationRequest(
                    examRequest);
                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(exReqId));
                // A positive id is success; 0 gives StatusCode 0 with "No record found!!!".
                op.StatusCode = exReqId > 0 ? 1 : 0;
                op.StatusMessage = op.StatusCode == 1 ? "Success" : "No record found!!!";

            }

            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";
            return op;

        }

        // Returns examination requests matching a filter, but unlike the other actions the body is
        // a JSON string literal wrapping the payload.
        [HttpPost]
        [ActionName("getExeaminationRequestData")]
        public async Task<CommonDataOut> GetExeaminationRequestData()
        {


            CommonDataOut op = new CommonDataOut();
            List<LordeFen.Core.Business.ClinicalInformationBE.Examination> examRequestList = new List<LordeFen.Core.Business.ClinicalInformationBE.Examination>();
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string apiReqData;
                    LordeFen.Core.Business.ClinicalInformationBE.Examination examObj;


                    string apiRequestData = await reader.ReadToEndAsync();
                    apiReqData = apiRequestData;
                    // First pass: the body must be a quoted JSON string such as "\"...\""; a JSON
                    // object here throws JsonReaderException and ends in the catch.
                    apiReqData = JsonConvert.DeserializeObject<string>(apiReqData.ToString()!);
                    // The unwrapped string goes through DecryptAPIString_unicode, and the result
                    // must itself be JSON for an Examination.
                    apiReqData = Common.DecryptAPIString_unicode(apiReqData);

                    // Second pass: the resulting text becomes the filter Examination passed to
                    // GetExeaminationRequestData.
                    examObj = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(apiReqData.ToString()!);
                    examRequestList = await ExaminationDbClient.GetExeaminationRequestData(examObj);
                }

                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examRequestList));
                // An empty list gives StatusCode 0 while Data still holds "[]".
                op.StatusCode = examRequestList.Count > 0 ? 1 : 0;
                op.StatusMessage = op.StatusCode == 1 ? "Success" : "No record found!!!";

            }
            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";
            return op;

        }

        // Lists HR requests for the doctor dashboard, filtered by an Examination posted as the
        // body.
        [HttpPost]
        [ActionName("doctorDashBoard_HRRequestDataList")]
        public async Task<CommonDataOut> DoctorDashBoard_HRRequestDataList()
        {

            CommonDataOut op = new CommonDataOut();
            LordeFen.Core.Business.ClinicalInformationBE.Examination exRequest = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
            List<LordeFen.Core.Business.ClinicalInformationBE.Examination> examRequestList = new List<LordeFen.Core.Business.ClinicalInformationBE.Examination>();

            try
            {

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    exRequest = JsonConvert.DeserializeObject<Examination>(body);

                }

                // The deserialized object is passed unchanged; a body of null passes a null
                // filter.
                examRequestList = await ExaminationDbClient.DoctorDashBoard_HRRequestDataList(exRequest);

                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examRequestList));
                op.StatusCode = examRequestList.Count > 0 ? 1 : 0;
                op.StatusMessage = op.StatusCode == 1 ? "Success" : "No record found!!!";
            }

            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";
            return op;

        }


        // Counts HR requests matching the posted Examination filter.
        [HttpPost]
        [ActionName("getHRRequestCount")]
        public async Task<CommonDataOut> GetHRRequestCount()
        {


            CommonDataOut op = new CommonDataOut();
            LordeFen.Core.Business.ClinicalInformationBE.Examination examRequest = new LordeFen.Core.Business.ClinicalInformationBE.Examination();

            try
            {
                long examRequestCount = 0;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    examRequest = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(body);

                }

                long examRequestCount_result = await ExaminationDbClient.GetHRRequestCount(examRequest);
                examRequestCount = examRequestCount_result;


                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examRequestCount));
                // A count of 0 gives StatusCode 0 and "No record found!!!", though Data still
                // carries the serialized 0.
                op.StatusCode = examRequestCount > 0 ? 1 : 0;
                op.StatusMessage = op.StatusCode == 1 ? "Success" : "No record found!!!";


            }
            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";

            return op;
        }

        // Creates an examination from the posted Examination and returns its new id.
        [HttpPost]
        [ActionName("createExamination")]
        public async Task<CommonDataOut> CreateExamination()
        {
            CommonDataOut op = new CommonDataOut();
            LordeFen.Core.Business.ClinicalInformationBE.Examination exRequest = new LordeFen.Core.Business.ClinicalInformationBE.Examination();

            try
            {
                long examId = 0;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    exRequest = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(body);

                }

                long examId_result = await ExaminationDbClient.CreateExamination(
                exRequest);
                examId = examId_result;
                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examId));
                // Success means a positive id; otherwise StatusCode 0 with Data holding the
                // returned value.
                op.StatusCode = examId > 0 ? 1 : 0;
                op.StatusMessage = op.StatusCode == 1 ? "Success" : "No record found!!!";


            }
            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";

            return op;
        }

        // The only PUT action; it updates an examination request and reports no id.
        [HttpPut]
        [ActionName("UpdateExaminationRequest")]
        public async Task<CommonDataOut> UpdateExaminationRequest()
        {
            CommonDataOut op = new CommonDataOut();
            LordeFen.Core.Business.ClinicalInformationBE.Examination exRequest = new LordeFen.Core.Business.ClinicalInformationBE.Examination();

            try
            {
                long success = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    exRequest = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.Examination>(body);

                }

                // The call returns no value, so success rests only on it finishing without an
                // exception.
                await ExaminationDbClient.UpdateExaminationRequest(
               exRequest);

                // Set to 1 only after the update completes, so StatusCode is always 1 on this path
                // and never reports "No record found!!!".
                success = 1;
                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(success));
                op.StatusCode = success > 0 ? 1 : 0;
                op.StatusMessage = op.StatusCode == 1 ? "Success" : "No record found!!!";


            }
            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";
            return op;
        }


        // Loads one examination by id; only ExaminationId is taken from the posted body and its
        // other fields are ignored.
        [HttpPost]
        [ActionName("getExamination")]
        public async Task<CommonDataOut> GetExamination()
        {
            CommonDataOut op = new CommonDataOut();
            LordeFen.Core.Business.ClinicalInformationBE.Examination exObj = new LordeFen.Core.Business.ClinicalInformationBE.Examination();

            try
            {

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    exObj = JsonConvert.DeserializeObject<Examination>(body);

                }

                LordeFen.Core.Business.ClinicalInformationBE.Examination custList = await ExaminationDbClient.GetExamination(
                exObj.ExaminationId);
                exObj = custList;
                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(exObj));
                // A null lookup result gives StatusCode 0 and Data holding the serialized text
                // null.
                op.StatusCode = exObj != null ? 1 : 0;
                op.StatusMessage = op.StatusCode == 1 ? "Success" : "No record found!!!";


            }
            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";

            return op;
        }

        // Checks an examination using the whole posted Examination and returns the matching
        // record, if any.
        [HttpPost]
        [ActionName("checkExamination")]
        public async Task<CommonDataOut> CheckExamination()
        {
            CommonDataOut op = new CommonDataOut();

            try
            {
                LordeFen.Core.Business.ClinicalInformationBE.Examination exObj = new LordeFen.Core.Business.ClinicalInformationBE.Examination();

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string jsonString = await sr.ReadToEndAsync();
                    var body = jsonString;
                    exObj = JsonConvert.DeserializeObject<Examination>(body);

                }

                Examination custList = await ExaminationDbClient.CheckExamination(
                exObj);
                exObj = custList;
                op.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(exObj));
                // StatusCode is 1 whenever no exception occurs; a null result only changes
                // StatusMessage to "No record found!!!".
                op.StatusCode = 1;
                op.StatusMessage = exObj != null ? "Success" : "No record found!!!";


            }
            catch (Exception sqlex)
            {
                Serilog.Log.Error(sqlex, sqlex.Message);
                goto quit;
            }
            return op;
        quit:
            op.StatusCode = 0;
            op.StatusMessage = "Please try again";

            return op;
        }
    }
}
