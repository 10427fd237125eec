/*
 * Bearer-authenticated, versioned API controller that maintains local copies of stored documents
 * and feeds files into the document upload flow. SyncDbFilesToLocal takes the PDF rows from
 * GetFilesFromDb and copies each source file into a per-organisation HistoryData folder under
 * wwwroot. For each file it records whether it was created, updated, unchanged or missing.
 * ProcessAppointmentFiles reads one file per DataSet row from wwwroot, wraps it as an IFormFile
 * and passes it to CommonDocumentUploadController.UploadDocument. The helper properties build a
 * fresh upload controller or connection object on every access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using MimeKit;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authorization;
using System.Data;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Infrastructure.Business.ProviderAppointment.ScheduleDA;
using LordeFen.Core.Business.Master.ScheduleBE;
using LordeFen.Portal.Pages.Pages.OnboardingDocument;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Onboarding.GeneralDA;
using LordeFen.Portal.Portal.Onboarding.GeneralVM;
using Asp.Versioning;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// With attribute routing, the action method name forms the last route segment after the
    /// version and the controller name.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4, 10)]

    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class DocumentSearchReplaceDmeldeZa : ControllerBase
    {
        /// <summary>
        /// The constructor does not set env, so it stays null and _generalExaminationUpdateDB
        /// resolves the environment from the request services instead.
        /// </summary>
        private readonly IWebHostEnvironment env;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor context;
        private readonly IConfiguration configuration;
        public DocumentSearchReplaceDmeldeZa(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor _context, IConfiguration _configuration)
        {
            context = _context;
            configuration = _configuration;
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;

        }

        /// <summary>
        /// A new CommonDocumentUploadController is built on every get. Because it reads
        /// HttpContext, it can only be used while a request is being handled.
        /// </summary>
        public CommonDocumentUploadController _generalExaminationUpdateDB
        {
            get
            {
                return new CommonDocumentUploadController(env ?? (IWebHostEnvironment)HttpContext.RequestServices.GetService(typeof(IWebHostEnvironment)), strConnectionString, context, configuration);
            }
        }

        /// <summary>
        /// Each access creates a new clConn from the connection string options.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        private string GetConnectionString() { return strConnectionString.Value.DefaultConnection; }
        private string GetConnectionStringOrgId() { return strConnectionString.Value.OrgId.ToString(); }

        #region Sync Files From Db 

        /// <summary>
        /// There is no HTTP method attribute, so the attribute route matches any verb.
        /// </summary>
        public async Task<IActionResult> SyncDbFilesToLocal()
        {
            try
            {
                // GetFilesFromDb logs and rethrows its failures, so a database error ends in the
                // catch below with a 500.
                var filesFromDb = await GetFilesFromDb();

                //Get physical path 
                var currentDirectory = Directory.GetCurrentDirectory();
                // The path is based on the process working directory, not the web root. For
                // example, DefaultOrgId "12" gives <cwd>/wwwroot/Content/12.
                var contentPath = Path.Combine(currentDirectory, "wwwroot", "Content", appSettingsProperties.Value.DefaultOrgId.ToString());

                int filesCreated = 0;
                int filesUpdated = 0;
                int filesUnchanged = 0;

                var missingFiles = new List<object>();
                var synchronizedFiles = new List<object>();

                foreach (var file in filesFromDb)
                {
                    // This repeats the PDF and non-empty filter that GetFilesFromDb already
                    // applies.
                    if (!string.IsNullOrWhiteSpace(file.FileName) && !string.IsNullOrWhiteSpace(file.FilePath) && file.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        // For example, SetupId 7 and EmployeeCode "E100" give
                        // .../HistoryData/Periodic/7/E100. A null code puts the files directly in
                        // the setup folder.
                        string localFilesPath = Path.Combine(contentPath, "HistoryData", "Periodic", file.SetupId.ToString(), file.EmployeeCode ?? string.Empty);
                        if (!Directory.Exists(localFilesPath))
                        {
                            Directory.CreateDirectory(localFilesPath);
                        }
                        // The stored path's fixed relative prefix is swapped for contentPath. A
                        // path without that prefix is left as is, so GetFullPath resolves it
                        // against the working directory.
                        string physicalDbFilePath = file.FilePath.Replace("../../../Content/9999", contentPath);

                        // Normalize the path to resolve ".." properly
                        physicalDbFilePath = Path.GetFullPath(physicalDbFilePath);

                        //Get local file path to save in local file system
                        string localFilePath = Path.Combine(localFilesPath, file.FileName);

                        //Not Found files validation in original path

                        if (!System.IO.File.Exists(physicalDbFilePath))
                        {
                            // A missing source is only listed. No local copy is written, and the
                            // loop moves on to the next row.
                            missingFiles.Add(new { FileName = file.FileName, physicalDbFilePath = physicalDbFilePath, localFilePath = localFilePath });
                            Console.WriteLine($"File not found: {physicalDbFilePath}");
                            continue;
                        }
                        // The whole PDF is loaded into memory so it can be written out or
                        // compared.
                        byte[] pdfBytes = await System.IO.File.ReadAllBytesAsync(physicalDbFilePath);

                        if (!System.IO.File.Exists(localFilePath))
                        {
                            await System.IO.File.WriteAllBytesAsync(localFilePath, pdfBytes);
                            filesCreated++;
                            synchronizedFiles.Add(new { FileName = file.FileName, physicalDbFilePath = physicalDbFilePath, localFilePath = localFilePath, Action = "Created" });
                        }
                        else
                        {
                            var existingBytes = await System.IO.File.ReadAllBytesAsync(localFilePath);
                            // A byte-for-byte comparison decides between overwriting the copy
                            // (Updated) and leaving it as is (Unchanged).
                            if (!pdfBytes.SequenceEqual(existingBytes))
                            {
                                await System.IO.File.WriteAllBytesAsync(localFilePath, pdfBytes);
                                filesUpdated++;
                                synchronizedFiles.Add(new { FileName = file.FileName, physicalDbFilePath = physicalDbFilePath, localFilePath = localFilePath, Action = "Updated" });
                            }
                            else
                            {
                                filesUnchanged++;
                                synchronizedFiles.Add(new { FileName = file.FileName, physicalDbFilePath = physicalDbFilePath, localFilePath = localFilePath, Action = "Unchanged" });
                            }
                        }
                    }
                }

                //return sucess with synchronized files count
                return Ok(new
                {
                    Status = 1,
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
                Log.Error(ex, ex.Message);
                // Any failure during the sync, including a file read or write error, stops the
                // whole run and returns only this message. The counts gathered so far are not
                // returned.
                return StatusCode(500, new { Status = -1, Message = "An error occurred. Please contact the system administrator." });
            }
        }


        #endregion

        #region Get Files From Db (Internal Method)


        /// <summary>
        /// One stored-procedure row as used by the sync.
        /// </summary>
        public class FileModel
        {
            public string FileName { get; set; }
            public string FilePath { get; set; }

            public int SetupId { get; set; }
            public int EmployeeId { get; set; }
            public string EmployeeCode { get; set; }
        }
        //Get Files From Db 

        private async Task<List<FileModel>> GetFilesFromDb()
        {
            // A failure anywhere below is logged and rethrown, so the sync reports an error. A
            // non-numeric DefaultOrgId also ends here.
            List<FileModel> fileDetailsList = new List<FileModel>();

            try
            {

                // Create SQL parameter with strongly typed value
                var sqlParameters = new[]
                {
                        new SqlParameter("@rOrgId", SqlDbType.Int) { Value = int.Parse(appSettingsProperties.Value.DefaultOrgId) }
                };

                // Execute stored procedure
                var dbResult = clConnObj.ExecuteSQL<dynamic>("sSupport.pProviderWiseAppointmentDocListAPiGet", sqlParameters);

                // Filter only Type = 1 records
                var filteredDbResult = dbResult.Where(r => r.Type == 1).ToList();

                // Each row is read through IDictionary<string, object>, and rows that do not
                // expose it are skipped. A missing column becomes an empty string, and a missing
                // or unparsable SetupId becomes 0.
                if (filteredDbResult != null && filteredDbResult.Any())
                {
                    foreach (var item in filteredDbResult)
                    {
                        // Iterate properties dynamically
                        var properties = item as IDictionary<string, object>;

                        if (properties != null)
                        {
                            // Extract relevant properties safely
                            var fileDetail = new FileModel
                            {
                                FileName = properties.ContainsKey("FileName") ? properties["FileName"]?.ToString() : "",
                                FilePath = properties.ContainsKey("FilePath") ? properties["FilePath"]?.ToString() : "",
                                SetupId = properties.ContainsKey("SetupId") && int.TryParse(properties["SetupId"]?.ToString(), out int setupId) ? setupId : 0,
                                EmployeeCode = properties.ContainsKey("EmployeeCode") ? properties["EmployeeCode"]?.ToString() : ""

                            };



                            // Add to list if valid
                            if (!string.IsNullOrEmpty(fileDetail.FileName) && !string.IsNullOrEmpty(fileDetail.FilePath) && fileDetail.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                            {
                                // Only rows with a file name, a path and a .pdf extension (in any
                                // letter case) are kept.
                                fileDetailsList.Add(fileDetail);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Log any unexpected exceptions
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace for the caller's catch.
                throw;
            }

            // The list is empty when the procedure returns no qualifying rows.
            return fileDetailsList;
        }


        #endregion

        #region Download and Upload Files (Internal Method)


        /// <summary>
        /// For each row of every table, reads the Id, OrgId and name columns to find a file, then
        /// uploads it with the row's examination details. A missing column makes the DataRow
        /// indexer throw outside the per-row try, which stops the whole method.
        /// </summary>
        private async Task ProcessAppointmentFiles(DataSet resultDataSet, short examinationTypeId)
        {
            // One list is reused for every row and cleared after each one, so each UploadDocument
            // call gets at most the current row's file.
            var formFilesList = new List<IFormFile>();
            foreach (DataTable table in resultDataSet.Tables)
            {
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        // Ensure valid data before processing
                        string ContactManagerID = row["Id"] != DBNull.Value ? Convert.ToString(row["Id"]) : string.Empty;
                        string OrgId = row["OrgId"] != DBNull.Value ? Convert.ToString(row["OrgId"]) : string.Empty;
                        string FileName = row["name"] != DBNull.Value ? Convert.ToString(row["name"]) : string.Empty;
                        string configid = row["configid"] != DBNull.Value ? Convert.ToString(row["configid"]) : string.Empty;

                        // A row missing OrgId, Id or name is logged and skipped for reading. It
                        // still reaches the upload step, but with an empty list nothing is
                        // uploaded.
                        if (!string.IsNullOrWhiteSpace(OrgId) && !string.IsNullOrWhiteSpace(ContactManagerID) && !string.IsNullOrWhiteSpace(FileName))
                        {
                            try
                            {
                                // Construct the local file download URL
                                var serverUrl = $"{Request.Scheme}://{Request.Host.Value}";


                                // Instead of HTTP request, read the file from the local file system
                                var localFilePath = Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "Content", OrgId, "ProviderAppointmentDocuments", ContactManagerID, FileName);

                                if (!System.IO.File.Exists(localFilePath))
                                {
                                    // This is caught just below, so a missing file is only logged
                                    // and that row uploads nothing.
                                    throw new FileNotFoundException($"The file '{FileName}' does not exist in the local file system.");
                                }

                                // Read the file content as a byte array
                                byte[] fileBytes = await System.IO.File.ReadAllBytesAsync(localFilePath);

                                // Convert the byte array into an IFormFile
                                var memoryStream = new MemoryStream(fileBytes);
                                memoryStream.Position = 0; // Reset stream position for reading

                                // The form field is named "file" and spans the whole buffer.
                                // MimeKit picks the content type from the file name's extension.
                                var formFile = new FormFile(memoryStream, 0, memoryStream.Length, "file", FileName)
                                {
                                    Headers = new HeaderDictionary(), // Empty headers can be set if needed
                                    ContentType = MimeTypes.GetMimeType(FileName) // Determine MIME type
                                };

                                // Add the file to the upload list
                                formFilesList.Add(formFile);
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, $"Error processing File download.");
                            }
                        }
                        else
                        {
                            Log.Error("Invalid data row: OrgId, ProviderAppointmentId, or FileName is missing.");
                        }
                        string EnterpriseID = "1";
                        string employeeCode = row["EmployeeCode"] != DBNull.Value ? Convert.ToString(row["EmployeeCode"]) : string.Empty;
                        string anExaminationTypeName = row["ExaminationTypeName"] != DBNull.Value ? Convert.ToString(row["ExaminationTypeName"]) : string.Empty;

                        // The examination type sent with the upload comes from the row's
                        // ExaminationTypeId1 column, not from the method's examinationTypeId
                        // parameter.
                        string ExaminationTypeId = row["ExaminationTypeId1"] != DBNull.Value ? Convert.ToString(row["ExaminationTypeId1"]) : string.Empty;
                        string setupid = row["SetupId"] != DBNull.Value ? Convert.ToString(row["SetupId"]) : string.Empty;



                        // An upload is attempted only when this row's file was read successfully.
                        if (formFilesList.Count > 0)
                        {
                            //Upload the file to the DB using CommonDocumentUploadController
                            await _generalExaminationUpdateDB.UploadDocument(0, 0, ExaminationTypeId, setupid, anExaminationTypeName, employeeCode, "", false, "", formFilesList, 0, 0);
                        }

                        // Clearing here stops one row's file from being uploaded again with the
                        // next row.
                        formFilesList.Clear();
                    }
                }
            }
        }

        #endregion
    }
}
