/*
 * Edits and deletes one data update log record and manages its attached files, scoped to the
 * signed-in user's organisation. OnGet decodes the encoded id, fills the dropdown lists through
 * the VersionUpdateLog helper, and copies the stored-procedure row into the bound properties.
 * OnPost validates the posted values and saves them through the same helper, taking any newly
 * uploaded file path left in session under "FilePath". The JSON handlers serve the page's script:
 * cascading version types, template rows, the attachment list, the upload configuration, per-file
 * deletion and blob URLs. The upload configuration value chooses between the web root Content
 * folder, the configured DocumentPath and Azure blob storage.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Azure.Storage.Blob;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.DataUpdateLog
{
    /// <summary>
    /// Page model behind the update screen; permissions, the connection and storage settings are
    /// set in the constructor and read by every handler.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the result of getconnectionstring, so handlers use that
        /// value rather than the injected options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IWebHostEnvironment Environment;
        public string ScreenName { get; set; }
        /// <summary>
        /// Create, update and delete flags are filled by GetPermission in the constructor. If the
        /// constructor throws before that call, they stay false and saving and deleting are
        /// refused.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }        
        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int DocumentTypeId { get; set; }
        [BindProperty]
        public int VersionLogId { get; set; }
        [BindProperty]
        public int VersionTypeId { get; set; }
        [BindProperty]
        public string Username { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDocumentType { get; set; }                
        [BindProperty]
        public List<SelectListItem> ddlVersionType { get; set; }
        [BindProperty]
        public string VersionLogDate { get; set; }
        [BindProperty]
        public int FileCount { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        public string UploadConfiguration { get; set; }
        private readonly IConfiguration _config;
        public readonly string DocumentPath;
        public readonly string StorageConnection;
        [BindProperty]
        public int DocumentWise { get; set; }
        [BindProperty]
        public int Role { get; set; }
        [BindProperty]
        public List<SelectListItem> _Role { get; set; }
        [BindProperty]
        public long User { get; set; }
        [BindProperty]
        public List<SelectListItem> _UserList { get; set; }
        /// <summary>
        /// Each access builds a new clConn from the current connection options.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public UpdateModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                _config = configuration;
                strConnectionString = getconnectionstring(configuration);
                // A missing query value casts to a null string, which Convert.ToInt32 turns into
                // 0. A non-numeric value throws, and the catch then skips the remaining
                // assignments.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(SupportScreenId.DocumentManagement.DataUpdateLog, strConnectionString);
                Environment = _environment;
                GetPermission();
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DataUpdateLog, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DataUpdateLog, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DataUpdateLog, PermissionType.Delete);
        }
        /// <summary>
        /// Each access builds a new helper from the environment, connection and configuration, so
        /// the dropdown and save calls share no state through it.
        /// </summary>
        public VersionUpdateLog.CommonVersionUppdateLog _Common
        {
            get { return new VersionUpdateLog.CommonVersionUppdateLog(Environment, strConnectionString, _config); }
        }
        public async Task OnGet(string Id)
        {
            try
            {
                // The id arrives encoded in the link. A decoded value that is not numeric makes
                // Convert.ToInt32 throw below, and the page renders with empty fields.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                ddlDocumentType = await _Common.DocumentTypeDropDown();             
                _Role = await _Common.BindDropDownListRole();
                _UserList = await _Common.BindDropDownListUserList();
                await this.AssignValuesToControls(Convert.ToInt32(Id));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        private async Task AssignValuesToControls(int Id)
        {
            // The organisation id is passed alongside the record id, so a record from another
            // organisation returns no rows and every field keeps its default.
            DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pDataUpdateLogGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                VersionLogId = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"].ToString());
                Title = ds.Tables[0].Rows[0]["Title"].ToString();
                Remark = ds.Tables[0].Rows[0]["Remark"].ToString();
                DocumentTypeId = Convert.ToInt32(ds.Tables[0].Rows[0]["DocumentTypeId"].ToString());
                // The version list is loaded for the stored document type before VersionTypeId is
                // set, so the dropdown contains the saved choice.
                ddlVersionType = await _Common.VersionTypeDropDown(DocumentTypeId);
                VersionTypeId = Convert.ToInt32(ds.Tables[0].Rows[0]["VersionTypeId"].ToString());                   
                FileCount = int.Parse(ds.Tables[0].Rows[0]["TotalFile"].ToString());
                IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"].ToString());
                // The stored timestamp is cut down to a dd/MM/yyyy date; OnPost relies on exactly
                // this form when parsing.
                VersionLogDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["LogUpdatedDate"].ToString()).ToString("dd/MM/yyyy");
                Username = ds.Tables[0].Rows[0]["Username"].ToString();
                DocumentWise = Convert.ToInt32(ds.Tables[0].Rows[0]["DocumentUploadType"].ToString());
                // DocumentUploadId means a role id when DocumentWise is 1 and a user id otherwise,
                // so only one of Role or User is filled.
                if (DocumentWise == 1)
                {
                    Role = Convert.ToInt32(ds.Tables[0].Rows[0]["DocumentUploadId"].ToString());
                }
                else
                {
                    User = Convert.ToInt64(ds.Tables[0].Rows[0]["DocumentUploadId"].ToString());
                }                    
            }
        }
        
        /// <summary>
        /// Cascade handler: the script calls it when the document type changes and gets back the
        /// version types for that type.
        /// </summary>
        public async Task<JsonResult> OnGetVersionType(int doctypeid)
        {
            ddlVersionType = await _Common.VersionTypeDropDown(doctypeid);
            return new JsonResult(ddlVersionType);
        }

        
        
        /// <summary>
        /// Runs the SQL text held in cmAssembly.avgv with the obsolete flag fixed at false, the
        /// chosen document and version types, and the session's organisation and store location.
        /// The first result table is returned as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetTemplate(int did, int vid)
        {            

            String sql = LordeFen.Core.Language.cmAssembly.avgv;
            bool abc = false;
            DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, abc.ToString()),
                clConnObj.GetSqlParam("@rDocTypeId", SqlDbType.Int, did.ToString()),
                clConnObj.GetSqlParam("@rVersionTypeId", SqlDbType.Int, vid.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        public async Task<ActionResult> OnPost()
        {
            try
            {
                // Lists are rebuilt on every post, before validation and whatever the outcome.
                ddlDocumentType = await _Common.DocumentTypeDropDown();                
                ddlVersionType = await _Common.VersionTypeDropDown(DocumentTypeId);
                _Role = await _Common.BindDropDownListRole();
                _UserList = await _Common.BindDropDownListUserList();
                String filename = "";
                // Without update permission nothing is saved and no message is set; control falls
                // through to the redirect back to Update.
                if (AllowEdit && ValidateForSave())
                {
                    // The upload path is taken out of session and removed, so a later save does
                    // not attach the same file again. An empty string is passed when nothing new
                    // was uploaded.
                    if (HttpContext.Session.GetString("FilePath") != null)
                    {
                        filename = HttpContext.Session.GetString("FilePath");
                        HttpContext.Session.Remove("FilePath");
                    }
                    IDictionary<string, string> ret = null;
                    // The date is parsed strictly as dd/MM/yyyy and rewritten as yyyy-MM-dd, so
                    // 05/11 in day/month order becomes month 11, day 05. Any other format throws,
                    // is logged, and ends at the Update redirect.
                    IDictionary<string, string> retVal = await _Common.CreateDataUpdateLog(Title, Remark, VersionLogId, DocumentTypeId, VersionTypeId, DateTime.ParseExact(VersionLogDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd"), filename, IsObsolete,DocumentWise,Role,User);
                    if (retVal != null)
                    {                        
                        ret = retVal;
                        if (ret != null)
                        {
                            // The helper reports its outcome in "Id". "1" means saved: go to
                            // Create with the message. "2" means rejected: show the error on
                            // Update. Any other value returns to Update silently, and a missing
                            // key throws into the catch.
                            if (ret["Id"].ToString() == "1")
                            {
                                TempData["Message"] = ret["Tempvalue"].ToString();
                                return RedirectToPage("./Create", new { hdnNavId });
                            }
                            else if (ret["Id"].ToString() == "2")
                            {
                                TempData["ErrorMessage"] = ret["Tempvalue"].ToString();
                            }
                        }                           
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The fallback for failures and exceptions re-encodes the current VersionLogId so the
            // update page reloads the same record.
            return RedirectToPage("./Update", new
            {
                Id = LordeFen.Core.Common.Common.Encode(VersionLogId.ToString()),
                hdnNavId,
            });
        }

        /// <summary>
        /// Title and Id arrive encoded. The raw encoded id is kept so the failure redirect can
        /// reuse it unchanged.
        /// </summary>
        public async Task<ActionResult> OnPostDelete(string Title, string Id)
        {
            string encId = Id;
            try
            {
                Title = LordeFen.Core.Common.Common.Decode(Title);
                Id = LordeFen.Core.Common.Common.Decode(Id);
                var val = 0;
                // Confirms the record exists within the user's organisation before anything is
                // deleted.
                DataSet dsLog = await clConnObj.getDataSetAsync("[sSupport].[pDataUpdateLogGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                if (AllowDelete && dsLog != null && dsLog.Tables.Count > 0 && dsLog.Tables[0].Rows.Count > 0)
                {
                    // The trailing Select 1 makes the scalar 1 once the batch completes, which is
                    // the success signal tested below.
                    string queryStatement = " Delete From sSupport.tDataUpdateLog where Id = @rId Select 1";
                    val = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(queryStatement, CommandType.Text, clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id)));
                }
                if (val == 1)
                {
                    // The audit entry records the decoded title of the deleted log.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (Int32)SupportScreenId.DocumentManagement.DataUpdateLog, "Delete", 0, Title, 3, 2023, false, false);

                    TempData["Message"] = "Record Deleted";
                    return RedirectToPage("./Create", new { hdnNavId });
                }
                else
                {
                    // Reached when delete permission is missing, the record was not found, or the
                    // scalar was not 1.
                    TempData["ErrorMessage"] = "Error in Deleting Data";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new
            {
                Id = encId,
                hdnNavId,
            });
        }
        /// <summary>
        /// Checks the fields in a fixed order and stops at the first failure. It leaves that
        /// failure's text in TempData["ErrorMessage"] and returns false, so the user sees one
        /// message at a time.
        /// </summary>
        private bool ValidateForSave()
        {            
            if (string.IsNullOrEmpty(Title))
            {
                TempData["ErrorMessage"] = "Enter Title";
                return false;
            }
            else if (this.DocumentTypeId == 0)
            {
                TempData["ErrorMessage"] = "Select Document Type";
                return false;
            }
            else if (this.VersionTypeId == 0)
            {
                TempData["ErrorMessage"] = "Select Version Type";
                return false;
            }            
            else if (string.IsNullOrEmpty(VersionLogDate))
            {
                TempData["ErrorMessage"] = "Enter Data Log Date";
                return false;
            }
            else if (string.IsNullOrEmpty(DocumentWise.ToString()))
            {
                TempData["ErrorMessage"] = "Select Document Upload Type ";
                return false;
            }
            else if (DocumentWise == 1 && Role <= 0)
            {
                TempData["ErrorMessage"] = "Select Role ";
                return false;
            }
            else if (DocumentWise == 2 && User <= 0)
            {
                TempData["ErrorMessage"] = "Select User ";
                return false;
            }
            else if (HttpContext.Session.GetString("FilePath") == null || HttpContext.Session.GetString("FilePath") == "")
            {
                if (FileCount == 0)
                {
                    TempData["ErrorMessage"] = "Select File";
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Translates the upload configuration into a numeric code for the stored procedure. Null
        /// and "Local Drive" give 1, "Different Drive" gives 2, and any other value gives 3. The
        /// procedure also receives the read and delete permissions and the organisation. Its scalar
        /// result is returned as a JSON string, or an empty string after an error.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(long WABId)
        {
            string strData = "";
            try
            {
                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                var readpermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DataUpdateLog, PermissionType.Read);
                var deletepermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DataUpdateLog, PermissionType.Delete);
                string a;
                if (UploadConfiguration == null)
                {
                    a = "1";
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    a = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    a = "2";
                }
                else
                {
                    a = "3";
                }
                strData = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pgetDataLogDatas]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@ReqId", SqlDbType.Int, WABId.ToString()),
                clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, a),
                clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(strData);
        }

        /// <summary>
        /// Tells the script where files live. An unset configuration is reported as "Local Drive",
        /// the same default the other handlers assume.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
            string a = string.Empty;
            if (UploadConfiguration == null)
            {
                a = "Local Drive";
            }
            else
            {
                a = UploadConfiguration;
            }
            return new JsonResult(a);
        }

        /// <summary>
        /// Returns 0 when delete permission is missing, when the extension is blocked, or on error.
        /// Otherwise it returns 1, even when no row came back or the file was not on disk.
        /// </summary>
        public async Task<JsonResult> OnGetDocumentDelete(int DELId)
        {
            try
            {
                if (!AllowDelete)
                {
                    return new JsonResult(0);
                }
                string strPath = "";
                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                string a = "";
                
                String rootPath = this.Environment.WebRootPath;
                // The base folder follows the configuration: the web root's Content folder for
                // local storage, DocumentPath for a different drive. For any other value the base
                // stays empty and the blob path is built later.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    strPath = rootPath + "/Content/";
                    a = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + "/";
                    a = "2";
                }
                else
                {
                    a = "3";
                }
                // The procedure receives the file id and the storage code and returns the file's
                // name, data log id and uploader id, which make up its storage path.
                DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pdeleteDataLogDatas]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, DELId.ToString()),
                clConnObj.GetSqlParam("@flag", SqlDbType.SmallInt, a));

                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    int OrgId = SecuritySession.UserProfile.OrgId;
                    string strFileName = ds.Tables[0].Rows[0]["DocumentName"].ToString();
                    string DataLogId = ds.Tables[0].Rows[0]["DataLogId"].ToString();
                    string CreatedUserId = ds.Tables[0].Rows[0]["CreatedUserId"].ToString();

                    // The extension is the text after the first dot, so "report.v2.pdf" yields
                    // "v2". A name with no dot throws, which the catch turns into 0.
                    string extension = strFileName.Split('.')[1];
                    var downloadpath = "";
                    // Files are stored as
                    // base/OrgId/DocumentManagement/DataLogId/CreatedUserId/FileName.
                    downloadpath = strPath + OrgId + "/DocumentManagement/" + DataLogId + "/" + CreatedUserId + "/" + strFileName;
                    // Files with these extensions are never deleted through this handler; the
                    // caller gets 0.
                    if (extension == "aspx" || extension == "config" || extension == "ashx" || extension == "js" || extension == "css" || extension == "ascx" || extension == "master" || extension == "rpt" || extension == "rdlc" || extension == "cs" || extension == "dll" || extension == "asax" || extension == "xsd")
                    {
                        return new JsonResult(0);
                    }
                    else
                    {
                        // Every configuration except "Azure" deletes from disk. The audit entry is
                        // written only when the file existed and was removed.
                        if (UploadConfiguration != "Azure")
                        {
                            if (System.IO.File.Exists(downloadpath))
                            {
                                System.IO.File.Delete(downloadpath);
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (Int32)SupportScreenId.DocumentManagement.DataUpdateLog, "DocumentDelete", 0, "DataLogId- " + DataLogId + " Filename- " + strFileName, 3, 2023, false, false);

                            }
                        }
                        else
                        {
                            CommonController commonController = new CommonController(strConnectionString, _httpContextAccessor, _config, this.Environment);
                            // The blob path mirrors the disk layout under "Content/". The audit
                            // entry follows the delete call without checking whether a blob was
                            // found.
                            AzureStorageProvider.DeleteFile("Content/" + OrgId + "/DocumentManagement/" + DataLogId + "/" + CreatedUserId + "/" + strFileName);
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (Int32)SupportScreenId.DocumentManagement.DataUpdateLog, "DocumentDelete", 0, "DataLogId- " + DataLogId + " Filename- " + strFileName, 3, 2023, false, false);

                        }

                    }
                }
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Builds the blob path Content/OrgId/DocumentManagement/Code/LetterTitle/Title and returns
        /// the URL from AzureStorageProvider. The container is created first when it does not
        /// exist.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            try
            {
                Microsoft.Azure.Storage.CloudStorageAccount cloudStorageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);
                Microsoft.Azure.Storage.Blob.CloudBlobClient cloudBlobClient = cloudStorageAccount.CreateCloudBlobClient();
                Microsoft.Azure.Storage.Blob.CloudBlobContainer blobContainer = cloudBlobClient.GetContainerReference("lordefencontainer");
                blobContainer.CreateIfNotExists();

                string orgId = SecuritySession.UserProfile.OrgId.ToString();
                // Splits the three parts on both slash kinds and rejects any ".." segment, so
                // "a/../b" returns 0 instead of a URL outside the organisation's folder.
                if ((Code + "/" + LetterTitle + "/" + Title).Split('/', '\\').Contains(".."))
                {
                    return new JsonResult(0);
                }
                var BlobURL = AzureStorageProvider.GetAzureFile("Content/" + orgId + "/DocumentManagement/" + Code + "/" + LetterTitle + "/" + Title);
                return new JsonResult(BlobURL);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// The organisation segment comes from the session profile, not from the orgid argument,
        /// and Code alone forms the rest of the path.
        /// </summary>
        public JsonResult OnGetAzureVersionFile(string id, string Code, string orgid)
        {
            try
            {
                Microsoft.Azure.Storage.CloudStorageAccount cloudStorageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);
                Microsoft.Azure.Storage.Blob.CloudBlobClient cloudBlobClient = cloudStorageAccount.CreateCloudBlobClient();
                Microsoft.Azure.Storage.Blob.CloudBlobContainer blobContainer = cloudBlobClient.GetContainerReference("lordefencontainer");
                blobContainer.CreateIfNotExists();

                string orgId = SecuritySession.UserProfile.OrgId.ToString();
                // Only a non-null Code is checked for ".." segments. A null Code makes the path
                // end at "DocumentManagement/".
                if (Code != null && Code.Split('/', '\\').Contains(".."))
                {
                    return new JsonResult(0);
                }
                var BlobURL = AzureStorageProvider.GetAzureFile("Content/" + orgId + "/DocumentManagement/" + Code);
                return new JsonResult(BlobURL);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
    }
}
