/*
 * Serves version 1.0 POST endpoints for wellness program details, each called with a bearer token.
 * Most endpoints read a JSON body, pass it to ProgramDetailsDA or ProgramMasterDA, and wrap the
 * result in CommonDataOut, with the data serialized to JSON and passed through
 * EncryptAPIData_unicode. Status 1 marks a non-empty list, a non-null object, a positive count or
 * a result other than false; any other result gives 0. Every exception is logged through Serilog
 * and answered with a generic message. UploadFile is different: it stores an uploaded spreadsheet
 * and checks each row against the program's parameters and participants from stored procedures. It
 * then returns the rows with their database ids added, and uses -1 for every failure.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using static LordeFen.SessionHelper.SecuritySession;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using SkiaSharp;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.IO;
using System.Net.Http.Headers;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System.Globalization;
namespace LordeFen.Web.Controllers.Wellness
{
    /// <summary>
    /// The route takes the API version and the action method's name, so each public method below is
    /// its own POST address under this controller. Responses are encrypted with
    /// EncryptAPIData_unicode, which matches the decrypting attribute used on requests.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest] // This attribute is used to Decrypt the Request  
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ProgramDetailsController : ControllerBase
    {
        /// <summary>
        /// Connection string options handed to every data-access object and to clConn, so all
        /// database work here uses the same configured connection strings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        /// <summary>
        /// Supplies WebRootPath, under which UploadFile stores the uploaded spreadsheet, and is
        /// also handed to ProgramMasterDA.
        /// </summary>
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;

        public ProgramDetailsController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> appSettingsProperties)
        {

            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
        }
        /// <summary>
        /// Builds a new ProgramDetailsDA on every access, so no state carries over between calls or
        /// requests.
        /// </summary>
        public ProgramDetailsDA _programDetailsDA { get { return new ProgramDetailsDA(this._strConnectionString); } }
        /// <summary>
        /// Builds a new ProgramMasterDA on every access, passing the connection strings, the
        /// hosting environment and the configuration.
        /// </summary>
        public ProgramMasterDA _programMasterDA { get { return new ProgramMasterDA(this._strConnectionString, this._webHostEnvironment, this._configuration); } }
        /// <summary>
        /// Builds a new clConn on every access, so in UploadFile each getDataSetAsync and
        /// GetSqlParam call in one statement works on its own instance.
        /// </summary>
        private Core.Common.clConn clConnObj { get { return new Core.Common.clConn(this._strConnectionString); } }


        /// <summary>
        /// Reads the whole body as JSON into ProgramDetailsRequest and returns the matching program
        /// detail rows from ProgramDetailsDA.GetProgramDetails. An empty body deserializes to null,
        /// and that null is passed on to the data access unchanged.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadProgramDetails()
        {
            CommonDataOut commonDataOutObj;

            try
            {
                List<ProgramDetails> lstProgramDetails;
                ProgramDetailsRequest programDetailsRequest = null;
                string requestParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestParam = await sr.ReadToEndAsync();
                    programDetailsRequest = JsonConvert.DeserializeObject<ProgramDetailsRequest>(requestParam.ToString());
                }
                var temp = await _programDetailsDA.GetProgramDetails(programDetailsRequest);
                lstProgramDetails = temp;
                // An empty list is still serialized, as "[]", and encrypted, but it gets status 0
                // and "No record found!!!". A null list would throw on Count and end in the catch
                // block.
                commonDataOutObj = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstProgramDetails)),
                    StatusCode = lstProgramDetails.Count > 0 ? 1 : 0,
                    StatusMessage = lstProgramDetails.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Data stays unset in the error response, so clients must check StatusCode before
                // decrypting Data.
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Returns the single ProgramMasterAllDetail for one program, sending only ProgramId from
        /// the request to ProgramMasterDA.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetProgramAllDetails()
        {
            CommonDataOut commonDataOutObj;

            try
            {
                ProgramMasterAllDetail lstProgramMaster;
                ProgramDetailsRequest programDetailsRequest = null;
                string requestParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestParam = await sr.ReadToEndAsync();
                    programDetailsRequest = JsonConvert.DeserializeObject<ProgramDetailsRequest>(requestParam.ToString());
                }
                // A missing or empty body gives a null request, so reading ProgramId throws and
                // the caller gets "Please try again" rather than "No record found!!!".
                var temp = await _programMasterDA.GetAllDetailForProgramMaster(programDetailsRequest.ProgramId);
                lstProgramMaster = temp;
                // Success here depends on the object being non-null, not on a count.
                commonDataOutObj = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstProgramMaster)),
                    StatusCode = lstProgramMaster != null ? 1 : 0,
                    StatusMessage = lstProgramMaster != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Returns the participants of a program from ProgramDetailsDA.GetProgramParticipantList,
        /// using the same request shape and status rules as LoadProgramDetails.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetProgramParticipantList()
        {
            CommonDataOut commonDataOutObj;

            try
            {
                List<ProgramParticipantList> lstProgramDetails;
                ProgramDetailsRequest programDetailsRequest = null;
                string requestParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestParam = await sr.ReadToEndAsync();
                    programDetailsRequest = JsonConvert.DeserializeObject<ProgramDetailsRequest>(requestParam.ToString());
                }
                var temp = await _programDetailsDA.GetProgramParticipantList(programDetailsRequest);
                lstProgramDetails = temp;
                commonDataOutObj = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstProgramDetails)),
                    StatusCode = lstProgramDetails.Count > 0 ? 1 : 0,
                    StatusMessage = lstProgramDetails.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Returns the parameter list used to fill a dropdown, from
        /// ProgramDetailsDA.GetProgramParameterDropdownList, using the same request and status
        /// rules as the other list endpoints.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetProgramParameterDropdownList()
        {
            CommonDataOut commonDataOutObj;

            try
            {
                List<ProgramParameterList> lstProgramDetails;
                ProgramDetailsRequest programDetailsRequest = null;
                string requestParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestParam = await sr.ReadToEndAsync();
                    programDetailsRequest = JsonConvert.DeserializeObject<ProgramDetailsRequest>(requestParam.ToString());
                }
                var temp = await _programDetailsDA.GetProgramParameterDropdownList(programDetailsRequest);
                lstProgramDetails = temp;
                commonDataOutObj = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstProgramDetails)),
                    StatusCode = lstProgramDetails.Count > 0 ? 1 : 0,
                    StatusMessage = lstProgramDetails.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Saves one tracked parameter value through ProgramDetailsDA.SaveProgramParameterTrack and
        /// echoes the returned result, encrypted, in Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveProgramParameterTrack()
        {
            CommonDataOut commonDataOutObj;

            try
            {
                SaveProgramParameterTrackRequest requestParam = null;
                string parameter;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    parameter = await sr.ReadToEndAsync();
                    requestParam = JsonConvert.DeserializeObject<SaveProgramParameterTrackRequest>(parameter);
                }
                var temp = await _programDetailsDA.SaveProgramParameterTrack(requestParam);
                // Only a result equal to false counts as failure. Any other value, true included,
                // gives status 1 and the success message.
                commonDataOutObj = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(temp)),
                    StatusCode = temp is not false ? 1 : 0,
                    StatusMessage = temp is not false ? "Parameter value saved successfully" : "Failed to save parameter value"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Searches program participants with a SearchProgramParticipantRequest and returns the
        /// matches, with status 0 and "No record found!!!" when nothing matches.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchProgramParticipant()
        {
            CommonDataOut commonDataOutObj;

            try
            {
                List<SearchProgramParticipantList> lstProgramDetails;
                SearchProgramParticipantRequest searchProgramParticipantRequest = null;
                string requestParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestParam = await sr.ReadToEndAsync();
                    searchProgramParticipantRequest = JsonConvert.DeserializeObject<SearchProgramParticipantRequest>(requestParam.ToString());
                }
                var temp = await _programDetailsDA.SearchProgramParticipant(searchProgramParticipantRequest);
                lstProgramDetails = temp;
                commonDataOutObj = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstProgramDetails)),
                    StatusCode = lstProgramDetails.Count > 0 ? 1 : 0,
                    StatusMessage = lstProgramDetails.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Takes a multipart form with ProgramId and a spreadsheet. It saves the first file under
        /// the web root, reads its first sheet, and checks the columns and every row. It then adds
        /// ProgramParameterId and ProgramParticipantId to each row and returns the table encrypted.
        /// Nothing is written to the database here beyond the stored-procedure reads.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFile()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                // ProgramId stays 0 when the form field is absent or empty. A non-numeric value
                // makes Convert.ToInt32 throw, which ends in "Error on loading".
                int ProgramId = 0;
                if (!string.IsNullOrEmpty(Request.Form["ProgramId"]))
                {
                    ProgramId = Convert.ToInt32(Request.Form["ProgramId"]);
                }
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                // Only Files[0] is processed. Any further files in the form are ignored.
                if (Request.Form.Files.Count > 0)
                {
                    var uploadPathOrg = Core.Common.Common.CommonUploadDirectory();
                    var webRootPath = _webHostEnvironment.WebRootPath;
                    var newPath = Path.Combine(webRootPath, uploadPathOrg);
                    Microsoft.AspNetCore.Http.IFormFile file = Request.Form.Files[0];
                    // A file rejected by ValidateDefaultExtension is neither saved nor read, so dt
                    // stays empty and the check below reports "File data not found".
                    if (Core.Common.Common.ValidateDefaultExtension(file.FileName))
                    {
                        Core.Common.Common clobj = new Core.Common.Common(_strConnectionString, null);
                        await clobj.UploadImage(file.FileName, file, newPath);
                        // Builds the path to read from the Content-Disposition file name, with
                        // quotes trimmed and any directory part stripped by Path.GetFileName. The
                        // sheet is read only if a file exists at that path.
                        var fileType = ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');
                        var filePath = Path.Combine(newPath, Path.GetFileName(fileType));
                        var exists = System.IO.File.Exists(filePath);
                        if (exists)
                        {
                            // Only the first table of the workbook's data set is checked and
                            // returned.
                            ds = ExportToExcelCommon.ReadExcelDataSet(filePath);
                            dt = ds.Tables[0];
                        }
                    }
                }
                // This one check covers a missing file, a rejected extension, a file that is not
                // at the expected path and a sheet with no rows.
                if (dt.Rows.Count == 0)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File data not found";
                    return commonDataOutObj;
                }
                // Program parameters are looked up for the program and the signed-in user's OrgId
                // from SecuritySession's UserProfile. Participants are looked up for the program
                // alone. Both result sets feed the row checks and the id mapping below.
                DataSet dttableParameters = await clConnObj.getDataSetAsync("[sWellness].[pGetProgramParameters]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rProgramId", SqlDbType.BigInt, ProgramId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, UserProfile.OrgId.ToString()));
                DataSet dttableParticipants = await clConnObj.getDataSetAsync("[sWellness].[pGetProgramParticipantList]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rProgramId", SqlDbType.BigInt, ProgramId.ToString()));
                string sp_empCode = Cresta.t.e.n_.x;
                // The result of this text command is used only as the first argument to
                // ValidateImportFields.
                DataSet importFieldSet = await clConnObj.getDataSetAsync(sp_empCode, CommandType.Text);
                string textres = string.Empty;

                // Validation runs only when CheckDsIsNull(ds) returns true. Otherwise the request
                // ends with "File not found".
                if (Core.Common.Common.CheckDsIsNull(ds))
                {
                    // Both validators return message text, and the results are joined. An empty
                    // textres means both passed and the row checks may run.
                    textres = ExportToExcelCommon.ValidateImportFields(importFieldSet, ds);
                    textres += ExportToExcelCommon.ValidateImportFile(dt);
                    DataTable importDatatable = dt.Clone();
                    for (int i = 0; i < importDatatable.Columns.Count; i++)
                    {
                        if (importDatatable.Columns[i].DataType != typeof(string))
                        {
                            importDatatable.Columns[i].DataType = typeof(string);
                        }
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        importDatatable.ImportRow(dr);
                    }

                }
                else
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File not found";
                    return commonDataOutObj;
                }
                if (textres == "")
                {
                    // dataTable is the same table as dt, so rows are checked here and later given
                    // ids in the same order.
                    DataTable dataTable = ds.Tables[0];
                    DataTable participantTable = dttableParticipants.Tables[0];
                    DataTable parameterTable = dttableParameters.Tables[0];
                    if (dataTable == null || dataTable.Rows.Count == 0)
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = "Import file contains no data";
                        return commonDataOutObj;
                    }

                    // Both sets hold trimmed values and use the default case-sensitive string
                    // comparison. For example, "e01" does not match a participant code stored as
                    // "E01".
                    HashSet<string> participantCodes = participantTable.AsEnumerable().Select(x => x["ParticipantCode"].ToString().Trim()).ToHashSet();
                    HashSet<string> parameterNames = parameterTable.AsEnumerable().Select(x => x["ParameterName"].ToString().Trim()).ToHashSet();
                    // Maps employee code to parameter name to the set of ParameterType values
                    // already seen. It only records First and Last, so that each may appear once
                    // per employee and parameter.
                    Dictionary<string, Dictionary<string, HashSet<string>>> participantParameterTracker = new Dictionary<string, Dictionary<string, HashSet<string>>>();
                    List<string> errors = new List<string>();

                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        DataRow row = dataTable.Rows[i];

                        // Indexing a column the sheet lacks throws, which ends the request with
                        // "Error on loading" instead of a row error.
                        string empCode = row["EmployeeCode"]?.ToString().Trim();
                        string paramType = row["ParameterType"]?.ToString().Trim();
                        string parameter = row["Parameter"]?.ToString().Trim();
                        string dateStr = row["Date"]?.ToString().Trim();
                        string value = row["Value"]?.ToString().Trim();

                        // Every blank required cell adds its own error. Row numbers are i + 2, so
                        // the first data row (i = 0) is reported as Row 2.
                        string[] requiredColumns = new[] { "EmployeeCode", "ParameterType", "Parameter", "Date", "Value" };
                        foreach (var col in requiredColumns)
                        {
                            if (row.IsNull(col) || string.IsNullOrWhiteSpace(row[col].ToString()))
                            {
                                errors.Add($"Row {i + 2}: {col} cannot be blank.");
                            }
                        }

                        // The membership check is skipped for a blank code, so a blank cell yields
                        // only the "cannot be blank" error, not a second one.
                        if (!string.IsNullOrWhiteSpace(empCode) && !participantCodes.Contains(empCode))
                        {
                            errors.Add($"Row {i + 2}: Employee Code '{empCode}' not proper.");
                        }

                        if (!string.IsNullOrWhiteSpace(parameter) && !parameterNames.Contains(parameter))
                        {
                            errors.Add($"Row {i + 2}: Parameter '{parameter}' not valid for this program.");
                        }

                        // ParameterType accepts only First, Other or Last, in any letter case.
                        if (!string.IsNullOrWhiteSpace(paramType) &&
                            !paramType.Equals("First", StringComparison.OrdinalIgnoreCase) &&
                            !paramType.Equals("Other", StringComparison.OrdinalIgnoreCase) &&
                            !paramType.Equals("Last", StringComparison.OrdinalIgnoreCase))
                        {
                            errors.Add($"Row {i + 2}: Invalid ParameterType. Allowed values: First, Other, Last.");
                        }

                        if (!string.IsNullOrWhiteSpace(dateStr))
                        {
                            // The parse is exact with the invariant culture, so dd and MM need two
                            // digits each. A value with a single-digit day or month, or with
                            // dashes, is rejected.
                            if (!DateTime.TryParseExact(dateStr, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                            {
                                errors.Add($"Row {i + 2}: Date must be in format dd/MM/yyyy.");
                            }
                        }

                        // Rows that have both an employee code and a parameter are tracked. For
                        // example, two rows for the same employee and parameter, both typed Last,
                        // give an error on the second. Any number of Other rows is allowed.
                        if (!string.IsNullOrWhiteSpace(empCode) && !string.IsNullOrWhiteSpace(parameter))
                        {
                            if (!participantParameterTracker.ContainsKey(empCode))
                                participantParameterTracker[empCode] = new Dictionary<string, HashSet<string>>();

                            if (!participantParameterTracker[empCode].ContainsKey(parameter))
                                participantParameterTracker[empCode][parameter] = new HashSet<string>();

                            if (paramType.Equals("First", StringComparison.OrdinalIgnoreCase) || paramType.Equals("Last", StringComparison.OrdinalIgnoreCase))
                            {
                                if (participantParameterTracker[empCode][parameter].Contains(paramType))
                                {
                                    errors.Add($"Row {i + 2}: Employee '{empCode}' has multiple '{paramType}' entries for parameter '{parameter}'.");
                                }
                                else
                                {
                                    participantParameterTracker[empCode][parameter].Add(paramType);
                                }
                            }
                        }
                    }

                    // Errors from all rows are gathered before returning and joined with "<br/>",
                    // so the client sees every problem at once.
                    if (errors.Any())
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = string.Join("<br/>", errors);
                        return commonDataOutObj;
                    }
                }
                else
                {
                    // Column or file-level validation messages from textres are returned as they
                    // are, and the row checks are not run.
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = textres;
                    return commonDataOutObj;
                }

                // Lookups are keyed by trimmed, lower-cased names, so matching here ignores case,
                // unlike the validation sets. A duplicate key in either result set makes
                // ToDictionary throw, ending in "Error on loading".
                var dictParameters = dttableParameters.Tables[0].AsEnumerable()
                    .ToDictionary(
                        x => x["ParameterName"].ToString().Trim().ToLower(),
                        x => x["AutoID"].ToString()
                    );

                var dictParticipants = dttableParticipants.Tables[0].AsEnumerable()
                    .ToDictionary(
                        x => x["ParticipantCode"].ToString().Trim().ToLower(),
                        x => x["ProgramParticipantId"].ToString()
                    );

                // The id columns are added to dt only when missing, so values supplied in the
                // sheet under these names are kept unless overwritten below.
                if (!dt.Columns.Contains("ProgramParameterId"))
                    dt.Columns.Add("ProgramParameterId", typeof(string));

                if (!dt.Columns.Contains("ProgramParticipantId"))
                    dt.Columns.Add("ProgramParticipantId", typeof(string));

                // Fills the two id columns row by row. A row whose name or code has no match keeps
                // DBNull in the new column.
                foreach (DataRow dr in dt.Rows)
                {
                    string paramName = dr["Parameter"]?.ToString().Trim().ToLower();
                    string empCode = dr["EmployeeCode"]?.ToString().Trim().ToLower();

                    if (!string.IsNullOrWhiteSpace(paramName) && dictParameters.ContainsKey(paramName))
                        dr["ProgramParameterId"] = dictParameters[paramName];

                    if (!string.IsNullOrWhiteSpace(empCode) && dictParticipants.ContainsKey(empCode))
                        dr["ProgramParticipantId"] = dictParticipants[empCode];
                }
                // The whole sheet, with the added id columns, is returned as JSON in Data.
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
            }
            catch (Exception ex)
            {
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Error on loading";
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Turns the listed escaped forms back into their characters. "&amp;amp;" is replaced
        /// first, so for example "&amp;amp;gt;" becomes "&amp;gt;" and then "&gt;".
        /// </summary>
        private string UndoReplace(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            return str;
        }

        /// <summary>
        /// Adds or updates one session attendance record through
        /// ProgramDetailsDA.AddOrUpdatetProgramSessionAttendance and returns its integer result. A
        /// result above 0 counts as success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddOrUpdatetProgramSessionAttendance()
        {
            CommonDataOut commonDataOutObj;
            string mess = string.Empty;
            try
            {
                int res = 0;
                ProgramSessionAttendance programSessionAttendance = null;
                string requestParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestParam = await sr.ReadToEndAsync();
                    programSessionAttendance = JsonConvert.DeserializeObject<ProgramSessionAttendance>(requestParam.ToString());
                }
                var temp = await _programDetailsDA.AddOrUpdatetProgramSessionAttendance(programSessionAttendance);
                res = temp;

                // The wording depends only on the request's AutoId: above 0 reads as an update,
                // and 0 or below as a new record. The result then decides between that message and
                // the failure text.
                if (programSessionAttendance.AutoId > 0)
                {
                    mess = "record updated successfully";
                }
                else
                {
                    mess = "record saved successfully";
                }
                commonDataOutObj = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(res)),
                    StatusCode = res > 0 ? 1 : 0,
                    StatusMessage = res > 0 ? mess : "Failed to save session attendance"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Lists session attendance records, filtered by a SearchProgramParticipantRequest read
        /// from the body, with status 0 when none are found.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ListProgramSessionAttendance()
        {
            CommonDataOut commonDataOutObj;

            try
            {
                List<ProgramSessionAttendance> lstProgramSessionAttendance;
                SearchProgramParticipantRequest findProgramSessionAttendaceRequest = null;
                string requestParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestParam = await sr.ReadToEndAsync();
                    findProgramSessionAttendaceRequest = JsonConvert.DeserializeObject<SearchProgramParticipantRequest>(requestParam.ToString());
                }
                var temp = await _programDetailsDA.ListProgramSessionAttendance(findProgramSessionAttendaceRequest);
                lstProgramSessionAttendance = temp;
                commonDataOutObj = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstProgramSessionAttendance)),
                    StatusCode = lstProgramSessionAttendance.Count > 0 ? 1 : 0,
                    StatusMessage = lstProgramSessionAttendance.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Returns sub-locations as SelectListItem entries for the request's user and program
        /// context, ready for a dropdown.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ListProgramSubLocationForUser()
        {
            CommonDataOut commonDataOutObj;

            try
            {
                List<SelectListItem> lstProgramSessionAttendance;
                SessionAttendanceStoreLocationRequest requestParam = null;
                string parameter;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    parameter = await sr.ReadToEndAsync();
                    requestParam = JsonConvert.DeserializeObject<SessionAttendanceStoreLocationRequest>(parameter.ToString());
                }
                var temp = await _programDetailsDA.ListProgramSubLocationForUser(requestParam);
                lstProgramSessionAttendance = temp;
                commonDataOutObj = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstProgramSessionAttendance)),
                    StatusCode = lstProgramSessionAttendance.Count > 0 ? 1 : 0,
                    StatusMessage = lstProgramSessionAttendance.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Deletes session attendance through ProgramDetailsDA.DeleteProgramSessionAttendance. A
        /// positive count counts as success, and 0 or less gives "Failed to delete record".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteProgramSessionAttendance()
        {
            CommonDataOut commonDataOutObj;

            try
            {
                int res = 0;
                DeleteProgramSessionAttendaceRequest requestParam = null;
                string requestPar;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestPar = await sr.ReadToEndAsync();
                    requestParam = JsonConvert.DeserializeObject<DeleteProgramSessionAttendaceRequest>(requestPar.ToString());
                }
                var temp = await _programDetailsDA.DeleteProgramSessionAttendance(requestParam);
                res = temp;
                commonDataOutObj = new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(res)),
                    StatusCode = res > 0 ? 1 : 0,
                    StatusMessage = res > 0 ? "Record deleted successfully" : "Failed to delete record"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return commonDataOutObj;
        }
    }
}
