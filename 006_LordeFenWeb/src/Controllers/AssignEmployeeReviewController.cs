/*
 * Serves a bearer-authenticated, versioned API for two jobs: listing employee review assignments,
 * and importing examination spreadsheets that assign employees to rounds and sublocations. The
 * constructor picks one organisation's connection string, either from an OrgId header or from the
 * session profile, and every data-access helper below is built on it. An upload goes through
 * UploadExaminationTemplate, then ValidateExaminationAllDetails, which saves the sheet, reads it
 * into a DataSet, deletes it, checks each Round/SubLocation pair and runs the shared examination
 * validator. Only when no errors remain does it call ProviderExcelUploaded, which resolves IDs and
 * sends one XML batch to a stored procedure, before the document upload runs.
 * ValidateExaminationDetails is a separate cell-by-cell checker that returns an HTML error list,
 * in which sheet line numbers are row index plus two.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.RuleValidation;
using Serilog;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common.Master;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Each public action is reached at api/v{version}/AssignEmployeeReview/{ActionName} and needs
    /// a Bearer token. DecryptAPIRequest is applied to the whole controller with the arguments
    /// shown, so it runs around every action here, including GetAssignEmployeeReviewList, which
    /// reads the raw request body itself.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5, 4, 10)]
    public class AssignEmployeeReviewController : ControllerBase
    {
        /// <summary>
        /// Holds the connection settings for a single organisation, chosen once in the constructor.
        /// Every helper property below is built from this value, so all database work done during
        /// one request targets the same organisation's database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Passed unchanged to ExaminationDB and CommonExaminationValidation when those helpers are
        /// created.
        /// </summary>
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Gives access to the current request's session. UploadExaminationTemplate uses it to
        /// read, and then clear, the "StatusCode" session value after the document upload.
        /// </summary>
        readonly IHttpContextAccessor context;
        /// <summary>
        /// Configuration is handed on to the connection-string lookup and to the CommonFunction,
        /// CommonDocumentUploadController and CommonExaminationValidation helpers.
        /// </summary>
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// WebRootPath from this environment is the base folder under which uploaded sheets are
        /// briefly stored before they are read and deleted.
        /// </summary>
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Row cap for ValidateExaminationDetails. A positive value selects the branch that
        /// enforces this single cap. Zero or a negative value selects the branch that caps rows by
        /// how many columns the sheet has.
        /// </summary>
        private readonly int ImportExaminationMAXLimit;
        /// <summary>
        /// Passed only to CommonExaminationValidation, which ValidateExaminationAllDetails uses for
        /// its rule-based checks.
        /// </summary>
        private readonly IRuleEngineProvider _ruleEngineProvider;

        /// <summary>
        /// Runs for each request because the controller is created per request. The header and
        /// session are read here, so the connection string is fixed before any action starts.
        /// </summary>
        public AssignEmployeeReviewController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor _context, 
            IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties, IRuleEngineProvider ruleEngineProvider)
        {
            _Configuration = configuration;

            // The header OrgId is used only when it is non-empty and no session profile exists. If
            // both are present, the profile's OrgId wins. If the header is empty and the profile
            // is null, the else branch reads OrgId from a null profile and construction throws.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && LordeFen.SessionHelper.SecuritySession.UserProfile == null)
            {
                // int.Parse throws FormatException for a non-numeric header, so the request fails
                // before any action runs.
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), configuration);
            }
            else
            {
                // Logged-in path: the organisation comes from the session profile, not from
                // anything the caller sends.
                strConnectionString = Common.GetConnectionStringByOrgId(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, configuration);
            }
            context = _context;
            appSettingsProperties = _appSettingsProperties;
            Environment = webHostEnvironment;

            // int.Parse on the configured text throws if the setting is missing or not a whole
            // number, which makes every action on this controller fail to construct.
            ImportExaminationMAXLimit = int.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.ImportExaminationMAXLimit"));
            _ruleEngineProvider = ruleEngineProvider;
        }

        /// <summary>
        /// An expression-bodied property builds a new AssignEmployeeReviewDB on every read. Nothing
        /// is cached between calls, and two reads in one method give two separate objects.
        /// </summary>
        private AssignEmployeeReviewDB _AssignEmployeeReviewDB => new AssignEmployeeReviewDB(strConnectionString);
        private clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// A new CommonFunction is created on each read. It is used here only to load the round and
        /// sublocation list for the chosen setup group.
        /// </summary>
        private Pages.Pages.Common.CommonFunction _CommonFunction => new Pages.Pages.Common.CommonFunction(strConnectionString, _Configuration);
        /// <summary>
        /// Creates another controller directly rather than through routing, passing it the same
        /// environment, connection settings, accessor and configuration. It therefore shares this
        /// request's HttpContext and session, which is why the "StatusCode" session value is read
        /// back after UploadDocument.
        /// </summary>
        private CommonDocumentUploadController _commonDocumentUpload => new CommonDocumentUploadController(Environment, strConnectionString, context, _Configuration);
        /// <summary>
        /// A new ExaminationDB is created per read. ProviderExcelUploaded and
        /// ValidateExaminationDetails call it several times, getting a fresh instance each time.
        /// </summary>
        private ExaminationDB objExam => new ExaminationDB(strConnectionString, appSettingsProperties);
        /// <summary>
        /// The shared examination validator. ValidateExaminationAllDetails reads its result through
        /// JSON, expecting a Value object with ErrorList and ExcelBase64 properties.
        /// </summary>
        private CommonExaminationValidation commonObjExam => new CommonExaminationValidation(strConnectionString, appSettingsProperties, _Configuration, context, _ruleEngineProvider);

        /// <summary>
        /// Reads the whole body as UTF-8 JSON, deserializes it into an AssignEmployeeReview filter,
        /// asks the database layer for matching rows and returns them serialized inside a
        /// CommonDataOut. Any exception becomes a StatusCode 0 failure message.
        /// </summary>
        public async Task<CommonDataOut> GetAssignEmployeeReviewList()
        {
            try
            {
                string req;

                // Disposing the StreamReader also disposes Request.Body, so nothing later in this
                // request can read the body again.
                using (var reader = new StreamReader(Request.Body, Encoding.UTF8))
                {
                    req = await reader.ReadToEndAsync();
                }
                // Malformed JSON throws and ends in the generic failure reply. A body of "null"
                // yields a null filter, which is passed to the database call as it is.
                AssignEmployeeReview assignEmployeeReview = JsonConvert.DeserializeObject< AssignEmployeeReview > (req.ToString());

                var obj = await _AssignEmployeeReviewDB.GetAssignEmployeeReviewList(assignEmployeeReview);
            
                // Only a null result counts as no data: StatusCode 0 with "No record found!!!".
                // Any non-null result is serialized, passed through Common.EncryptAPIData_unicode,
                // and returned with StatusCode 1 and "Success".
                return new CommonDataOut { Data = obj != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj)) : null, StatusCode = obj != null ? 1 : 0, StatusMessage = obj != null ? "Success" : "No record found!!!" };

            }
            catch (Exception ex)
            {
                // The exception is logged with its message, and control falls through to the
                // generic failure reply below.
                Log.Error(ex, ex.Message);
            }

            // Reached only after an exception. The client sees StatusCode 0 with no Data.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };

        }

        /// <summary>
        /// Multipart upload entry point. It validates the first file with
        /// ValidateExaminationAllDetails, which also saves the provider assignments when the sheet
        /// is clean. It then uploads the files as a document and maps the outcome to CommonDataOut
        /// codes: 1 success, 2 error workbook, 0 validation or selection failure, or the session
        /// status code.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadExaminationTemplate()
        {
            try
            {
                // Collects every posted file. All of them are handed to UploadDocument, but only
                // the first file is validated.
                List<IFormFile> formFilesList = new List<IFormFile>();

                var formCollection = await HttpContext.Request.ReadFormAsync();

                long Id = !string.IsNullOrEmpty(formCollection["q"]) ? Convert.ToInt32(formCollection["q"]) : 0;
                string Type = !string.IsNullOrEmpty(formCollection["Type"]) ? formCollection["Type"].ToString() : "";
                int SetupGroupId = !string.IsNullOrEmpty(formCollection["SetupGroupId"]) ? Convert.ToInt32(formCollection["SetupGroupId"]) : 0;
                int OrgId = !string.IsNullOrEmpty(formCollection["OrgId"]) ? Convert.ToInt32(formCollection["OrgId"]) : 0;

                // With no files the reply is StatusCode 0 "File is not selected", and validation,
                // saving and upload are all skipped.
                if (formCollection.Files.Count > 0)
                {
                    for (int i = 0; i < formCollection.Files.Count; i++)
                    {
                        var file = formCollection.Files[i];
                        formFilesList.Add(file);
                    }

                    if (formFilesList.Count > 0)
                    {
                        // Validation also persists rows. When the sheet passes every check,
                        // ProviderExcelUploaded has already sent the assignments to the database
                        // before this call returns.
                        var result = await ValidateExaminationAllDetails(Request.Form.Files[0], Type, SetupGroupId, OrgId);

                        // 602 means the validator produced a workbook of invalid rows. Its file
                        // name and base64 content are serialized, passed through the encryption
                        // helper, and returned with client StatusCode 2 so the caller can offer
                        // the workbook.
                        if (result.StatusCode == 602)
                        {
                            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Value)), StatusCode = 2, StatusMessage = "" };
                        }
                        else if (result.Value.ToString() != "")
                        {
                            // Any other non-empty message stops the upload. Examples are the
                            // Round/SubLocation mismatch list, "Invalid file" or the validator's
                            // error list. A clean sheet returns an empty error list with status
                            // 600, so it falls through to the upload below.
                            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)), StatusCode = 0, StatusMessage = result.Value.ToString() };
                        }

                        // Uploads every collected file as a document, with Id, Type and
                        // SetupGroupId as text and the other arguments fixed at zero, empty or
                        // false. This runs after the provider rows are saved, so a failure here
                        // does not undo that save.
                        await _commonDocumentUpload.UploadDocument(0, (int)Id, Type, SetupGroupId.ToString(), "", "", "", false, "", formFilesList);


                        // The upload reports failures through a "StatusCode" integer in the
                        // session. When none is stored, "200" is assumed.
                        var statuscode = context.HttpContext.Session.GetInt32("StatusCode") == null ? "200" : context.HttpContext.Session.GetInt32("StatusCode").ToString();
                        // Clears the stored code so that a later request in the same session does
                        // not pick up this upload's status.
                        if (context.HttpContext.Session.GetInt32("StatusCode") != null)
                        {
                            context.HttpContext.Session.Remove("StatusCode");
                        }

                        // Only "200" counts as success. For example, a stored 500 returns Data
                        // "500", StatusCode 500 and "Something went wrong".
                        if (statuscode == "200")
                        {
                            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true)), StatusCode = 1, StatusMessage = "Success" };
                        }
                        else
                        {
                            // Data carries the raw status text, not encrypted, and StatusCode
                            // carries the same number as an int.
                            return new CommonDataOut { Data = statuscode, StatusCode = Convert.ToInt32(statuscode), StatusMessage = "Something went wrong" };
                        }
                    }
                }
                else
                {
                    // Returned when the form has no files at all.
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "File is not selected" };
                }
            }
            catch (Exception ex)
            {
                // Form parsing, number conversion, validation and upload errors all end here and
                // are logged.
                Log.Error(ex, ex.Message);
            }

            // The fallback after an exception. Every such failure is reported to the client as an
            // invalid file.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Invalid file, Please try again" };
        }

        /// <summary>
        /// Returns the text "true" when the value contains any of &amp;, &gt;, ", &lt; or ', and
        /// "false" otherwise. For example, "12&amp;3" gives "true" and "120" gives "false". Callers
        /// double apostrophes before calling, so a value containing ' is still flagged.
        /// </summary>
        static string CheckSpecialChar(string Val)
        {
            string res = "false";

            // A null Val throws here. Every caller passes text produced by ToString, so the
            // argument is never null in these call sites.
            if (Val.Contains("&") || Val.Contains(">") || Val.Contains("\"") || Val.Contains("<") || Val.Contains("'"))
            {
                res = "true";
            }

            return res;
        }

        /// <summary>
        /// Accepts an audiometry cell only when it has none of the five special characters, parses
        /// as an int and is at most 256. For example, "40" gives "true", while "257", "12.5" and
        /// "abc" give "false". Negative whole numbers such as "-10" parse and are below 256, so
        /// they give "true".
        /// </summary>
        public static string ValidateAudiometryDatas(string ParameterValue)
        {
            string result = "true";
            int num;

            // A failed character check sets result to "false", and the parse checks below can only
            // keep it "false". None of the later steps resets it to "true".
            string res = CheckSpecialChar(ParameterValue);

            if (res == "true")
            {
                result = "false";
            }


            // An empty string also fails TryParse and returns "false". Callers skip empty cells
            // before calling.
            if (!int.TryParse(ParameterValue, out num))
            {
                result = "false";
            }
            else if (int.Parse(ParameterValue) > 256)
            {
                result = "false";
            }

            return result;
        }

        /// <summary>
        /// Returns true only when fileName, joined to folder and fully resolved, stays inside
        /// folder. For example, with folder "up" and name "a.xlsx" the relative path is "a.xlsx"
        /// and the result is true. With "../a.xlsx" the relative path starts with ".." plus the
        /// separator and the result is false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string fileName)
        {
            // ".." and "." are refused before any path work. "." would resolve to the folder
            // itself, and ".." to its parent.
            if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
            {
                return false;
            }

            // An empty folder is treated as the current directory. GetFullPath then gives an
            // absolute base for comparison.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            string targetPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // If the target cannot be expressed relative to the base, for example on another
            // drive, GetRelativePath returns the absolute target. The IsPathRooted test on the
            // next line rejects that case.
            string relative = Path.GetRelativePath(basePath, targetPath);

            // All three conditions must hold: the path is not the parent itself, it does not climb
            // out through "../", and it is not an absolute path.
            return relative != ".." && !relative.StartsWith(".." + Path.DirectorySeparatorChar) && !Path.IsPathRooted(relative);
        }

        /// <summary>
        /// Turns entity text back into the literal characters so sheet values can be compared with
        /// stored titles. The order matters: "&amp;amp;" is handled first so that "&amp;amp;gt;"
        /// becomes "&amp;gt;" and then "&gt;".
        /// </summary>
        private static string ReplaceReverseSpecialChar1(string str)
        {
            // A doubly escaped "&amp;amp;" becomes "&amp;" here. The final "amp;" removal then
            // leaves "&".
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            // Removes every remaining "amp;", including any that appear inside plain text. For
            // example, "Camp;X" becomes "CX".
            str = str.Replace("amp;", "");
            return str;
        }

        /// <summary>
        /// Saves the upload, reads it into a DataSet and deletes it, then checks each
        /// Round/SubLocation pair against the setup group. When all pairs match, it runs the shared
        /// validator and saves the rows if no errors remain. The result is a JsonResult with status
        /// 602 for an error workbook, 600 for an error list (empty on success), or no status with a
        /// message.
        /// </summary>
        public async Task<JsonResult> ValidateExaminationAllDetails(IFormFile file, string Type, int SetupGroupId, int OrgId)
        {
            String strres = "";

            try
            {
                // The file name comes from the Content-Disposition header with quotes trimmed.
                // Path.GetFileName strips any directory part, so only a bare name reaches the
                // checks below.
                var fileName = Path.GetFileName(System.Net.Http.Headers.ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                string uploadFolderPath = Common.CommonUploadDirectory();
                string webRootPath = Environment.WebRootPath;
                string newPath = Path.Combine(webRootPath, uploadFolderPath);

                // Both the allowed-extension check and the folder-containment check must pass. If
                // either fails, nothing is written and the reply is "Invalid file, Please try
                // again".
                if (Common.ValidateDefaultExtension(fileName) && IsInsideFolder(newPath, fileName))
                {
                    Common objMethod = new Common(strConnectionString);

                    // Writes the upload to disk under newPath with the original file name. A
                    // second upload with the same name at the same moment would target the same
                    // file.
                    await objMethod.UploadImage(fileName, file, newPath);

                    string fullPath = Path.Combine(newPath, fileName);

                    // If the write left no file, the reply is "File not exists, Please import file
                    // again".
                    if (System.IO.File.Exists(fullPath))
                    {
                        if (fullPath != null)
                        {

                            // Loads the valid Round and SubLocation pairs using the form's
                            // SetupGroupId and OrgId. Only the first table is used.
                            DataSet dsLocation = await _CommonFunction.LoadRoundSublocationListsBySetupGroupId(SetupGroupId, OrgId);
                            DataTable locationTable = dsLocation.Tables[0];


                            // The whole sheet is read into memory. The first table's rows are the
                            // data lines, and its column names come from the sheet.
                            DataSet dtExcelData = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ReadExcelDataSet(fullPath);
                            // The saved file is deleted straight after reading. From here on only
                            // dtExcelData is used.
                            System.IO.File.Delete(fullPath);

                            for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                            {
                                // A DBNull cell becomes "" through ToString. If the sheet has no
                                // Round or SubLocation column, the indexer throws and the reply
                                // becomes "Something went wrong".
                                string excelRound = dtExcelData.Tables[0].Rows[i]["Round"]?.ToString().Trim();
                                string excelSubLocation = dtExcelData.Tables[0].Rows[i]["SubLocation"]?.ToString().Trim();

                                // A linear scan of the location table for each sheet row, so the
                                // work grows with rows times locations.
                                bool exists = locationTable.AsEnumerable().Any(dbRow =>
                                    string.Equals(dbRow["Round"]?.ToString().Trim(), excelRound, StringComparison.OrdinalIgnoreCase) &&
                                    string.Equals(dbRow["SubLocation"]?.ToString().Trim(), excelSubLocation, StringComparison.OrdinalIgnoreCase));

                                if (!exists)
                                {
                                    // Messages are joined with <br> and not separated otherwise,
                                    // and every unmatched row adds one. Any message here skips all
                                    // later validation, and the message list itself is the reply.
                                    strres += $"Line No: {i + 2} - Round: '{excelRound}', SubLocation: '{excelSubLocation}' not found in selected Round Group.<br>";
                                }
                            }

                            // Continues only when every row's pair was found.
                            if (strres == "")
                            {
                                // Validator input: pre-employment examination type, provider mode,
                                // the form's Type as EntryType, the chosen setup group, and no
                                // mandatory doctor.
                                var ValidationDetail = new CommonExaminationValidation.ValidateExaminationDetail();
                                ValidationDetail.ExaminationTypeId = (short)ExaminationMainTypeEnum.ExaminationPreEmployeement;
                                // The validator gets the session profile's OrgId cast to short,
                                // whereas the location lookup above used the OrgId from the form.
                                ValidationDetail.OrgId = (short)LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                                ValidationDetail.Type = (int)CommonExaminationValidation.ValidateExaminationType.Provider;
                                ValidationDetail.EntryType = Type;
                                ValidationDetail.SetupGroupId = SetupGroupId;
                                ValidationDetail.IsMandatoryDoctor = false;


                                // The shared validator checks the sheet rows. Its answer is
                                // expected to carry an error list and, when rows are invalid, a
                                // workbook as base64 text.
                                var result = await commonObjExam.ValidateExaminationAllDetails(dtExcelData, ValidationDetail);

                                // The result is serialized to JSON and read back as a JObject so
                                // that its Value.ErrorList and Value.ExcelBase64 can be taken as
                                // text without depending on its exact type. If either property is
                                // missing, the indexer gives null, ToString throws, and the reply
                                // becomes "Something went wrong".
                                JObject jResult = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(result));
                                string errorList = jResult["Value"]["ErrorList"].ToString();
                                string excelBase64 = jResult["Value"]["ExcelBase64"].ToString();

                                // Rows are saved only when the validator reported neither errors
                                // nor a workbook. The examination type passed is 1, and the OrgId
                                // comes from the session profile.
                                if (errorList == "" && excelBase64 == "")
                                {
                                    // ProviderExcelUploaded logs and rethrows. A failure here
                                    // therefore ends in the catch below with "Something went
                                    // wrong", and no 600 result is returned.
                                    await ProviderExcelUploaded(dtExcelData, 1, (short)LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
                                }

                                // A workbook wins over the error list. The caller receives status
                                // 602 together with the fixed file name and the base64 content.
                                if (excelBase64 != "")
                                {
                                    // The two constructor arguments are the download name and the
                                    // base64 workbook. UploadExaminationTemplate serializes this
                                    // value as it is for the client.
                                    return new JsonResult(new t<string, string>("InValid_ExaminationDetails.xlsx", excelBase64)) { StatusCode = 602 };
                                }
                                else
                                {
                                    // Status 600 carries the error list. After a successful save
                                    // this list is empty, which UploadExaminationTemplate treats
                                    // as permission to upload the document.
                                    return new JsonResult(errorList) { StatusCode = 600 };
                                }
                            }
                        }
                    }
                    else
                    {
                        // The save did not leave a file on disk.
                        strres = "File not exists, Please import file again";

                    }
                }
                else
                {
                    // Either the extension was not allowed or the name would resolve outside the
                    // upload folder.
                    strres = "Invalid file, Please try again";
                }
            }
            catch (Exception ex)
            {
                // Any exception replaces whatever messages had been gathered with this single
                // message.
                strres = "Something went wrong";
                Log.Error(ex, ex.Message);
            }

            // No status code is set here. The caller sees a value other than 602 and reports a
            // non-empty message with client StatusCode 0.
            return new JsonResult(strres);
        }

        /// <summary>
        /// NonAction keeps this method from being routed as an endpoint. It turns each sheet row
        /// into an EmployeeId and SetupId pair by looking up Code, SubLocation and Round in the
        /// database, then sends all pairs as one XML string to a stored procedure. Errors are
        /// logged and rethrown.
        /// </summary>
        [NonAction]
        public async Task ProviderExcelUploaded(DataSet dtExcelData, int examinationTypeId, int orgId)
        {
            try
            {
                StringBuilder Str = new StringBuilder();
                StringBuilder LocationStr = new StringBuilder();
                StringBuilder SetupStr = new StringBuilder();

                // Builds a comma-separated list of every row's Code, with apostrophes doubled. For
                // example, codes E1 and O'Neil give "E1,O''Neil". Codes are not trimmed here.
                Str.Append(string.Join(",", dtExcelData.Tables[0].AsEnumerable().Select(row => row["Code"].ToString().Replace("'", "''"))));
                // The sublocation list is built the same way, without trimming.
                LocationStr.Append(string.Join(",", dtExcelData.Tables[0].AsEnumerable().Select(row => row["SubLocation"].ToString().Replace("'", "''"))));
                // Each entry joins the trimmed Round and the trimmed SubLocation with "&&". For
                // example, Round "R1" and SubLocation "Plant A" give "R1&&Plant A", and entries
                // are separated by commas.
                SetupStr.Append(string.Join(",", dtExcelData.Tables[0].AsEnumerable().Select(row => (row["Round"].ToString().Trim().Replace("'", "''") + "&&" + row["SubLocation"].ToString().Trim().Replace("'", "''")))));

                // Three lookups for the same organisation: employee codes, locations, and setups
                // for this examination type.
                DataSet CodeDs = await objExam.GetEmployeeCode(orgId, Str.ToString());
                DataSet LocationDs = await objExam.GetLocations(orgId, LocationStr.ToString());
                // The setup lookup receives the Round&&SubLocation pairs. Its first table is later
                // searched by Title and LocationId.
                DataSet SetupDs = await objExam.GetSetup(orgId, SetupStr.ToString(), examinationTypeId);
                DataRow[] CodeRows;
                DataRow[] LocationRows;
                DataRow[] SetupRows;

                string Code, SubLocation, Round, sql;
                StringBuilder xmlBuilder = new StringBuilder();
                // The XML root element. One child element is appended per sheet row.
                xmlBuilder.Append("<ProviderExcels>");

                // Every sheet row produces one element, in sheet order.
                foreach (DataRow dr in dtExcelData.Tables[0].Rows)
                {
                    // Values are quote-doubled because DataTable.Select uses single-quoted
                    // literals in which two apostrophes stand for one. The code is upper-cased
                    // before matching.
                    Code = dr["Code"]?.ToString().ToUpper();
                    SubLocation = dr["SubLocation"].ToString();
                    Round = dr["Round"].ToString();
                    Round = Round.Replace("'", "''");
                    SubLocation = SubLocation.Replace("'", "''");
                    Code = Code.Replace("'", "''");

                    // The first column of the first matched employee row is used as the
                    // EmployeeId. If a code has no match, CodeRows is empty, [0] throws, the error
                    // is rethrown, and no XML is sent.
                    CodeRows = CodeDs.Tables[0].Select("Code = '" + Code + "'");
                    // Sublocation titles are compared after ReplaceReverseSpecialChar1, so entity
                    // text in the sheet matches the literal characters stored.
                    LocationRows = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocation) + "'");
                    // The setup is found by Round title within the location found on the line
                    // above. LocationRows[0] must exist, otherwise this throws before the setup
                    // search runs.
                    SetupRows = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Round) + "' and LocationId = " + LocationRows[0].ItemArray[0]);

                    // Each element carries two attributes. For example, employee id 15 and setup
                    // id 7 give <ProviderExcel EmployeeId='15' SetupId='7' />.
                    xmlBuilder.Append("<ProviderExcel");
                    xmlBuilder.Append(" EmployeeId='" + CodeRows[0].ItemArray[0] + "'");
                    xmlBuilder.Append(" SetupId='" + SetupRows[0].ItemArray[0] + "'");
                    xmlBuilder.Append(" />");
                }

                xmlBuilder.Append("</ProviderExcels>");

                // The stored procedure receives the whole batch as a single parameter.
                sql = "[sSupport].[pProviderExcelUploaded]";

                // Sent as NVarChar in one call. The scalar it returns is discarded. GetSqlParam is
                // called on a second clConn instance created by the property.
                await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rProviderExcelsXML", SqlDbType.NVarChar, xmlBuilder.ToString()));

            }
            catch (Exception ex)
            {
                // Logged here and then rethrown, so ValidateExaminationAllDetails' catch produces
                // the client message.
                Log.Error(ex, ex.Message);
                // Rethrowing keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Checks a whole examination sheet cell by cell against the import template and the lookup
        /// tables. Every problem is gathered into one HTML string using &lt;br/&gt; separators and
        /// sheet line numbers (row + 2). An empty string means no problems. Which of the two
        /// validation passes runs depends on ImportExaminationMAXLimit.
        /// </summary>
        public async Task<JsonResult> ValidateExaminationDetails(IFormFile file)
        {
            String strres = "";
            try
            {
                var fileName = Path.GetFileName(System.Net.Http.Headers.ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                string uploadFolderPath = Common.CommonUploadDirectory();
                string webRootPath = Environment.WebRootPath;
                string newPath = Path.Combine(webRootPath, uploadFolderPath);

                // These start empty and are replaced by database results once the sheet passes the
                // early checks.
                DataSet TableDs = new DataSet();
                DataSet ListDs = new DataSet();
                DataSet CodeDs = new DataSet();
                DataSet LocationDs = new DataSet();
                DataSet SetupDs = new DataSet();
                DataSet NatureDs = new DataSet();
                DataSet dtExcelData = new DataSet();
                DataSet MedicalDs = new DataSet();
                DataSet ProcessDs = new DataSet();
                DataSet TargetGroupDs = new DataSet();
                DataSet ColorVisionDs = new DataSet();
                DataSet RemarkDs = new DataSet();


                // The same extension and containment checks as ValidateExaminationAllDetails. If
                // either fails, nothing is saved and the final reply is the empty strres.
                if (Common.ValidateDefaultExtension(fileName) && IsInsideFolder(newPath, fileName))
                {
                    Common objMethod = new Common(strConnectionString);

                    await objMethod.UploadImage(fileName, file, newPath);

                    string fullPath = Path.Combine(newPath, fileName);

                    if (System.IO.File.Exists(fullPath))
                    {
                        if (fullPath != null)
                        {
                            // The sheet is read before deletion so the file is gone before any
                            // lookup or validation starts.
                            dtExcelData = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ReadExcelDataSet(fullPath);

                            // Deleted immediately. Everything after this works on the in-memory
                            // DataSet only.
                            System.IO.File.Delete(fullPath);

                            // A missing DataSet, no tables or no data rows all return this message
                            // straight away.
                            if (dtExcelData == null || dtExcelData.Tables.Count <= 0 || dtExcelData.Tables[0].Rows.Count <= 0)
                            {
                                strres = "File data not exists, Please import valid file";

                                return new JsonResult(strres);
                            }

                            // Only the column count is used from this collection, by the
                            // per-column row caps in the else branch.
                            DataColumnCollection columnCollection = dtExcelData.Tables[0].Columns;
                            if (dtExcelData.Tables[0].Rows.Count >= 500)
                            {
                                strres = "You can not import more then 500 examination data";
                            }

                            // A positive configured limit selects this branch. Zero or a negative
                            // value uses the column-tiered caps in the else branch.
                            if (ImportExaminationMAXLimit != 0 && ImportExaminationMAXLimit > 0)
                            {
                                // For example, with a limit of 300 a 301-row sheet is rejected at
                                // once with the limit in the message.
                                if (dtExcelData.Tables[0].Rows.Count > ImportExaminationMAXLimit)
                                {
                                    strres = "You can not import more than " + ImportExaminationMAXLimit.ToString() + " examination data";
                                    return new JsonResult(strres);
                                }

                                // The shared file check appends its own messages. Any text
                                // gathered so far, including the 500-row message, stops the method
                                // here.
                                strres += LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);

                                if (!string.IsNullOrEmpty(strres))
                                {
                                    return new JsonResult(strres);
                                }

                                DataRow[] dr;
                                string EmpCodeStr = "";
                                string SetupStr = "";
                                string LocationStr = "";
                                string ImportParameter;

                                // All lookup tables are loaded once, before the row loops, so each
                                // row check is an in-memory Select. Medical data and target groups
                                // are fetched for the session profile's organisation.
                                TableDs = await objExam.GetExaminationImportTemplate();
                                ListDs = await objExam.GetExaminationParameterList();
                                MedicalDs = await objExam.GetMedicalDataList(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
                                ProcessDs = await clConnObj.getDataSetAsync("[sCommon].[pProcessTypeGet]", CommandType.StoredProcedure);
                                TargetGroupDs = await clConnObj.getDataSetAsync("[sHrm].[pTargetGroupGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                                NatureDs = await objExam.GetNatures();
                                ColorVisionDs = await clConnObj.getDataSetAsync("[sExamination].[pColorVisionGet]", CommandType.StoredProcedure);
                                RemarkDs = await objExam.GetExaminationRemarks();

                                DataColumnCollection columns = dtExcelData.Tables[0].Columns;

                                // Template pass: each template row names an expected column.
                                // Required columns must exist, and columns whose Area marks them
                                // as a test are checked to be known tests. int.Parse on a template
                                // field that is not an integer throws, and the outer catch
                                // replaces all messages.
                                for (int i = 0; i < TableDs.Tables[0].Rows.Count; i++)
                                {
                                    ImportParameter = TableDs.Tables[0].Rows[i]["ParameterName"].ToString();
                                    string NRange = TableDs.Tables[0].Rows[i]["NRange"].ToString();
                                    // Only RequiredFlag values of exactly 1 make a column
                                    // mandatory.
                                    int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[i]["RequiredFlag"].ToString());
                                    int Flag = int.Parse(TableDs.Tables[0].Rows[i]["Flag"].ToString());
                                    int Id = int.Parse(TableDs.Tables[0].Rows[i]["Id"].ToString());
                                    int ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[i]["ListValueTypeId"].ToString());

                                    // A missing required column is reported once per template row,
                                    // not once per sheet row.
                                    if (RequiredFlag == 1)
                                    {
                                        if (!columns.Contains(ImportParameter))
                                        {
                                            strres = strres + ImportParameter + " Column must be required !<br/>";
                                        }
                                    }

                                    // Area decides whether the column is checked with ValidateTest
                                    // below, and later which Flag 2 list check applies.
                                    int Area = int.Parse(TableDs.Tables[0].Rows[i]["Area"].ToString());

                                    // One database call per test column present in the sheet. A
                                    // return of 0 means the test is unknown for this organisation.
                                    if (Area == (int)GlobalEnum.ExaminationTestName.ExaminationTest && columns.Contains(ImportParameter))
                                    {
                                        int result = await objExam.ValidateTest(ImportParameter, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);

                                        if (result == 0)
                                        {
                                            strres = strres + " Invalid Test is " + ImportParameter + ", please import test !<br/>";
                                        }
                                    }
                                }

                                if (dtExcelData.Tables[0].Rows.Count == 0)
                                {
                                    strres += "There is no data";
                                }

                                // First row pass: finds repeated Code and Round pairs, builds the
                                // comma lists for the employee, location and setup lookups, and
                                // checks the pulmonary column rules.
                                for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                {
                                    // The duplicate check needs both columns present.
                                    if (columns.Contains("Code") && columns.Contains("Round"))
                                    {
                                        try
                                        {
                                            string Code, Round;
                                            Code = dtExcelData.Tables[0].Rows[i]["Code"].ToString();
                                            Round = dtExcelData.Tables[0].Rows[i]["Round"].ToString();
                                            Code = Code.Replace("'", "''");
                                            Round = Round.Replace("'", "''");

                                            dr = dtExcelData.Tables[0].Select("Code = '" + Code + "' and Round='" + Round + "'");
                                            // A row counts itself, so only a count above one means
                                            // a duplicate.
                                            if (dr.Length > 1)
                                            {
                                                strres += " Duplicate Code exists on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A Select expression error is caught here, but it
                                            // overwrites all gathered messages with "Something
                                            // went wrong", and the loop continues.
                                            strres = "Something went wrong";
                                            Log.Error(ex, ex.Message);
                                        }
                                    }

                                    // Each code is followed by a comma, so the list ends with one.
                                    // For example, two rows give "E1,E2,".
                                    if (columns.Contains("Code"))
                                    {
                                        EmpCodeStr = EmpCodeStr + dtExcelData.Tables[0].Rows[i]["Code"].ToString().Replace("'", "''") + ",";
                                    }

                                    if (columns.Contains("SubLocation"))
                                    {
                                        LocationStr = LocationStr + dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString().Replace("'", "''") + ",";
                                    }

                                    // Pairs are built as Round&&SubLocation with both sides
                                    // trimmed, matching the format used by ProviderExcelUploaded.
                                    if (columns.Contains("SubLocation") && columns.Contains("Round"))
                                    {
                                        SetupStr = SetupStr + (dtExcelData.Tables[0].Rows[i]["Round"].ToString().Trim().Replace("'", "''") + "&&" + dtExcelData.Tables[0].Rows[i]["SubLocation"].ToString().Trim().Replace("'", "''")) + ",";
                                    }

                                    // If any of FVC, FEV1 or PEFR exists as a column, all three
                                    // must exist. When all three exist and the row has a value in
                                    // any of them, a Height column with a value on that row is
                                    // also required.
                                    if (columns.Contains("FVC") || columns.Contains("FEV1") || columns.Contains("PEFR"))
                                    {
                                        if (columns.Contains("FVC") && columns.Contains("FEV1") && columns.Contains("PEFR"))
                                        {
                                            // A row with all three pulmonary cells blank needs no
                                            // Height.
                                            if (dtExcelData.Tables[0].Rows[i]["FVC"].ToString() != String.Empty || dtExcelData.Tables[0].Rows[i]["FEV1"].ToString() != String.Empty || dtExcelData.Tables[0].Rows[i]["PEFR"].ToString() != String.Empty)
                                            {
                                                if (!columns.Contains("Height"))
                                                {
                                                    strres += " Height Column must be required, if you are doing pulmonary examination !<br/>";
                                                }
                                                else if (dtExcelData.Tables[0].Rows[i]["Height"].ToString() == String.Empty)
                                                {
                                                    strres += " Height is blank on line " + (i + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            strres += " FVC,FEV1,PEFR Column must be required, if you are doing pulmonary examination !<br/>";
                                        }

                                    }
                                }

                                // Lookups run once with the lists built above, for the session
                                // profile's organisation. Setups are requested for examination
                                // type 1.
                                CodeDs = await objExam.GetEmployeeCode(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, EmpCodeStr);
                                LocationDs = await objExam.GetLocations(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LocationStr);
                                // Setup rows are later searched by Title and LocationId to
                                // validate Round.
                                SetupDs = await objExam.GetSetup(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, SetupStr, 1);


                                // Second row pass: per-cell format checks on fixed column names,
                                // then template-driven checks that depend on each template row's
                                // position and Flag.
                                for (int j = 0; j < dtExcelData.Tables[0].Rows.Count; j++)
                                {
                                    // A blank By_Rule is allowed. Otherwise the value is
                                    // upper-cased and must be YES, Y, 1, N, NO or 0. For example,
                                    // "true" is rejected.
                                    if (columns.Contains("By_Rule"))
                                    {
                                        string By_Rule;
                                        By_Rule = dtExcelData.Tables[0].Rows[j]["By_Rule"].ToString().Replace("'", "''");

                                        if (By_Rule != string.Empty)
                                        {
                                            By_Rule = By_Rule.ToUpper();

                                            // Only these six upper-cased forms are accepted.
                                            if (By_Rule != "YES" && By_Rule != "Y" && By_Rule != "1" && By_Rule != "N" && By_Rule != "NO" && By_Rule != "0")
                                            {
                                                strres += "By_Rule is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }

                                    }

                                    // Each audiometry cell present and non-blank must pass
                                    // ValidateAudiometryDatas: a plain integer no greater than
                                    // 256. The following blocks repeat this check for every left
                                    // air-conduction frequency from 250 to 8000.
                                    if (columns.Contains("Left_ac250"))
                                    {
                                        string Left_ac250;
                                        Left_ac250 = dtExcelData.Tables[0].Rows[j]["Left_ac250"].ToString().Replace("'", "''");

                                        if (Left_ac250 != string.Empty)
                                        {
                                            // The cell text has apostrophes doubled before this
                                            // check, so an apostrophe still counts as a special
                                            // character.
                                            string result = ValidateAudiometryDatas(Left_ac250);

                                            if (result == "false")
                                            {
                                                strres += "Left_ac250 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_ac500"))
                                    {
                                        string Left_ac500;
                                        Left_ac500 = dtExcelData.Tables[0].Rows[j]["Left_ac500"].ToString().Replace("'", "''");

                                        if (Left_ac500 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_ac500);

                                            if (result == "false")
                                            {
                                                strres += "Left_ac500 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_ac1000"))
                                    {
                                        string Left_ac1000;
                                        Left_ac1000 = dtExcelData.Tables[0].Rows[j]["Left_ac1000"].ToString().Replace("'", "''");

                                        if (Left_ac1000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_ac1000);

                                            if (result == "false")
                                            {
                                                strres += "Left_ac1000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_ac2000"))
                                    {
                                        string Left_ac2000;
                                        Left_ac2000 = dtExcelData.Tables[0].Rows[j]["Left_ac2000"].ToString().Replace("'", "''");

                                        if (Left_ac2000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_ac2000);

                                            if (result == "false")
                                            {
                                                strres += "Left_ac2000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_ac3000"))
                                    {
                                        string Left_ac3000;
                                        Left_ac3000 = dtExcelData.Tables[0].Rows[j]["Left_ac3000"].ToString().Replace("'", "''");

                                        if (Left_ac3000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_ac3000);

                                            if (result == "false")
                                            {
                                                strres += "Left_ac3000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_ac4000"))
                                    {
                                        string Left_ac4000;
                                        Left_ac4000 = dtExcelData.Tables[0].Rows[j]["Left_ac4000"].ToString().Replace("'", "''");

                                        if (Left_ac4000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_ac4000);

                                            if (result == "false")
                                            {
                                                strres += "Left_ac4000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_ac6000"))
                                    {
                                        string Left_ac6000;
                                        Left_ac6000 = dtExcelData.Tables[0].Rows[j]["Left_ac6000"].ToString().Replace("'", "''");

                                        if (Left_ac6000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_ac6000);

                                            if (result == "false")
                                            {
                                                strres += "Left_ac6000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_ac8000"))
                                    {
                                        string Left_ac8000;
                                        Left_ac8000 = dtExcelData.Tables[0].Rows[j]["Left_ac8000"].ToString().Replace("'", "''");

                                        if (Left_ac8000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_ac8000);

                                            if (result == "false")
                                            {
                                                strres += "Left_ac8000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    // The same integer and range check for every right
                                    // air-conduction column, 250 to 8000.
                                    if (columns.Contains("Right_ac250"))
                                    {
                                        string Right_ac250;
                                        Right_ac250 = dtExcelData.Tables[0].Rows[j]["Right_ac250"].ToString().Replace("'", "''");

                                        if (Right_ac250 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_ac250);

                                            if (result == "false")
                                            {
                                                strres += "Right_ac250 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_ac500"))
                                    {
                                        string Right_ac500;
                                        Right_ac500 = dtExcelData.Tables[0].Rows[j]["Right_ac500"].ToString().Replace("'", "''");

                                        if (Right_ac500 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_ac500);

                                            if (result == "false")
                                            {
                                                strres += "Right_ac500 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_ac1000"))
                                    {
                                        string Right_ac1000;
                                        Right_ac1000 = dtExcelData.Tables[0].Rows[j]["Right_ac1000"].ToString().Replace("'", "''");

                                        if (Right_ac1000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_ac1000);

                                            if (result == "false")
                                            {
                                                strres += "Right_ac1000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_ac2000"))
                                    {
                                        string Right_ac2000;
                                        Right_ac2000 = dtExcelData.Tables[0].Rows[j]["Right_ac2000"].ToString().Replace("'", "''");

                                        if (Right_ac2000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_ac2000);

                                            if (result == "false")
                                            {
                                                strres += "Right_ac2000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_ac3000"))
                                    {
                                        string Right_ac3000;
                                        Right_ac3000 = dtExcelData.Tables[0].Rows[j]["Right_ac3000"].ToString().Replace("'", "''");

                                        if (Right_ac3000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_ac3000);

                                            if (result == "false")
                                            {
                                                strres += "Right_ac3000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_ac4000"))
                                    {
                                        string Right_ac4000;
                                        Right_ac4000 = dtExcelData.Tables[0].Rows[j]["Right_ac4000"].ToString().Replace("'", "''");

                                        if (Right_ac4000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_ac4000);

                                            if (result == "false")
                                            {
                                                strres += "Right_ac4000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_ac6000"))
                                    {
                                        string Right_ac6000;
                                        Right_ac6000 = dtExcelData.Tables[0].Rows[j]["Right_ac6000"].ToString().Replace("'", "''");

                                        if (Right_ac6000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_ac6000);

                                            if (result == "false")
                                            {
                                                strres += "Right_ac6000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_ac8000"))
                                    {
                                        string Right_ac8000;
                                        Right_ac8000 = dtExcelData.Tables[0].Rows[j]["Right_ac8000"].ToString().Replace("'", "''");

                                        if (Right_ac8000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_ac8000);

                                            if (result == "false")
                                            {
                                                strres += "Right_ac8000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    // The same check for every left bone-conduction column, 250 to
                                    // 8000.
                                    if (columns.Contains("Left_BC250"))
                                    {
                                        string Left_BC250;
                                        Left_BC250 = dtExcelData.Tables[0].Rows[j]["Left_BC250"].ToString().Replace("'", "''");

                                        if (Left_BC250 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_BC250);

                                            if (result == "false")
                                            {
                                                strres += "Left_BC250 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_BC500"))
                                    {
                                        string Left_BC500;
                                        Left_BC500 = dtExcelData.Tables[0].Rows[j]["Left_BC500"].ToString().Replace("'", "''");

                                        if (Left_BC500 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_BC500);

                                            if (result == "false")
                                            {
                                                strres += "Left_BC500 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_BC1000"))
                                    {
                                        string Left_BC1000;
                                        Left_BC1000 = dtExcelData.Tables[0].Rows[j]["Left_BC1000"].ToString().Replace("'", "''");

                                        if (Left_BC1000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_BC1000);

                                            if (result == "false")
                                            {
                                                strres += "Left_BC1000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_BC2000"))
                                    {
                                        string Left_BC2000;
                                        Left_BC2000 = dtExcelData.Tables[0].Rows[j]["Left_BC2000"].ToString().Replace("'", "''");

                                        if (Left_BC2000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_BC2000);

                                            if (result == "false")
                                            {
                                                strres += "Left_BC2000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_BC3000"))
                                    {
                                        string Left_BC3000;
                                        Left_BC3000 = dtExcelData.Tables[0].Rows[j]["Left_BC3000"].ToString().Replace("'", "''");

                                        if (Left_BC3000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_BC3000);

                                            if (result == "false")
                                            {
                                                strres += "Left_BC3000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_BC4000"))
                                    {
                                        string Left_BC4000;
                                        Left_BC4000 = dtExcelData.Tables[0].Rows[j]["Left_BC4000"].ToString().Replace("'", "''");

                                        if (Left_BC4000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_BC4000);

                                            if (result == "false")
                                            {
                                                strres += "Left_BC4000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_BC6000"))
                                    {
                                        string Left_BC6000;
                                        Left_BC6000 = dtExcelData.Tables[0].Rows[j]["Left_BC6000"].ToString().Replace("'", "''");

                                        if (Left_BC6000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_BC6000);

                                            if (result == "false")
                                            {
                                                strres += "Left_BC6000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Left_BC8000"))
                                    {
                                        string Left_BC8000;
                                        Left_BC8000 = dtExcelData.Tables[0].Rows[j]["Left_BC8000"].ToString().Replace("'", "''");

                                        if (Left_BC8000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Left_BC8000);

                                            if (result == "false")
                                            {
                                                strres += "Left_BC8000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    // The same check for every right bone-conduction column, 250
                                    // to 8000.
                                    if (columns.Contains("Right_BC250"))
                                    {
                                        string Right_BC250;
                                        Right_BC250 = dtExcelData.Tables[0].Rows[j]["Right_BC250"].ToString().Replace("'", "''");

                                        if (Right_BC250 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_BC250);

                                            if (result == "false")
                                            {
                                                strres += "Right_BC250 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_BC500"))
                                    {
                                        string Right_BC500;
                                        Right_BC500 = dtExcelData.Tables[0].Rows[j]["Right_BC500"].ToString().Replace("'", "''");

                                        if (Right_BC500 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_BC500);

                                            if (result == "false")
                                            {
                                                strres += "Right_BC500 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_BC1000"))
                                    {
                                        string Right_BC1000;
                                        Right_BC1000 = dtExcelData.Tables[0].Rows[j]["Right_BC1000"].ToString().Replace("'", "''");

                                        if (Right_BC1000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_BC1000);

                                            if (result == "false")
                                            {
                                                strres += "Right_BC1000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_BC2000"))
                                    {
                                        string Right_BC2000;
                                        Right_BC2000 = dtExcelData.Tables[0].Rows[j]["Right_BC2000"].ToString().Replace("'", "''");

                                        if (Right_BC2000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_BC2000);

                                            if (result == "false")
                                            {
                                                strres += "Right_BC2000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_BC3000"))
                                    {
                                        string Right_BC3000;
                                        Right_BC3000 = dtExcelData.Tables[0].Rows[j]["Right_BC3000"].ToString().Replace("'", "''");

                                        if (Right_BC3000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_BC3000);

                                            if (result == "false")
                                            {
                                                strres += "Right_BC3000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_BC4000"))
                                    {
                                        string Right_BC4000;
                                        Right_BC4000 = dtExcelData.Tables[0].Rows[j]["Right_BC4000"].ToString().Replace("'", "''");

                                        if (Right_BC4000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_BC4000);

                                            if (result == "false")
                                            {
                                                strres += "Right_BC4000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_BC6000"))
                                    {
                                        string Right_BC6000;
                                        Right_BC6000 = dtExcelData.Tables[0].Rows[j]["Right_BC6000"].ToString().Replace("'", "''");

                                        if (Right_BC6000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_BC6000);

                                            if (result == "false")
                                            {
                                                strres += "Right_BC6000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    if (columns.Contains("Right_BC8000"))
                                    {
                                        string Right_BC8000;
                                        Right_BC8000 = dtExcelData.Tables[0].Rows[j]["Right_BC8000"].ToString().Replace("'", "''");

                                        if (Right_BC8000 != string.Empty)
                                        {
                                            string result = ValidateAudiometryDatas(Right_BC8000);

                                            if (result == "false")
                                            {
                                                strres += "Right_BC8000 is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    // Left air-conduction remark: the sheet wording "Normal
                                    // hearing" is mapped to "Normal" and "Conductive hearing loss"
                                    // to "Conduction hearing loss", ignoring case, before the
                                    // lookup. Any other text is looked up as written.
                                    if (columns.Contains("Left_acRemark"))
                                    {
                                        string Left_ac;
                                        Left_ac = dtExcelData.Tables[0].Rows[j]["Left_acRemark"].ToString().Replace("'", "''");

                                        if (Left_ac != string.Empty)
                                        {
                                            // Both sides are upper-cased, so the mapping ignores
                                            // case.
                                            if (Left_ac.ToUpper() == "Normal hearing".ToUpper())
                                            {
                                                Left_ac = "Normal";
                                            }
                                            else if (Left_ac.ToUpper() == "Conductive hearing loss".ToUpper())
                                            {
                                                Left_ac = "Conduction hearing loss";
                                            }

                                            // The remark must exist in the remark table by Title.
                                            dr = RemarkDs.Tables[0].Select("Title = '" + Left_ac + "'");

                                            if (dr.Length != 0)
                                            {
                                                // A found row is accepted only if its second column,
                                                // trimmed, equals the remark ignoring case.
                                                if (Left_ac.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres += "Left_acRemark is not proper on line " + (j + 2) + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres += "Left_acRemark is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    // The same mapping and lookup for the right air-conduction
                                    // remark.
                                    if (columns.Contains("Right_acRemark"))
                                    {
                                        string Right_ac;
                                        Right_ac = dtExcelData.Tables[0].Rows[j]["Right_acRemark"].ToString().Replace("'", "''");

                                        if (Right_ac != string.Empty)
                                        {
                                            if (Right_ac.ToUpper() == "Normal hearing".ToUpper())
                                            {
                                                Right_ac = "Normal";
                                            }
                                            else if (Right_ac.ToUpper() == "Conductive hearing loss".ToUpper())
                                            {
                                                Right_ac = "Conduction hearing loss";
                                            }

                                            dr = RemarkDs.Tables[0].Select("Title = '" + Right_ac + "'");

                                            if (dr.Length != 0)
                                            {
                                                if (Right_ac.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres += "Right_acRemark is not proper on line " + (j + 2) + " !<br/>";
                                                }
                                            }
                                            else
                                            {
                                                strres += "Right_acRemark is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    // For each sheet row, every template row is visited again.
                                    // Each check inside fires only at the template row whose
                                    // ParameterName matches it, so it runs once per sheet row.
                                    // Template rows at positions 0 to 5 get only the identity
                                    // checks in the else branch, and later positions get only the
                                    // value checks.
                                    for (int i = 0; i < TableDs.Tables[0].Rows.Count; i++)
                                    {
                                        ImportParameter = TableDs.Tables[0].Rows[i]["ParameterName"].ToString();
                                        int RequiredFlag = int.Parse(TableDs.Tables[0].Rows[i]["RequiredFlag"].ToString());
                                        int Flag = int.Parse(TableDs.Tables[0].Rows[i]["Flag"].ToString());
                                        string NRange = TableDs.Tables[0].Rows[i]["NRange"].ToString();
                                        int Id = int.Parse(TableDs.Tables[0].Rows[i]["Id"].ToString());
                                        int ListValueTypeId = int.Parse(TableDs.Tables[0].Rows[i]["ListValueTypeId"].ToString());
                                        int Area = int.Parse(TableDs.Tables[0].Rows[i]["Area"].ToString());
                                        bool isNumeric = false;
                                        string sql;

                                        // Position in the template decides which group of checks
                                        // applies. A parameter placed among the first six rows is
                                        // not value-checked, and one placed later is not
                                        // identity-checked.
                                        if (i >= 6)
                                        {
                                            // FVC, FEV1 and PEFR must have no special characters
                                            // and must parse as numbers. Each fires only at its
                                            // own template row.
                                            if (columns.Contains("FVC"))
                                            {
                                                string FVC;
                                                FVC = dtExcelData.Tables[0].Rows[j]["FVC"].ToString();
                                                FVC = FVC.Replace("'", "''");

                                                if (FVC != string.Empty && ImportParameter == "FVC")
                                                {
                                                    string result = CheckSpecialChar(FVC);

                                                    if (result == "true")
                                                    {
                                                        strres += " " + ImportParameter + " contains special character on " + (j + 2) + " !<br/>";
                                                    }

                                                    float val;

                                                    // ParseFloatWithoutComma sets isNumeric. Only that
                                                    // flag is used here, and the parsed value is not
                                                    // used.
                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(FVC, out isNumeric, out val);

                                                    if (!isNumeric)
                                                    {
                                                        strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (columns.Contains("FEV1"))
                                            {
                                                string FEV1;
                                                FEV1 = dtExcelData.Tables[0].Rows[j]["FEV1"].ToString();
                                                FEV1 = FEV1.Replace("'", "''");

                                                if (FEV1 != string.Empty && ImportParameter == "FEV1")
                                                {
                                                    string result = CheckSpecialChar(FEV1);

                                                    if (result == "true")
                                                    {
                                                        strres += " " + ImportParameter + " contains special character on " + (j + 2) + " !<br/>";
                                                    }

                                                    float val;

                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(FEV1, out isNumeric, out val);

                                                    if (!isNumeric)
                                                    {
                                                        strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (columns.Contains("PEFR"))
                                            {
                                                string PEFR;
                                                PEFR = dtExcelData.Tables[0].Rows[j]["PEFR"].ToString();
                                                PEFR = PEFR.Replace("'", "''");

                                                if (PEFR != string.Empty && ImportParameter == "PEFR")
                                                {
                                                    string result = CheckSpecialChar(PEFR);

                                                    if (result == "true")
                                                    {
                                                        strres += " " + ImportParameter + " contains special character on " + (j + 2) + " !<br/>";
                                                    }

                                                    float val;

                                                    LordeFen.Core.Common.Common.ParseFloatWithoutComma(PEFR, out isNumeric, out val);

                                                    if (!isNumeric)
                                                    {
                                                        strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            // A process type must match a Title in the process
                                            // type table, and the found row's second column must
                                            // equal it ignoring case.
                                            if (columns.Contains("ProcessType"))
                                            {
                                                string ProcessType;
                                                ProcessType = dtExcelData.Tables[0].Rows[j]["ProcessType"].ToString();
                                                ProcessType = ProcessType.Replace("'", "''");

                                                if (ProcessType != string.Empty && ImportParameter == "ProcessType")
                                                {
                                                    // Compared as written, with no entity conversion,
                                                    // unlike TargetGroup below.
                                                    dr = ProcessDs.Tables[0].Select("Title = '" + ProcessType + "'");

                                                    if (dr.Length != 0)
                                                    {
                                                        if (ProcessType.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "ProcessType")
                                                        {
                                                            strres += " ProcessType is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres += " ProcessType is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            // Target groups are compared after
                                            // ReplaceReverseSpecialChar1 on both the sheet value
                                            // and the stored title.
                                            if (columns.Contains("TargetGroup"))
                                            {
                                                string TargetGroup;
                                                TargetGroup = dtExcelData.Tables[0].Rows[j]["TargetGroup"].ToString();
                                                TargetGroup = TargetGroup.Replace("'", "''");

                                                if (TargetGroup != string.Empty && ImportParameter == "TargetGroup")
                                                {
                                                    // The entity-converted text is used in the Select,
                                                    // so "&amp;" in the sheet matches "&" in the table.
                                                    dr = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(TargetGroup) + "'");

                                                    if (dr.Length != 0)
                                                    {
                                                        if (ReplaceReverseSpecialChar1(TargetGroup).ToUpper() != ReplaceReverseSpecialChar1(dr[0].ItemArray[1].ToString().Trim()).ToUpper() && ImportParameter == "TargetGroup")
                                                        {
                                                            strres += " TargetGroup is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres += " TargetGroup is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            // Agency names are matched against the medical data
                                            // table by Title as written.
                                            if (columns.Contains("AgencyName"))
                                            {
                                                string AgencyName;
                                                AgencyName = dtExcelData.Tables[0].Rows[j]["AgencyName"].ToString();
                                                AgencyName = AgencyName.Replace("'", "''");

                                                if (AgencyName != string.Empty && ImportParameter == "AgencyName")
                                                {
                                                    // Medical data was loaded for the session profile's
                                                    // organisation.
                                                    dr = MedicalDs.Tables[0].Select("Title = '" + AgencyName + "'");

                                                    if (dr.Length != 0)
                                                    {
                                                        if (AgencyName.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "AgencyName")
                                                        {
                                                            strres += " AgencyName is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres += " AgencyName is not proper on line " + (j + 2) + " !<br/>";
                                                    }

                                                }
                                            }

                                            // Colour vision values must match the colour vision
                                            // table. The Flag 2 status check further down skips
                                            // ColorVision so it is not checked twice.
                                            if (columns.Contains("ColorVision"))
                                            {
                                                string ColorVision;
                                                ColorVision = dtExcelData.Tables[0].Rows[j]["ColorVision"].ToString();
                                                ColorVision = ColorVision.Replace("'", "''");

                                                if (ColorVision != string.Empty && ImportParameter == "ColorVision")
                                                {
                                                    dr = ColorVisionDs.Tables[0].Select("Title = '" + ColorVision + "'");

                                                    if (dr.Length != 0)
                                                    {
                                                        if (ColorVision.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "ColorVision")
                                                        {
                                                            strres += " ColorVision is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres += " ColorVision is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            // Generic value checks apply when the template's
                                            // parameter exists as a column. Which check runs
                                            // depends on Flag, NRange and the parameter name.
                                            if (columns.Contains(ImportParameter))
                                            {
                                                string ImportParameterValue;
                                                ImportParameterValue = dtExcelData.Tables[0].Rows[j][ImportParameter].ToString();
                                                ImportParameterValue = ImportParameterValue.Replace("'", "''");

                                                // Flag 0 or 1 with a range, for parameters other
                                                // than the five vitals: the value must be numeric
                                                // and inside the range. For example, NRange "4.5-11"
                                                // with value "12" reports "is not match with in
                                                // Noraml Range".
                                                if (Flag <= 1 && NRange != string.Empty && ImportParameter != "Height" && ImportParameter != "Weight" && ImportParameter != "Pulse" && ImportParameter != "BPSys" && ImportParameter != "BPDia")
                                                {

                                                    float minValue = 0.0f;
                                                    float maxValue = 0.0f;

                                                    // NRange must be two numbers joined by a single '-'.
                                                    // A negative lower bound such as "-5-5" splits into
                                                    // an empty first part, float.Parse throws, and the
                                                    // outer catch replaces all messages.
                                                    minValue = float.Parse(NRange.Split('-')[0]);
                                                    maxValue = float.Parse(NRange.Split('-')[1]);

                                                    if (ImportParameterValue != "")
                                                    {
                                                        float value;

                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(ImportParameterValue, out isNumeric, out value);

                                                        if (!isNumeric)
                                                        {
                                                            strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                        else
                                                        {
                                                            // Reached only when isNumeric is true. The raw text
                                                            // is parsed again with float.Parse for the bounds
                                                            // test.
                                                            if (float.Parse(ImportParameterValue) < minValue || float.Parse(ImportParameterValue) > maxValue)
                                                            {
                                                                strres += " " + ImportParameter + " is not match with in Noraml Range on line " + (j + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (Flag <= 1 && NRange != string.Empty)
                                                {
                                                    // The vitals Height, Weight, Pulse, BPSys and BPDia
                                                    // use integer bounds. Weight may hold decimals,
                                                    // while the other four must be whole numbers.
                                                    if (ImportParameter == "Height" || ImportParameter == "Weight" || ImportParameter == "Pulse" || ImportParameter == "BPSys" || ImportParameter == "BPDia")
                                                    {
                                                        int minValue = 0;
                                                        int maxValue = 0;

                                                        // The bounds here are parsed as int, so a range like
                                                        // "30.5-200" throws and the outer catch takes over.
                                                        minValue = int.Parse(NRange.Split('-')[0]);
                                                        maxValue = int.Parse(NRange.Split('-')[1]);

                                                        if (ImportParameterValue != "")
                                                        {
                                                            // Weight "72.5" with range "30-200" passes. Pulse
                                                            // "72.5" fails TryParse on the non-Weight path and
                                                            // is reported as not proper.
                                                            if (ImportParameter == "Weight")
                                                            {
                                                                float val;

                                                                LordeFen.Core.Common.Common.ParseFloatWithoutComma(ImportParameterValue, out isNumeric, out val);

                                                                if (!isNumeric)
                                                                {
                                                                    strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                                }
                                                                else
                                                                {
                                                                    if (float.Parse(ImportParameterValue) < minValue || float.Parse(ImportParameterValue) > maxValue)
                                                                    {
                                                                        strres += " " + ImportParameter + " is not match with in Noraml Range on line " + (j + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // The other vitals must parse as int before the
                                                                // range test. For example, Pulse "72" with "40-180"
                                                                // passes and "200" is reported as out of range.
                                                                int val;

                                                                if (!int.TryParse(ImportParameterValue, out val))
                                                                {
                                                                    strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                                }
                                                                else
                                                                {
                                                                    if (float.Parse(ImportParameterValue) < minValue || float.Parse(ImportParameterValue) > maxValue)
                                                                    {
                                                                        strres += " " + ImportParameter + " is not match with in Noraml Range on line " + (j + 2) + " !<br/>";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (Flag == 0 && NRange == string.Empty)
                                                {
                                                    // Habit fields with Flag 0 and no range accept only
                                                    // YES, Y or 1, ignoring case, or a blank cell. "NO"
                                                    // or "N" is reported as not proper.
                                                    if (ImportParameter == "Alcohol" || ImportParameter == "Smoker" || ImportParameter == "Chewer" || ImportParameter == "AlcoholSocial" || ImportParameter == "Drug")
                                                    {
                                                        if (ImportParameterValue != "")
                                                        {
                                                            ImportParameterValue = ImportParameterValue.ToUpper();
                                                            // The value was upper-cased on the line above, so
                                                            // "yes" and "y" are accepted.
                                                            if (ImportParameterValue != "YES" && ImportParameterValue != "Y" && ImportParameterValue != "1")
                                                            {
                                                                strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else if (ImportParameter == "DiseaseSelf" || ImportParameter == "PastHistorySelf" || ImportParameter == "PastHistoryMother" || ImportParameter == "PastHistoryFather" || ImportParameter == "PastHistoryBrother" || ImportParameter == "PastHistorySister" || ImportParameter == "OtherDiseaseSelf")
                                                    {
                                                        // Disease and family-history fields: a non-blank
                                                        // value must not contain special characters. Every
                                                        // field except OtherDiseaseSelf is also checked item
                                                        // by item against the disease lookup.
                                                        if (ImportParameterValue != "")
                                                        {
                                                            string result = CheckSpecialChar(ImportParameterValue);

                                                            if (result == "true")
                                                            {
                                                                strres += " " + ImportParameter + " contains special character on " + (j + 2) + " !<br/>";
                                                            }

                                                            // OtherDiseaseSelf gets only the special-character
                                                            // check. Every other field in this group also goes
                                                            // through the database lookup below.
                                                            if (ImportParameter != "OtherDiseaseSelf")
                                                            {
                                                                // Reads the current parameter's cell again, trimmed,
                                                                // without apostrophe doubling, because it is passed
                                                                // as a SqlParameter value rather than into a Select
                                                                // expression.
                                                                string OtherDiseaseSelf = dtExcelData.Tables[0].Rows[j][ImportParameter].ToString().Trim();

                                                                if (!string.IsNullOrEmpty(OtherDiseaseSelf))
                                                                {
                                                                    string[] PastHistorySelfArr = null;
                                                                    // '+' is tried first, then ','. For example,
                                                                    // "Asthma+Diabetes" gives two items, and
                                                                    // "Asthma+Flu,Cold" gives "Asthma" and "Flu,Cold"
                                                                    // because ',' is not split once '+' was found.
                                                                    if (OtherDiseaseSelf.Contains("+")) { PastHistorySelfArr = OtherDiseaseSelf.Split("+"); }
                                                                    else if (OtherDiseaseSelf.Contains(",")) { PastHistorySelfArr = OtherDiseaseSelf.Split(","); }

                                                                    // The stored procedure name is built from the
                                                                    // examination schema constant.
                                                                    sql = SqlConstants.SCHEMA_EXAMINATION + "pDiseaseByOtherGet";

                                                                    // Split always returns at least one element, so this
                                                                    // is true whenever a separator was found. A single
                                                                    // value without separators takes the else branch.
                                                                    if (PastHistorySelfArr != null && PastHistorySelfArr.Length > 0)
                                                                    {

                                                                        foreach (var OtherDiseaseSelfItem in PastHistorySelfArr)
                                                                        {
                                                                            // One database call per item, per row, per disease
                                                                            // column. For example, 100 rows with three items
                                                                            // each cost 300 calls for that column. An item with
                                                                            // no rows is reported by its untrimmed text.
                                                                            DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure, new[] {
                                                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                                                                            clConnObj.GetSqlParam("@rDiseaseSelf", SqlDbType.NVarChar,OtherDiseaseSelfItem.Trim()??"")
                                                                            });

                                                                            if (ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
                                                                            {
                                                                                strres += " " + ImportParameter + " - " + OtherDiseaseSelfItem + " is not proper on line " + (j + 2) + " !<br/>";
                                                                            }
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // A single value without separators is looked up
                                                                        // whole.
                                                                        DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure, new[] {
                                                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                                                                            clConnObj.GetSqlParam("@rDiseaseSelf", SqlDbType.NVarChar, OtherDiseaseSelf??"")
                                                                        });

                                                                        if (ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
                                                                        {
                                                                            strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                                        }
                                                                    }


                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Flag 1 without a range needs only a numeric value,
                                                    // with no bounds.
                                                    if (Flag == 1 && NRange == string.Empty)
                                                    {
                                                        if (ImportParameterValue != "")
                                                        {
                                                            float val;

                                                            LordeFen.Core.Common.Common.ParseFloatWithoutComma(ImportParameterValue, out isNumeric, out val);

                                                            if (!isNumeric)
                                                            {
                                                                strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                            }

                                                        }
                                                    }
                                                    else if (Flag == 2 && Area == (int)GlobalEnum.ExaminationTestName.ExaminationTest)
                                                    {
                                                        // Flag 2 test columns must match a list value for
                                                        // this parameter Id and list value type, limited to
                                                        // flg 1 rows. A match must also equal the input in
                                                        // its second column, ignoring case.
                                                        if (ImportParameterValue != "")
                                                        {
                                                            DataRow[] StaticRows = null;

                                                            try
                                                            {
                                                                // The value is placed inside the Select expression.
                                                                // Any expression error is caught below and reported
                                                                // as a list mismatch rather than failing the whole
                                                                // validation.
                                                                StaticRows = ListDs.Tables[0].Select("Title = '" + ImportParameterValue + "' and ParameterId = '" + Id + "' and StaticListValueTypeId = '" + ListValueTypeId + "' and flg = 1");

                                                                if (StaticRows.Length != 0)
                                                                {
                                                                    if (ImportParameterValue.ToUpper() != StaticRows[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                    {
                                                                        strres += " " + ImportParameter + " is not match with List Values on line " + (j + 2) + " !<br/>";
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    strres += " " + ImportParameter + " is not match with List Values on line " + (j + 2) + " !<br/>";
                                                                }
                                                            }
                                                            catch
                                                            {
                                                                // Any exception from the Select or the comparison is
                                                                // reported as a list mismatch for this line.
                                                                strres += " " + ImportParameter + " is not match with List Values on line " + (j + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else if (Flag == 2 && Area == (int)GlobalEnum.ExaminationTestName.ExaminationTestStatus)
                                                    {
                                                        // Status-type Flag 2 columns use flg 2 list rows and
                                                        // no list value type. ColorVision is excluded
                                                        // because it was checked against its own table
                                                        // above.
                                                        if (ImportParameter != "ColorVision")
                                                        {
                                                            if (ImportParameterValue != "")
                                                            {
                                                                // No try/catch here, so a Select expression error
                                                                // reaches the outer handler and replaces all
                                                                // messages.
                                                                DataRow[] StaticRows = ListDs.Tables[0].Select("Title = '" + ImportParameterValue + "' and ParameterId = '" + Id + "' and flg = 2");

                                                                if (StaticRows.Length != 0)
                                                                {
                                                                    if (ImportParameterValue.ToUpper() != StaticRows[0].ItemArray[1].ToString().Trim().ToUpper())
                                                                    {
                                                                        strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Identity checks for template positions 0 to 5. Round
                                            // is valid only when its SubLocation exists and a
                                            // setup with that Round title exists under the found
                                            // location's Id.
                                            if (columns.Contains("Round") && columns.Contains("SubLocation"))
                                            {
                                                string SubLocation;
                                                SubLocation = dtExcelData.Tables[0].Rows[j]["SubLocation"].ToString();
                                                SubLocation = SubLocation.Replace("'", "''");
                                                string Round;
                                                Round = dtExcelData.Tables[0].Rows[j]["Round"].ToString();
                                                Round = Round.Replace("'", "''");

                                                // The sublocation is looked up first because its Id,
                                                // the first column, limits the Round search.
                                                dr = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocation) + "'");

                                                if (dr.Length != 0)
                                                {
                                                    // The first column of the first matching location is
                                                    // parsed as the LocationId.
                                                    int LocationId = int.Parse(dr[0].ItemArray[0].ToString());

                                                    // An empty Round is reported only at the template
                                                    // row named "Round", so it appears once per sheet
                                                    // row.
                                                    if (Round == string.Empty && ImportParameter == "Round")
                                                    {
                                                        strres += " Round could not be empty, on line " + (j + 2) + " it is empty !<br/>";
                                                    }
                                                    else if (Round != string.Empty && ImportParameter == "Round")
                                                    {
                                                        // Setups are filtered by both the entity-converted
                                                        // Round title and the LocationId.
                                                        DataRow[] LocationRows = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Round) + "' and LocationId = " + LocationId);

                                                        if (LocationRows.Length != 0)
                                                        {
                                                            if (ReplaceReverseSpecialChar1(Round).ToUpper() != ReplaceReverseSpecialChar1(LocationRows[0].ItemArray[1].ToString().Trim()).ToUpper() && ImportParameter == "Round")
                                                            {
                                                                strres += " Round is not proper on line " + (j + 2) + " !<br/>";
                                                            }
                                                        }
                                                        else if (ImportParameter == "Round")
                                                        {
                                                            strres += " Round is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }

                                                }
                                                else if (ImportParameter == "Round")
                                                {
                                                    strres += " Round is not proper on line " + (j + 2) + " !<br/>";
                                                }
                                            }

                                            // SubLocation must be non-empty and must exist in the
                                            // location table, compared after entity conversion on
                                            // both sides.
                                            if (columns.Contains("SubLocation"))
                                            {
                                                string SubLocation;
                                                SubLocation = dtExcelData.Tables[0].Rows[j]["SubLocation"].ToString();
                                                SubLocation = SubLocation.Replace("'", "''");

                                                if (SubLocation == string.Empty && ImportParameter == "SubLocation")
                                                {
                                                    strres += " SubLocation could not be empty, on line " + (j + 2) + " it is empty !<br/>";
                                                }
                                                else if (SubLocation != string.Empty && ImportParameter == "SubLocation")
                                                {
                                                    dr = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocation) + "'");

                                                    if (dr.Length != 0)
                                                    {
                                                        if (ReplaceReverseSpecialChar1(SubLocation).ToUpper() != ReplaceReverseSpecialChar1(dr[0].ItemArray[1].ToString().Trim()).ToUpper() && ImportParameter == "SubLocation")
                                                        {
                                                            strres += " SubLocation is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres += " SubLocation is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            // Code must be non-empty and must match an employee
                                            // code from the lookup. The upper-cased code is used
                                            // in the Select, and the matched row's second column
                                            // is compared ignoring case.
                                            if (columns.Contains("Code"))
                                            {
                                                string Code;
                                                Code = dtExcelData.Tables[0].Rows[j]["Code"].ToString();
                                                Code = Code.Replace("'", "''");

                                                if (Code == String.Empty && ImportParameter == "Code")
                                                {
                                                    strres += " Code could not be empty, on line " + (j + 2) + " it is empty !<br/>";
                                                }
                                                else if (Code != String.Empty && ImportParameter == "Code")
                                                {
                                                    // CodeDs was loaded with the codes gathered in the
                                                    // first row pass, so only those codes can match.
                                                    dr = CodeDs.Tables[0].Select("Code = '" + Code.ToUpper() + "'");

                                                    if (dr.Length != 0)
                                                    {
                                                        if (Code.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper() && ImportParameter == "Code")
                                                        {
                                                            strres += " Code is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres += " Code is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            // Examination_Date must be non-empty and must be an
                                            // exact dd/MM/yyyy date that is not in the future.
                                            if (columns.Contains("Examination_Date"))
                                            {
                                                string Examination_Date;
                                                Examination_Date = dtExcelData.Tables[0].Rows[j]["Examination_Date"].ToString();
                                                Examination_Date = Examination_Date.Replace("'", "''");

                                                if (Examination_Date == string.Empty && ImportParameter == "Examination_Date")
                                                {
                                                    strres += " Examination_Date could not be empty, on line " + (j + 2) + " it is empty !<br/>";
                                                }
                                                else
                                                {
                                                    // Keeps the text before the first space, which drops
                                                    // a trailing time part. An empty cell reached
                                                    // through another template row splits to "", fails
                                                    // parsing, and is only reported at the
                                                    // Examination_Date row.
                                                    Examination_Date = Examination_Date.Split(" ")[0];

                                                    DateTime DateValue;

                                                    // An exact invariant-culture parse, so single-digit
                                                    // days or months and other separators fail.
                                                    bool result = DateTime.TryParseExact(Examination_Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateValue);

                                                    if (!result && ImportParameter == "Examination_Date")
                                                    {
                                                        strres += " Examination_Date is not proper, on line " + (j + 2) + " !<br/>";
                                                    }
                                                    else if (result && DateValue > DateTime.Now && ImportParameter == "Examination_Date")
                                                    {
                                                        // The parsed date has a midnight time, so the
                                                        // current day passes and only later days are
                                                        // rejected.
                                                        strres += " Examination_Date should not be future date, on line " + (j + 2) + " !<br/>";
                                                    }

                                                }

                                            }

                                            // Nature of work must match a Title in the nature
                                            // table, compared after entity conversion on both
                                            // sides.
                                            if (columns.Contains("Nature_Of_Work"))
                                            {
                                                string Nature_Of_Work;
                                                Nature_Of_Work = dtExcelData.Tables[0].Rows[j]["Nature_Of_Work"].ToString();
                                                Nature_Of_Work = Nature_Of_Work.Replace("'", "''");

                                                if (Nature_Of_Work != string.Empty && ImportParameter == "Nature_Of_Work")
                                                {
                                                    // The sheet value is entity-converted before the
                                                    // Select, so stored literal characters can match.
                                                    dr = NatureDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Nature_Of_Work) + "'");

                                                    if (dr.Length != 0)
                                                    {
                                                        if (ReplaceReverseSpecialChar1(Nature_Of_Work).ToUpper() != ReplaceReverseSpecialChar1(dr[0].ItemArray[1].ToString().Trim()).ToUpper() && ImportParameter == "Nature_Of_Work")
                                                        {
                                                            strres += " Nature_Of_Work is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strres += " Nature_Of_Work is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                            // Doctor is checked only when the column exists and
                                            // the cell is non-blank.
                                            if (columns.Contains("Doctor") && !string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[j]["Doctor"].ToString().Trim()))
                                            {
                                                string Doctor;
                                                // The name is trimmed and lower-cased before the
                                                // lookup.
                                                Doctor = dtExcelData.Tables[0].Rows[j]["Doctor"].ToString().Trim().ToLower();
                                                if (Doctor != string.Empty && ImportParameter == "Doctor")
                                                {
                                                    sql = string.Empty;
                                                    long DoctorId = 0;
                                                    DataSet ds = new DataSet();

                                                    if (!string.IsNullOrEmpty(Doctor))
                                                    {
                                                        // The lookup takes the organisation and the doctor
                                                        // name. The first row's first column is read as a
                                                        // name and its second as an Id.
                                                        var query = SqlConstants.SCHEMA_EXAMINATION + "[pExaminationFitnessAndConsultant_Get_DoctorName]";
                                                        ds = await clConnObj.getDataSetAsync(query, CommandType.StoredProcedure, new[] {
                                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                                                            clConnObj.GetSqlParam("@DoctorName", SqlDbType.NVarChar, Doctor??"") });
                                                    }

                                                    // Convert.ToInt64 throws when the second column is
                                                    // not numeric, and the outer catch then replaces all
                                                    // messages.
                                                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                                                    {
                                                        sql = ds.Tables[0].Rows[0][0].ToString();
                                                        DoctorId = Convert.ToInt64(ds.Tables[0].Rows[0][1].ToString());
                                                    }

                                                    // The doctor is valid only when a non-empty name
                                                    // came back with a positive Id.
                                                    if (string.IsNullOrEmpty(sql) || DoctorId <= 0 || sql.Length <= 0)
                                                    {
                                                        strres += " Doctor is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without a configured limit, the row cap depends on column count:
                                // 101 to 127 columns allow 20 rows, 76 to 100 allow 30, 51 to 75
                                // allow 40, 26 to 50 allow 50, and 25 or fewer allow 499. For
                                // example, 60 columns and 45 rows is rejected. More than 127
                                // columns has no tier cap.
                                if (columnCollection.Count > 100 && columnCollection.Count <= 127 && dtExcelData.Tables[0].Rows.Count > 20)
                                {
                                    strres = "You can not import more then 20 examination data";
                                    return new JsonResult(strres);
                                }

                                // The reply replaces strres, so the earlier 500-row message, if
                                // any, is dropped.
                                if (columnCollection.Count > 75 && columnCollection.Count <= 100 && dtExcelData.Tables[0].Rows.Count > 30)
                                {
                                    strres = "You can not import more then 30 examination data";
                                    return new JsonResult(strres);
                                }

                                // 51 to 75 columns: at most 40 rows.
                                if (columnCollection.Count > 50 && columnCollection.Count <= 75 && dtExcelData.Tables[0].Rows.Count > 40)
                                {
                                    strres = "You can not import more then 40 examination data";
                                    return new JsonResult(strres);
                                }

                                // 26 to 50 columns: at most 50 rows.
                                if (columnCollection.Count > 25 && columnCollection.Count <= 50 && dtExcelData.Tables[0].Rows.Count > 50)
                                {
                                    strres = "You can not import more then 50 examination data";
                                    return new JsonResult(strres);
                                }

                                // 25 or fewer columns: at most 499 rows. This agrees with the
                                // 500-row message set earlier, which is replaced here.
                                if (dtExcelData.Tables[0].Rows.Count > 499 && columnCollection.Count <= 25)
                                {
                                    strres = "You can not import more then 499 examination data";
                                    return new JsonResult(strres);
                                }

                                // Unlike the limit branch, the shared file check's messages do not
                                // stop the method. Validation continues and appends to them.
                                strres += LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);

                                DataRow[] dr;
                                string EmpCodeStr = "";
                                string SetupStr = "";
                                string LocationStr = "";
                                string ImportParameter;

                                TableDs = await objExam.GetExaminationImportTemplate();
                                ListDs = await objExam.GetExaminationParameterList();
                                MedicalDs = await objExam.GetMedicalDataList(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);
                                ProcessDs = await clConnObj.getDataSetAsync("[sCommon].[pProcessTypeGet]", CommandType.StoredProcedure);
                                TargetGroupDs = await clConnObj.getDataSetAsync("[sHrm].[pTargetGroupGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                                NatureDs = await objExam.GetNatures();
                                ColorVisionDs = await clConnObj.getDataSetAsync("[sExamination].[pColorVisionGet]", CommandType.StoredProcedure);
                                RemarkDs = await objExam.GetExaminationRemarks();

                                DataColumnCollection columns = dtExcelData.Tables[0].Columns;

                                // The same template pass as the limit branch: required columns
                                // must exist, and test columns must be known tests.
                                for (int i = 0; i < TableDs.Tables[0].Rows.Count; i++)
                                {
                                    DataRow templateRow = TableDs.Tables[0].Rows[i];
                                    ImportParameter = templateRow["ParameterName"].ToString();
                                    string NRange = templateRow["NRange"].ToString();
                                    int RequiredFlag = int.Parse(templateRow["RequiredFlag"].ToString());
                                    int Flag = int.Parse(templateRow["Flag"].ToString());
                                    int Id = int.Parse(templateRow["Id"].ToString());
                                    int ListValueTypeId = int.Parse(templateRow["ListValueTypeId"].ToString());

                                    if (RequiredFlag == 1 && !columns.Contains(ImportParameter))
                                    {
                                        strres = strres + ImportParameter + " Column must be required !<br/>";
                                    }

                                    int Area = int.Parse(templateRow["Area"].ToString());

                                    if (Area == (int)GlobalEnum.ExaminationTestName.ExaminationTest && columns.Contains(ImportParameter))
                                    {
                                        int testResult = await objExam.ValidateTest(ImportParameter, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId);

                                        if (testResult == 0)
                                        {
                                            strres = strres + " Invalid Test is " + ImportParameter + ", please import test !<br/>";
                                        }
                                    }
                                }

                                if (dtExcelData.Tables[0].Rows.Count == 0)
                                {
                                    strres += "There is no data";
                                }

                                // First row pass for this branch: duplicate Code and Round pairs,
                                // lookup lists, and the pulmonary Height rule.
                                for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                {
                                    DataRow excelRow = dtExcelData.Tables[0].Rows[i];

                                    if (columns.Contains("Code") && columns.Contains("Round"))
                                    {
                                        string Code = excelRow["Code"].ToString().Replace("'", "''");
                                        string Round = excelRow["Round"].ToString().Replace("'", "''");

                                        // Round is entity-converted before the duplicate Select.
                                        // There is no local try/catch, so an expression error goes
                                        // to the outer handler.
                                        dr = dtExcelData.Tables[0].Select("Code = '" + Code + "' and Round='" + ReplaceReverseSpecialChar1(Round) + "'");
                                        if (dr.Length > 1)
                                        {
                                            strres += " Duplicate Code exists on line " + (i + 2) + " !<br/>";
                                        }
                                    }

                                    if (columns.Contains("Code"))
                                    {
                                        EmpCodeStr = EmpCodeStr + excelRow["Code"].ToString().Replace("'", "''") + ",";
                                    }

                                    if (columns.Contains("SubLocation"))
                                    {
                                        LocationStr = LocationStr + excelRow["SubLocation"].ToString().Replace("'", "''") + ",";
                                    }

                                    if (columns.Contains("SubLocation") && columns.Contains("Round"))
                                    {
                                        SetupStr = SetupStr + excelRow["Round"].ToString().Trim().Replace("'", "''") + "&&" + excelRow["SubLocation"].ToString().Trim().Replace("'", "''") + ",";
                                    }

                                    if (columns.Contains("FVC") || columns.Contains("FEV1") || columns.Contains("PEFR"))
                                    {
                                        // Any one of the three pulmonary columns with a value is
                                        // enough to require a Height. This branch does not require
                                        // all three columns to exist.
                                        bool hasPulmonaryValue = (columns.Contains("FVC") && excelRow["FVC"].ToString() != String.Empty)
                                            || (columns.Contains("FEV1") && excelRow["FEV1"].ToString() != String.Empty)
                                            || (columns.Contains("PEFR") && excelRow["PEFR"].ToString() != String.Empty);

                                        if (hasPulmonaryValue)
                                        {
                                            if (!columns.Contains("Height"))
                                            {
                                                strres += " Height Column must be required, if you are doing pulmonary examination !<br/>";
                                            }
                                            else if (excelRow["Height"].ToString() == String.Empty)
                                            {
                                                strres += " Height is blank on line " + (i + 2) + " !<br/>";
                                            }
                                        }
                                    }
                                }

                                // Lookups run once, with the lists built above, for the session
                                // profile's organisation and examination type 1.
                                CodeDs = await objExam.GetEmployeeCode(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, EmpCodeStr);
                                LocationDs = await objExam.GetLocations(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LocationStr);
                                SetupDs = await objExam.GetSetup(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, SetupStr, 1);

                                // Column names driving the audiometry loop below. Each present,
                                // non-blank cell must be a plain integer no greater than 256.
                                string[] audiometryColumns =
                                {
                                    "Left_ac250", "Left_ac500", "Left_ac1000", "Left_ac2000", "Left_ac3000", "Left_ac4000", "Left_ac6000", "Left_ac8000",
                                    "Right_ac250", "Right_ac500", "Right_ac1000", "Right_ac2000", "Right_ac3000", "Right_ac4000", "Right_ac6000", "Right_ac8000",
                                    "Left_BC250", "Left_BC500", "Left_BC1000", "Left_BC2000", "Left_BC3000", "Left_BC4000", "Left_BC6000", "Left_BC8000",
                                    "Right_BC250", "Right_BC500", "Right_BC1000", "Right_BC2000", "Right_BC3000", "Right_BC4000", "Right_BC6000", "Right_BC8000"
                                };
                                // Remarks use the same wording mapping and remark-table lookup as
                                // in the limit branch.
                                string[] remarkColumns = { "Left_acRemark", "Right_acRemark" };
                                string[] pulmonaryColumns = { "FVC", "FEV1", "PEFR" };

                                // Second row pass: fixed-name format checks, then the
                                // template-driven checks split at template position 6.
                                for (int j = 0; j < dtExcelData.Tables[0].Rows.Count; j++)
                                {
                                    DataRow excelRow = dtExcelData.Tables[0].Rows[j];

                                    if (columns.Contains("By_Rule"))
                                    {
                                        string By_Rule = excelRow["By_Rule"].ToString().Replace("'", "''");

                                        if (By_Rule != string.Empty)
                                        {
                                            By_Rule = By_Rule.ToUpper();

                                            if (By_Rule != "YES" && By_Rule != "Y" && By_Rule != "1" && By_Rule != "N" && By_Rule != "NO" && By_Rule != "0")
                                            {
                                                strres += "By_Rule is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    // Loops over the listed audiometry columns. A column missing
                                    // from the sheet is skipped without a message.
                                    foreach (string audiometryColumn in audiometryColumns)
                                    {
                                        if (columns.Contains(audiometryColumn))
                                        {
                                            string audiometryValue = excelRow[audiometryColumn].ToString().Replace("'", "''");

                                            if (audiometryValue != string.Empty && ValidateAudiometryDatas(audiometryValue) == "false")
                                            {
                                                strres += audiometryColumn + " is not proper on line " + (j + 2) + " !<br/>";
                                            }
                                        }
                                    }

                                    // Each remark is mapped ("Normal hearing" to "Normal",
                                    // "Conductive hearing loss" to "Conduction hearing loss"),
                                    // then looked up by Title.
                                    foreach (string remarkColumn in remarkColumns)
                                    {
                                        if (columns.Contains(remarkColumn))
                                        {
                                            string remark = excelRow[remarkColumn].ToString().Replace("'", "''");

                                            if (remark != string.Empty)
                                            {
                                                if (remark.ToUpper() == "Normal hearing".ToUpper())
                                                {
                                                    remark = "Normal";
                                                }
                                                else if (remark.ToUpper() == "Conductive hearing loss".ToUpper())
                                                {
                                                    remark = "Conduction hearing loss";
                                                }

                                                // The mapped remark is used as the Select literal.
                                                // Apostrophes were doubled above.
                                                dr = RemarkDs.Tables[0].Select("Title = '" + remark + "'");

                                                if (dr.Length == 0 || remark.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                                {
                                                    strres += remarkColumn + " is not proper on line " + (j + 2) + " !<br/>";
                                                }
                                            }
                                        }
                                    }

                                    // Each template row is visited for each sheet row. Positions 6
                                    // and above get the value checks, and 0 to 5 get the identity
                                    // checks.
                                    for (int i = 0; i < TableDs.Tables[0].Rows.Count; i++)
                                    {
                                        DataRow templateRow = TableDs.Tables[0].Rows[i];
                                        ImportParameter = templateRow["ParameterName"].ToString();
                                        int RequiredFlag = int.Parse(templateRow["RequiredFlag"].ToString());
                                        int Flag = int.Parse(templateRow["Flag"].ToString());
                                        string NRange = templateRow["NRange"].ToString();
                                        int Id = int.Parse(templateRow["Id"].ToString());
                                        int ListValueTypeId = int.Parse(templateRow["ListValueTypeId"].ToString());
                                        int Area = int.Parse(templateRow["Area"].ToString());
                                        bool isNumeric = false;

                                        // The same position split as the limit branch. Template
                                        // order decides which checks a parameter receives.
                                        if (i >= 6)
                                        {
                                            // Each pulmonary value is checked only at the template
                                            // row with the same name, for special characters and
                                            // numeric form.
                                            foreach (string pulmonaryColumn in pulmonaryColumns)
                                            {
                                                if (columns.Contains(pulmonaryColumn))
                                                {
                                                    string pulmonaryValue = excelRow[pulmonaryColumn].ToString().Replace("'", "''");

                                                    if (pulmonaryValue != string.Empty && ImportParameter == pulmonaryColumn)
                                                    {
                                                        if (CheckSpecialChar(pulmonaryValue) == "true")
                                                        {
                                                            strres += " " + ImportParameter + " contains special character on " + (j + 2) + " !<br/>";
                                                        }

                                                        float pulmonaryNumber;

                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(pulmonaryValue, out isNumeric, out pulmonaryNumber);

                                                        if (!isNumeric)
                                                        {
                                                            strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                            }

                                            // A found row must also match in its second column,
                                            // ignoring case. The || short-circuit avoids reading
                                            // dr[0] when nothing was found.
                                            if (columns.Contains("ProcessType"))
                                            {
                                                string ProcessType = excelRow["ProcessType"].ToString().Replace("'", "''");

                                                if (ProcessType != string.Empty && ImportParameter == "ProcessType")
                                                {
                                                    dr = ProcessDs.Tables[0].Select("Title = '" + ProcessType + "'");

                                                    if (dr.Length == 0 || ProcessType.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres += " ProcessType is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (columns.Contains("TargetGroup"))
                                            {
                                                string TargetGroup = excelRow["TargetGroup"].ToString().Replace("'", "''");

                                                if (TargetGroup != string.Empty && ImportParameter == "TargetGroup")
                                                {
                                                    // Target groups are compared with entity conversion
                                                    // on both sides.
                                                    dr = TargetGroupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(TargetGroup) + "'");

                                                    if (dr.Length == 0 || ReplaceReverseSpecialChar1(TargetGroup).ToUpper() != ReplaceReverseSpecialChar1(dr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                    {
                                                        strres += " TargetGroup is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (columns.Contains("AgencyName"))
                                            {
                                                string AgencyName = excelRow["AgencyName"].ToString().Replace("'", "''");

                                                if (AgencyName != string.Empty && ImportParameter == "AgencyName")
                                                {
                                                    // Agency names here are entity-converted before
                                                    // matching, whereas the limit branch matches them as
                                                    // written.
                                                    dr = MedicalDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(AgencyName) + "'");

                                                    if (dr.Length == 0 || ReplaceReverseSpecialChar1(AgencyName).ToUpper() != ReplaceReverseSpecialChar1(dr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                    {
                                                        strres += " AgencyName is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (columns.Contains("ColorVision"))
                                            {
                                                string ColorVision = excelRow["ColorVision"].ToString().Replace("'", "''");

                                                if (ColorVision != string.Empty && ImportParameter == "ColorVision")
                                                {
                                                    // Colour vision is matched as written.
                                                    dr = ColorVisionDs.Tables[0].Select("Title = '" + ColorVision + "'");

                                                    if (dr.Length == 0 || ColorVision.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres += " ColorVision is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (columns.Contains(ImportParameter))
                                            {
                                                // Apostrophes are doubled because the value may be
                                                // placed inside a Select expression further down.
                                                string ImportParameterValue = excelRow[ImportParameter].ToString().Replace("'", "''");
                                                // These five vitals use integer range bounds, in the
                                                // branch after the next one.
                                                bool isVitalParameter = ImportParameter == "Height" || ImportParameter == "Weight" || ImportParameter == "Pulse" || ImportParameter == "BPSys" || ImportParameter == "BPDia";

                                                // Non-vital ranged parameters: non-numeric and
                                                // out-of-range values share the single "is not
                                                // proper" message in this branch.
                                                if (Flag <= 1 && NRange != string.Empty && !isVitalParameter)
                                                {
                                                    float minValue = float.Parse(NRange.Split('-')[0]);
                                                    float maxValue = float.Parse(NRange.Split('-')[1]);

                                                    if (ImportParameterValue != "")
                                                    {
                                                        float value;

                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(ImportParameterValue, out isNumeric, out value);

                                                        // float.Parse runs only when isNumeric is true,
                                                        // thanks to short-circuit evaluation. For example,
                                                        // NRange "4.5-11" with "12" is reported.
                                                        if (!isNumeric || float.Parse(ImportParameterValue) < minValue || float.Parse(ImportParameterValue) > maxValue)
                                                        {
                                                            strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                else if (Flag <= 1 && NRange != string.Empty)
                                                {
                                                    // Integer bounds. A decimal or negative bound in
                                                    // NRange makes int.Parse throw, and the outer catch
                                                    // takes over.
                                                    int minValue = int.Parse(NRange.Split('-')[0]);
                                                    int maxValue = int.Parse(NRange.Split('-')[1]);

                                                    if (ImportParameterValue != "")
                                                    {
                                                        bool isValid;

                                                        // Weight may be a decimal, while the other vitals
                                                        // must parse as int.
                                                        if (ImportParameter == "Weight")
                                                        {
                                                            float weight;

                                                            LordeFen.Core.Common.Common.ParseFloatWithoutComma(ImportParameterValue, out isNumeric, out weight);
                                                            isValid = isNumeric;
                                                        }
                                                        else
                                                        {
                                                            int wholeNumber;
                                                            isValid = int.TryParse(ImportParameterValue, out wholeNumber);
                                                        }

                                                        // float.Parse runs only when isValid is true. The
                                                        // bounds test is inclusive on both ends.
                                                        if (!isValid || float.Parse(ImportParameterValue) < minValue || float.Parse(ImportParameterValue) > maxValue)
                                                        {
                                                            strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                else if (Flag == 0 && NRange == string.Empty)
                                                {
                                                    // Habit fields accept only YES, Y or 1, ignoring
                                                    // case, or a blank cell.
                                                    if (ImportParameter == "Alcohol" || ImportParameter == "Smoker" || ImportParameter == "Chewer" || ImportParameter == "AlcoholSocial" || ImportParameter == "Drug")
                                                    {
                                                        if (ImportParameterValue != "")
                                                        {
                                                            ImportParameterValue = ImportParameterValue.ToUpper();
                                                            if (ImportParameterValue != "YES" && ImportParameterValue != "Y" && ImportParameterValue != "1")
                                                            {
                                                                strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                            }
                                                        }
                                                    }
                                                    else if (ImportParameter == "DiseaseSelf" || ImportParameter == "PastHistorySelf" || ImportParameter == "PastHistoryMother" || ImportParameter == "PastHistoryFather" || ImportParameter == "PastHistoryBrother" || ImportParameter == "PastHistorySister" || ImportParameter == "OtherDiseaseSelf")
                                                    {
                                                        // Here the disease fields get only the
                                                        // special-character check. No per-item disease
                                                        // lookup is done in this branch.
                                                        if (ImportParameterValue != "" && CheckSpecialChar(ImportParameterValue) == "true")
                                                        {
                                                            strres += " " + ImportParameter + " contains special character on " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                else if (Flag == 1 && NRange == string.Empty)
                                                {
                                                    // Flag 1 without a range: the value must be numeric,
                                                    // with no bounds.
                                                    if (ImportParameterValue != "")
                                                    {
                                                        float value;

                                                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(ImportParameterValue, out isNumeric, out value);

                                                        if (!isNumeric)
                                                        {
                                                            strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                else if (Flag == 2 && Area == (int)GlobalEnum.ExaminationTestName.ExaminationTest)
                                                {
                                                    // Flag 2 test columns must match a flg 1 list value
                                                    // for the parameter Id and list value type.
                                                    if (ImportParameterValue != "")
                                                    {
                                                        try
                                                        {
                                                            // The value goes into the Select expression.
                                                            // Expression errors are caught and reported as not
                                                            // proper.
                                                            DataRow[] StaticRows = ListDs.Tables[0].Select("Title = '" + ImportParameterValue + "' and ParameterId = '" + Id + "' and StaticListValueTypeId = '" + ListValueTypeId + "' and flg = 1");

                                                            if (StaticRows.Length == 0 || ImportParameterValue.ToUpper() != StaticRows[0].ItemArray[1].ToString().Trim().ToUpper())
                                                            {
                                                                strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            // Any exception in the list lookup is reported for
                                                            // this line rather than failing the whole
                                                            // validation.
                                                            strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                else if (Flag == 2 && Area == (int)GlobalEnum.ExaminationTestName.ExaminationTestStatus && ImportParameter != "ColorVision" && ImportParameterValue != "")
                                                {
                                                    // Status-type Flag 2 columns other than ColorVision
                                                    // must match a flg 2 list value for the parameter
                                                    // Id. A Select error here reaches the outer handler.
                                                    DataRow[] StaticRows = ListDs.Tables[0].Select("Title = '" + ImportParameterValue + "' and ParameterId = '" + Id + "' and flg = 2");

                                                    if (StaticRows.Length == 0 || ImportParameterValue.ToUpper() != StaticRows[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres += " " + ImportParameter + " is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Round is valid only under the SubLocation's
                                            // LocationId, as in the limit branch.
                                            if (columns.Contains("Round") && columns.Contains("SubLocation"))
                                            {
                                                string SubLocation = excelRow["SubLocation"].ToString().Replace("'", "''");
                                                string Round = excelRow["Round"].ToString().Replace("'", "''");

                                                dr = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocation) + "'");

                                                if (dr.Length != 0)
                                                {
                                                    int LocationId = int.Parse(dr[0].ItemArray[0].ToString());

                                                    if (Round == string.Empty && ImportParameter == "Round")
                                                    {
                                                        strres += " Round could not be empty, on line " + (j + 2) + " it is empty !<br/>";
                                                    }
                                                    else if (Round != string.Empty && ImportParameter == "Round")
                                                    {
                                                        // Setups are filtered by the entity-converted Round
                                                        // title and the found LocationId.
                                                        DataRow[] SetupRows = SetupDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(Round) + "' and LocationId = " + LocationId);

                                                        if (SetupRows.Length == 0 || ReplaceReverseSpecialChar1(Round).ToUpper() != ReplaceReverseSpecialChar1(SetupRows[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                        {
                                                            strres += " Round is not proper on line " + (j + 2) + " !<br/>";
                                                        }
                                                    }
                                                }
                                                else if (ImportParameter == "Round")
                                                {
                                                    strres += " Round is not proper on line " + (j + 2) + " !<br/>";
                                                }
                                            }

                                            // SubLocation must be non-empty and present in the
                                            // location table after entity conversion.
                                            if (columns.Contains("SubLocation"))
                                            {
                                                string SubLocation = excelRow["SubLocation"].ToString().Replace("'", "''");

                                                if (SubLocation == string.Empty && ImportParameter == "SubLocation")
                                                {
                                                    strres += " SubLocation could not be empty, on line " + (j + 2) + " it is empty !<br/>";
                                                }
                                                else if (SubLocation != string.Empty && ImportParameter == "SubLocation")
                                                {
                                                    dr = LocationDs.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(SubLocation) + "'");

                                                    if (dr.Length == 0 || ReplaceReverseSpecialChar1(SubLocation).ToUpper() != ReplaceReverseSpecialChar1(dr[0].ItemArray[1].ToString().Trim()).ToUpper())
                                                    {
                                                        strres += " SubLocation is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (columns.Contains("Code"))
                                            {
                                                string Code = excelRow["Code"].ToString().Replace("'", "''");

                                                if (Code == String.Empty && ImportParameter == "Code")
                                                {
                                                    strres += " Code could not be empty, on line " + (j + 2) + " it is empty !<br/>";
                                                }
                                                else if (Code != String.Empty && ImportParameter == "Code")
                                                {
                                                    // The upper-cased code is matched against the
                                                    // employee codes gathered in the first row pass.
                                                    dr = CodeDs.Tables[0].Select("Code = '" + Code.ToUpper() + "'");

                                                    if (dr.Length == 0 || Code.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres += " Code is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (columns.Contains("Examination_Date"))
                                            {
                                                // Examination_Date must be non-empty and in exact
                                                // dd/MM/yyyy form. This branch does not reject
                                                // future dates.
                                                string Examination_Date = excelRow["Examination_Date"].ToString().Replace("'", "''");

                                                if (Examination_Date == string.Empty && ImportParameter == "Examination_Date")
                                                {
                                                    strres += " Examination_Date could not be empty, on line " + (j + 2) + " it is empty !<br/>";
                                                }
                                                else
                                                {
                                                    // Any time part after the first space is dropped
                                                    // before parsing.
                                                    Examination_Date = Examination_Date.Split(" ")[0];

                                                    DateTime DateValue;

                                                    // The parse uses the invariant culture and an exact
                                                    // format, so other layouts fail.
                                                    bool isDate = DateTime.TryParseExact(Examination_Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateValue);

                                                    if (!isDate && ImportParameter == "Examination_Date")
                                                    {
                                                        strres += " Examination_Date is not proper, on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }

                                            if (columns.Contains("Nature_Of_Work"))
                                            {
                                                string Nature_Of_Work = excelRow["Nature_Of_Work"].ToString().Replace("'", "''");

                                                if (Nature_Of_Work != string.Empty && ImportParameter == "Nature_Of_Work")
                                                {
                                                    // Nature of work is matched as written here, without
                                                    // entity conversion.
                                                    dr = NatureDs.Tables[0].Select("Title = '" + Nature_Of_Work + "'");

                                                    if (dr.Length == 0 || Nature_Of_Work.ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        strres += " Nature_Of_Work is not proper on line " + (j + 2) + " !<br/>";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The save left no file, so validation is skipped with this message.
                        strres = "File not exists, Please import file again";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception replaces every gathered message with this single one, so the
                // caller loses the per-line details.
                strres = "Something went wrong";
                Log.Error(ex, ex.Message);
            }

            // The empty string means the sheet passed every check. Otherwise this is the HTML
            // error list or a single message.
            return new JsonResult(strres);
        }
    }
}
