/*
 * Exposes authenticated POST endpoints that feed outpatient quick-entry screens with lookup lists,
 * patient searches, stock checks and prescription data. Each action reads the raw request body and
 * deserializes it with Newtonsoft.Json into an int, a dictionary or an entity. It passes the
 * values to a data-access object and wraps the result in a CommonDataOut, with the payload
 * serialized to JSON and passed through Common.EncryptAPIData_unicode. The constructor picks the
 * organisation's connection string once per request, and every data-access property builds a new
 * object from it. Exceptions raised inside an action body are logged through Serilog and returned
 * as StatusCode 0 with "Please try again".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Portal.Portal.Service;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Safety.Incident.InjuryForm;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiController]
    [ApiVersion("1.0")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public partial class OPDQuickController : ControllerBase
    {
        /// <summary>
        /// Organisation-specific connection settings chosen in the constructor; every data-access
        /// property below is built from this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Read from the "appSettings:StorageConnection" configuration key; the IConfiguration
        /// indexer yields null when that key is absent.
        /// </summary>
        private readonly string StorageConnection;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Connection settings from GetConnectionStringSaftey, which does not depend on the
        /// organisation; among the members shown, only InjuryFormCommonObj receives it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionStringSafety;
        /// <summary>
        /// Holds the same organisation id that selected strConnectionString, whether it came from
        /// the header or from the session profile.
        /// </summary>
        public int cOrgId;
        public OPDQuickController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            this.options = options;
            Environment = webHostEnvironment;
            StorageConnection = configuration[key: "appSettings:StorageConnection"];
            // The header path is taken only when the OrgId header is non-empty and there is no
            // session profile. If both are present, the session profile's OrgId wins. The else
            // branch requires SecuritySession.UserProfile to be set. This runs during controller
            // construction, outside any action's try/catch, so a header that int.Parse cannot read
            // fails the request before an action starts.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // The header is parsed twice, once here and once for cOrgId, so both values always
                // match.
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
                cOrgId = int.Parse(_context.HttpContext.Request.Headers["OrgId"]);
            }
            else
            {
                strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
                cOrgId = SecuritySession.UserProfile.OrgId;
            }
            // Resolved on every construction whichever branch ran above.
            strConnectionStringSafety = LordeFen.Core.Common.Common.GetConnectionStringSaftey(_Configuration);
        }
        /// <summary>
        /// Expression-bodied properties construct a new instance on each read, so two reads of the
        /// same property in one action yield two separate objects that share only the connection
        /// settings and injected services.
        /// </summary>
        private MedicalDetailService medicalDetailService => new MedicalDetailService(strConnectionString, _context, _Configuration);
        private CommonDocumentUploadController commonDocumentUpload => new CommonDocumentUploadController(Environment, strConnectionString, _context, _Configuration);
        public OPDQuickDB _OPDQuickDB => new OPDQuickDB(strConnectionString, options, _Configuration);
        public EntityMasterDB _EntityMasterDB => new EntityMasterDB(strConnectionString);
        public CommonFunction common => new CommonFunction(strConnectionString, _Configuration);
        public CommonUtilityDB commonUtilityDB => new CommonUtilityDB(strConnectionString);
        private clConn clConnObj => new clConn(strConnectionString);
        public ExaminationCommonDB _ExaminationCommonDB => new ExaminationCommonDB(strConnectionString);
        public PrescriptionExaminationDB _PrescriptionExaminationDB => new PrescriptionExaminationDB(strConnectionString, options);
        public TestRequetDB _TestRequetDB => new TestRequetDB(strConnectionString);
        public TestMasterDB testMasterDB => new TestMasterDB(strConnectionString);
        public ExaminationDB _ExaminationDB => new ExaminationDB(strConnectionString, options);
        public ExaminationSetupDB _ExaminationSetupDB => new ExaminationSetupDB(strConnectionString);
        public ReferralsExaminationDB _ReferralsExaminationDB => new ReferralsExaminationDB(strConnectionString);
        public FitnessCertificateDB _FitnessCertificateDB => new FitnessCertificateDB(strConnectionString);
        public CommonSearchDB commonSearchDB => new CommonSearchDB(strConnectionString);
        private AlertNotification AlertNotificationClient => new AlertNotification(strConnectionString, _Configuration, options);
        private Helper helperObj => new Helper(strConnectionString);
        public InjuryFormCommon InjuryFormCommonObj => new InjuryFormCommon(strConnectionString, strConnectionStringSafety, _Configuration);
        /// <summary>
        /// Built with the same arguments as commonDocumentUpload above, so the two properties
        /// return equivalent but separate instances.
        /// </summary>
        private CommonDocumentUploadController _commonDocumentUpload => new CommonDocumentUploadController(Environment, strConnectionString, _context, _Configuration);
        /// <summary>
        /// Expects the body to be a bare JSON number, e.g. "42" gives ExaminationID 42. A JSON
        /// object or a non-numeric body makes DeserializeObject&lt;int&gt; throw, so the caller
        /// gets the "Please try again" response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ToBindPopupLabelDynamic()
        {
            CommonDataOut Result;
            try
            {
                int ExaminationID = 0;
                DataSet objDs;
                string requestBody = "";

                // Request.Body is a forward-only stream, so it is read to the end once here and
                // the string is reused for deserialization.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    ExaminationID = JsonConvert.DeserializeObject<int>(requestBody);
                }

                DataSet _data = await _OPDQuickDB.ToBindPopupLabelDynamic(ExaminationID);
                objDs = _data;
                // Newtonsoft serializes a DataSet as an object keyed by table name, each holding
                // an array of row objects. That JSON text is then encrypted before it is placed in
                // Data.
                Result = new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(objDs)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }
        /// <summary>
        /// Takes no request body; any DataSet returned, including one with no rows, is reported as
        /// success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownLists()
        {
            CommonDataOut Result;
            try
            {
                DataSet _data = await _OPDQuickDB.LoadDropDownLists();
                Result = new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }
        /// <summary>
        /// The body must be a JSON object with OrgId, LevelId and CurrentAlphabet keys. A missing
        /// key raises KeyNotFoundException, and a null CurrentAlphabet fails on ToString; both end
        /// in the catch block. JSON numbers arrive as long in the object dictionary, and
        /// Convert.ToInt32 accepts both those and numeric strings such as "5".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetComplaintMasterList()
        {
            CommonDataOut Result;
            try
            {
                Dictionary<string, object> Data = new Dictionary<string, object>();
                int OrgId, LevelId;
                string CurrentAlphabet;
                string requestBody = "";

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    Data = JsonConvert.DeserializeObject<Dictionary<string, object>>(requestBody);
                }

                OrgId = Convert.ToInt32(Data["OrgId"]);
                LevelId = Convert.ToInt32(Data["LevelId"]);
                CurrentAlphabet = Data["CurrentAlphabet"].ToString();

                List<Complaint> _data = await _ExaminationDB.GetComplaintMasterList(OrgId, LevelId, CurrentAlphabet);
                // An empty list still sends Data (the encrypted JSON "[]"), but with StatusCode 0
                // and "No record found!!!". At least one complaint is needed for StatusCode 1.
                Result = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data)), StatusCode = _data.Count > 0 ? 1 : 0, StatusMessage = _data.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }




        /// <summary>
        /// Reads IncidentId from a JSON object as a 64-bit value. Whatever the data layer returns,
        /// null included, is serialized and reported as success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetIncidentFlag()
        {
            CommonDataOut Result;
            try
            {
                Dictionary<string, object> Data = new Dictionary<string, object>();

                string requestBody = "";

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    Data = JsonConvert.DeserializeObject<Dictionary<string, object>>(requestBody);
                }
                long IncidentId = Convert.ToInt64(Data["IncidentId"]);
                var _data = await _OPDQuickDB.GetIncidentFlag(IncidentId);
                Result = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }


        /// <summary>
        /// A null or empty result gives StatusCode 0 and "No record found!!!" with Data left unset.
        /// The early return inside try means the final return is reached only after an exception.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FitnessStatusDropdownGet()
        {
            CommonDataOut Result = new CommonDataOut();
            try
            {

                var _data = await _OPDQuickDB.FitnessStatusDropdownGet();

                if (_data != null && _data.Count > 0)
                {
                    Result.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data));
                    Result.StatusCode = 1;
                    Result.StatusMessage = "Success";
                }
                else
                {
                    Result.StatusCode = 0;
                    Result.StatusMessage = "No record found!!!";
                }
                return Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }

        /// <summary>
        /// Takes no request body and reports success for any DataSet returned, even one with no
        /// rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindDoctorDropdownPatient()
        {
            CommonDataOut Result;
            try
            {
                DataSet _data = await _OPDQuickDB.BindDoctorDropdownPatient();
                Result = new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }

        /// <summary>
        /// The whole body is deserialized into a DrugStockItem that serves as the search criteria.
        /// Properties missing from the JSON keep their default values, and the matching stock items
        /// are returned as a list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockItemlist()
        {
            CommonDataOut Result = new CommonDataOut();
            try
            {
                string requestBody;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var SearchData = JsonConvert.DeserializeObject<DrugStockItem>(requestBody);

                List<DrugStockItem> _data = await _PrescriptionExaminationDB.GetStockitemPrescriptions(SearchData);
                Result.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data));
                Result.StatusCode = 1;
                Result.StatusMessage = "Success";
                return Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }

        /// <summary>
        /// The body is read as a string-to-string dictionary, so each value must be a JSON
        /// primitive; Newtonsoft turns numbers into their text. A nested object or array fails
        /// deserialization. Keys are matched case-sensitively and must be lowercase: pageindex,
        /// code, name, doctor, fdate, tdate, mtyp.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchPatientList()
        {
            CommonDataOut Result = new CommonDataOut();
            try
            {
                Dictionary<string, string> Data = new Dictionary<string, string>();
                int PageIndex;
                string Code, Name, FromDate, ToDate;
                int MedType;
                long DoctorId;
                string requestBody = "";

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    Data = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);

                }

                // Convert.ToInt32 and Convert.ToInt64 turn a JSON null into 0. Non-numeric text
                // such as "abc" throws FormatException and ends in the catch block.
                PageIndex = Convert.ToInt32(Data["pageindex"]);
                Code = Convert.ToString(Data["code"]);
                Name = Convert.ToString(Data["name"]);
                DoctorId = Convert.ToInt64(Data["doctor"]);
                // The date bounds are passed on as the raw strings sent by the client and are not
                // parsed or checked here.
                FromDate = Convert.ToString(Data["fdate"]);
                ToDate = Convert.ToString(Data["tdate"]);
                MedType = Convert.ToInt32(Data["mtyp"]);


                // Organisation and store location come from the session profile rather than the
                // body. A request without a profile fails here and returns "Please try again",
                // even though the constructor may have used the OrgId header.
                DataSet data = await _OPDQuickDB.SearchPatientList(PageIndex, Code, Name, DoctorId, FromDate, ToDate, SecuritySession.UserProfile.OrgId, MedType, SecuritySession.UserProfile.StoreLocationId);
                DataSet _data = data;
                // The success branch runs when Common.CheckDsIsNull returns true. Otherwise the
                // response is StatusCode 0 with "No record found!!!" and no Data.
                if (Common.CheckDsIsNull(_data))
                {
                    Result.Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data));
                    Result.StatusCode = 1;
                    Result.StatusMessage = "Success";
                }
                else
                {
                    Result.StatusCode = 0;
                    Result.StatusMessage = "No record found!!!";
                }
                return Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }


        /// <summary>
        /// StockItemId is read as a 64-bit value from a string dictionary. The integer result is
        /// serialized as a bare JSON number, e.g. 5 becomes "5", before encryption.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckQuantityAvailableInStock()
        {
            CommonDataOut Result;
            CommonDataOut ComResult = new CommonDataOut();
            try
            {
                Dictionary<string, string> jsonData = new Dictionary<string, string>();

                string requestBody = "";

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }

                long StockItemId = Convert.ToInt64(jsonData["StockItemId"]);
                int data = await _OPDQuickDB.CheckQuantityAvailableInStock(StockItemId);
                int _data = data;
                Result = new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }


        /// <summary>
        /// An EmpId of -1 skips reading Type, so a body holding only {"EmpId":"-1"} is accepted
        /// with Type 0. Any other EmpId also needs a Type key, or KeyNotFoundException sends the
        /// request to the catch block.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAge()
        {
            CommonDataOut Result;
            CommonDataOut ComResult = new CommonDataOut();
            try
            {

                Dictionary<string, string> jsonData = new Dictionary<string, string>();

                string requestBody = "";

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }


                long EmpId = Convert.ToInt64(jsonData["EmpId"]);
                int Type = 0;
                if (EmpId != -1)
                {
                    Type = Convert.ToInt32(jsonData["Type"]);
                }

                string data = await _OPDQuickDB.GetAge(EmpId, Type);
                string _data = data;
                // The string result is serialized as a JSON string literal, so a value such as 34
                // is sent as the quoted text "34" inside the encrypted payload.
                Result = new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }
        /// <summary>
        /// The body is deserialized straight into a CommonSearch, and that object goes to
        /// GetColumnList. The CommonSearch returned by the data layer, not the request object, is
        /// what gets encrypted and sent back.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PatientAppointmentDetailPopup()
        {
            CommonDataOut Result;
            try
            {
                string requestBody;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var commonSearch = JsonConvert.DeserializeObject<CommonSearch>(requestBody);

                CommonSearch data = await commonSearchDB.GetColumnList(commonSearch);
                CommonSearch _data = data;
                Result = new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }

        /// <summary>
        /// Deserializes the body into a Prescription and returns the Prescription produced by
        /// GetIstructionForPrescriptions, encrypted as JSON.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetIstructionForPrescriptions()
        {
            CommonDataOut Result;
            try
            {
                string requestBody;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                }
                var Prescription = JsonConvert.DeserializeObject<Prescription>(requestBody);

                Prescription data = await _PrescriptionExaminationDB.GetIstructionForPrescriptions(Prescription);
                Prescription _data = data;
                Result = new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetFrequencyScheduleInStock()
        {
            CommonDataOut Result;
            CommonDataOut ComResult = new CommonDataOut();
            try
            {

                Dictionary<string, string> jsonData = new Dictionary<string, string>();

                string requestBody = "";

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }
                // StockItemId is converted to a 32-bit int here, unlike the 64-bit conversion in
                // CheckQuantityAvailableInStock. An id above int.MaxValue throws OverflowException
                // and returns "Please try again".
                int StockItemId = Convert.ToInt32(jsonData["StockItemId"]);

                DataSet data = await _OPDQuickDB.GetFrequencyScheduleInStock(StockItemId);
                DataSet _data = data;
                Result = new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }

        /// <summary>
        /// Needs the keys "testid" (lowercase, read as int) and "Id" (read as long) from a string
        /// dictionary, and returns the DataSet for that pair.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindSpecificationLists()
        {
            CommonDataOut Result;
            CommonDataOut ComResult = new CommonDataOut();
            try
            {

                Dictionary<string, string> jsonData = new Dictionary<string, string>();

                string requestBody = "";

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }
                int TestId = Convert.ToInt32(jsonData["testid"]);
                long Id = Convert.ToInt64(jsonData["Id"]);
                DataSet data = await _OPDQuickDB.BindSpecificationLists(TestId, Id);
                DataSet _data = data;
                Result = new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }
        /// <summary>
        /// All three values come from the body, including OrgId, which is not checked against the
        /// session or the header-derived cOrgId.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestParameterMasterByName()
        {
            CommonDataOut Result;
            CommonDataOut commomResult = new CommonDataOut();
            try
            {
                Dictionary<string, string> jsonData = new Dictionary<string, string>();

                string requestBody;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }

                int ParameterId = Convert.ToInt32(jsonData["ParameterId"]);
                int OrgId = Convert.ToInt32(jsonData["OrgId"]);
                int flag = Convert.ToInt32(jsonData["flag"]);
                // This data-access call is synchronous, so the action does its lookup on the
                // request thread even though the method is declared async.
                List<TestMaster> _data = testMasterDB.GetTestParameterMasterByName(ParameterId, OrgId, flag);
                Result = new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(_data)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return Result;
        }
    }
}
