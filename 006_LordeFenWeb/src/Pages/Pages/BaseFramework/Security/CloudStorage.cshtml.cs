/*
 * Lists storage folders and their files for a Razor page, reading from one of three places chosen
 * by the per-user "Utility.UploadConfiguration" value: the web root's Content folder ("Local
 * Drive" or null), the configured DocumentPath ("Different Drive"), or, for any other value, a
 * blob container under the "Content/" prefix. OnGet fills DirectoryList with each top-level folder
 * and its size. OnPostGetFiles and OnPostEmployeeDetails take a JSON body with directoryName and
 * InputPath and answer with JSON: file URLs in the first case, child folders and file names in the
 * second. Every handler reads the configuration value again and branches the same way. The disk
 * branches check resolved paths with IsWithinRoot, and the blob branches page through listings
 * until the continuation token is null.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.Safety.FileTransferToAzure;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    /// <summary>
    /// Page model whose handlers share the roots read in the constructor (web root, DocumentPath)
    /// and rebuild blob clients on each request.
    /// </summary>
    public class CloudStorage : MasterPageModel
    {
        /// <summary>
        /// Built by getconnectionstring from configuration; the injected options value is passed
        /// only to the base constructor.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> appSettings;
        public readonly string StorageConnection;
        public readonly string AzureFolder;
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Root folder for "Different Drive" mode; listings, relative file paths and IsWithinRoot
        /// checks in that mode are all measured from it.
        /// </summary>
        public readonly string DocumentPath;
        public string ScreenName { get; set; }
        /// <summary>
        /// Folder rows shown on the page; OnGet fills it and OnPost empties it when InputPath fails
        /// validation.
        /// </summary>
        [BindProperty]
        public List<DirectoryWithSize> DirectoryList { get; set; }
        [BindProperty]
        public List<DirectoryWithSize> SavedFileList { get; set; }
        [BindProperty]
        public List<DirectoryInfo> DirectoryListChange { get; set; }
        /// <summary>
        /// Absolute folder being listed (web root plus "Content", or DocumentPath); posted back so
        /// OnPost can re-check it.
        /// </summary>
        [BindProperty]
        public string InputPath { get; set; }
        /// <summary>
        /// Holds "Local Drive", "Different Drive", or any other value, which selects blob storage.
        /// </summary>
        [BindProperty]
        public string UploadConfiguration { get; set; }

        /// <summary>
        /// One row per folder; for blob folders only Name, Path and SizeInGB are set, since blob
        /// prefixes carry no creation or access times.
        /// </summary>
        public class DirectoryWithSize
        {
            public string Name { get; set; }
            public string Path { get; set; }
            public DateTime CreationTime { get; set; }
            public DateTime LastAccessTime { get; set; }
            /// <summary>
            /// Disk folders are rounded to three decimals and blob folders to two, so the two modes
            /// show different precision.
            /// </summary>
            public double SizeInGB { get; set; }
            public decimal FileSize { get; set; }
        }
        public CloudStorage(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IWebHostEnvironment webHostEnvironment, Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> _appSettings) : base(httpContextAccessor, _strConnectionString)
		{
            // Must run before SetScreenTitle below, which reads this field.
            this.strConnectionString = getconnectionstring(configuration);
            Configuration = configuration;
            appSettings = _appSettings;
            ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.BaseframeworkScreenId.Utilities.CloudStorage, this.strConnectionString);
            // The remaining appSettings keys give the storage connection, the Azure folder and
            // DocumentPath; a missing key yields null.
            StorageConnection = configuration["appSettings:StorageConnection"];
            AzureFolder = configuration["appSettings:AzureFolder"];
            Environment = webHostEnvironment;
            DocumentPath = configuration["appSettings:DocumentPath"];
        }
        public Microsoft.Extensions.Configuration.IConfiguration Configuration { get; }

        /// <summary>
        /// Builds a new clConn on every access, so callers should keep the instance if they need it
        /// more than once.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(this.strConnectionString); }
        }
        /// <summary>
        /// Lists the first level of folders from the backend the user setting selects; any
        /// exception is logged and leaves an error in TempData instead of failing the page.
        /// </summary>
        public async Task OnGet(string? inputPath = null)
        {
            try
            {
                // Read on each request so a change to the user's setting takes effect at the next
                // load.
                UploadConfiguration = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();

                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    PathFinder pathFinder = new PathFinder();
                    var rootPath = Environment.WebRootPath;
                    // For example, a web root of C:\site\wwwroot gives C:\site\wwwroot\Content.
                    InputPath = Path.Combine(rootPath, "Content");
                    // Takes only immediate subfolders; each size is summed recursively over all
                    // nested files, which can be slow for large trees.
                    DirectoryList = new DirectoryInfo(InputPath).GetDirectories()
                        .Select(d => new DirectoryWithSize
                        {
                            Name = d.Name,
                            Path = d.FullName,
                            CreationTime = d.CreationTime,
                            LastAccessTime = d.LastAccessTime,
                            SizeInGB = CalculateDirectorySizeInGB(d)
                        }).ToList();
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    PathFinder pathFinder = new PathFinder();
                    var rootPath = DocumentPath;
                    InputPath = rootPath;
                    DirectoryList = new DirectoryInfo(InputPath).GetDirectories()
                        .Select(d => new DirectoryWithSize
                        {
                            Name = d.Name,
                            Path = d.FullName,
                            CreationTime = d.CreationTime,
                            LastAccessTime = d.LastAccessTime,
                            SizeInGB = CalculateDirectorySizeInGB(d)
                        }).ToList();
                }
                else
                {
                    // Uses the static Startup value rather than the StorageConnection field read
                    // in the constructor.
                    var connectionString = Startup.StorageConnection;

                    var storageAccount = CloudStorageAccount.Parse(connectionString);
                    var blobClient = storageAccount.CreateCloudBlobClient();
                    var blobContainer = blobClient.GetContainerReference("lordefencontainer");

                    // Mirrors the disk layout, where folders live under "Content".
                    var prefix = "Content/";
                    BlobContinuationToken continuationToken = null;
                    DirectoryList = new List<DirectoryWithSize>();
                    do
                    {
                        // A non-flat listing returns virtual folders (CloudBlobDirectory) one
                        // level below the prefix; each segment's token feeds the next call until
                        // it comes back null.
                        var resultSegment = await blobContainer.ListBlobsSegmentedAsync(prefix, false,
                            BlobListingDetails.None, null, continuationToken, null, null);

                        continuationToken = resultSegment.ContinuationToken;

                        foreach (var blobItem in resultSegment.Results)
                        {
                            var directory = blobItem as CloudBlobDirectory;
                            if (directory != null)
                            {
                                // For example, prefix "Content/Reports/" becomes "Reports";
                                // Split/Last keeps only the final segment if there is nesting.
                                var folderName = directory.Prefix.Replace("Content/", "").TrimEnd('/');
                                var name = folderName.Split('/').Last();
                                // Each folder's size awaits a full recursive listing plus one
                                // attribute fetch per blob, so the load time grows with blob
                                // count.
                                DirectoryList.Add(new DirectoryWithSize()
                                {
                                    Name = name,
                                    Path = directory.Prefix,
                                    SizeInGB = await CalculateDirectorySizeInGB(directory)
                                });
                            }
                        }
                    } while (continuationToken != null);
                }
            }
            catch (Exception ex)
            {
                // DirectoryList may be null or partly filled at this point, depending on where the
                // failure happened.
                Serilog.Log.Error(ex.ToString());
                TempData["ErrorMessage"] = "Error loading Azure Blob directory data.";
            }
        }

        /// <summary>
        /// Sums the lengths of all block blobs under a virtual folder; other blob types are
        /// skipped. For example, 1,610,612,736 bytes / 1024³ = 1.5 GB, and Math.Round here uses the
        /// default to-even midpoint rule.
        /// </summary>
        private async Task<double> CalculateDirectorySizeInGB(CloudBlobDirectory directory)
        {
            double totalBytes = 0;
            BlobContinuationToken continuationToken = null;

            do
            {
                // A flat listing (true) returns every nested blob, not just direct children, so
                // subfolders are counted too.
                var resultSegment = await directory.ListBlobsSegmentedAsync(true, BlobListingDetails.None, null, continuationToken, null, null);
                continuationToken = resultSegment.ContinuationToken;

                foreach (var blobItem in resultSegment.Results)
                {
                    var blob = blobItem as CloudBlockBlob;
                    if (blob != null)
                    {
                        // Loads the blob's properties before Length is read, at the cost of one
                        // extra request per blob.
                        await blob.FetchAttributesAsync();
                        totalBytes += blob.Properties.Length;
                    }
                }
            } while (continuationToken != null);

            double totalGB = totalBytes / 1024.0 / 1024.0 / 1024.0;
            return Math.Round(totalGB, 2);
        }
        /// <summary>
        /// Sums every file under the folder and its subfolders. For example, 536,870,912 bytes
        /// gives 0.5 GB, rounded to three decimals with midpoints away from zero. Any exception,
        /// such as a denied subfolder, makes the whole folder report 0.
        /// </summary>
        public double CalculateDirectorySizeInGB(DirectoryInfo directoryInfo)
        {
            try
            {
                // Sum over long gives the total in bytes; the 1024.0 divisor below forces
                // floating-point division.
                var totalSizeInBytes = directoryInfo.EnumerateFiles("*", SearchOption.AllDirectories)
                                                    .Sum(file => file.Length);

                double totalSizeInGB = totalSizeInBytes / (1024.0 * 1024.0 * 1024.0);
                return Math.Round(totalSizeInGB, 3, MidpointRounding.AwayFromZero);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error calculating directory size.");
                return 0;
            }
        }
        /// <summary>
        /// Only validates InputPath; on success it leaves the bound DirectoryList as posted and
        /// does not rebuild it.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                if (string.IsNullOrEmpty(InputPath) || !Directory.Exists(InputPath))
                {
                    TempData["ErrorMessage"] = "Input path does not exist.";
                    DirectoryList = new List<DirectoryWithSize>();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, $"Error accessing directories at path: {InputPath}");
                TempData["ErrorMessage"] = "An unexpected error occurred while accessing directories.";
                DirectoryList = new List<DirectoryWithSize>();
            }
        }


        
        /// <summary>
        /// Returns URLs for every file under directoryName, recursively. The response is {
        /// HasFiles, files }, or { success=false, message } when the input fails validation. The
        /// body is parsed as raw JSON text with the keys "directoryName" and "InputPath".
        /// </summary>
        public async Task<IActionResult> OnPostGetFiles([FromBody] object Obj)
        {
            List<string> fileUrls = new List<string>();
            try
            {
                dynamic data = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                string directoryName = data["directoryName"]?.ToString();
                string inputPath = data["InputPath"]?.ToString();

                string UploadConfiguration = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();

                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    if (string.IsNullOrWhiteSpace(directoryName))
                    {
                        return new JsonResult(new { success = false, message = "Folder path is required." });
                    }

                    var rootPath = Environment.WebRootPath;
                    // directoryName is relative to the web root, for example "Content/Reports".
                    var folderPath = Path.Combine(rootPath, directoryName);

                    // Rejects names such as "..\..\Windows" that resolve outside the root;
                    // short-circuiting means paths outside the root are never probed with
                    // Directory.Exists.
                    if (!IsWithinRoot(rootPath, folderPath) || !Directory.Exists(folderPath))
                    {
                        return new JsonResult(new { success = false, message = "Directory does not exist." });
                    }

                    var files = Directory.GetFiles(folderPath, "*", SearchOption.AllDirectories);
                    foreach (var file in files)
                    {
                        var relativePath = Path.GetRelativePath(Environment.WebRootPath, file).Replace("\\", "/");
                        var fileUrl = $"{Request.Scheme}://{Request.Host}/{relativePath}";
                        fileUrls.Add(fileUrl);
                    }
                    bool hasFiles = fileUrls.Any();
                    return new JsonResult(new { HasFiles = hasFiles, files = fileUrls });
                }
                else if (UploadConfiguration == "Different Drive")
                {


                    if (string.IsNullOrWhiteSpace(directoryName))
                    {
                        return new JsonResult(new { success = false, message = "Folder path is required." });
                    }

                    var rootPath = DocumentPath;
                    var folderPath = Path.Combine(rootPath, directoryName);

                    if (!IsWithinRoot(rootPath, folderPath) || !Directory.Exists(folderPath))
                    {
                        return new JsonResult(new { success = false, message = "Directory does not exist." });
                    }

                    var files = Directory.GetFiles(folderPath, "*", SearchOption.AllDirectories);
                    foreach (var file in files)
                    {
                        // Returns only paths relative to DocumentPath, such as "Reports/a.pdf",
                        // because files outside the web root have no direct URL.
                        var relativePath = Path.GetRelativePath(DocumentPath, file).Replace("\\", "/");
                        var fileUrl = relativePath;
                        fileUrls.Add(fileUrl);
                    }
                    bool hasFiles = fileUrls.Any();
                    return new JsonResult(new { HasFiles = hasFiles, files = fileUrls });
                }
                else
                {
                    if (directoryName != null)
                    {
                        // Collapses doubled slashes, so "Content//Reports" becomes
                        // "Content/Reports"; a run of three slashes still leaves two.
                        directoryName = directoryName.Replace("//", "/");
                    }

                    if (string.IsNullOrEmpty(directoryName))
                    {
                        return new JsonResult(new { success = false, message = "Folder path is required." });
                    }

                    var connectionString = Startup.StorageConnection;

                    var storageAccount = CloudStorageAccount.Parse(connectionString);
                    var blobClient = storageAccount.CreateCloudBlobClient();
                    var blobContainer = blobClient.GetContainerReference("lordefencontainer");

                    // The trailing slash limits matches to that folder; without it,
                    // "Content/Reports" would also match "Content/Reports2/...".
                    var prefix = directoryName.EndsWith("/") ? directoryName : directoryName + "/";


                    BlobContinuationToken continuationToken = null;
                    do
                    {
                        // The flat listing returns every nested blob under the prefix, matching
                        // the recursive disk search in the other branches.
                        var resultSegment = await blobContainer.ListBlobsSegmentedAsync(prefix, true,
                            BlobListingDetails.None, null, continuationToken, null, null);

                        continuationToken = resultSegment.ContinuationToken;

                        foreach (var blobItem in resultSegment.Results)
                        {
                            var blob = blobItem as CloudBlockBlob;
                            if (blob != null)
                            {
                                // Each file gets its own time-limited signed URL, so the container
                                // itself does not need public read access.
                                var fileUrl = GetBlobSasUrl(blob);
                                fileUrls.Add(fileUrl);
                            }
                        }
                    } while (continuationToken != null);

                    var hasFiles = fileUrls.Any();
                    return new JsonResult(new { HasFiles = hasFiles, files = fileUrls });
                }
            }
            catch (Exception ex)
            {
                // Failures return an empty list with HasFiles false and no message, so the client
                // cannot tell an error from an empty folder.
                Serilog.Log.Error(ex, "Error retrieving files from Azure Blob Storage.");
                return new JsonResult(new { HasFiles = false, files = new List<string>() });
            }
        }


        /// <summary>
        /// Streams any existing file at the given path as a generic binary download named after the
        /// file; a blank or missing path gives 404.
        /// </summary>
        public IActionResult DownloadFile(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !System.IO.File.Exists(path))
            {
                return NotFound();
            }

            var contentType = "application/octet-stream";
            var fileName = Path.GetFileName(path);
            return PhysicalFile(path, contentType, fileName);
        }

        /// <summary>
        /// Both paths are normalised with GetFullPath, stripped of trailing separators, and given
        /// exactly one, so "C:\web" matches "C:\web\x" but not "C:\web2". The path equal to the
        /// root itself passes. "C:\web\..\x" becomes "C:\x\" and fails. The comparison ignores
        /// case.
        /// </summary>
        private static bool IsWithinRoot(string rootPath, string path)
        {
            var root = Path.GetFullPath(rootPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Signs a read-only URL valid for one hour from now; the signature needs account-key
        /// credentials from the parsed connection string. The token begins with "?", so it is
        /// appended directly to the blob URI.
        /// </summary>
        private string GetBlobSasUrl(CloudBlockBlob blob)
        {
            var sasPolicy = new SharedAccessBlobPolicy
            {
                Permissions = SharedAccessBlobPermissions.Read,
                SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddHours(1)
            };

            var sasToken = blob.GetSharedAccessSignature(sasPolicy);
            return blob.Uri?.ToString() + sasToken;
        }
        /// <summary>
        /// Opens one folder level for browsing. The response holds its child folders with sizes,
        /// its direct file names, and SelectedPath. Error and validation responses keep the same
        /// JSON keys or use success/message.
        /// </summary>
        public async Task<IActionResult> OnPostEmployeeDetails([FromBody] object Obj)
        {
            try
            {
                dynamic data = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                string directoryName = data["directoryName"]?.ToString();
                string inputPath = data["InputPath"]?.ToString();

                string UploadConfiguration = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();

                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    // InputPath is normally absolute, and Path.Combine returns an absolute second
                    // argument unchanged, so combinedPath usually equals selectedPath.
                    var selectedPath = Path.Combine(inputPath, directoryName);
                    var combinedPath = Path.Combine(Environment.ContentRootPath, selectedPath);

                    if (string.IsNullOrEmpty(inputPath) || !Directory.Exists(inputPath))
                    {
                        return new JsonResult(new { success = false, message = "Input path does not exist." });
                    }

                    // If the folder is not under inputPath, this walks up its parents trying
                    // parent + directoryName. For example, inputPath C:\web\Content\A with "B"
                    // tries C:\web\Content\A\B and then C:\web\Content\B. The loop ends at a drive
                    // root, where GetParent yields null.
                    while (!Directory.Exists(combinedPath))
                    {
                        try
                        {
                            inputPath = Directory.GetParent(inputPath)?.FullName;

                            if (string.IsNullOrEmpty(inputPath))
                            {
                                return new JsonResult(new { success = false, message = "Final directory path does not exist." });
                            }

                            combinedPath = Path.Combine(inputPath, directoryName);
                        }
                        catch (DirectoryNotFoundException)
                        {
                            return new JsonResult(new { success = false, message = "An error occurred while checking the directory structure." });
                        }
                    }

                    // The check runs after the upward search, because that search can land
                    // anywhere on the drive.
                    if (!IsWithinRoot(Environment.WebRootPath, combinedPath))
                    {
                        return new JsonResult(new { success = false, message = "Final directory path does not exist." });
                    }

                    var directories = new DirectoryInfo(combinedPath).GetDirectories().ToList();
                    var files = Directory.Exists(combinedPath) ? Directory.GetFiles(combinedPath).Select(Path.GetFileName).ToList() : new List<string>();
                    bool hasFiles = files.Any();
                    // Times are sent as sortable text; each child's size is computed recursively
                    // on disk during this request.
                    var directoriesInfo = directories.Select(d => new
                    {
                        Name = d.Name,
                        CreationTime = d.CreationTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        LastAccessTime = d.LastAccessTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        SizeInGB = CalculateDirectorySizeInGB(d)
                    }).ToList();

                    // SelectedPath is the resolved absolute folder, which the client can send back
                    // as InputPath to go one level deeper.
                    return new JsonResult(new
                    {
                        HasFiles = hasFiles,
                        Files = files,
                        DirectoriesInfo = directoriesInfo,
                        SelectedPath = combinedPath
                    });
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    // Same upward search as the local branch, with results kept under DocumentPath
                    // instead of the web root.
                    var selectedPath = Path.Combine(inputPath, directoryName);
                    var combinedPath = Path.Combine(DocumentPath, selectedPath);

                    if (string.IsNullOrEmpty(inputPath) || !Directory.Exists(inputPath))
                    {
                        return new JsonResult(new { success = false, message = "Input path does not exist." });
                    }

                    while (!Directory.Exists(combinedPath))
                    {
                        try
                        {
                            inputPath = Directory.GetParent(inputPath)?.FullName;

                            if (string.IsNullOrEmpty(inputPath))
                            {
                                return new JsonResult(new { success = false, message = "Final directory path does not exist." });
                            }

                            combinedPath = Path.Combine(inputPath, directoryName);
                        }
                        catch (DirectoryNotFoundException)
                        {
                            return new JsonResult(new { success = false, message = "An error occurred while checking the directory structure." });
                        }
                    }

                    // Rejects any folder the upward search found outside DocumentPath.
                    if (!IsWithinRoot(DocumentPath, combinedPath))
                    {
                        return new JsonResult(new { success = false, message = "Final directory path does not exist." });
                    }

                    var directories = new DirectoryInfo(combinedPath).GetDirectories().ToList();
                    var files = Directory.Exists(combinedPath) ? Directory.GetFiles(combinedPath).Select(Path.GetFileName).ToList() : new List<string>();
                    bool hasFiles = files.Any();
                    var directoriesInfo = directories.Select(d => new
                    {
                        Name = d.Name,
                        CreationTime = d.CreationTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        LastAccessTime = d.LastAccessTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        SizeInGB = CalculateDirectorySizeInGB(d)
                    }).ToList();

                    return new JsonResult(new
                    {
                        HasFiles = hasFiles,
                        Files = files,
                        DirectoriesInfo = directoriesInfo,
                        SelectedPath = combinedPath
                    });
                }
                else
                {

                    var connectionString = Startup.StorageConnection;

                    var storageAccount = CloudStorageAccount.Parse(connectionString);
                    var blobClient = storageAccount.CreateCloudBlobClient();
                    var blobContainer = blobClient.GetContainerReference("lordefencontainer");

                    var prefix = "Content/";
                    // inputPath is treated as relative to "Content/". For example, empty inputPath
                    // with "Reports" gives "Content/Reports/"; "Reports/" with "Q1" gives
                    // "Content/Reports/Q1/".
                    var selectedPrefix = string.IsNullOrEmpty(inputPath)
                        ? $"{prefix}{directoryName}/"
                        : $"{prefix}{inputPath.TrimEnd('/')}/{directoryName}/";

                    var selectedDirectory = blobContainer.GetDirectoryReference(selectedPrefix);
                    BlobContinuationToken continuationToken = null;
                    var directoriesInfo = new List<object>();
                    var files = new List<string>();
                    bool hasFiles = false;

                    do
                    {
                        // A non-flat listing gives only the immediate children: virtual folders
                        // come back as CloudBlobDirectory and files as blobs.
                        var resultSegment = await selectedDirectory.ListBlobsSegmentedAsync(false,
                            BlobListingDetails.None, null, continuationToken, null, null);

                        continuationToken = resultSegment.ContinuationToken;
                        foreach (var item in resultSegment.Results)
                        {
                            if (item is CloudBlobDirectory directory)
                            {
                                // Blob folders have no timestamps, so the time fields are null to
                                // keep the same shape as the disk responses.
                                directoriesInfo.Add(new
                                {
                                    Name = directory.Prefix.TrimEnd('/').Split('/').Last(),
                                    CreationTime = (string)null,
                                    LastAccessTime = (string)null,
                                    SizeInGB = Math.Round(await CalculateDirectorySizeInGB(directory), 2)
                                });
                            }

                            else if (item is CloudBlockBlob blob)
                            {
                                // Only the final name segment is sent; the client combines it with
                                // SelectedPath.
                                files.Add(Path.GetFileName(blob.Name));
                                hasFiles = true;
                            }
                        }

                    } while (continuationToken != null);
                    return new JsonResult(new
                    {
                        HasFiles = hasFiles,
                        Files = files,
                        DirectoriesInfo = directoriesInfo,
                        SelectedPath = selectedPrefix
                    });
                }
            }
            catch (Exception ex)
            {
                // The error reply keeps the success shape and adds a Message, so the client can
                // read the same fields either way.
                Serilog.Log.Error(ex, "Error checking Azure blob folder.");
                return new JsonResult(new
                {
                    HasFiles = false,
                    Files = new List<string>(),
                    DirectoriesInfo = new List<object>(),
                    SelectedPath = string.Empty,
                    Message = "An unexpected error occurred."
                });
            }
        }
    }
}
