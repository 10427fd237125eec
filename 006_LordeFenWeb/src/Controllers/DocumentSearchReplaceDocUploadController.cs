/*
 * Rebuilds the periodic-examination document folders for the configured default organisation from
 * the PDF list a stored procedure returns. GetFilesFromDb loads and filters the rows into
 * FileModel objects. Each sync action then maps every row's stored relative path onto
 * wwwroot/Content/<DefaultOrgId>, reports rows whose source file is absent, and acts only for
 * employees whose HistoryData/Periodic/<SetupId>/<EmployeeCode> folder is missing or holds no
 * files. For those employees, SyncDbFilesToLocal and SyncDbFilesToLocalForSelected first delete
 * the history rows through DeleteHistoryData and then pass the PDF bytes to
 * CommonDocumentUploadController.UploadDocument, while SyncDbFilesToLocalToGetEmployees only lists
 * them. The options and host services shared by these steps are the fields set in the constructor.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using MimeKit;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.Data;
using System.Linq;
using LordeFen.Core.Framework.DatabaseBE;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action needs a Bearer-authenticated caller, and the route ends in the action name, so
    /// each public method is its own POST endpoint under the versioned path.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class DocumentSearchReplaceDocUploadController : ControllerBase
    {
        /// <summary>
        /// Holds DefaultConnection and OrgId, and is passed on to every clConn and
        /// CommonDocumentUploadController this class creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;

        /// <summary>
        /// Passed on to each CommonDocumentUploadController built by _generalExaminationUpdateDB.
        /// </summary>
        public readonly IHttpContextAccessor context;
        private readonly IConfiguration configuration;
        private readonly IWebHostEnvironment env;

        /// <summary>
        /// Stores the injected services as given; the helper objects below are built from them on
        /// demand.
        /// </summary>
        public DocumentSearchReplaceDocUploadController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor _context, IConfiguration _configuration, IWebHostEnvironment _env)
        {
            context = _context;
            configuration = _configuration;
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
            env = _env;
        }

        #region AllUpdateDB
        /// <summary>
        /// Builds a new CommonDocumentUploadController on each access, so every upload call below
        /// works with its own instance.
        /// </summary>
        public CommonDocumentUploadController _generalExaminationUpdateDB
        {
            get { return new CommonDocumentUploadController(env, strConnectionString, context, configuration); }
        }
        #endregion


        #region Database Properties
        /// <summary>
        /// Creates a fresh clConn for each database call made by GetFilesFromDb and
        /// DeleteHistoryData.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }

        /// <summary>
        /// Returns the configured default connection string from the same options that clConn
        /// receives.
        /// </summary>
        private string GetConnectionString()
        {
            return strConnectionString.Value.DefaultConnection;
        }
        private string GetConnectionStringOrgId()
        {
            return strConnectionString.Value.OrgId.ToString();
        }
        #endregion DatabaseProperties

        [HttpPost]
        public async Task<IActionResult> SyncDbFilesToLocal()
        {
            // Any exception, including one rethrown by GetFilesFromDb, is logged and turned into a
            // 500 response with StatusCode -1, and the results collected so far are discarded.
            try
            {
                // Get file paths from database
                List<FileModel> fileList = await GetFilesFromDb();
                string physicalDbFilePath;

                // Get the content path for organization
                string contentPath = Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "Content", appSettingsProperties.Value.DefaultOrgId.ToString());
                int filesCreated = 0;
                int filesUpdated = 0;
                int filesUnchanged = 0;
                // These anonymous objects become the JSON response; missing entries also carry the
                // resolved source path, so the caller can see where the file was looked for.
                List<object> missingFiles = new List<object>();
                List<object> synchronizedFiles = new List<object>();

                foreach (var file in fileList)
                {

                    // Skip empty filenames, null paths, or directories
                    if (string.IsNullOrWhiteSpace(file.FileName) ||
                        string.IsNullOrWhiteSpace(file.FilePath) ||
                        (!file.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)))
                    {
                        continue; // Skip invalid entries
                    }


                    // Target folder for the setup is
                    // wwwroot/Content/<DefaultOrgId>/HistoryData/Periodic/<SetupId>. A row without
                    // a usable SetupId gives .../Periodic/0.
                    string totalContentPath = Path.Combine(contentPath, "HistoryData", "Periodic", file.SetupId.ToString());
                    string identifier = appSettingsProperties.Value.DefaultOrgId;
                    // Built with the platform directory separator, so it matches only stored paths
                    // that use that separator after normalisation.
                    string pathToRemove = Path.Combine("..", "..", "..", "Content", identifier);

                    string normalizedPath = file.FilePath.Replace("\\", "/");
                    // Every occurrence of the prefix is removed and leading slashes are trimmed.
                    // For example, with '/' as separator and DefaultOrgId 5,
                    // ..\..\..\Content\5\Docs\a.pdf becomes ../../../Content/5/Docs/a.pdf, then
                    // Docs/a.pdf, and resolves to <contentPath>/Docs/a.pdf. A path without the
                    // prefix is taken as relative to contentPath.
                    string newPath = normalizedPath.Replace(pathToRemove, "").TrimStart('\\', '/');
                    physicalDbFilePath = Path.Combine(contentPath, newPath);

                    // Built from the setup folder before the employee code is appended below, so
                    // the reported location does not include the employee subfolder.
                    var localFilePath = Path.Combine(totalContentPath, file.FileName);

                    // The setup folder is created even when the source file turns out to be
                    // missing.
                    if (!Directory.Exists(totalContentPath))
                    {
                        Directory.CreateDirectory(totalContentPath);
                    }

                    // Check if the file exists in the db path
                    if (!System.IO.File.Exists(physicalDbFilePath))
                    {

                        Console.WriteLine("File not found: " + physicalDbFilePath);
                        // Missing sources are only reported, and no history rows are deleted for
                        // them.
                        missingFiles.Add(new { FileName = file.FileName, DBFilePath = physicalDbFilePath, PhysicalFilePath = localFilePath, employeeCode = file.EmployeeCode });
                        continue; // Skip missing files
                    }
                    // The per-employee folder decides whether this row needs work. An empty
                    // EmployeeCode makes Path.Combine return the setup folder itself, which is
                    // then the folder checked.
                    totalContentPath = Path.Combine(totalContentPath, file.EmployeeCode);

                    // Check for the directory in Periodic folder
                    if (!Directory.Exists(totalContentPath) || Directory.GetFiles(totalContentPath).Length == 0)
                    {

                        List<IFormFile> formFiles = new List<IFormFile>();
                        // GetFilesFromDb never sets ExaminationTypeId, so this is normally the
                        // model default of 1; zero or negative values also fall back to 1.
                        int examinationTypeId = file.ExaminationTypeId > 0 ? file.ExaminationTypeId : 1;

                        // History rows for this setup and employee are removed before the new
                        // upload. If reading the file below throws, the deletion has already
                        // happened and the request ends in the 500 response.
                        await DeleteHistoryData(file.SetupId, file.EmployeeId);


                        // Read as byte array to avoid file locking
                        var fileBytes = await System.IO.File.ReadAllBytesAsync(physicalDbFilePath);
                        var memoryStream = new MemoryStream(fileBytes); // Create an in-memory stream
                        memoryStream.Position = 0;
                        // Wraps the bytes as a form field named "file", with a content type that
                        // MimeKit derives from the file extension, so UploadDocument receives it
                        // like a browser upload.
                        var formFile = new FormFile(memoryStream, 0, memoryStream.Length, "file", file.FileName)
                        {
                            Headers = new HeaderDictionary(),
                            ContentType = MimeTypes.GetMimeType(file.FileName)
                        };

                        formFiles.Add(formFile);
                        // Passes the PDF with the setup id, the fixed folder name Periodic and the
                        // employee code; the remaining arguments are fixed zeros, empty strings
                        // and false.
                        await _generalExaminationUpdateDB.UploadDocument(0, 0, examinationTypeId.ToString(), file.SetupId.ToString(), "Periodic", file.EmployeeCode, "", false, "", formFiles);

                        synchronizedFiles.Add(new { FileName = file.FileName, RoundName = file.RoundName, PhysicalFilePath = localFilePath });
                    }




                }

                // The three counters are returned with their initial values. When nothing is
                // missing, MissingFiles holds a single message object instead of an empty list.
                return Ok(new
                {
                    StatusCode = 1,
                    Message = "PDF file synchronization completed.",
                    FilesCreated = filesCreated,
                    FilesUpdated = filesUpdated,
                    FilesUnchanged = filesUnchanged,
                    MissingFiles = missingFiles.Any() ? missingFiles : new List<object> { new { Message = "No missing files." } },
                    SynchronizedFiles = synchronizedFiles
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, new { StatusCode = -1, Message = "An error occurred. Please contact the system administrator." });
            }
        }



        /// <summary>
        /// Runs the same flow as SyncDbFilesToLocal, but only for the requested employee codes. A
        /// missing body, a null list or an empty list processes every row.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> SyncDbFilesToLocalForSelected([FromBody] SyncRequestModel request)
        {
            try
            {
                // Get file paths from database
                List<FileModel> fileList = await GetFilesFromDb();

                // Filter based on employee codes if provided
                if (request?.EmployeeCodes != null && request.EmployeeCodes.Any())
                {
                    // List.Contains compares ordinally, so each requested code must equal
                    // EmployeeCode exactly, including case.
                    fileList = fileList.Where(f => request.EmployeeCodes.Contains(f.EmployeeCode)).ToList();
                }

                // Get the content path for organization
                string contentPath = Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "Content", appSettingsProperties.Value.DefaultOrgId.ToString());
                int filesCreated = 0;
                int filesUpdated = 0;
                int filesUnchanged = 0;
                List<object> missingFiles = new List<object>();
                List<object> synchronizedFiles = new List<object>();


                foreach (var file in fileList)
                {
                    // Skip empty filenames, null paths, or directories
                    if (string.IsNullOrWhiteSpace(file.FileName) ||
                        string.IsNullOrWhiteSpace(file.FilePath) ||
                        (!file.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)))
                    {
                        continue; // Skip invalid entries
                    }

                    string totalContentPath = Path.Combine(contentPath, "HistoryData", "Periodic", file.SetupId.ToString());
                    string identifier = appSettingsProperties.Value.DefaultOrgId;
                    string pathToRemove = Path.Combine("..", "..", "..", "Content", identifier);

                    string normalizedPath = file.FilePath.Replace("\\", "/");
                    string newPath = normalizedPath.Replace(pathToRemove, "").TrimStart('\\', '/');
                    var physicalDbFilePath = Path.Combine(contentPath, newPath); // Use direct file path

                    var localFilePath = Path.Combine(totalContentPath, file.FileName);

                    if (!Directory.Exists(totalContentPath))
                    {
                        Directory.CreateDirectory(totalContentPath);
                    }

                    // Check if the file exists in the db path
                    if (!System.IO.File.Exists(physicalDbFilePath))
                    {
                        // These missing entries carry no employee code, while the synchronized
                        // entries below do.
                        missingFiles.Add(new { FileName = file.FileName, DBFilePath = physicalDbFilePath, PhysicalFilePath = localFilePath });
                        continue; // Skip missing files
                    }

                    totalContentPath = Path.Combine(totalContentPath, file.EmployeeCode);

                    // Check for the directory in Periodic folder
                    if (!Directory.Exists(totalContentPath) || Directory.GetFiles(totalContentPath).Length == 0)
                    {
                        List<IFormFile> formFiles = new List<IFormFile>();
                        int examinationTypeId = file.ExaminationTypeId > 0 ? file.ExaminationTypeId : 1;

                        // As in SyncDbFilesToLocal, the deletion comes before the file is read, so
                        // a read failure leaves the history rows already removed.
                        await DeleteHistoryData(file.SetupId, file.EmployeeId);

                        // Read as byte array to avoid file locking
                        var fileBytes = await System.IO.File.ReadAllBytesAsync(physicalDbFilePath);
                        var memoryStream = new MemoryStream(fileBytes); // Create an in-memory stream
                        memoryStream.Position = 0;

                        var formFile = new FormFile(memoryStream, 0, memoryStream.Length, "file", file.FileName)
                        {
                            Headers = new HeaderDictionary(),
                            ContentType = MimeTypes.GetMimeType(file.FileName)
                        };

                        formFiles.Add(formFile);
                        await _generalExaminationUpdateDB.UploadDocument(0, 0, examinationTypeId.ToString(), file.SetupId.ToString(), "Periodic", file.EmployeeCode, "", false, "", formFiles);

                        synchronizedFiles.Add(new { FileName = file.FileName, RoundName = file.RoundName, PhysicalFilePath = localFilePath, EmployeeCode = file.EmployeeCode });
                    }
                }

                return Ok(new
                {
                    StatusCode = 1,
                    Message = "PDF file synchronization completed.",
                    FilesCreated = filesCreated,
                    FilesUpdated = filesUpdated,
                    FilesUnchanged = filesUnchanged,
                    MissingFiles = missingFiles.Any() ? missingFiles : new List<object> { new { Message = "No missing files." } },
                    SynchronizedFiles = synchronizedFiles
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, new { StatusCode = -1, Message = "An error occurred. Please contact the system administrator." });
            }
        }


        /// <summary>
        /// Makes the same selection without writing anything: it creates no folders, deletes no
        /// rows and uploads nothing, and only reports which employees lack files in their Periodic
        /// folder.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> SyncDbFilesToLocalToGetEmployees()
        {
            try
            {
                // Get file paths from database
                List<FileModel> fileList = await GetFilesFromDb();

                // Get the content path for organization
                string contentPath = Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "Content", appSettingsProperties.Value.DefaultOrgId.ToString());
                int filesCreated = 0;
                int filesUpdated = 0;
                int filesUnchanged = 0;
                List<object> missingFiles = new List<object>();
                List<object> synchronizedFiles = new List<object>();

                foreach (var file in fileList)
                {
                    // Skip empty filenames, null paths, or directories
                    if (string.IsNullOrWhiteSpace(file.FileName) ||
                        string.IsNullOrWhiteSpace(file.FilePath) ||
                        (!file.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)))
                    {
                        continue; // Skip invalid entries
                    }

                    string totalContentPath = Path.Combine(contentPath, "HistoryData", "Periodic", file.SetupId.ToString());
                    string identifier = appSettingsProperties.Value.DefaultOrgId;
                    string pathToRemove = Path.Combine("..", "..", "..", "Content", identifier);

                    string normalizedPath = file.FilePath.Replace("\\", "/");
                    string newPath = normalizedPath.Replace(pathToRemove, "").TrimStart('\\', '/');
                    var physicalDbFilePath = Path.Combine(contentPath, newPath);

                    var localFilePath = Path.Combine(totalContentPath, file.FileName);

                    // Check if the file exists in the db path
                    if (!System.IO.File.Exists(physicalDbFilePath))
                    {
                        Console.WriteLine("File not found: " + physicalDbFilePath);
                        missingFiles.Add(new { FileName = file.FileName, DBFilePath = physicalDbFilePath, PhysicalFilePath = localFilePath });
                        continue; // Skip missing files
                    }

                    totalContentPath = Path.Combine(totalContentPath, file.EmployeeCode);

                    // Check for the directory in Periodic folder
                    if (!Directory.Exists(totalContentPath) || Directory.GetFiles(totalContentPath).Length == 0)
                    {
                        int examinationTypeId = file.ExaminationTypeId > 0 ? file.ExaminationTypeId : 1;
                        // Each qualifying row adds one entry, so an employee with several PDF rows
                        // appears once per row.
                        synchronizedFiles.Add(new { EmployeeCode = file.EmployeeCode, RoundName = file.RoundName, PhysicalFilePath = localFilePath });
                    }
                }

                // Only SynchronizedFiles is returned; the missing-file entries gathered above are
                // not included in the response.
                return Ok(new
                {
                    StatusCode = 1,
                    Message = "Employees are",
                    SynchronizedFiles = synchronizedFiles
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return StatusCode(500, new { StatusCode = -1, Message = "An error occurred. Please contact the system administrator." });
            }
        }

        /// <summary>
        /// Calls the stored procedure with the default organisation id, keeps rows whose Type is 1
        /// and maps dictionary-shaped rows into FileModel objects. A non-numeric DefaultOrgId makes
        /// int.Parse throw. Any failure is logged and rethrown to the calling action.
        /// </summary>
        private async Task<List<FileModel>> GetFilesFromDb()
        {
            List<FileModel> fileList = new List<FileModel>();

            try
            {
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@rOrgId", SqlDbType.Int) { Value = int.Parse(appSettingsProperties.Value.DefaultOrgId) }
                };

                var result = clConnObj.ExecuteSQL<object>("sSupport.pProviderWiseAppointmentDocListAPiGet", param);

                // Filter only PDF files
                var pdfResult = result.Where(r => (int?)((dynamic)r).Type == 1).ToList();

                if (pdfResult != null && pdfResult.Any())
                {
                    foreach (var row in pdfResult)
                    {
                        // Rows that are not string-keyed dictionaries are skipped without notice.
                        if (row is IDictionary<string, object> dict)
                        {
                            // Absent keys give empty strings or 0, and a value that does not parse
                            // (for example a SetupId of "A1") also becomes 0. ExaminationTypeId is
                            // not read here, so it keeps its default of 1.
                            FileModel fileModel = new FileModel
                            {
                                FileName = dict.ContainsKey("FileName") ? dict["FileName"]?.ToString() : "",
                                FilePath = dict.ContainsKey("FilePath") ? dict["FilePath"]?.ToString() : "",
                                EmployeeCode = dict.ContainsKey("EmployeeCode") ? dict["EmployeeCode"]?.ToString() : "",
                                EmployeeId = dict.ContainsKey("EmployeeId") && long.TryParse(dict["EmployeeId"]?.ToString(), out long empId) ? empId : 0,
                                ProviderId = dict.ContainsKey("ProviderId") && long.TryParse(dict["ProviderId"]?.ToString(), out long provId) ? provId : 0,
                                SetupId = dict.ContainsKey("SetupId") && int.TryParse(dict["SetupId"]?.ToString(), out int setupId) ? setupId : 0,
                                RoundName = dict.ContainsKey("RoundName") ? dict["RoundName"]?.ToString() : ""
                            };

                            // Applies the same PDF-name test the actions repeat, so rows returned
                            // here already meet the actions' own filter.
                            if (!string.IsNullOrEmpty(fileModel.FileName) &&
                                !string.IsNullOrEmpty(fileModel.FilePath) &&
                                fileModel.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                            {
                                fileList.Add(fileModel);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return fileList;
        }


        /// <summary>
        /// Removes tbl_historydata rows with maintypeid 1 for one setup and employee. Errors are
        /// logged but not rethrown, so the caller goes on to upload even when the delete failed.
        /// </summary>
        private async Task DeleteHistoryData(int setupId, long employeeId)
        {
            try
            {
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@setupid", SqlDbType.Int) { Value = setupId },
                    new SqlParameter("@employeeid", SqlDbType.Int) { Value = employeeId }
                };

                // Setup and employee values are sent as parameters rather than being written into
                // the SQL text.
                string query = @"DELETE FROM tbl_historydata WHERE maintypeid = 1 AND setupid = @setupid AND employeeid = @employeeid";

                await clConnObj.ExecuteSQLAsync<object>(query, CommandType.Text, param);
                Console.WriteLine($"Deleted history data for SetupId: {setupId}, EmployeeId: {employeeId}");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, $"Error deleting history data for SetupId: {setupId}, EmployeeId: {employeeId}");
            }
        }


        /// <summary>
        /// Holds one document row from the stored procedure, plus the examination type used for the
        /// upload.
        /// </summary>
        public class FileModel
        {
            public string FileName { get; set; }
            public string FilePath { get; set; }
            public int SetupId { get; set; }
            public long EmployeeId { get; set; }
            public string EmployeeCode { get; set; }
            public long ProviderId { get; set; }
            public string RoundName { get; set; }
            /// <summary>
            /// Defaults to 1 because GetFilesFromDb sets no value for it.
            /// </summary>
            public int ExaminationTypeId { get; set; } = 1;
        }

        /// <summary>
        /// Request body of SyncDbFilesToLocalForSelected; EmployeeCodes may be omitted to select
        /// all rows.
        /// </summary>
        public class SyncRequestModel
        {
            public List<string> EmployeeCodes { get; set; }
        }
    }
}
