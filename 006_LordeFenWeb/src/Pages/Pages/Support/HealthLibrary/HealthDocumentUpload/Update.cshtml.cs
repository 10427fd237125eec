/*
 * Edits a single health library content record and manages its stored files, picking file
 * locations from the "Utility.UploadConfiguration" user setting: a null value or "Local Drive"
 * means the web root, "Different Drive" a configured folder, and "Azure" blob storage. OnGet
 * decodes the id from the query string, loads the dropdown lists and the record, and fills the
 * bound properties. OnPost rebuilds a content object from those properties, saves it, uploads any
 * file path held in session against the returned id, writes an audit entry and redirects. The
 * delete handlers remove the database record or document first and then the matching file. The
 * permission flags set in the constructor decide whether the save and delete handlers do any work.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.HealthDocumentUpload
{
    /// <summary>
    /// Page model for the update screen; list and entity helpers are created fresh on each property
    /// access, so no connection or data object is shared between handler calls.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Reassigned in the constructor from the configuration, so every database helper below
        /// uses that value rather than the injected options.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        public readonly string DocumentPath;
        public readonly Microsoft.Extensions.Configuration.IConfiguration _config;
        public readonly string StorageConnection;
        /// <summary>
        /// Class constructor to get the set up specific connection string details.
        /// </summary>
        /// <param name="_strConnectionString">IOptions<ConnectionStrings> object</param>
        public UpdateModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            // Any failure here is only logged, so every assignment after the failing step keeps
            // its default value (for example, env stays null if the screen title lookup throws).
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.HealthLibrary.HealthDocumentUpload, strConnectionString);
                GetPermission();
                env = _env;
                // Read once per request; the later branching on "Local Drive", "Different Drive"
                // and "Azure" compares against this exact text.
                UploadType = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString(); 
                _config = configuration;
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"]; 
                // When true, OnPost replaces the posted type id with an organisation-based type
                // id.
                HealthType = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("HealthLibrary.TypewiseDataShow"));
                OrgId = SecuritySession.UserProfile.OrgId;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [Required]
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string DocumentName { get; set; }

        [Required]
        [BindProperty]
        public long ddlHealthLibraryCategoryId { get; set; }
        [Required]
        [BindProperty]
        public long ddlHealthLibrarySubCategoryId { get; set; }
        [Required]
        [BindProperty]
        public long ddlHealthLibraryTypeId { get; set; }
        [Required]
        [BindProperty]
        public int ddlHealthLibraryFileTypeId { get; set; }
        [BindProperty]
        public int[] ddlHealthLibraryTagId { get; set; }
        [BindProperty]
        public string Description { get; set; }

        [BindProperty]
        public string DocumentURL { get; set; }
        [BindProperty] 
        public string ViewDocumentURL { get; set; }
        [BindProperty]
        public string FileExtention { get; set; }
        [BindProperty]
        public string FileSize { get; set; }
        [Required]
        [BindProperty]
        public long ContentMasterId { get; set; }

        [BindProperty]
        public List<SelectListItem>? ddlHealthLibraryCategory { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlHealthLibrarySubCategory { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlHealthLibraryType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlHealthLibraryFileType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlHealthLibraryTag { get; set; }
        [BindProperty]
        public int OrgId { get; set; }
        [BindProperty]
        public bool HealthType { get; set; }
        public string? UploadType { get; set; }
        [BindProperty]
        public int FileStoredTypeId { get; set; }
        [BindProperty]
        public Int32 HealthDocumentId { get; set; }
        public string HealthDocuments { get; set; }
        /// <summary>
        /// Builds a new connection helper on every access; BindddlHealthSubcategory reads it twice
        /// for one query.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public HealthLibraryDocumentMaster _healthLibraryContent
        {
            // Also built anew on every access, so each call gets a fresh document helper with the
            // current context and configuration.
            get { return new HealthLibraryDocumentMaster(strConnectionString, _httpContextAccessor, env, _config); }
        }
        /// <summary>
        /// Method to get the permission matching with DataBase
        /// </summary>
        private void GetPermission()
        {
            // AllowEdit gates OnPost and AllowDelete gates both delete handlers; if the check
            // throws, both stay false and those handlers refuse the request.
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((long)BaseFrameworkBE.TaskId.HealthLibrary.HealthDocumentUpload, BaseFrameworkBE.PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((long)BaseFrameworkBE.TaskId.HealthLibrary.HealthDocumentUpload, BaseFrameworkBE.PermissionType.Delete);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Method to Bind Combos/DropDown List items
        /// </summary>
        public async Task BindDropDownList()
        {
            // The subcategory list is not loaded here because it depends on the chosen category;
            // OnGet and the category change handler fill it. A failure stops at the failing call,
            // leaving that list and the ones after it null.
            try
            {
                ddlHealthLibraryCategory = await _healthLibraryContent.BindddlHealthLibraryCategory();
                ddlHealthLibraryType = await _healthLibraryContent.BindddlHealthLibraryType();
                ddlHealthLibraryTag = await _healthLibraryContent.BindddlHealthLibraryTag();
                ddlHealthLibraryFileType = await _healthLibraryContent.BindddlHealthLibraryFileType();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task<IActionResult> OnGet(string id)
        {
            try
            { 
                // Lists are bound before the id is parsed, so they are already filled even when
                // the record lookup fails and the handler redirects.
                await BindDropDownList();
                // Blocks the request thread for two seconds before the id is decoded.
                Thread.Sleep(2000);
                 
                // The id arrives encoded, matching the Encode calls used when OnPost redirects
                // back here; a decode or integer conversion failure falls into the catch and
                // redirects to the index with "Record Not Found".
                id = LordeFen.Core.Common.Common.Decode(id);  
                HealthDocumentId = Convert.ToInt32(id);     
                if (id != "")
                {
                    HealthLibraryDB DataAcceesObject = new HealthLibraryDB(strConnectionString);
                    // Default storage type; it is overwritten by the record's own value a few
                    // lines below.
                    FileStoredTypeId = 1;

                    HealthLibraryContentuploadMaster hed;
                    hed = await DataAcceesObject.GetHealthLibraryContent(int.Parse(id));
                    ContentMasterId = hed.Id;
                    ddlHealthLibraryCategoryId = hed.CategoryId;
                    ddlHealthLibraryTypeId = hed.TypeId;
                    ddlHealthLibrarySubCategoryId = hed.SubCategoryId;
                    // The subcategory list is filled only for records that have a subcategory, so
                    // the saved selection can be shown; otherwise it stays empty until the user
                    // changes category.
                    if (ddlHealthLibrarySubCategoryId > 0)
                    {
                        ddlHealthLibrarySubCategory = BindddlHealthSubcategory(ddlHealthLibraryCategoryId.ToString());
                    }
                    DocumentName = hed.DocumentName;
                    Description = hed.Description;
                    DocumentURL = hed.DocumentURL;
                    FileExtention = hed.FileExtention;
                    // Tags are stored as comma-separated ids, for example "3,5,9" becomes [3, 5,
                    // 9]; an empty string gives null, which OnPost later joins back to an empty
                    // string.
                    ddlHealthLibraryTagId = (hed.Tagsid.Length > 0) ? hed.Tagsid.Split(",").Select<string, int>(int.Parse).ToArray() : null;
                    ddlHealthLibraryFileTypeId = hed.FileTypeId;
                    FileSize = hed.FileSize.ToString();
                    Title = hed.Title;
                    FileStoredTypeId = hed.FileStoredTypeId;
                    // File type 1 gets no view link; for any other type the stored URL is exposed
                    // for viewing.
                    if (ddlHealthLibraryFileTypeId != 1)
                    {
                        ViewDocumentURL = hed.DocumentURL;
                    }

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./index");
            }
            return Page();
        }

        /// <summary>
        /// Returns the delete result code as JSON: 0 when delete permission is missing or deletion
        /// fails, 1 on success, -101 when the record is referenced elsewhere; any other code is
        /// returned without a message.
        /// </summary>
        public async Task<IActionResult> OnPostDelete([FromBody] object DataList)
        {
            int Id = 0; 
            int ReturnCode = 0;
            if (!AllowDelete)
            {
                return new JsonResult(ReturnCode);
            }
            try
            {
                // The body is expected to be JSON with an Id field, for example {"Id": 42}.
                dynamic data = JsonConvert.DeserializeObject(DataList.ToString());
                Id = Convert.ToInt32(data.Id);
                // The record is read before it is deleted so its document name is still available
                // for removing the file afterwards.
                HealthLibraryContentuploadMaster library = await new HealthLibraryDB(strConnectionString).GetHealthLibraryContent(Id);
                CommonUtilityDB utilDB = new CommonUtilityDB(strConnectionString);
                ReturnCode = await utilDB.DeleteRecord(SecuritySession.UserProfile.OrgId, 
                    Id, "sHealth.tHealthLibraryContent");
                switch (ReturnCode)
                {
                    case 1:
                        // The stored file is removed only after the database delete reports
                        // success.
                        DeleteLibraryFile(library);
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId,
                        (int)(BaseFrameworkBE.ActivityScreenId.HealthLibraryUpload),
                        "Delete", 0, "Id-" + Id + ",Code-" + TempData["Code"], 3, (int)LogSource.AuditLog, false, false, null);
                        TempData["Message"] = "Deleted Successfully";
                        return new JsonResult(ReturnCode);
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;
                    case 0:
                        TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return new JsonResult(ReturnCode);
        }
        /// <summary>
        /// Loads the record by id and removes its stored file; the database record is left
        /// untouched.
        /// </summary>
        public async Task DeleteFile(int Id)
        {
            HealthLibraryDB DataAcceesObject = new HealthLibraryDB(strConnectionString);
            DeleteLibraryFile(await DataAcceesObject.GetHealthLibraryContent(Id));
        }
        /// <summary>
        /// Builds the file location from the upload setting, the user's organisation and the
        /// document's file name, then deletes it locally or as an Azure blob. Example: a local
        /// setting, organisation 12 and document name "docs/report.pdf" give "{web
        /// root}/Content/12/HealthLibraryFiles/report.pdf".
        /// </summary>
        private void DeleteLibraryFile(HealthLibraryContentuploadMaster library)
        {
            int UploadConfiguration = 1;
            string strPath = "Content/";
            // Null is treated the same as "Local Drive", matching OnPost and OnGetConfiguration.
            if (UploadType == null || UploadType == "Local Drive")
            {
                strPath = env.WebRootPath + "/Content/";
                UploadConfiguration = 1;
            }
            else if (UploadType == "Different Drive")
            {
                // This branch reads the folder from the classic app settings, while
                // OnPostDeleteDocument uses the DocumentPath value from the injected
                // configuration.
                strPath = ConfigurationManager.AppSettings["DocumentPath"] + "/";
                UploadConfiguration = 2;
            }
            else
            {
                // For Azure and any other value the relative "Content/" prefix is kept, so the
                // same path string also serves as the blob name.
                UploadConfiguration = 3;

            }
            // Only the file name part of the stored name is used, so any folder part of
            // DocumentName is dropped.
            var filename = System.IO.Path.GetFileName(library.DocumentName); string file = "";
            file = strPath + Convert.ToString(SecuritySession.UserProfile.OrgId) + "/HealthLibraryFiles/" + filename;
            var deleteFile = string.Empty; deleteFile = file;
            // Local and configured-drive files are deleted only if they exist, so a file that is
            // already gone causes no error.
            if (UploadType != "Azure" && System.IO.File.Exists(file))
            {
                System.IO.File.Delete(file);
            }
            
            if (UploadType == "Azure")
            {
                CommonController obj = new CommonController(strConnectionString, _httpContextAccessor, _config, env);
                obj.DeleteBlobFile(file);
            }
        }

        public async Task<IActionResult> OnPost()
        {
            // Without edit permission nothing is saved; the user is sent back to the same record
            // with its id encoded again.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(ContentMasterId.ToString()) });
            }
            await BindDropDownList();
 
            try
            {
                HealthLibraryContentuploadMaster content = new HealthLibraryContentuploadMaster();
                // The organisation id must parse as a short (up to 32767); a larger value throws
                // and lands in the catch with "Error On Creation".
                content.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                content.SubCategoryId = ddlHealthLibrarySubCategoryId;
                // Maps the upload setting to a storage type: null or "Local Drive" gives 1,
                // "Different Drive" 2, "Azure" 3; any other value leaves the property unset.
                if (UploadType == null || UploadType == "Local Drive")
                {
                    content.FileStoredTypeId = 1;
                }
                else if (UploadType == "Different Drive")
                {
                    content.FileStoredTypeId = 2;
                }
                else if (UploadType == "Azure")
                {
                    content.FileStoredTypeId = 3;
                }
                if (HealthType == true)
                {
                    // Example: organisation 7 gives type id 7 * 100000 + 1 = 700001.
                    ddlHealthLibraryTypeId = OrgId * 100000 + 1;
                }
                // File type 1 sets neither a URL nor a document name; type 2 stores the posted URL
                // with extension "URL"; every other type stores the document name and its posted
                // extension.
                if (ddlHealthLibraryFileTypeId != 1)
                {
                    if (ddlHealthLibraryFileTypeId == 2)
                    {
                        content.DocumentURL = DocumentURL;
                        content.FileExtention = "URL";
                    }
                    else
                    {
                        content.DocumentName = DocumentName;
                        content.FileExtention = FileExtention;
                    }
                }
                content.FileTypeId = ddlHealthLibraryFileTypeId;
                // Joins the selected tags as "3,5,9", or an empty string when none are selected,
                // which is the format OnGet splits back apart.
                content.Tagsid = String.Join(",", ddlHealthLibraryTagId ?? Array.Empty<int>());
                content.TypeId = ddlHealthLibraryTypeId;
                // An empty size saves as 0; text that is not a decimal throws and is reported as a
                // creation error.
                content.FileSize = !string.IsNullOrEmpty(FileSize) ? Decimal.Parse(FileSize) : 0;
                content.Title = Title;
                content.Description = Description;
                // An id of 0 is treated as a new record in the messages below; otherwise the
                // existing record is updated.
                content.Id = ContentMasterId;
                content.CreatedUserId = SecuritySession.UserProfile.UserId;
                int objReturn = 0;

                HealthLibraryDB hll = new(strConnectionString);  
                objReturn = await hll.UploadHealthLibraryContent(content);     
                // A positive return is taken as success and is also used as the record id for the
                // pending file upload.
                if (objReturn > 0)
                {
                    var filepath = "";
                    // A pending file path in session is uploaded against the saved record and then
                    // removed, so it is not applied again on a later save.
                    if (HttpContext.Session.GetString("FilePath") != null)    
                    {
                        filepath = HttpContext.Session.GetString("FilePath");  
                        Dictionary<string, string> UploadedDTO = await _healthLibraryContent.UploadFile(filepath, objReturn);
                        HttpContext.Session.Remove("FilePath"); 
                    }
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                              SecuritySession.UserProfile.UserId,
                              SecuritySession.UserProfile.SessionId,
                              (int)(BaseFrameworkBE.ActivityScreenId.HealthLibraryUpload),
                              "Update", ContentMasterId, "Title - " + Title, 3, (int)LogSource.AuditLog,
                              false, false, null);

                    // Both outcomes redirect to the Create page; only the success message differs.
                    if (ContentMasterId == 0)                                  
                    {
                        TempData["Message"] = "Created SuccessFully";
                        return RedirectToPage("./Create");
                    }
                    else  
                    {
                        TempData["Message"] = "Updated SuccessFully";
                        return RedirectToPage("./Create");
                    }
                }
                else
                {
                    // -102 and -103 are the duplicate code and duplicate title results; any other
                    // non-positive result is reported as a creation or update error depending on
                    // whether the id was 0.
                    if (objReturn == -102)
                    {
                        TempData["ErrorMessage"] = "Code Already Exists";
                    }
                    else if (objReturn == -103)
                    {
                        TempData["ErrorMessage"] = "Title already exist";
                    }
                    else if (ContentMasterId == 0)
                    {
                        TempData["ErrorMessage"] = "Error On Creation";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error On Updation";
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            // Failures and exceptions return to this update page for the same record so the
            // message can be shown.
            return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(ContentMasterId.ToString()) });
        }
        /// <summary>
        /// Called when the category selection changes; returns the subcategory list as JSON.
        /// </summary>
        public JsonResult OnGetHealthLibraryCategoryChange(string CategoryId)
        {
            try
            {
                return new JsonResult(BindddlHealthSubcategory(CategoryId));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }
        
        /// <summary>
        /// Returns the subcategories of a category for the user's organisation; any failure,
        /// including a null CategoryId, is logged and gives an empty list.
        /// </summary>
        public List<SelectListItem> BindddlHealthSubcategory(string CategoryId)
        {
            List<SelectListItem> ddlSubCategory = new List<SelectListItem>();
            try
            {
                // Single quotes are stripped before the value is passed as a BigInt parameter.
                CategoryId = CategoryId.Replace("'", "");
                string strQuery = SQLHealth.SQLHealthLibrarySubCategory;
                // The async query is waited on synchronously through Result, so this method blocks
                // until the query finishes.
                var result = clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text,
                       new SqlParameter[]
                       {
                                            clConnObj.GetSqlParam("@rOrgId",   System.Data.SqlDbType.BigInt,
                                            SecuritySession.UserProfile.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rHealthLibraryCategoryId",   System.Data.SqlDbType.BigInt,
                                            CategoryId.ToString())
                       }
                       ).Result;
                return result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ddlSubCategory;
        }
        /// <summary>
        /// Expects a JSON body with an id field, for example {"id": 42}, and returns the documents
        /// text as {"data": ...}; this handler has no catch, so any failure comes back as an error
        /// response.
        /// </summary>
        public async Task<IActionResult> OnPostGetHealthDocumentData([FromBody] object formData)
        {
            HealthLibraryDB DataAcceesObject = new HealthLibraryDB(strConnectionString);
            dynamic data = JsonConvert.DeserializeObject(formData.ToString());
            string healthDocuments = await DataAcceesObject.GetHealthDocuments((int)data.id);
            HealthDocuments = healthDocuments;
            return new JsonResult(new { data=HealthDocuments});
        }
        
        public JsonResult OnGetAzureFile(string Title)
        {
            try
            {
                // Builds the blob URL from the storage connection, creating the container if it
                // does not exist yet.
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient cloudBlobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = cloudBlobClient.GetContainerReference("lordefencontainer");
                container.CreateIfNotExists();
                string ID = SecuritySession.UserProfile.OrgId.ToString();
                // A title with a ".." path segment, such as "a/../b.pdf", gets 0 back instead of a
                // URL.
                if (Title != null && Title.Split('/', '\\').Contains(".."))
                {
                    return new JsonResult(0);
                }
                // Only a reference is created here, so the URL is returned whether or not the blob
                // exists.
                var AzureFile = container.GetBlockBlobReference("Content/" + ID + "/HealthLibraryFiles" + "/" + Title);
                string ViewDocumentURL = AzureFile.Uri.AbsoluteUri;
                return new JsonResult(ViewDocumentURL);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return new JsonResult(0);
        }
        public JsonResult OnGetConfiguration()
        {
            var result = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
            // A missing setting is reported as "Local Drive", the same default the other handlers
            // assume.
            return new JsonResult(result ?? "Local Drive");
        }

        /// <summary>
        /// Deletes one attached document: reads its details, deletes its record, then removes the
        /// stored file and logs an audit entry. Returns 1 when the steps complete, even if no
        /// details were found, and 0 when permission is missing or an error occurs.
        /// </summary>
        public async Task<JsonResult> OnPostDeleteDocument(int docId)
        {
            if (!AllowDelete)
            {
                return new JsonResult(0);
            }
            try
            {
                HealthLibraryDB DataAcceesObject = new HealthLibraryDB(strConnectionString);
                string strPath = "";
                var UploadConfiguration = (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration"))?.ToString(); 

                string ConfigStatus;
                string path = env.WebRootPath;
                // Chooses the folder and the numeric storage status (1 local, 2 configured drive,
                // 3 otherwise) that is passed to the details lookup.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    strPath = path + ("/Content/"); ConfigStatus = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + ("/"); ConfigStatus = "2";
                }
                else { ConfigStatus = "3"; }
                // Details are read before the delete on the next line so the file name is still
                // known when the file is removed.
                HealthDocuments result = await _healthLibraryContent.GetHealthDetailsDocument(docId, System.Convert.ToInt32(ConfigStatus));
                int recordDeleted = await DataAcceesObject.DeleteHealthDocument(docId);
                if (result != null) 
                {
                    var OrgID = SecuritySession.UserProfile.OrgId;
                    string FileName = result.FileName.ToString(); 
                    string createUser = result.CreatedUserId.ToString(); 
                    // The extension checked is the text after the first dot, for example
                    // "report.pdf" gives "pdf"; a name with no dot throws and returns 0 through
                    // the catch.
                    string FileExt = FileName.Split('.')[1];
                    var file = ""; 
                    file = strPath + Convert.ToString(OrgID) + "/HealthLibraryFiles" + "/" + FileName;
                    // For these extensions the handler returns 0 and leaves the stored file in
                    // place.
                    if (FileExt == "aspx" || FileExt == "config" || FileExt == "ashx" || FileExt == "js" || FileExt == "css" || FileExt == "ascx" || FileExt == "master" || FileExt == "rpt" || FileExt == "rdlc" || FileExt == "cs" || FileExt == "dll" || FileExt == "asax" || FileExt == "xsd")
                    {
                        return new JsonResult(0);
                    }
                    // The audit entry is written only when a local file actually existed and was
                    // deleted, or when the Azure delete is called.
                    if (UploadConfiguration != "Azure" && System.IO.File.Exists(file))
                    {
                        System.IO.File.Delete(file);
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId,
                        (int)(BaseFrameworkBE.ActivityScreenId.HealthDocumentUpload),
                        "DocumentDelete", 0, "Filename- " + FileName, (int)LogProgramType.Support, (int)LogSource.AuditLog,
                        false, false, null);
                    }
                    else if (UploadConfiguration == "Azure")
                    {
                        CommonController obj = new CommonController(strConnectionString, _httpContextAccessor, _config, env);
                        // The blob name uses the same "Content/{org}/HealthLibraryFiles/{file}"
                        // pattern as OnGetAzureFile.
                        obj.DeleteBlobFile("Content/" + OrgID + "/HealthLibraryFiles" + "/" + FileName);
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId,
                        (int)(BaseFrameworkBE.ActivityScreenId.HealthDocumentUpload),
                        "DocumentDelete", 0, "Filename- " + FileName, (int)LogProgramType.Support, (int)LogSource.AuditLog,
                        false, false, null);

                    }
                }
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return new JsonResult(0);
        }

    }
}
