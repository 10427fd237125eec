/*
 * Exposes examination and audiometry endpoints that read the request body as JSON, call
 * ExaminationDiagnosisDB or CommonController against an organisation-specific connection string,
 * and wrap the outcome in a CommonDataOut. The connection string is chosen once in the
 * constructor, from the session user's OrgId or else the OrgId request header. Each data-access
 * object is then created fresh from that string every time its property is read. Most actions
 * serialize their result to JSON and pass it through EncryptAPIData_unicode, setting StatusCode 1
 * when something came back and 0 otherwise, while any exception is logged through Serilog and
 * becomes StatusCode 0 with no Data. The Excel import action instead saves an uploaded workbook,
 * checks its first table against a fixed audiometry column layout, and returns the rows
 * unencrypted, with -1 on every failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using static LordeFen.Core.Common.Common;
using Newtonsoft.Json;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using Examination = LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE.Examination;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions resolve to api/v{version}/ExaminationDiagnosis/{action name}, for example
    /// api/v1/ExaminationDiagnosis/LoadSettings. Every action here is POST-only, needs a Bearer
    /// token, and carries the DecryptAPIRequest attribute applied at class level.
    /// </summary>
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    public class ExaminationDiagnosisController : ControllerBase
    {
        /// <summary>
        /// Connection settings for the caller's organisation. Every ExaminationDiagnosisDB,
        /// CommonController and Common instance in this class is built from this one value, so it
        /// fixes which database each request reaches.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// _hostingEnvironment and env receive the same injected instance: _hostingEnvironment
        /// supplies WebRootPath for uploads, and env is handed to CommonController.
        /// </summary>
        private readonly IWebHostEnvironment _hostingEnvironment;
        private readonly IConfiguration _Configuration;
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Kept so that CommonController can be built with the same request context as this
        /// controller.
        /// </summary>
        private IHttpContextAccessor httpContextAccessor;
        public ExaminationDiagnosisController(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, Microsoft.Extensions.Options.IOptions<AppSettings> _appSettingsProperties, Microsoft.AspNetCore.Hosting.IWebHostEnvironment hostingEnvironment, IConfiguration configuration)
        {
            _Configuration = configuration;
            // The session profile's OrgId wins, and the OrgId header is parsed only when
            // UserProfile is null. A request with no session and no numeric OrgId header makes
            // int.Parse throw here, outside any action's try block.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse((string)context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            env = hostingEnvironment;
            httpContextAccessor = context;
            _hostingEnvironment = hostingEnvironment;
        }

        /// <summary>
        /// Each read constructs a new ExaminationDiagnosisDB, so no client state is shared between
        /// calls, even within one action.
        /// </summary>
        private ExaminationDiagnosisDB ExaminationDiagnosisClient
        {
            get { return (new ExaminationDiagnosisDB(strConnectionString)); }
        }

        private Pages.Pages.StaticDataHelper staticDataHelper
        {
            get { return (new Pages.Pages.StaticDataHelper()); }
        }

        /// <summary>
        /// Also rebuilt on every access, passing through the organisation connection string, the
        /// accessor, the configuration and the environment.
        /// </summary>
        public CommonController _commonController => new CommonController(strConnectionString, httpContextAccessor, _Configuration, env);

        /// <summary>
        /// Expects the body to be a bare JSON integer such as 42, taken as the patient id. The
        /// string returned by the data layer is serialized again, so the client receives a quoted
        /// JSON string, and an empty string gives StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSettings()
        {
            CommonDataOut commondataoutObj;
            try
            {
                TestListing _TestListing = new TestListing();
                int PatientId;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonObj = await sr.ReadToEndAsync();
                    #region
                    string Temp = jsonObj;
                    // A body that is not a JSON number throws here and is answered by the catch
                    // block below.
                    PatientId = JsonConvert.DeserializeObject<int>(Temp.ToString());
                    #endregion
                }

                string obj = await this.ExaminationDiagnosisClient.LoadSettings(PatientId);
                // Length is read directly on the returned string, so a null result throws and is
                // reported through the catch block.
                commondataoutObj = new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(obj)),
                    StatusCode = obj.Length > 0 ? 1 : 0,
                    StatusMessage = obj.Length > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Every action follows this pattern: the exception goes to the Serilog log with
                // its message, and the client gets only StatusCode 0 and a generic message, with
                // Data left unset.
                Log.Error(ex, ex.Message);
                commondataoutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataoutObj;
        }

        /// <summary>
        /// The body is an Auditory object, of which only Result is used. It is passed, with false
        /// as the first argument, to CommonController.ExaminationMainTypeMasterGet, and the
        /// resulting select-list items are returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadMainTypeDropDopDown()
        {
            CommonDataOut commondataoutObj;
            try
            {
                Auditory _Auditory;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonObj = await sr.ReadToEndAsync();
                    #region
                    string Temp = jsonObj;
                    _Auditory = JsonConvert.DeserializeObject<Auditory>(Temp.ToString());
                    #endregion
                }

                List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> obj = await this._commonController.ExaminationMainTypeMasterGet(false, _Auditory.Result);
                commondataoutObj = new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(obj)),
                    StatusCode = obj.Count > 0 ? 1 : 0,
                    StatusMessage = obj.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commondataoutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataoutObj;
        }

        /// <summary>
        /// The body must be a JSON array of Auditory rows, which is handed to the data layer in one
        /// call. The long it returns is sent back as Data, and any value of zero or below is
        /// reported as 'No record found!!!'.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UpdateAudiotery()
        {
            CommonDataOut commondataoutObj;
            try
            {
                #region object declaration
                long Id = 0;
                List<Auditory> _Auditory;
                #endregion

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonObj = await sr.ReadToEndAsync();
                    #region
                    string Temp = jsonObj;
                    _Auditory = JsonConvert.DeserializeObject<List<Auditory>>(Temp.ToString());
                    #endregion
                }

                long obj = await this.ExaminationDiagnosisClient.UpdateAudiotery(_Auditory);
                Id = obj;
                commondataoutObj = new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(Id)),
                    StatusCode = Id > 0 ? 1 : 0,
                    StatusMessage = Id > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commondataoutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataoutObj;
        }

        /// <summary>
        /// Reads a JSON object with the keys AcBcValue and confValue. A missing key throws
        /// KeyNotFoundException, which the catch block reports as 'Please try again'.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CalculateAcBcResult()
        {
            CommonDataOut commondataoutObj;
            long res;
            try
            {
                #region object declaration
                long Id = 0;
                decimal? TestAcBcWeightage;
                string ResultList;
                #endregion

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonObj = await sr.ReadToEndAsync();
                    #region
                    string Temp = jsonObj;
                    var parameters = JsonConvert.DeserializeObject<Dictionary<string, object>>(Temp.ToString());
                    // Convert.ToDecimal accepts either the boxed number or the numeric string that
                    // Json.NET produced, so both {"AcBcValue": 12.5} and {"AcBcValue": "12.5"}
                    // give 12.5, the string being parsed with the server's current culture. A JSON
                    // null becomes 0, never a null decimal, even though the variable is nullable.
                    TestAcBcWeightage = Convert.ToDecimal(parameters["AcBcValue"]);
                    // confValue is passed on as text. A JSON null becomes an empty string, and an
                    // array or object becomes its JSON text.
                    ResultList = Convert.ToString(parameters["confValue"]);
                    #endregion
                }

                // This data-layer call is synchronous, unlike the others. Its long result sets the
                // status the same way as UpdateAudiotery, so a computed result of 0 is reported as
                // 'No record found!!!'.
                res = ExaminationDiagnosisClient.CalculateAcBcResult(TestAcBcWeightage, ResultList);
                Id = res;
                commondataoutObj = new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(Id)),
                    StatusCode = Id > 0 ? 1 : 0,
                    StatusMessage = Id > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commondataoutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataoutObj;
        }

        /// <summary>
        /// Takes nothing from the body and returns the remark master list as id/title pairs; an
        /// empty list gives StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAudioMetryRemarkMaster()
        {
            CommonDataOut commondataoutObj;
            try
            {
                List<CommonIDTitle<int, string>> CommonIDTitleObj = await this.ExaminationDiagnosisClient.GetAudioMetryRemarkMaster();
                var result = CommonIDTitleObj;
                commondataoutObj = new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commondataoutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataoutObj;
        }

        /// <summary>
        /// Same flow as GetAudioMetryRemarkMaster, but for the audiometry result master list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAudiometryResultMaster()
        {
            CommonDataOut commondataoutObj;
            try
            {
                List<CommonIDTitle<int, string>> CommonIDTitleObj = await this.ExaminationDiagnosisClient.GetAudiometryResultMaster();
                var result = CommonIDTitleObj;
                commondataoutObj = new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = result.Count > 0 ? 1 : 0,
                    StatusMessage = result.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commondataoutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataoutObj;
        }

        /// <summary>
        /// The body is an Examination filter passed whole to the data layer. The matched Auditory
        /// rows come back encrypted, and an empty list gives StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAuditoryUpdateDetail()
        {
            CommonDataOut commondataoutObj;
            try
            {
                Examination _Examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonObj = await sr.ReadToEndAsync();
                    #region
                    string Temp = jsonObj;
                    _Examination = JsonConvert.DeserializeObject<Examination>(Temp.ToString());
                    #endregion
                }

                List<Auditory> AuditoryDetail = await this.ExaminationDiagnosisClient.GetAuditoryUpdateDetail(_Examination);
                commondataoutObj = new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(AuditoryDetail)),
                    StatusCode = AuditoryDetail.Count > 0 ? 1 : 0,
                    StatusMessage = AuditoryDetail.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commondataoutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataoutObj;
        }

        /// <summary>
        /// Reads a multipart form rather than a raw body. Only the first uploaded file is used: it
        /// is saved under the web root's common upload directory, and the first table read from it
        /// is validated and returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetImportFromExcelRecord()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<Auditory> _Auditory = new List<Auditory>();
            var ExcelErrorSheetName = string.Empty;
            try
            {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                if (Request.Form.Files.Count > 0)
                {
                    string CommonUploadDir = Core.Common.Common.CommonUploadDirectory();
                    string webRootPath = _hostingEnvironment.WebRootPath;
                    string newPath = Path.Combine(webRootPath, CommonUploadDir);
                    IFormFile file = Request.Form.Files[0];
                    // The surrounding quotes are trimmed from the client-supplied name, and
                    // Path.GetFileName then keeps only its last segment, so fullPath below points
                    // directly inside newPath.
                    var fileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));

                    // A file with no name, or one whose extension ValidateDefaultExtension
                    // rejects, is skipped without an error. dt then stays empty and the request
                    // ends with 'File data not found'.
                    if (!string.IsNullOrEmpty(fileName) && Core.Common.Common.ValidateDefaultExtension(fileName))
                    {
                        Core.Common.Common _Common = new Core.Common.Common(strConnectionString, null);
                        await _Common.UploadImage(fileName, file, newPath);  //save the uploaded file
                        string fullPath = Path.Combine(newPath, fileName);
                        // The saved file is read back only if it exists at fullPath; otherwise dt
                        // stays empty.
                        var fileExists = System.IO.File.Exists(fullPath);
                        if (fileExists)
                        {
                            ds = ExportToExcelCommon.ReadExcelDataSet(fullPath);  // read data from excel
                            // Only the first table of the DataSet is examined. A DataSet with no
                            // tables throws here and ends in the catch block.
                            dt = ds.Tables[0];
                        }
                    }
                }

                #region Validation
                // This single check covers no upload, a rejected name, a missing saved file and an
                // empty first table alike, all answered with StatusCode -1.
                if (dt.Rows.Count == 0)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File data not found";
                    return commonDataOutObj;
                }

                var ValidateFileResult = string.Empty;
                var ValidateColumnResult = string.Empty;
                // Both checks run before either result is inspected. The generic file check is
                // reported first, so a file failing both shows only ValidateImportFile's message.
                if (ds.Tables.Count > 0)
                {
                    //For Only Generic validation
                    ValidateFileResult = ExportToExcelCommon.ValidateImportFile(dt);
                    ValidateColumnResult = ValidateAudiometryColumns(dt);
                }
                else
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File not found";
                    return commonDataOutObj;
                }
                if (ValidateFileResult == "")
                {
                    if (ValidateColumnResult == "")
                    {
                        dt = ds.Tables[0];
                        commonDataOutObj.StatusCode = 1;
                        commonDataOutObj.StatusMessage = "Success";
                        // On success the DataTable itself is returned as JSON, not passed through
                        // EncryptAPIData_unicode, with StatusCode 1; this action writes no rows to
                        // the database.
                        commonDataOutObj.Data = JsonConvert.SerializeObject(dt);
                        return commonDataOutObj;
                    }
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = ValidateColumnResult;
                    return commonDataOutObj;
                }
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = ValidateFileResult;
                #endregion
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                // Every exception, whatever its cause, gets the same sheet-name message and
                // StatusCode -1, and is still logged.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please checked sheetName.it's must be Sheet1";
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Uses the session's StoreLocationId and OrgId instead of the body, so a null UserProfile
        /// throws and the catch block answers. StatusCode is 1 whenever no exception occurs, even
        /// if the lists come back empty.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetSearchPanelDropDownLists()
        {
            CommonDataOut commondataoutObj;
            try
            {
                SearchPanelDropDownLists SearchPanelDropDownListsObj = await this.ExaminationDiagnosisClient.GetSearchPanelDropDownLists(SecuritySession.UserProfile.StoreLocationId, false, SecuritySession.UserProfile.OrgId);
                var result = SearchPanelDropDownListsObj;
                commondataoutObj = new CommonDataOut
                {
                    Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(result)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commondataoutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataoutObj;
        }

        /// <summary>
        /// Takes an Examination filter from the body. Unlike the encrypted actions, the resulting
        /// list is returned in Data as plain JSON.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTestAnalysisCount()
        {
            CommonDataOut commondataoutObj;
            try
            {
                List<Examination> _Examination = new List<Examination>();
                Examination _Examination1;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonObj = await sr.ReadToEndAsync();
                    #region
                    string Temp = jsonObj;
                    _Examination1 = JsonConvert.DeserializeObject<Examination>(Temp.ToString());
                    #endregion
                }

                _Examination = await this.ExaminationDiagnosisClient.GetTestAnalysisCount(_Examination1);
                commondataoutObj = new CommonDataOut
                {
                    Data = JsonConvert.SerializeObject(_Examination),
                    StatusCode = _Examination.Count > 0 ? 1 : 0,
                    StatusMessage = _Examination.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commondataoutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataoutObj;
        }

        /// <summary>
        /// Same flow as GetTestAnalysisCount but calls the export detail query; these rows also
        /// come back as plain JSON.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExportTestAnalysisCountDetail()
        {
            CommonDataOut commondataoutObj;
            try
            {
                List<Examination> _Examination = new List<Examination>();
                Examination _Examination1;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonObj = await sr.ReadToEndAsync();
                    #region
                    string Temp = jsonObj;
                    _Examination1 = JsonConvert.DeserializeObject<Examination>(Temp.ToString());
                    #endregion
                }

                _Examination = await this.ExaminationDiagnosisClient.GetExportTestAnalysisCountDetail(_Examination1);
                commondataoutObj = new CommonDataOut
                {
                    Data = JsonConvert.SerializeObject(_Examination),
                    StatusCode = _Examination.Count > 0 ? 1 : 0,
                    StatusMessage = _Examination.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commondataoutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataoutObj;
        }

        /// <summary>
        /// Unpacks SetupId, StoreLocationId, TestId, FromDate and ToDate from the Examination body
        /// and passes them to the data layer as separate arguments.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTargetGroupWiseTestCount()
        {
            CommonDataOut commondataoutObj;
            try
            {
                DataSet DataValue;
                Examination _Examination;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var jsonObj = await sr.ReadToEndAsync();
                    #region
                    string Temp = jsonObj;
                    _Examination = JsonConvert.DeserializeObject<Examination>(Temp.ToString());
                    #endregion
                }

                // Convert turns a null id into 0 and a null date into DateTime.MinValue, so an
                // omitted filter reaches the query as that value instead of failing here. A date
                // value that cannot be converted does throw.
                DataValue = await this.ExaminationDiagnosisClient.GetTargetGroupWiseTestCount(Convert.ToInt32(_Examination.SetupId), Convert.ToInt32(_Examination.StoreLocationId), Convert.ToInt32(_Examination.TestId), Convert.ToDateTime(_Examination.FromDate), Convert.ToDateTime(_Examination.ToDate));
                // The status depends only on the first table of the returned DataSet, and a
                // DataSet with no tables throws into the catch block. The whole DataSet is
                // serialized, unencrypted.
                commondataoutObj = new CommonDataOut
                {
                    Data = JsonConvert.SerializeObject(DataValue),
                    StatusCode = DataValue.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = DataValue.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commondataoutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commondataoutObj;
        }

        /// <summary>
        /// Returns an empty string when the table has exactly the sixteen expected columns, and one
        /// fixed message otherwise. GetImportFromExcelRecord treats "" as valid.
        /// </summary>
        private string ValidateAudiometryColumns(DataTable dt)
        {
            try
            {
                // collecting all columns name and converting into list of string
                List<string> expectedColumns = new List<string>
                 { "EmployeeCode","EmployeeName",
                    "L250", "L500", "L1000", "L2000", "L4000", "L6000", "L8000",
                    "R250", "R500", "R1000", "R2000", "R4000", "R6000", "R8000"
                 };

                // converting datatable column into string list
                var actualColumns = dt.Columns.Cast<DataColumn>()
                .Select(c => c.ColumnName.Trim()) .ToList();

                // Validation 1: Check if all expected columns exist (ignore case)
                bool hasAllRequiredColumns = expectedColumns.All(ec => actualColumns.Any(ac => string.Equals(ac, ec, StringComparison.OrdinalIgnoreCase)));

                // Validation 2: Check if there are any extra columns (ignore case)
                bool noExtraColumns = actualColumns.All(ac => expectedColumns.Any(ec => string.Equals(ec, ac, StringComparison.OrdinalIgnoreCase)));
                // Both directions must hold, with names trimmed, case ignored and column order
                // free. A sheet whose columns include 'employeecode ' still matches, but one
                // lacking R8000 fails the first test, and one with an extra Remarks column fails
                // the second.
                return (hasAllRequiredColumns && noExtraColumns) ? "" : "Please select proper file.";
            }
            catch
            {
                // Any exception while reading the columns is reported as the same wrong-file
                // message instead of being passed to the caller.
                return "Please select proper file.";
            }
        }
    }
}
