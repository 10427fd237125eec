/*
 * Serves a Razor page that manages a tree of form folders and uploaded documents, keeping database
 * records held through CommonFormsMaster in step with a matching directory tree on disk. GET and
 * AJAX handlers return the tree, a folder's contents, a document's details and role choices as
 * JSON. Post handlers create folders, upload files, download a file and delete entries. Each
 * create, upload and delete first calls the data layer and touches disk only when it reports
 * success. Client-supplied path parts are joined under the root from GetServerPath and checked
 * with IsWithinFolder before use.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
namespace LordeFen.Web.Pages.Pages.Communication.FormsMaster
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Filled in the constructor from IConfiguration through getconnectionstring, not from the
        /// injected options, and handed to each CommonFormsMaster instance.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings>? strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// These permission flags are set once by GetPermissions during construction; within this
        /// class only AllowDelete is checked, in OnPostDeleteFileOrFolder.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowRead { get; set; }
        [BindProperty]
        public int CurrentDocumentId { get; set; }

        [BindProperty]
        public string CurrentDocTitle { get; set; }

        /// <summary>
        /// Bound from the posted form and copied into FormDetails by the create, upload and
        /// download handlers; the path is relative to the GetServerPath root.
        /// </summary>
        [BindProperty]
        public int ParentFolderId { get; set; }

        [BindProperty]
        public string ParentFolderPath { get; set; }

        [BindProperty]
        public CommonFormsMaster.FormDetails FormDetails { get; set; }

        [BindProperty]
        public List<CommonFormsMaster.FormDetails> SubFolderList { get; set; }
        public int SelectedNode { get; set; }

        [BindProperty]
        public IFormFile UploadFile { set; get; }

        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment Environment;
        private readonly Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor;

        public IndexModel(Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> _strConnectionString
            , Microsoft.AspNetCore.Http.IHttpContextAccessor _httpContextAccessor,
            IConfiguration configuration, Microsoft.AspNetCore.Hosting.IWebHostEnvironment _environment) : base(_httpContextAccessor, _strConnectionString)
        {
            // The screen title lookup on the next line depends on this connection string, so it
            // must be set first.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.CommunicationScreenId.Communication.FormsMaster, strConnectionString);
            Environment = _environment;
            httpContextAccessor = _httpContextAccessor;
            GetPermissions();
        }

        public CommonFormsMaster commonForms
        {

            get
            {
                // A new data-access object is built on every access, so handlers share nothing
                // between calls except the connection string.
                return new CommonFormsMaster(strConnectionString);
            }
        }

        private void GetPermissions()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Communication.FormsMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Communication.FormsMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Communication.FormsMaster, PermissionType.Delete);
            AllowRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.Communication.FormsMaster, PermissionType.Read);
        }
        public async Task<JsonResult> OnGetFormsTree()
        {
            // Starting with an empty list means a failure below still returns an empty JSON array
            // rather than null.
            List<CommonFormsMaster.FormsTree> TreeView = new List<CommonFormsMaster.FormsTree>();
            try
            {
                TreeView = await commonForms.GetFormsTrees();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(TreeView);
        }
        public async Task<IActionResult> OnPostGetFolderDetails([FromBody] object formData)
        {
            try
            {


                // The untyped body is turned back into JSON text and parsed dynamically; for
                // example {"FolderParentId":"12"} yields id 12 through Convert.ToInt32.
                dynamic m = JsonConvert.DeserializeObject(formData.ToString());
                int id = Convert.ToInt32(m.FolderParentId);
                this.SubFolderList = await commonForms.GetFormsDetails(id);
                return new JsonResult(this.SubFolderList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after a logged exception; the client receives JSON null.
            return new JsonResult(null);
        }
        public async Task<IActionResult> OnPostGetDcoumentDetails([FromBody] object formData)
        {
            try
            {


                dynamic m = JsonConvert.DeserializeObject(formData.ToString());
                // MainId selects a single document; a missing or non-numeric value throws and
                // falls through to the null result.
                int id = Convert.ToInt32(m.MainId);
                CommonFormsMaster.FormDetails FormDetails;
                FormDetails = await commonForms.GetFormsDetailsById(id);
                return new JsonResult(FormDetails);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(null);
        }

        public async Task<JsonResult> OnGetRoleList()
        {
            try
            {
                List<SelectListItem> RoleList;
                RoleList = await commonForms.GetRoleList();
                return new JsonResult(RoleList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(null);
        }

        public async Task<IActionResult> OnPostCreateFolder()
        {
            try
            {

                // The parent id and path come from separately bound fields and replace whatever
                // FormDetails carried.
                FormDetails.ParentFolderId = ParentFolderId;
                FormDetails.FolderPath = ParentFolderPath;
                // Null optional text and role fields become empty strings before the record is
                // saved.
                FormDetails.Description = FormDetails.Description == null ? string.Empty : FormDetails.Description;
                FormDetails.AccessibleRole = FormDetails.AccessibleRole == null ? string.Empty : FormDetails.AccessibleRole;
                FormDetails.ViewRole = FormDetails.ViewRole == null ? string.Empty : FormDetails.ViewRole;
                FormDetails.EditRole = FormDetails.EditRole == null ? string.Empty : FormDetails.EditRole;
                FormDetails.UploadRole = FormDetails.UploadRole == null ? string.Empty : FormDetails.UploadRole;
                FormDetails.DeleteRole = FormDetails.DeleteRole == null ? string.Empty : FormDetails.DeleteRole;

                Dictionary<string, string> responseObj = new Dictionary<string, string>();
                responseObj = await commonForms.CreateOrUpdateFolder(FormDetails);
                if (responseObj != null)
                {
                    // CreateOrUpdateFolder reports "1" for success and "2" for a rejected request,
                    // each with a message under "TempData"; only success creates a directory.
                    if (responseObj["Id"].ToString() == "1")
                    {
                        TempData["Message"] = responseObj["TempData"].ToString();
                        string path = string.Empty;
                        string ServerPath = GetServerPath();
                        // A root-level folder goes under a per-user directory: with root R, user
                        // 42 and title "Policies ", the path is R/42/Policies; a nested folder
                        // goes under R/ParentFolderPath.
                        if (FormDetails.ParentFolderId == 0)
                        {
                            path = ServerPath + "/" + SecuritySession.UserProfile.UserId.ToString() + "/" + FormDetails.Title.Trim();
                        }
                        else if (ParentFolderPath != null)
                        {
                            path = ServerPath + "/" + ParentFolderPath.Trim() + "/" + FormDetails.Title.Trim();
                        }
                        // A path resolving outside the root skips creation silently; an empty path
                        // makes GetFullPath throw, which the catch turns into the save error
                        // message.
                        if (IsWithinFolder(ServerPath, path))
                        {
                            Directory.CreateDirectory(path);
                        }

                    }
                    if (responseObj["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = responseObj["TempData"].ToString();
                    }

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Saving Data";
            }
            // Returns the whole page, so the outcome reaches the user through TempData on the next
            // render.
            return Page();
        }
        private string GetServerPath()
        {
            string uploadFolder = "";
            // A missing Utility.UploadConfiguration value, "Local Drive" or any unknown value
            // selects WebRootPath/Content/{OrgId}/FileFolders; for OrgId 5 that is
            // WebRootPath/Content/5/FileFolders. Only "Different Drive" uses the DocumentPath app
            // setting instead.
            if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
            {
                uploadFolder = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/FileFolders";

            }
            else
            {
                if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Local Drive")
                {
                    uploadFolder = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/FileFolders";
                }
                else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Different Drive")
                {
                    uploadFolder = System.Configuration.ConfigurationManager.AppSettings["DocumentPath"] + "/" + SecuritySession.UserProfile.OrgId.ToString() + "/FileFolders/";

                }
                else
                {
                    uploadFolder = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/FileFolders";
                }
            }
            // The root is created on demand, so callers can build paths under it without checking
            // existence first.
            if (!Directory.Exists(uploadFolder))
            {
                Directory.CreateDirectory(uploadFolder);
            }
            return uploadFolder;
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks that path lies strictly inside
        /// baseFolder. For example, root /srv/Content/5/FileFolders with path
        /// /srv/Content/5/FileFolders/42/Docs gives true, while ../ segments that climb out give
        /// false.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // The trailing separator stops a sibling such as FileFolders2 from matching the prefix
            // FileFolders.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            // Requiring a longer path excludes the root itself, so no caller can target the root
            // directory; the comparison ignores case.
            return fullPath.Length > root.Length && fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public async Task<IActionResult> OnPostUploadFile()
        {
            try
            {
                Dictionary<string, string> Keys = new Dictionary<string, string>();

                string ServerPath = GetServerPath();
                // Read from the JSON text in the multipart field FormDetails; a missing field
                // passes null to the deserializer, which throws, and the catch returns -1.
                FormDetails = JsonConvert.DeserializeObject<CommonFormsMaster.FormDetails>(HttpContext.Request.Form["FormDetails"]);
                FormDetails.ParentFolderId = ParentFolderId;
                FormDetails.FolderPath = ParentFolderPath;

                var selectedFiles = HttpContext.Request.Form.Files;

                // Each file reuses the same FormDetails with its own Title, length and type, and
                // Keys is overwritten per file, so the response reflects the last file that passed
                // validation.
                for (int i = 0; i < selectedFiles.Count; i++)
                {
                    FormDetails.Title = selectedFiles[i].FileName;
                    // Files failing the extension check are skipped without a record or a message.
                    if (LordeFen.Core.Common.Common.ValidateDefaultExtension(selectedFiles[i].FileName))
                    {
                        FormDetails.ContentLength = selectedFiles[i].Length;
                        FormDetails.ContentType = selectedFiles[i].ContentType;

                        Keys = await commonForms.CreateOrUpdateFile(FormDetails);
                        if (Keys != null)
                        {
                            if (Keys["Id"].ToString() == "1")
                            {
                                var httpRequest = httpContextAccessor.HttpContext;

                                string path = string.Empty;

                                if (FormDetails.ParentFolderId == 0)
                                {
                                    path = ServerPath + "/" + SecuritySession.UserProfile.UserId.ToString();
                                }
                                else if (ParentFolderPath != null)
                                {
                                    path = ServerPath + "/" + ParentFolderPath.Trim();
                                }

                                // When the folder path resolves outside the root, this file's
                                // bytes are not written, even though its record was already
                                // created.
                                if (!IsWithinFolder(ServerPath, path))
                                {
                                    continue;
                                }

                                if (!Directory.Exists(path))
                                {
                                    Directory.CreateDirectory(path);
                                }

                                var uploadedFiles = httpRequest.Request.Form.Files;

                                // This is the same form file collection as selectedFiles, so index
                                // i picks the file whose metadata was just saved.
                                var file = uploadedFiles[i];
                                string name = file.FileName;
                                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(name);

                                // Open the file so you can read the raw bytes.
                                Stream stream = file.OpenReadStream();

                                // Ensure the position is pointing to the beginning of the stream.
                                stream.Position = 0;
                                string filePath = path + "/" + name;

                                // Rejects a file name whose segments resolve outside the target
                                // folder; FileMode.Create overwrites an existing file with the
                                // same name.
                                if (IsWithinFolder(path, filePath))
                                {
                                    using (var fileStream = new FileStream(filePath, FileMode.Create))
                                    {
                                        await file.CopyToAsync(fileStream);
                                    }
                                }
                            }

                            if (Keys["Id"].ToString() == "2")
                            {
                                TempData["ErrorMessage"] = Keys["TempData"].ToString();
                            }
                        }
                    }
                }
                // If no file was processed, Keys is empty and this lookup throws, so the catch
                // returns -1 with the upload error text.
                var result = Convert.ToInt32(Keys["Id"].ToString());
                return new JsonResult(new KeyValuePair<int, string>(result, Keys["TempData"].ToString()));
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new KeyValuePair<int, string>(-1, "Error Uploading Document"));
            }
        }

        public IActionResult OnPostDownloadFormsDocument()
        {
            try
            {
                var filePath = Environment.WebRootPath;
                var defaultPath = filePath + "/images/";
                var defaultfileName = @"no_image.png";
                var Defaultpath = Path.Combine(defaultPath, defaultfileName);
                // ParentFolderPath carries the document's path relative to the root, such as
                // 42/form.pdf, which is joined to the root on the next lines.
                FormDetails.FolderPath = ParentFolderPath;
                string ServerPath = GetServerPath();
                var path = ServerPath + "/" + FormDetails.FolderPath;
                var httpRequest = httpContextAccessor.HttpContext;
                // A missing file or a path outside the root falls back to images/no_image.png
                // under WebRootPath.
                if (IsWithinFolder(ServerPath, path) && System.IO.File.Exists(path))
                {
                    return PhysicalFile(path, GetContentType(path), Path.GetFileName(path));
                }
                else
                {
                    return PhysicalFile(Defaultpath, GetContentType(Defaultpath), defaultfileName);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached after an exception, such as an extension unknown to GetContentType or an
            // unbound FormDetails.
            return Page();
        }

        private string GetContentType(string path)
        {
            var provider = GetMimeTypes();
            var ext = Path.GetExtension(path).ToLowerInvariant();
            // The extension is lowercased, so .PDF matches .pdf; an extension absent from
            // GetMimeTypes throws KeyNotFoundException to the caller.
            return provider[ext];
        }
        private Dictionary<string, string> GetMimeTypes()
        {
            return new Dictionary<string, string>
            {
                {".txt","text/plain"},
                {".pdf","application/pdf" },
                {".doc","application/vnd.ms-word" },
                {".docx","application/vnd.ms-word" },
                {".xls","application/vnd.ms-excel" },
                {".xlsx","application/vnd.openxmlformatsofficedocument.spreadsheetml.sheet" },
                {".png","image/png" },
                {".jpg","image/jpeg" },
                {".jpeg","image/jpeg" },
                {".gif","image/gif" },
                {".csv","text/csv" }
            };
        }

        public async Task<IActionResult> OnPostDeleteFileOrFolder([FromBody] object formData)
        {
            // Delete permission is enforced before any parsing; the caller gets false and nothing
            // changes.
            if (!AllowDelete)
            {
                return new JsonResult(false);
            }
            try
            {
                dynamic m = JsonConvert.DeserializeObject(formData.ToString());
                string ServerPath = GetServerPath();
                // The body is a JSON array of entries carrying Id, FormPath and TypeId; each entry
                // is deleted from the database first and from disk only when DeleteFileOrFolder
                // returns 1.
                foreach (var form in m)
                {
                    int id = Convert.ToInt32(form.Id);
                    var result = await commonForms.DeleteFileOrFolder(id);
                    if (result == 1)
                    {
                        string targetPath = ServerPath + "/" + Convert.ToString(form.FormPath);
                        if (!IsWithinFolder(ServerPath, targetPath))
                        {
                            continue;
                        }

                        //Folder
                        if (form.TypeId == 1)
                        {
                            // TypeId 1 marks a folder, removed recursively with all its contents;
                            // any other TypeId is treated as a single file.
                            if (Directory.Exists(targetPath))
                            {
                                Directory.Delete(targetPath, true);
                            }
                        }

                        //File
                        else
                        {
                            if (System.IO.File.Exists(targetPath))
                            {
                                System.IO.File.Delete(targetPath);
                            }
                        }
                    }
                }
                // One audit entry is written per request after the loop, not one per deleted item.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommunicationScreenId.Communication.FormsMaster, "Delete", 0, "", 3, 2023, false);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Returns true whenever permission passed, even if an exception stopped the loop or
            // the audit write.
            return new JsonResult(true);
        }
    }
}
