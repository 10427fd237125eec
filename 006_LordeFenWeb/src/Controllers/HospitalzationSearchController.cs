/*
 * Exposes POST endpoints for searching and inserting hospitalization intimation records. Each
 * endpoint gets its input from a JSON body, an uploaded Excel workbook or an outbound call to a
 * configured API, passes it to a fresh HospitalzationSearchDB, and wraps the result in a
 * CommonDataOut whose StatusCode is 1 on success and 0 otherwise. The constructor fixes the
 * organization and user once per request, from SecuritySession when a profile exists and from the
 * OrgId header when not, and that choice selects the connection string for every database call.
 * Excel uploads go through ReadExcelFileByColumnName, which turns header text into column numbers
 * and builds one HospitalRecordRaw per data row. API results are stamped by PrepareHospitalRecords
 * and then go to the same bulk insert. Exceptions inside the actions are logged and returned as a
 * generic failure message rather than rethrown.
 */
using Asp.Versioning;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.ClaimIntimationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route template maps each public action to
    /// api/v{version}/HospitalzationSearch/{MethodName}, so renaming a method changes its URL. The
    /// authorization and DecryptAPIRequest attributes on the class apply to every action below.
    /// </summary>
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiController]
    public class HospitalzationSearchController : Controller
    {
        /// <summary>
        /// Holds the injected value until the constructor replaces it with the connection string
        /// for the resolved organization, so database calls never use the value as injected.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// The organization and user resolved in the constructor. They are passed to the bulk
        /// insert and stamped on records parsed from Excel.
        /// </summary>
        public int cOrgId;
        public long cUserId;
        public readonly IConfiguration _Configuration;
        public readonly IHttpContextAccessor _context;
        private readonly IOptions<AppSettings> appSettings;
        /// <summary>
        /// Both branches resolve an organization id. When the header branch runs and the OrgId
        /// header is missing or not numeric, int.Parse throws while the controller is being built,
        /// which happens before any action's try/catch can handle it.
        /// </summary>
        public HospitalzationSearchController(IOptions<ConnectionStrings> strConnectionString, IConfiguration Configuration, IHttpContextAccessor context)
        {
            _strConnectionString = strConnectionString;
            _Configuration = Configuration;
            _context = context;
            if (SecuritySession.UserProfile != null)
            {
                // This overwrites the injected connection string, so every HospitalzationSearchDB
                // built below talks to the database chosen for this organization.
                _strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
                cOrgId = SecuritySession.UserProfile.OrgId;
                cUserId = SecuritySession.UserProfile.UserId;
            }
            else
            {
                // The header is parsed twice, once to pick the connection string and once to store
                // the id, so both always come from the same header value.
                _strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
                cOrgId = int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]);
                // Requests without a session profile are attributed to user id 1.
                cUserId = 1;
            }
        }

        /// <summary>
        /// Each access builds a new HospitalzationSearchDB, so no database object or state is
        /// shared between actions or between calls within one action.
        /// </summary>
        private HospitalzationSearchDB hospitalzationSearchDB => new HospitalzationSearchDB(_strConnectionString, _Configuration, appSettings);

        /// <summary>
        /// The raw request body is read as JSON and not model-bound. The search result is
        /// serialized and passed through Common.EncryptAPIData_unicode before it is returned. Any
        /// non-null result, including an empty collection, reports StatusCode 1 with "Success".
        /// Only a null result gives 0 with "No record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHospitalSearchList()
        {
            try
            {
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var result = await sr.ReadToEndAsync();
                    var data = result;
                    // A body of the literal JSON null deserializes to null. The null-forgiving
                    // operator only silences the compiler, so that null still reaches the database
                    // layer.
                    var rolesSearch = JsonConvert.DeserializeObject<HospitalzationSearch>(data.ToString());
                    var roledata = await hospitalzationSearchDB.GetHospitalSearchList(rolesSearch!);
                    return new CommonDataOut
                    {
                        Data = roledata != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(roledata)) : null,
                        StatusCode = roledata != null ? 1 : 0,
                        StatusMessage = roledata != null ? "Success" : "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // This line is reached only after an exception has been caught and logged, because the
            // try block always returns.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// The body has the same JSON shape as the search request. Any positive count from the
        /// database layer counts as success, so zero or a negative value both report failure.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InsertHospitalRecord()
        {
            try
            {
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var result = await sr.ReadToEndAsync();
                    var data = result;
                    var rolesSearch = JsonConvert.DeserializeObject<HospitalzationSearch>(data.ToString());
                    int res = await hospitalzationSearchDB.InsertHospitalRecord(rolesSearch!);

                    return new CommonDataOut
                    {
                        StatusCode = res > 0 ? 1 : 0,
                        StatusMessage = res > 0 ? "Record inserted successfully." : "Failed to insert record."
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Request failed, please contact the system administrator."
            };
        }

        /// <summary>
        /// Accepts a multipart form. The checks run in this order: a file is present, the extension
        /// is allowed, the size is within the limit. Only then is the file buffered and parsed.
        /// Each failed check returns its own message before any parsing or database work happens.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InsertHospitalRecordDetails()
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

                // Only the first uploaded file is processed, and any further files in the form are
                // ignored.
                var file = form.Files[0];

                // Validate file type
                var allowedExtensions = new[] { ".xlsx", ".xls" };
                // Lower-casing lets ".XLSX" pass the check. A file name with no extension gives an
                // empty string, which is rejected.
                var extension = Path.GetExtension(file.FileName).ToLower();

                if (!allowedExtensions.Contains(extension))
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Invalid file type. Only Excel files are allowed."
                    };
                }

                // Check file size limit (10MB)
                const long maxFileSize = 10 * 1024 * 1024;
                // The limit is 10 * 1024 * 1024 = 10,485,760 bytes, and the message divides it
                // back down to show "10MB".
                if (file.Length > maxFileSize)
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = $"File size exceeds {maxFileSize / (1024 * 1024)}MB limit."
                    };
                }

                // The upload is copied into a MemoryStream because the reader needs a seekable
                // stream. After the copy the position sits at the end, which is why the reader
                // rewinds it first.
                using var stream = new MemoryStream();
                await file.CopyToAsync(stream);

                Console.WriteLine($"Processing file: {file.FileName}");

                // Read Excel from "Intimation_Data" tab only
                var excelDataList = ReadExcelFileByColumnName(stream);

                // An empty list covers several cases: no text header row, a missing required
                // column, or every data row lacking EMPLOYEE_NO or failing to parse. The reader
                // returns an empty list in all of them.
                if (excelDataList.Count == 0)
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No valid records found in the Intimation_Data tab."
                    };
                }

                Console.WriteLine($"Found {excelDataList.Count} records to insert");

                // Insert parsed data
                int res = await hospitalzationSearchDB.InsertHospitalRecordDetail(excelDataList, cOrgId, cUserId);

                // The message reports the database count next to the parsed count. For example, 40
                // parsed rows and a return of 38 give "38 records inserted successfully ... (out
                // of 40 processed)".
                return new CommonDataOut
                {
                    StatusCode = res > 0 ? 1 : 0,
                    StatusMessage = res > 0
                        ? $"{res} records inserted successfully from Intimation_Data tab (out of {excelDataList.Count} processed)."
                        : "Failed to insert records from Intimation_Data tab."
                };
            }
            catch (Exception ex)
            {
                // Exceptions the reader rethrows, such as a workbook that cannot be opened, end up
                // here and become the generic failure response.
                Log.Error(ex, "Error in InsertHospitalRecordDetails");
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failed, please contact the system administrator."
                };
            }
        }

        /// <summary>
        /// Picks a worksheet, treats the first row containing any text as the header, and maps each
        /// trimmed header name to its column number without regard to case. It stops with an empty
        /// list if EMPLOYEE_NO or BENEFICIARY_NAME is absent. Otherwise it builds a record for each
        /// later non-empty row by looking up values by column name, so column order in the sheet
        /// does not matter.
        /// </summary>
        private List<HospitalRecordRaw> ReadExcelFileByColumnName(Stream stream)
        {
            // The caller's copy leaves the stream at its end, so it must be rewound before
            // ClosedXML can read the workbook.
            stream.Position = 0;
            var excelDataList = new List<HospitalRecordRaw>();

            try
            {
                using var workbook = new XLWorkbook(stream);

                // Get the specific worksheet "Intimation_Data"
                var worksheet = workbook.Worksheets.FirstOrDefault(ws =>
                    ws.Name.Equals("Intimation_Data", StringComparison.OrdinalIgnoreCase));

                // If not found, try to find similar names
                if (worksheet == null)
                {
                    // The fallback takes the first sheet, in workbook order, whose lower-cased
                    // name contains "intimation" or "data". A sheet named "RawData" that comes
                    // before "Intimation_Sheet" would be chosen.
                    worksheet = workbook.Worksheets.FirstOrDefault(ws =>
                        ws.Name.ToLower().Contains("intimation") ||
                        ws.Name.ToLower().Contains("data"));
                }

                // If still not found, use first worksheet but log warning
                if (worksheet == null)
                {
                    // When no sheet name matches, the first sheet is used and only a warning is
                    // logged, so the required-column check is what rejects an unrelated sheet.
                    worksheet = workbook.Worksheets.First();
                    Log.Warning($"'Intimation_Data' tab not found. Using first tab: {worksheet.Name}");
                }
                else
                {
                    Console.WriteLine($"Using worksheet: {worksheet.Name}");
                }

                // Find the header row - typically first row with text
                var headerRow = worksheet.RowsUsed()
                    .FirstOrDefault(r => r.CellsUsed()
                        .Any(c => !string.IsNullOrWhiteSpace(c.GetValue<string>())));

                // Rows that are used but blank, such as formatted empty rows, are skipped when
                // finding the header. A null result means no row on the sheet holds any text.
                if (headerRow == null)
                {
                    Log.Warning("No header row found in Excel file");
                    return excelDataList;
                }

                // Create column map with header names
                var columnMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

                // Read ALL columns from header row
                foreach (var cell in headerRow.Cells())
                {
                    // Header text is trimmed and the map ignores case, so " employee_no " in the
                    // sheet matches the lookup key EMPLOYEE_NO.
                    var headerText = cell.GetValue<string>()?.Trim();
                    // With duplicate header names, the leftmost column wins and later columns with
                    // the same name are never read.
                    if (!string.IsNullOrEmpty(headerText) && !columnMap.ContainsKey(headerText))
                    {
                        columnMap.Add(headerText, cell.Address.ColumnNumber);
                        Console.WriteLine($"Mapped column: '{headerText}' -> Column {cell.Address.ColumnNumber}");
                    }
                }

                // Show all columns found for debugging
                Console.WriteLine("All columns found in Intimation_Data tab:");
                foreach (var col in columnMap.Keys.OrderBy(k => k))
                {
                    Console.WriteLine($"  - '{col}'");
                }

                // Required columns for validation (only the essential ones)
                var requiredColumns = new[] { "EMPLOYEE_NO", "BENEFICIARY_NAME" };
                var missingRequiredColumns = new List<string>();

                // Only these two headers are mandatory. Every other field the record reads falls
                // back to an empty string when its column is absent.
                foreach (var col in requiredColumns)
                {
                    if (!columnMap.ContainsKey(col))
                    {
                        missingRequiredColumns.Add(col);
                        Console.WriteLine($"Missing required column: {col}");
                    }
                }

                // Returning the empty list instead of throwing makes the caller answer "No valid
                // records found".
                if (missingRequiredColumns.Count > 0)
                {
                    Log.Error($"Required columns missing: {string.Join(", ", missingRequiredColumns)}");
                    return excelDataList;
                }

                // Read Data Rows
                var dataRows = worksheet.RowsUsed().Where(r => r.RowNumber() > headerRow.RowNumber());
                // The counter starts at the row after the header and is used only in log messages.
                // The empty-row continue skips the increment at the end of the loop, so after a
                // blank row it no longer matches the sheet row number.
                int rowCount = headerRow.RowNumber() + 1;
                int successCount = 0;

                foreach (var row in dataRows)
                {
                    try
                    {
                        // Skip completely empty rows
                        bool isEmptyRow = !row.CellsUsed()
                            .Any(c => !string.IsNullOrWhiteSpace(c.GetValue<string>()));

                        // A row whose used cells are all whitespace is skipped without a log
                        // entry.
                        if (isEmptyRow)
                            continue;

                        // Read ALL columns from the Excel row (including hidden ones)
                        var hospitalRecord = new HospitalRecordRaw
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
                            CreatedUserId = SecuritySession.UserProfile?.UserId ?? 1,
                            CreatedDateTime = DateTime.Now,
                            IsObsolete = false,
                            Message = getValue("Message")
                        };

                        // Only add if EMPLOYEE_NO is not empty
                        if (!string.IsNullOrWhiteSpace(hospitalRecord.EMPLOYEE_NO))
                        {
                            // A row is kept only when EMPLOYEE_NO has text. A row with a
                            // beneficiary name but a blank employee number is dropped with a
                            // warning.
                            excelDataList.Add(hospitalRecord);
                            successCount++;
                        }
                        else
                        {
                            Log.Warning($"Skipped row {rowCount} - Empty EMPLOYEE_NO");
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while building one row is logged, and that row is left out.
                        // The loop goes on with the remaining rows.
                        Log.Error(ex, $"Error processing row {rowCount}");
                        // Continue with next row instead of failing entire process
                    }

                    // Helper function to get cell values by column name
                    string getValue(string col)
                    {
                        // This local function reads from the row of the current iteration. A
                        // header absent from the map gives an empty string. A date cell is
                        // formatted day/month/four-digit-year. A numeric cell becomes the text
                        // form of its double, so an employee number stored as the number 1001
                        // comes back as "1001".
                        if (columnMap.TryGetValue(col, out var columnNumber))
                        {
                            var cell = row.Cell(columnNumber);
                            var cellValue = cell.GetValue<string>()?.Trim();

                            // Special handling for dates
                            if (cell.DataType == XLDataType.DateTime && cell.GetDateTime() != default(DateTime))
                            {
                                // Date cells are turned into a fixed day-first text format here,
                                // so the raw record carries a string and not a DateTime.
                                return cell.GetDateTime().ToString("dd/MM/yyyy");
                            }

                            // Special handling for numbers
                            if (cell.DataType == XLDataType.Number)
                            {
                                // The number is formatted with the current culture's default
                                // ToString, so a fractional value's decimal separator depends on
                                // the server culture.
                                return cell.GetValue<double>().ToString();
                            }

                            return cellValue ?? string.Empty;
                        }
                        return string.Empty;
                    }

                    // The increment also runs after a row that threw, because the catch lies
                    // inside the loop body.
                    rowCount++;
                }

                Console.WriteLine($"Total valid records read from Intimation_Data: {successCount}");
                return excelDataList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error reading Excel file from Intimation_Data tab");
                // After logging, the exception is rethrown so the calling action's catch turns it
                // into the generic failure response.
                throw;
            }
        }

        // Helper Methods
        private decimal? ParseDecimal(string value)
        {
            // Removes dollar signs, commas and spaces, then parses with decimal.TryParse. For
            // example, "$1,250.50" becomes 1250.50. Blank or still unparseable input gives null
            // instead of throwing.
            if (string.IsNullOrWhiteSpace(value))
                return null;

            // Remove currency symbols, commas, spaces
            string cleaned = value.Trim()
                .Replace("$", "")
                .Replace(",", "")
                .Replace(" ", "");

            if (decimal.TryParse(cleaned, out decimal result))
                return result;

            return null;
        }

        private int? ParseInt(string intString)
        {
            // The input is trimmed before int.TryParse. Values such as "12.0" or "1,000" are
            // rejected and give null.
            if (string.IsNullOrWhiteSpace(intString))
                return null;

            if (int.TryParse(intString.Trim(), out int result))
                return result;

            return null;
        }

        private DateTime? ParseDate(string dateString)
        {
            // The exact formats are tried with the invariant culture, day-first ones before
            // month-first ones. A value that fits both, like 03/04 with a four-digit year, is read
            // day-first. Month-first only applies when the second field exceeds 12. Anything left
            // over goes to a culture-dependent TryParse.
            if (string.IsNullOrWhiteSpace(dateString))
                return null;

            // Try multiple date formats
            string[] formats = {
                "dd/MM/yyyy", "d/M/yyyy", "dd-MM-yyyy", "d-M-yyyy",
                "dd/MM/yy", "d/M/yy", "dd-MM-yy", "d-M-yy",
                "MM/dd/yyyy", "M/d/yyyy"
            };

            if (DateTime.TryParseExact(dateString.Trim(), formats,
                CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
            {
                return result;
            }

            // Try generic parse as fallback
            if (DateTime.TryParse(dateString, out result))
                return result;

            return null;
        }

        // Helper method to get worksheet from workbook
        private IXLWorksheet? GetIntimationDataWorksheet(XLWorkbook workbook)
        {
            // First try exact match
            var worksheet = workbook.Worksheets.FirstOrDefault(ws =>
                ws.Name.Equals("Intimation_Data", StringComparison.OrdinalIgnoreCase));

            // An exact match on "Intimation_Data", ignoring case, is returned first, before any
            // partial name is considered.
            if (worksheet != null)
            {
                Console.WriteLine($"Found worksheet: {worksheet.Name}");
                return worksheet;
            }

            // Try common variations
            string[] possibleNames = { "intimation", "data", "detail", "main", "raw" };

            // Each fragment scans every sheet before the next fragment is tried, so a later sheet
            // containing "data" beats an earlier one containing only "main".
            foreach (var name in possibleNames)
            {
                worksheet = workbook.Worksheets.FirstOrDefault(ws =>
                    ws.Name.ToLower().Contains(name));
                if (worksheet != null)
                {
                    Console.WriteLine($"Found matching worksheet: {worksheet.Name}");
                    return worksheet;
                }
            }

            // Fallback to first worksheet
            worksheet = workbook.Worksheets.First();
            // This fallback returns the first sheet whatever its contents, so this method returns
            // null only if First() has no sheet to return.
            Console.WriteLine($"Using first worksheet: {worksheet.Name}");
            return worksheet;
        }

        /// <summary>
        /// The body is a single HospitalRecordRaw. It is wrapped in a one-element list so the same
        /// search-screen insert used for batches can be reused.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InsertHospitalRecordDetailsForAssignDoctor()
        {
            try
            {
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var result = await sr.ReadToEndAsync();
                    var data = result;
                    var rolesSearch = JsonConvert.DeserializeObject<HospitalRecordRaw>(data);

                    // A body that deserializes to null, such as the literal null, is answered here
                    // without touching the database.
                    if (rolesSearch == null)
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = "No record found to process."
                        };
                    }
                    int res = await hospitalzationSearchDB.InsertHospitalRecordDetailFromSearchScreen(new List<HospitalRecordRaw> { rolesSearch });

                    return new CommonDataOut
                    {
                        StatusCode = res > 0 ? 1 : 0,
                        StatusMessage = res > 0 ? "Record inserted successfully." : "Failed to insert record."
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error in InsertHospitalRecordDetailsForAssignDoctor");
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failed, please contact the system administrator."
                };
            }
        }

        /// <summary>
        /// The body is a JSON array of records. Each record is inserted with its own database call,
        /// so a failure on one does not stop the others. For three records where two succeed and
        /// one fails, StatusCode is 1 and the message names both groups by EmployeeCode.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InsertMultipleHospitalRecords()
        {
            try
            {
                using (StreamReader sr = new StreamReader(this.Request.Body))
                {
                    var result = await sr.ReadToEndAsync();
                    var records = JsonConvert.DeserializeObject<List<HospitalRecordRaw>>(result);

                    if (records == null || !records.Any())
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = "No records found to process."
                        };
                    }

                    List<string> successCodes = new List<string>();
                    List<string> failedCodes = new List<string>();

                    // The records are processed one after another, each call awaited before the
                    // next starts.
                    foreach (var record in records)
                    {
                        try
                        {
                            int res = await hospitalzationSearchDB.InsertHospitalRecordDetailFromSearchScreen(
                                new List<HospitalRecordRaw> { record });

                            if (res > 0)
                                successCodes.Add(record.EmployeeCode);
                            else
                                failedCodes.Add(record.EmployeeCode);
                        }
                        catch
                        {
                            // An exception for one record is recorded as a failure for its
                            // EmployeeCode and not logged, and the loop moves on.
                            failedCodes.Add(record.EmployeeCode);
                        }
                    }

                    string message = "";
                    if (successCodes.Any())
                        message += $"Doctor assigned successfully for: {string.Join(", ", successCodes)}. ";
                    if (failedCodes.Any())
                        message += $"Failed to assign for: {string.Join(", ", failedCodes)}.";

                    // Success means at least one record went in. The trailing space from the
                    // success sentence is trimmed when no failure sentence follows.
                    return new CommonDataOut
                    {
                        StatusCode = successCodes.Any() ? 1 : 0,
                        StatusMessage = message.Trim()
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error in InsertMultipleHospitalRecords");
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failed, please contact the system administrator."
                };
            }
        }

        /// <summary>
        /// Posts an empty JSON object to the URL in configuration, sending the configured value in
        /// the Header-Identifier-Value header. It reads ClaimDetails from the response, stamps the
        /// records in PrepareHospitalRecords and bulk-inserts them with the organization and user
        /// resolved in the constructor.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InsertHospitalRecordDetailsFromApi()
        {
            try
            {
                // A new HttpClient is created for this call and disposed when the using block
                // ends.
                using (var client = new HttpClient())
                {
                    var apiUrl = _Configuration["MediclaimIntimationAPI:CLIAMINTIMATIONAPIURL"];
                    var headerIdentifierValue = _Configuration["MediclaimIntimationAPI:HeaderIdentifierValue"];
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0");
                    client.DefaultRequestHeaders.Add("Header-Identifier-Value", headerIdentifierValue);
                    var jsonBody = new StringContent("{}", Encoding.UTF8);
                    // StringContent with an encoding starts out as text/plain, so the content type
                    // is replaced with application/json.
                    jsonBody.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                    Log.Error("appsetting data fetched");
                    // API CALL
                    var response = await client.PostAsync(apiUrl, jsonBody);

                    // A non-success status returns at once, and the response body is not read.
                    if (!response.IsSuccessStatusCode)
                    {
                        Log.Error("api called");

                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = "Failed to fetch data from Mediclaim API."
                        };
                    }

                    var apiResponseString = await response.Content.ReadAsStringAsync();
                    Log.Error("data ReadAsStringAsync length " + (apiResponseString?.Length ?? 0));
                    // Malformed JSON throws into the catch below. An empty body gives null, which
                    // the null-conditional read of ClaimDetails turns into the "No data received"
                    // response.
                    var apiData = JsonConvert.DeserializeObject<MediclaimApiResponse>(apiResponseString);
                    Log.Error("data deserialized " + apiData);
                    var claimList = apiData?.ClaimDetails;
                    if (claimList == null || claimList.Count == 0)
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = "No data received from Mediclaim API."
                        };
                    }


                    //Prepare data same as Excel
                    var preparedData = PrepareHospitalRecords(claimList);
                    Log.Error("prepared data ");

                    if (preparedData == null || preparedData.Count == 0)
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = "No valid records to insert."
                        };
                    }

                    //  Insert using existing DB method
                    int result = await hospitalzationSearchDB
                        .InsertHospitalRecordDetail(preparedData, cOrgId, cUserId);
                    Log.Error("insert prepared data ");
                    return new CommonDataOut
                    {
                        StatusCode = result > 0 ? 1 : 0,
                        StatusMessage = result > 0
                            ? $"{result} records inserted successfully."
                            : "Failed to insert records."
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error in InsertHospitalRecordDetailsFromApi");
                return new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Request failed, please contact the system administrator."
                };
            }
        }

        /// <summary>
        /// Drops entries whose Message is exactly "No Data Found" (the comparison is
        /// case-sensitive) and stamps the rest. The stamps are the configured default OrgId,
        /// CreatedUserId 0, the current time and a yyyy-MM-dd CreatedDate. Select changes the input
        /// objects in place and returns them, and ToList forces this to run at once.
        /// </summary>
        private List<HospitalRecordRaw> PrepareHospitalRecords(List<HospitalRecordRaw> apiData)
        {
            return apiData
                .Where(x => x.Message != "No Data Found")
                .Select(x =>
                {
                    // Calling ToString on the configuration value throws NullReferenceException
                    // when the DefaultOrgId:OrgId key is absent. That exception reaches the
                    // caller's catch.
                    x.OrgId = _Configuration["DefaultOrgId:OrgId"].ToString();
                    x.CreatedUserId = 0;
                    x.CreatedDateTime = DateTime.Now;
                    x.CreatedDate = DateTime.Now.ToString("yyyy-MM-dd");
                    x.IsObsolete = false;

                    return x;
                })
                .ToList();
        }
        /// <summary>
        /// A response shape with StatusCode and StatusMessage that carries an untyped Table payload
        /// in place of the Data member set on CommonDataOut above.
        /// </summary>
        public class CommonDataOutFile
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }
            public object Table { get; set; }
        }
    }
}
