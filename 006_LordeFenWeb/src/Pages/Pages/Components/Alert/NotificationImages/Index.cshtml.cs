/*
 * Lists, uploads and deletes image files kept under a per-organisation Content folder in the web
 * root, in a subfolder named by the client. The listing handler returns ready-made HTML table rows
 * as a JSON string, while upload and delete return objects whose error field is 1 on success and
 * -1 otherwise. Each path built from request data goes through IsWithinFolder against the
 * organisation folder before the file system is touched. Upload and a completed delete write an
 * audit activity record, and permissions come from a separate post handler.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Components.Alert.NotificationImages
{
    public class IndexModel : MasterPageModel
    {
        #region Private Variables

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettings;
        private readonly IWebHostEnvironment environment;
        private readonly IConfiguration configuration;
        #endregion

        #region Public Variables
        public readonly string ContentLength;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        #endregion
        /// <summary>
        /// Builds a new clConn from the current connection options on every read.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public IndexModel(IHttpContextAccessor httpContextAccessor, IConfiguration _configuration, IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment _environment, IOptions<AppSettings> _appSettings
            ) : base(httpContextAccessor, _strConnectionString)
        {
            configuration = _configuration;
            // Replaces the injected options that were passed to the base class, so every later use
            // in this class sees the configuration-derived value.
            strConnectionString = getconnectionstring(configuration);
            // Runs after the connection options are assigned because SetScreenTitle receives them.
            ScreenName = SetScreenTitle(ComponentsScreenId.Alert.NotificationImages, strConnectionString);
            environment = _environment;
            appSettings = _appSettings;
            // Kept as a raw string and parsed on each upload; a missing key parses to 0, so every
            // upload then fails the size check.
            ContentLength = configuration["appSettings:MaxContentLength"];
        }
        public void OnGet()
        {
        }
        /// <summary>
        /// Expects a JSON body with FolderName and returns an empty string when that folder is
        /// outside the organisation folder or does not exist.
        /// </summary>
        public IActionResult OnPostGetFileUpload([FromBody] object _object)
        {
            try
            {
                var Data = JObject.Parse(_object.ToString());

                string tr = string.Empty;

                string orgFolder = environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId;
                string path = orgFolder + "/" + Data.Value<string>("FolderName");


                if (IsWithinFolder(orgFolder, path) && Directory.Exists(path))
                {
                    var Directory = new DirectoryInfo(path);

                    // Newest files come first, and rows are numbered from 1 in that order.
                    FileInfo[] files = Directory.GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
                    string virtualDirectory = appSettings.Value.ApplicationPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/" + Data.Value<string>("FolderName") + "/";
                    short ctr = 0;
                    foreach (FileInfo file in files)
                    {
                        ctr = ++ctr;
                        string FilePath = "'" + virtualDirectory + file.Name + "'";
                        string filestr = (virtualDirectory + file.Name);

                        // The img src is root-relative without ApplicationPath, while the link and
                        // text cells use virtualDirectory, which includes it.
                        string newPath = ("/Content/" + SecuritySession.UserProfile.OrgId + "/" + Data.Value<string>("FolderName") + "/" + file.Name);
                        string originalfilename = string.Empty;
                        // Recovers the display name by cutting the stored name at its first
                        // underscore and keeping the last extension, so "logo_<timestamp>.png"
                        // shows as "logo.png"; Split always yields at least one element, so both
                        // branches run for every file.
                        string[] sfilename = file.Name.Split('.');
                        string[] fileN;
                        string trnm = file.Name;
                        if (sfilename.Length > 0)
                        {
                            fileN = sfilename[0].Split('_');
                            if (fileN.Length > 0)
                            {
                                originalfilename = fileN[0] + '.' + sfilename[sfilename.Length - 1];
                            }
                        }

                        tr += "<tr>";
                        tr = tr + "<td >" + ctr.ToString() + "</td>";
                        tr = tr + "<td ><img  style='height: 50px; width: 50px;' src='" + HtmlEncoder.Default.Encode(newPath) + "' > </td>";
                        tr = tr + "<td ><a   style='color: #337ab7' target='_blank' href='" + HtmlEncoder.Default.Encode(virtualDirectory + file.Name) + "'>" + HtmlEncoder.Default.Encode(originalfilename) + "</a></td>";
                        tr = tr + "<td ><span>" + HtmlEncoder.Default.Encode(filestr) + "</span></td>";
                        tr += "<td  align='left'> - </td>";
                        // The name is JavaScript-encoded for the string literal and then
                        // HTML-encoded because it sits inside an attribute; the raw stored name is
                        // what the delete handler later receives as FileName.
                        tr = tr + "<td  align='center'><a href='javascript:void(0)'  style='cursor: pointer;' onclick=\"DeleteFile('" + HtmlEncoder.Default.Encode(JavaScriptEncoder.Default.Encode(trnm)) + "');\"><i class='fa fa-trash-o fa-lg' title='Delete'></a></td>";
                        tr += "</tr>";
                    }
                }
                return new JsonResult(tr);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Failures are logged and return the same empty string as an empty folder.
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Reads FolderName and only the first file of a multipart form; a request with no file
        /// throws and falls into the catch.
        /// </summary>
        public async Task<IActionResult> OnPostUploadFile()
        {
            try
            {
                #region Get Request Parameters
                string FolderName = string.Empty;
                FolderName = Request.Form["FolderName"].ToString();

                IFormFile file = Request.Form.Files[0];
                string filename = file.FileName;

                #endregion
                // Extension is checked first, so an invalid file never reaches the size or path
                // checks.
                bool xallowFile = LordeFen.Core.Common.Common.ValidateDefaultExtension(filename);
                if (xallowFile)
                {
                    // The comparison is strict, so a file of exactly the configured size is
                    // rejected; a non-numeric setting throws and yields "Error in Data".
                    if (file.Length < Convert.ToInt64(ContentLength))
                    {
                        string strstudentpicture = "";
                        string FileNameMain = string.Empty;
                        // Underscores and spaces are removed and only the text before the first
                        // dot is kept, so "my.photo_1.jpg" gives "my"; removing underscores keeps
                        // the listing's cut at the first underscore from shortening the name.
                        string[] sfilename = filename.Replace("_", "").Replace(" ", "").Split('.');

                        if (sfilename.Length > 0)
                        {
                            FileNameMain = sfilename[0];
                        }

                        // The audit record is written once extension and size pass, before the
                        // folder check and the upload.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Alert.NotificationImages, "Import", 0, string.Empty, 3, 2023);
                        // This path is relative, unlike the WebRootPath-based paths of the other
                        // handlers, so IsWithinFolder resolves it against the process working
                        // directory.
                        var strOrgFolder = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId;
                        var strFilePath = strOrgFolder + "/" + FolderName + "/";
                        if (!IsWithinFolder(strOrgFolder, strFilePath))
                        {
                            return new JsonResult(new { error = -1, success = "Error in file uploading" });
                        }

                        var commonobj = new LordeFen.Core.Common.Common(strConnectionString, null);
                        // The stored name is the base, an underscore, a timestamp down to
                        // microseconds with AM/PM, and the original extension, e.g.
                        // "my_<timestamp>.jpg".
                        strstudentpicture = FileNameMain + '_' + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(filename);
                        bool upload = await commonobj.UploadImage(strstudentpicture, file, strFilePath);
                        if (upload)
                        {
                            // filepath returns the stored name, not the name the client uploaded.
                            return new JsonResult(new { error = 1, success = "File Imported Successfully", filepath = strstudentpicture });
                        }
                        else
                        {
                            return new JsonResult(new { error = -1, success = "Error in file uploading" });
                        }
                    }
                    return new JsonResult(new { error = -1, success = "file size is not valid " });
                }
                return new JsonResult(new { error = -1, success = "file is not valid" });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { error = -1, success = "Error in Data" });
            }
        }

        /// <summary>
        /// Expects FolderName and FileName in the JSON body.
        /// </summary>
        public async Task<IActionResult> OnPostRemoveUplodedFile([FromBody] object _object)
        {
            try
            {
                var Data = JObject.Parse(_object.ToString());
                bool xReturn = false;
                string orgFolder = environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId;
                string path = orgFolder + "/" + Data.Value<string>("FolderName");
                string filePath = path + "//" + Data.Value<string>("FileName");
                // The file path is checked on its own because FileName could climb out of the
                // folder even when FolderName stays inside.
                if (IsWithinFolder(orgFolder, path) && IsWithinFolder(orgFolder, filePath) && Directory.Exists(path) && System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                    xReturn = true;
                }
                // Auditing happens only after a file was actually deleted.
                if (xReturn)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Alert.NotificationImages, "Delete", 0, string.Empty, 3, 2023);
                    return new JsonResult(new { error = 1, success = "Image Deleted Successfully" });
                }
                else
                {
                    return new JsonResult(new { error = -1, success = "Image Not Found" });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { error = -1, success = "Error in Data" });
            }
        }

        private static bool IsWithinFolder(string baseFolder, string candidate)
        {
            // A single separator is appended to the normalised base so a sibling such as
            // "Content/51" does not match a base of "Content/5".
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullCandidate = Path.GetFullPath(candidate);
            // Both paths are fully resolved first, so "Content/5/../6/a.png" becomes
            // "Content/6/a.png" and fails; the comparison is ordinal and case-sensitive, and the
            // base itself without a trailing separator is rejected.
            return fullCandidate.StartsWith(fullBase, StringComparison.Ordinal);
        }

        #region Load Permissions
        /// <summary>
        /// Returns the four task flags as JSON and leaves the page's own Allow properties
        /// unchanged.
        /// </summary>
        public IActionResult OnPostLoadPermissions()
        {
            var Permissions = new
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.NotificationImages, PermissionType.Create),
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.NotificationImages, PermissionType.Update),
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.NotificationImages, PermissionType.Delete),
                AllowView = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.NotificationImages, PermissionType.Read)
            };
            return new JsonResult(Permissions);
        }
        #endregion
    }
}
