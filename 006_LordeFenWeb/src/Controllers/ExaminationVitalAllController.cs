/*
 * Serves the examination and vitals screens through POST endpoints that each read a small JSON
 * body, call a data-access object for the caller's organisation, and return a CommonDataOut
 * envelope. The constructor picks the organisation id and connection string for each controller
 * instance. It uses the OrgId header when there is no session profile, and the session profile
 * otherwise. Every data-access property then builds a fresh object over that connection string on
 * each access. Almost every action reads the body into a string dictionary, converts the needed
 * keys, calls the store, then JSON-serialises, encrypts and returns the result with a status. The
 * document endpoints choose a stored procedure by the organisation's upload configuration and then
 * add a download address to each returned row in ViewDocument.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.IO.Compression;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using SkiaSharp;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Components.AlertBE;
using Newtonsoft.Json;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core;
using LordeFen.SessionHelper;
using Asp.Versioning;
using LordeFen.Portal.Portal.Entity;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action in this class is reached as POST api/v1.0/ExaminationVitalAll/{ActionName},
    /// because the route template ends in [action] and each method carries HttpPost. A Bearer token
    /// is required for each call. The DecryptAPIRequest attribute, with the numeric arguments
    /// shown, sits on the class and so covers every action below.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")] // Marks the controller to accept v1.0
    [Authorize(AuthenticationSchemes = "Bearer")] // Enforce Bearer token authentication
    [DecryptAPIRequest(2, 4, 5, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class ExaminationVitalAllController : ControllerBase
    {
        /// <summary>
        /// Connection settings for the chosen organisation, set once in the constructor. Every
        /// data-access property and helper in this class is built from this one value, so all store
        /// calls made while handling a request go through the same organisation's connection.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Application settings that are only handed on, to ExaminationDB and to AlertNotification
        /// in SendEmail. No action in this class reads them itself.
        /// </summary>
        private readonly IOptions<AppSettings> options;

        /// <summary>
        /// Gives access to the current HttpContext. It is used for the OrgId header in the
        /// constructor, for the request scheme and host in ViewDocument, and for the session
        /// StatusCode handoff in UploadFile.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        /// <summary>
        /// Configuration source for the appSettings keys read here (StorageConnection and
        /// DocumentPath). It is also passed to the connection-string lookup, the upload controller
        /// and AlertNotification.
        /// </summary>
        private readonly IConfiguration _Configuration;

        /// <summary>
        /// Hosting environment. It is kept only so it can be passed to the
        /// CommonDocumentUploadController built for uploads.
        /// </summary>
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Organisation id chosen by the same rule as the connection string. GetDocuments,
        /// OnGetAzureFile and ViewDocument use it in place of SecuritySession.UserProfile.OrgId,
        /// which most other actions read directly.
        /// </summary>
        public int cOrgId;

        /// <summary>
        /// Static, so it is shared by every instance and every request. Each constructor call
        /// overwrites it, so it holds whatever configuration value the most recently built
        /// controller read.
        /// </summary>
        public static string StorageConnection { get; private set; }
        /// <summary>
        /// Runs once per controller instance, before any action. A non-empty OrgId header is used
        /// only when there is no session profile, and it is parsed with int.Parse, so a non-numeric
        /// header makes construction throw. For example, header "12" with no profile gives cOrgId
        /// 12 and the connection string for organisation 12. Construction needs either that header
        /// or a session profile, because the else branch reads the profile's OrgId.
        /// </summary>
        public ExaminationVitalAllController(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IOptions<AppSettings> options,
            IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;

            // The header is preferred only when no session profile exists. When a profile is
            // present, the profile's OrgId wins even if an OrgId header is also sent.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // The header text is parsed twice, here and on the next line. Both parses must
                // give the same number, so the connection string and cOrgId always refer to the
                // same organisation.
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
                cOrgId = int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]);
            }
            else
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
                cOrgId = SecuritySession.UserProfile.OrgId;
            }
            this.options = options;
            env = webHostEnvironment;
            // Read from the appSettings:StorageConnection configuration key on every construction.
            // It is written to the static property above, so all instances see the latest value.
            StorageConnection = configuration["appSettings:StorageConnection"];


        }
        /// <summary>
        /// Each read builds a new CommonDocumentUploadController from the same environment,
        /// connection settings, context and configuration. The controller is created directly
        /// rather than resolved from the container, and UploadFile uses it for a single upload
        /// call.
        /// </summary>
        public CommonDocumentUploadController _generalExaminationUpdateDB
        {
            get
            {
                return new CommonDocumentUploadController(env, strConnectionString,_context,_Configuration);
            }

        }
        /// <summary>
        /// A new clConn over the organisation's connection string is created on every access. In
        /// GetDocument, each mention of clConnObj therefore makes its own instance: one for
        /// getDataSetAsync and one for each GetSqlParam call.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #region Property

        /// <summary>
        /// Returns a fresh ExaminationVitalAllDB on each access. Two uses in the same action
        /// therefore work on separate objects that share only the connection string.
        /// </summary>
        public ExaminationVitalAllDB _examinationVitalAllDB
        {
            get
            {
                return new ExaminationVitalAllDB(strConnectionString);
            }
        }
        /// <summary>
        /// Returns a new ExaminationDB on each access. Unlike the other stores, it also receives
        /// the application settings.
        /// </summary>
        public ExaminationDB ExaminationService
        {
            get
            {
                return new ExaminationDB(strConnectionString, options);
            }
        }
        /// <summary>
        /// Returns a new DiagnosisDB on each access. GetDiagnosisDetails uses this property, while
        /// BindDiagnosis declares a local variable of the same name that hides it.
        /// </summary>
        public DiagnosisDB _diagnosisDB
        {
            get
            {
                return new DiagnosisDB(strConnectionString);
            }

        }
        /// <summary>
        /// Returns a new Helper on each access. GetDocuments uses it to read the upload
        /// configuration directly for cOrgId.
        /// </summary>
        private Helper helperObj
        {
            get
            {
                return new Helper(strConnectionString);
            }
        }
        #endregion Property

        /// <summary>
        /// Loads dropdown sources for the examination screen without reading any request body. It
        /// takes the organisation, user source and store location from the session profile. An
        /// empty result returns NoRecordsFound with no Data at all.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindDropDowns()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            #region Source Location
            try
            {
                DataSet ds = await _examinationVitalAllDB.BindDropDownsExaminationN(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserSourceId,SecuritySession.UserProfile.StoreLocationId);

                // A true result from Common.CheckDsIsNull is treated as a usable data set and sent
                // with Success. A false result leads to NoRecordsFound. Every action in this file
                // that checks a data set follows this rule.
                if (Common.CheckDsIsNull(ds))
                {
                    // The whole DataSet is serialised with Newtonsoft, which writes each table as
                    // a named array of row objects. That JSON text is then passed through
                    // Common.EncryptAPIData_unicode, so the client receives it only in that
                    // encoded form.
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                // The exception is logged with its message. Execution then falls through to the
                // generic Error envelope below, so the client never sees the exception text.
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            // Reached only after an exception, because both branches of the try return. The status
            // is Error, with no Data and a fixed retry message.
            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Lists rounds for the main type sent under the "maintype" key, scoped to the session
        /// organisation and store location. The last argument is fixed at 0. Unlike BindDropDowns,
        /// an empty result still carries the encrypted data set alongside NoRecordsFound.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindRoundsN()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                int MainTypeId;
                
                // Disposing the StreamReader also closes Request.Body, so the body can be read
                // only once per request.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    // Every JSON value must fit a string. Numbers and booleans are turned into
                    // their text, but a nested object or array makes deserialisation throw, which
                    // ends in the Error envelope. A body of the bare word null gives a null
                    // dictionary, and the next lookup then fails the same way.
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // A missing key throws KeyNotFoundException. A null value converts to 0, and text
                // that is not a number throws FormatException. Both exceptions end in the Error
                // envelope rather than a NoRecordsFound response.
                MainTypeId = Convert.ToInt32(jsonData["maintype"]);

                DataSet ds = await _examinationVitalAllDB.BindRounds(MainTypeId, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId, 0);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Pages through employees matching a code and a name, for the session organisation and its
        /// LocationId (not StoreLocationId). The keys "pageindex", "code" and "name" must all be
        /// present, even when empty.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindEmployees()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                int pageindex;
                string code;
                string name;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                pageindex = Convert.ToInt32(jsonData["pageindex"]);
                code = Convert.ToString(jsonData["code"]);
                // Each question mark in the code becomes a backslash before the lookup. For
                // example, "AB?12" is sent as "AB\12". The same rewrite is applied to codes in
                // GetEmployeeId, GetOtherEmployeeId, SaveExamination and GetDocument.
                code = code.Replace("?", @"\");
                name = Convert.ToString(jsonData["name"]);

                // The employee search runs through ExaminationService rather than the vitals
                // store, and the page index is passed straight through.
                DataSet ds = await ExaminationService.BindEmployees(SecuritySession.UserProfile.OrgId, pageindex, code, name, SecuritySession.UserProfile.LocationId);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same body shape and code rewrite as BindEmployees, but the search goes to the vitals
        /// store. No organisation or location is passed with it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindOthers()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                int pageindex;
                string code;
                string name;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                pageindex = Convert.ToInt32(jsonData["pageindex"]);
                code = Convert.ToString(jsonData["code"]);
                code = code.Replace("?", @"\");
                name = Convert.ToString(jsonData["name"]);

                DataSet ds = await _examinationVitalAllDB.BindOthers( pageindex, code, name);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }
       
        /// <summary>
        /// Resolves an employee code (key "code", after the question-mark rewrite) to a numeric id.
        /// The search is limited to the session organisation and location. The payload is the bare
        /// number, not a data set.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeId()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                string empcode;
               

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                empcode = Convert.ToString(jsonData["code"]);
                empcode = empcode.Replace("?", @"\");

                DataSet ds = await ExaminationService.GetEmployeeId( empcode, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.LocationId);
                long empid = 0;
                // The store must return at least one table, since Tables[0] is read directly. With
                // no rows, empid stays 0.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first row's Id column is used. Its text is parsed with long.Parse,
                    // so a DBNull value, which gives empty text, throws and ends in the Error
                    // envelope.
                    empid = long.Parse(ds.Tables[0].Rows[0]["Id"].ToString());
                }
                // Success requires a positive id. An unknown code, which leaves empid at 0, gets
                // NoRecordsFound with no Data.
                if (!string.IsNullOrEmpty(empid.ToString()) && empid > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(empid));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Looks up dependents for one examination, identified by the "ExaminationId" key, which is
        /// case-sensitive. An empty result returns NoRecordsFound with no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getEmployeeDependent()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long ExaminationId;
                
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                ExaminationId = Convert.ToInt64(jsonData["ExaminationId"]);

                DataSet ds = await _examinationVitalAllDB.getEmployeeDependent(ExaminationId);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Reads the vitals saved against an examination through ExaminationService, using the
        /// "ExaminationId" key.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetVitals()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long ExaminationId;
              
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                ExaminationId = Convert.ToInt64(jsonData["ExaminationId"]);

                DataSet ds = await ExaminationService.GetVitals( ExaminationId);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Reads the diagnosis for the examination sent under "ExamId". The DiagnosisDB is created
        /// here as a local variable, which hides the _diagnosisDB property of the same name.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindDiagnosis()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long ExamId;
            
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                ExamId = Convert.ToInt64(jsonData["ExamId"]);

                DiagnosisDB _diagnosisDB = new DiagnosisDB(strConnectionString);
                DataSet ds = await _diagnosisDB.DiagnosidGetN(ExamId);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Links a request to an examination using the "ExaminationId" and "RequestId" keys. The
        /// update is a synchronous call, and its integer result decides the status: a positive
        /// value gives Success, anything else gives NoRecordsFound. Neither response carries Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UpdateRequest()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long ExaminationId;
                long RequestId;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                ExaminationId = Convert.ToInt64(jsonData["ExaminationId"]);
                RequestId = Convert.ToInt64(jsonData["RequestId"]);

                int success = _examinationVitalAllDB.UpdateExaminationRequestById(ExaminationId, RequestId);
                if (success > 0)
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Saves a vitals record from a body that is deserialised straight into Vital rather than
        /// into a string dictionary. It returns the id produced by ExaminationService.CreateVitals.
        /// A failure here yields IncorrectMessage rather than the Error status used by the other
        /// actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveVitals()
        {
            Vital VitallObject = new Vital();
           
            #region Source Location
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    VitallObject = JsonConvert.DeserializeObject<Vital>(body);
                }

                long exmid;
                long vitalid;

                // GetVitalId runs before OrgId is overwritten, so at that point it sees whatever
                // OrgId the client body supplied, or the default. Its result is then stored as
                // VitalsId on the same object that is passed to CreateVitals.
                exmid = await _examinationVitalAllDB.GetVitalId(VitallObject);
                vitalid = 0;
                VitallObject.VitalsId = exmid;
                // The session organisation replaces any OrgId sent in the body, so the create call
                // is always scoped to the signed-in organisation.
                VitallObject.OrgId = SecuritySession.UserProfile.OrgId;
                vitalid = await ExaminationService.CreateVitals( VitallObject);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(vitalid)),
                    StatusCode = (int)CommonDataOut.Status.Success,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.IncorrectMessage, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Runs the first-time default saves for an examination. When IsFirstTimeDeafaultSave is
        /// true, it saves the diagnosis detail first and then copies the last habit, existing
        /// disease, PPE and exposure details, each only if its user configuration flag is on. When
        /// IsFirstTimeDeafaultSave is false, nothing is saved, yet the response is still Success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AutoSaveExamination()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();
            
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                // Convert.ToBoolean on text accepts only "true" or "false" in any letter case, and
                // a null value gives false. A value such as "1" throws FormatException, which
                // leads to the Error envelope.
                bool IsFirstTimeDeafaultSave = Convert.ToBoolean(jsonData["IsFirstTimeDeafaultSave"]);
                long examinationid = Convert.ToInt64(jsonData["examinationid"]);
                long empid = Convert.ToInt64(jsonData["empid"]);
                // SaveDiagnosisDetail is awaited before any of the copy steps, so it always
                // completes first when the flag is set.
                if (IsFirstTimeDeafaultSave)
                {
                    await ExaminationService.SaveDiagnosisDetail( examinationid);
                }
                // Each configuration value is converted with Convert.ToBoolean, so a setting that
                // is absent and comes back null counts as off. The four copies run in a fixed
                // order: Habit, ExistingDisease, PPE, Exposure. Each one is awaited before the
                // next starts.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsLastHabitDetailAutoSave")))
                {
                    if (IsFirstTimeDeafaultSave)
                    {
                        // The section name passed as the first argument selects which kind of
                        // detail LastAutoSave copies for this employee and examination, within the
                        // session organisation.
                        await ExaminationService.LastAutoSave( "Habit", SecuritySession.UserProfile.OrgId, examinationid, empid);
                    }
                }
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsLastExistingDiseaseDetailAutoSave")))
                {
                    if (IsFirstTimeDeafaultSave)
                    {
                        await ExaminationService.LastAutoSave( "ExistingDisease", SecuritySession.UserProfile.OrgId, examinationid, empid);
                    }
                }
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsLastPPEDetailAutoSave")))
                {
                    if (IsFirstTimeDeafaultSave)
                    {
                        await ExaminationService.LastAutoSave( "PPE", SecuritySession.UserProfile.OrgId, examinationid, empid);
                    }
                }
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsLastExposureDetailAutoSave")))
                {
                    if (IsFirstTimeDeafaultSave)
                    {
                        await ExaminationService.LastAutoSave( "Exposure", SecuritySession.UserProfile.OrgId, examinationid, empid);
                    }
                }


                // Success is reported once all enabled steps have finished without throwing. A
                // failure in any step skips the remaining steps and returns the Error envelope.
                commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                commonDataOut.StatusMessage = "Success";
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Deletes the habit rows for the examination and employee given under the lowercase keys
        /// "examinationid" and "empid". The payload is always {"Result":"1"} once the call
        /// completes, because the store call's outcome is not inspected; only an exception changes
        /// the response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteHabits()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long ExaminationId;
                long EmployeeId;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                ExaminationId = Convert.ToInt64(jsonData["examinationid"]);
                EmployeeId = Convert.ToInt64(jsonData["empid"]);

                await ExaminationService.DeleteHabits(ExaminationId, EmployeeId);
                Dictionary<string, string> Result = new Dictionary<string, string> { { "Result", "1" } };

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = (int)CommonDataOut.Status.Success,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Deletes the existing-disease entries for an examination and employee within the session
        /// organisation. The "rem" remark is passed along with them. As with DeleteHabits, every
        /// completed call answers {"Result":"1"}.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteExistingDisease()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long ExaminationId;
                long EmployeeId;
                string remark;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                ExaminationId = Convert.ToInt64(jsonData["examinationid"]);
                EmployeeId = Convert.ToInt64(jsonData["empid"]);
                remark = Convert.ToString(jsonData["rem"]);

                await ExaminationService.DeleteExistingDisease(ExaminationId, EmployeeId, SecuritySession.UserProfile.OrgId, remark);
                Dictionary<string, string> Result = new Dictionary<string, string> { { "Result", "1" } };

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = (int)CommonDataOut.Status.Success,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Saves habit and hygiene details sent as a single text value under "str". The value is
        /// tagged with the Examination source type and the session organisation. The response is
        /// {"Result":"1"} once the save returns.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveHabitHygine()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long ExaminationId;
                long EmployeeId;
                string htabit;
                
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                ExaminationId = Convert.ToInt64(jsonData["examinationid"]);
                EmployeeId = Convert.ToInt64(jsonData["empid"]);
                htabit = Convert.ToString(jsonData["str"]);
                // The order of the two replacements matters: single quotes first become double
                // quotes, then every backslash is removed. For example, {'a':'b\c'} becomes
                // {"a":"bc"}. Reversing the order would not change this example, but any added
                // rewrite must keep the quote step first.
                htabit = htabit.Replace("'", "\"");
                htabit = htabit.Replace(@"\", "");

                await ExaminationService.SaveHabits( ExaminationId, EmployeeId, htabit, SecuritySession.UserProfile.OrgId, Convert.ToInt32(SourceType.Examination));
                Dictionary<string, string> Result = new Dictionary<string, string> { { "Result", "1" } };

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = (int)CommonDataOut.Status.Success,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Saves existing-disease details from "str" together with a free-text remark from "rem".
        /// Only the "str" value gets the quote and backslash rewrite; the remark is passed through
        /// unchanged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveExistingDiseaseDetail()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long ExaminationId;
                long EmployeeId;
                string exdisease;
                string rem;
                
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                ExaminationId = Convert.ToInt64(jsonData["examinationid"]);
                EmployeeId = Convert.ToInt64(jsonData["empid"]);
                exdisease = Convert.ToString(jsonData["str"]);
                rem = Convert.ToString(jsonData["rem"]);
                exdisease = exdisease.Replace("'", "\"");
                exdisease = exdisease.Replace(@"\", "");

                await ExaminationService.SaveExistingDisease( ExaminationId, EmployeeId, exdisease, SecuritySession.UserProfile.OrgId, Convert.ToInt32(SourceType.Examination), rem);
                Dictionary<string, string> Result = new Dictionary<string, string> { { "Result", "1" } };

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = (int)CommonDataOut.Status.Success,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Saves surgical history, habits and other medical remarks for one examination and
        /// employee. The participant source type comes from the body, and the organisation from the
        /// session. The keys "surgery", "hrem", "str", "srem" and "threm" must all be present.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveHistory()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                Examination ExaminationObject = new Examination();
                int SurgHistory;
                string Habithraem;
                string HabitAddRow;
                string SurgHistoryAddRow;
                string ThereisAnyOtherMedicalAddRow;
                
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                ExaminationObject.ExaminationId = Convert.ToInt64(jsonData["examinationid"]);
                ExaminationObject.EmployeeId = Convert.ToInt64(jsonData["empid"]);
                ExaminationObject.OrgId = SecuritySession.UserProfile.OrgId;
                ExaminationObject.ParticipantSourceTypeId = Convert.ToInt32(jsonData["ParticipantSourceTypeId"]);
                // "surgery" is read as an integer, so a value like "true" throws FormatException,
                // while a null value becomes 0.
                SurgHistory = Convert.ToInt32(jsonData["surgery"]);
                Habithraem = Convert.ToString(jsonData["hrem"]);
                HabitAddRow = Convert.ToString(jsonData["str"]);
                SurgHistoryAddRow = Convert.ToString(jsonData["srem"]);
                ThereisAnyOtherMedicalAddRow = Convert.ToString(jsonData["threm"]);
                HabitAddRow = HabitAddRow.Replace("'", "\"");
                HabitAddRow = HabitAddRow.Replace(@"\", "");

                // The response is built as soon as this call returns, and nothing checks its
                // outcome. Success is therefore reported whenever the call does not throw.
                ExaminationService.SaveHistory(ExaminationObject, HabitAddRow, SurgHistory, Habithraem, SurgHistoryAddRow, ThereisAnyOtherMedicalAddRow);

                Dictionary<string, string> Result = new Dictionary<string, string> { { "Result", "1" } };
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = (int)CommonDataOut.Status.Success,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same inputs as SaveHistory plus three history texts, saved through
        /// SaveDiagnosisUpdatePastHistory.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveDiagnosisUpdatePastHistory()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                Examination ExaminationObject = new Examination();
                int SurgHistory;
                string Habithraem;
                string HabitAddRow;
                string SurgHistoryAddRow;
                string ThereisAnyOtherMedicalAddRow;
                
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                ExaminationObject.ExaminationId = Convert.ToInt64(jsonData["examinationid"]);
                ExaminationObject.EmployeeId = Convert.ToInt64(jsonData["empid"]);
                ExaminationObject.OrgId = SecuritySession.UserProfile.OrgId;
                ExaminationObject.ParticipantSourceTypeId = Convert.ToInt32(jsonData["ParticipantSourceTypeId"]);
                // These three keys are read with .ToString() rather than Convert.ToString. A key
                // that is present but holds a JSON null therefore throws NullReferenceException,
                // while the Convert.ToString fields below simply become null.
                ExaminationObject.PastHistorySelf = jsonData["PastHistorySelf"].ToString();
                ExaminationObject.HistoryMother = jsonData["HistoryMother"].ToString();
                ExaminationObject.HistoryFather = jsonData["HistoryFather"].ToString();
                SurgHistory = Convert.ToInt32(jsonData["surgery"]);
                Habithraem = Convert.ToString(jsonData["hrem"]);
                HabitAddRow = Convert.ToString(jsonData["str"]);
                SurgHistoryAddRow = Convert.ToString(jsonData["srem"]);
                ThereisAnyOtherMedicalAddRow = Convert.ToString(jsonData["threm"]);
                HabitAddRow = HabitAddRow.Replace("'", "\"");
                HabitAddRow = HabitAddRow.Replace(@"\", "");

                // As in SaveHistory, Success is returned once the call comes back without an
                // exception, and its outcome is not inspected.
                ExaminationService.SaveDiagnosisUpdatePastHistory(ExaminationObject, HabitAddRow, SurgHistory, Habithraem, SurgHistoryAddRow, ThereisAnyOtherMedicalAddRow);

                Dictionary<string, string> Result = new Dictionary<string, string> { { "Result", "1" } };
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = (int)CommonDataOut.Status.Success,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Deletes past-history details for an examination and employee. The keys here are
        /// "ExaminationId" and "EmpId", capitalised unlike the lowercase keys the other delete
        /// actions use, so clients must match this exact spelling.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeletePastHistoryDetails()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long ExaminationId;
                long EmployeeId;
               
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                ExaminationId = Convert.ToInt64(jsonData["ExaminationId"]);
                EmployeeId = Convert.ToInt64(jsonData["EmpId"]);

                await ExaminationService.DeletePastHistoryDetails( ExaminationId, EmployeeId);
                Dictionary<string, string> Result = new Dictionary<string, string> { { "Result", "1" } };
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = (int)CommonDataOut.Status.Success,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Deletes one document row by the integer "id" key using a synchronous store call. A
        /// positive return is echoed back as the Result string. Zero or less gives NoRecordsFound
        /// with {"Result":"0"}, so the client always receives a Result value unless an exception
        /// occurs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> deleteDocs()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                int Id;
                
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                Id = Convert.ToInt32(jsonData["id"]);

                int res = _examinationVitalAllDB.deleteDocs(Id);
                Dictionary<string, string> Result = new Dictionary<string, string> { { "Result", res.ToString() } };
                if (res > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                        StatusCode = (int)CommonDataOut.Status.Success,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(new Dictionary<string, string> { { "Result", "0" } }));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Saves the diagnosis outcome for an examination. It reads remark, English text, actual
        /// date, reason, duration, fitness date, pending reason, four integer flags and a scope
        /// with its remark. All fourteen keys must be present. The id returned by the store is sent
        /// back as the Result string when it is positive.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveDiagnosis()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long ExamId;
                string DiagnosisRemark;
                string DiagnosisEng;
                string ActualDate;
                string DiagnosisReason;
                string duration;
                string fitnessdate;
                string dpindingreason;
                int tStatus;
                int Status;
                int Restriction;
                int actRestriction;
                int dscope;
                string dscopeRemark;
                
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                ExamId = Convert.ToInt64(jsonData["ExamId"]);
                DiagnosisRemark = Convert.ToString(jsonData["dRemark"]);
                DiagnosisEng = Convert.ToString(jsonData["dEng"]);
                ActualDate = Convert.ToString(jsonData["dActdate"]);
                DiagnosisReason = Convert.ToString(jsonData["dReason"]);
                duration = Convert.ToString(jsonData["dDuration"]);
                fitnessdate = Convert.ToString(jsonData["dfitnessdate"]);
                dpindingreason = Convert.ToString(jsonData["dPendignReason"]);
                // Integer fields: "dIs" is converted into tStatus, "dStatus" into Status, "dRes"
                // into Restriction, "dAct" into actRestriction and "dScope" into dscope. Any of
                // them holding non-numeric text throws FormatException.
                tStatus = Convert.ToInt32(jsonData["dIs"]);
                Status = Convert.ToInt32(jsonData["dStatus"]);
                Restriction = Convert.ToInt32(jsonData["dRes"]);
                actRestriction = Convert.ToInt32(jsonData["dAct"]);
                dscope = Convert.ToInt32(jsonData["dScope"]);
                dscopeRemark = Convert.ToString(jsonData["dScopeRemark"]);

                // The argument order differs from the order the keys are read in: the four integer
                // flags come before ActualDate, and dscope with its remark come last. Any change
                // to SaveDiagnosis in the data layer must keep this exact positional order.
                long result = await _examinationVitalAllDB.SaveDiagnosis(ExamId, DiagnosisRemark, DiagnosisEng, tStatus, Status, Restriction, actRestriction, ActualDate, DiagnosisReason, duration, fitnessdate, dpindingreason, dscope, dscopeRemark);

                // A zero or negative result is reported as NoRecordsFound with {"Result":"0"}, so
                // the client can tell a refused save from an exception, which carries no Data.
                if (result > 0)
                {
                    Dictionary<string, string> Result = new Dictionary<string, string> { { "Result", result.ToString() } };
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                        StatusCode = (int)CommonDataOut.Status.Success,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(new Dictionary<string, string> { { "Result", "0" } }));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Records the first test-results entry for an examination, using its main type, setup,
        /// process type and target group. A positive synchronous result is echoed as Result.
        /// Otherwise the status is NoRecordsFound with the message "Error on saving" and Result
        /// "0".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveTestResultsFirst()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long examid;
                int MainType;
                int setup;
                int processid;
                int targetgroupid;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                examid = Convert.ToInt64(jsonData["ExamId"]);
                MainType = Convert.ToInt32(jsonData["MainType"]);
                setup = Convert.ToInt32(jsonData["SetupId"]);
                // The body keys "ProcessType" and "TargetGroup" feed the processid and
                // targetgroupid arguments; the names differ between client and server.
                processid = Convert.ToInt32(jsonData["ProcessType"]);
                targetgroupid = Convert.ToInt32(jsonData["TargetGroup"]);

                int res = _examinationVitalAllDB.SaveTestResultsFirst(examid, MainType, setup, processid, targetgroupid);
                if (res > 0)
                {
                    Dictionary<string, string> Result = new Dictionary<string, string> { { "Result", res.ToString() } };
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                        StatusCode = (int)CommonDataOut.Status.Success,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(new Dictionary<string, string> { { "Result", "0" } }));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "Error on saving";
                }
                return commonDataOut;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Lists body parts for the body group sent as "bgid". Like BindRoundsN, it sends the
        /// encrypted data set even when the status is NoRecordsFound.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> bindBodyPartDropdown()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                int Bodygroupid;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                Bodygroupid = Convert.ToInt32(jsonData["bgid"]);

                DataSet ds = await _examinationVitalAllDB.bindBodyPartDropdown(Bodygroupid);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Asks AzureStorageProvider for a file stored under the session organisation's history
        /// data path. The path is built from the MainType, SetupId, Code and Title values in the
        /// body. A null or empty answer from the provider gives NoRecordsFound.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAzureFile()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                string Code;
                string Title;
                string MainType;
                string SetupId;
                string orgId;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                MainType = Convert.ToString(jsonData["MainType"]);
                SetupId = Convert.ToString(jsonData["SetupId"]);
                Code = Convert.ToString(jsonData["Code"]);
                Title = Convert.ToString(jsonData["Title"]);
                orgId = SecuritySession.UserProfile.OrgId.ToString();

                // The blob path is Content/{org}/HistoryData/{MainType}/{SetupId}/{Code}/{Title}.
                // For example, organisation 7, main type 3, setup 12, code E001 and title scan.pdf
                // give Content/7/HistoryData/3/12/E001/scan.pdf. No part is escaped, so a slash
                // inside Code or Title adds extra path segments.
                string imagePath = AzureStorageProvider.GetAzureFile("Content/" + orgId + "/HistoryData/" + MainType + "/" + SetupId + "/" + Code + "/" + Title + "");

                if (!string.IsNullOrEmpty(imagePath))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(imagePath));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Synchronous action returning the user's "Utility.UploadConfiguration" setting. When the
        /// setting is absent, the default is "Local Drive". GetDocument relies on the same value to
        /// pick between local, other-drive and Azure document lookups.
        /// </summary>
        [HttpPost]
        public CommonDataOut GetConfiguration()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            #region Source Location
            try
            {
                string ds = string.Empty;
                // The null-conditional ToString turns a missing setting into null, which then
                // selects the "Local Drive" default. An existing empty setting skips the default,
                // stays empty and is reported as NoRecordsFound below.
                if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
                {
                    ds = "Local Drive";
                }
                else
                {
                    ds = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                }
                if (!string.IsNullOrEmpty(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };

        }

        /// <summary>
        /// Triggers an alert for an examination through AlertNotification. The alert uses the short
        /// flag from "flg" and the session organisation and user. Success with {"Result":"1"} is
        /// returned once SendAlert completes; any failure inside it leads to the Error envelope.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SendEmail()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                short flag;
                long ExaminationId;
                
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                // Convert.ToInt16 limits the flag to the range -32768 to 32767, and a larger value
                // throws OverflowException.
                flag = Convert.ToInt16(jsonData["flg"]);
                ExaminationId = Convert.ToInt64(jsonData["ExaminationId"]);

                // Every alert raised here uses the same fixed settings: stored-procedure scripts,
                // the Transactional source event, and IsPresent set to false. Only the
                // ExaminationId varies from call to call.
                SMSPredefine objSmsPredefine = new SMSPredefine();
                objSmsPredefine.ScriptType = "StoredProcedure";
                objSmsPredefine.ExaminationId = ExaminationId;
                objSmsPredefine.SourceEvent = "Transactional";
                objSmsPredefine.IsPresent = false;
                AlertNotification objActionBE = new AlertNotification(strConnectionString, _Configuration, options);
                await objActionBE.SendAlert(flag, objSmsPredefine, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);

                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(new Dictionary<string, string> { { "Result", "1" } }));
                commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                commonDataOut.StatusMessage = "Success";
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Reads all diagnosis results matching an ExaminationDiagnosis object built from the whole
        /// body. The returned list is then turned into a DataSet by clConn.ToDataSet so it can go
        /// through the usual data-set check and envelope.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDiagnosisDetails()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            #region Source Location
            try
            {
                ExaminationDiagnosis objExaminationDiagnosis;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    objExaminationDiagnosis = JsonConvert.DeserializeObject<ExaminationDiagnosis>(body);
                }
                List<ExaminationDiagnosis> objList = await _diagnosisDB.DiagnosisAllResultGet(objExaminationDiagnosis);
                // The conversion runs on a separate clConn created by the clConnObj property. It
                // works on the list already in memory, so no new lookup is involved.
                DataSet ds = await clConnObj.ToDataSet(objList);
                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Reads round settings for a main type and a setup. The body key "SetupId" is passed on as
        /// the main type group id.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getRoundSettings()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                int MainTypeId;
                int MainTypeGroupId;
                

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                MainTypeId = Convert.ToInt32(jsonData["MainTypeId"]);
                MainTypeGroupId = Convert.ToInt32(jsonData["SetupId"]);

                DataSet ds = await _examinationVitalAllDB.getRoundSettings(MainTypeId, MainTypeGroupId);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Resolves a non-employee participant code to an id. The code is read from the "empcode"
        /// key (GetEmployeeId uses "code") and gets the same question-mark rewrite. Success
        /// requires a positive id, which is sent as a bare number.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetOtherEmployeeId()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                string empcode;


                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                empcode = Convert.ToString(jsonData["empcode"]);
                empcode = empcode.Replace("?", @"\");

                long empid = await _examinationVitalAllDB.GetOtherEmployeeId(empcode);
                if (empid > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(empid));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Creates or reopens an examination record. It normalises the date text, finds the
        /// participant's source id, fills an Examination object from the body and session, calls
        /// CreateExamination, and links any registration or appointment to the returned id. The
        /// payload holds the filled object under "ExaminationDetail" and the new id under
        /// "ExaminationId".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveExamination()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();
            Dictionary<string, object> Result = new Dictionary<string, object>();
            #region Source Location
            try
            {
                long empid;
                int totlength;
                string newc;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                long examinationid = Convert.ToInt64(jsonData["examinationid"]);
                long doctorid = Convert.ToInt64(jsonData["doctorid"]);
                empid = Convert.ToInt64(jsonData["empid"]);
                int maintype = Convert.ToInt32(jsonData["maintype"]);
                int setup = Convert.ToInt32(jsonData["setup"]);
                int deptid = Convert.ToInt32(jsonData["deptid"]);
                int processid = Convert.ToInt32(jsonData["processid"]);
                int targetgroupid = Convert.ToInt32(jsonData["targetgroupid"]);
                int ptype = Convert.ToInt32(jsonData["ptype"]);
                int DoctorFlag = Convert.ToInt32(jsonData["DoctorFlag"]);
                string createddate = Convert.ToString(jsonData["createddate"]);
                string empcode = Convert.ToString(jsonData["empcode"]);
                long RegId = Convert.ToInt64(jsonData["RegId"]);
                long ExaminationAppointmentId = Convert.ToInt64(jsonData["ExaminationAppointmentId"]);
                string PastHistorySelf = Convert.ToString(jsonData["PastHistorySelf"]);
                // HistoryMother, HistoryFather and MedicalAgencyId are optional and fall back to
                // null, null and 0. Every key read above this line, PastHistorySelf included, must
                // be present or the action fails.
                string HistoryMother = jsonData.ContainsKey("HistoryMother") ? Convert.ToString(jsonData["HistoryMother"]) : null;
                string HistoryFather = jsonData.ContainsKey("HistoryFather") ? Convert.ToString(jsonData["HistoryFather"]) : null;
                int medicalAgencyId = jsonData.ContainsKey("MedicalAgencyId") ? Convert.ToInt32(jsonData["MedicalAgencyId"]) : 0;

                empcode = empcode.Replace("?", @"\");
                // Date text shorter than ten characters is rebuilt from its slash-separated parts.
                // The first two parts are padded to two digits, and the third part is kept as it
                // is. For example, parts 3, 7 and a four-digit year become 03/07/ followed by that
                // year. Text without two slashes has too few parts, so the indexing below throws
                // and the Error envelope is returned.
                totlength = createddate.Length;

                newc = "";
                if (totlength < 10)
                {
                    string[] strArr = createddate.Split('/');
                    if (strArr[0].Length < 2)
                    {
                        newc = "0" + strArr[0];
                    }
                    else
                    {
                        newc = strArr[0];
                    }
                    if (strArr[1].Length < 2)
                    {
                        newc = newc + "/0" + strArr[1];
                    }
                    else
                    {
                        newc = newc + "/" + strArr[1];
                    }
                    newc = newc + "/" + strArr[2];
                }
                // newc stays empty when the date already had ten or more characters, so the
                // original text is kept unchanged.
                if (newc != "") { createddate = newc; }
                // The participant id comes from one of four sources, checked in this order. An
                // existing examination wins first. Otherwise the employee code is looked up for
                // Employee participants, or the other-source table for Other participants. Any
                // other participant type keeps the "empid" value sent in the body.
                if (examinationid > 0)
                {
                    empid = await _examinationVitalAllDB.GetSourceIdAndDate(examinationid);
                }
                else if (ptype == (int)ParticipantType.Employee)
                {
                    empid = await _examinationVitalAllDB.GetSourceId(empcode);

                }
                else if (ptype == (int)ParticipantType.Other)
                {
                    empid = await _examinationVitalAllDB.GetOtherSourceId(empcode);
                }

                // A non-positive participant id stops here with NoRecordsFound and the message
                // "Error on loading", and nothing is created.
                if (empid > 0)
                {
                    long outresult = 0;
                    Examination Data = new Examination();
                    Data.Id = examinationid;
                    Data.OrgId = SecuritySession.UserProfile.OrgId;
                    Data.SetupId = setup;
                    Data.MainTypeId = maintype;
                    Data.DepartmentId = deptid;
                    Data.ParticipantSourceTypeId = ptype;
                    Data.ParticipantSourceId = empid;
                    Data.RoundNumber = 0;
                    // New and reopened examinations are both written with round number 0 and the
                    // Active status.
                    Data.StatusId =(int)StatusType.Active;
                    // Convert.ToDateTime parses with the server's current culture. The same padded
                    // text can therefore be read as day/month on one server and month/day on
                    // another, and text that fits neither throws.
                    DateTime output = Convert.ToDateTime(createddate);
                    Data.ExaminationDate =output;
                    // A doctor id of 0 or less falls back to the signed-in user's source id, so an
                    // examination always has a doctor assigned.
                    Data.DoctorEmployeeId = doctorid > 0 ? doctorid : SecuritySession.UserProfile.UserSourceId;
                    Data.CreatedUserId = SecuritySession.UserProfile.UserId;
                    // Created and updated timestamps both use the server's local clock and the
                    // session user. They come from two separate reads of DateTime.Now.
                    Data.CreatedDateTime = System.DateTime.Now;
                    Data.UpdatedUserId = SecuritySession.UserProfile.UserId;
                    Data.UpdatedDateTime = System.DateTime.Now;
                    Data.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    Data.ProcessId = processid;
                    Data.TargetGroupId = targetgroupid;
                    Data.DoctorFlag = DoctorFlag;
                    Data.PastHistorySelf = PastHistorySelf;
                    Data.HistoryMother = HistoryMother;
                    Data.HistoryFather = HistoryFather;
                    Data.MedicalAgencyId = medicalAgencyId;

                    // The id returned by CreateExamination is copied into ExaminationId, Id and
                    // CurrentId. The (rewritten) employee code is stored as ParticipantCode, so
                    // the client receives the object exactly as it was saved, with its final id.
                    long res = await ExaminationService.CreateExamination( Data);
                    outresult = res;
                    Data.ExaminationId = outresult;
                    Data.Id = outresult;
                    Data.CurrentId = outresult;
                    Data.ParticipantCode = empcode;
                    Result.Add("ExaminationDetail", Data);
                    Result.Add("ExaminationId", outresult);
                    // A registration is linked only when both the registration id and the returned
                    // examination id are positive. This call is synchronous, while the appointment
                    // link below is awaited.
                    if (!string.IsNullOrEmpty(RegId.ToString()) && RegId > 0 && !string.IsNullOrEmpty(outresult.ToString()) && outresult > 0)
                    {
                        _examinationVitalAllDB.UpdateRegistration(outresult, RegId);
                    }
                    // The appointment is linked to the new examination id only when both ids are
                    // positive. A failure here comes after the examination has already been
                    // created, so the client then sees the Error envelope even though the record
                    // exists.
                    if (!string.IsNullOrEmpty(ExaminationAppointmentId.ToString()) && ExaminationAppointmentId > 0 && !string.IsNullOrEmpty(outresult.ToString()) && outresult > 0)
                    {
                        await _examinationVitalAllDB.UpdateAppointmentRegistration(outresult, ExaminationAppointmentId);
                    }


                    if (Result != null && Result.Count > 0)
                    {
                        commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result));
                        commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                        commonDataOut.StatusMessage = "Success";
                    }
                    else
                    {
                        commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                        commonDataOut.StatusMessage = "Error on loading";
                    }
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "Error on loading";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Checks whether an examination is already done for an employee and round. The store
        /// returns an untyped object, which is serialised as it is when it is not null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckExaminationDoneBySetupGroup()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {

                long empid;
                int Round;
                
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                empid = Convert.ToInt64(jsonData["empid"]);
                Round = Convert.ToInt32(jsonData["roundid"]);

                object list = await _examinationVitalAllDB.CheckExaminationDoneBySetupGroup( empid, Round);

                if (list != null)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Same kind of check through ExaminationService, but it also takes a "mid" value and the
        /// participant type, and returns a data set. An empty result is still sent, encrypted, with
        /// NoRecordsFound.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckExaminationDone()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long empid = 0;
                int Round = 0;
                int mid;
                int ParticipantType;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                empid = Convert.ToInt64(jsonData["empid"]);
                Round = Convert.ToInt32(jsonData["roundid"]);
                mid = Convert.ToInt32(jsonData["mid"]);
                ParticipantType = Convert.ToInt32(jsonData["ParticipantType"]);


                DataSet ds = await ExaminationService.CheckExaminationDone(empid, Round, mid, ParticipantType);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Loads every stored detail for the participant id sent under "empid". An empty result
        /// returns NoRecordsFound with no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAllEmployeeOtherDetailById()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long empid;
                

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                empid = Convert.ToInt64(jsonData["empid"]);

                DataSet ds = await _examinationVitalAllDB.GetAllEmployeeOtherDetailById(empid);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Loads habit rows for an examination (key "examinationid") and patient. The flag, round
        /// and target group from the body are passed through as they are. The participant source
        /// type is fixed at 0, and the source type is always Examination.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindHabits()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long SourceId;
                long patientid;
                int flag;
                int round;
                int targetgroup;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                SourceId = Convert.ToInt64(jsonData["examinationid"]);
                patientid = Convert.ToInt64(jsonData["patientid"]);
                flag = Convert.ToInt32(jsonData["flg"]);
                round = Convert.ToInt32(jsonData["round"]);
                targetgroup = Convert.ToInt32(jsonData["targetgroup"]);

                HabitHygine habitHygine = new HabitHygine();
                habitHygine.SourceId = SourceId;
                habitHygine.OrgId = SecuritySession.UserProfile.OrgId;
                habitHygine.SourceTypeId = Convert.ToInt32(SourceType.Examination);
                habitHygine.ParticipantSourceId = patientid;
                habitHygine.ParticipantSourceTypeId = 0;
                // The "Examination.IsLastHabitDetailAuto" user setting goes into
                // IsLastHabitDetailAuto. A missing setting converts to false.
                habitHygine.IsLastHabitDetailAuto =Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsLastHabitDetailAuto"));
                DataSet ds = await _examinationVitalAllDB.BindHabits(habitHygine, flag, round, targetgroup);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Reads a dependent's age and birth date. The body key is "empid", even though the value
        /// is treated as a patient id.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getDependentAgeAndBirthDate()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long PatientId;
                
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                PatientId = Convert.ToInt64(jsonData["empid"]);

                DataSet ds = await _examinationVitalAllDB.getDependentAgeAndBirthDate(PatientId);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same shape as getDependentAgeAndBirthDate, but it queries employee age and birth date
        /// through getEmpAgeAndBirthDate.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getEmpAgeAndBirthDate()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long PatientId;
                
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                PatientId = Convert.ToInt64(jsonData["empid"]);

                DataSet ds = await _examinationVitalAllDB.getEmpAgeAndBirthDate(PatientId);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Tells the client which participant screen to open. It returns a one-row table with a
        /// ScreenId and a Flag, computed here from the participant type and main type, with no
        /// store call. Flag 1 means the Other screen. Flags 2 and 3 both use the Dependent screen
        /// but tell the client which of the two cases applied.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> OpenEmployeePopups()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                int mainType;
                int Round;
                int EmpType;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                mainType = Convert.ToInt32(jsonData["mainType"]);
                Round = Convert.ToInt32(jsonData["Round"]);
                EmpType = Convert.ToInt32(jsonData["EmpType"]);

                // Both columns are string typed with a default of "0". The integer values assigned
                // below are therefore stored as their text, for example Flag 2 is sent as "2".
                DataTable dt = new DataTable();
                DataColumn ScreenId = new DataColumn("ScreenId", typeof(string));
                ScreenId.DefaultValue = "0";
                DataColumn Flag = new DataColumn("Flag", typeof(string));
                Flag.DefaultValue = "0";
                dt.Columns.Add(ScreenId);
                dt.Columns.Add(Flag);
                DataRow dr = dt.NewRow();
                int screenid;
                int flag = 0;
                // The Other participant type is checked first and wins regardless of main type.
                // Flag 2 covers ExaminationFitness, or ExaminationAppointment when EmpType is 1.
                // Every other combination falls to flag 3.
                if (EmpType == (int)ParticipantType.Other)
                {
                    // Enum.Parse on the member's own name gives back that same member, so the cast
                    // produces its underlying integer value, which is then sent as the ScreenId.
                    screenid = (int)Enum.Parse(typeof(HRScreenId.EmployeeManagement), HRScreenId.EmployeeManagement.Other.ToString());
                    flag = 1;
                }
                else if (mainType == (int)MainTypeSetup.ExaminationFitness ||
                    (mainType == (int)MainTypeSetup.ExaminationAppointment && EmpType == 1))
                {
                    screenid = (int)Enum.Parse(typeof(HRScreenId.EmployeeManagement), HRScreenId.EmployeeManagement.Dependent.ToString());
                    flag = 2;
                }
                else
                {
                    screenid = (int)Enum.Parse(typeof(HRScreenId.EmployeeManagement), HRScreenId.EmployeeManagement.Dependent.ToString());
                    flag = 3;
                }
                dr["ScreenId"] = screenid;
                dr["Flag"] = flag;
                dt.Rows.Add(dr);

                if (dt.Rows.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Loads existing-disease rows using the same HabitHygine object and body keys as
        /// BindHabits. It differs only in the store method and in the setting that feeds
        /// IsLastHabitDetailAuto.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindExistingDisease()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long SourceId;
                long patientid;
                int flag;
                int round;
                int targetgroup;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                SourceId = Convert.ToInt64(jsonData["examinationid"]);
                patientid = Convert.ToInt64(jsonData["patientid"]);
                flag = Convert.ToInt32(jsonData["flg"]);
                round = Convert.ToInt32(jsonData["round"]);
                targetgroup = Convert.ToInt32(jsonData["targetgroup"]);

                HabitHygine habitHygine = new HabitHygine();
                habitHygine.SourceId = SourceId;
                habitHygine.OrgId = SecuritySession.UserProfile.OrgId;
                habitHygine.SourceTypeId = Convert.ToInt32(SourceType.Examination);
                habitHygine.ParticipantSourceId = patientid;
                habitHygine.ParticipantSourceTypeId = 0;
                // Here IsLastHabitDetailAuto carries the
                // "Examination.IsLastExistingDiseaseDetailAuto" setting, not the habit setting, so
                // the two lists can be auto-filled independently.
                habitHygine.IsLastHabitDetailAuto =Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsLastExistingDiseaseDetailAuto"));
                DataSet ds = await _examinationVitalAllDB.BindExistingDisease(habitHygine,flag, round, targetgroup);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location
            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }
        [HttpPost]
        public async Task<CommonDataOut> BindPastHistory()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long SourceId;
                long patientid;
                int flag;
                int round;
                int targetgroup;
                int ptype;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                SourceId = Convert.ToInt64(jsonData["examinationid"]);
                patientid = Convert.ToInt64(jsonData["patientid"]);
                flag = Convert.ToInt32(jsonData["flg"]);
                round = Convert.ToInt32(jsonData["round"]);
                targetgroup = Convert.ToInt32(jsonData["targetgroup"]);
                ptype = Convert.ToInt32(jsonData["ParticipantSourceTypeId"]);

                // BindPastHistory, unlike the two bind actions above, takes the participant source
                // type from the body ("ParticipantSourceTypeId") instead of fixing it at 0.
                Disease objDisease = new Disease();
                objDisease.SourceId = SourceId;
                objDisease.ParticipantSourceId = patientid;
                objDisease.ParticipantSourceTypeId = ptype;
                objDisease.OrgId = SecuritySession.UserProfile.OrgId;
                objDisease.SourceTypeId = Convert.ToInt32(SourceType.Examination);
                // IsLastHabitDetailAuto again reads the existing-disease setting, and
                // IsRelationDisplay reads "Examination.IsRelationDisplay". Either missing setting
                // converts to false.
                objDisease.IsLastHabitDetailAuto = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsLastExistingDiseaseDetailAuto"));
                objDisease.IsRelationDisplay = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Examination.IsRelationDisplay"));

                DataSet ds = await _examinationVitalAllDB.BindPastHistory(objDisease, flag, round, targetgroup);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    // Even an empty result is sent, encrypted, with NoRecordsFound, so the client
                    // always receives the table layout.
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }

                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location
            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns the last height saved for the employee as text. Both null and an empty string
        /// count as no record.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getLastSavedHeight()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                long EmployeeId;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                EmployeeId = Convert.ToInt64(jsonData["empid"]);
                string ht = await _examinationVitalAllDB.getLastSavedHeight(EmployeeId);
                if (ht != null && ht != "")
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ht));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Reads the audio and pulmonary permission data for a round and target group. No
        /// organisation or participant is passed with the request.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindAudioPulmoPermission()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> jsonData = new Dictionary<string, string>();

            #region Source Location
            try
            {
                int round;
                int targetgroup;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                round = Convert.ToInt32(jsonData["round"]);
                targetgroup = Convert.ToInt32(jsonData["targetgroup"]);

                DataSet ds = await _examinationVitalAllDB.BindAudioPulmoPermission( round, targetgroup);

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Answers with the signed-in user's display title only when the doctor id is 0. For any
        /// other id, the status is Success but Data stays unset, so the client must handle a
        /// successful reply with no payload.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getDoctorName()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            Dictionary<string, string> jsonData = new Dictionary<string, string>();
            #region Source Location
            try
            {
                long doctorDropdownId;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                doctorDropdownId = Convert.ToInt64(jsonData["doctorid"]);
                if (doctorDropdownId == 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SecuritySession.UserProfile.DisplayTitle));
                }


                commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                commonDataOut.StatusMessage = "Success";

                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Loads the configured ranges with no body and no parameters, and returns the full data
        /// set when the check passes.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getConfigurationRanges()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            #region Source Location
            try
            {
                DataSet ds = await _examinationVitalAllDB.getConfigurationRanges();

                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.Success;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = (int)CommonDataOut.Status.NoRecordsFound;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Lists the documents for a main type ("etyp"), setup ("setup") and code ("Code"). The
        /// upload configuration is read for cOrgId rather than the session organisation, and only
        /// the first table of the result is returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDocuments()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            #region Source Location
            try
            {
                string UploadConfiguration = string.Empty;
                Dictionary<string, string> jsonData = new Dictionary<string, string>();


                int mainType;
                int modulesetupid;
                string code;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                mainType = Convert.ToInt32((jsonData["etyp"]));
                modulesetupid = Convert.ToInt32((jsonData["setup"]));
                code = jsonData["Code"];

                // The configuration value decides which stored procedure GetDocument calls and how
                // ViewDocument builds each DocumentURL, so both steps must receive this same
                // value.
                UploadConfiguration = helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Utility.UploadConfiguration",0);

                DataSet ds = await GetDocument(mainType, modulesetupid, code, cOrgId, UploadConfiguration);
                // All three fields repeat one test: a data set exists, has a first table, and that
                // table has rows. Success carries only that first table, while NoRecordsFound
                // carries no Data.
                commonDataOut = new CommonDataOut
                {
                    Data = ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0
                        ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds.Tables[0]))
                        : null,
                    StatusCode = ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 ? (int)CommonDataOut.Status.Success : (int)CommonDataOut.Status.NoRecordsFound,
                    StatusMessage = ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Runs the document lookup that matches the upload configuration, then fills the
        /// DocumentURL column when the result has tables. Both permission flags are always true
        /// here, so the caller has no way to narrow them.
        /// </summary>
        private async Task<DataSet> GetDocument( int etyp, int setup, string code, int cOrgId,string UploadConfiguration)
        {
            bool readpermission = true;
            bool deletepermission = true;
            // The code gets the same question-mark-to-backslash rewrite as the employee lookups
            // before it is sent as the @code parameter, which takes at most 300 characters.
            code = code.Replace("?", @"\");
            DataSet ds;
            // A null configuration and "Local Drive" call the same procedure with the same
            // parameters. "Different Drive" uses the out-side procedure, and any other value,
            // including an empty string, falls to the Azure procedure.
            if (UploadConfiguration == null)
            {
                // The Bit parameters receive bool.ToString(), that is "True", as text, and the
                // integer ids are also passed as their text.
                ds = await clConnObj.getDataSetAsync("prc_getDocuments_newexNg", CommandType.StoredProcedure, new SqlParameter[]{
                        clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, etyp.ToString()),
                        clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, setup.ToString()),
                        clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
                        clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                        clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                        clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString())});
            }
            else if (UploadConfiguration == "Local Drive")
            {
                ds = await clConnObj.getDataSetAsync("prc_getDocuments_newexNg", CommandType.StoredProcedure, new SqlParameter[]{
                        clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, etyp.ToString()),
                        clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, setup.ToString()),
                        clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
                        clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                        clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                        clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString())});
            }
            else if (UploadConfiguration == "Different Drive")
            {
                ds = await clConnObj.getDataSetAsync("prc_getOutSideDocuments_newexNg", CommandType.StoredProcedure, new SqlParameter[]{
                        clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, etyp.ToString()),
                        clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, setup.ToString()),
                        clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
                        clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                        clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                        clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString())});
            }
            else
            {
                // The Azure procedure is called without the read and delete permission parameters,
                // so only main type, setup, code and organisation reach it.
                ds = await clConnObj.getDataSetAsync("prc_getAzureDocuments_newexNg", CommandType.StoredProcedure, new SqlParameter[]{
                    clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, etyp.ToString()),
                    clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, setup.ToString()),
                    clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
                    clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString())});
            }
            // ViewDocument is skipped when the data set is null or has no tables. A data set with
            // an empty first table still passes through it, but gains only the extra column.
            if (ds != null && ds.Tables.Count > 0)
            {
                ds = ViewDocument(ds, UploadConfiguration);
            }
            return ds;
            
        }
        /// <summary>
        /// Accepts a multipart upload and forwards every file, together with the form fields eid,
        /// sid, empid and code, to CommonDocumentUploadController.UploadDocument. The reply carries
        /// Data true both on success and on a non-200 status read back from the session. Data false
        /// is sent only when an exception occurs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFile()
        {
            #region Source Location
            try
            {
                string eid = "";
                string sid = "";
                string empid = "";
                string code = "";
                IFormFile _file;
                List<IFormFile> _files = new List<IFormFile>();
                // The form fields are read only when at least one file is attached. Without files,
                // all four stay empty strings and UploadDocument is still called with an empty
                // list.
                if (Request.Form.Files.Count > 0)
                {
                    for (int i = 0; i < Request.Form.Files.Count; i++)
                    {
                        _file = Request.Form.Files[i];
                        _files.Add(_file);
                    }
                    if (Request.Form.Count > 0)
                    {
                        eid = Request.Form["eid"].ToString();
                        sid = Request.Form["sid"].ToString();
                        empid = Request.Form["empid"].ToString();
                        code = Request.Form["code"].ToString();
                    }
                }
                // All the other arguments are fixed: zeros, empty strings and false. Only the four
                // form values and the file list come from the request.
                await _generalExaminationUpdateDB.
                            UploadDocument(0, 0, eid, sid, empid, code, "", false, "", _files, 0, 0);
                // The upload reports its outcome through the session key "StatusCode", not through
                // a return value. A missing key means 200, and any stored value is removed right
                // away so it cannot affect a later upload in the same session.
                string statusStr = _context.HttpContext.Session.GetInt32("StatusCode") == null ? "200" : _context.HttpContext.Session.GetInt32("StatusCode").ToString();
                if (_context.HttpContext.Session.GetInt32("StatusCode") != null)
                    _context.HttpContext.Session.Remove("StatusCode");
                // A stored non-200 code is passed to the client as the StatusCode itself. For
                // example, a stored 500 gives StatusCode 500 with "Something went wrong", rather
                // than one of the CommonDataOut statuses.
                if (statusStr != "200")
                    return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)), StatusCode = System.Convert.ToInt32(statusStr), StatusMessage = "Something went wrong" };
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)), StatusCode = (int)CommonDataOut.Status.Success, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(false)), StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Builds an Azure file path from the body, using the Code, Title, MainType and SetupId
        /// keys and cOrgId. An optional positive OpdId replaces Code in that path. The result is
        /// returned as Success even when the provider gives back an empty value.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> OnGetAzureFile()
        {
            #region Source Location
            try
            {
                Dictionary<string, string> jsonData = new Dictionary<string, string>();

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                string Code = jsonData["Code"];
                string Title = jsonData["Title"];
                string eType = jsonData["MainType"];
                string Setup = jsonData["SetupId"];
                string orgId = cOrgId.ToString();

                long opdId = 0;
                string response = "";
                // OpdId is optional: a missing key, a null value, or blank text all leave it at 0.
                // Text that is not a number throws, which leads to the Error envelope.
                if (jsonData.ContainsKey("OpdId") && jsonData["OpdId"] != null)
                {
                    string opdIdStr = jsonData["OpdId"].ToString();
                    if (!string.IsNullOrWhiteSpace(opdIdStr))
                    {
                        opdId = Convert.ToInt64(opdIdStr);
                    }
                }
                // For example, OpdId 45 with main type 3, setup 12 and title scan.pdf for
                // organisation 7 asks for Content/7/HistoryData/3/12/45/scan.pdf. Without OpdId,
                // the Code takes the place of 45.
                if (opdId > 0)
                {
                    response = AzureStorageProvider.GetAzureFile("Content/" + orgId + "/HistoryData/" + eType + "/" + Setup + "/" + opdId.ToString() + "/" + Title + "");
                }
                else
                {
                    response = AzureStorageProvider.GetAzureFile("Content/" + orgId + "/HistoryData/" + eType + "/" + Setup + "/" + Code + "/" + Title + "");
                }

                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response)), StatusCode = (int)CommonDataOut.Status.Success, StatusMessage = "Success" };

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            #endregion Source Location

            return new CommonDataOut { StatusCode = (int)CommonDataOut.Status.Error, StatusMessage = "Please try again" };
        }




        /// <summary>
        /// Adds a DocumentURL to every row of the first table. Each address ends in
        /// Content/{org}/HistoryData/{Title}/{Id}/{OpdId or Code}/{name}. Rows with a positive
        /// OpdId use it as the fourth segment; the others use their Code.
        /// </summary>
        private DataSet ViewDocument(DataSet ds, string Configuration)
        {
            // The column is added to the table named "Table", which is the name a data adapter
            // gives the first result set. The loop below walks Tables[0], so both refer to the
            // same table only while that naming holds; otherwise rows could be given a column
            // their table lacks.
            System.Data.DataTable Itemtable = ds.Tables["Table"];
            Itemtable.Columns.Add("DocumentURL", typeof(string));
            DataTable dt = ds.Tables[0];
            foreach (System.Data.DataRow row in dt.Rows)
            {
                // Every row must have an OpdId that converts to a number. A DBNull value throws
                // InvalidCastException, which ends the whole GetDocuments call in the Error
                // envelope.
                if (Convert.ToInt64(row["OpdId"]) > 0)
                {
                    if (Configuration == null || Configuration == "Local Drive")
                    {
                        row["DocumentURL"] = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + "/Content/" + cOrgId.ToString() + "/HistoryData/" + row["Title"]?.ToString() + "/" + row["Id"]?.ToString() + "/" + row["OpdId"]?.ToString() + "/" + row["name"]?.ToString();
                    }
                    else if (Configuration == "Different Drive")
                    {
                        // For the "Different Drive" setting, the prefix comes from
                        // appSettings:DocumentPath and is joined with "/Content/...". A prefix
                        // that ends in a slash therefore produces a double slash.
                        row["DocumentURL"] = _Configuration["appSettings:DocumentPath"] + "/Content/" + cOrgId.ToString() + "/HistoryData/" + row["Title"]?.ToString() + "/" + row["Id"]?.ToString() + "/" + row["OpdId"]?.ToString() + "/" + row["name"]?.ToString();
                    }
                    else
                    {
                        // For Azure, AzureStorageProvider.GetAzureFile is called once for each row
                        // with the relative path, and whatever it returns is stored as the URL.
                        row["DocumentURL"] = AzureStorageProvider.GetAzureFile("Content/" + cOrgId.ToString() + "/HistoryData/" + row["Title"]?.ToString() + "/" + row["Id"]?.ToString() + "/" + row["OpdId"]?.ToString() + "/" + row["name"]?.ToString());
                    }
                }
                else
                {
                    if (Configuration == null || Configuration == "Local Drive")
                    {
                        row["DocumentURL"] = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + "/Content/" + cOrgId.ToString() + "/HistoryData/" + row["Title"]?.ToString() + "/" + row["Id"]?.ToString() + "/" + row["Code"]?.ToString() + "/" + row["name"]?.ToString();
                    }
                    else if (Configuration == "Different Drive")
                    {
                        row["DocumentURL"] = _Configuration["appSettings:DocumentPath"] + "/Content/" + cOrgId.ToString() + "/HistoryData/" + row["Title"]?.ToString() + "/" + row["Id"]?.ToString() + "/" + row["Code"]?.ToString() + "/" + row["name"]?.ToString();
                    }
                    else
                    {
                        row["DocumentURL"] = AzureStorageProvider.GetAzureFile("Content/" + cOrgId.ToString() + "/HistoryData/" + row["Title"]?.ToString() + "/" + row["Id"]?.ToString() + "/" + row["Code"]?.ToString() + "/" + row["name"]?.ToString());
                    }
                }
            }
            return ds;
        }


    }
}
