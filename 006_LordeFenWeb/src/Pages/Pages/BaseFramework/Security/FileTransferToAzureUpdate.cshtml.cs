/*
 * Page model that lets a user browse folders under the application's document areas, list the
 * files in them with their transfer state, and either upload chosen files to Azure Blob Storage or
 * copy them to another folder on the server. OnGet and OnPost fill DirectoryList with the
 * subfolders of a requested path. The client then calls the JSON handlers: OnPostEmployeeDetails
 * to look inside a folder, OnPostGetFiles to page through files, and OnPostUploadToBlob or
 * OnPostCopyToSystem to act on the selected files. IsUnderDocuments gates every path taken from a
 * request. Each file written or copied gets a row through the pSendFileToAzure procedure, and
 * uploads may add a second, type-specific row as well. Both write handlers stop at the first
 * failing file, so files handled earlier in the same batch stay uploaded or copied.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Serilog;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Helper;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public class FileTransferToAzureUpdate : MasterPageModel
    {
        /// <summary>
        /// Request model for a paged file listing: Start and Length give the window, DirectoryName
        /// and InputPath name the folder, and IsPending narrows the list to files not yet
        /// transferred. The handlers below read their JSON bodies directly by key rather than
        /// binding to this type.
        /// </summary>
        public class DataTablesRequest
        {
            public int Draw { get; set; }
            public int Start { get; set; }
            public int Length { get; set; }
            public string DirectoryName { get; set; }
            public string InputPath { get; set; }
            public bool IsPending { get; set; }
        }

        /// <summary>
        /// Options built by getconnectionstring from configuration, not the options injected into
        /// the constructor (those go to the base class). Every clConn that clConnObj creates is
        /// built from this value, so all SQL in this page targets that connection.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        /// <summary>
        /// Blob storage connection string read from the appSettings:StorageConnection key at
        /// construction. OnPostUploadToBlob builds a new BlobServiceClient from it on every call.
        /// </summary>
        public readonly string StorageConnection;
        public readonly string AzureFolder;
        /// <summary>
        /// Hosting environment whose ContentRootPath and WebRootPath anchor the path checks in
        /// IsUnderDocuments and the path joining in OnPostEmployeeDetails.
        /// </summary>
        private readonly IWebHostEnvironment Environment;

        public string ScreenName { get; set; } 
        /// <summary>
        /// Immediate subfolders of InputPath, filled by OnGet and OnPost for the page to render.
        /// OnPost sets an empty list on failure. OnGet leaves this null when it rejects the path or
        /// hits an error, so the view has to cope with both null and empty.
        /// </summary>
        [BindProperty]
        public List<DirectoryInfo> DirectoryList { get; set; }
        [BindProperty]
        public List<DirectoryInfo> DirectoryListChange { get; set; }

        /// <summary>
        /// Bound from the posted form along with SubDirectory, but none of the handlers shown reads
        /// or writes either property.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> SubDirectoryList { get; set; }
        [BindProperty]
        public string SubDirectory { get; set; }
        /// <summary>
        /// Folder the page is showing. OnGet sets it from the decoded query value before
        /// validation, so a rejected path is still shown back to the user. OnPost reads it from the
        /// posted form.
        /// </summary>
        [BindProperty]
        public string InputPath { get; set; }

        /// <summary>
        /// Page-level paging bounds. OnPostGetFiles takes its own FromIndex and ToIndex from the
        /// JSON body and echoes them back, so these properties are not what drives the listing.
        /// </summary>
        public int FromIndex { get; set; }
        public int ToIndex { get; set; }

        public FileTransferToAzureUpdate(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment webHostEnvironment, IConfiguration configuration, IOptions<AppSettings> _appSettings) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection options are rebuilt from configuration here and kept for this page's
            // own SQL, while the injected _strConnectionString is handed only to the base
            // constructor.
            strConnectionString = getconnectionstring(configuration);
            Configuration = configuration;
            this.appSettings = _appSettings;
            // The screen title is looked up through the base helper using the connection built
            // just above, so strConnectionString must be assigned before this line runs.
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.UploadFilesToAzure, strConnectionString);
            // Both settings are read once per page instance. A missing key yields null here, and
            // that null only surfaces later when an upload builds its BlobServiceClient.
            StorageConnection = configuration["appSettings:StorageConnection"];
            AzureFolder = configuration["appSettings:AzureFolder"];
            Environment = webHostEnvironment;
        }

        /// <summary>
        /// Assigned in the constructor and read by IsUnderDocuments on every call to pick up the
        /// appSettings:DocumentPath root.
        /// </summary>
        public IConfiguration Configuration { get; }
        
        /// <summary>
        /// Each read of this property constructs a new clConn, so every SQL call below works
        /// through its own instance rather than one shared object.
        /// </summary>
        private clConn clConnObj { get { return new(strConnectionString); } }

        // The document folders a transfer works in: the web root's Content folder, and the
        // DocumentPath setting when one is set. A relative path is read from the content root.
        private bool IsUnderDocuments(string path)
        {
            // Null or empty paths are rejected before any path APIs run, so an absent request
            // value never counts as inside a document root.
            if (string.IsNullOrEmpty(path)) return false;
            // The candidate is made absolute against the content root and given exactly one
            // trailing separator. For example, with content root /app, "wwwroot/Content/Docs"
            // becomes "/app/wwwroot/Content/Docs/". The trailing separator stops a sibling such as
            // "/app/wwwroot/ContentOld" from matching the "/app/wwwroot/Content/" root.
            string full = Path.GetFullPath(path, this.Environment.ContentRootPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Each root is normalised the same way and compared as a case-insensitive prefix, so a
            // root folder itself passes as well as anything below it. The DocumentPath root goes
            // through the one-argument Path.GetFullPath, so a relative setting resolves against
            // the process working directory, not the content root. Unset roots are dropped. If
            // both roots are unset, no path passes.
            return new[] { Path.Combine(this.Environment.WebRootPath, "Content"), Configuration["appSettings:DocumentPath"] }
                .Where(root => !string.IsNullOrEmpty(root))
                .Any(root => full.StartsWith(Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// GET entry point. It decodes the FullPath query value, records it as InputPath and lists
        /// its immediate subfolders. Errors reach the page through TempData["ErrorMessage"] rather
        /// than through a status code.
        /// </summary>
        public async Task OnGet(string FullPath)
        {
            try
            {
                // The query value arrives encoded, and Common.Decode turns it back into a path. If
                // FullPath is missing, whatever Decode does with null decides whether the check
                // below rejects it or an exception reaches the catch.
                string inputPath = LordeFen.Core.Common.Common.Decode(FullPath);
                this.InputPath = inputPath;
                // Paths outside the document roots get the same message as a missing folder, so
                // the page cannot tell the two cases apart.
                if (!IsUnderDocuments(inputPath))
                {
                    TempData["ErrorMessage"] = "Error loading directory data. Please check the path.";
                    return;
                }
                // A path that passes the root check but does not exist makes GetDirectories throw
                // DirectoryNotFoundException, which the catch below turns into the error message.
                this.DirectoryList = new DirectoryInfo(inputPath).GetDirectories().ToList();

            }
            catch (Exception exs)
            {
                // The full exception text goes to the log only. The user sees the fixed message,
                // and DirectoryList stays null.
                Log.Error(exs.ToString());
                TempData["ErrorMessage"] = "Error loading directory data. Please check the path.";
            }
        }

        /// <summary>
        /// Form POST that reloads the subfolder list for the InputPath bound from the form. Unlike
        /// OnGet, it also checks that the folder exists before listing it, and it leaves an empty
        /// list on every failure path.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                // Validate input path
                if (string.IsNullOrEmpty(InputPath) || !IsUnderDocuments(InputPath) || !Directory.Exists(InputPath))
                {
                    // One message covers an empty path, a path outside the document roots and a
                    // path that does not exist.
                    TempData["ErrorMessage"] = "Input path does not exist.";
                    DirectoryList = new List<DirectoryInfo>();
                    return;
                }
                // Only the top level is listed. Files and deeper folders are fetched later through
                // the JSON handlers.
                DirectoryList = new DirectoryInfo(InputPath).GetDirectories().ToList();
            }
            catch (Exception ex)
            {
                // The attempted path is logged with the exception, while the user gets a generic
                // message and an empty list.
                Log.Error(ex, $"Error accessing directories at path: {InputPath}");
                TempData["ErrorMessage"] = "An unexpected error occurred while accessing directories.";
                DirectoryList = new List<DirectoryInfo>();
            }
        }


        /// <summary>
        /// JSON handler that lists files below a folder, page by page, and marks each file as
        /// transferred or pending. The mark comes from looking up the file's bare name among the
        /// DocumentName values stored for the requested DocumentType. Invalid paths return 400. Any
        /// other failure returns success false with an empty files array.
        /// </summary>
        public async Task<IActionResult> OnPostGetFiles([FromBody] object payload)
        {
            try
            {
                // The body is parsed from its text form, and a null body is treated as an empty
                // object, so every field falls back to the defaults below.
                dynamic request = Newtonsoft.Json.Linq.JObject.Parse(payload?.ToString() ?? "{}");

                // Missing keys become empty strings or false. A value of the wrong JSON type makes
                // the explicit cast throw, which sends the request to the catch and its
                // success-false reply.
                string directoryName = (string)request["directoryName"] ?? string.Empty;
                string inputPath = (string)request["InputPath"] ?? string.Empty;
                // IsPending keeps only files not yet transferred, and IsTransfer keeps only files
                // already transferred. If both are true, no file can pass the filter.
                bool isPending = (bool?)request["IsPending"] ?? false;
                bool IsTransfer = (bool?)request["IsTransfer"] ?? false;
                // FromIndex is how many files to skip. ToIndex is an exclusive end index, and 0
                // means no end.
                int fromIndex = (int?)request["FromIndex"] ?? 0;
                int toIndex = (int?)request["ToIndex"] ?? 0;
                // The request must name an existing folder inside the document roots. This is the
                // only path in these handlers answered with a 400 status rather than a 200 JSON
                // body.
                if (!IsUnderDocuments(inputPath) || !Directory.Exists(inputPath))
                {
                    return BadRequest(new { success = false, message = "Input path not found." });
                }

                // Fetch transferred file names from DB
                var transferredFileEntries = await clConnObj.getDataSetAsync(@"SELECT DocumentName FROM sCommon.tCloudUploadDocumentDetail WHERE DocumentType = @rdirectoryName", CommandType.Text, new[] {
            clConnObj.GetSqlParam("@rdirectoryName", SqlDbType.NVarChar, directoryName) });
                // The query filters by DocumentType equal to the requested directory name, so a
                // file only counts as transferred when it was recorded under that same type.
                var dataset = transferredFileEntries;

                // Names are trimmed and compared case-insensitively, and null names are skipped.
                // Because only the file name is compared, two files with the same name in
                // different subfolders share one transferred state. An empty or missing result set
                // leaves every file pending.
                var transferred = dataset?.Tables.Count > 0
                    ? dataset.Tables[0]
                        .AsEnumerable()
                        .Where(r => r["DocumentName"] != DBNull.Value)
                        .Select(r => r.Field<string>("DocumentName").Trim())
                        .ToHashSet(StringComparer.OrdinalIgnoreCase)
                    : new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                // Files are gathered recursively from every subfolder. Paging relies on GetFiles
                // returning the same order on each call, and that order comes from the file
                // system.
                var files = Directory.GetFiles(inputPath, "*.*", SearchOption.AllDirectories)
    .Skip(fromIndex)
    .Take(toIndex > 0 ? toIndex - fromIndex : int.MaxValue)
    .Select(filePath =>
    {
        var fileName = Path.GetFileName(filePath);
        // Only the bare file name is looked up, which matches how the set above was built from
        // DocumentName values.
        var isTransferred = transferred.Contains(fileName);

        // Each paged file is opened for its size. A file deleted between enumeration and this call
        // throws, which fails the whole request through the catch.
        var fileSizeBytes = new FileInfo(filePath).Length;
        var fileSizeReadable = GetReadableFileSize(fileSizeBytes);

        // The Status text is what the pending and transferred filters below compare against, so
        // changing either string here also changes which files those filters keep.
        return new
        {
            FilePath = filePath,
            Size = fileSizeBytes,
            ReadableSize = fileSizeReadable,
            Status = isTransferred ? "Already Transfer" : "Pending",
            IsTransferred = isTransferred
        };
    })
    .Where(f =>
        (!isPending || f.Status == "Pending") &&
        (!IsTransfer || f.Status == "Already Transfer"))
    .ToList();


                // The status filters run after paging, so a page can hold fewer files than asked
                // for. success reports only whether the page is non-empty: an empty page returns
                // false even though no error occurred.
                return new JsonResult(new
                {
                    success = files.Any(),
                    from = fromIndex,
                    to = toIndex,
                    files
                });
            }
            catch (Exception ex)
            {
                // The reply carries no message, only success false and an empty list, so the
                // client cannot tell an error from an empty folder.
                Log.Error(ex, "Error while enumerating files for cloud upload.");
                return new JsonResult(new
                {
                    success = false,
                    files = new List<object>()
                });
            }
        }

        /// <summary>
        /// Converts a byte count into a value with at most two decimals and a unit, dividing by
        /// 1024 at each step. For example, 1536 gives "1.5 KB", 1048576 gives "1 MB" and 1023 stays
        /// "1023 Bytes".
        /// </summary>
        public static string GetReadableFileSize(long bytes)
        {
            string[] sizes = { "Bytes", "KB", "MB", "GB", "TB" };
            double len = bytes;
            int order = 0;
            // The loop stops at TB. A count of 1024 TB prints as "1024 TB" rather than moving to a
            // larger unit.
            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len /= 1024;
            }
            // The format "0.##" drops trailing zeros, so whole values print without a decimal
            // point. The output follows the current culture's decimal separator.
            return $"{len:0.##} {sizes[order]}";
        }



        /// <summary>
        /// JSON handler that joins a folder name onto a base path and reports the files and
        /// subfolders found there. It returns the resolved path so the client can drill further
        /// down. Every failure comes back as a JSON body with success false and a message, not as
        /// an error status.
        /// </summary>
        public async Task<IActionResult> OnPostEmployeeDetails([FromBody] object Obj)
        {
            try
            {
                // The body is parsed from its text form. If directoryName or InputPath is missing,
                // it stays null, and the Path.Combine calls below throw; the outer catch turns
                // that into the generic error reply.
                dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                string directoryName = obj["directoryName"]?.ToString();
                string inputPath = obj["InputPath"]?.ToString();
                // Path.Combine drops everything before a rooted right-hand part. For example, an
                // absolute directoryName replaces inputPath entirely.
                string filepath = Path.Combine(inputPath, directoryName);
                // A relative combined path is anchored at the content root, but an absolute one
                // passes through Path.Combine unchanged. For example, with root /app,
                // "Content/Docs" becomes "/app/Content/Docs", while "/data/Docs" stays
                // "/data/Docs".
                string finalPath = Path.Combine(this.Environment.ContentRootPath, filepath);

                // A missing folder is reported before any listing, with the same message that
                // OnPost uses.
                if (string.IsNullOrEmpty(finalPath) || !Directory.Exists(finalPath))
                {
                    return new JsonResult(new
                    {
                        success = false,
                        message = "Input path does not exist."
                    });
                }

                // The loop stops as soon as finalPath exists. Otherwise it moves inputPath up one
                // folder and joins directoryName to that parent again, until there is no parent
                // left.
                while (true)
                {
                    try
                    {
                        if (Directory.Exists(finalPath))
                        {
                            break;
                        }
                        // GetParent returns null above the root, so the null check below ends the
                        // climb with a failure reply instead of looping forever.
                        inputPath = Directory.GetParent(inputPath)?.FullName;
                        if (string.IsNullOrEmpty(inputPath))
                            return new JsonResult(new
                            {
                                success = false,
                                message = "Final directory path does not exist."
                            });
                        finalPath = Path.Combine(inputPath, directoryName);
                    }
                    catch (DirectoryNotFoundException)
                    {
                        return new JsonResult(new
                        {
                            success = false,
                            message = "An error occurred while checking the directory structure."
                        });
                    }
                }
                // The root check runs on the resolved path, after joining and any climbing. A
                // request that resolves outside the document roots gets the same message as a
                // missing folder.
                if (!IsUnderDocuments(finalPath))
                {
                    return new JsonResult(new
                    {
                        success = false,
                        message = "Final directory path does not exist."
                    });
                }
                // Only immediate children are read here. Files in deeper folders are left to
                // OnPostGetFiles, which searches recursively.
                var directoryList = new DirectoryInfo(finalPath).GetDirectories().ToList();
                // Only bare file names are returned. The client has to join them with the returned
                // inputPath to refer to a file.
                var filesList = Directory.Exists(finalPath) ? Directory.GetFiles(finalPath).Select(Path.GetFileName).ToList() : new List<string>();
                // exists tells the client whether this folder holds files directly. A folder that
                // only has subfolders reports false.
                var exists = filesList.Any();
                
                // Directory times are formatted as fixed-width local date-time strings, for
                // example "2020-01-31 14:05:09", so the client can sort them as text.
                var directories = directoryList.Select(d => new
                {
                    Name = d.Name,
                    CreationTime = d.CreationTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    LastAccessTime = d.LastAccessTime.ToString("yyyy-MM-dd HH:mm:ss")
                }).ToList();
                // The success reply carries no success flag, only exists, files, directories and
                // the resolved path under the key inputPath.
                return new JsonResult(new { exists = exists, files = filesList, directories = directories, inputPath = finalPath });
            }
            catch (Exception exs)
            {
                // The error reply uses the key dirPath instead of inputPath and adds success
                // false, so the client has to check both shapes.
                Log.Error(exs, "Error checking files in selected path.");
                return new JsonResult(new
                {
                    success = false,
                    files = new List<string>(),
                    directories = new List<object>(),
                    dirPath = string.Empty,
                    message = "An unexpected error occurred."
                });
            }
        }
        /// <summary>
        /// JSON handler that uploads the selected files to Azure Blob Storage one at a time and
        /// records each one. The blob path is the client-supplied relative path with backslashes
        /// turned into slashes. Its slash-separated segments give the organisation id, document
        /// type, record id and file name, and the number of segments decides which positions are
        /// read. After the common pSendFileToAzure record, the document type picks an extra
        /// procedure call. The loop stops and replies at the first file that already exists, falls
        /// outside the document roots or fails to save.
        /// </summary>
        public async Task<IActionResult> OnPostUploadToBlob([FromBody] object Obj)
        {
            dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            // Each element stays a JObject, so the dynamic member reads below (file.path,
            // file.size and the rest) resolve to that object's JSON properties by name.
            dynamic InputFiles = obj["InputFiles"]?.ToObject<List<object>>();
            // A missing or empty InputFiles array is answered before any storage client is
            // created.
            if (InputFiles == null || InputFiles.Count == 0)
            {
                return new JsonResult(new { success = false, message = "No files selected." });
            }
            // A new client and container handle are made per request. Getting the container handle
            // does not check that the container exists; that surfaces on the first storage call.
            var azureStorage = StorageConnection;
            var blobServiceClient = new BlobServiceClient(azureStorage);
            // All uploads go to one fixed container named in code. The AzureFolder setting read in
            // the constructor does not take part in the blob path.
            var containerClient = blobServiceClient.GetBlobContainerClient("lordefencontainer");

            try
            {
                // Files are handled in the order the client sent them. A failure part way through
                // leaves the earlier files uploaded and recorded and does not attempt the rest.
                foreach (var file in InputFiles)
                {
                    string documentName = string.Empty;
                    // filePath is used only in warning messages. The file that is actually read
                    // comes from pathwithfilename, and the blob name and segment parsing come from
                    // relativePathFromContent.
                    string filePath = file.path;
                    string filePathWithFileName = file.pathwithfilename;
                    string relativePathFromContent = file.relativePathFromContent;
                    // size must fit in an int. A larger JSON number fails this conversion, and the
                    // outer catch returns the generic upload error.
                    int fileSize = file.size;
                    // Backslashes become slashes so that Windows-style relative paths produce
                    // nested blob names. For example, "a\\12\\Type\\f.pdf" becomes
                    // "a/12/Type/f.pdf".
                    string blobPath = relativePathFromContent.Replace("\\", "/");
                    BlobClient blobClient = containerClient.GetBlobClient(blobPath);
                    string fileName = System.IO.Path.GetFileName(filePathWithFileName); 
                    // An existing blob at the same path stops the whole batch with a message
                    // naming the file. Nothing from this file is uploaded or recorded.
                    if (await blobClient.ExistsAsync())
                    {
                        return new JsonResult(new { success = false, message = "File '" + fileName + "' already exists at the destination." });
                    }
                    // A relative pathwithfilename is resolved against the content root, matching
                    // how IsUnderDocuments treats relative paths.
                    string fullFilePath = Path.GetFullPath(filePathWithFileName, this.Environment.ContentRootPath);
                    // The existence check above runs first, so a file outside the roots whose blob
                    // already exists gets the "already exists" message rather than this one.
                    if (!IsUnderDocuments(fullFilePath))
                    {
                        return new JsonResult(new { success = false, message = "File '" + fileName + "' is outside the document folder." });
                    }
                    // The stream stays open only for this file. A continue inside the block leaves
                    // it and disposes the stream before the next file starts.
                    using (FileStream fileStream = System.IO.File.OpenRead(fullFilePath))
                    {
                        // overwrite: true replaces any blob that appeared at this path after the
                        // existence check, instead of failing the upload.
                        await blobClient.UploadAsync(fileStream, overwrite: true);
                        // documentName now holds the blob's absolute URI. It is what the common
                        // record stores as @DocumentFilePath.
                        documentName = blobClient.Uri.AbsoluteUri;
                        // Segments come from the un-normalised relative path and are split on
                        // forward slashes only, so the index positions below assume the client
                        // sent forward-slash separators. Empty segments from doubled or leading
                        // slashes are removed.
                        string[] split_font = relativePathFromContent.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                        // This branch takes exactly four segments. Segment 1 is the organisation
                        // id, segment 2 serves as both the document type and DocumentId, and
                        // segment 3 is the file name. For example, "x/12/HiraDocuments/a.pdf"
                        // gives org 12, type and id "HiraDocuments", and file "a.pdf".
                        if (split_font.Length >= 3 && split_font.Length == 4)
                        {
                            // A non-numeric organisation segment skips only the database work. The
                            // blob uploaded above stays in place, and the loop moves to the next
                            // file.
                            if (!int.TryParse(split_font[1], out int orgId))
                            {
                                Log.Warning($"Failed to parse OrgId or DocumentId from path: {filePath}");
                                continue;
                            }
                            // documentType and DocumentId read the same segment here, so the
                            // type-specific procedures below receive the type name where a record
                            // id is expected.
                            string documentType = split_font[2];
                            string DocumentId = split_font[2];
                            string documentName1 = split_font[3];
                            try
                            {
                                // The common record is written first for every file that reaches
                                // this point, carrying org, id, size, type, blob URI, file name
                                // and the session user. Each type-specific call below adds to it.
                                // Text values are passed for typed parameters, and their
                                // conversion is left to GetSqlParam and the server.
                                var data = await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pSendFileToAzure]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId),
                                    clConnObj.GetSqlParam("@DocumentId", SqlDbType.NVarChar, DocumentId),
                                    clConnObj.GetSqlParam("@DocumentSize", SqlDbType.Int, fileSize.ToString()),
                                    clConnObj.GetSqlParam("@DocumentType", SqlDbType.NVarChar, documentType),
                                    clConnObj.GetSqlParam("@DocumentFilePath", SqlDbType.NVarChar, documentName),
                                    clConnObj.GetSqlParam("@DocumentName", SqlDbType.NVarChar, documentName1),
                                            clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                // Convert.ToInt32 turns a null scalar into 0 and throws on
                                // non-numeric text. Such an exception lands in the catch below,
                                // which reports the file as uploaded but not recorded.
                                int OutId = Convert.ToInt32(data);
                                // The audit entry is written for the session's own organisation
                                // and user, not the organisation parsed from the path. The numeric
                                // arguments are fixed constants passed through as they are.
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20752, "Send to azure", 0, "FileName : " + documentName1, 3, 2023, false, false);
                                // documentName is declared inside the loop, so clearing it here
                                // only affects the rest of this file's iteration.
                                documentName = "";
                               
                                // Each type name is compared by exact, case-sensitive equality. A
                                // type matching none of the checks gets only the common record and
                                // audit entry. Every matched branch either ends with continue or
                                // is the last check.
                                if (documentType == "InitialIncidentReport")
                                {
                                    string Data = "";
                                    string result = await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pIncidentDocumentSave]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int, DocumentId.ToString()),
                                                                               clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, documentName1),
                                                                               clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                                                                               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                                                               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    Data = result;
                                    continue;
                                }
                                // The fixed 0 sent as @rId and the other constant arguments are
                                // passed through unchanged to the accommodation procedure.
                                if (documentType == "AccommodationDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pAccommodationDocumentAdd",
                                           clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                           clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, DocumentId),
                                           clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentName1),
                                           clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                    continue;
                                }
                                // Asset maintenance records receive only the record id and the
                                // file name.
                                if (documentType == "AssetMaintainanceDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sAssetManagement].[psaveMaintenenceAzureDatas]",
                                            clConnObj.GetSqlParam("@rMaintenenceId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName1));
                                    continue;
                                }
                                // The listed types whose branch only continues get no record
                                // beyond pSendFileToAzure and the audit entry.
                                if (documentType == "AssetMasterFiles")
                                {
                                    continue;
                                }
                                // Bio-medical waste ids go through a BigInt parameter, while most
                                // other branches use Int for their record id.
                                if (documentType == "BioMedicalWaste")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveBioMedicalWasteDatas]",
                                        clConnObj.GetSqlParam("@rBioMedicalWasteId", SqlDbType.BigInt, DocumentId.ToString()),
                                        clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName1),
                                       clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                if (documentType == "BodyPart")
                                {
                                    continue;
                                }
                                if (documentType == "CommonExportFiles")
                                {
                                    continue;
                                }
                                // Communication documents are the only branch that passes the
                                // path's organisation id as SmallInt. An org id above 32767 does
                                // not fit that type.
                                if (documentType == "CommunicationDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pCommunicationDocumentAdd",
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentName1),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                    continue;
                                }
                                if (documentType == "DiagnosisParameterTips")
                                {
                                    continue;
                                }
                                if (documentType == "DiagnosisTemp")
                                {
                                    continue;
                                }
                                if (documentType == "DoctorSignature")
                                {
                                    continue;
                                }
                                // This branch uses the session's OrgId rather than the
                                // organisation parsed from the path. The returned data set is not
                                // read.
                                if (documentType == "EmployeeAllDocuments")
                                {
                                    var empresult = await clConnObj.getDataSetAsync("[sHrm].[pEmployeeBulkDocumentsAdd]", CommandType.StoredProcedure,
                                                     clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, DocumentId.ToString()),
                                            clConnObj.GetSqlParam("@rDocumentName", SqlDbType.VarChar, documentName1),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                                    continue;
                                }
                                // The file name parameter is declared with size 200, and remark
                                // and group are sent empty.
                                if (documentType == "EmployeeMedicalDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sHrm.pMobEmployeeMedicalDocumentUpload",
                                              clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, DocumentId),
                                              clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "3"),
                                              clConnObj.GetSqlParam("@rFilename", SqlDbType.VarChar, 200, documentName1),
                                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                                              clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, 200, ""),
                                              clConnObj.GetSqlParam("@rGroupId", SqlDbType.VarChar, 200, ""));

                                    continue;
                                }
                                // Examination requests pass only the request id and file name.
                                if (documentType == "ExaminationRequestDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sExamination].[psaveExaminationRequestAzureDatas]",
                                            clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName1));
                                    continue;
                                }
                                // The template branch sends a fixed screen id constant instead of
                                // the path's record id, together with the org parsed from the
                                // path.
                                if (documentType == "Examinationtemplates")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveExaminationtemplate]",
                                        clConnObj.GetSqlParam("@rScreenId", SqlDbType.BigInt, 20379),
                        clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName1),
                        clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
                                    continue;
                                }
                                // Expense documents pass the expense id, the file name and the
                                // fixed type constant.
                                if (documentType == "ExpenseDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sAccounting].[psaveExpenseDatas]",
                                            clConnObj.GetSqlParam("@rExpenseId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName1),
                             clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                if (documentType == "FileFolders")
                                {
                                    continue;
                                }
                                // Health-connect records take their id through a BigInt parameter.
                                if (documentType == "HealthConnectDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveHealthConnectDatas]",
                                            clConnObj.GetSqlParam("@rHealthCounsellingId", SqlDbType.BigInt, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName1),
                             clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                // This branch sends fileName, taken from the local file path,
                                // rather than the path segment. Only the extension comes from the
                                // segment, and GetExtension includes the leading dot, for example
                                // ".pdf".
                                if (documentType == "HealthLibraryFiles")
                                {
                                    string? extension = System.IO.Path.GetExtension(documentName1);
                                    clConnObj.ExecuteNonQuerySQL("[sHealth].[pHealthDocumentDetailsSave]",
                                        clConnObj.GetSqlParam("@rHealthDocumentId", SqlDbType.Int, DocumentId.ToString()),
                                        clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, fileName),
                                        clConnObj.GetSqlParam("@rFileExtension", SqlDbType.VarChar, extension),
                                        clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    continue;
                                }
                                // Hazard documents pass the id, file name, fixed type constant,
                                // session user and an obsolete flag of false.
                                if (documentType == "HiraDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSafety].[pHiraDOcumentSave]",
                                        clConnObj.GetSqlParam("@rHiraHazardId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, documentName1),
                             clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                             clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    continue;
                                }
                                if (documentType == "ImageToPdfDocument")
                                {
                                    continue;
                                }
                                if (documentType == "MergeDocument")
                                {
                                    continue;
                                }
                                if (documentType == "NotificationImages")
                                {
                                    continue;
                                }
                                if (documentType == "Other")
                                {
                                    continue;
                                }
                                // Provider appointment records pass the org parsed from the path
                                // along with the session user.
                                if (documentType == "ProviderAppointmentDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[pProviderAppointmentReportDataSave]",
                                        clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, DocumentId.ToString()),
                                        clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, 3.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, documentName1));
                                    continue;
                                }
                                // Sick leave documents send a fixed 0 as @rId, with the request id
                                // taken from the path.
                                if (documentType == "SickLeaveDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate",
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.Int, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentName1),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                                    continue;
                                }
                                // This branch runs a text command taken from DBConstant instead of
                                // a stored procedure. It is the last check, so there is no
                                // continue after it.
                                if (documentType == "SickLeaveRequestDocuments")
                                {
                                    string Data = Core.Constant.DBConstant.SickLeaveRequestDocument.InsertSickLeaveRequestDocument();
                                    clConnObj.ExecuteDMLSQLAsync(Data, CommandType.Text,
                                            clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.BigInt, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentName1),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure in any record call for this file ends the batch. The
                                // blob already uploaded stays, and the reply says so.
                                Log.Error(ex, "Error saving transfer record for " + fileName);
                                return new JsonResult(new { success = false, message = "File '" + fileName + "' was uploaded but its record could not be saved." });
                            }
                        }
                        else if (split_font.Length >= 4 && split_font.Length == 5)
                        {
                            // This branch takes exactly five segments: segment 1 is the org,
                            // segment 2 the type (held in documentName2), segment 3 the record id,
                            // and segment 4 the file name (held in documentType). For example,
                            // "x/12/ExpenseDocuments/55/r.pdf" gives type "ExpenseDocuments", id
                            // "55" and file "r.pdf".
                            if (!int.TryParse(split_font[1], out int orgId))
                            {
                                Log.Warning($"Failed to parse OrgId or DocumentId from path: {filePath}");
                                continue;
                            }
                            // The variable names differ from the four-segment branch:
                            // documentName2 carries the type that the checks below compare, and
                            // documentType carries the file name passed to every procedure.
                            string documentName2 = split_font[2];
                            string DocumentId = split_font[3];
                            string documentType = split_font[4];
                            try
                            {
                                // The common record takes its type from documentName2 and its name
                                // from documentType, which keeps the same meaning as the
                                // four-segment branch even though the variables are swapped.
                                var data = await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pSendFileToAzure]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId),
                                    clConnObj.GetSqlParam("@DocumentId", SqlDbType.NVarChar, DocumentId),
                                    clConnObj.GetSqlParam("@DocumentSize", SqlDbType.Int, fileSize.ToString()),
                                    clConnObj.GetSqlParam("@DocumentType", SqlDbType.NVarChar, documentName2),
                                    clConnObj.GetSqlParam("@DocumentFilePath", SqlDbType.NVarChar, documentName),
                                    clConnObj.GetSqlParam("@DocumentName", SqlDbType.NVarChar, documentType),
                                            clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                int OutId = Convert.ToInt32(data);
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20752, "Send to azure", 0, "FileName : " + documentType, 3, 2023, false, false);
                                documentName = "";
                                // The type dispatch below repeats the four-segment list with the
                                // same procedures, comparing against documentName2 and passing
                                // documentType as the file name.
                                if (documentName2 == "InitialIncidentReport")
                                {
                                    string Data = "";
                                    string result = await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pIncidentDocumentSave]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int, DocumentId.ToString()),
                                                                               clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, documentType),
                                                                               clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                                                                               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                                                               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    Data = result;
                                    continue;
                                }
                                if (documentName2 == "AccommodationDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pAccommodationDocumentAdd",
                                           clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                           clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, DocumentId),
                                           clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentType),
                                           clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                    continue;
                                }
                                if (documentName2 == "AssetMaintainanceDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sAssetManagement].[psaveMaintenenceAzureDatas]",
                                            clConnObj.GetSqlParam("@rMaintenenceId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType));
                                    continue;
                                }
                                if (documentName2 == "AssetMasterFiles")
                                {
                                    continue;
                                }
                                if (documentName2 == "BioMedicalWaste")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveBioMedicalWasteDatas]",
                                        clConnObj.GetSqlParam("@rBioMedicalWasteId", SqlDbType.BigInt, DocumentId.ToString()),
                                        clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType),
                                       clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                if (documentName2 == "BodyPart")
                                {
                                    continue;
                                }
                                if (documentName2 == "CommonExportFiles")
                                {
                                    continue;
                                }
                                if (documentName2 == "CommunicationDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pCommunicationDocumentAdd",
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentType),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                    continue;
                                }
                                if (documentName2 == "DiagnosisParameterTips")
                                {
                                    continue;
                                }
                                if (documentName2 == "DiagnosisTemp")
                                {
                                    continue;
                                }
                                if (documentName2 == "DoctorSignature")
                                {
                                    continue;
                                }
                                // As in the other branches, the employee bulk-document call uses
                                // the session's OrgId, and its data set result goes unread.
                                if (documentName2 == "EmployeeAllDocuments")
                                {
                                    DataSet? employeeDocresult = await clConnObj.getDataSetAsync("[sHrm].[pEmployeeBulkDocumentsAdd]", CommandType.StoredProcedure,
                                                     clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, DocumentId.ToString()),
                                            clConnObj.GetSqlParam("@rDocumentName", SqlDbType.VarChar, documentType),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                                    continue;
                                }
                                if (documentName2 == "EmployeeMedicalDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sHrm.pMobEmployeeMedicalDocumentUpload",
                                              clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, DocumentId),
                                              clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "3"),
                                              clConnObj.GetSqlParam("@rFilename", SqlDbType.VarChar, 200, documentType),
                                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                                              clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, 200, ""),
                                              clConnObj.GetSqlParam("@rGroupId", SqlDbType.VarChar, 200, ""));

                                    continue;
                                }
                                if (documentName2 == "ExaminationRequestDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sExamination].[psaveExaminationRequestAzureDatas]",
                                            clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType));
                                    continue;
                                }
                                if (documentName2 == "Examinationtemplates")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveExaminationtemplate]",
                                        clConnObj.GetSqlParam("@rScreenId", SqlDbType.BigInt, 20379),
                        clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType),
                        clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
                                    continue;
                                }
                                if (documentName2 == "ExpenseDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sAccounting].[psaveExpenseDatas]",
                                            clConnObj.GetSqlParam("@rExpenseId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType),
                             clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                if (documentName2 == "FileFolders")
                                {
                                    continue;
                                }
                                if (documentName2 == "HealthConnectDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveHealthConnectDatas]",
                                            clConnObj.GetSqlParam("@rHealthCounsellingId", SqlDbType.BigInt, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType),
                             clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                // The extension is taken from the file-name segment, while the
                                // name parameter still receives fileName from the local file path.
                                if (documentName2 == "HealthLibraryFiles")
                                {
                                    string? extension = System.IO.Path.GetExtension(documentType);
                                    clConnObj.ExecuteNonQuerySQL("[sHealth].[pHealthDocumentDetailsSave]",
                                        clConnObj.GetSqlParam("@rHealthDocumentId", SqlDbType.Int, DocumentId.ToString()),
                                         clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, fileName),
                                        clConnObj.GetSqlParam("@rFileExtension", SqlDbType.VarChar, extension),
                                        clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    continue;
                                }
                                if (documentName2 == "HiraDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSafety].[pHiraDOcumentSave]",
                                        clConnObj.GetSqlParam("@rHiraHazardId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, documentType),
                             clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                             clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    continue;
                                }
                                if (documentName2 == "ImageToPdfDocument")
                                {
                                    continue;
                                }
                                if (documentName2 == "MergeDocument")
                                {
                                    continue;
                                }
                                if (documentName2 == "NotificationImages")
                                {
                                    continue;
                                }
                                if (documentName2 == "Other")
                                {
                                    continue;
                                }
                                if (documentName2 == "ProviderAppointmentDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[pProviderAppointmentReportDataSave]",
                                        clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, DocumentId.ToString()),
                                        clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, 3.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, documentType));
                                    continue;
                                }
                                if (documentName2 == "SickLeaveDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate",
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.Int, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentType),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                                    continue;
                                }
                                if (documentName2 == "SickLeaveRequestDocuments")
                                {
                                    string Data = Core.Constant.DBConstant.SickLeaveRequestDocument.InsertSickLeaveRequestDocument();
                                    clConnObj.ExecuteDMLSQLAsync(Data, CommandType.Text,
                                            clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.BigInt, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentType),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));


                                }

                            }
                            catch (Exception ex)
                            {
                                // As in the four-segment branch, a record failure stops the batch
                                // while the uploaded blob stays in place.
                                Log.Error(ex, "Error saving transfer record for " + fileName);
                                return new JsonResult(new { success = false, message = "File '" + fileName + "' was uploaded but its record could not be saved." });
                            }
                        }
                        else if (split_font.Length >= 4 && split_font.Length == 6)
                        {
                            // This branch takes exactly six segments: segment 1 is the org, 2 the
                            // type, 3 the record id or category text, 4 an employee code, and 5
                            // the file name. For example, "x/12/HistoryData/Periodic/E100/h.pdf"
                            // gives type "HistoryData", id "Periodic", employee "E100" and file
                            // "h.pdf".
                            if (!int.TryParse(split_font[1], out int orgId))
                            {
                                Log.Warning($"Failed to parse OrgId or DocumentId from path: {filePath}");
                                continue;
                            }
                            // Here documentType really holds the type and documentName3 the file
                            // name, unlike the five-segment branch.
                            string documentType = split_font[2];
                            string DocumentId = split_font[3];
                            string employeeCode = split_font[4];
                            string documentName3 = split_font[5];
                            try
                            {
                                // The common record is written the same way as in the other
                                // branches before any type-specific call, here with documentName3
                                // as the file name.
                                var data = await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pSendFileToAzure]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId),
                                    clConnObj.GetSqlParam("@DocumentId", SqlDbType.NVarChar, DocumentId),
                                    clConnObj.GetSqlParam("@DocumentSize", SqlDbType.Int, fileSize.ToString()),
                                    clConnObj.GetSqlParam("@DocumentType", SqlDbType.NVarChar, documentType),
                                    clConnObj.GetSqlParam("@DocumentFilePath", SqlDbType.NVarChar, documentName),
                                    clConnObj.GetSqlParam("@DocumentName", SqlDbType.NVarChar, documentName3),
                                            clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                int OutId = Convert.ToInt32(data);
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20752, "Send to azure", 0, "FileName : " + documentName3, 3, 2023, false, false);
                                documentName = "";
                                // Set Maintypeid based on the mapping
                                var typeMapping = new Dictionary<string, int>
                                {
                                    { "Periodic", 1 },
                                    { "Pre Employment", 2 },
                                    { "Pre Placement", 3 },
                                    { "Pre Retirement", 4 },
                                    { "Post Sickness", 5 },
                                    { "Wellness", 6 },
                                    { "Other", 7 },
                                    { "OPD", 8 },
                                     { "Post Accident", 9 }
                                }; 

                                // The category lookup uses DocumentId, the fourth segment. For
                                // example, "Pre Placement" gives 3, and text that is not in the
                                // table leaves 0. The match is exact and case-sensitive.
                                int Maintypeid = 0; // Default value

                                if (typeMapping.ContainsKey(DocumentId))
                                {
                                    Maintypeid = typeMapping[DocumentId];
                                }


                                // History data first looks up the employee id from the code
                                // segment and org, then saves the file against that employee with
                                // the category id. long.Parse throws on an empty or non-numeric
                                // result, which the catch reports as uploaded but not recorded.
                                if (documentType == "HistoryData")
                                {
                                    var result = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, employeeCode),
                                                        clConnObj.GetSqlParam("@orgId", SqlDbType.Int, orgId)));

                                    // Update or insert based on the retrieved data

                                    clConnObj.ExecuteNonQuerySQL("prc_saveAzureHistoryDatas",
                                      clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, Maintypeid),
                                  clConnObj.GetSqlParam("@setupid", SqlDbType.Int, DocumentId),
                                  clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, result.ToString()),
                                  clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName3));
                                    continue;
                                }
                                // Accident log photos pass the segment as a BigInt record id
                                // together with the file name.
                                if (documentType == "AccidentLog")
                                {
                                    clConnObj.ExecuteNonQuerySQL("prc_saveAzzureIncidentphotos",
                                         clConnObj.GetSqlParam("@raccid", SqlDbType.BigInt, DocumentId.ToString()),
                                           clConnObj.GetSqlParam("@rname", SqlDbType.VarChar, documentName3));
                                    continue;
                                }
                                // Letter records resolve the employee from the code segment, then
                                // map the DocumentId text to a letter id. For example, "Medical
                                // Certificate" gives 2, "Sickness Reference Letter" 3 and "Injury
                                // Reference Letter" 4.
                                if (documentType == "LetterIssue")
                                {
                                    var result = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, employeeCode),
                                                        clConnObj.GetSqlParam("@orgId", SqlDbType.Int, orgId)));
                                    // Text matching none of the three letter names leaves letterid
                                    // at 0, which is still sent to the save procedure.
                                    long letterid = 0;
                                    if (DocumentId == "Medical Certificate")
                                    {
                                        letterid = 2;
                                    }
                                    if (DocumentId == "Sickness Reference Letter")
                                    {
                                        letterid = 3;
                                    }
                                    if (DocumentId == "Injury Reference Letter")
                                    {
                                        letterid = 4;
                                    }
                                    clConnObj.ExecuteNonQuerySQL("prc_saveAzureLetterIssueDatas",
                                            clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, result.ToString()),
                                        clConnObj.GetSqlParam("@letterid", SqlDbType.BigInt, letterid.ToString()),
                                        clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName3));
                                    continue;
                                }
                                
                                // After the three employee-history types, this branch repeats the
                                // shared type list, passing documentName3 as the file name.
                                if (documentType == "InitialIncidentReport")
                                {
                                    string Data = "";
                                    string result = await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pIncidentDocumentSave]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int, DocumentId.ToString()),
                                                                               clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, documentName3),
                                                                               clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                                                                               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                                                               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    Data = result;
                                    continue;
                                }
                                if (documentType == "AccommodationDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pAccommodationDocumentAdd",
                                           clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                           clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, DocumentId),
                                           clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentName3),
                                           clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                    continue;
                                }
                                if (documentType == "AssetMaintainanceDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sAssetManagement].[psaveMaintenenceAzureDatas]",
                                            clConnObj.GetSqlParam("@rMaintenenceId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName3));
                                    continue;
                                }
                                if (documentType == "AssetMasterFiles")
                                {
                                    continue;
                                }
                                if (documentType == "BioMedicalWaste")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveBioMedicalWasteDatas]",
                                        clConnObj.GetSqlParam("@rBioMedicalWasteId", SqlDbType.BigInt, DocumentId.ToString()),
                                        clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName3),
                                       clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                if (documentType == "BodyPart")
                                {
                                    continue;
                                }
                                if (documentType == "CommonExportFiles")
                                {
                                    continue;
                                }
                                if (documentType == "CommunicationDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pCommunicationDocumentAdd",
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentName3),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                    continue;
                                }
                                if (documentType == "DiagnosisParameterTips")
                                {
                                    continue;
                                }
                                if (documentType == "DiagnosisTemp")
                                {
                                    continue;
                                }
                                if (documentType == "DoctorSignature")
                                {
                                    continue;
                                }
                                // The bulk employee call again takes the organisation from the
                                // session rather than from the path.
                                if (documentType == "EmployeeAllDocuments")
                                {
                                    DataSet? employeeDocresult = await clConnObj.getDataSetAsync("[sHrm].[pEmployeeBulkDocumentsAdd]", CommandType.StoredProcedure,
                                                     clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, DocumentId.ToString()),
                                            clConnObj.GetSqlParam("@rDocumentName", SqlDbType.VarChar, documentName3),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                                    continue;
                                }
                                if (documentType == "EmployeeMedicalDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sHrm.pMobEmployeeMedicalDocumentUpload",
                                              clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, DocumentId),
                                              clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "3"),
                                              clConnObj.GetSqlParam("@rFilename", SqlDbType.VarChar, 200, documentName3),
                                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                                              clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, 200, ""),
                                              clConnObj.GetSqlParam("@rGroupId", SqlDbType.VarChar, 200, ""));

                                    continue;
                                }
                                if (documentType == "ExaminationRequestDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sExamination].[psaveExaminationRequestAzureDatas]",
                                            clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName3));
                                    continue;
                                }
                                if (documentType == "Examinationtemplates")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveExaminationtemplate]",
                                        clConnObj.GetSqlParam("@rScreenId", SqlDbType.BigInt, 20379),
                        clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName3),
                        clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
                                    continue;
                                }
                                if (documentType == "ExpenseDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sAccounting].[psaveExpenseDatas]",
                                            clConnObj.GetSqlParam("@rExpenseId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName3),
                             clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                if (documentType == "FileFolders")
                                {
                                    continue;
                                }
                                if (documentType == "HealthConnectDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveHealthConnectDatas]",
                                            clConnObj.GetSqlParam("@rHealthCounsellingId", SqlDbType.BigInt, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentName3),
                             clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                // The extension comes from the file-name segment, and the name
                                // parameter gets fileName from the local path.
                                if (documentType == "HealthLibraryFiles")
                                {
                                    string? extension = System.IO.Path.GetExtension(documentName3);
                                    clConnObj.ExecuteNonQuerySQL("[sHealth].[pHealthDocumentDetailsSave]",
                                        clConnObj.GetSqlParam("@rHealthDocumentId", SqlDbType.Int, DocumentId.ToString()),
                                        clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, fileName),
                                        clConnObj.GetSqlParam("@rFileExtension", SqlDbType.VarChar, extension),
                                        clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    continue;
                                }
                                if (documentType == "HiraDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSafety].[pHiraDOcumentSave]",
                                        clConnObj.GetSqlParam("@rHiraHazardId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, documentName3),
                             clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                             clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    continue;
                                }
                                if (documentType == "ImageToPdfDocument")
                                {
                                    continue;
                                }
                                if (documentType == "MergeDocument")
                                {
                                    continue;
                                }
                                if (documentType == "NotificationImages")
                                {
                                    continue;
                                }
                                if (documentType == "Other")
                                {
                                    continue;
                                }
                                if (documentType == "ProviderAppointmentDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[pProviderAppointmentReportDataSave]",
                                        clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, DocumentId.ToString()),
                                        clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, 3.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, documentName3));
                                    continue;
                                }
                                if (documentType == "SickLeaveDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate",
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.Int, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentName3),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                                    continue;
                                }
                                if (documentType == "SickLeaveRequestDocuments")
                                {
                                    string Data = Core.Constant.DBConstant.SickLeaveRequestDocument.InsertSickLeaveRequestDocument();
                                    clConnObj.ExecuteDMLSQLAsync(Data, CommandType.Text,
                                            clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.BigInt, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentName3),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                }
                            }
                            catch (Exception ex)
                            {
                                // A record failure here ends the batch in the same way as in the
                                // other segment-count branches.
                                Log.Error(ex, "Error saving transfer record for " + fileName);
                                return new JsonResult(new { success = false, message = "File '" + fileName + "' was uploaded but its record could not be saved." });
                            }
                        }
                        else
                        {
                            // Segment counts other than four, five or six fall here, and positions
                            // up to index six are read. A path with seven or more segments works
                            // as described below. With fewer, the index reads throw, and the outer
                            // catch returns the generic upload error after the blob has been
                            // written.
                            if (!int.TryParse(split_font[1], out int orgId))
                            {
                                Log.Warning($"Failed to parse OrgId or DocumentId from path: {filePath}");
                                continue;
                            }
                            // Layout: segment 2 is the type (documentName2), 3 the category name,
                            // 4 the record id, 5 an employee code (documentName1), and 6 the file
                            // name (documentType).
                            string documentName2 = split_font[2];
                            string mainTypeName = split_font[3];
                            string DocumentId = split_font[4];
                            string documentName1 = split_font[5];
                            string documentType = split_font[6];
                            try
                            {
                                // The common record takes the type from documentName2 and the name
                                // from documentType, matching the five-segment branch's use of
                                // these names.
                                var data = await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pSendFileToAzure]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId),
                                    clConnObj.GetSqlParam("@DocumentId", SqlDbType.NVarChar, DocumentId),
                                    clConnObj.GetSqlParam("@DocumentSize", SqlDbType.Int, fileSize.ToString()),
                                    clConnObj.GetSqlParam("@DocumentType", SqlDbType.NVarChar, documentName2),
                                    clConnObj.GetSqlParam("@DocumentFilePath", SqlDbType.NVarChar, documentName),
                                    clConnObj.GetSqlParam("@DocumentName", SqlDbType.NVarChar, documentType),
                                            clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                int OutId = Convert.ToInt32(data);
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20752, "Send to azure", 0, "FileName : " + documentType, 3, 2023, false, false);
                                documentName = "";
                                // Set Maintypeid based on the mapping
                                var typeMapping = new Dictionary<string, int>
                                {
                                    { "Periodic", 1 },
                                    { "Pre Employment", 2 },
                                    { "Pre Placement", 3 },
                                    { "Pre Retirement", 4 },
                                    { "Post Sickness", 5 },
                                    { "Wellness", 6 },
                                    { "Other", 7 },
                                    { "OPD", 8 },
                                     { "Post Accident", 9 }
                                };

                                int Maintypeid = 0; // Default value

                                // The category id comes from the dedicated mainTypeName segment
                                // here, not from DocumentId as in the six-segment branch. Unknown
                                // text gives 0.
                                if (typeMapping.ContainsKey(mainTypeName))
                                {
                                    Maintypeid = typeMapping[mainTypeName];
                                }


                                // History data resolves the employee from documentName1, the
                                // employee-code segment, then saves with the category id and
                                // DocumentId as the setup id.
                                if (documentName2 == "HistoryData")
                                {
                                    var result = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, documentName1),
                                                        clConnObj.GetSqlParam("@orgId", SqlDbType.Int, orgId)));

                                    // Update or insert based on the retrieved data

                                    clConnObj.ExecuteNonQuerySQL("prc_saveAzureHistoryDatas",
                                      clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, Maintypeid),
                                  clConnObj.GetSqlParam("@setupid", SqlDbType.Int, DocumentId),
                                  clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, result.ToString()),
                                  clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType));
                                    continue;
                                }
                                if (documentName2 == "AccidentLog")
                                {
                                    clConnObj.ExecuteNonQuerySQL("prc_saveAzzureIncidentphotos",
                                         clConnObj.GetSqlParam("@raccid", SqlDbType.BigInt, DocumentId.ToString()),
                                           clConnObj.GetSqlParam("@rname", SqlDbType.VarChar, documentType));
                                    continue;
                                }
                                // In this layout, both the employee lookup and the letter-name
                                // mapping read DocumentId. For the letter mapping to give a
                                // non-zero id, that segment has to hold one of the three letter
                                // names.
                                if (documentName2 == "LetterIssue")
                                {
                                    // long.Parse throws if the lookup returns nothing numeric, and
                                    // the catch then reports the file as uploaded but not
                                    // recorded.
                                    var result = long.Parse(await clConnObj.ExecuteSQLScalarAsync("prc_getemployeeidfromcode", CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, DocumentId),
                                                        clConnObj.GetSqlParam("@orgId", SqlDbType.Int, orgId)));
                                    long letterid = 0;
                                    if (DocumentId == "Medical Certificate")
                                    {
                                        letterid = 2;
                                    }
                                    if (DocumentId == "Sickness Reference Letter")
                                    {
                                        letterid = 3;
                                    }
                                    if (DocumentId == "Injury Reference Letter")
                                    {
                                        letterid = 4;
                                    }
                                    clConnObj.ExecuteNonQuerySQL("prc_saveAzureLetterIssueDatas",
                                            clConnObj.GetSqlParam("@empid", SqlDbType.BigInt, result.ToString()),
                                        clConnObj.GetSqlParam("@letterid", SqlDbType.BigInt, letterid.ToString()),
                                        clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType));
                                    continue;
                                }
                                
                                // The remaining checks repeat the shared type list with
                                // documentName2 as the type and documentType as the file name.
                                if (documentName2 == "InitialIncidentReport")
                                {
                                    string Data = "";
                                    string result = await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pIncidentDocumentSave]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int, DocumentId.ToString()),
                                                                               clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, documentType),
                                                                               clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                                                                               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                                                               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    Data = result;
                                    continue;
                                }
                                if (documentName2 == "AccommodationDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pAccommodationDocumentAdd",
                                           clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                           clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, DocumentId),
                                           clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentType),
                                           clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                    continue;
                                }
                                if (documentName2 == "AssetMaintainanceDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sAssetManagement].[psaveMaintenenceAzureDatas]",
                                            clConnObj.GetSqlParam("@rMaintenenceId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType));
                                    continue;
                                }
                                if (documentName2 == "AssetMasterFiles")
                                {
                                    continue;
                                }
                                if (documentName2 == "BioMedicalWaste")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[pSaveBioMedicalWasteDatas]",
                                        clConnObj.GetSqlParam("@rBioMedicalWasteId", SqlDbType.BigInt, DocumentId.ToString()),
                                        clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType),
                                       clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                if (documentName2 == "BodyPart")
                                {
                                    continue;
                                }
                                if (documentName2 == "CommonExportFiles")
                                {
                                    continue;
                                }
                                if (documentName2 == "CommunicationDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pCommunicationDocumentAdd",
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentType),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                    continue;
                                }
                                if (documentName2 == "DiagnosisParameterTips")
                                {
                                    continue;
                                }
                                if (documentName2 == "DiagnosisTemp")
                                {
                                    continue;
                                }
                                if (documentName2 == "DoctorSignature")
                                {
                                    continue;
                                }
                                // The bulk employee call uses the session's OrgId here too, and
                                // its result is not read.
                                if (documentName2 == "EmployeeAllDocuments")
                                {
                                    DataSet? employeeDocresult = await clConnObj.getDataSetAsync("[sHrm].[pEmployeeBulkDocumentsAdd]", CommandType.StoredProcedure,
                                                     clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, DocumentId.ToString()),
                                            clConnObj.GetSqlParam("@rDocumentName", SqlDbType.VarChar, documentType),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                                    continue;
                                }
                                if (documentName2 == "EmployeeMedicalDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sHrm.pMobEmployeeMedicalDocumentUpload",
                                              clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, DocumentId),
                                              clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, "3"),
                                              clConnObj.GetSqlParam("@rFilename", SqlDbType.VarChar, 200, documentType),
                                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                                              clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, 200, ""),
                                              clConnObj.GetSqlParam("@rGroupId", SqlDbType.VarChar, 200, ""));

                                    continue;
                                }
                                if (documentName2 == "ExaminationRequestDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sExamination].[psaveExaminationRequestAzureDatas]",
                                            clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType));
                                    continue;
                                }
                                if (documentName2 == "Examinationtemplates")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveExaminationtemplate]",
                                        clConnObj.GetSqlParam("@rScreenId", SqlDbType.BigInt, 20379),
                        clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType),
                        clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
                                    continue;
                                }
                                if (documentName2 == "ExpenseDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sAccounting].[psaveExpenseDatas]",
                                            clConnObj.GetSqlParam("@rExpenseId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType),
                             clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                if (documentName2 == "FileFolders")
                                {
                                    continue;
                                }
                                if (documentName2 == "HealthConnectDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[psaveHealthConnectDatas]",
                                            clConnObj.GetSqlParam("@rHealthCounsellingId", SqlDbType.BigInt, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@name", SqlDbType.VarChar, documentType),
                             clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, 3.ToString()));
                                    continue;
                                }
                                // The extension comes from the file-name segment, and fileName
                                // from the local path goes in as the name.
                                if (documentName2 == "HealthLibraryFiles")
                                {
                                    string? extension = System.IO.Path.GetExtension(documentType);
                                    clConnObj.ExecuteNonQuerySQL("[sHealth].[pHealthDocumentDetailsSave]",
                                        clConnObj.GetSqlParam("@rHealthDocumentId", SqlDbType.Int, DocumentId.ToString()),
                                         clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, fileName),
                                        clConnObj.GetSqlParam("@rFileExtension", SqlDbType.VarChar, extension),
                                        clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    continue;
                                }
                                if (documentName2 == "HiraDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSafety].[pHiraDOcumentSave]",
                                        clConnObj.GetSqlParam("@rHiraHazardId", SqlDbType.Int, DocumentId.ToString()),
                            clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, documentType),
                             clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, 3.ToString()),
                             clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                                    continue;
                                }
                                if (documentName2 == "ImageToPdfDocument")
                                {
                                    continue;
                                }
                                if (documentName2 == "MergeDocument")
                                {
                                    continue;
                                }
                                if (documentName2 == "NotificationImages")
                                {
                                    continue;
                                }
                                if (documentName2 == "Other")
                                {
                                    continue;
                                }
                                if (documentName2 == "ProviderAppointmentDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("[sSupport].[pProviderAppointmentReportDataSave]",
                                        clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, DocumentId.ToString()),
                                        clConnObj.GetSqlParam("@rConfigId", SqlDbType.Int, 3.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, documentType));
                                    continue;
                                }
                                if (documentName2 == "SickLeaveDocuments")
                                {
                                    clConnObj.ExecuteNonQuerySQL("sSupport.pSickLeaveDocumentAddUpdate",
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                            clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.Int, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentType),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                                    continue;
                                }
                                // The last check runs the DBConstant text command and ends the
                                // dispatch for this layout.
                                if (documentName2 == "SickLeaveRequestDocuments")
                                {
                                    string Data = Core.Constant.DBConstant.SickLeaveRequestDocument.InsertSickLeaveRequestDocument();
                                    clConnObj.ExecuteDMLSQLAsync(Data, CommandType.Text,
                                            clConnObj.GetSqlParam("@rSickLeaveReqId", SqlDbType.BigInt, DocumentId),
                                            clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, documentType),
                                            clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, 3),
                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                }

                            }
                            catch (Exception ex)
                            {
                                // A record failure reports this file as uploaded but unrecorded
                                // and stops the remaining files.
                                Log.Error(ex, "Error saving transfer record for " + fileName);
                                return new JsonResult(new { success = false, message = "File '" + fileName + "' was uploaded but its record could not be saved." });
                            }
                        }
                    }

                }

                // The message is put in TempData so a following page render can show it. The JSON
                // reply repeats it for the client that made this call.
                TempData["Message"] = "Files uploaded successfully";
                return new JsonResult(new { success = true, message = "Files uploaded successfully." });
            }
            catch (Exception ex)
            {
                // Failures outside the per-file record blocks, such as a failed upload, a bad size
                // value or an unreadable file, all return this single generic message.
                Log.Error(ex, "Error uploading files to Azure.");
                return new JsonResult(new { success = false, message = "Error uploading files to Azure." });
            }
        }
        /// <summary>
        /// JSON handler that copies each selected file into a destination folder on the server and
        /// records the copy through pSendFileToAzure. Unlike the upload handler, it makes no
        /// type-specific calls. Source and destination must both be inside the document roots. An
        /// existing target stops the batch, and nothing is overwritten.
        /// </summary>
        public async Task<IActionResult> OnPostCopyToSystem([FromBody] object Obj)
        {
            dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            // Elements stay JObjects, so the dynamic reads below (inputPath, path,
            // pathwithfilename, size) resolve to their JSON properties.
            dynamic InputFiles = obj["InputFiles"]?.ToObject<List<object>>();
            // Check for null or empty input files list
            if (InputFiles == null || InputFiles.Count == 0)
            {
                return new JsonResult(new { success = false, message = "No files selected." });
            }
            try
            {
                // Files are copied in the order given. A stop part way through leaves the earlier
                // copies and their records in place.
                foreach (var file in InputFiles)
                {
                    // Each file carries its own destination folder, so one batch can copy into
                    // several folders.
                    string InputPath = file.inputPath;
                    string filePath = file.path;
                    string filePathWithFileName = file.pathwithfilename;
                    string fileName = System.IO.Path.GetFileName(filePathWithFileName); // Extract the file name
                    // size is read as long here and recorded as BigInt, unlike the upload
                    // handler's int.
                    long fileSize = file.size;
                    // The destination is the target folder plus the source's bare name, so the
                    // subfolder structure of the source is not carried over. For example,
                    // "/docs/a/12/T/f.pdf" into "/docs/out" gives "/docs/out/f.pdf".
                    string destinationFolder = Path.Combine(InputPath, fileName);
                    // Both ends are checked against the document roots before any folder is
                    // created or file copied. A rejection stops the whole batch.
                    if (!IsUnderDocuments(filePathWithFileName) || !IsUnderDocuments(destinationFolder))
                    {
                        return new JsonResult(new { success = false, message = "File '" + fileName + "' is outside the document folder." });
                    }

                    // Ensure destination directory exists
                    if (!Directory.Exists(Path.GetDirectoryName(destinationFolder)))
                    {
                        // The destination folder is created when missing, including any missing
                        // parent folders.
                        Directory.CreateDirectory(Path.GetDirectoryName(destinationFolder));
                    }
                    // An existing target ends the batch rather than skipping the file, so later
                    // files in the request are not copied.
                    if (System.IO.File.Exists(destinationFolder))
                    {
                        return new JsonResult(new { success = false, message = "File '" + fileName + "' already exists at the destination." });
                    }
                    // The copy runs before the database work. If parsing or recording fails
                    // afterwards, the copied file stays at the destination.
                    System.IO.File.Copy(filePathWithFileName, destinationFolder);

                   

                    // The segments come from the full source path split on forward slashes only. A
                    // path that starts at a drive or root shifts everything one place compared
                    // with the upload's relative path, so the org id sits at index 2 here.
                    string[] split_font = filePathWithFileName.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    string documentName;

                    // This branch takes exactly five segments: index 2 is the org, index 3 serves
                    // as both type and id, and index 4 is the file name. For example,
                    // "/r/d/12/HiraDocuments/a.pdf" gives org 12, type and id "HiraDocuments", and
                    // name "a.pdf".
                    if (split_font.Length >= 5 && split_font.Length == 5)
                    {
                        // A non-numeric org segment skips only the record. The file has already
                        // been copied, and the loop continues with the next file.
                        if (!int.TryParse(split_font[2], out int orgId))
                        {
                            Log.Warning($"Failed to parse OrgId or DocumentId from path: {filePath}");
                            continue;
                        }

                        // As in the four-segment upload layout, one segment fills both the type
                        // and the id.
                        string documentType = split_font[3];
                        string DocumentId = split_font[3];

                        documentName = split_font[4];

                        try
                        {
                            // The record stores the destination path with forward slashes as
                            // @DocumentFilePath, where the upload stored the blob URI.
                            var data = await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pSendFileToAzure]", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId),
                                clConnObj.GetSqlParam("@DocumentId", SqlDbType.NVarChar, DocumentId),
                                clConnObj.GetSqlParam("@DocumentSize", SqlDbType.BigInt, fileSize.ToString()),
                                clConnObj.GetSqlParam("@DocumentType", SqlDbType.NVarChar, documentType),
                                clConnObj.GetSqlParam("@DocumentFilePath", SqlDbType.NVarChar, destinationFolder.Replace("\\", "/")),
                                clConnObj.GetSqlParam("@DocumentName", SqlDbType.NVarChar, documentName),
                                clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                            // A null scalar converts to 0, and non-numeric text throws into the
                            // catch below.
                            int OutId = Convert.ToInt32(data);
                            // The audit entry uses the session's org and user and a "Copy to
                            // system" label. The other arguments are fixed constants passed
                            // through as they are.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20752, "Copy to system", 0, "FileName : " + documentName, 3, 2023, false, false);
                            
                        }
                        catch (Exception ex)
                        {
                            // A record failure stops the batch and reports that the copy itself
                            // went through.
                            Log.Error(ex, "Error saving copy record for " + fileName);
                            return new JsonResult(new { success = false, message = "File '" + fileName + "' was copied but its record could not be saved." });
                        }
                    }
                    else if (split_font.Length >= 5 && split_font.Length == 6)
                    {
                        // Six segments: index 2 is the org, 3 the type, 4 the id, 5 the file name.
                        if (!int.TryParse(split_font[2], out int orgId))
                        {
                            Log.Warning($"Failed to parse OrgId or DocumentId from path: {filePath}");
                            continue;
                        }

                        // Type and id come from separate segments here, unlike the five-segment
                        // case.
                        string documentType = split_font[3];
                        string DocumentId = split_font[4];
                        documentName = split_font[5];

                        try
                        {
                            var data = await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pSendFileToAzure]", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId),
                                clConnObj.GetSqlParam("@DocumentId", SqlDbType.NVarChar, DocumentId),
                                clConnObj.GetSqlParam("@DocumentSize", SqlDbType.BigInt, fileSize.ToString()),
                                clConnObj.GetSqlParam("@DocumentType", SqlDbType.NVarChar, documentType),
                                clConnObj.GetSqlParam("@DocumentFilePath", SqlDbType.NVarChar, destinationFolder.Replace("\\", "/")),
                                clConnObj.GetSqlParam("@DocumentName", SqlDbType.NVarChar, documentName),
                                clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                            int OutId = Convert.ToInt32(data);
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20752, "Copy to system", 0, "FileName : " + documentName, 3, 2023, false, false);
                            
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, "Error saving copy record for " + fileName);
                            return new JsonResult(new { success = false, message = "File '" + fileName + "' was copied but its record could not be saved." });
                        }
                    }
                    else if (split_font.Length >= 5 && split_font.Length == 7)
                    {
                        // Seven segments: index 2 is the org, 3 the type, 4 the id, and 6 the file
                        // name. Index 5 is not read.
                        if (!int.TryParse(split_font[2], out int orgId))
                        {
                            Log.Warning($"Failed to parse OrgId or DocumentId from path: {filePath}");
                            continue;
                        }

                        // The file name is taken from index 6, skipping the segment in between.
                        string documentType = split_font[3];
                        string DocumentId = split_font[4];
                        documentName = split_font[6];

                        try
                        {

                            var data = await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pSendFileToAzure]", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId),
                                clConnObj.GetSqlParam("@DocumentId", SqlDbType.NVarChar, DocumentId),
                                clConnObj.GetSqlParam("@DocumentSize", SqlDbType.BigInt, fileSize.ToString()),
                                clConnObj.GetSqlParam("@DocumentType", SqlDbType.NVarChar, documentType),
                                clConnObj.GetSqlParam("@DocumentFilePath", SqlDbType.NVarChar, destinationFolder.Replace("\\", "/")),
                                clConnObj.GetSqlParam("@DocumentName", SqlDbType.NVarChar, documentName),
                                clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                            int OutId = Convert.ToInt32(data);
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20752, "Copy to system", 0, "FileName : " + documentName, 3, 2023, false, false);
                            
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, "Error saving copy record for " + fileName);
                            return new JsonResult(new { success = false, message = "File '" + fileName + "' was copied but its record could not be saved." });
                        }
                    }
                    else
                    {
                        // Any other count lands here and reads indexes 2, 3, 5 and 7. With eight
                        // or more segments this works; with fewer, the index reads throw, and the
                        // outer catch returns the generic error after the file has been copied.
                        if (!int.TryParse(split_font[2], out int orgId))
                        {
                            Log.Warning($"Failed to parse OrgId or DocumentId from path: {filePath}");
                            continue;
                        }

                        // Type comes from index 3, id from index 5 and name from index 7, so
                        // indexes 4 and 6 are not read.
                        string documentType = split_font[3];
                        string DocumentId = split_font[5];
                        documentName = split_font[7];

                        try
                        {
                            // The same common record call as the other branches, using this
                            // layout's type, id and name.
                            var data = await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pSendFileToAzure]", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId),
                                clConnObj.GetSqlParam("@DocumentId", SqlDbType.NVarChar, DocumentId),
                                clConnObj.GetSqlParam("@DocumentSize", SqlDbType.BigInt, fileSize.ToString()),
                                clConnObj.GetSqlParam("@DocumentType", SqlDbType.NVarChar, documentType),
                                clConnObj.GetSqlParam("@DocumentFilePath", SqlDbType.NVarChar, destinationFolder.Replace("\\", "/")),
                                clConnObj.GetSqlParam("@DocumentName", SqlDbType.NVarChar, documentName),
                                clConnObj.GetSqlParam("@CreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                            int OutId = Convert.ToInt32(data);
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20752, "Copy to system", 0, "FileName : " + documentName, 3, 2023, false, false);
                            
                        }
                        catch (Exception ex)
                        {
                            // A record failure stops the batch, and the file copied just before
                            // stays where it was copied.
                            Log.Error(ex, "Error saving copy record for " + fileName);
                            return new JsonResult(new { success = false, message = "File '" + fileName + "' was copied but its record could not be saved." });
                        }
                    }

                }

                // The message text is shared with the upload handler and is also kept in TempData
                // for the next page render.
                TempData["Message"] = "Files uploaded successfully";
                return new JsonResult(new { success = true, message = "Files uploaded successfully." });
            }
            catch (Exception ex)
            {
                // Errors not caught per file, such as a failed copy, a bad path or a missing JSON
                // field, end the batch with one generic message.
                Log.Error(ex, "Error uploading files to System.");
                return new JsonResult(new { success = false, message = "Error uploading files to System." });
            }
        }
    }
}
