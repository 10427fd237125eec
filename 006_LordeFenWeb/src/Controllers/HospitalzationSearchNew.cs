/*
 * Web API for hospitalization intimation records. It searches them, bulk-inserts them from an
 * uploaded spreadsheet or from a configured external claims endpoint, inserts one or many records
 * from the assign-doctor screen, and sends alerts for a set of record ids. The constructor fixes
 * the organisation connection string and the caller's org and user ids once per request, and every
 * database call then goes through a fresh HospitalzationSearchDB built from them. In the
 * spreadsheet path the upload is validated and copied to memory. ReadExcelFileByColumnName then
 * maps header names to column numbers, builds one HospitalRecordRaw per data row, and hands the
 * list to the insert that returns mail details. Every action catches its own exceptions, logs
 * them, and answers with a CommonDataOut whose StatusCode is 1 on success and 0 otherwise.
 */
using Asp.Versioning;

using ClosedXML.Excel;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

using Newtonsoft.Json;

using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Business.Support.ClaimIntimationDA;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;

using System.Globalization;
using System.Text;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes combine the API version, controller name and action name, for example
    /// api/v1.0/HospitalzationSearchNew/InsertMultipleHospitalRecords, and all actions require a
    /// Bearer token.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class HospitalzationSearchNew : Controller
    {
        /// <summary>
        /// Starts as the injected options and is then replaced in the constructor by the connection
        /// string for the caller's organisation, so every later database object targets that
        /// organisation.
        /// </summary>
        readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Organisation of the caller. It comes from the session profile, or from the OrgId request
        /// header when there is no profile, and it is stamped onto spreadsheet rows and passed to
        /// the bulk insert.
        /// </summary>
        public int cOrgId;
        /// <summary>
        /// Caller's user id. It falls back to 1 when the request has no session profile.
        /// </summary>
        public long cUserId;
        public readonly IConfiguration _Configuration;
        public readonly IHttpContextAccessor _context;

        public HospitalzationSearchNew(IOptions<ConnectionStrings> strConnectionString, IConfiguration Configuration, IHttpContextAccessor context)
        {
            _strConnectionString = strConnectionString;
            _Configuration = Configuration;
            _context = context;
            // A session profile takes priority. Without one, the organisation must come from the
            // OrgId header, and int.Parse throws when that header is absent or not an integer, so
            // constructing the controller fails.
            if (SecuritySession.UserProfile != null)
            {
                _strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
                cOrgId = SecuritySession.UserProfile.OrgId;
                cUserId = SecuritySession.UserProfile.UserId;
            }
            else
            {
                _strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
                cOrgId = int.Parse(_context.HttpContext.Request.Headers["OrgId"]);
                cUserId = 1;
            }
        }

        private readonly IOptions<AppSettings> appSettings;

        /// <summary>
        /// Each access creates a new data-access object from the org-specific connection string, so
        /// separate calls within one action use separate instances.
        /// </summary>
        HospitalzationSearchDB hospitalzationSearchDB
        {
            get
            {
                return new HospitalzationSearchDB(_strConnectionString, _Configuration, appSettings);
            }
        }

        /// <summary>
        /// Reads the raw request body as JSON search criteria, queries the database, and returns
        /// the result list serialized to JSON and then encrypted with EncryptAPIData_unicode.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHospitalSearchListNew()
        {
            try
            {
                string sJson = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    sJson = await sr.ReadToEndAsync();
                }

                HospitalzationSearch Model = JsonConvert.DeserializeObject<HospitalzationSearch>(sJson.ToString());


                List<HospitalzationSearch> Result = await hospitalzationSearchDB.GetHospitalSearchListNew((Model));

                // Only a null result counts as no data. An empty list is still non-null, so it
                // gets StatusCode 1 and an encrypted "[]".
                return new CommonDataOut
                {
                    Data = Result != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)) : null,
                    StatusCode = Result != null ? 1 : 0,
                    StatusMessage = Result != null ? "Success" : "No record found!!!",

                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, because the try block always returns otherwise.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failure, please contact to system administrator.",
            };
        }

        /// <summary>
        /// Accepts a multipart upload, reads the first file only, and rejects it before parsing
        /// when there is no file, when the extension is wrong, or when it is too large. The checks
        /// run in that order, so the first failing one sets the message.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InsertHospitalRecordDetailsNew()
        {
            try
            {
                var form = await HttpContext.Request.ReadFormAsync();

                if (form.Files.Count == 0)
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No file uploaded."
                    };
                }

                var file = form.Files[0];
                var allowedExtensions = new[] { ".xlsx", ".xls" };
                // The extension is lower-cased before the comparison, so "Report.XLSX" gives
                // ".xlsx" and is accepted.
                var fileExtension = Path.GetExtension(file.FileName).ToLower();

                if (!allowedExtensions.Contains(fileExtension))
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Invalid file type. Only Excel files are allowed."
                    };
                }

                // Limit is 10 × 1024 × 1024 = 10,485,760 bytes. A file of exactly that size
                // passes, and one byte more is rejected.
                if (file.Length > 10 * 1024 * 1024)
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "File size exceeds 10MB limit."
                    };
                }

                // The upload is buffered in memory so the reader can rewind it to position 0 and
                // open it as a workbook.
                using var stream = new MemoryStream();
                await file.CopyToAsync(stream);

                Console.WriteLine($"Processing file: {file.FileName}");

                // --- Read Excel using ClosedXML ---
                var excelDataList = ReadExcelFileByColumnName(stream);

                // An empty list covers several cases: no header row, missing required columns, or
                // no row with an EMPLOYEE_NO.
                if (excelDataList.Count == 0)
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No valid records found in the Intimation_Data tab."
                    };
                }

                Console.WriteLine($"Found {excelDataList.Count} records to insert");

                // --- Call DB insert procedure ---
                var (result, updatedIds, mailDetailsXml) =
                    await hospitalzationSearchDB.InsertHospitalRecordDetailNewWithMailReturn(excelDataList, cOrgId, cUserId);

                // The success message reports the database's insert count against the number of
                // rows read from the sheet. For example, 40 inserted out of 45 read gives "40
                // records inserted successfully from Intimation_Data tab (out of 45 processed)."
                return new CommonDataOut
                {
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0
                        ? $"{result} records inserted successfully from Intimation_Data tab (out of {excelDataList.Count} processed)."
                        : "Failed to insert records from Intimation_Data tab.",
                    Data = mailDetailsXml
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error in InsertHospitalRecordDetails");
                // This catch also receives exceptions rethrown by ReadExcelFileByColumnName, such
                // as a stream that is not a readable workbook.
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failed, please contact the system administrator."
                };
            }
        }

        /// <summary>
        /// Converts one worksheet into HospitalRecordRaw objects by header name, so columns may
        /// appear in any order. Unknown headers are ignored, and any expected header that is
        /// missing yields empty strings for that field.
        /// </summary>
        private List<HospitalRecordRaw> ReadExcelFileByColumnName(Stream stream)
        {
            // The caller has just written to the stream, so its position is at the end, and
            // XLWorkbook must read from the start.
            stream.Position = 0;

            List<HospitalRecordRaw> recordList = new List<HospitalRecordRaw>();

            try
            {
                using var workbook = new XLWorkbook(stream);

                // Try to find Intimation_Data worksheet first (exact match)
                var worksheet = workbook.Worksheets.FirstOrDefault(ws =>
                    ws.Name.Equals("Intimation_Data", StringComparison.OrdinalIgnoreCase));

                // If not found, try to find tab names that contain "Intimation" or "Data"
                if (worksheet == null)
                {
                    // Matching is by workbook order. The first sheet whose name contains either
                    // "intimation" or "data" wins, so a sheet named "RawData" placed before
                    // "Intimation_Sheet" would be chosen.
                    worksheet = workbook.Worksheets.FirstOrDefault(ws =>
                        ws.Name.ToLower().Contains("intimation") || ws.Name.ToLower().Contains("data"));
                }

                // If still not found, use the first worksheet (original behavior)
                if (worksheet == null)
                {
                    // First() throws when the workbook has no worksheets, and the outer catch logs
                    // and rethrows that exception.
                    worksheet = workbook.Worksheets.First();
                    Serilog.Log.Warning($"'Intimation_Data' tab not found. Using first tab: {worksheet.Name}");
                }
                else
                {
                    Console.WriteLine($"Using worksheet: {worksheet.Name}");
                }

                // Find the header row (first row that has data)
                var headerRow = worksheet.RowsUsed()
                    .FirstOrDefault(r => r.CellsUsed().Any(c => !string.IsNullOrWhiteSpace(c.GetValue<string>())));

                // The header is the first used row with a non-blank cell, so leading blank rows
                // are skipped. A header on row 3 means data is read from row 4 onward.
                if (headerRow == null)
                {
                    Serilog.Log.Warning("No header row found in Excel file");
                    return recordList;
                }

                // Header names are compared ignoring case, so "employee_no" in the sheet satisfies
                // the lookup for "EMPLOYEE_NO".
                var columnMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

                // Map columns with case-insensitive comparison
                foreach (var cell in headerRow.Cells())
                {
                    string columnName = cell.GetValue<string>()?.Trim();
                    // When a header name repeats, only its first (leftmost) column is mapped, and
                    // later duplicates are ignored.
                    if (!string.IsNullOrEmpty(columnName) && !columnMap.ContainsKey(columnName))
                    {
                        columnMap.Add(columnName, cell.Address.ColumnNumber);
                        Console.WriteLine($"Mapped column: '{columnName}' -> Column {cell.Address.ColumnNumber}");
                    }
                }

                // Log all columns found in the Intimation_Data tab
                Console.WriteLine("All columns found in Intimation_Data tab:");
                foreach (var key in columnMap.Keys.OrderBy(k => k))
                {
                    Console.WriteLine($"  - '{key}'");
                }

                // Check for required columns
                var requiredColumns = new[] { "EMPLOYEE_NO", "BENEFICIARY_NAME" };
                // Reading stops with an empty list unless both EMPLOYEE_NO and BENEFICIARY_NAME
                // headers exist. Having the headers does not require any row to have values in
                // them.
                var missingColumns = new List<string>();

                foreach (var col in requiredColumns)
                {
                    if (!columnMap.ContainsKey(col))
                    {
                        missingColumns.Add(col);
                        Console.WriteLine($"Missing required column: {col}");
                    }
                }

                if (missingColumns.Any())
                {
                    Serilog.Log.Error($"Required columns missing: {string.Join(", ", missingColumns)}");
                    return recordList;
                }

                // Start reading from row AFTER header
                var dataRows = worksheet.RowsUsed().Where(r => r.RowNumber() > headerRow.RowNumber());
                // Counter used only to label rows in log messages. It starts one past the header
                // and advances at the end of each loop pass.
                int rowNumber = headerRow.RowNumber() + 1;
                int validRecords = 0;

                foreach (var row in dataRows)
                {
                    // A failure while building one row is logged and that row is dropped, and
                    // reading carries on with the next row.
                    try
                    {
                        // Skip completely empty rows
                        if (!row.CellsUsed().Any(c => !string.IsNullOrWhiteSpace(c.GetValue<string>())))
                        {
                            continue;
                        }

                        // Every field is read as text through getValue, while OrgId, CreatedUserId
                        // and the creation time come from this controller rather than from the
                        // sheet.
                        var raw = new HospitalRecordRaw
                        {
                            EMPLOYEE_NO = getValue("EMPLOYEE_NO"),
                            BENEFICIARY_NAME = getValue("BENEFICIARY_NAME"),
                            AGE = getValue("AGE"),
                            RELATION = getValue("RELATION"),
                            NATURE_OF_ILLNESS = getValue("NATURE_OF_ILLNESS"),
                            PROPOSER_NAME = getValue("PROPOSER_NAME"),
                            MOBILE_NO = getValue("MOBILE_NO"),
                            HOSPITAL_NAME = getValue("HOSPITAL_NAME"),
                            NETWORK_CITY = getValue("NETWORK_CITY"),
                            STATE = getValue("STATE"),
                            TREATING_DOCTOR = getValue("TREATING_DOCTOR"),
                            DT_OF_ADMISSION = getValue("DT_OF_ADMISSION"),
                            DT_OF_DISCHARGE = getValue("DT_OF_DISCHARGE"),
                            STATUS_OF_INTIMATION = getValue("STATUS_OF_INTIMATION"),
                            TYPE_OF_INTIMATION = getValue("TYPE_OF_INTIMATION"),
                            FIR_NO = getValue("FIR_NO"),
                            DT_OF_FILE_RECD = getValue("DT_OF_FILE_RECD"),
                            CLAIM_TYPE = getValue("CLAIM_TYPE"),
                            INTIMATION_NO = getValue("INTIMATION_NO"),
                            DATE_OF_INTIMATION = getValue("DATE_OF_INTIMATION"),
                            TPA_CARD_NO = getValue("TPA_CARD_NO"),
                            GRADE = getValue("GRADE"),
                            GROUP_CODE = getValue("GROUP_CODE"),
                            MODE_OF_STATUS = getValue("MODE_OF_STATUS"),
                            TAT = getValue("TAT"),
                            ADMISSION_TYPE = getValue("ADMISSION_TYPE"),
                            EST_AMT = getValue("EST_AMT"),
                            NETWORK_STATUS = getValue("NETWORK_STATUS"),
                            TAT_GODI = getValue("TAT_GODI"),
                            TAT_BAND_GODI = getValue("TAT_BAND_GODI"),
                            OrgId = cOrgId.ToString(),
                            CreatedUserId = cUserId,
                            CreatedDateTime = DateTime.Now,
                            IsObsolete = false,
                            Message = getValue("MESSAGE"),


                        };

                        // Only add records that have an EMPLOYEE_NO
                        if (!string.IsNullOrWhiteSpace(raw.EMPLOYEE_NO))
                        {
                            // Rows with a blank EMPLOYEE_NO are skipped here, even though
                            // BENEFICIARY_NAME is not checked per row.
                            recordList.Add(raw);
                            validRecords++;
                        }
                        else
                        {
                            Serilog.Log.Warning($"Skipped row {rowNumber} - Empty EMPLOYEE_NO");
                        }
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, $"Error processing row {rowNumber}");
                    }

                    // Local function that captures the current row and columnMap. Date cells are
                    // formatted as dd/MM/yyyy text, and numeric cells are turned into text through
                    // double. Other cells return their trimmed text, and a header missing from the
                    // sheet returns an empty string.
                    string getValue(string col)
                    {
                        if (columnMap.TryGetValue(col, out int idx))
                        {
                            var cell = row.Cell(idx);

                            // Handle different data types properly
                            string value = cell.GetValue<string>()?.Trim();

                            if (cell.DataType == XLDataType.DateTime)
                            {
                                var dateValue = cell.GetDateTime();
                                // A date cell holding the default DateTime value does not return
                                // here. It falls through to the plain trimmed text of the cell
                                // instead.
                                if (dateValue != default(DateTime))
                                {
                                    return dateValue.ToString("dd/MM/yyyy");
                                }
                            }
                            else if (cell.DataType == XLDataType.Number)
                            {
                                // Numbers become double text in the current culture, so an
                                // employee number 1045 stored as a number yields "1045" and 2.5
                                // yields "2.5" under a culture using a dot decimal separator.
                                return cell.GetValue<double>().ToString();
                            }

                            return value ?? string.Empty;
                        }
                        return string.Empty;
                    }
                    rowNumber++;
                }

                Console.WriteLine($"Total valid records read from Intimation_Data: {validRecords}");
                return recordList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error reading Excel file from Intimation_Data tab");
                // Rethrowing hands the error to InsertHospitalRecordDetailsNew, whose catch
                // returns the generic failure response.
                throw;
            }
        }

        // Helper methods for parsing



        private decimal? ParseDecimal(string value)
        {
            // Blank input gives null rather than zero, so callers can tell a missing value from 0.
            if (string.IsNullOrWhiteSpace(value))
                return null;

            // Remove $ and any commas/spaces
            string cleaned = value.Trim()
                .Replace("$", "")
                .Replace(",", "")
                .Replace(" ", "");

            // After the dollar sign, commas and spaces are removed, "$1,234.50" becomes "1234.50"
            // and parses to 1234.50 under the current culture. Text such as "abc" gives null.
            if (decimal.TryParse(cleaned, out decimal result))
                return result;

            return null;
        }





        private int? ParseInt(string intString)
        {
            if (string.IsNullOrWhiteSpace(intString))
                return null;

            // The input is trimmed, so " 42 " gives 42. A value with a fraction such as "4.2", or
            // one outside the int range, gives null.
            if (int.TryParse(intString.Trim(), out int result))
                return result;

            return null;
        }

        private DateTime? ParseDate(string dateString)
        {
            if (string.IsNullOrWhiteSpace(dateString))
                return null;

            // Try multiple date formats
            string[] formats = {
                "dd/MM/yyyy", "d/M/yyyy", "dd-MM-yyyy", "d-M-yyyy",
                "dd/MM/yy", "d/M/yy", "dd-MM-yy", "d-M-yy",
                "MM/dd/yyyy", "M/d/yyyy"
            };

            // Day-first patterns are listed before month-first ones, so a string where both parts
            // are 12 or less, laid out as dd/MM/yyyy, is read as day then month. The month-first
            // patterns only succeed when the day-first ones cannot.
            if (DateTime.TryParseExact(dateString.Trim(),
                                     formats,
                                     CultureInfo.InvariantCulture,
                                     DateTimeStyles.None,
                                     out DateTime result))
            {
                return result;
            }

            // If standard parsing fails, try general DateTime.TryParse
            if (DateTime.TryParse(dateString, out result))
            {
                return result;
            }

            // Null means neither the fixed patterns nor the culture-based parse accepted the text.
            return null;
        }


        // Enhanced worksheet finder method
        private IXLWorksheet GetIntimationDataWorksheet(XLWorkbook workbook)
        {
            // Try exact match first
            var worksheet = workbook.Worksheets
                .FirstOrDefault(ws => ws.Name.Equals("Intimation_Data", StringComparison.OrdinalIgnoreCase));

            // An exact name match, ignoring case, is returned at once without trying the keyword
            // list.
            if (worksheet != null)
            {
                Console.WriteLine($"Found worksheet: {worksheet.Name}");
                return worksheet;
            }

            // Try partial matches for common names
            string[] possibleNames = { "intimation", "data", "detail", "main", "raw" };

            // Keywords are tried in priority order across all sheets. A sheet containing
            // "intimation" is preferred over one containing "data", even when the "data" sheet
            // comes first in the workbook.
            foreach (var name in possibleNames)
            {
                worksheet = workbook.Worksheets
                    .FirstOrDefault(ws => ws.Name.ToLower().Contains(name));

                if (worksheet != null)
                {
                    Console.WriteLine($"Found matching worksheet: {worksheet.Name}");
                    return worksheet;
                }
            }

            // If nothing found, use the first visible worksheet
            worksheet = workbook.Worksheets.First();
            // Reached when no keyword matched. Worksheets.First() is taken as it stands, without
            // checking whether that sheet is visible.
            Console.WriteLine($"Using first worksheet: {worksheet.Name}");
            return worksheet;
        }
        /// <summary>
        /// Inserts the single record sent as JSON through the search-screen insert. It wraps the
        /// record in a one-element list and returns the ids the database reports as updated.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InsertHospitalRecordDetailsForAssignDoctor()
        {
            try
            {
                string sJson = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    sJson = await sr.ReadToEndAsync();
                }

                HospitalRecordRaw Model = JsonConvert.DeserializeObject<HospitalRecordRaw>(sJson);
                // An empty body or the JSON literal null deserializes to null and is answered here
                // without touching the database.
                if (Model == null)
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found to process.",
                    };
                }
                var result = await hospitalzationSearchDB.InsertHospitalRecordDetailFromSearchScreenNew(new List<HospitalRecordRaw> { Model });
                var (result1, mailDetailsXml, updatedIds) = result;
                // The ids are returned comma-separated, for example [5, 9] becomes "5,9", and an
                // empty list gives an empty string.
                var ids = string.Join(",", updatedIds);
                return new CommonDataOut
                {
                    StatusCode = result1 > 0 ? 1 : 0,
                    StatusMessage = result1 > 0 ? "Record inserted successfully." : "Failed to insert record.",
                    Data = ids,
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error in InsertHospitalRecordDetailsForAssignDoctor");
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failed, please contact the system administrator.",
                };
            }
        }

        /// <summary>
        /// Takes a JSON array of records and inserts them one at a time, so a failure on one
        /// record, whether a zero result or an exception, does not stop the others.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InsertMultipleHospitalRecords()
        {
            try
            {
                string sJson = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    sJson = await sr.ReadToEndAsync();
                }

                // Deserialize as list
                List<HospitalRecordRaw> recordList =
                    JsonConvert.DeserializeObject<List<HospitalRecordRaw>>(sJson);

                // Both a null body and an empty array "[]" end here with StatusCode 0.
                if (recordList == null || !recordList.Any())
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No records found to process.",
                        Data = null
                    };
                }

                // Prepare result messages
                List<string> successCodes = new List<string>();
                List<string> failedCodes = new List<string>();
                List<long> allUpdatedIds = new List<long>();

                // Each record is sent as its own one-element list. Success and failure are tracked
                // by EmployeeCode, so records sharing a code appear more than once in the message.
                foreach (var record in recordList)
                {
                    try
                    {
                        var result = await hospitalzationSearchDB.InsertHospitalRecordDetailFromSearchScreenNew(
                            new List<HospitalRecordRaw> { record });

                        var (resultCode, mailDetailsXml, updatedIds) = result;
                        if (resultCode > 0)
                        {
                            successCodes.Add(record.EmployeeCode);
                            if (updatedIds.Any())
                                allUpdatedIds.AddRange(updatedIds);
                        }
                        else
                        {
                            failedCodes.Add(record.EmployeeCode);
                        }
                    }
                    catch
                    {
                        // Exceptions from a single record are swallowed and the record is counted
                        // as failed, so the outer catch only sees errors outside the loop.
                        failedCodes.Add(record.EmployeeCode);
                    }
                }

                // Prepare summary message
                string message = "";
                // With successes A1 and A2 and failure B1 the message is "Doctor assigned
                // successfully for: A1, A2. Failed to assign for: B1.", and Trim removes the
                // trailing space when there are no failures.
                if (successCodes.Any())
                    message += $"Doctor assigned successfully for: {string.Join(", ", successCodes)}. ";
                if (failedCodes.Any())
                    message += $"Failed to assign for: {string.Join(", ", failedCodes)}.";

                // Combine all updated IDs (if needed later)
                string ids = string.Join(",", allUpdatedIds);

                // StatusCode is 1 when at least one record succeeded, even if others failed.
                return new CommonDataOut
                {
                    StatusCode = successCodes.Any() ? 1 : 0,
                    StatusMessage = message.Trim(),
                    Data = ids
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error in InsertMultipleHospitalRecords");
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failed, please contact the system administrator.",
                    Data = null
                };
            }
        }

        /// <summary>
        /// Pulls claim records from the endpoint configured under MediclaimIntimationAPI by POSTing
        /// an empty JSON object. It then stamps the returned records with creation details and
        /// inserts them through the same bulk insert as the spreadsheet upload.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InsertHospitalRecordDetailsFromApiNew()
        {
            try
            {
                // A new HttpClient is created and disposed for each call, and its default headers
                // carry the configured identifier value on every request it sends.
                using var client = new HttpClient();

                var apiUrl = _Configuration["MediclaimIntimationAPI:CLIAMINTIMATIONAPIURL"];
                var headerValue = _Configuration["MediclaimIntimationAPI:HeaderIdentifierValue"];

                // ✅ Clear headers and add all required headers
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.UserAgent.ParseAdd("GICTPA/1.0");
                client.DefaultRequestHeaders.Add("Header-Identifier-Value", headerValue);

                // ✅ Create request body with blank JSON object
                var requestBody = new StringContent("{}", Encoding.UTF8);
                requestBody.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                Serilog.Log.Error("appsetting data fetched");
                var response = await client.PostAsync(apiUrl, requestBody);

                // Any non-2xx status ends the action before the body is read.
                if (!response.IsSuccessStatusCode)
                {
                    Serilog.Log.Error("api called");
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Failed to fetch data from Mediclaim API."
                    };
                }

                var jsonResponse = await response.Content.ReadAsStringAsync();
                Serilog.Log.Error("data ReadAsStringAsync length " + (jsonResponse?.Length ?? 0));
                var apiResponse = JsonConvert.DeserializeObject<MediclaimApiResponse>(jsonResponse);
                Serilog.Log.Error("data deserialized " + apiResponse);
                // Only the ClaimDetails list is used, and a missing response object or list is
                // treated the same as an empty one.
                var data = apiResponse?.ClaimDetails;

                if (data == null || data.Count == 0)
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No data received from Mediclaim API."
                    };
                }

                // Records whose Message is exactly "No Data Found" are dropped, so a response made
                // only of such entries returns "No valid records to insert."
                var hospitalRecords = PrepareHospitalRecords(data);
                Serilog.Log.Error("prepared data ");
                if (hospitalRecords == null || hospitalRecords.Count == 0)
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No valid records to insert."
                    };
                }

                // The records carry the OrgId from DefaultOrgId:OrgId, while the call passes
                // cOrgId from this request's session or header.
                var (result, updatedIds, mailDetailsXml) =
                    await hospitalzationSearchDB.InsertHospitalRecordDetailNewWithMailReturn(hospitalRecords, cOrgId, cUserId);
                Serilog.Log.Error("insert prepared data ");
                return new CommonDataOut
                {
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0
                        ? $"{result} records inserted successfully."
                        : "Failed to insert records.",
                    Data = mailDetailsXml
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error in InsertHospitalRecordDetailsFromApi");
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failed, please contact the system administrator."
                };
            }
        }




        /// <summary>
        /// Filters and stamps the API records in place. The Select returns the same objects after
        /// setting their fields, so the caller's list elements are changed too.
        /// </summary>
        private List<HospitalRecordRaw> PrepareHospitalRecords(List<HospitalRecordRaw> apiData)
        {
            var hospitalRecords = apiData
            .Where(x => x.Message != "No Data Found") // skip unwanted records
            .Select(x =>
            {
                // The organisation comes from configuration rather than from the caller. A missing
                // key makes ToString throw, and the caller's catch turns that into a failure
                // response.
                x.OrgId = _Configuration["DefaultOrgId:OrgId"].ToString();
                x.CreatedUserId = 0;
                x.CreatedDateTime = DateTime.Now;
                // CreatedDate is the yyyy-MM-dd text form of the same local time stored in
                // CreatedDateTime, taken from a separate DateTime.Now call.
                x.CreatedDate = DateTime.Now.ToString("yyyy-MM-dd");
                x.IsObsolete = false;
                return x;
            })
            .ToList();

            return hospitalRecords;
        }



        /// <summary>
        /// Sends the hospitalization alert for the given record ids and then runs doctor alert
        /// processing for the organisation. The alert is sent first, so if it throws, the doctor
        /// alerts are not processed and the response is a failure.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ProcessHospitalizationAlerts([FromBody] ProcessAlertsRequest request)
        {
            try
            {
                // We extract these from the session or auth context rather than passing them manually
                int orgId = SecuritySession.UserProfile.OrgId;
                long userId = SecuritySession.UserProfile.UserId;

                Serilog.Log.Error($"Processing background alerts for {request.UpdatedIds.Count} records");

                // Send the alert
                await SendHospitalizationAlertEMail(
                    orgId,
                    userId,
                    string.Join(",", request.UpdatedIds),
                    request.HospitalAssignButton,
                    request.SourceEvent);

                Serilog.Log.Information($"Alert sent for ID: {string.Join(",", request.UpdatedIds)}");

                // ✅ Process Doctor Alerts Triggered Alert Engine
                await hospitalzationSearchDB.ProcessDoctorAlerts(orgId);
                


                // The success message counts the ids received, for example three ids give
                // "Successfully processed 3 alerts." with Data "1,2,3" if those were the ids.
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = $"Successfully processed {request.UpdatedIds.Count} alerts.",
                    Data = string.Join(",", request.UpdatedIds)
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error in ProcessHospitalizationAlerts");
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Failed to process background alerts." };
            }
        }



        /// <summary>
        /// Packs the comma-separated ids and the event flags into an SMSPredefine, which also names
        /// StoredProcedure as its script type. It then passes it to AlertNotification.SendAlert
        /// with the fixed alert identifier 109, using this controller's org-specific connection
        /// string.
        /// </summary>
        private async Task SendHospitalizationAlertEMail(int orgId, long userId, string Ids, bool hospitalAssignButton, string SourceEvent)
        {
            SMSPredefine sms = new SMSPredefine();
            sms.MultipleIds = Ids;
            sms.ScriptType = "StoredProcedure";
            sms.UserId = userId;
            sms.OrgId = orgId;
            sms.SourceEvent = SourceEvent;
            sms.hospitalAssignbutton = hospitalAssignButton;
            AlertNotification AN = new AlertNotification(_strConnectionString, _Configuration, appSettings);
            await AN.SendAlert(109, sms, orgId, userId);
        }


        /// <summary>
        /// Response shape with a StatusCode, a StatusMessage and a Table payload object in place of
        /// Data.
        /// </summary>
        public class CommonDataOutFile
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public object Table { get; set; }
        }

        /// <summary>
        /// JSON body for ProcessHospitalizationAlerts. UpdatedIds are joined with commas for the
        /// alert, and the flag and event name are passed to the alert unchanged.
        /// </summary>
        public class ProcessAlertsRequest
        {
            public List<long> UpdatedIds { get; set; }
            public bool HospitalAssignButton { get; set; }
            public string SourceEvent { get; set; }
        }
    }
}
