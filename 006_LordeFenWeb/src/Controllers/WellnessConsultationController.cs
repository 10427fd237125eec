/*
 * Serves the wellness consultation screens as versioned POST endpoints. Each endpoint reads a raw
 * JSON or multipart body, calls a WellnessConsultationDB built for one organisation, and in most
 * cases returns a CommonDataOut whose Data is the result serialized to JSON and passed through
 * EncryptAPIData_unicode. The constructor picks the organisation and its connection string before
 * any action runs, and every data-access property uses that connection string. Documents move in
 * two steps: WellnessConsultationUploadDocument stages files in a temporary folder and returns
 * their names, then SaveBtnClicked saves a new consultation and has UploadFile move the staged
 * files into local, drive or Azure storage. Deletions go through DeletePhysicalFile, which finds a
 * file by its stored ConfigId and checks local paths with IsPathWithin, and exceptions are logged
 * with Serilog and turned into a StatusCode 0 reply.
 */
#region Directives
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;

using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;

using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Safety.Incident.InjuryForm;

using System.Collections.Generic;
using System.Data;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

using Microsoft.Data.SqlClient;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.SessionHelper;
using System;

using Newtonsoft.Json;
using System.IO;

using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

#endregion Directives

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes each action by its method name under the versioned path, e.g.
    /// api/v1.0/WellnessConsultation/SaveBtnClicked, and requires a bearer token. None of the
    /// actions take parameters; each reads Request.Body or Request.Form itself.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5, 10)]
    public class WellnessConsultationController : ControllerBase
    {
        #region MEMBER VARABALE

        /// <summary>
        /// Connection settings for the organisation chosen in the constructor. Every data-access
        /// object below is built from it, so all queries in one request go to the same
        /// organisation's database.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        private readonly IWebHostEnvironment Environment;
        private readonly string StorageConnection;
        /// <summary>
        /// Static, so one value is shared by all controller instances and every constructor call
        /// reassigns it from configuration. UploadFile and DeletePhysicalFile use it as the root
        /// folder for "Different Drive" storage.
        /// </summary>
        public static string DocumentPath { get; private set; }
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        readonly IOptions<ConnectionStrings> strConnectionStringSafety;
        /// <summary>
        /// Organisation id resolved in the constructor. Several actions write it into the posted
        /// entity in place of whatever OrgId the body carried.
        /// </summary>
        public int cOrgId;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Resolves the organisation before any action runs. A non-empty OrgId header is used only
        /// when there is no session profile; otherwise the session profile's OrgId is used.
        /// Convert.ToInt32 on a non-numeric header throws here, outside any action's try block, so
        /// the request fails without a CommonDataOut reply.
        /// </summary>
        public WellnessConsultationController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            this.options = options;
            this.Environment = webHostEnvironment;

            // StorageConnection is the Azure storage connection string that UploadFile and
            // DeletePhysicalFile parse. Both values are read from the appSettings section of
            // configuration.
            this.StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
            if(_context.HttpContext.Request.Headers["OrgId"].ToString()!="" && SecuritySession.UserProfile == null)
            {
                this.strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"]);
            }
            else
            {
               
                // This branch also runs when an OrgId header is present but a session profile
                // exists, so a signed-in user's organisation takes precedence over the header.
                this.strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
                cOrgId = SecuritySession.UserProfile.OrgId;
            }
            // A second connection string, passed only to InjuryFormCommon.
            this.strConnectionStringSafety = LordeFen.Core.Common.Common.GetConnectionStringSaftey(_Configuration);

        }
        /// <summary>
        /// Each access constructs a new data-access object from the current connection string, so
        /// nothing is cached. Code that reads the same property twice gets two separate instances;
        /// the properties below follow the same pattern.
        /// </summary>
        public WellnessConsultationDB _WellnessConsultationDB
        {
            get { return new WellnessConsultationDB(this.strConnectionString, options, _Configuration); }
        }
        public EntityMasterDB _EntityMasterDB
        {
            get { return new EntityMasterDB(this.strConnectionString); }
        }
        public CommonFunction common { get { return new CommonFunction(this.strConnectionString, _Configuration); } } 
        public CommonUtilityDB commonUtilityDB { get { return new CommonUtilityDB(this.strConnectionString); } }
        /// <summary>
        /// Also new on every access. One ExecuteNonQuerySQL call in UploadFile, with its six
        /// GetSqlParam arguments, therefore constructs seven clConn instances.
        /// </summary>
        clConn clConnObj { get { return new clConn(this.strConnectionString); } } 
        public ExaminationCommonDB _ExaminationCommonDB
        {
            get { return new ExaminationCommonDB(this.strConnectionString); }
        }
        public PrescriptionExaminationDB _PrescriptionExaminationDB
        {
            get { return new PrescriptionExaminationDB(this.strConnectionString, options); }
        }

        public TestRequetDB _TestRequetDB
        {
            get { return new TestRequetDB(this.strConnectionString); }
        }

        public TestMasterDB testMasterDB { get { return new TestMasterDB(this.strConnectionString); } }

        public ExaminationDB _ExaminationDB
        {
            get { return new ExaminationDB(this.strConnectionString, options); }
        }
        public ExaminationSetupDB _ExaminationSetupDB
        {
            get { return new ExaminationSetupDB(this.strConnectionString); }
        }

        public ReferralsExaminationDB _ReferralsExaminationDB
        {
            get { return new ReferralsExaminationDB(this.strConnectionString); }
        }

        public FitnessCertificateDB _FitnessCertificateDB
        {
            get { return new FitnessCertificateDB(this.strConnectionString); }
        }

        public CommonSearchDB commonSearchDB { get { return new CommonSearchDB(this.strConnectionString); } }

        LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationClient
        {
            get
            {
                return new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, _Configuration, options);
            }
        }
        private Helper helperObj
        {
            get
            {
                return new Helper(strConnectionString);
            }
        }

        public InjuryFormCommon InjuryFormCommonObj { get { return new InjuryFormCommon(this.strConnectionString, this.strConnectionStringSafety, _Configuration); } }
        /// <summary>
        /// Wraps another controller and hands it this request's environment, connection, context
        /// accessor and configuration. WellnessConsultationUploadDocument reads that controller's
        /// outcome from session keys after the call.
        /// </summary>
        private CommonDocumentUploadController _commonDocumentUpload
        {
            get { return new CommonDocumentUploadController(this.Environment, this.strConnectionString, this._context, this._Configuration); }
        }
        #endregion

        #region Data Entry Template

        /// <summary>
        /// Deserializes the whole body into a DataEntryTemplate, loads the matching dataset and
        /// returns it encrypted. StatusCode is 1 when the first table has rows and 0 otherwise.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindDataEntryTemplateFromConsultation()
        {

            try
            {
                string Id;
                // Disposing the StreamReader also disposes Request.Body, so the body can be read
                // only once per request; the other actions follow the same pattern.
                using (StreamReader sr = new StreamReader(Request.Body))
                { string clickEvent = await sr.ReadToEndAsync();
                    Id = clickEvent; }
                DataEntryTemplate temp = JsonConvert.DeserializeObject<DataEntryTemplate>(Id);
                DataSet ds = _WellnessConsultationDB.BindDataEntryTemplateFromConsultation(temp);
                // Logs a summary of the dataset before the reply is built: table count,
                // first-table row count and the full dataset as JSON. Each part is guarded, so a
                // null dataset logs 0, 0 and NULL.
                Serilog.Log.Error("DataSet Details: TableCount={TableCount}, RowCount={RowCount}, Data={Data}", ds?.Tables?.Count ?? 0, ds != null && ds.Tables?.Count > 0 ? ds.Tables[0].Rows.Count : 0, ds != null ? JsonConvert.SerializeObject(ds) : "NULL");
                // Unlike the log line, this line dereferences ds without a null check. A null
                // dataset therefore throws, and the catch returns "Please try again". A first
                // table with, say, 3 rows gives StatusCode 1 and "Success".
                return new CommonDataOut() { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = (ds.Tables[0].Rows.Count) > 0 ? 1 : 0, StatusMessage = (ds.Tables[0].Rows.Count) > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        /// <summary>
        /// Takes a multipart form down one of two paths. For an existing consultation
        /// (ConsultationId above 0) it stores the first file straight into permanent storage
        /// through UploadFile. Otherwise it stages all files in a temporary folder through the
        /// shared upload controller and returns the staged names, which SaveBtnClicked moves once
        /// the consultation exists.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> WellnessConsultationUploadDocument()
        {

            try
            {
                // With these defaults, a form without files leaves ConsultationId at 0 and takes
                // the staging path with an empty file list.
                string tempFolder = ""; int q = 0; short OrgId = 0; long ConsultationId = 0; long createUserId = 0;
                var files = new List<IFormFile>();
                if (Request.Form.Files.Count > 0)
                {
                    for (int i = 0; i < Request.Form.Files.Count; i++)
                    {
                        var file = Request.Form.Files[i];
                        files.Add(file);
                    }
                    // Form fields are read only inside the files branch. ConsultationId can
                    // therefore exceed 0 only when at least one file was posted, which keeps
                    // files[0] below in range.
                    if (Request.Form.Count > 0)
                    {
                        tempFolder = Convert.ToString(Request.Form["tempFolder"]); q = Convert.ToInt32(Request.Form["q"]);OrgId = Convert.ToInt16(Request.Form["orgId"]);ConsultationId = Convert.ToInt64(Request.Form["ConsultationId"]);createUserId = Convert.ToInt64(Request.Form["createUserId"]);
                        // Overwrites the OrgId request header with the form value. The constructor
                        // has already fixed the connection string, so this does not change which
                        // database this controller uses.
                        _context.HttpContext.Request.Headers["OrgId"]=Request.Form["orgId"];
                    }
                }
                if (ConsultationId > 0)
                {
                    WellnessConsultationDocuments consultationDocuments = new WellnessConsultationDocuments();
                    consultationDocuments.OrgId = (int)OrgId;
                    consultationDocuments.ConsultationId = ConsultationId;
                    consultationDocuments.CreatedUserId = createUserId;
                    // Only the first file is stored on this path; any further files in the same
                    // form are not used. UploadFile copies the file name into
                    // ConsultationTempFolderName, so its empty-name check passes whenever the file
                    // has a name.
                    Dictionary<string, string> result = await UploadFile(consultationDocuments, files[0]);
                    // Any Id other than "1" ("-2" on failure, "-3" on an empty name) is returned
                    // with its Tempvalue text as the message.
                    if (result["Id"] != "1")
                    {
                        return new CommonDataOut { StatusCode = 0, StatusMessage = result["Tempvalue"] };
                    }
                    return new CommonDataOut { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)), StatusCode = 1, StatusMessage = "Success" };
                }
                else
                {
                    // The upload controller reports through session: StatusCode and
                    // WellnessConsultationTempFolder are read and removed below. These reads must
                    // therefore come after this awaited call.
                    await _commonDocumentUpload.UploadDocument(0, q, tempFolder, "", "", "", "", false, "", files, 0, 0);
                    // GetInt32 gives null when the key is missing, and ToString turns that null
                    // into an empty string.
                    string StatusCode = _context.HttpContext.Session.GetInt32("StatusCode").ToString(); _context.HttpContext.Session.Remove("StatusCode");
                    // A 400 code returns a plain error reply; any other non-200 code is returned
                    // as the StatusCode. An empty code from a missing key reaches
                    // Convert.ToInt32(""), which throws FormatException, so the request ends in
                    // the catch with "Please try again".
                    if (StatusCode == "400") { return new CommonDataOut { Data = StatusCode, StatusCode = 400, StatusMessage = "Something went wrong" }; }
                    else if (StatusCode != "200") { return new CommonDataOut { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)), StatusCode = Convert.ToInt32(StatusCode), StatusMessage = "Something went wrong" }; }
                    // The session value is comma separated. Its first entry is listed as the
                    // folder holding the staged files, and its second is returned to the client as
                    // ConsultationTempFolderName for a later SaveBtnClicked. With fewer than two
                    // entries, the index access throws into the catch.
                    string[] Tempfolder = _context.HttpContext.Session.GetString("WellnessConsultationTempFolder").Split(',', StringSplitOptions.RemoveEmptyEntries);
                    // GetFiles lists only files directly inside the folder, not files in
                    // subfolders.
                    string[] Documentsfile = System.IO.Directory.GetFiles(Tempfolder[0]);
                    // Maps the organisation's upload setting to a ConfigId: "Azure" gives 3,
                    // "Different Drive" gives 2, and any other value, including null, gives 1.
                    string fileStorageType = helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Utility.UploadConfiguration", 0);
                    int fileStoragecode; if (fileStorageType == "Azure") { fileStoragecode = 3; }
                    else if (fileStorageType == "Different Drive") { fileStoragecode = 2; }
                    else { fileStoragecode = 1; }
                    List<WellnessConsultationDocuments> WellnessConsultationDocumentlist = new List<WellnessConsultationDocuments>();

                    foreach (var fileName in Documentsfile)
                    {
                        // Splits on both separator styles so the last segment is always the bare
                        // file name, e.g. "C:\t\abc/x.pdf" gives "x.pdf".
                        var filenamedetail = fileName.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                        WellnessConsultationDocumentlist.Add(new WellnessConsultationDocuments { FileName = filenamedetail[filenamedetail.Length - 1], OrgId = (int)OrgId, ConsultationTempFolderName = Tempfolder[1], ConfigId = fileStoragecode });
                    }
                    // Removing the key means a later request in the same session cannot pick up
                    // this folder list again.
                    _context.HttpContext.Session.Remove("WellnessConsultationTempFolder");
                    return new Core.Business.ClinicalInformationBE.CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(WellnessConsultationDocumentlist)),
                        StatusCode = WellnessConsultationDocumentlist.Count > 0 ? 1 : -102,
                        StatusMessage = WellnessConsultationDocumentlist.Count > 0 ? "Success" : "Error in uploading document"
                    };
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Data is the encrypted JSON text null, not a missing value.
                return new CommonDataOut() { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(null)), StatusCode = 0, StatusMessage = "Please try again" };
            }
        }

        /// <summary>
        /// Expects a flat JSON object with Id, TypeId and Remark. A missing key, or an Id or TypeId
        /// that is not numeric, throws into the catch. Convert.ToInt16 throws for a TypeId above
        /// 32767.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveRemarkConsultation()
        {

            try
            {
                string str;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    str = clickEvent;
                }
                Dictionary<string, string> dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(str);
                long Id = Convert.ToInt64(dict["Id"]);
                short TypeId = Convert.ToInt16(dict["TypeId"]);
                string remarkText = dict["Remark"];
                DataSet ds = await _WellnessConsultationDB.SaveRemarkConsultation(Id, remarkText, TypeId);
                // With rows, Data holds the first table only. With no rows, Data is an encrypted
                // empty string and StatusCode is 0.
                return new CommonDataOut() { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds.Tables[0].Rows.Count == 0 ? "" : ds.Tables[0])), StatusCode = (ds.Tables[0].Rows.Count) != 0 ? 1 : 0, StatusMessage = (ds.Tables[0].Rows.Count) != 0 ? "Success" : "No record found!!!" };
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Replaces any OrgId in the body with cOrgId before querying. The reply is StatusCode 1
        /// even when the returned list is empty.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAllSubLocationDropDownLists()
        {

            List<SubLocationDropdownDto> LoadDropDownVM = new List<SubLocationDropdownDto>();
            try
            {
                string Header; using (StreamReader sr = new StreamReader(Request.Body))
                { string clickEvent = await sr.ReadToEndAsync(); Header = clickEvent; }
                OPDQuick OPDQuickentity = JsonConvert.DeserializeObject<OPDQuick>(Header);
                OPDQuickentity.OrgId = cOrgId;
                List<SubLocationDropdownDto> rows = await _WellnessConsultationDB.LoadAllSubLocationDropDownLists(OPDQuickentity);
                LoadDropDownVM = rows;
                return new CommonDataOut() { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LoadDropDownVM)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Passes the posted OPDQuick on unchanged, including its own OrgId, and returns the
        /// name/value tuples as serialized. StatusCode is 1 whenever no exception occurs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> EmployeeCodeChanged()
        {

            try
            {
                string Header;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    Header = clickEvent;
                }
                OPDQuick OPDQuickentity = JsonConvert.DeserializeObject<OPDQuick>(Header);
                List<System.Tuple<string, object>> rows = await _WellnessConsultationDB.EmployeeCodeChanged(OPDQuickentity);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Passes the entity's employeeSearch value as a separate argument alongside the whole
        /// entity. Any result that does not throw is reported with StatusCode 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AssignExaminationSession()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                string Header;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    Header = clickEvent;
                }
                OPDQuick OPDQuickentity = JsonConvert.DeserializeObject<OPDQuick>(Header);
                List<System.Tuple<string, object>> data = await _WellnessConsultationDB.AssignExaminationSession(OPDQuickentity.employeeSearch, OPDQuickentity);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Sends the whole dataset, every table included, and reports 1 regardless of row counts.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownLists()
        {
            try
            {
                string Header;
                using (StreamReader sr = new StreamReader(Request.Body))
                { string clickEvent = await sr.ReadToEndAsync(); Header = clickEvent; }
                OPDQuick OPDQuickentity = JsonConvert.DeserializeObject<OPDQuick>(Header);
                DataSet rows = await _WellnessConsultationDB.LoadDropDownLists(OPDQuickentity);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Requires all four keys: SourceTypeId, ExaminationTypeId, SourceId and VisitPurposeId. A
        /// key whose value is JSON null converts to 0, while a missing key throws into the catch.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAdditionalFieldConsultation()
        {
            try
            {
                string OPDQuickentityHeader;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    OPDQuickentityHeader = clickEvent;
                }
                Dictionary<string, string> dictData = JsonConvert.DeserializeObject<Dictionary<string, string>>(OPDQuickentityHeader);
                int SourceTypeId = Convert.ToInt32(dictData["SourceTypeId"]);
                int ExaminationTypeId = Convert.ToInt32(dictData["ExaminationTypeId"]);
                long SourceId = Convert.ToInt64(dictData["SourceId"]);
                int VisitPurposeId = Convert.ToInt32(dictData["VisitPurposeId"]);
                DataSet rows = await _WellnessConsultationDB.GetAdditionalFieldConsultation(SourceTypeId,ExaminationTypeId, SourceId, VisitPurposeId);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Reads no body; the blood group list depends only on the connection chosen in the
        /// constructor.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadBloodGroupDropDown()
        {
            try
            {
                DataSet rows = await _WellnessConsultationDB.LoadBloodGroupDropDown();
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// The status follows CheckDsIsNull. When it returns true, the dataset is sent with 1 and
        /// "Success"; otherwise the reply is 0 with "No record found!!!" and no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getConfigurationRanges()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                DataSet rows = await _WellnessConsultationDB.getConfigurationRanges();

                if (Core.Common.Common.CheckDsIsNull(rows))
                {

                    commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Checks both readings before querying, each as a whole number from 1 to 999. For example,
        /// "120" passes, "12.5" fails the parse and "1200" fails the range check. The first failed
        /// check decides the message, and the body's OrgId is replaced with cOrgId.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BloodPressureConfigWiseResultGet()
        {
            try
            {
                string OPDQuickentityHeader;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    OPDQuickentityHeader = clickEvent;
                }
                OPDQuick OPDQuickentity = JsonConvert.DeserializeObject<OPDQuick>(OPDQuickentityHeader);
                OPDQuickentity.OrgId = cOrgId;
                if (!int.TryParse(OPDQuickentity.BloodPressureSystolic, out int bpSys))
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "BPSys must be a valid number." };
                }
                if (bpSys < 1 || bpSys > 999)
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "BPSys must be a number with a maximum of 3 digits." };
                }

                if (!int.TryParse(OPDQuickentity.BloodPressureDiastolic, out int bpDia))
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "BPDia must be a valid number." };
                }
                if (bpDia < 1 || bpDia > 999)
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "BPDia must be a number with a maximum of 3 digits." };
                }
                DataSet rows = await _WellnessConsultationDB.BloodPressureConfigWiseResultGet(OPDQuickentity);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Height must parse as an int from 1 to 999 and Weight as a decimal from 1 to 999.99, e.g.
        /// Height "170" with Weight "72.5". Parsing uses the server's current culture. Unlike the
        /// blood pressure action, this one passes the body's OrgId through unchanged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BMIConfigWiseResultGet()
        {
            try
            {
                string OPDQuickentityHeader;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    OPDQuickentityHeader = clickEvent;
                }
                OPDQuick OPDQuickentity = JsonConvert.DeserializeObject<OPDQuick>(OPDQuickentityHeader);

                if (!int.TryParse(OPDQuickentity.Height, out int height))
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "Height must be a valid number." };
                }
                if (height < 1 || height > 999)
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "Height must be a number with a maximum of 3 digits." };
                }
                if (!decimal.TryParse(OPDQuickentity.Weight, out decimal weight))
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "Weight must be a valid number." };
                }
                if (weight < 1M || weight > 999.99M)
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "Weight must be a number with a maximum of 3 digits." };
                }
                DataSet rows = await _WellnessConsultationDB.BMIConfigWiseResultGet(OPDQuickentity);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Pulse must parse as a whole number from 1 to 999, e.g. "72"; "72.0" fails the int parse.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PulseWiseResultGet()
        {
            try
            {
                string OPDQuickentityHeader;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    OPDQuickentityHeader = clickEvent;
                }
                OPDQuick OPDQuickentity = JsonConvert.DeserializeObject<OPDQuick>(OPDQuickentityHeader);
                if (!int.TryParse(OPDQuickentity.Pulse, out int pulse))
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "Pulse must be a valid number." };
                }
                if (pulse < 1 || pulse > 999)
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "Pulse must be a number with a maximum of 3 digits." };
                }
                DataSet rows = await _WellnessConsultationDB.PulseWiseResultGet(OPDQuickentity);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// SPO2 is parsed as a decimal and accepted from 1 to 999.99, so "98.5" passes while "0.5"
        /// fails the range check.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SPO2WiseResultGet()
        {
            try
            {
                string OPDQuickentityHeader;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    OPDQuickentityHeader = clickEvent;
                }
                OPDQuick OPDQuickentity = JsonConvert.DeserializeObject<OPDQuick>(OPDQuickentityHeader);
                if (!decimal.TryParse(OPDQuickentity.SPO2, out decimal SPO2))
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "SPO2 must be a valid number." };
                }
                if (SPO2 < 1M || SPO2 > 999.99M)
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "SPO2 must be a number with a maximum of 3 digits." };
                }
                DataSet rows = await _WellnessConsultationDB.SPO2WiseResultGet(OPDQuickentity);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Only the first table decides the status. When it has rows, the whole dataset is sent. A
        /// null dataset, a dataset with no tables or an empty first table gives 0 with no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindPrescriptionDropDown()
        {
            try
            {
                DataSet rows = await _WellnessConsultationDB.BindPrescriptionDropDown();

                if (rows != null && rows.Tables.Count > 0 && rows.Tables[0].Rows.Count > 0)
                {
                    return new CommonDataOut()
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }

                return new CommonDataOut()
                {
                    StatusCode = 0,
                    StatusMessage = "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Always passes an empty search string, so any filtering comes only from the fields of the
        /// posted TestRequest.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestRequestMasterList()
        {
            try
            {
                string TestsHeaders;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    TestsHeaders = clickEvent;
                }

                TestRequest TestEntity = JsonConvert.DeserializeObject<TestRequest>(TestsHeaders);
                string search = "";
                List<TestRequest> rows = await _WellnessConsultationDB.GetTestRequestMasterList(TestEntity, search);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// OrgId comes from the body here, not from cOrgId. Both TestId and OrgId keys must be
        /// present.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestParameterByTestId()
        {
            try
            {
                string NormalValueHeader;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    NormalValueHeader = clickEvent;
                }
                Dictionary<string, string> dictData = JsonConvert.DeserializeObject<Dictionary<string, string>>(NormalValueHeader);
                int testParameter = Convert.ToInt32(dictData["TestId"]);
                int OrgId = Convert.ToInt32(dictData["OrgId"]);
                DataSet rows = await _WellnessConsultationDB.GetTestParameterByTestId(testParameter, OrgId);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// The data call is synchronous, so the body read is the only awaited step. ParameterId,
        /// OrgId and flag must all be present and numeric.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestParameterMasterByName()
        {
            try
            {
                string NormalValueHeader;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    NormalValueHeader = clickEvent;
                }
                Dictionary<string, string> dictData = JsonConvert.DeserializeObject<Dictionary<string, string>>(NormalValueHeader);
                int Id = Convert.ToInt32(dictData["ParameterId"]);
                int OrgId = Convert.ToInt32(dictData["OrgId"]);
                int flag = Convert.ToInt32(dictData["flag"]);
                List<TestMaster> rows = _WellnessConsultationDB.GetTestParameterMasterByName(Id, OrgId, flag);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        #region EXAMINATION CONSULTATION BEGIN
        /// <summary>
        /// Saves a consultation. For a new one, it then moves the staged documents into permanent
        /// storage, and it removes the just-created consultation if either step fails. The second
        /// item of the returned tuple is always an empty string.
        /// </summary>
        [HttpPost]
        public async Task<Tuple<CommonDataOut, string>> SaveBtnClicked()
        {
            try
            {
                string bindDetails;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    bindDetails = clickEvent;
                }
                WellnessConsultation consultationentity = JsonConvert.DeserializeObject<WellnessConsultation>(bindDetails);
                // Captured before saving so that new consultations (Id 0) can be told apart from
                // existing ones once the database call returns the saved Id in result.Item2.
                long consultationId = consultationentity.ConsultationDetails.Id;
                Tuple<CommonDataOut, ConsultationDetails> result = await _WellnessConsultationDB.SaveBtnClicked(consultationentity.KeyValuePairs, consultationentity.ConsultationDetails);
                // A new consultation that reports -1 but still received an Id (e.g. 0 in, 57 out)
                // is deleted again, so no partial record remains.
                if ((consultationId == 0 && result.Item1.StatusCode == -1) && (result.Item2.Id > 0))
                {
                    await _WellnessConsultationDB.WellnessConsultationRemove(result.Item2.Id);
                    return new Tuple<CommonDataOut, string>(new CommonDataOut() { StatusCode = 0, StatusMessage = "Error While Creating" }, "");
                }
                else if ((consultationId == 0) && result.Item1.StatusCode > 0)
                {
                    WellnessConsultationDocuments wellnessConsultationDocuments = new WellnessConsultationDocuments
                    {
                        ConsultationId = result.Item2.Id,
                        OrgId = (int)consultationentity.ConsultationDetails.OrgId,
                        ConsultationTempFolderName = consultationentity.ConsultationDetails.ConsultationTempFolderName,
                        CreatedUserId = consultationentity.ConsultationDetails.CreatedUserId
                    };
                    // Passing no file makes UploadFile copy every file from the named staging
                    // folder and then delete that folder.
                    Dictionary<string, string> uploadResult = await UploadFile(wellnessConsultationDocuments, null);
                    // Only "-2" undoes the save. "-3", returned when no staging folder name was
                    // sent, lets a consultation without documents succeed.
                    if (uploadResult["Id"] == "-2")
                    {
                        await _WellnessConsultationDB.WellnessConsultationRemove(result.Item2.Id);
                        return new Tuple<CommonDataOut, string>(new CommonDataOut() { StatusCode = 0, StatusMessage = uploadResult["Tempvalue"] }, "");
                    }
                }
                // Copies the database reply's data, status and message into a new CommonDataOut
                // for the tuple.
                CommonDataOut commondataout = new CommonDataOut() { Data = result.Item1.Data, StatusCode = result.Item1.StatusCode, StatusMessage = result.Item1.StatusMessage };
                return new Tuple<CommonDataOut, string>(commondataout, "");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Tuple<CommonDataOut, string>(new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" }, "");
        }

        /// <summary>
        /// Stores either one posted file or every file in a staging folder under
        /// {OrgId}/WellnessConsultationDocuments/{ConsultationId}, on the web root, the
        /// DocumentPath drive or Azure blob storage. It adds one pWellnessConsultationDocumentAdd
        /// row per file. The returned dictionary's "Id" is "1" on success, "-2" on a caught failure
        /// and "-3" when no name was given, with the message under "Tempvalue".
        /// </summary>
        private async Task<Dictionary<string, string>> UploadFile(WellnessConsultationDocuments wellnessConsultationDocuments, IFormFile formFile)
        {
            if (formFile != null)
            {
                // The temp folder field is reused to carry the file name, so the single-file path
                // passes the emptiness test below.
                wellnessConsultationDocuments.ConsultationTempFolderName = formFile.FileName;
            }
            if (!string.IsNullOrWhiteSpace(wellnessConsultationDocuments.ConsultationTempFolderName))
            {
                string[] filePathArray = Array.Empty<string>();
                if (formFile == null)
                {
                    // The staging folder lives under
                    // wwwroot/Content/{OrgId}/WellnessConsultationDocuments. The name from the
                    // client is combined with that root and then checked, so a name such as
                    // "../other" that resolves outside the root is refused with "-2".
                    string documentsFolder = Path.Combine(Environment.WebRootPath, "Content", wellnessConsultationDocuments.OrgId.ToString(), "WellnessConsultationDocuments");
                    wellnessConsultationDocuments.ConsultationTempFolderName = Path.Combine(documentsFolder, wellnessConsultationDocuments.ConsultationTempFolderName);
                    if (!IsPathWithin(wellnessConsultationDocuments.ConsultationTempFolderName, documentsFolder))
                    {
                        return new Dictionary<string, string>() { { "Id", "-2" }, { "Tempvalue", "Error in Uploading file" } };
                    }
                    // Directory.GetFiles throws when the folder is missing. This line and the
                    // configuration lookup come before the try, so such an exception propagates to
                    // the calling action's catch instead of becoming "-2".
                    filePathArray = System.IO.Directory.GetFiles(Path.Combine(wellnessConsultationDocuments.ConsultationTempFolderName));
                }
                Helper helper = new Helper(strConnectionString);
                // Reads the organisation's storage setting. Null, "Local Drive" and "Different
                // Drive" use the file system; "Azure" uses blob storage. For any other value
                // neither branch runs, and the method still reaches the success result.
                string uploadConfiguration = helper.GetUserConfigurationValueDirect(wellnessConsultationDocuments.OrgId, 0, "Utility.UploadConfiguration", 0);
                try
                {
                    string filepath = "";
                    string fname;
                    if (uploadConfiguration == null || uploadConfiguration == "Local Drive" || uploadConfiguration == "Different Drive")
                    {
                        if (formFile == null)
                        {
                            foreach (string file in filePathArray)
                            {
                                string sourcePath = file.ToString();
                                string fileName = System.IO.Path.GetFileName(sourcePath);
                                // The root is the web root's Content folder for null or "Local
                                // Drive", and DocumentPath for "Different Drive".
                                if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                                {
                                    filepath = Environment.WebRootPath + "/Content/";
                                }
                                else
                                {
                                    filepath = DocumentPath + "/";
                                }
                                filepath = filepath + wellnessConsultationDocuments.OrgId.ToString();
                                // Each level is created when missing, and a separator is appended
                                // either way. For org 5 and consultation 42, the three blocks
                                // build "wwwroot/Content/5//WellnessConsultationDocuments//42/".
                                if (!System.IO.Directory.Exists(filepath))
                                {
                                    System.IO.Directory.CreateDirectory(filepath);
                                    filepath = filepath + "/";
                                }
                                else
                                {
                                    filepath = filepath + "/";
                                }
                                filepath += "/WellnessConsultationDocuments/";
                                if (!System.IO.Directory.Exists(filepath))
                                {
                                    System.IO.Directory.CreateDirectory(filepath);
                                    filepath = filepath + "/";
                                }
                                else
                                {
                                    filepath = filepath + "/";
                                }
                                filepath += wellnessConsultationDocuments.ConsultationId.ToString();
                                if (!System.IO.Directory.Exists(filepath))
                                {
                                    System.IO.Directory.CreateDirectory(filepath);
                                    filepath = filepath + "/";
                                }
                                else
                                {
                                    filepath = filepath + "/";
                                }
                                // A file with the same name already in the target folder is kept,
                                // not overwritten, but a document row is still added for it.
                                if (!System.IO.File.Exists(filepath + fileName))
                                {
                                    System.IO.File.Copy(sourcePath, filepath + fileName);
                                }
                                // The stored ConfigId is 2 for "Different Drive" and 1 otherwise.
                                // DeletePhysicalFile later uses this value to find the file.
                                this.clConnObj.ExecuteNonQuerySQL("[sWellness].[pWellnessConsultationDocumentAdd]",
                                    this.clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                    this.clConnObj.GetSqlParam("@rConsultationId", SqlDbType.BigInt, wellnessConsultationDocuments.ConsultationId.ToString()),
                                    this.clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fileName),
                                    this.clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                                    this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                    this.clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, wellnessConsultationDocuments.CreatedUserId.ToString()));
                            }
                        }
                        else
                        {
                            // GetFileName strips any folder part of the client's file name, so the
                            // file lands directly in the consultation folder.
                            fname = System.IO.Path.GetFileName(formFile.FileName);
                            if (uploadConfiguration == null || uploadConfiguration == "Local Drive")
                            {
                                filepath = Environment.WebRootPath + "/Content/";
                            }
                            else
                            {
                                filepath = DocumentPath + "/";
                            }
                            filepath = filepath + wellnessConsultationDocuments.OrgId.ToString();
                            if (!System.IO.Directory.Exists(filepath))
                            {
                                System.IO.Directory.CreateDirectory(filepath);
                                filepath = filepath + "/";
                            }
                            else
                            {
                                filepath = filepath + "/";
                            }
                            filepath = filepath + "/WellnessConsultationDocuments/";
                            if (!System.IO.Directory.Exists(filepath))
                            {
                                System.IO.Directory.CreateDirectory(filepath);
                                filepath = filepath + "/";
                            }
                            else
                            {
                                filepath = filepath + "/";
                            }
                            filepath = filepath + wellnessConsultationDocuments.ConsultationId.ToString();
                            if (!System.IO.Directory.Exists(filepath))
                            {
                                System.IO.Directory.CreateDirectory(filepath);
                                filepath = filepath + "/";
                            }
                            else
                            {
                                filepath = filepath + "/";
                            }
                            // FileMode.Create overwrites an existing file with the same name,
                            // unlike the staging-folder path, which skips it.
                            using (FileStream stream = new FileStream(filepath + fname, FileMode.Create))
                            {
                                await formFile.CopyToAsync(stream);
                            }
                            this.clConnObj.ExecuteNonQuerySQL("[sWellness].[pWellnessConsultationDocumentAdd]",
                                this.clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                this.clConnObj.GetSqlParam("@rConsultationId", SqlDbType.BigInt, wellnessConsultationDocuments.ConsultationId.ToString()),
                                this.clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fname),
                                this.clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, uploadConfiguration == "Different Drive" ? 2 : 1),
                                this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                this.clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, wellnessConsultationDocuments.CreatedUserId.ToString()));
                        }
                    }
                    else if (uploadConfiguration == "Azure")
                    {
                        // Uses one fixed container name for all organisations, creating the
                        // container if it does not exist.
                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                        CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();
                        if (formFile == null)
                        {
                            foreach (string file in filePathArray)
                            {
                                fname = Path.GetFileName(file);
                                // Blob names mirror the local layout,
                                // Content/{OrgId}/WellnessConsultationDocuments/{ConsultationId}/{file}.
                                // DeletePhysicalFile rebuilds the same name when deleting.
                                string BlobUrl = "Content/" + wellnessConsultationDocuments.OrgId.ToString() + "/" + "WellnessConsultationDocuments" + "/" + wellnessConsultationDocuments.ConsultationId.ToString() + "/" + Path.GetFileName(file);
                                using (var stream = System.IO.File.Open(file, System.IO.FileMode.Open))
                                {
                                    // Wraps the opened file in a FormFile so
                                    // AzureStorageProvider.UploadFile can take it. The using keeps
                                    // the stream open until that upload has been awaited.
                                    var formFiles = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(file));
                                    await AzureStorageProvider.UploadFile(formFiles, BlobUrl);
                                }
                                this.clConnObj.ExecuteNonQuerySQL("[sWellness].[pWellnessConsultationDocumentAdd]",
                                    this.clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                    this.clConnObj.GetSqlParam("@rConsultationId", SqlDbType.BigInt, wellnessConsultationDocuments.ConsultationId.ToString()),
                                    this.clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fname),
                                    this.clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, (int)AttachmentType.Azure),
                                    this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                    this.clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, wellnessConsultationDocuments.CreatedUserId.ToString()));
                            }
                        }
                        else
                        {
                            fname = Path.GetFileName(formFile.FileName);
                            // The single-file path uploads through the container reference
                            // directly instead of through AzureStorageProvider.
                            CloudBlockBlob blob = container.GetBlockBlobReference("Content/" + wellnessConsultationDocuments.OrgId.ToString() + "/" + "WellnessConsultationDocuments" + "/" + wellnessConsultationDocuments.ConsultationId.ToString() + "/" + Path.GetFileName(formFile.FileName));
                            using (Stream fileStream = formFile.OpenReadStream())
                            {
                                await blob.UploadFromStreamAsync(fileStream);
                            }
                            this.clConnObj.ExecuteNonQuerySQL("[sWellness].[pWellnessConsultationDocumentAdd]",
                                this.clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                this.clConnObj.GetSqlParam("@rConsultationId", SqlDbType.BigInt, wellnessConsultationDocuments.ConsultationId.ToString()),
                                this.clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fname),
                                this.clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, (int)AttachmentType.Azure),
                                this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                this.clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, wellnessConsultationDocuments.CreatedUserId.ToString()));
                        }
                    }

                }
                catch (Exception ex)
                {
                    // On failure the staging folder is also deleted, so staged files do not
                    // outlive a failed move. Files already copied or uploaded, and rows already
                    // added, are left as they are.
                    Serilog.Log.Error(ex, ex.Message);
                    if (formFile == null && System.IO.Directory.Exists(wellnessConsultationDocuments.ConsultationTempFolderName))
                    {
                        System.IO.Directory.Delete(wellnessConsultationDocuments.ConsultationTempFolderName, true);
                    }
                    return new Dictionary<string, string>() { { "Id", "-2" }, { "Tempvalue", "Error in Uploading file" } };
                }
                // On success the staging folder is removed. With a posted file this is skipped,
                // because ConsultationTempFolderName then holds only the file name.
                if (formFile == null && System.IO.Directory.Exists(wellnessConsultationDocuments.ConsultationTempFolderName))
                {
                    System.IO.Directory.Delete(wellnessConsultationDocuments.ConsultationTempFolderName, true);
                }
                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Success" } };
            }
            // Reached when the folder or file name is null, empty or whitespace.
            return new Dictionary<string, string>() { { "Id", "-3" }, { "Tempvalue", "Empty Path" } };
        }

        /// <summary>
        /// Deletes a file through DeletePhysicalFile using whatever ConfigId the body carries,
        /// without touching any database row. The reply is "Success" even when no file was found.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> WellnessConsultationTempFileDelete()
        {
            try
            {
                WellnessConsultationDocuments wellnessConsultationDocuments;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string bindDetails = await sr.ReadToEndAsync();
                    wellnessConsultationDocuments = JsonConvert.DeserializeObject<WellnessConsultationDocuments>(bindDetails.ToString());
                }
                await DeletePhysicalFile(wellnessConsultationDocuments);
                return new CommonDataOut() { Data = null, StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }


        /// <summary>
        /// Deletes the database row first and removes the stored file only when the database
        /// answers 1, so a refused delete leaves the file in place. The database's code and message
        /// are returned as they are.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> WellnessConsultationDocumentDelete()
        {
            try
            {
                WellnessConsultationDocuments wellnessConsultationDocuments;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string bindDetails = await sr.ReadToEndAsync();
                    wellnessConsultationDocuments = JsonConvert.DeserializeObject<WellnessConsultationDocuments>(bindDetails.ToString());
                }
                Tuple<int, string> result = await _WellnessConsultationDB.WellnessConsultationDocumentDelete(wellnessConsultationDocuments.Id, wellnessConsultationDocuments.ConsultationId);

                if (result.Item1 == 1)
                {
                    await DeletePhysicalFile(wellnessConsultationDocuments);
                }

                return new CommonDataOut() { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)), StatusCode = result.Item1, StatusMessage = result.Item2 };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Picks the location by ConfigId. Azure deletes the blob; Local or Different deletes from
        /// the consultation folder; any other value deletes from the staging folder named by
        /// ConsultationTempFolderName. File-system paths are checked with IsPathWithin first, and a
        /// missing file is skipped without error.
        /// </summary>
        private async Task DeletePhysicalFile(WellnessConsultationDocuments wellnessConsultationDocuments)
        {
            if (wellnessConsultationDocuments.ConfigId == (int)AttachmentType.Azure)
            {
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                // Only the last segment of FileName is used to build the blob name.
                string fileName = Path.GetFileName(wellnessConsultationDocuments.FileName);
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                container.CreateIfNotExists();
                string orgId = wellnessConsultationDocuments.OrgId.ToString();
                AzureStorageProvider.DeleteFile("Content/" +
                       orgId + "/" + "WellnessConsultationDocuments" + "/" + wellnessConsultationDocuments.ConsultationId.ToString() + "/" + fileName);
            }
            else if ((wellnessConsultationDocuments.ConfigId == (int)AttachmentType.Local || wellnessConsultationDocuments.ConfigId == (int)AttachmentType.Different))
            {
                await Task.Run(() =>
                    {
                        // Starts from the web-root folder. For Different, the DocumentPath folder
                        // is used only when the file exists there; otherwise the web-root folder
                        // is searched instead.
                        var consultationFolder = Path.Combine(Environment.WebRootPath, "Content", wellnessConsultationDocuments.OrgId.ToString(), "WellnessConsultationDocuments", wellnessConsultationDocuments.ConsultationId.ToString());
                        var driveFolder = Path.Combine(DocumentPath + "/", wellnessConsultationDocuments.OrgId.ToString(), "WellnessConsultationDocuments", wellnessConsultationDocuments.ConsultationId.ToString());
                        if (wellnessConsultationDocuments.ConfigId == (int)AttachmentType.Different && System.IO.File.Exists(Path.Combine(driveFolder, wellnessConsultationDocuments.FileName)))
                        {
                            consultationFolder = driveFolder;
                        }
                        var path = Path.Combine(consultationFolder, wellnessConsultationDocuments.FileName);
                        // FileName is used exactly as sent, so this containment check is what
                        // stops a name such as "../../x" from reaching outside the consultation
                        // folder.
                        if (IsPathWithin(path, consultationFolder) && System.IO.File.Exists(path))
                        {
                            System.IO.File.Delete(path);
                        }
                        return;
                    }
                );
            }
            else
            {
                await Task.Run(() =>
                    {
                        var documentsFolder = Path.Combine(Environment.WebRootPath, "Content", wellnessConsultationDocuments.OrgId.ToString(), "WellnessConsultationDocuments");
                        // Path.Combine throws when ConsultationTempFolderName is null, so a body
                        // without it on this branch ends in the calling action's catch.
                        var tempFolder = Path.Combine(documentsFolder, wellnessConsultationDocuments.ConsultationTempFolderName);
                        var path = Path.Combine(tempFolder, wellnessConsultationDocuments.FileName);
                        // Both levels are checked: the staging folder against the documents root,
                        // then the file against the staging folder.
                        if (IsPathWithin(tempFolder, documentsFolder) && IsPathWithin(path, tempFolder) && System.IO.File.Exists(path))
                        {
                            System.IO.File.Delete(path);
                        }
                        return;
                    }
                );
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and requires the path to start with the base plus
        /// one separator. For example, base ".../Docs" accepts ".../Docs/a.pdf" but rejects
        /// ".../Docs2/a.pdf" and ".../Docs" itself. The comparison is ordinal, so it is
        /// case-sensitive.
        /// </summary>
        private static bool IsPathWithin(string path, string baseFolder)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.Ordinal);
        }

        /// <summary>
        /// Passes the posted OPDQuick on unchanged and returns the detail tuples with StatusCode 1
        /// whenever no exception occurs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetConsultationDetail()
        {
            try
            {
                string header;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    header = clickEvent;
                }
                OPDQuick OPDQuickEntity = JsonConvert.DeserializeObject<OPDQuick>(header);
                List<System.Tuple<string, object>> rows = await _WellnessConsultationDB.GetConsultationDetail(OPDQuickEntity);
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows)) };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        /// <summary>
        /// A body without a ConsultationId key queries with 0. The status follows CheckDsIsNull in
        /// the same way as getConfigurationRanges.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetConsultationDetailsById()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            Dictionary<string, string> consultationEntity = new Dictionary<string, string>();
            try
            {
                string consultationyDetails;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    consultationyDetails = clickEvent;
                }
                consultationEntity = JsonConvert.DeserializeObject<Dictionary<string, string>>(consultationyDetails);
                long consultationId = consultationEntity.ContainsKey("ConsultationId") ? Convert.ToInt64(consultationEntity["ConsultationId"]) : 0;
                DataSet rows = await _WellnessConsultationDB.GetConsultationDetailsById(consultationId);
                if (Core.Common.Common.CheckDsIsNull(rows))
                {

                    commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Runs in a fixed order: remove the consultation, load its document rows, delete each
        /// stored file according to its ConfigId, then delete all document rows. The organisation
        /// used in the file paths comes from the body's OrgId.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> WellnessConsultationRemove()
        {
            CommonDataOut commonDataOut;
            long result = 0;
            try
            {
                string bindDetails;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    bindDetails = clickEvent;
                }
                // Values are typed object, so ConsultationId and OrgId may arrive as JSON numbers
                // or strings; Convert accepts both, e.g. 42 or "42".
                Dictionary<string, object> wellnessConsultationDetails = JsonConvert.DeserializeObject<Dictionary<string, object>>(bindDetails);
                long consultationId = Convert.ToInt64(wellnessConsultationDetails["ConsultationId"]);
                int OrgId = Convert.ToInt32(wellnessConsultationDetails["OrgId"]);
                string fileStorageType = helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Utility.UploadConfiguration", 0)?.ToString();
                result = await _WellnessConsultationDB.WellnessConsultationRemove(consultationId);
                DataSet ds = await _WellnessConsultationDB.GetWellnessConsultationDocuments(consultationId, OrgId);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dtRow in ds.Tables[0].Rows)
                    {
                        WellnessConsultationDocuments wellnessConsultationDocuments = new WellnessConsultationDocuments();
                        // The row's ConfigId decides whether DeletePhysicalFile deletes a blob or
                        // a file in the consultation folder.
                        wellnessConsultationDocuments.ConfigId = Convert.ToInt32(dtRow["ConfigId"]);
                        wellnessConsultationDocuments.FileName = Convert.ToString(dtRow["FileName"]);
                        wellnessConsultationDocuments.ConsultationId = Convert.ToInt64(dtRow["ConsultationId"]);
                        wellnessConsultationDocuments.OrgId = OrgId;
                        await DeletePhysicalFile(wellnessConsultationDocuments);

                    }
                    // Runs only when at least one document row was found.
                    await _WellnessConsultationDB.WellnessConsultationDocumentAllDelete(consultationId);
                }
                // Any run that reaches this line reports 1 and "Success" whatever
                // WellnessConsultationRemove returned. A failure shows up only as an exception and
                // "Please try again".
                result = 1;
                commonDataOut = new CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!"
                };
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Reports 0 when the dataset is null or its first table is empty; a dataset without tables
        /// throws on Tables[0] and ends in the catch. Data is always set, as encrypted "null" when
        /// the dataset is null.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetWellnessConsultationDocuments()
        {
            try
            {
                DataSet ds;
                string bindDetails;
                using (StreamReader sr = new StreamReader(Request.Body))
                { string clickEvent = await sr.ReadToEndAsync(); bindDetails = clickEvent; }
                Dictionary<string, string> dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(bindDetails);
                long consultationId = Convert.ToInt64(dict["ConsultationId"]);
                int OrgId = Convert.ToInt32(dict["OrgId"]);
                ds = await _WellnessConsultationDB.GetWellnessConsultationDocuments(consultationId, OrgId);
                return new CommonDataOut() { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = ((ds == null) || (ds.Tables[0].Rows.Count == 0)) ? 0 : 1, StatusMessage = (ds != null && ds.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Reads no body and uses cOrgId. An empty or null list gives 0 with "No record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FitnessStatusDropdownGet()
        {

            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                int OrgId = cOrgId;
                List<CommonIDTitle<int, string>> result = await _WellnessConsultationDB.FitnessStatusDropdownGet(OrgId);

                if (result != null && result.Count > 0)
                {
                    commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                }
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Returns an IActionResult rather than a CommonDataOut: 400 for a null request, 500 with
        /// an error object on exception, and otherwise 200 with Status, recordsTotal and encrypted
        /// Data.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> MobGetSearchEmployeeMasterWithPagination()
        {
            try
            {
                string OpdQuickData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    OpdQuickData = clickEvent;
                }
                Examination OpdQuickEntity = JsonConvert.DeserializeObject<Examination>(OpdQuickData);
                // An empty body deserializes to null and is rejected here.
                if (OpdQuickEntity == null)
                {
                    return BadRequest("Invalid request data");
                }
                // Convert.ToBoolean treats a null setting as false. A value other than True or
                // False throws and produces the 500 reply.
                if (Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Hrm.IsFilterEmployeeSubLocationWise", 0)))
                {
                    OpdQuickEntity.EmployeeStoreLocationId = OpdQuickEntity.StoreLocationId;
                }
                // SetupId is derived from cOrgId and the OPD entry type, not taken from the body.
                OpdQuickEntity.SetupId = IdHelper.GetIntIdForOrg(cOrgId, (short)DataEntryType.OPD);
                // A page number or page size of 0 or less becomes 1 or 10 respectively; for
                // example, PageSize -5 becomes 10.
                OpdQuickEntity.PageNumber = OpdQuickEntity.PageNumber > 0 ? OpdQuickEntity.PageNumber : 1;
                OpdQuickEntity.PageSize = OpdQuickEntity.PageSize > 0 ? OpdQuickEntity.PageSize : 10;
                // Any grid paging object in the body is dropped, so only PageNumber and PageSize
                // travel to the query.
                OpdQuickEntity.AjaxPostModel = null;
                List<Examination> rows = await _WellnessConsultationDB.MobGetOPDSearchHistoryListWithPagination(OpdQuickEntity);

                // The total is read from RecordCount on the first row; a null or empty list
                // reports 0.
                long recordCount = (rows != null && rows.FirstOrDefault() != null) ? rows.FirstOrDefault().RecordCount : 0;

                return Ok(new
                {
                    Status = "success",
                    recordsTotal = recordCount,
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows))
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, new { Status = "error", Message = "Something went wrong" });
            }
        }
        /// <summary>
        /// All five keys (OrgId, ConsultationId, Type, SetupId and StoreLocationId) must be
        /// present, and Type is passed on as text. The status is 1 when a consultation comes back.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetConsultationWiseNextPrevious()
        {
            try
            {
                Dictionary<string, string> dict;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string dictDataStr = await sr.ReadToEndAsync();
                    dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(dictDataStr);
                }
                ConsultationDetails ConsulationData = await _WellnessConsultationDB.GetConsultationWiseNextPrevious(
                Convert.ToInt32(dict["OrgId"]), 
                Convert.ToInt64(dict["ConsultationId"]), 
                Convert.ToString(dict["Type"]), 
                Convert.ToInt32(dict["SetupId"]), 
                Convert.ToInt32(dict["StoreLocationId"]));


                return new CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ConsulationData)),
                    StatusCode = ConsulationData != null ? 1 : 0,
                    StatusMessage = ConsulationData != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Serves a grid request and returns an anonymous object with draw, recordsTotal,
        /// recordsFiltered and encrypted Data, or null after an exception. Unlike the mobile
        /// search, it takes the organisation, store location and filter setting from the session
        /// profile.
        /// </summary>
        [HttpPost]
        public async Task<dynamic> GetWellnessConsultationList()
        {
            try
            {
                string header;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string clickEvent = await sr.ReadToEndAsync();
                    header = clickEvent;
                }
                WellnessConsultationSearch EntityObject = JsonConvert.DeserializeObject<WellnessConsultationSearch>(header);
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    EntityObject.EmployeeStoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                }
                EntityObject.SetupId = IdHelper.GetIntIdForOrg(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, (short)DataEntryType.WellnessConsultation);
                if (EntityObject.AjaxPostModel != null)
                {
                    // Only the first sort entry is used. Its column index selects the column name
                    // from the posted columns list.
                    var sortDirection = EntityObject.AjaxPostModel.order[0].dir;
                    var sortColumnName = EntityObject.AjaxPostModel.columns[EntityObject.AjaxPostModel.order[0].column].name;
                    if (sortDirection != null && sortColumnName != null)
                    {
                        EntityObject.SortColumnName = Convert.ToString(sortColumnName);
                    }
                    // IsAscendingOrder is set only for "asc"; for any other direction it keeps the
                    // value it was deserialized with.
                    if (sortDirection == "asc")
                    {
                        EntityObject.IsAscendingOrder = true;
                    }

                    EntityObject.PageSize = Convert.ToInt32(EntityObject.AjaxPostModel.length);
                    // The page number is start / length + 1, so start 20 with length 10 gives page
                    // 3. Start 0 gives page 1 without dividing.
                    EntityObject.PageNumber = (EntityObject.AjaxPostModel.start == 0) ? 1 : Convert.ToInt32((EntityObject.AjaxPostModel.start / EntityObject.AjaxPostModel.length) + 1);


                    EntityObject.GlobalSearch = EntityObject.AjaxPostModel.search.value;

                }
                List<ViewWellnessConsultation> rows = await _WellnessConsultationDB.WellnessConsultationList(EntityObject);
                // Both totals come from the first row's RecordCount, so recordsTotal and
                // recordsFiltered are always equal.
                long recordCount = rows != null && rows.FirstOrDefault() != null ? rows.FirstOrDefault().RecordCount : 0;
                var returnObj = new
                {
                    draw = EntityObject.AjaxPostModel?.draw,
                    recordsTotal = recordCount,
                    recordsFiltered = recordCount,
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(rows))
                };

                return returnObj;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return null;
        }

        /// <summary>
        /// Searches referred consultations for the posted Examination and reports 1 regardless of
        /// how many rows come back.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ReferredConsultationSearch()
        {
            Examination examination = new Examination();
            try
            {
                string examinationDetails;
                using (var reader = new StreamReader(Request.Body))
                {
                    examinationDetails = await reader.ReadToEndAsync();
                } 
                examination = JsonConvert.DeserializeObject<Examination>(examinationDetails); 
                var generalExamRows = await _WellnessConsultationDB.ReferredConsultationSearch(examination);
                return new CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(
                    JsonConvert.SerializeObject(generalExamRows)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
              
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same as ReferredConsultationSearch, but for referred OPD records, and again reports 1
        /// whatever the row count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ReferredOpdSearch()
        {
            Examination examination = new Examination();
            try
            {
                string examinationDetails;
                using (var reader = new StreamReader(Request.Body))
                {
                    examinationDetails = await reader.ReadToEndAsync();
                }
                examination = JsonConvert.DeserializeObject<Examination>(examinationDetails);
                var generalExamRows = await _WellnessConsultationDB.ReferredOpdSearch(examination);
                return new CommonDataOut()
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(
                    JsonConvert.SerializeObject(generalExamRows)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
