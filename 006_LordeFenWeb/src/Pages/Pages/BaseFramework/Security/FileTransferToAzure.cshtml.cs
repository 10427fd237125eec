/*
 * Lets a user browse the folders under the web root's Content directory and list the files and
 * subfolders of a chosen folder. The user can then upload those files to Azure Blob Storage or
 * copy them into another folder inside Content, and each transfer is recorded through the stored
 * procedure [sCommon].[pSendFileToAzure]. OnGet and OnPost fill DirectoryList for the rendered
 * page. The JSON handlers OnPostGetFiles, OnPostEmployeeDetails, OnPostUploadToBlob and
 * OnPostCopyToSystem answer client requests whose bodies carry paths and folder names. Each
 * handler that takes a path from the request checks it with IsUnderContent before enumerating,
 * uploading or copying files. The upload and copy handlers stop at the first rejected or failing
 * entry, and entries handled before it stay transferred and recorded.
 */
using Azure.Storage.Blobs;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public class FileTransferToAzure : MasterPageModel
    {
        /// <summary>
        /// Holds the options that getconnectionstring builds from configuration in the constructor,
        /// not the injected options handed to the base class; clConnObj is built from this value.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> appSettings;
        /// <summary>
        /// Azure Storage connection string read from appSettings:StorageConnection; each upload
        /// request builds a new BlobServiceClient from it.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// Optional prefix for blob names from appSettings:AzureFolder; when it is null or empty,
        /// blob names start at the container root, otherwise a '/' joins the prefix to the relative
        /// name.
        /// </summary>
        public readonly string AzureFolder;
        private readonly IWebHostEnvironment Environment;

        public string? ScreenName { get; set; }

        /// <summary>
        /// Direct subfolders of InputPath, filled by OnGet and OnPost for the page to render.
        /// </summary>
        [BindProperty]
        public List<DirectoryInfo> DirectoryList { get; set; }

        [BindProperty]
        public List<DirectoryInfo> DirectoryListChange { get; set; }

        /// <summary>
        /// Folder whose children are listed; OnGet sets it to WebRootPath\Content, and because of
        /// BindProperty OnPost reads it back from the posted form.
        /// </summary>
        [BindProperty]
        public string InputPath { get; set; }

        public FileTransferToAzure(
                                 Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString,
                                 IHttpContextAccessor httpContextAccessor,
                                 IWebHostEnvironment webHostEnvironment,
                                 Microsoft.Extensions.Configuration.IConfiguration configuration,
                                 Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> _appSettings
                                ) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            Configuration = configuration;
            appSettings = _appSettings;
             ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.FileTransferToAzure, strConnectionString!);
             // The configuration indexer yields null for an absent key, and the ! only silences
             // the nullable warning, so a missing key is not detected here.
             StorageConnection = configuration["appSettings:StorageConnection"]!;
             AzureFolder = configuration["appSettings:AzureFolder"]!;
             Environment = webHostEnvironment;
        }

        public Microsoft.Extensions.Configuration.IConfiguration Configuration { get; }
        /// <summary>
        /// Builds a new clConn on every access, so each use in a handler, including each
        /// GetSqlParam call, works on its own instance.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Answers whether a path is the Content folder under WebRootPath or lies inside it; a null
        /// or empty path is rejected at once.
        /// </summary>
        private bool IsUnderContent(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            // GetFullPath resolves '..' segments, and resolves relative input against the
            // process's current directory; trimming trailing separators makes 'Content' and
            // 'Content\' compare equal.
            string root = Path.GetFullPath(Path.Combine(Environment.WebRootPath, "Content")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // Requiring a separator after the root keeps sibling folders out: with root
            // C:\site\wwwroot\Content, C:\site\wwwroot\Content\A passes but
            // C:\site\wwwroot\ContentOld fails. Case is ignored.
            return full.Equals(root, StringComparison.OrdinalIgnoreCase)
                || full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        public void OnGet(string inputPath = null)
        {
            try
            {
                var finder = new Safety.FileTransferToAzure.PathFinder();
                var contentRootPath = Environment.WebRootPath;
                InputPath = System.IO.Path.Combine(contentRootPath, "Content");
                // GetDirectories is not recursive, so only direct children appear; if Content is
                // missing the call throws, the error is logged below and DirectoryList stays
                // unset.
                DirectoryList = new DirectoryInfo(InputPath).GetDirectories().ToList();                
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                // TempData carries the short message to a later request; the exception detail goes
                // only to the log.
                TempData["ErrorMessage"] = "Error loading directory data. Please check the path.";
            }
        }

        /// <summary>
        /// Lists the direct subfolders of the posted InputPath when it lies inside Content and
        /// exists; otherwise it empties the list and sets an error message.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                // Validate input path
                if (string.IsNullOrEmpty(InputPath) || !IsUnderContent(InputPath) || !System.IO.Directory.Exists(InputPath))
                {
                    // This one message covers all three failures: empty path, path outside
                    // Content, or missing folder.
                    TempData["ErrorMessage"] = "Input path does not exist.";
                    DirectoryList = new List<DirectoryInfo>();
                    return;
                }

                // Get directories
                DirectoryList = new DirectoryInfo(InputPath).GetDirectories().ToList();
            }
            catch (Exception ex)
            {
                // Log the exception
                Serilog.Log.Error(ex, $"Error accessing directories at path: {InputPath}");
                TempData["ErrorMessage"] = "An unexpected error occurred while accessing directories.";
                DirectoryList = new List<DirectoryInfo>(); // Ensure DirectoryList is not null
            }

        }

        /// <summary>
        /// Returns each file found recursively under the chosen folder, with its size in bytes.
        /// success is true only when at least one file is found, so an empty folder and a rejected
        /// path both give false.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> OnPostGetFiles([FromBody] object Obj)
        {
            try
            {
                // The body is bound as object and re-parsed from its string form into a JObject,
                // so the keys directoryName and InputPath must match by exact name.
                dynamic jsonObj = JObject.Parse(Obj.ToString());
                string selectedDirectoryName = jsonObj["directoryName"]?.ToString();
                string initialInputPath = jsonObj["InputPath"]?.ToString();

                // Validate input path
                if (string.IsNullOrEmpty(initialInputPath) || !Directory.Exists(initialInputPath))
                {
                    return new JsonResult(new { success = false, message = "Input path does not exist." });
                }

                // Path.Combine throws when selectedDirectoryName is null, and the catch below
                // turns that into an empty failed result.
                var subpath = Path.Combine(initialInputPath, selectedDirectoryName);

                var contentRootPath = this.Environment.ContentRootPath;
                // Path.Combine returns its second argument unchanged when that argument is rooted,
                // so an absolute InputPath is used as is and ContentRootPath only prefixes a
                // relative one.
                var path = Path.Combine(contentRootPath, subpath);

                // Fall back to the parent directory if the final directory does not exist
                if (!Directory.Exists(path))
                {
                    // Tries the sibling of InputPath once. With InputPath Content\A and name B,
                    // Content\A\B is missing, so Content\B is tried; the Directory.Exists guard
                    // further down handles the case where that is missing too.
                    string parentPath = Directory.GetParent(initialInputPath)?.FullName;
                    if (!string.IsNullOrEmpty(parentPath) && Directory.Exists(parentPath))
                    {
                        path = Path.Combine(parentPath, selectedDirectoryName);
                    }
                }

                // The check runs on the path left after the fallback, so a fallback that lands
                // outside Content is refused.
                if (!IsUnderContent(path))
                {
                    return new JsonResult(new { success = false, files = new List<object>() });
                }

                // Collect all files with their sizes
                var files = new List<object>();
                if (Directory.Exists(path))
                {
                    // AllDirectories includes files in nested folders, and each returned path
                    // begins with path.
                    string[] filePaths = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
                    foreach (string filePath in filePaths)
                    {
                        long fileSize = new FileInfo(filePath).Length;
                        files.Add(new { path = filePath, size = fileSize });
                    }
                }

                // Check if any files exist
                bool filesExist = files.Any();

                return new JsonResult(new { success = filesExist, files = files });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error checking files in selected path.");
                return new JsonResult(new { success = false, files = new List<object>() });
            }
        }


        /// <summary>
        /// Resolves the chosen folder and returns the names of its top-level files, its subfolders
        /// with local creation and last-access times formatted yyyy-MM-dd HH:mm:ss, and the
        /// resolved folder as newpath. success reflects whether top-level files exist, not whether
        /// the folder was found.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> OnPostEmployeeDetails([FromBody] object Obj)
        {
            try
            {
                dynamic jsonObj = JObject.Parse(Obj.ToString());
                string selectedDirectoryName = jsonObj["directoryName"]?.ToString();
                string initialInputPath = jsonObj["InputPath"]?.ToString();
               
                // These calls run before the validation below, so a null InputPath or
                // directoryName throws ArgumentNullException and ends in the generic failure of
                // the catch.
                var subpath = Path.Combine(initialInputPath, selectedDirectoryName);
                var contentRootPath = this.Environment.ContentRootPath;
                var path = Path.Combine(contentRootPath, subpath);

               
                // Validate input path
                if (string.IsNullOrEmpty(initialInputPath) || !Directory.Exists(initialInputPath))
                {
                    return new JsonResult(new { success = false, message = "Input path does not exist." });
                }


                // Ensure the final directory exists
                while (!Directory.Exists(path))
                {
                    // Each pass climbs one level and retries the name there. With InputPath
                    // C:\w\Content\A and name B, it tries C:\w\Content\B, then C:\w\B, then C:\B;
                    // at the drive root GetParent returns null and the handler returns a failure.
                    try
                    {
                        // Move to the parent directory if the final directory does not exist
                        var parent = Directory.GetParent(initialInputPath);
                        initialInputPath = parent?.FullName;

                        // Check if the parent is null or empty, and break the loop
                        if (string.IsNullOrEmpty(initialInputPath))
                        {
                            return new JsonResult(new { success = false, message = "Final directory path does not exist." });
                        }

                        // Recalculate the path for the parent directory
                        path = Path.Combine(initialInputPath, selectedDirectoryName);
                    }
                    catch (DirectoryNotFoundException)
                    {
                        return new JsonResult(new { success = false, message = "An error occurred while checking the directory structure." });
                    }
                }

                // The climb can leave Content, so this check on the folder that was found keeps
                // results inside it; it reuses the not-found message.
                if (!IsUnderContent(path))
                {
                    return new JsonResult(new { success = false, message = "Final directory path does not exist." });
                }

                // Get subdirectories
                var subDir = new DirectoryInfo(path).GetDirectories().ToList();

                // Get files in the directory
                List<string> filePaths = Directory.Exists(path)
                                          ? Directory.GetFiles(path).Select(Path.GetFileName).ToList()
                                          : new List<string>();

                // Check if any files exist
                bool filesExist = filePaths.Any();

                // Prepare subdirectory details
                var subDirDetails = subDir.Select(d => new
                {
                    Name = d.Name,
                    CreationTime = d.CreationTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    LastAccessTime = d.LastAccessTime.ToString("yyyy-MM-dd HH:mm:ss")
                }).ToList();


                // Return combined result
                return new JsonResult(new
                {
                    success = filesExist,
                    filePaths = filePaths, // Array of file paths
                    subDirDetails = subDirDetails, // Details of subdirectories
                    newpath = path // Final path
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error checking files in selected path.");
                // The fallback keeps the same shape as the success reply, with empty lists and an
                // empty newpath, and adds a message.
                return new JsonResult(new
                    {  success= false, filePaths = new List<string>(), subDirDetails = new List<object>(), newpath = string.Empty, message = "An unexpected error occurred." });
            }
        }

        /// <summary>
        /// For each selected entry, uploads one file from the entry's folder to the
        /// lordefencontainer container and records it with pSendFileToAzure. Each entry is a JSON
        /// object with path (a folder under Content), pathwithfilename (a relative name that
        /// becomes the blob name and is split into record fields) and size. Parsing runs outside
        /// the try, so a malformed body throws out of the handler instead of returning JSON.
        /// </summary>
        public async Task<IActionResult> OnPostUploadToBlob([FromBody] object Obj)
        {

            dynamic jsonObj = JObject.Parse(Obj.ToString());
            dynamic selectedFiles = jsonObj["InputFiles"]?.ToObject<List<object>>();

            if (selectedFiles == null || selectedFiles.Count == 0)
            {
                return new JsonResult(new { success = false, message = "No files selected." });
            }
            var connectionString = StorageConnection;
            var blobServiceClient = new BlobServiceClient(connectionString);
            // GetBlobContainerClient makes no service call, so the container is neither created
            // nor checked here.
            var containerClient = blobServiceClient.GetBlobContainerClient("lordefencontainer");

            try
            {
                foreach (var file in selectedFiles)
                {
                    // Reset for each entry; it stays empty when the folder holds no files, and
                    // that empty value is still written to @DocumentFilePath.
                    string uploadedFileUrl = string.Empty;
                    string filePath = file.path;
                    string filePathWithFileName = file.pathwithfilename;
                    // size is read as int here, while OnPostCopyToSystem reads it as long.
                    int fileSize = file.size;

                    // A rejected entry returns at once; blobs uploaded and rows inserted for
                    // earlier entries remain.
                    if (!IsUnderContent(filePath))
                    {
                        return new JsonResult(new { success = false, message = "Error uploading files to Azure." });
                    }

                    // Upload the first file within the selected folder
                    string[] filesInFolder = Directory.GetFiles(filePath, "*.*", SearchOption.AllDirectories);
                    foreach (string fileInFolder in filesInFolder)
                    {

                        // The loop ends after its first pass, so only the first file GetFiles
                        // returns is uploaded, under a name built from pathwithfilename. Example:
                        // AzureFolder Docs and Content\12\Invoice\D7\a.pdf give the blob
                        // Docs/Content/12/Invoice/D7/a.pdf.
                        string azureStorageFilePath = string.IsNullOrEmpty(AzureFolder) ? filePathWithFileName.Replace("\\", "/") : AzureFolder + "/" + filePathWithFileName.Replace("\\", "/");
                        var blobClient = containerClient.GetBlobClient(azureStorageFilePath);
                        using var fileStream = System.IO.File.OpenRead(fileInFolder);
                        // Passing true overwrites any existing blob with the same name.
                        await blobClient.UploadAsync(fileStream, true);

                        uploadedFileUrl = blobClient.Uri.AbsoluteUri;
                        break;
                    }

                    // Insert file details into the database
                    // Parse OrgId and DocumentId from file path
                    var pathSegments = filePathWithFileName.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    // Content\12\Invoice\D7\a.pdf splits on backslashes into five parts, giving
                    // OrgId 12, type Invoice, document id D7 and name a.pdf; parts after the fifth
                    // are ignored, and forward slashes are not split on.
                    if (pathSegments.Length >= 5) // Ensure enough segments for folder structure
                    {
                        if (int.TryParse(pathSegments[1], out int orgId))
                        {
                            string documentType = pathSegments[2]; // segment after OrgId
                            string documentId = pathSegments[3];  // second segment after OrgId
                            string fileName = pathSegments[4];
                                                   
                            try
                            {
                                // Execute the stored procedure with parameters
                                var result = await clConnObj.ExecuteSQLScalarAsync(
                                    "[sCommon].[pSendFileToAzure]",
                                    CommandType.StoredProcedure,
                                    new SqlParameter[]
                                    {
                                        clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId),
                                        clConnObj.GetSqlParam("@DocumentId", SqlDbType.NVarChar, documentId),
                                        clConnObj.GetSqlParam("@DocumentSize", SqlDbType.Int, fileSize.ToString()),
                                        clConnObj.GetSqlParam("@DocumentType", SqlDbType.NVarChar, documentType),
                                        clConnObj.GetSqlParam("@DocumentFilePath", SqlDbType.NVarChar, uploadedFileUrl),
                                        clConnObj.GetSqlParam("@DocumentName", SqlDbType.NVarChar, fileName),
                                        clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                                    }
                                   );

                                // Status is the scalar the procedure returns and is only written
                                // to the console.
                                int Status = Convert.ToInt32(result);
                                uploadedFileUrl = "";
                                
                                Console.WriteLine($"Execution successful. Role: {Status}");
                               
                            }
                            catch (Exception ex)
                            {
                                // Handle exceptions
                                Console.WriteLine("Execution failed: " + ex.Message);
                                // Rethrowing sends the failure to the outer catch, which returns a
                                // generic failure; the blob already uploaded for this entry stays.
                                throw;
                            }

                        }
                        else
                        {
                            // An entry whose second segment is not an integer is skipped for the
                            // database only; its blob is already uploaded and the loop goes on.
                            Serilog.Log.Warning("Failed to parse OrgId or DocumentId from path: " + filePath);
                        }
                    }
                    else
                    {
                        Serilog.Log.Warning("File path does not have enough segments: " + filePath);

                    }
                }

                // Reached when no entry was rejected or threw, even if some entries were skipped
                // for the database.
                TempData["Message"] = "Files uploaded successfully";
                return new JsonResult(new { success = true, message = "Files uploaded successfully." });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error uploading files to Azure.");
                return new JsonResult(new { success = false, message = "Error uploading files to Azure." });
            }
        }

        /// <summary>
        /// For each entry, copies the first file under its path folder into its inputPath folder,
        /// named after the file name in pathwithfilename, then records it with the same stored
        /// procedure. The source folder and the destination file must both lie under Content, and
        /// an existing destination file stops the request.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> OnPostCopyToSystem([FromBody] object Obj)
        {
            dynamic jsonObj = JObject.Parse(Obj.ToString());
            dynamic selectedFiles = jsonObj["InputFiles"]?.ToObject<List<object>>();

            if (selectedFiles == null || selectedFiles.Count == 0)
            {
                return new JsonResult(new { success = false, message = "No files selected." });
            }

            try
            {
                foreach (var file in selectedFiles)
                {
                    string filePath = file.path;
                    string inputPath = file.inputPath;
                    string filePathWithFileName = file.pathwithfilename;
                    // size is read as long here and sent as BigInt.
                    long fileSize = file.size;

                    // Determine the destination path in the system
                    string fileName = Path.GetFileName(filePathWithFileName);
                    // Example: inputPath C:\w\Content\Out and a pathwithfilename ending in a.pdf
                    // give C:\w\Content\Out\a.pdf.
                    string destinationPath = Path.Combine(inputPath, fileName);
                    if (!IsUnderContent(filePath) || !IsUnderContent(destinationPath))
                    {
                        return new JsonResult(new { success = false, message = "Error uploading files to System." });
                    }

                    // Ensure the destination directory exists
                    if (!Directory.Exists(Path.GetDirectoryName(destinationPath)))
                    {
                        // The folder is created before the existence check and the copy, so a
                        // request that stops afterwards can leave a new empty folder behind.
                        Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                    }

                    // Prevent overwriting existing files
                    if (System.IO.File.Exists(destinationPath))
                    {
                        // Entries earlier in the same request are already copied and recorded when
                        // this returns.
                        return new JsonResult(new { success = false, message = $"File '{fileName}' already exists at the destination." });
                    }


                    // Copy the first file within the selected folder
                    string[] filesInFolder = Directory.GetFiles(filePath, "*.*", SearchOption.AllDirectories);
                    foreach (string fileInFolder in filesInFolder)
                    {
                        // Copy the file from the old path to the new path
                        System.IO.File.Copy(fileInFolder, destinationPath);
                        // Only the first file found recursively is copied; File.Copy without
                        // overwrite throws if the destination exists, and if the folder is empty
                        // nothing is copied but the record below is still written.
                        break;
                    }
                    var pathSegments = filePathWithFileName.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    // This layout has one more leading segment: X\Content\12\Invoice\D7\a.pdf
                    // gives OrgId 12 from index 2, then type, id and name from indexes 3 to 5.
                    if (pathSegments.Length >= 6 && int.TryParse(pathSegments[2], out int orgId)) // Ensure enough segments for folder structure
                    {
                        {
                            string documentType = pathSegments[3]; // segment after OrgId
                            string documentId = pathSegments[4];  // second segment after OrgId
                            string fileName1 = pathSegments[5];

                            try
                            {
                                // Execute the stored procedure with parameters
                                var result = await clConnObj.ExecuteSQLScalarAsync(
                                    "[sCommon].[pSendFileToAzure]",
                                    CommandType.StoredProcedure,
                                    new SqlParameter[]
                                    {
                                        clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId),
                                        clConnObj.GetSqlParam("@DocumentId", SqlDbType.NVarChar, documentId),
                                        clConnObj.GetSqlParam("@DocumentSize", SqlDbType.BigInt, fileSize.ToString()),
                                        clConnObj.GetSqlParam("@DocumentType", SqlDbType.NVarChar, documentType),
                                        clConnObj.GetSqlParam("@DocumentFilePath", SqlDbType.NVarChar, destinationPath.Replace("\\", "/")),
                                        clConnObj.GetSqlParam("@DocumentName", SqlDbType.NVarChar, fileName1),
                                        clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                                    }
                                   );

                                int Status = Convert.ToInt32(result);

                                Console.WriteLine($"Execution successful. Role: {Status}");

                            }
                            catch (Exception ex)
                            {
                                // Handle exceptions
                                Console.WriteLine("Execution failed: " + ex.Message);
                                // Rethrowing reaches the outer catch; the file already copied for
                                // this entry stays in place.
                                throw;
                            }


                        }
                    }
                    else
                    {
                        // Covers both too few segments and a non-integer OrgId; the copied file is
                        // kept and the loop continues.
                        Serilog.Log.Warning("Failed to parse OrgId or DocumentId from path: " + filePath);

                    }
                }

                // TempData keeps the message for a later request in addition to the JSON reply.
                TempData["Message"] = "Files uploaded successfully";
                return new JsonResult(new { success = true, message = "Files uploaded successfully." });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error uploading files to System.");
                return new JsonResult(new { success = false, message = "Error uploading files to System." });
            }
        }
    }
}
