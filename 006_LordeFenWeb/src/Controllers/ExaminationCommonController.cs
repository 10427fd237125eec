/*
 * Serves a versioned HTTP API that requires a Bearer token. Its actions read a JSON body straight
 * from Request.Body and turn it into ids, flags or entity objects. They pass these to
 * ExaminationCommonDB, and at a few points to ExaminationDB or CommonFunction, then wrap the
 * outcome in a CommonDataOut. The data-access objects come from properties that build a new
 * instance on each read, all sharing one connection string chosen in the constructor from the
 * caller's organisation. A result is serialized with Newtonsoft.Json and passed through
 * Common.EncryptAPIData_unicode into Data, while StatusCode (1 or 0) and StatusMessage describe
 * the outcome. An exception inside an action is logged through Serilog and answered with
 * StatusCode 0 and "Please try again", so the client receives a normal response body rather than
 * an HTTP error.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Data;
using System.Net;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route template puts the API version and the action name into the path, so GetSourceId is
    /// reached at api/v1.0/ExaminationCommon/GetSourceId. An action marked with ActionName is
    /// reached by that name instead of its method name. Every action needs a Bearer token. The
    /// DecryptAPIRequest attribute, with its three arguments, is placed on the class as a whole
    /// rather than on single actions.
    /// </summary>
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Asp.Versioning.ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5, 4)]
    public class ExaminationCommonController : ControllerBase
    {
        /// <summary>
        /// Resolved once per controller instance, and so once per request. It is passed to every
        /// data-access object that the three properties below create, so all database calls in a
        /// request go to the same organisation's database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Read only by the commonFunction property, which passes it to CommonFunction together
        /// with the connection string.
        /// </summary>
        private readonly IConfiguration configuration;
        /// <summary>
        /// Read only by the _examinationDB property. That makes CreateDiseasePrescriptionData the
        /// only action that needs it.
        /// </summary>
        private readonly IOptions<AppSettings> options;
        /// <summary>
        /// The IOptions&lt;ConnectionStrings&gt; parameter is not stored. The field with that type
        /// is filled from Common.GetConnectionStringByOrgId instead. The IHttpContextAccessor is
        /// used only to reach the request headers when there is no session profile.
        /// </summary>
        public ExaminationCommonController(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _Configuration, IOptions<AppSettings> options, IHttpContextAccessor context)
        {
            // The organisation comes from SecuritySession.UserProfile when a profile exists.
            // Otherwise the "OrgId" request header is parsed with int.Parse, which throws if the
            // header is absent or not a whole number. For example, with no profile and the header
            // OrgId: 12, org 12's connection string is used. The code runs in the constructor,
            // outside every action's try/catch, so a parse failure here is not turned into the
            // "Please try again" reply.
            this.strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            this.configuration = _Configuration;
            this.options = options;
        }
        /// <summary>
        /// Each read builds a new CommonFunction from the stored connection string and
        /// configuration. Nothing is cached, so each call to LoadDropDownListValues works on its
        /// own instance.
        /// </summary>
        public CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, configuration); }
        }
        /// <summary>
        /// Each read builds a new ExaminationCommonDB, so each `_examinationCommonDB.X(...)`
        /// expression below gets a separate instance on the same connection string. An action that
        /// queries twice, such as IshiharaPageLoadActivities, therefore uses two instances.
        /// </summary>
        public ExaminationCommonDB _examinationCommonDB
        {
            get { return new ExaminationCommonDB(strConnectionString); }
        }
        /// <summary>
        /// Also receives the AppSettings options. CreateDiseasePrescriptionData is the only action
        /// that reads this property.
        /// </summary>
        public ExaminationDB _examinationDB
        {
            get { return new ExaminationDB(strConnectionString,this.options); }
        }
        
        /// <summary>
        /// API for getting Source Id Name
        /// </summary>
        /// <returns>SourceId</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetSourceId()
        {
            // No request body is read, because the DB call takes no arguments.
            try
            {
                DataSet ds = await _examinationCommonDB.GetSourceId();
                // StatusCode and StatusMessage depend only on the first table's row count, yet
                // every table in the data set is serialized into Data. If the data set has no
                // tables, Tables[0] throws and the catch below produces the generic failure reply.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Serilog gets the exception plus its message, and the message is used as the
                // message template, so braces inside it are read as placeholders. The exception is
                // then swallowed and control continues to the fallback return after the try block.
                // The other actions handle errors the same way.
                Log.Error(ex, ex.Message);
            }
            // Reached only when the try block threw. It carries no Data, so a client can tell it
            // apart from a normal "No record found!!!" only by the message text.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Get the requested configuration option.
        /// </summary>
        /// <returns>CommonDataOut</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetConfigurationValue()
        {
            // Filled in below and returned only if the whole loop completes; a failure part-way
            // returns the separate fallback object instead.
            CommonDataOut objData = new CommonDataOut();
            // Starts as an empty string so that ToString works before the body has been read.
            // After deserialization it holds the parsed body.
            object RequestedValues = "";
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    // Deserializing to dynamic turns a JSON string body such as
                    // "Examination.IsAreaExposurewise,Examination.Other" into a token whose
                    // ToString gives the raw text without quotes. That text is what gets split on
                    // commas below.
                    RequestedValues = JsonConvert.DeserializeObject<dynamic>(body);
                }
                // Items are not trimmed. For "A.B, A.C" the second lookup key is " A.C" with a
                // leading space, while its column is still named "C".
                string[] ValueArray = RequestedValues.ToString().Split(',');
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                dt.Clear();
                // The single row is created before any column exists. Each loop pass then adds a
                // column and fills that cell of this row, so the reply is one row whose columns
                // are the requested names.
                System.Data.DataRow dr = dt.NewRow();
                // Each item must contain a dot, and the segment after the first dot becomes the
                // column name: "Examination.IsAreaExposurewise" gives column "IsAreaExposurewise",
                // and "a.b.c" gives "b". An item with no dot makes Split('.')[1] throw
                // IndexOutOfRangeException. Two items with the same second segment make
                // Columns.Add throw a duplicate-name exception. Either way the reply is "Please
                // try again".
                foreach (string item in ValueArray)
                {
                    // A key whose configuration value is null or empty still gets its column,
                    // holding "". The client therefore receives every name it asked for, filled or
                    // not.
                    if (!string.IsNullOrEmpty(ConfigurationHelper.GetUserConfigurationValue(item)))
                    {
                        dt.Columns.Add(item.Split('.')[1], typeof(string));
                        if (!string.IsNullOrEmpty(ConfigurationHelper.GetUserConfigurationValue(item)))
                        {
                            // The configuration value is looked up again here and copied as a
                            // string into the column named after the key's second segment.
                            dr[item.Split('.')[1]] = ConfigurationHelper.GetUserConfigurationValue(item);
                        }
                        else
                        {
                            dr[item.Split('.')[1]] = "";
                        }
                    }
                    else
                    {
                        // Unknown or empty keys follow the same column-naming rule as found ones,
                        // so they fail in the same way when the item has no dot.
                        dt.Columns.Add(item.Split('.')[1], typeof(string));
                        dr[item.Split('.')[1]] = "";
                    }
                }
                // Adding the row and the table here is what makes the count check below see
                // exactly one row.
                dt.Rows.Add(dr);
                ds.Tables.Add(dt);
                // The table holds exactly one row at this point, so the success branch is taken
                // whenever the loop finishes.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Serializing the DataSet gives an object keyed by table name whose value is
                    // an array holding one row object of key-to-value strings.
                    objData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    objData.StatusCode = 1;
                    objData.StatusMessage = "Success";
                }
                else
                {
                    objData.StatusCode = 0;
                    objData.StatusMessage = "No record found!!!";
                }
                return objData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// To check the session values exists or not
        /// </summary>
        /// <returns>OrgId</returns>
        [HttpPost]
        public CommonDataOut GetSession()
        {
            try
            {
                // No body is read. The reply depends only on whether the current session carries a
                // profile.
                if (SecuritySession.UserProfile != null)
                {
                    int orgId = 0;
                    orgId = SecuritySession.UserProfile.OrgId;
                    // Data is just the organisation id serialized as a bare number, for example
                    // 12. A missing profile gives StatusCode 0 and no Data.
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(orgId)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Will be used further to btn show hide implementation based on permissions
        /// </summary>
        /// <returns>PermissionList</returns>
        [HttpPost]
        public CommonDataOut LoadPermissions()
        {
            CommonDataOut commonData = new CommonDataOut();
            System.Data.DataTable dt = new DataTable();
            try
            {
                // All five columns are bool with a default of false, so any cell that is not set
                // would serialize as false rather than null.
                DataColumn CreatePermission = new DataColumn("CreatePermission", typeof(bool)) { DefaultValue = false };
                DataColumn EditPermission = new DataColumn("EditPermission", typeof(bool)) { DefaultValue = false };
                DataColumn DeletePermission = new DataColumn("DeletePermission", typeof(bool)) { DefaultValue = false };
                DataColumn PrintPermission = new DataColumn("PrintPermission", typeof(bool)) { DefaultValue = false };
                DataColumn ReadPermission = new DataColumn("ReadPermission", typeof(bool)) { DefaultValue = false };
                dt.Columns.Add(CreatePermission);
                dt.Columns.Add(EditPermission);
                dt.Columns.Add(DeletePermission);
                dt.Columns.Add(PrintPermission);
                dt.Columns.Add(ReadPermission);
                // Exactly one row holds the caller's five permission flags.
                System.Data.DataRow dr = dt.NewRow();
                // All five checks ask SecurityHelper about the same task,
                // TaskId.Examination.GeneralExamination, with a different PermissionType each
                // time. The results are independent and are stored unchanged in the matching
                // columns.
                var add = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralExamination, PermissionType.Create);
                var Edit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralExamination, PermissionType.Edit);
                var Delete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralExamination, PermissionType.Delete);
                var Print = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralExamination, PermissionType.Print);
                var Read = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralExamination, PermissionType.Read);
                dr["CreatePermission"] = add;
                dr["EditPermission"] = Edit;
                dr["DeletePermission"] = Delete;
                dr["PrintPermission"] = Print;
                dr["ReadPermission"] = Read;
                dt.Rows.Add(dr);
                // dt was created above and has just received one row, so this check succeeds once
                // the code gets this far.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Newtonsoft serializes a DataTable as an array of row objects, so the client
                    // receives a one-element array such as
                    // [{"CreatePermission":true,"EditPermission":false,...}].
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "Error on loading";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// For clicked body part after a search and clicked approacchoice then it will be called
        /// </summary>
        /// <returns>BindImageSrc</returns>
        [HttpPost]
        public async Task<CommonDataOut> BindBodyPartImages()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    // The body must be a flat JSON object. Newtonsoft stores numbers and booleans
                    // in the string-valued dictionary as their text form. A body of JSON null
                    // leaves Attribute null, so the next line throws and the action answers
                    // "Please try again".
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // The "bid" entry goes through ControllHelper.isKeyExistsDic with typeof(int) and
                // then Convert.ToInt32. The resulting integer is the only argument to the image
                // query.
                int bpid = Convert.ToInt32(ControllHelper.isKeyExistsDic("bid", Attribute, typeof(int)));
                DataSet datas = await _examinationCommonDB.BindBodyPartImages(bpid);
                // Success is reported without checking whether the data set has tables or rows, so
                // an empty result still comes back as StatusCode 1.
                commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(datas));
                commonData.StatusCode = 1;
                commonData.StatusMessage = "Success";
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Getting dropdown for search onchange of org
        /// </summary>
        /// <returns>BodyPartList</returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadBodyPartDropdown()
        {
            CommonDataOut commonData = new CommonDataOut();
            try
            {
                // The organisation comes from the session profile, not the body, which this action
                // does not read. With no profile, UserProfile is null, the property access throws
                // and the catch replies "Please try again".
                DataSet BodyPart = await _examinationCommonDB.LoadBodyPartDropDown(SecuritySession.UserProfile.OrgId);
                // The success branch runs when Common.CheckDsIsNull returns true. Several actions
                // below follow this same pattern: the data set is sent only in that branch, and
                // otherwise the reply is StatusCode 0 with "No record found!!!" and no Data.
                if (Common.CheckDsIsNull(BodyPart))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(BodyPart));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// For getting employee detail based on employee id
        /// </summary>
        /// <returns>EmployeeDetail</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAllEmployeeDetailById()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attributes = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // Keys are compared case-sensitively, because the deserialized dictionary uses the
                // default comparer. Only "empid" in lower case is found, and a missing key means
                // employee id 0. A value that is present but not numeric makes Convert.ToInt64
                // throw FormatException, which ends in the generic failure reply.
                long id = Attributes.ContainsKey("empid") ? Convert.ToInt64(Attributes["empid"]) : 0;
                // The employee id from the body is combined with the session's organisation, so
                // the lookup is tied to the caller's org whatever the client sends.
                DataSet ds = await _examinationCommonDB.GetAllEmployeeDetailById(id, SecuritySession.UserProfile.OrgId);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// For searching patient details based on search criterion
        /// </summary>
        /// <returns>EmployeeDetail</returns>
        [HttpPost]
        public async Task<CommonDataOut> SearchPatientList()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attributes = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // An Examination object carries the filter fields to the search query. Page index
                // and the date range travel as separate arguments.
                Examination objExam = new Examination();
                // Short body keys map to filters: pageindex, code, name, doctor, fdate, tdate and
                // mtyp. Missing numeric keys become 0 and missing text keys become "".
                int PageIndex = Attributes.ContainsKey("pageindex") ? Convert.ToInt32(Attributes["pageindex"]) : 0;
                string Code = Attributes.ContainsKey("code") ? Convert.ToString(Attributes["code"]) : string.Empty;
                string PatientName = Attributes.ContainsKey("name") ? Convert.ToString(Attributes["name"]) : string.Empty;
                long DoctorId = Attributes.ContainsKey("doctor") ? Convert.ToInt64(Attributes["doctor"]) : 0;
                string FromDate = Attributes.ContainsKey("fdate") ? Convert.ToString(Attributes["fdate"]) : string.Empty;
                string ToDate = Attributes.ContainsKey("tdate") ? Convert.ToString(Attributes["tdate"]) : string.Empty;
                objExam.MainTypeId = Attributes.ContainsKey("mtyp") ? Convert.ToInt32(Attributes["mtyp"]) : 0;
                objExam.PatientCode = Code;
                objExam.PatientName = PatientName;
                objExam.DoctorEmployeeId = DoctorId;
                // Organisation and store location come from the session profile, not the body, so
                // the search stays within the caller's scope.
                objExam.OrgId = SecuritySession.UserProfile.OrgId;
                objExam.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // FromDate and ToDate are passed on as the client's raw strings. Nothing here
                // parses them, so the accepted format is whatever ExaminationCommonDB expects.
                DataSet SearchDataSet = await _examinationCommonDB.SearchPatientList(PageIndex, objExam, FromDate, ToDate);
                // The data set is encrypted and returned as success with no row check, so an empty
                // search also gets StatusCode 1.
                commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SearchDataSet));
                commonData.StatusCode = 1;
                commonData.StatusMessage = "Success";
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Getting left hearing details for intternal auditory(Edit)
        /// </summary>
        /// <returns>LeftHearingDetail</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetLeftHearingExamination()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attributes = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // The examination id is the only value read from the body. A missing key becomes 0
                // and is still passed to the query.
                long ExaminationId = Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0;
                // The side enum cast to int picks the left ear's record. This argument is the only
                // difference from GetRightHearingExamination.
                DataSet ds = await _examinationCommonDB.GetHearingExaminationDB(ExaminationId, (int)HearingExaminationSideEnum.LeftSide);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Getting right hearing details for intternal auditory(Edit)
        /// </summary>
        /// <returns>RightHearingDetail</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetRightHearingExamination()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attributes = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // Parses the body in the same way as the left-side action, and reads the same
                // "ExaminationId" key.
                long ExaminationId = Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0;
                // HearingExaminationSideEnum.RightSide selects the right-side record from the same
                // hearing query.
                DataSet ds = await _examinationCommonDB.GetHearingExaminationDB(ExaminationId, (int)HearingExaminationSideEnum.RightSide);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// saving left hearing details for intternal auditory
        /// </summary>
        /// <returns>hearingId</returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveLeftHearing()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attributes = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // Each id below falls back to 0 when its key is missing. A value that is present
                // but not numeric makes Convert throw FormatException, and the whole save ends in
                // "Please try again".
                long ExaminationId = Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0;
                int FingerTestId = Attributes.ContainsKey("FingerTestId") ? Convert.ToInt32(Attributes["FingerTestId"]) : 0;
                int WatchTestId = Attributes.ContainsKey("WatchTestId") ? Convert.ToInt32(Attributes["WatchTestId"]) : 0;
                int SpeechTestId = Attributes.ContainsKey("SpeechTestId") ? Convert.ToInt32(Attributes["SpeechTestId"]) : 0;
                int RineTestId = Attributes.ContainsKey("RineTestId") ? Convert.ToInt32(Attributes["RineTestId"]) : 0;
                int WeberTestId = Attributes.ContainsKey("WeberTestId") ? Convert.ToInt32(Attributes["WeberTestId"]) : 0;
                int LaterlisedToId = Attributes.ContainsKey("LaterlisedToId") ? Convert.ToInt32(Attributes["LaterlisedToId"]) : 0;
                int ABCTestId = Attributes.ContainsKey("ABCTestId") ? Convert.ToInt32(Attributes["ABCTestId"]) : 0;
                int SchwabachTestId = Attributes.ContainsKey("SchwabachTestId") ? Convert.ToInt32(Attributes["SchwabachTestId"]) : 0;
                // Sent as a number. Only exactly 1 is treated as true later on.
                int IsHearingAssesmentRequire = Attributes.ContainsKey("IsHearingAssesmentRequire") ? Convert.ToInt32(Attributes["IsHearingAssesmentRequire"]) : 0;
                // The "LeftId" key supplies the hearing record's Id, which is passed to
                // CreateHearingExamination as given, including 0 when the key is absent.
                long Id = Attributes.ContainsKey("LeftId") ? Convert.ToInt64(Attributes["LeftId"]) : 0;
                // The side id comes from the body rather than being fixed to the left side, so the
                // caller decides which side the saved row describes.
                int SideId = Attributes.ContainsKey("SideId") ? Convert.ToInt32(Attributes["SideId"]) : 0;
                // Because the count stays 0, GetAbnormalIntensiy returns AbnormalLevelEnum.NORMAL
                // for every save through this action.
                int AbnormalCount = 0; //for auto calculate abnormal intensity, currently not using in this version
                long ReturnCode = 0;
                HearingExamination objHearing = new HearingExamination();
                // The organisation always comes from the session. The examination id from the body
                // is stored as SourceId.
                objHearing.OrgId = SecuritySession.UserProfile.OrgId;
                objHearing.SourceId = ExaminationId;
                objHearing.Id = Id;
                objHearing.SideId = SideId;
                objHearing.FingerTestId = FingerTestId;
                objHearing.WatchTestId = WatchTestId;
                objHearing.SpeechTestId = SpeechTestId;
                objHearing.RineTestId = RineTestId;
                objHearing.WeberTestId = WeberTestId;
                objHearing.LaterlisedToId = LaterlisedToId;
                objHearing.ABCTestId = ABCTestId;
                objHearing.SchwabachTestId = SchwabachTestId;
                // Only the value 1 maps to true. 0, 2 and -1 all give false.
                objHearing.IsHearingAssesmentRequire = IsHearingAssesmentRequire == 1 ? true : false;
                objHearing.AbnormalIntensity = GetAbnormalIntensiy(AbnormalCount);
                // ParticipantArea is fixed to Examination for every hearing saved through this
                // endpoint.
                objHearing.ParticipantArea = ParticipantAreaEnum.Examination;
                // The returned value is treated as the saved record's id. Any value above 0 counts
                // as success.
                ReturnCode = await _examinationCommonDB.CreateHearingExamination(objHearing);
                // A positive id is encrypted and returned. Zero or a negative value gives
                // StatusCode 0 with "No record found!!!", even though this is a save.
                if (ReturnCode > 0)
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ReturnCode));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Automatically calculating abnormal intensity
        /// </summary>
        /// <param name="abnormalCount"></param>
        /// <returns></returns>
        private static AbnormalLevelEnum GetAbnormalIntensiy(int abnormalCount)
        {
            // Maps a count to a level: 0 → NORMAL, 1 → MILD, 2 or 3 → MODERATE, anything else →
            // SEVERE. A negative count such as -1 fails the first three tests and also ends at
            // SEVERE, and 4 gives SEVERE. Both callers in this controller pass 0.
            if (abnormalCount == 0)
                return AbnormalLevelEnum.NORMAL;
            else if (abnormalCount == 1)
                return AbnormalLevelEnum.MILD;
            else if (abnormalCount > 1 && abnormalCount <= 3)
                return AbnormalLevelEnum.MODERATE;
            else
                return AbnormalLevelEnum.SEVERE;
        }
        
        /// <summary>
        /// Saving a hearing questionialre from internal auditory
        /// </summary>
        /// <returns>questionId</returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveHearingQuestionnaire()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attributes = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0;
                // Twelve answer keys, Answer1Id through Answer12Id, are each read as integers that
                // default to 0. They are copied one-to-one onto the questionnaire object below.
                int Answer1Id = Attributes.ContainsKey("Answer1Id") ? Convert.ToInt32(Attributes["Answer1Id"]) : 0;
                int Answer2Id = Attributes.ContainsKey("Answer2Id") ? Convert.ToInt32(Attributes["Answer2Id"]) : 0;
                int Answer3Id = Attributes.ContainsKey("Answer3Id") ? Convert.ToInt32(Attributes["Answer3Id"]) : 0;
                int Answer4Id = Attributes.ContainsKey("Answer4Id") ? Convert.ToInt32(Attributes["Answer4Id"]) : 0;
                int Answer5Id = Attributes.ContainsKey("Answer5Id") ? Convert.ToInt32(Attributes["Answer5Id"]) : 0;
                int Answer6Id = Attributes.ContainsKey("Answer6Id") ? Convert.ToInt32(Attributes["Answer6Id"]) : 0;
                int Answer7Id = Attributes.ContainsKey("Answer7Id") ? Convert.ToInt32(Attributes["Answer7Id"]) : 0;
                int Answer8Id = Attributes.ContainsKey("Answer8Id") ? Convert.ToInt32(Attributes["Answer8Id"]) : 0;
                int Answer9Id = Attributes.ContainsKey("Answer9Id") ? Convert.ToInt32(Attributes["Answer9Id"]) : 0;
                int Answer10Id = Attributes.ContainsKey("Answer10Id") ? Convert.ToInt32(Attributes["Answer10Id"]) : 0;
                int Answer11Id = Attributes.ContainsKey("Answer11Id") ? Convert.ToInt32(Attributes["Answer11Id"]) : 0;
                int Answer12Id = Attributes.ContainsKey("Answer12Id") ? Convert.ToInt32(Attributes["Answer12Id"]) : 0;
                int IsHearingAssesmentRequire = Attributes.ContainsKey("IsHearingAssesmentRequire") ? Convert.ToInt32(Attributes["IsHearingAssesmentRequire"]) : 0;
                // "QuestionId" supplies the questionnaire record's own Id, not an answer. A
                // missing key passes 0.
                long SelectedQuestionId = Attributes.ContainsKey("QuestionId") ? Convert.ToInt64(Attributes["QuestionId"]) : 0;
                // Left at 0, so the questionnaire's AbnormalIntensity is NORMAL on every save
                // through this action.
                int AbnormalCount = 0;
                long ReturnCode = 0;
                HearingQuestionnaire objHearing = new HearingQuestionnaire();
                // The organisation comes from the session, and the examination id is stored as
                // SourceId, in the same way as for hearing examinations.
                objHearing.OrgId = SecuritySession.UserProfile.OrgId;
                objHearing.SourceId = ExaminationId;
                objHearing.Id = SelectedQuestionId;
                objHearing.Answer1Id = Answer1Id;
                objHearing.Answer2Id = Answer2Id;
                objHearing.Answer3Id = Answer3Id;
                objHearing.Answer4Id = Answer4Id;
                objHearing.Answer5Id = Answer5Id;
                objHearing.Answer6Id = Answer6Id;
                objHearing.Answer7Id = Answer7Id;
                objHearing.Answer8Id = Answer8Id;
                objHearing.Answer9Id = Answer9Id;
                objHearing.Answer10Id = Answer10Id;
                objHearing.Answer11Id = Answer11Id;
                objHearing.Answer12Id = Answer12Id;
                objHearing.IsHearingAssesmentRequire = IsHearingAssesmentRequire == 1 ? true : false;
                objHearing.AbnormalIntensity = GetAbnormalIntensiy(AbnormalCount);
                objHearing.ParticipantArea = ParticipantAreaEnum.Examination;
                // A positive return is treated as the new or updated record id and is sent back
                // encrypted. Otherwise the reply is StatusCode 0 with "No record found!!!".
                ReturnCode = await _examinationCommonDB.CreateHearingQuestionnaire(objHearing);
                if (ReturnCode > 0)
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ReturnCode));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// For internal auditory
        /// </summary>
        /// <returns>ParanchymaBind</returns>
        [HttpPost]
        public async Task<CommonDataOut> BindParanchyma()
        {
            CommonDataOut commonData = new CommonDataOut();
            try
            {
                // Takes no input, not even the organisation, so every caller receives the same
                // lookup data set from the database.
                DataSet ds = await _examinationCommonDB.BindParanchyma();
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Add prescription,Disease prescription from Examination
        /// </summary>
        /// <returns>AddPrescriptionReturnCode</returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateDiseasePrescriptionData()
        {
            try
            {
                string _XML = "";
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _XML = body;
                }
                // The whole body is deserialized as an OPD object. This action reads its
                // DiseasePrescription, DiseasePrescriptionDetailList, DiseaseTestDetailList and
                // KeyValuePairs. A body of JSON null makes the next line throw
                // NullReferenceException.
                OPD requestParametersInObj = JsonConvert.DeserializeObject<OPD>(_XML);
                //IsSelectable
                var IsSelectable = Convert.ToInt32(((Dictionary<string, object>)(requestParametersInObj.KeyValuePairs))["IsSelectable"]);
                var ReturnCode = 0;
                long DiseasePrescriptionId = 0;
                // The prescription is written first through ExaminationCommonDB, then the tests
                // through ExaminationDB, using the same DiseasePrescription header. The calls run
                // in sequence. If the first throws, the second is never attempted. If the second
                // throws after the first has returned, the reply is still the generic failure.
                DiseasePrescriptionId = await _examinationCommonDB.CreateDiseasePrescriptionData(requestParametersInObj.DiseasePrescription, requestParametersInObj.DiseasePrescriptionDetailList, IsSelectable);
                var DiseaseTestCreateRecord = await _examinationDB.CreateDiseaseTestData(requestParametersInObj.DiseasePrescription, requestParametersInObj.DiseaseTestDetailList);
                // Either write returning a positive value is enough. For example, prescription id
                // 0 with a test result of 2 still gives ReturnCode 1.
                if (DiseasePrescriptionId > 0 || DiseaseTestCreateRecord > 0)
                {
                    ReturnCode = 1;
                }
                // StatusCode is 1 in both outcomes. Only the message and the encrypted 0 or 1 in
                // Data show whether anything was written.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ReturnCode)),
                    StatusCode = 1,
                    StatusMessage = ReturnCode > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Delete the history
        /// </summary>
        /// <returns>ResultCode</returns>
        [HttpDelete]
        public async Task<CommonDataOut> DeletePastHistoryDetails()
        {
            try
            {
                // Fixed at 1 and never updated from the delete call. The reply therefore reports
                // success whenever the call returns without throwing.
                int ResultCode = 1;
                Dictionary<string, dynamic> Attributes;
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    // The values are read from a body on an HTTP DELETE request, deserialized to
                    // dynamic so that numbers arrive as numeric objects for Convert.
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(body);
                }
                // Both ids fall back to 0 when their key is missing, and the delete is still
                // issued with those zeros.
                long examinationId = Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0;
                long empId = Attributes.ContainsKey("EmpId") ? Convert.ToInt64(Attributes["EmpId"]) : 0;
                await _examinationCommonDB.DeletePastHistoryDetails(examinationId, empId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Save the past history,surgical history
        /// </summary>
        /// <returns>SuccessCode</returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveHistory()
        {
            try
            {
                // As in DeletePastHistoryDetails, the reported result is fixed at 1 and does not
                // come from the save call.
                int ResultCode = 1;
                Dictionary<string, dynamic> Attributes;
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(body);
                }
                Examination obj = new Examination();
                // ExaminationId and EmpId are read with the indexer, so they are required. A
                // missing key throws KeyNotFoundException and the reply is "Please try again". The
                // remaining fields fall back to 0 or "".
                obj.ExaminationId = Convert.ToInt64(Attributes["ExaminationId"]);
                obj.EmployeeId = Convert.ToInt64(Attributes["EmpId"]);
                string _str = Attributes.ContainsKey("str") ? Convert.ToString(Attributes["str"]) : string.Empty;
                // Here the organisation comes from the body rather than the session. An absent
                // "OrgId" key passes 0 to the save.
                obj.OrgId = Attributes.ContainsKey("OrgId") ? Convert.ToInt32(Attributes["OrgId"]) : 0;
                obj.ParticipantSourceTypeId = Attributes.ContainsKey("SourceTypeId") ? Convert.ToInt32(Attributes["SourceTypeId"]) : 0;
                // The surgery flag and the hrem and srem remarks are passed to SaveHistory as
                // separate arguments, next to the free-form "str" payload.
                int surgery = Attributes.ContainsKey("surgery") ? Convert.ToInt32(Attributes["surgery"]) : 0;
                string hrem = Attributes.ContainsKey("hrem") ? Convert.ToString(Attributes["hrem"]) : string.Empty;
                string srem = Attributes.ContainsKey("srem") ? Convert.ToString(Attributes["srem"]) : string.Empty;
                // The call's return value is not examined. The reply is built only from the fixed
                // ResultCode above.
                _examinationCommonDB.SaveHistory(obj, _str, surgery, hrem, srem);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Bindings of search list page dropdowns
        /// </summary>
        /// <returns>OPD Dropdowns</returns>
        [HttpPost]
        public async Task<CommonDataOut> BindOPDSearchDropDowns()
        {
            try
            {
                Dictionary<string, dynamic> Attributes;
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(body);
                }
                // The key is spelled "OrgID" with a capital D. Lookups are case-sensitive, so a
                // body with "OrgId" leads to organisation 0.
                var OrgID = Attributes.ContainsKey("OrgID") ? Convert.ToInt32(Attributes["OrgID"]) : 0;
                DataSet ds = await _examinationCommonDB.BindOPDSearchDropDowns(OrgID);
                // StatusCode depends only on the first table's rows. A data set without tables
                // makes Tables[0] throw, which ends in the generic failure reply.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Binds the dropdowns for treatment using and default value like target group for criteria group
        /// </summary>
        /// <returns>DependentDropdowns</returns>
        [HttpPost]
        public async Task<CommonDataOut> BindDropDownsDependent()
        {
            CommonDataOut commonData = new CommonDataOut();
            try
            {
                // No input is read. The success check follows the Common.CheckDsIsNull pattern
                // described earlier.
                DataSet ds = await _examinationCommonDB.BindDropDownsDependent();
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// This API is for if click previous in OPD search grid
        /// </summary>
        /// <returns>PreviousExamination</returns>
        [HttpPost]
        [ActionName("getOPDExaminationWiseNextPrevious")]
        public async Task<CommonDataOut> GetOPDExaminationWiseNextPrevious()
        {
            // Starts as an empty dictionary, but is replaced by the deserialized body, which may
            // be null when the body is JSON null.
            Dictionary<string, string> Parameters = new Dictionary<string, string> { };
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Parameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // TryParse with GetValueOrDefault makes missing or non-numeric values fall back to
                // 0 instead of throwing. For example "abc" → 0, and an absent key gives null, so
                // TryParse fails and also yields 0. Unlike most actions, bad numbers here do not
                // end in "Please try again".
                var OrgId = int.TryParse(Parameters.GetValueOrDefault("OrgId"), out int _orgId) ? _orgId : 0;
                var ExaminationId = long.TryParse(Parameters.GetValueOrDefault("ExaminationId"), out long _examId) ? _examId : 0;
                // A missing "Type" becomes "". Its value is passed through unchanged to choose the
                // direction of the lookup in the DB call.
                var Type = Parameters.GetValueOrDefault("Type") ?? "";
                var SetupId = int.TryParse(Parameters.GetValueOrDefault("SetupId"), out int _setupId) ? _setupId : 0;
                var StoreLocationId = int.TryParse(Parameters.GetValueOrDefault("StoreLocationId"), out int _storelocationId) ? _storelocationId : 0;
                // All five inputs, including organisation and store location, come from the body
                // rather than the session.
                Examination PrevEmpobject = await _examinationCommonDB.GetOPDExaminationWiseNextPrevious(OrgId, ExaminationId, Type, SetupId, StoreLocationId);
                // A null examination from the DB means "No record found!!!" with StatusCode 0, but
                // Data still holds the encrypted serialized null.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PrevEmpobject)),
                    StatusCode = PrevEmpobject != null ? 1 : 0,
                    StatusMessage = PrevEmpobject != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// EXternal online assessment medication or substance allergies
        /// </summary>
        /// <returns>AllergiesDetails</returns>
        [HttpPost]
        [ActionName("GetAllergiesDetails")]
        public async Task<CommonDataOut> GetAllergiesDetails()
        {
            try
            {
                string _XML = "";
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _XML = body;
                }
                // The whole body becomes an Allergies object that serves as the full filter for
                // the query. No field is read or changed here.
                Allergies requestParametersInObj = JsonConvert.DeserializeObject<Allergies>(_XML);
                List<Allergies> Result = await _examinationCommonDB.GetAllergiesDetails(requestParametersInObj);
                // A null list from the DB makes Result.Count throw, which ends in "Please try
                // again" rather than "No record found!!!".
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = Result.Count > 0 ? 1 : 0,
                    StatusMessage = Result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// To Bind Popup Alert
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetPromptAlert()
        {
            try
            {
                // Stays null until the DB call returns. A null result is still serialized, so Data
                // then holds encrypted "null".
                PopupAlert objPopUpAlert = null;
                string _XML = "";
                Dictionary<string, dynamic> Attributes = new Dictionary<string, dynamic>();
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _XML = body;
                }
                // The body is deserialized straight into PopupAlert and passed on as the query's
                // only argument.
                PopupAlert requestParametersInObj = JsonConvert.DeserializeObject<PopupAlert>(_XML);
                objPopUpAlert = await _examinationCommonDB.GetPromptAlert(requestParametersInObj);
                // StatusCode is 1 even when no alert was found. Only StatusMessage reports the
                // empty case.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objPopUpAlert)),
                    StatusCode = 1,
                    StatusMessage = objPopUpAlert != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// To bind historic medications and past history->Disease panel and past medication panel
        /// </summary>
        /// <returns>Medication List</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeePrescriptionList()
        {
            try
            {
                Dictionary<string, dynamic> Attributes;
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(body);
                }
                // PatientSourceTypeId is read with the indexer, so it is required, and it is
                // converted to a 16-bit integer. A missing key gives KeyNotFoundException, and a
                // value outside -32768 to 32767 gives OverflowException. Both end in "Please try
                // again".
                short PatientSourceTypeId = Convert.ToInt16(Attributes["PatientSourceTypeId"]);
                // Unlike the source type, the patient id is optional and falls back to 0.
                long PatientId = Attributes.ContainsKey("PatientId") ? Convert.ToInt64(Attributes["PatientId"]) : 0;
                List<Prescription> Result = await _examinationCommonDB.GetEmployeePrescriptionList(PatientSourceTypeId, PatientId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = Result.Count > 0 ? 1 : 0,
                    StatusMessage = Result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// On Add Prescription click to bind the grid with predefined list
        /// </summary>
        /// <returns>Prescription List</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDiseasePrescriptionList()
        {
            try
            {
                Dictionary<string, dynamic> Attributes;
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(body);
                }
                // Disease, location and employee ids each fall back to 0 when their key is
                // missing. They are passed in that order to the predefined prescription query.
                int DiseaseId = Attributes.ContainsKey("DiseaseId") ? Convert.ToInt32(Attributes["DiseaseId"]) : 0;
                int LocationId = Attributes.ContainsKey("LocationId") ? Convert.ToInt32(Attributes["LocationId"]) : 0;
                long EmployeeId = Attributes.ContainsKey("EmployeeId") ? Convert.ToInt64(Attributes["EmployeeId"]) : 0;
                List<Prescription> Result = await _examinationCommonDB.GetDiseasePrescriptionList(DiseaseId, LocationId, EmployeeId);
                // A non-empty list gives StatusCode 1. An empty list gives 0, and Data still
                // carries the encrypted empty array.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = Result.Count > 0 ? 1 : 0,
                    StatusMessage = Result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// If click next button to change examination
        /// </summary>
        /// <returns>NextExamination</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetOPDExaminationNextPrevious()
        {
            Dictionary<string, string> Attributes = new Dictionary<string, string> { };
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // The organisation comes from the session. ParticipantSourceId and CurrentId use a
                // conditional that yields either the body's string or a boxed 0, and then
                // Convert.ToInt64. For example, a missing "CurrentId" gives 0 and "15" gives 15.
                // GetRType falls back to "", while SetupId and ParticipantSourceTypeId fall back
                // to 0.
                Examination PrevEmpobject = await _examinationCommonDB.GetOPDExaminationNextPrevious(SecuritySession.UserProfile.OrgId, Convert.ToInt64(Attributes.ContainsKey("ParticipantSourceId") ? Attributes["ParticipantSourceId"] : 0), Convert.ToInt64(Attributes.ContainsKey("CurrentId") ? Attributes["CurrentId"] : 0), Attributes.ContainsKey("GetRType") ? Attributes["GetRType"] : "", Attributes.ContainsKey("SetupId") ? Convert.ToInt32(Attributes["SetupId"]) : 0, Attributes.ContainsKey("ParticipantSourceTypeId") ? Convert.ToInt32(Attributes["ParticipantSourceTypeId"]) : 0);
                // Success is reported whatever the DB returns, so a null examination is sent as
                // encrypted "null" with StatusCode 1.
                return new CommonDataOut()
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PrevEmpobject))
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// To bind for search x ray details based on examination
        /// </summary>
        /// <returns>X-ray List</returns>
        [HttpPost]
        public async Task<CommonDataOut> SearchAllXray()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attributes = new Dictionary<string, string> { };
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // The page index uses the short key "pi". A missing key means page 0.
                int PageIndex = Attributes.ContainsKey("pi") ? Convert.ToInt32(Attributes["pi"]) : 0;
                long ExamId = Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0;
                // The "ReadingDate" value is passed as the from-date and "XrayDate" as the to-date
                // of the search, both as raw strings.
                string FromDate = Attributes.ContainsKey("ReadingDate") ? Convert.ToString(Attributes["ReadingDate"]) : string.Empty;
                string ToDate = Attributes.ContainsKey("XrayDate") ? Convert.ToString(Attributes["XrayDate"]) : string.Empty;
                // Org from the session is added to the body's filters. Argument order is
                // examination, from, to, org, page.
                DataSet ds = await _examinationCommonDB.BindXRayILOList(ExamId, FromDate, ToDate, SecuritySession.UserProfile.OrgId, PageIndex);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// When appointment is created in OPD
        /// </summary>
        /// <returns>1</returns>
        [HttpPut]
        public async Task<CommonDataOut> UpdateAppointmentRegistration()
        {
            try
            {
                long StatusCode = 0;
                // Values are deserialized as plain objects, so JSON numbers arrive as numeric
                // types that Convert.ToInt64 can take directly.
                Dictionary<string, object> Attributes;
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, object>>(body);
                }
                // Both ids fall back to 0 when their key is missing. The update is still sent with
                // those zeros.
                long appointmentId = Attributes.ContainsKey("AppointmentId") ? Convert.ToInt64(Attributes["AppointmentId"]) : 0;
                long ReferSourceId = Attributes.ContainsKey("ReferSourceId") ? Convert.ToInt64(Attributes["ReferSourceId"]) : 0;
                var _result = await _examinationCommonDB.UpdateAppointmentRegistration(appointmentId, ReferSourceId);
                StatusCode = _result;
                // A positive result from the update gives StatusCode 1. Zero or below gives 0 with
                // "No record found!!!", and in both cases the raw result is placed in Data.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StatusCode)),
                    StatusCode = StatusCode > 0 ? 1 : 0,
                    StatusMessage = StatusCode > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// To Create examination
        /// </summary>
        /// <returns>ExaminationId</returns>
        [HttpPost]
        [ActionName("createExamination")]
        public async Task<CommonDataOut> CreateExamination()
        {
            // Created up front but replaced by the deserialized body before use.
            Examination requestParametersInObj = new Examination();
            try
            {
                long StatusCode = 0;
                string _XML = "";
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _XML = body;
                }
                // The whole body maps onto the Examination entity. No field is filled from the
                // session here, so organisation and other context must be in the body.
                requestParametersInObj = JsonConvert.DeserializeObject<Examination>(_XML);
                // The returned value is treated as the new examination's id. Any value above 0
                // means success, and the id is sent back encrypted.
                var _result = await _examinationCommonDB.CreateExamination(requestParametersInObj);
                StatusCode = _result;
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StatusCode)),
                    StatusCode = StatusCode > 0 ? 1 : 0,
                    StatusMessage = StatusCode > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// to bind x ray daata
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> SelectThisXray()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attributes = new Dictionary<string, string> { };
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // The x-ray record id uses the short key "xid", and a missing key means 0.
                long xid = Attributes.ContainsKey("xid") ? Convert.ToInt64(Attributes["xid"]) : 0;
                DataSet ds = await _examinationCommonDB.GetXRayDetailsById(xid);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// for saving x-ray details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveXRayDatasN()
        {
            CommonDataOut commonData = new CommonDataOut();
            // Each body value arrives as text. The code below converts them to the XRayILO types
            // field by field.
            Dictionary<string, string> Attributes = new Dictionary<string, string>{};
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // "xid" is the x-ray record's own Id, and "ExaminationId" becomes its SourceId.
                long xid = Attributes.ContainsKey("xid") ? Convert.ToInt64(Attributes["xid"]) : 0;
                long ExaminationId = Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0;
                // Both dates are read as raw strings here. They are normalised and parsed further
                // down, just before being assigned.
                var ReadDate = Attributes.ContainsKey("ReadDate") ? Convert.ToString(Attributes["ReadDate"]) : string.Empty;
                var xrDate = Attributes.ContainsKey("xrDate") ? Convert.ToString(Attributes["xrDate"]) : string.Empty;
                // The read count is converted to an integer. Missing means 0.
                var RdCnt = Attributes.ContainsKey("RdCnt") ? Convert.ToInt32(Attributes["RdCnt"]) : 0;
                // The x-ray number stays text until the non-empty check below decides whether to
                // parse it.
                var XrNo = Attributes.ContainsKey("XrNo") ? Convert.ToString(Attributes["XrNo"]) : string.Empty;
                var RdDoctor = Attributes.ContainsKey("RdDoctor") ? Convert.ToString(Attributes["RdDoctor"]) : string.Empty;
                var xrGrade = Attributes.ContainsKey("xrGrade") ? Convert.ToString(Attributes["xrGrade"]) : string.Empty;
                var xrGradeRemark = Attributes.ContainsKey("xrGradeRemark") ? Convert.ToString(Attributes["xrGradeRemark"]) : string.Empty;
                var xrParanchyma = Attributes.ContainsKey("xrParanchyma") ? Convert.ToInt32(Attributes["xrParanchyma"]) : 0;
                var xrPleura = Attributes.ContainsKey("xrPleura") ? Convert.ToInt32(Attributes["xrPleura"]) : 0;
                var xrShapeSize1 = Attributes.ContainsKey("xrShapeSize1") ? Convert.ToString(Attributes["xrShapeSize1"]) : string.Empty;
                var xrShapeSize2 = Attributes.ContainsKey("xrShapeSize2") ? Convert.ToString(Attributes["xrShapeSize2"]) : string.Empty;
                var xrProfusion = Attributes.ContainsKey("xrProfusion") ? Convert.ToString(Attributes["xrProfusion"]) : string.Empty;
                var xrProfusion2 = Attributes.ContainsKey("xrProfusion2") ? Convert.ToString(Attributes["xrProfusion2"]) : string.Empty;
                // The large-opacities flag is an integer here. Like all the xrIs... values, it is
                // turned into a bool by comparing with 1 further down.
                var xrIsLarge = Attributes.ContainsKey("xrIsLarge") ? Convert.ToInt32(Attributes["xrIsLarge"]) : 0;
                var xrLargeOpacities = Attributes.ContainsKey("xrLargeOpacities") ? Convert.ToString(Attributes["xrLargeOpacities"]) : string.Empty;
                // Six zone flags, left 1 to 3 and right 1 to 3, follow the same 0-default integer
                // pattern.
                var xrIsZoneL1 = Attributes.ContainsKey("xrIsZoneL1") ? Convert.ToInt32(Attributes["xrIsZoneL1"]) : 0;
                var xrISzoneL2 = Attributes.ContainsKey("xrISzoneL2") ? Convert.ToInt32(Attributes["xrISzoneL2"]) : 0;
                var xrIsZoneL3 = Attributes.ContainsKey("xrIsZoneL3") ? Convert.ToInt32(Attributes["xrIsZoneL3"]) : 0;
                var xrIsZoneR1 = Attributes.ContainsKey("xrIsZoneR1") ? Convert.ToInt32(Attributes["xrIsZoneR1"]) : 0;
                var xrIsZoneR2 = Attributes.ContainsKey("xrIsZoneR2") ? Convert.ToInt32(Attributes["xrIsZoneR2"]) : 0;
                var xrIsZoneR3 = Attributes.ContainsKey("xrIsZoneR3") ? Convert.ToInt32(Attributes["xrIsZoneR3"]) : 0;
                var xrIsChestWall = Attributes.ContainsKey("xrIsChestWall") ? Convert.ToInt32(Attributes["xrIsChestWall"]) : 0;
                var xrIsCwDiff = Attributes.ContainsKey("xrIsCwDiff") ? Convert.ToInt32(Attributes["xrIsCwDiff"]) : 0;
                var xrIsCwPlaques = Attributes.ContainsKey("xrIsCwPlaques") ? Convert.ToInt32(Attributes["xrIsCwPlaques"]) : 0;
                // Chest-wall widths and extents stay strings. They are screened against the
                // dropdown placeholder before being assigned.
                var CwDiffuseWidthLeft = Attributes.ContainsKey("CwDiffuseWidthLeft") ? Convert.ToString(Attributes["CwDiffuseWidthLeft"]) : string.Empty;
                var CwDiffuseWidthRight = Attributes.ContainsKey("CwDiffuseWidthRight") ? Convert.ToString(Attributes["CwDiffuseWidthRight"]) : string.Empty;
                var xrIsCwDiffuseFaceOnLeft = Attributes.ContainsKey("xrIsCwDiffuseFaceOnLeft") ? Convert.ToInt32(Attributes["xrIsCwDiffuseFaceOnLeft"]) : 0;
                var xrIsCwDiffuseFaceOnRight = Attributes.ContainsKey("xrIsCwDiffuseFaceOnRight") ? Convert.ToInt32(Attributes["xrIsCwDiffuseFaceOnRight"]) : 0;
                var CwDiffuseExtentLeft = Attributes.ContainsKey("CwDiffuseExtentLeft") ? Convert.ToString(Attributes["CwDiffuseExtentLeft"]) : string.Empty;
                var CwDiffuseExtentRight = Attributes.ContainsKey("CwDiffuseExtentRight") ? Convert.ToString(Attributes["CwDiffuseExtentRight"]) : string.Empty;
                var CwPlaquesWidthL = Attributes.ContainsKey("CwPlaquesWidthL") ? Convert.ToString(Attributes["CwPlaquesWidthL"]) : string.Empty;
                var CwPlaquesWidthR = Attributes.ContainsKey("CwPlaquesWidthR") ? Convert.ToString(Attributes["CwPlaquesWidthR"]) : string.Empty;
                var xrIsCwPlaquesFaceOnLeft = Attributes.ContainsKey("xrIsCwPlaquesFaceOnLeft") ? Convert.ToInt32(Attributes["xrIsCwPlaquesFaceOnLeft"]) : 0;
                var xrIsCwPlaquesFaceOnRight = Attributes.ContainsKey("xrIsCwPlaquesFaceOnRight") ? Convert.ToInt32(Attributes["xrIsCwPlaquesFaceOnRight"]) : 0;
                var CwPlaquesExtentLeft = Attributes.ContainsKey("CwPlaquesExtentLeft") ? Convert.ToString(Attributes["CwPlaquesExtentLeft"]) : string.Empty;
                var CwPlaquesExtentRight = Attributes.ContainsKey("CwPlaquesExtentRight") ? Convert.ToString(Attributes["CwPlaquesExtentRight"]) : string.Empty;
                var xrIsDiaphragm = Attributes.ContainsKey("xrIsDiaphragm") ? Convert.ToInt32(Attributes["xrIsDiaphragm"]) : 0;
                var xrIsDiaphragmLeft = Attributes.ContainsKey("xrIsDiaphragmLeft") ? Convert.ToInt32(Attributes["xrIsDiaphragmLeft"]) : 0;
                var xrIsDiaphragmRight = Attributes.ContainsKey("xrIsDiaphragmRight") ? Convert.ToInt32(Attributes["xrIsDiaphragmRight"]) : 0;
                var xrIsCostoAngles = Attributes.ContainsKey("xrIsCostoAngles") ? Convert.ToInt32(Attributes["xrIsCostoAngles"]) : 0;
                var xrIsCostoAnglesLeft = Attributes.ContainsKey("xrIsCostoAnglesLeft") ? Convert.ToInt32(Attributes["xrIsCostoAnglesLeft"]) : 0;
                var xrIscostoAnglesRight = Attributes.ContainsKey("xrIscostoAnglesRight") ? Convert.ToInt32(Attributes["xrIscostoAnglesRight"]) : 0;
                var xrIsPc = Attributes.ContainsKey("xrIsPc") ? Convert.ToInt32(Attributes["xrIsPc"]) : 0;
                var xrIsPcChestWallLeft = Attributes.ContainsKey("xrIsPcChestWallLeft") ? Convert.ToInt32(Attributes["xrIsPcChestWallLeft"]) : 0;
                var xrIsPcChestWallRight = Attributes.ContainsKey("xrIsPcChestWallRight") ? Convert.ToInt32(Attributes["xrIsPcChestWallRight"]) : 0;
                var xrIsPcDiaphragmLeft = Attributes.ContainsKey("xrIsPcDiaphragmLeft") ? Convert.ToInt32(Attributes["xrIsPcDiaphragmLeft"]) : 0;
                var xrIsPcDiaphragmRight = Attributes.ContainsKey("xrIsPcDiaphragmRight") ? Convert.ToInt32(Attributes["xrIsPcDiaphragmRight"]) : 0;
                var xrIsPcOtherLeft = Attributes.ContainsKey("xrIsPcOtherLeft") ? Convert.ToInt32(Attributes["xrIsPcOtherLeft"]) : 0;
                var xrIsPcOtherRight = Attributes.ContainsKey("xrIsPcOtherRight") ? Convert.ToInt32(Attributes["xrIsPcOtherRight"]) : 0;
                var xrIsSymbolUsed = Attributes.ContainsKey("xrIsSymbolUsed") ? Convert.ToInt32(Attributes["xrIsSymbolUsed"]) : 0;
                // Ten left and ten right symbol slots, suL1 to suL10 and suR1 to suR10, are read
                // as strings and each screened against the placeholder text below.
                var suL1 = Attributes.ContainsKey("suL1") ? Convert.ToString(Attributes["suL1"]) : string.Empty;
                var suL2 = Attributes.ContainsKey("suL2") ? Convert.ToString(Attributes["suL2"]) : string.Empty;
                var suL3 = Attributes.ContainsKey("suL3") ? Convert.ToString(Attributes["suL3"]) : string.Empty;
                var suL4 = Attributes.ContainsKey("suL4") ? Convert.ToString(Attributes["suL4"]) : string.Empty;
                var suL5 = Attributes.ContainsKey("suL5") ? Convert.ToString(Attributes["suL5"]) : string.Empty;
                var suL6 = Attributes.ContainsKey("suL6") ? Convert.ToString(Attributes["suL6"]) : string.Empty;
                var suL7 = Attributes.ContainsKey("suL7") ? Convert.ToString(Attributes["suL7"]) : string.Empty;
                var suL8 = Attributes.ContainsKey("suL8") ? Convert.ToString(Attributes["suL8"]) : string.Empty;
                var suL9 = Attributes.ContainsKey("suL9") ? Convert.ToString(Attributes["suL9"]) : string.Empty;
                var suL10 = Attributes.ContainsKey("suL10") ? Convert.ToString(Attributes["suL10"]) : string.Empty;
                var suR1 = Attributes.ContainsKey("suR1") ? Convert.ToString(Attributes["suR1"]) : string.Empty;
                var suR2 = Attributes.ContainsKey("suR2") ? Convert.ToString(Attributes["suR2"]) : string.Empty;
                var suR3 = Attributes.ContainsKey("suR3") ? Convert.ToString(Attributes["suR3"]) : string.Empty;
                var suR4 = Attributes.ContainsKey("suR4") ? Convert.ToString(Attributes["suR4"]) : string.Empty;
                var suR5 = Attributes.ContainsKey("suR5") ? Convert.ToString(Attributes["suR5"]) : string.Empty;
                var suR6 = Attributes.ContainsKey("suR6") ? Convert.ToString(Attributes["suR6"]) : string.Empty;
                var suR7 = Attributes.ContainsKey("suR7") ? Convert.ToString(Attributes["suR7"]) : string.Empty;
                var suR8 = Attributes.ContainsKey("suR8") ? Convert.ToString(Attributes["suR8"]) : string.Empty;
                var suR9 = Attributes.ContainsKey("suR9") ? Convert.ToString(Attributes["suR9"]) : string.Empty;
                var suR10 = Attributes.ContainsKey("suR10") ? Convert.ToString(Attributes["suR10"]) : string.Empty;
                var xrRemark = Attributes.ContainsKey("xrRemark") ? Convert.ToString(Attributes["xrRemark"]) : string.Empty;
                var xrIsRemark = Attributes.ContainsKey("xrIsRemark") ? Convert.ToInt32(Attributes["xrIsRemark"]) : 0;
                long ReturnCode = 0;
                XRayILO objXray = new XRayILO();
                // The organisation always comes from the session, not the body.
                objXray.OrgId = SecuritySession.UserProfile.OrgId;
                objXray.SourceId = ExaminationId;
                objXray.Id = xid;
                // GetDate normalises ReadDate, and the result must then match "dd/MM/yyyy"
                // exactly: two-digit day and month and a four-digit year. With a null provider the
                // current culture applies, and the '/' in the pattern stands for that culture's
                // date separator. A missing key sends "" into GetDate, and any output that does
                // not match makes ParseExact throw FormatException, which aborts the whole save.
                ReadDate = _examinationCommonDB.GetDate(ReadDate);
                DateTime d1 = DateTime.ParseExact(ReadDate, "dd/MM/yyyy", null);
                objXray.ReadingDate = d1;
                // The x-ray date goes through the same GetDate and ParseExact steps. Both dates
                // must parse before any other field is assigned.
                xrDate = _examinationCommonDB.GetDate(xrDate);
                DateTime xray = DateTime.ParseExact(xrDate, "dd/MM/yyyy", null);
                objXray.XrayDate = xray;
                objXray.ReadCount = RdCnt;
                // The x-ray number is parsed only when its text is not empty, so an empty value
                // leaves XrayNo at its default. Non-numeric text makes int.Parse throw and aborts
                // the save.
                if (!string.IsNullOrEmpty(XrNo))
                {
                    objXray.XrayNo = int.Parse(XrNo);
                }
                // " -- Select -- ", including its surrounding spaces, is the dropdown placeholder.
                // A field holding it is skipped and keeps its XRayILO default, while any other
                // value is copied, including "". The same rule applies to every guarded field that
                // follows.
                if (xrGrade != " -- Select -- ")
                {
                    objXray.Grade = xrGrade;
                }
                // Shape sizes and profusion values are guarded one by one, so a client can leave
                // any one of them unselected without affecting the others.
                if (xrShapeSize1 != " -- Select -- ")
                {
                    objXray.ShapeSize1 = xrShapeSize1;
                }
                if (xrShapeSize2 != " -- Select -- ")
                {
                    objXray.ShapeSize2 = xrShapeSize2;
                }
                if (xrProfusion != " -- Select -- ")
                {
                    objXray.Profusion1 = xrProfusion;
                }
                if (xrProfusion2 != " -- Select -- ")
                {
                    objXray.Profusion2 = xrProfusion2;
                }
                // The chest-wall diffuse and plaque widths and extents, left and right, follow the
                // same placeholder screening.
                if (CwDiffuseWidthLeft != " -- Select -- ")
                {
                    objXray.CwDiffuseWidthLeft = CwDiffuseWidthLeft;
                }
                if (CwDiffuseWidthRight != " -- Select -- ")
                {
                    objXray.CwDiffuseWidthRight = CwDiffuseWidthRight;
                }
                if (CwDiffuseExtentLeft != " -- Select -- ")
                {
                    objXray.CwDiffuseExtentLeft = CwDiffuseExtentLeft;
                }
                if (CwDiffuseExtentRight != " -- Select -- ")
                {
                    objXray.CwDiffuseExtentRight = CwDiffuseExtentRight;
                }
                if (CwPlaquesWidthL != " -- Select -- ")
                {
                    objXray.CwPlaquesWidthL = CwPlaquesWidthL;
                }
                if (CwPlaquesWidthR != " -- Select -- ")
                {
                    objXray.CwPlaquesWidthR = CwPlaquesWidthR;
                }
                if (CwPlaquesExtentLeft != " -- Select -- ")
                {
                    objXray.cwPlaquesExtentLeft = CwPlaquesExtentLeft;
                }
                if (CwPlaquesExtentRight != " -- Select -- ")
                {
                    objXray.CwPlaquesExtentRight = CwPlaquesExtentRight;
                }
                // The ten left symbol slots are screened one by one, and only real selections are
                // copied.
                if (suL1 != " -- Select -- ")
                {
                    objXray.suL1 = suL1;
                }
                if (suL2 != " -- Select -- ")
                {
                    objXray.suL2 = suL2;
                }
                if (suL3 != " -- Select -- ")
                {
                    objXray.suL3 = suL3;
                }
                if (suL4 != " -- Select -- ")
                {
                    objXray.suL4 = suL4;
                }
                if (suL5 != " -- Select -- ")
                {
                    objXray.suL5 = suL5;
                }
                if (suL6 != " -- Select -- ")
                {
                    objXray.suL6 = suL6;
                }
                if (suL7 != " -- Select -- ")
                {
                    objXray.suL7 = suL7;
                }
                if (suL8 != " -- Select -- ")
                {
                    objXray.suL8 = suL8;
                }
                if (suL9 != " -- Select -- ")
                {
                    objXray.suL9 = suL9;
                }
                if (suL10 != " -- Select -- ")
                {
                    objXray.suL10 = suL10;
                }
                // The ten right symbol slots follow the same placeholder rule as the left ones.
                if (suR1 != " -- Select -- ")
                {
                    objXray.suR1 = suR1;
                }
                if (suR2 != " -- Select -- ")
                {
                    objXray.suR2 = suR2;
                }
                if (suR3 != " -- Select -- ")
                {
                    objXray.suR3 = suR3;
                }
                if (suR4 != " -- Select -- ")
                {
                    objXray.suR4 = suR4;
                }
                if (suR5 != " -- Select -- ")
                {
                    objXray.suR5 = suR5;
                }
                if (suR6 != " -- Select -- ")
                {
                    objXray.suR6 = suR6;
                }
                if (suR7 != " -- Select -- ")
                {
                    objXray.suR7 = suR7;
                }
                if (suR8 != " -- Select -- ")
                {
                    objXray.suR8 = suR8;
                }
                if (suR9 != " -- Select -- ")
                {
                    objXray.suR9 = suR9;
                }
                if (suR10 != " -- Select -- ")
                {
                    objXray.suR10 = suR10;
                }
                // From here on, fields are copied without a placeholder check. The reader doctor
                // value is stored as text, exactly as received.
                objXray.ReaderDoctorEmployeeId = RdDoctor;
                objXray.GradeRemark = xrGradeRemark;
                objXray.ParanchymaId = xrParanchyma;
                objXray.PleuraId = xrPleura;
                // Each integer flag becomes true only when it equals 1. Any other value, including
                // 2 or -1, becomes false.
                objXray.IsLargeOpacities = xrIsLarge == 1 ? true : false;
                objXray.LargeOpacitiesDetail = xrLargeOpacities;
                objXray.IsZoneL1 = xrIsZoneL1 == 1 ? true : false;
                objXray.ISzoneL2 = xrISzoneL2 == 1 ? true : false;
                objXray.IsZoneL3 = xrIsZoneL3 == 1 ? true : false;
                objXray.IsZoneR1 = xrIsZoneR1 == 1 ? true : false;
                objXray.IsZoneR2 = xrIsZoneR2 == 1 ? true : false;
                objXray.IsZoneR3 = xrIsZoneR3 == 1 ? true : false;
                objXray.IsChestWall = xrIsChestWall == 1 ? true : false;
                objXray.IsCwDiffuse = xrIsCwDiff == 1 ? true : false;
                objXray.IsCwPlaques = xrIsCwPlaques == 1 ? true : false;
                objXray.IsCwDiffuseFaceOnLeft = xrIsCwDiffuseFaceOnLeft == 1 ? true : false;
                objXray.IsCwDiffuseFaceOnRight = xrIsCwDiffuseFaceOnRight == 1 ? true : false;
                objXray.IsCwPlaquesFaceOnLeft = xrIsCwPlaquesFaceOnLeft == 1 ? true : false;
                objXray.IsCwPlaquesFaceOnRight = xrIsCwPlaquesFaceOnRight == 1 ? true : false;
                objXray.IsDiaphragm = xrIsDiaphragm == 1 ? true : false;
                objXray.IsDiaphragmLeft = xrIsDiaphragmLeft == 1 ? true : false;
                objXray.IsDiaphragmRight = xrIsDiaphragmRight == 1 ? true : false;
                objXray.IsCostoAngles = xrIsCostoAngles == 1 ? true : false;
                objXray.IsCostoAnglesLeft = xrIsCostoAnglesLeft == 1 ? true : false;
                objXray.IscostoAnglesRight = xrIscostoAnglesRight == 1 ? true : false;
                objXray.IsPc = xrIsPc == 1 ? true : false;
                objXray.IsPcChestWallLeft = xrIsPcChestWallLeft == 1 ? true : false;
                objXray.IsPcChestWallRight = xrIsPcChestWallRight == 1 ? true : false;
                objXray.IsPcDiaphragmLeft = xrIsPcDiaphragmLeft == 1 ? true : false;
                objXray.IsPcDiaphragmRight = xrIsPcDiaphragmRight == 1 ? true : false;
                objXray.IsPcOtherLeft = xrIsPcOtherLeft == 1 ? true : false;
                objXray.IsPcOtherRight = xrIsPcOtherRight == 1 ? true : false;
                objXray.IsSymbolUsed = xrIsSymbolUsed == 1 ? true : false;
                // The store location comes from the session profile, like the organisation above.
                objXray.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                objXray.Remark = xrRemark;
                objXray.IsRemark = xrIsRemark == 1 ? true : false;
                // The returned value is treated as the saved x-ray record's id.
                ReturnCode = await _examinationCommonDB.CreateXrayILO(objXray);
                // A positive id is sent back encrypted. Otherwise the reply is StatusCode 0 with
                // "Error on saving".
                if (ReturnCode>0)
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ReturnCode));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "Error on saving";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// For OPD Create Periodic Freeze Employee Add
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ActionName("CreatePeriodicFreezeEmployeeAdd")]
        public async Task<CommonDataOut> CreatePeriodicFreezeEmployeeAdd()
        {
            try
            {
                Setup objSetup;
                string _XML = "";
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _XML = body;
                }
                // The whole body becomes a Setup object, which is passed on unchanged.
                objSetup = JsonConvert.DeserializeObject<Setup>(_XML);
                long FreezeEmployeeId = 0;
                // The returned id decides the outcome: above 0 means success. The id is encrypted
                // into Data in both cases.
                FreezeEmployeeId = await _examinationCommonDB.CreatePeriodicFreezeEmployeeAdd(objSetup);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(FreezeEmployeeId)),
                    StatusCode = FreezeEmployeeId > 0 ? 1 : 0,
                    StatusMessage = FreezeEmployeeId > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Separate API for deletion
        /// </summary>
        /// <returns>ResultCode</returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteThis()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attributes = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // The "id" key supplies the value, which is passed on as the employee id. A
                // missing key means 0.
                long EmployeeId = Attributes.ContainsKey("id") ? Convert.ToInt64(Attributes["id"]) : 0;
                // The result is compared with 0 directly, without await.
                var ResultCode = _examinationCommonDB.DeleteThis(EmployeeId);
                // Neither branch sets Data. The client learns the outcome only from StatusCode and
                // the message.
                if (ResultCode > 0)
                {
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "Error on deletion";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// for graph planning tool
        /// </summary>
        /// <returns>GraphHistory</returns>
        [HttpPost]
        public async Task<CommonDataOut> ViewGraphHistory()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attributes = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0;
                // Starts as an empty Examination, which is what gets returned when no query is
                // made.
                Examination obj = new Examination();
                // With ExaminationId 0 or missing, the DB is not queried and the empty object is
                // returned as "Success".
                if (ExaminationId > 0)
                {
                    obj = await _examinationCommonDB.ViewGraphHistory(ExaminationId);
                }
                // Only a null result from the DB query leads to "No record found!!!".
                if (obj != null)
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Getting target group for selected employee
        /// </summary>
        /// <returns>TargetGroup</returns>
        [HttpPost]
        [ActionName("GetEmployeeTargetGroup")]
        public async Task<CommonDataOut> GetEmployeeTargetGroup()
        {
            Dictionary<string, string> Attribute = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // The employee id is optional and defaults to 0. It is the only argument to the
                // target-group lookup.
                long _empId = Attribute.ContainsKey("EmployeeId") ? Convert.ToInt64(Attribute["EmployeeId"]) : 0;
                var result = await _examinationCommonDB.GetEmployeeTargetGroup(_empId);
                // The outcome depends on result.Length. A null result throws there and ends in
                // "Please try again".
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Length > 0 ? 1 : 0,
                    StatusMessage = result.Length > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Will Bind the visits list for this employee,Based on emp id
        /// </summary>
        /// <returns>Employee visits List</returns>
        [HttpPost]
        public async Task<CommonDataOut> BindVisitsALL()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // Participant source and type, page index and the "flg" visit flag are read from
                // the body. Each defaults to 0.
                long ParticipantSourceId = Attribute.ContainsKey("ParticipantSourceId") ? Convert.ToInt64(Attribute["ParticipantSourceId"]) : 0;
                int ParticipantSourceTypeId = Attribute.ContainsKey("ParticipantSourceTypeId") ? Convert.ToInt32(Attribute["ParticipantSourceTypeId"]) : 0;
                int PageIndex = Attribute.ContainsKey("PageIndex") ? Convert.ToInt32(Attribute["PageIndex"]) : 0;
                int visitFlag = Attribute.ContainsKey("flg") ? Convert.ToInt32(Attribute["flg"]) : 0;
                // The visit id is fixed at 0 and not taken from the body, so the query lists all
                // visits for the participant.
                long vId = 0;
                // The organisation comes from the session. The remaining filters come from the
                // body, in the order org, visit, source, type, page, flag.
                DataSet ds = await _examinationCommonDB.GetVisistsAll(SecuritySession.UserProfile.OrgId, vId, ParticipantSourceId, ParticipantSourceTypeId, PageIndex, visitFlag);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        ///When click next previous to enable or disable link
        /// </summary>
        /// <returns>Next Previous</returns>
        [HttpPost]
        public async Task<CommonDataOut> EnableDisableNextPrevious()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = Attribute.ContainsKey("ExaminationId") ? Convert.ToInt64(Attribute["ExaminationId"]) : 0;
                long EmployeeId = Attribute.ContainsKey("EmployeeId") ? Convert.ToInt64(Attribute["EmployeeId"]) : 0;
                // In this action "str" is optional and defaults to "". It is passed to the same
                // query as GetNextPreviousExamination, which instead requires it.
                string _str = Attribute.ContainsKey("str") ? Convert.ToString(Attribute["str"]) : string.Empty;
                int ParticipantSourceTypeId = Attribute.ContainsKey("ParticipantSourceTypeId") ? Convert.ToInt32(Attribute["ParticipantSourceTypeId"]) : 0;
                // The organisation comes from the session here, while GetNextPreviousExamination
                // takes it from the body. The same DB method serves both actions.
                DataSet ds = await _examinationCommonDB.GetNextPreviousExamination(ExaminationId, EmployeeId, _str, SecuritySession.UserProfile.OrgId, ParticipantSourceTypeId);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    // Unlike most actions, the failure branch still fills Data with the serialized
                    // data set. The client receives whatever came back, together with StatusCode
                    // 0.
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Getting read count for age proper cursor
        /// </summary>
        /// <returns>ReadCount</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetReadCount()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = Attribute.ContainsKey("ExaminationId") ? Convert.ToInt64(Attribute["ExaminationId"]) : 0;
                // The returned count decides the reply. 0 or below gives "No record found!!!", and
                // a positive count is sent back encrypted.
                int RdCnt = await _examinationCommonDB.GetReadCount(ExaminationId);
                if (RdCnt > 0)
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RdCnt));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// For OPD
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> ExaminationPrevious()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // The key here is "ExamId", not "ExaminationId". SetupId, Flag and ResFlag pass
                // through as given, each defaulting to 0.
                long ExamId = Attribute.ContainsKey("ExamId") ? Convert.ToInt64(Attribute["ExamId"]) : 0;
                int SetupId = Attribute.ContainsKey("SetupId") ? Convert.ToInt32(Attribute["SetupId"]) : 0;
                int Flag = Attribute.ContainsKey("Flag") ? Convert.ToInt32(Attribute["Flag"]) : 0;
                int ResFlag = Attribute.ContainsKey("ResFlag") ? Convert.ToInt32(Attribute["ResFlag"]) : 0;
                // The four values are passed in the order they were read. The success check
                // follows the Common.CheckDsIsNull pattern.
                DataSet ds = await _examinationCommonDB.ExaminationPrevious(ExamId, SetupId, Flag, ResFlag);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Checking diagnosis active or not
        /// </summary>
        /// <returns>isActive</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDiagnosisStatus()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>{};
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = Attribute.ContainsKey("ExaminationId") ? Convert.ToInt64(Attribute["ExaminationId"]) : 0;
                // Only the sign of the result matters: positive gives StatusCode 1 and anything
                // else gives 0. Data is not set in either case.
                var result = await _examinationCommonDB.GetDiagnosisStatus(ExaminationId);
                if (result > 0)
                {
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Getting exsisting examination details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationDetails()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string> { };
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = Attribute.ContainsKey("ExaminationId") ? Convert.ToInt64(Attribute["ExaminationId"]) : 0;
                // The examination id is the only argument, and the whole data set is returned only
                // on the CheckDsIsNull success branch.
                DataSet ds = await _examinationCommonDB.GetExaminationDetails(ExaminationId);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Auto Next checking
        /// </summary>
        /// <returns>processingId</returns>
        [HttpPost]
        public async Task<CommonDataOut> getProccessIdFromRound()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>{};
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                int SetupId = Attribute.ContainsKey("SetupId") ? Convert.ToInt32(Attribute["SetupId"]) : 0;
                // The returned value is sent back encrypted as the result.
                var result = await _examinationCommonDB.getProccessIdFromRound(SetupId);
                // The test is >= 0, so 0 counts as success here, unlike actions that need a
                // positive value. Only a negative value such as -1 gives "No record found!!!".
                if (result >= 0)
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// For doctor next previous features after filling out examination details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationDetailsByCode()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>{};
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // Like ExaminationPrevious, this reads "ExamId". It also adds a "Code" string, so
                // the lookup can target a record by code.
                long ExaminationId = Attribute.ContainsKey("ExamId") ? Convert.ToInt64(Attribute["ExamId"]) : 0;
                int SetupId = Attribute.ContainsKey("SetupId") ? Convert.ToInt32(Attribute["SetupId"]) : 0;
                int Flag = Attribute.ContainsKey("Flag") ? Convert.ToInt32(Attribute["Flag"]) : 0;
                int ResFlag = Attribute.ContainsKey("ResFlag") ? Convert.ToInt32(Attribute["ResFlag"]) : 0;
                string Code = Attribute.ContainsKey("Code") ? Convert.ToString(Attribute["Code"]) : string.Empty;
                DataSet ds = await _examinationCommonDB.GetExaminationDetailsByCode(ExaminationId, SetupId, Flag, ResFlag, Code);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// View Details bind
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> BindViewDetils()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>{};
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = Attribute.ContainsKey("ExaminationId") ? Convert.ToInt64(Attribute["ExaminationId"]) : 0;
                long ParticipantSourceId = Attribute.ContainsKey("ParticipantSourceId") ? Convert.ToInt64(Attribute["ParticipantSourceId"]) : 0;
                int ParticipantSourceTypeId = Attribute.ContainsKey("ParticipantSourceTypeId") ? Convert.ToInt32(Attribute["ParticipantSourceTypeId"]) : 0;
                int GenderId = Attribute.ContainsKey("GenderId") ? Convert.ToInt32(Attribute["GenderId"]) : 0;
                int Age = Attribute.ContainsKey("Age") ? Convert.ToInt32(Attribute["Age"]) : 0;
                // A FullView object carries the filter for the details query, combining body
                // values with session and fixed values.
                FullView objFullView = new FullView();
                objFullView.SourceId = ExaminationId;
                // The organisation comes from the session, and the examination id from the body
                // becomes SourceId.
                objFullView.OrgId = SecuritySession.UserProfile.OrgId;
                // The source type is fixed to the Examination document type, converted to a 64-bit
                // integer.
                objFullView.SourceTypeId = Convert.ToInt64(DocumentSourceTypeEnum.Examination);
                // The area is fixed to BioData, so this action returns only that area's details.
                // GetAreaPartcipantListAndFullView goes through all areas instead.
                objFullView.AreaId = (int)ExaminationIdEnum.BioData;
                objFullView.GenderId = GenderId;
                objFullView.Age = Age;
                objFullView.ParticipantSourceId = ParticipantSourceId;
                objFullView.ParticipantSourceTypeId = ParticipantSourceTypeId;
                DataSet ds = await _examinationCommonDB.BindViewDetils(objFullView);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Get vital details in full view
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetPatientVitalDetails()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>{};
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long RegId = Attribute.ContainsKey("RegId") ? Convert.ToInt64(Attribute["RegId"]) : 0;
                // The registration id from the body is paired with the session's organisation.
                DataSet ds = await _examinationCommonDB.GetPatientVitalDetails(RegId, SecuritySession.UserProfile.OrgId);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Binding doctor dropdown of patient
        /// </summary>
        /// <returns>DoctorList</returns>
        [HttpPost]
        public async Task<CommonDataOut> BindDoctorDropdownPatient()
        {
            CommonDataOut commonData = new CommonDataOut();
            try
            {
                // No body is read. The doctor list is scoped only by the store location in the
                // caller's session profile.
                DataSet ds = await _examinationCommonDB.BindDoctorDropdowns(SecuritySession.UserProfile.StoreLocationId);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Popup view details binds on this function based on examination id and main type
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> BindpopupViewLists()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string> { };
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = Attribute.ContainsKey("ExaminationId") ? Convert.ToInt64(Attribute["ExaminationId"]) : 0;
                long ParticipantSourceId = Attribute.ContainsKey("ParticipantSourceId") ? Convert.ToInt64(Attribute["ParticipantSourceId"]) : 0;
                int ParticipantSourceTypeId = Attribute.ContainsKey("ParticipantSourceTypeId") ? Convert.ToInt32(Attribute["ParticipantSourceTypeId"]) : 0;
                // The examination's main type uses the short key "mtyp". Only it and ExaminationId
                // reach the query below.
                int MainTypeId = Attribute.ContainsKey("mtyp") ? Convert.ToInt32(Attribute["mtyp"]) : 0;
                Examination obj = new Examination();
                // As in ViewGraphHistory, an id of 0 or a missing id skips the query and returns
                // an empty Examination as success.
                if (ExaminationId > 0)
                {
                    obj = await _examinationCommonDB.GetExaminationDetaile(ExaminationId, MainTypeId);
                }
                if (obj != null)
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Get hearing detail for hearing examination
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetHearingQuestionnaire()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>{};
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = Attribute.ContainsKey("ExaminationId") ? Convert.ToInt64(Attribute["ExaminationId"]) : 0;
                // Only the examination id is passed. The returned data set holds the saved
                // questionnaire, if there is one.
                DataSet ds = await _examinationCommonDB.GetHearingQuestionnaireDS(ExaminationId);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Getting xml based on changed dropdwon
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> TypeDropDownListChange()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>{};
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // The type id decides the branch. Missing means 0, which goes to the dynamic-list
                // branch.
                int TypeId = Attribute.ContainsKey("TypeId") ? Convert.ToInt32(Attribute["TypeId"]) : 0;
                List<CommonIDTitle<string, string>> ResultList = new List<CommonIDTitle<string, string>>();
                // Types 1 and 3 get StatusCode 0 with the message "Its contain static data" and no
                // Data, so no lookup is made for them.
                if (TypeId == 1 || TypeId == 3)
                {
                    commonData.StatusCode = 0; //for hideing coloumn
                    commonData.StatusMessage = "Its contain static data";
                }
                else
                {
                    // Builds the condition text from the session org; for OrgId 7 it is
                    // "ParameterValueTypeId = 1 AND OrgId =7". IncludeId is 0, order ascending,
                    // and ShowAll false, so no "all" default text is requested.
                    List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> listitems = await LoadDropDownListValues("sOrderEntry.vExtTestParameterMaster", "Id", "Title", "ParameterValueTypeId = 1 AND OrgId =" + SecuritySession.UserProfile.OrgId, 0, LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.Asc, false);
                    // Each SelectListItem is copied into a CommonIDTitle, with Value becoming Id
                    // and Text becoming Title, keeping the order returned by the lookup.
                    foreach (var item in listitems)
                    {
                        CommonIDTitle<string, string> commonIDTitle = new CommonIDTitle<string, string>();
                        commonIDTitle.Id = item.Value;
                        commonIDTitle.Title = item.Text;
                        ResultList.Add(commonIDTitle);
                    }
                    // An empty list gives StatusCode 0 with "No record found!!!". Otherwise the
                    // Id/Title pairs are sent back encrypted.
                    if (ResultList.Count > 0)
                    {
                        commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultList));
                        commonData.StatusCode = 1;
                        commonData.StatusMessage = "Success";
                    }
                    else
                    {
                        commonData.StatusCode = 0;
                        commonData.StatusMessage = "No record found!!!";
                    }
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Packs its arguments one-to-one into a LoadDropDown descriptor and returns
        /// CommonFunction's list unchanged. The commonFunction property builds a new CommonFunction
        /// for the call.
        /// </summary>
        private async Task<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> LoadDropDownListValues(string TableName, string KeyFieldName, string FieldName, string Condition, int IncludeId, LordeFen.Core.Framework.BaseFrameworkBE.SortOrder SortOrderObj, Boolean ShowAll)
        {
            LoadDropDown _dropDown = new LoadDropDown();
            _dropDown.TableName = TableName;
            _dropDown.KeyFieldName = KeyFieldName;
            _dropDown.FieldName = FieldName;
            _dropDown.Condition = Condition;
            _dropDown.IncludeId = IncludeId;
            _dropDown.SortOrderObject = SortOrderObj;
            _dropDown.DisplayDefaultTextAsAll = ShowAll;

            List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> lstTAX;

            // Each call goes through a new CommonFunction on the request's connection string.
            var result = await commonFunction.LoadDropDownList(_dropDown);
            lstTAX = result;		
            return lstTAX;
        }
        
        /// <summary>
        /// Binding dropdowns and ishihara chart image
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> IshiharaPageLoadActivities()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>();
            List<IshiharaChartMaster> IshiharaChartList = new List<IshiharaChartMaster>();
            List<IshiharaChartMaster> resultLists = new List<IshiharaChartMaster>();
            try
            {
                // Becomes the reply shape {"Result":[...],"IsExisting":true|false}, which tells
                // the client whether saved chart results were found.
                Dictionary<string, dynamic> keyValues = new Dictionary<string, dynamic>();
                
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                long SourceId = Attribute.ContainsKey("SourceId") ? Convert.ToInt64(Attribute["SourceId"]) : 0;
                // Convert.ToBoolean accepts "true" or "false" in any letter case. Any other text
                // throws FormatException and ends in "Please try again".
                bool IsSelectedIshiharaChar = (Attribute.ContainsKey("IsSelectedIshiharaChart") ? Convert.ToBoolean(Attribute["IsSelectedIshiharaChart"]) : false);
                // This first fetch only decides which branch runs; its own list is not sent back.
                IshiharaChartList = await _examinationCommonDB.GetIshiharaChartResult(SourceId);
                // When the client asks for selected plates only, entries whose IsSelected is false
                // are dropped before deciding whether saved results exist.
                if (IsSelectedIshiharaChar && IshiharaChartList != null && IshiharaChartList.Count > 0)
                    IshiharaChartList = IshiharaChartList.FindAll(item => item.IsSelected == true);
                // If saved results exist, they are returned with IsExisting true. Otherwise the
                // chart master list is returned with IsExisting false.
                if (IshiharaChartList != null && IshiharaChartList.Count > 0)
                {
                    // The helper queries and filters again, so this branch makes a second round
                    // trip for the same data.
                    resultLists = await GetIshiraChartResult(SourceId, IsSelectedIshiharaChar);
                    keyValues.Add("Result", resultLists);
                    keyValues.Add("IsExisting", true);
                }
                else
                {
                    resultLists = await GetishiharaCharttList(SourceId);
                    keyValues.Add("Result", resultLists);
                    keyValues.Add("IsExisting", false);
                }
                // The check uses resultLists, the list that is actually sent, not the list fetched
                // first.
                if (resultLists != null && resultLists.Count > 0)
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(keyValues));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Binding plate and test value
        /// </summary>
        /// <returns>IshiharaChartMasterList</returns>
        private async Task<List<IshiharaChartMaster>> GetishiharaCharttList(long sourceId)
        {
            // Starts empty, so if the DB call throws, the helper returns an empty list rather than
            // failing. A null from the DB is returned as null.
            List<IshiharaChartMaster> IshiharaChartMasterList = new List<IshiharaChartMaster>();
            try
            {
                // Errors are logged and swallowed here, inside the helper. A DB failure therefore
                // reaches IshiharaPageLoadActivities as "No record found!!!", and
                // GetIshiharaChartMaster as "Success" with an empty list.
                IshiharaChartMasterList = await _examinationCommonDB.GetIshiharaChartMaster(sourceId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return IshiharaChartMasterList;
        }
        
        /// <summary>
        /// Function for getting value and plate image for ishihara chart
        /// </summary>
        /// <returns>IshiharaChartMasterList</returns>
        private async Task<List<IshiharaChartMaster>> GetIshiraChartResult(long SourceId, bool IsSelectedIshiharaChart)
        {
            // Like GetishiharaCharttList, this helper catches its own exceptions. On failure it
            // returns the empty list created here.
            List<IshiharaChartMaster> IshiharaChartList = new List<IshiharaChartMaster>();
            try
            {
                IshiharaChartList = await _examinationCommonDB.GetIshiharaChartResult(SourceId);
                // The same selected-only filter as in IshiharaPageLoadActivities, applied to a
                // fresh copy of the saved results.
                if (IsSelectedIshiharaChart && IshiharaChartList != null && IshiharaChartList.Count > 0)
                    IshiharaChartList = IshiharaChartList.FindAll(item => item.IsSelected == true);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return IshiharaChartList;
        }
        
        /// <summary>
        /// For getting the ishihara result value before saving ishihara chart
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetIshiraChartQuickResult()
        {
            try
            {
                Dictionary<string, dynamic> Attribute;
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(body);
                }
                // Both values default to 0 when missing. Non-numeric text throws FormatException,
                // which ends in "Please try again".
                int Answer = Convert.ToInt32(Attribute.ContainsKey("Answer") ? Convert.ToInt32(Attribute["Answer"]) : 0);
                int ChartNoattr = Convert.ToInt32(Attribute.ContainsKey("ChartNo") ? Convert.ToInt32(Attribute["ChartNo"]) : 0);
                int ResultCode = 0;
                // The answer and the chart number go to the DB, which computes the result code.
                // Nothing is saved by this action.
                ResultCode = await _examinationCommonDB.GetIshiraChartQuickResult(Answer, ChartNoattr);
                // StatusCode 1 and "Success" are returned whatever code comes back. The code
                // itself is in Data.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = 1,
                    StatusMessage = "Success",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Getting total ishihara chart result as table post
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetIshiraChartResult()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>();
            List<IshiharaChartMaster> resultLists = new List<IshiharaChartMaster>();
            try
            {
                Dictionary<string, dynamic> Attributes = new Dictionary<string, dynamic>();
                
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }

                // Only the source id is optional. "IsSelectedIshiharaChart" is read with the
                // indexer two lines below.
                long SourceId = Attribute.ContainsKey("SourceId") ? Convert.ToInt64(Attribute["SourceId"]) : 0;
                resultLists = await _examinationCommonDB.GetIshiharaChartResult(SourceId);
                // Read only after the query has run, so a missing key throws KeyNotFoundException
                // after the database round trip.
                bool IsSelectedIshiharaChart = Convert.ToBoolean(Attribute["IsSelectedIshiharaChart"]);
                if (IsSelectedIshiharaChart && resultLists != null && resultLists.Count > 0)
                {
                    resultLists = resultLists.FindAll(item => item.IsSelected == true);
                }
                // StatusCode is 1 whether or not rows came back, and only the message reflects the
                // count. A null list throws at Count and ends in "Please try again".
                commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultLists));
                commonData.StatusCode = 1; 
                commonData.StatusMessage=resultLists.Count > 0 ? "Success" : "No record found!!!";
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// For Saving ishihara chart details
        /// </summary>
        /// <returns>StatusCode</returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveIshiharaChart()
        {
            CommonDataOut objData = new CommonDataOut();
            IshiharaChartMaster requestParametersInObj = new IshiharaChartMaster();
            try
            {
                string _XML = "";
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _XML = body;
                }
                // The whole body becomes the chart object to save.
                requestParametersInObj = JsonConvert.DeserializeObject<IshiharaChartMaster>(_XML);
                long StatusCode = 0;
                // The organisation is taken from the session and passed next to the chart object,
                // rather than from the body.
                StatusCode = await _examinationCommonDB.CreateIshiharaChart(requestParametersInObj, SecuritySession.UserProfile.OrgId);
                // A positive status is treated as success and reported as "Saved Successfully".
                // Otherwise the reply is "Error on saving!!!".
                if (StatusCode > 0)
                {
                    objData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StatusCode));
                    objData.StatusCode = 1;
                    objData.StatusMessage = "Saved Successfully";
                }
                else
                {
                    objData.StatusCode = 0;
                    objData.StatusMessage = "Error on saving!!!";
                }
                return objData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// For getting saved ishihara chart details
        /// </summary>
        /// <returns>IshiharaChartMaster</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetIshiharaChartMaster()
        {
            CommonDataOut objData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>{};
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long SourceId = Attribute.ContainsKey("SourceId") ? Convert.ToInt64(Attribute["SourceId"]) : 0;
                // Goes through the helper that swallows its own exceptions, so a DB failure here
                // shows up as an empty list rather than a failure reply.
                List<IshiharaChartMaster> result = await GetishiharaCharttList(SourceId);
                objData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
                objData.StatusCode = 1;
                // StatusCode is 1 in both cases. Only a null list changes the message, and an
                // empty list still reports "Success".
                objData.StatusMessage = result != null ? "Success" : "No record found!!!";
                return objData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// For deleting saved ishihara chart details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteIshiharaChartMaster()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string> { };
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long SourceId = Attribute.ContainsKey("SourceId") ? Convert.ToInt64(Attribute["SourceId"]) : 0;
                // The source id selects the saved chart results to delete. Missing means 0.
                long ResultCode = await _examinationCommonDB.DeleteIshiharaChartMaster(SourceId);
                commonData.StatusCode = 1;
                commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode));
                // StatusCode is 1 whatever the result. The message says "Deleted Successfully"
                // only when ResultCode is exactly 1, so both 0 and 2 give "Error on deletion!!!".
                commonData.StatusMessage = ResultCode == 1 ? "Deleted Successfully" : "Error on deletion!!!";
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Employee accident log (Create) Old PHase 1 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateAccidentLog()
        {
            try
            {
                long ResultCode = 0;
                AccidentLog _objShared;
                string _XML = "";
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _XML = body;
                }
                // The whole body becomes an AccidentLog, which is passed on unchanged.
                _objShared = JsonConvert.DeserializeObject<AccidentLog>(_XML);
                // A positive result counts as success, and the raw result is placed in Data in
                // both cases.
                var _result = await _examinationCommonDB.CreateAccidentLog(_objShared);
                ResultCode = _result;
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// API for Getting search list data in OPD- Search
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetOPDSearchListData()
        {
            Dictionary<string, dynamic> _parameters;
            Examination requestParametersInObj;
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    // The same body text is deserialized twice: once as a dictionary for the
                    // fdate, tdate and pi keys, and once as an Examination for the filter
                    // properties.
                    _parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(body);
                    // Properties of Examination whose names match body keys are filled. Keys that
                    // match no property, such as "pi", are left to the dictionary.
                    requestParametersInObj = JsonConvert.DeserializeObject<Examination>(body);
                }
                string fromDate = _parameters.ContainsKey("fdate") ? Convert.ToString(_parameters["fdate"]) : string.Empty;
                string toDate = _parameters.ContainsKey("tdate") ? Convert.ToString(_parameters["tdate"]) : string.Empty;
                int pageindex = _parameters.ContainsKey("pi") ? Convert.ToInt32(_parameters["pi"]) : 0;
                // The date range is passed as raw strings and the page index as an integer, next
                // to the Examination filter.
                DataSet ds = await _examinationCommonDB.GetOPDSearchList(requestParametersInObj, fromDate, toDate, pageindex);
                // Only the first table's row count decides the status. A data set without tables
                // throws and ends in "Please try again".
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
       
        /// <summary>
        /// API for Getting search list data in OPD- Search - History
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ActionName("GetOPDSearchHistoryList")]
        public async Task<CommonDataOut> GetOPDSearchHistoryListData()
        {
            // This action is reached at the route segment GetOPDSearchHistoryList, set by its
            // ActionName, not at the method name.
            Dictionary<string, dynamic> _parameters;
            Examination requestParametersInObj;
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _parameters = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(body);
                    requestParametersInObj = JsonConvert.DeserializeObject<Examination>(body);
                }
                string fromDate = _parameters.ContainsKey("fdate") ? Convert.ToString(_parameters["fdate"]) : string.Empty;
                string toDate = _parameters.ContainsKey("tdate") ? Convert.ToString(_parameters["tdate"]) : string.Empty;
                int pageindex = _parameters.ContainsKey("pi") ? Convert.ToInt32(_parameters["pi"]) : 0;
                // It takes the same arguments as GetOPDSearchListData but calls the history query.
                DataSet ds = await _examinationCommonDB.GetOPDSearchHistoryList(requestParametersInObj, fromDate, toDate, pageindex);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// For Binding Exsisting Examination Details =ExaminationId
        /// Retrieves the Examination object instead of a dataset.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationDetail()
        {
            Examination objData = null;
            Dictionary<string, string> Attributes = new Dictionary<string, string> { };
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0;
                // The body key is spelled "MainTyepId", and a client that sends "MainTypeId" gets
                // main type 0.
                int MainTypeId = Attributes.ContainsKey("MainTyepId") ? Convert.ToInt32(Attributes["MainTyepId"]) : 0;
                // Unlike BindpopupViewLists, the query runs even when the examination id is 0.
                objData = await _examinationCommonDB.GetExaminationDetaile(ExaminationId, MainTypeId);
                // StatusCode is 1 even when nothing was found, and only the message tells the
                // cases apart.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objData)),
                    StatusCode = 1,
                    StatusMessage = objData != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
       
        /// <summary>
        /// API for Getting Participant area List and Full view details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAreaPartcipantListAndFullView()
        {
            Dictionary<string, string> Attributes = new Dictionary<string, string>();
            List<ExaminationAreaEntity> ExaminationData;
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // The examination filter is assembled from body values, each defaulting to 0 when
                // missing.
                Examination examinationObj = new Examination();
                examinationObj.ExaminationId = (Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0);
                examinationObj.ParticipantSourceId = (Attributes.ContainsKey("ParticipantSourceId") ? Convert.ToInt64(Attributes["ParticipantSourceId"]) : 0);
                examinationObj.ParticipantSourceTypeId = (Attributes.ContainsKey("ParticipantSourceTypeId") ? Convert.ToInt32(Attributes["ParticipantSourceTypeId"]) : 0);
                examinationObj.Age = (Attributes.ContainsKey("Age") ? Convert.ToInt32(Attributes["Age"]) : 0);
                examinationObj.GenderId = (Attributes.ContainsKey("GenderId") ? Convert.ToInt32(Attributes["GenderId"]) : 0);
                examinationObj.MainTypeId = (Attributes.ContainsKey("MainTypeId") ? Convert.ToInt32(Attributes["MainTypeId"]) : 0);
                examinationObj.SetupId = (Attributes.ContainsKey("SetupId") ? Convert.ToInt32(Attributes["SetupId"]) : 0);
                // The organisation comes from the session, and the criteria group is fixed at 0.
                examinationObj.OrgId = SecuritySession.UserProfile.OrgId;
                examinationObj.CriteriaGroupId = 0;
                // The user configuration value "Examination.IsAreaExposurewise" is passed to the
                // area query as its third argument, next to a fixed true.
                ExaminationData = await _examinationCommonDB.GetAreaPartcipantList(examinationObj, true, ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaExposurewise"));
                // For each returned area, its full-view details are fetched one after another and
                // attached to that area. One examination with four areas makes four extra queries
                // in sequence. A null list throws here and ends in "Please try again".
                foreach (ExaminationAreaEntity objExamData in ExaminationData)
                {
                    FullView objFullView = new FullView();
                    objFullView.SourceId = examinationObj.ExaminationId;
                    objFullView.OrgId = SecuritySession.UserProfile.OrgId;
                    objFullView.SourceTypeId = Convert.ToInt64(DocumentSourceTypeEnum.Examination);
                    // The area id is read through a cast to ExaminationArea. An element of another
                    // runtime type throws InvalidCastException and ends the whole action in
                    // failure.
                    objFullView.AreaId = ((ExaminationArea)objExamData).AreaId;
                    objFullView.GenderId = examinationObj.GenderId;
                    objFullView.Age = examinationObj.Age;
                    objFullView.ParticipantSourceId = examinationObj.ParticipantSourceId;
                    objFullView.ParticipantSourceTypeId = examinationObj.ParticipantSourceTypeId;
                    // The details are stored in the area object, so the reply nests each area's
                    // FullViewList inside it.
                    objExamData.FullViewList = await _examinationCommonDB.GetFullViewDetails(objFullView);
                }
                // Status reflects only whether any areas came back, not whether their detail lists
                // have entries.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationData)),
                    StatusCode = ExaminationData != null && ExaminationData.Count > 0 ? 1 : 0,
                    StatusMessage = ExaminationData != null && ExaminationData.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// API for Getting Participant area List and Full view archieve details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetArchieveAreaPartcipantListAndFullView()
        {
            Dictionary<string, string> Attributes = new Dictionary<string, string>();
            List<ExaminationAreaEntity> ExaminationData;
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // Builds the same filter as GetAreaPartcipantListAndFullView. The only differences
                // are the archive queries used below.
                Examination examinationObj = new Examination();
                examinationObj.ExaminationId = (Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0);
                examinationObj.ParticipantSourceId = (Attributes.ContainsKey("ParticipantSourceId") ? Convert.ToInt64(Attributes["ParticipantSourceId"]) : 0);
                examinationObj.ParticipantSourceTypeId = (Attributes.ContainsKey("ParticipantSourceTypeId") ? Convert.ToInt32(Attributes["ParticipantSourceTypeId"]) : 0);
                examinationObj.Age = (Attributes.ContainsKey("Age") ? Convert.ToInt32(Attributes["Age"]) : 0);
                examinationObj.GenderId = (Attributes.ContainsKey("GenderId") ? Convert.ToInt32(Attributes["GenderId"]) : 0);
                examinationObj.MainTypeId = (Attributes.ContainsKey("MainTypeId") ? Convert.ToInt32(Attributes["MainTypeId"]) : 0);
                examinationObj.SetupId = (Attributes.ContainsKey("SetupId") ? Convert.ToInt32(Attributes["SetupId"]) : 0);
                examinationObj.OrgId = SecuritySession.UserProfile.OrgId;
                examinationObj.CriteriaGroupId = 0;
                // The archive area query gets the same configuration value and the same fixed true
                // flag as the non-archive version.
                ExaminationData = await _examinationCommonDB.GetArchiveAreaPartcipantList(examinationObj, true, ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaExposurewise"));
                foreach (ExaminationAreaEntity objExamData in ExaminationData)
                {
                    FullView objFullView = new FullView();
                    objFullView.SourceId = examinationObj.ExaminationId;
                    objFullView.OrgId = SecuritySession.UserProfile.OrgId;
                    objFullView.SourceTypeId = Convert.ToInt64(DocumentSourceTypeEnum.Examination);
                    objFullView.AreaId = ((ExaminationArea)objExamData).AreaId;
                    objFullView.GenderId = examinationObj.GenderId;
                    objFullView.Age = examinationObj.Age;
                    objFullView.ParticipantSourceId = examinationObj.ParticipantSourceId;
                    objFullView.ParticipantSourceTypeId = examinationObj.ParticipantSourceTypeId;
                    // Each area's details come from the archive full-view query, fetched in
                    // sequence per area.
                    objExamData.FullViewList = await _examinationCommonDB.GetFullViewArchieveDetails(objFullView);
                }
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ExaminationData)),
                    StatusCode = ExaminationData != null && ExaminationData.Count > 0 ? 1 : 0,
                    StatusMessage = ExaminationData != null && ExaminationData.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// API to get Full view details
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetFullViewGet()
        {
            try
            {
                List<FullView> fullViewList, fullViewListResult;
                string _requestParameter;
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _requestParameter = body;
                }
                // The body must be a JSON array of FullView objects. The whole list is passed to
                // the list overload of GetFullViewDetails in one call.
                fullViewListResult = JsonConvert.DeserializeObject<List<FullView>>(_requestParameter);
                fullViewList = await _examinationCommonDB.GetFullViewDetails(fullViewListResult);
                // A null or empty list gives StatusCode 0 with "No record found!!!".
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(fullViewList)),
                    StatusCode = fullViewList != null && fullViewList.Count > 0 ? 1 : 0,
                    StatusMessage = fullViewList != null && fullViewList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// API for Creating Participant Area
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateParticipantArea()
        {
            Dictionary<string, string> Attributes = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attributes = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = Attributes.ContainsKey("ExaminationId") ? Convert.ToInt64(Attributes["ExaminationId"]) : 0;
                int SourceTypeId = Attributes.ContainsKey("SourceTypeId") ? Convert.ToInt32(Attributes["SourceTypeId"]) : 0;
                // Unlike most actions, the organisation comes from the body. A missing key passes
                // 0.
                int OrgId = Attributes.ContainsKey("OrgId") ? Convert.ToInt32(Attributes["OrgId"]) : 0;
                // "str" is read with the indexer, so it is required. A missing key throws
                // KeyNotFoundException.
                string _str = Attributes["str"];
                // Single quotes become double quotes, then every backslash is removed. For example
                // {'a':'x\y'} becomes {"a":"xy"}.
                _str = _str.Replace("'", "\"");
                _str = _str.Replace("\\", "");
                // The call's return value is not examined, and the reply below reports success
                // once the call returns.
                _examinationCommonDB.CreateGeneralTemplateExamination(ExaminationId, SourceTypeId, OrgId, _str);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("Success")),
                    StatusCode = 1,
                    StatusMessage = "Success",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// API for BindAudiometryDatas
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ActionName("BindAudiometryDatas")]
        public async Task<CommonDataOut> BindAudiometryDatas()
        {
            Dictionary<string, string> _parameter = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _parameter = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // Examination, organisation and the "flg" bind flag all come from the body and
                // each default to 0.
                long ExaminationId = _parameter.ContainsKey("ExaminationId") ? Convert.ToInt64(_parameter["ExaminationId"]) : 0;
                int orgId = _parameter.ContainsKey("OrgId") ? Convert.ToInt32(_parameter["OrgId"]) : 0;
                int bindFlag = _parameter.ContainsKey("flg") ? Convert.ToInt32(_parameter["flg"]) : 0;
                DataSet ds = await _examinationCommonDB.BindAudiometryDatas(ExaminationId, orgId, bindFlag);
                // Only the first table's row count decides the status, as in the other DataSet
                // actions that use Tables[0].
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// API for Bind DropDowns in Examination new
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ActionName("BindDropDownsExaminationN")]
        public async Task<CommonDataOut> BindDropDownsExaminationN()
        {
            Dictionary<string, string> _parameter = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _parameter = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long UserId = _parameter.ContainsKey("UserId") ? Convert.ToInt64(_parameter["UserId"]) : 0;
                int StoreLocationId = _parameter.ContainsKey("StoreLocationId") ? Convert.ToInt32(_parameter["StoreLocationId"]) : 0;
                // The organisation key here is lower-case "orgid". Because lookups are
                // case-sensitive, "OrgId" would yield 0.
                int OrgId = _parameter.ContainsKey("orgid") ? Convert.ToInt32(_parameter["orgid"]) : 0;
                // Arguments are passed as organisation, user, store location, which is not the
                // order they were read in.
                DataSet ds = await _examinationCommonDB.BindDropDownsExaminationN(OrgId, UserId, StoreLocationId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// API for Fetching value in get next previous medical examination full view based on Currentid,nextorpreviosuflag,participantsource type
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ActionName("GetNextPreviousExamination")]
        public async Task<CommonDataOut> GetNextPreviousExamination()
        {
            Dictionary<string, string> _parameter = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _parameter = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long Id = _parameter.ContainsKey("ExaminationId") ? Convert.ToInt64(_parameter["ExaminationId"]) : 0;
                long empId = _parameter.ContainsKey("EmployeeId") ? Convert.ToInt64(_parameter["EmployeeId"]) : 0;
                int participantSourceTypeId = _parameter.ContainsKey("ParticipantSourceTypeId") ? Convert.ToInt32(_parameter["ParticipantSourceTypeId"]) : 0;
                // The organisation comes from the body, whereas EnableDisableNextPrevious passes
                // the session's organisation to the same query.
                int orgId = _parameter.ContainsKey("OrgId") ? Convert.ToInt32(_parameter["OrgId"]) : 0;
                // "str" is required here. A missing key throws KeyNotFoundException and the reply
                // is "Please try again".
                string _str = _parameter["str"];
                DataSet ds = await _examinationCommonDB.GetNextPreviousExamination(Id, empId, _str, orgId, participantSourceTypeId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// API for SaveAudiometry Detail R
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ActionName("SaveAudiometryDetailR")]
        public async Task<CommonDataOut> SaveAudiometryDetailR()
        {
            Dictionary<string, string> _parameter = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _parameter = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = _parameter.ContainsKey("ExaminationId") ? Convert.ToInt64(_parameter["ExaminationId"]) : 0;
                long AudioId = _parameter.ContainsKey("AudioId") ? Convert.ToInt64(_parameter["AudioId"]) : 0;
                int orgId = _parameter.ContainsKey("OrgId") ? Convert.ToInt32(_parameter["OrgId"]) : 0;
                // The "str" payload is required, so a missing key fails before any save is
                // attempted.
                string _str = _parameter["str"];
                // Fixed at 1, so the reply reports success whenever the save call returns without
                // throwing.
                int result = 1;
                _examinationCommonDB.SaveAudiometryDetailR(ExaminationId, AudioId, _str, orgId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// API for Save Audiometry Detail
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ActionName("SaveAudiometryDetail")]
        public async Task<CommonDataOut> SaveAudiometryDetail()
        {
            Dictionary<string, string> _parameter = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _parameter = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = _parameter.ContainsKey("ExaminationId") ? Convert.ToInt64(_parameter["ExaminationId"]) : 0;
                long AudioId = _parameter.ContainsKey("AudioId") ? Convert.ToInt64(_parameter["AudioId"]) : 0;
                int orgId = _parameter.ContainsKey("OrgId") ? Convert.ToInt32(_parameter["OrgId"]) : 0;
                // Takes the same inputs as SaveAudiometryDetailR. Only the DB method called
                // differs.
                string _str = _parameter["str"];
                // Like SaveAudiometryDetailR, the reported result is fixed at 1 and not taken from
                // the save.
                int result = 1;
                _examinationCommonDB.SaveAudiometryDetail(ExaminationId, AudioId, _str, orgId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// API for Save Audiometry
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ActionName("SaveAudiometry")]
        public async Task<CommonDataOut> SaveAudiometry()
        {
            try
            {
                Auditory _auditory;
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    // The whole body becomes an Auditory object, which is passed on unchanged.
                    _auditory = JsonConvert.DeserializeObject<Auditory>(body);
                }
                int ResultCode = 1;
                // The save is awaited, but its return value, if any, is not used. ResultCode stays
                // 1.
                await _examinationCommonDB.SaveAudiometry(_auditory);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// API for Getting Pulmonary details -- PFT
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetPulmonaryResults()
        {
            Dictionary<string, string> _parameter = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _parameter = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ExaminationId = _parameter.ContainsKey("ExaminationId") ? Convert.ToInt64(_parameter["ExaminationId"]) : 0;
                DataSet _resultDataSet;
                // The examination id is the only argument. The status depends on the first table's
                // rows.
                _resultDataSet = await _examinationCommonDB.GetPulmonaryResults(ExaminationId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_resultDataSet)),
                    StatusCode = _resultDataSet.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = _resultDataSet.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// API for Getting Pulmonary Predicting Detail
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetPulmonaryPredictingDetail()
        {
            Dictionary<string, string> _parameter = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    _parameter = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                // Age, height and gender are read as integers. A decimal height such as "170.5"
                // makes Convert.ToInt32 throw FormatException, and missing values become 0.
                int Age = _parameter.ContainsKey("Age") ? Convert.ToInt32(_parameter["Age"]) : 0;
                int Height = _parameter.ContainsKey("Height") ? Convert.ToInt32(_parameter["Height"]) : 0;
                int GenderId = _parameter.ContainsKey("GenderId") ? Convert.ToInt32(_parameter["GenderId"]) : 0;
                Pulmonary PulmonaryResult;
                // The call order is height, age, gender, which differs from the order the values
                // were read in.
                PulmonaryResult = await _examinationCommonDB.GetPulmonaryPredictingDetail(Height, Age, GenderId);
                // StatusCode 1 is returned whatever came back, including a null Pulmonary.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PulmonaryResult)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// API for getting examination parameters from Master
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationParameterList()
        {
            try
            {
                DataSet TestParameter;
                // Scoped to the session's organisation. No body is read.
                TestParameter = await _examinationCommonDB.GetExaminationParameterList(SecuritySession.UserProfile.OrgId);
                // StatusCode 1 is returned without looking at the data set's contents.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TestParameter)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// API for getting examination parameters range from Master
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetExaminationParameterDetailRange()
        {
            try
            {
                DataSet TestParameter;
                // Also scoped to the session's organisation. Unlike the parameter list, the status
                // here depends on the first table's row count.
                TestParameter = await _examinationCommonDB.GetExaminationParameterDetailRange(SecuritySession.UserProfile.OrgId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TestParameter)),
                    StatusCode = TestParameter.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = TestParameter.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
       
        /// <summary>
        /// API used in Internal auditory to fetch the Designation details based upon the input
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DesignationNameDropDown()
        {
            try
            {
                string _requestParameter;
                using (var reader = new StreamReader(Request.Body))
                {
                    // The body text is read whole and deserialized into a typed request, not a
                    // dictionary.
                    _requestParameter = await reader.ReadToEndAsync();
                }
                DesignationRequest objDesignation = JsonConvert.DeserializeObject<DesignationRequest>(_requestParameter);
                // A body of JSON null gives a null request. It is answered directly with "Invalid
                // request data" and StatusCode 0, without reaching the catch.
                if (objDesignation == null)
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "Invalid request data" };
                }
                // The designation name value, organisation and location all come from the request
                // object, not the session.
                DataSet ds = await _examinationCommonDB.DesignationNameDropDown(
                    objDesignation.DesignationNameValue,
                    objDesignation.OrgId,
                    objDesignation.LocationId
                );
                var _data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                // StatusCode 1 is returned whatever the data set holds.
                return new CommonDataOut() { StatusCode = 1, StatusMessage = "Success", Data = _data };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        
        /// <summary>
        /// Will Bind the archived visits list for this employee,Based on emp id
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> BindVisitsALLArchive()
        {
            CommonDataOut commonData = new CommonDataOut();
            Dictionary<string, string> Attribute = new Dictionary<string, string>();
            try
            {
                using (var reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    Attribute = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
                }
                long ParticipantSourceId = Attribute.ContainsKey("ParticipantSourceId") ? Convert.ToInt64(Attribute["ParticipantSourceId"]) : 0;
                int ParticipantSourceTypeId = Attribute.ContainsKey("ParticipantSourceTypeId") ? Convert.ToInt32(Attribute["ParticipantSourceTypeId"]) : 0;
                int PageIndex = Attribute.ContainsKey("PageIndex") ? Convert.ToInt32(Attribute["PageIndex"]) : 0;
                int visitFlag = Attribute.ContainsKey("flg") ? Convert.ToInt32(Attribute["flg"]) : 0;
                // As in BindVisitsALL, the visit id is fixed at 0 and the other filters come from
                // the body.
                long vId = 0;
                // The archive visits query gets the same arguments as GetVisistsAll, with the
                // organisation from the session.
                DataSet ds = await _examinationCommonDB.GetVisistsAllArchive(SecuritySession.UserProfile.OrgId, vId, ParticipantSourceId, ParticipantSourceTypeId, PageIndex, visitFlag);
                if (Common.CheckDsIsNull(ds))
                {
                    commonData.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonData.StatusCode = 1;
                    commonData.StatusMessage = "Success";
                }
                else
                {
                    commonData.StatusCode = 0;
                    commonData.StatusMessage = "No record found!!!";
                }
                return commonData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
