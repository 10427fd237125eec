/*
 * Razor page model for editing or deleting a single version update log. OnGet decodes the encoded
 * Id, loads the record for the user's organisation through GetVersionData and copies its columns
 * into bound properties. OnPost rebuilds the dropdowns and requires the update permission and
 * ValidateForSave. When a file name is waiting in session under "FileName", it deletes the
 * previously stored file and then saves through CreateVersionUpdateLog, redirecting by the result.
 * OnPostDelete re-reads the record and runs the delete procedure; only on success does it remove
 * the file and write an audit entry. Files live under the web root, a configured drive or Azure
 * storage, chosen by the Utility.UploadConfiguration value, and IsInFolder limits each local
 * delete and each Azure delete to the organisation's DocumentManagement folder.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Framework;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Controllers;
using System.Configuration;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.VersionUpdateLog
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IWebHostEnvironment Environment;
        /// <summary>
        /// The "Different Drive" prefix. OnPost joins it straight to the org id, so "D:/Docs/" with
        /// org 5 gives "D:/Docs/5/DocumentManagement/".
        /// </summary>
        public readonly string DocumentPath;
        public readonly string StorageConnection;
        /// <summary>
        /// Read once in the constructor and used by GetVersionData and DeleteFile; OnPost reads the
        /// setting again into a local variable of the same name.
        /// </summary>
        public readonly string UploadType;
        public readonly IHttpContextAccessor _httpContextAccessor;
        public readonly IConfiguration _config;
        public string ScreenName { get; set; }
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
        public string Filename { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }

        public CommonVersionUppdateLog _Common
        {
            get { return new CommonVersionUppdateLog(Environment, strConnectionString, _config); }
        }

        public clConn clConnObj => new(strConnectionString);
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment _env,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // The connection string is assigned before SetScreenTitle uses it. A throw anywhere
            // here is logged and skips the rest, leaving permissions false and the configuration
            // values null.
            try
            {
                _config = configuration;
                _httpContextAccessor = httpContextAccessor;
                strConnectionString = getconnectionstring(configuration);
                // On a POST, a posted hdnNavId is bound after construction and replaces this query
                // value.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(BaseFrameworkBE.SupportScreenId.DocumentManagement.VersionUpdateLog, strConnectionString);
                Environment = _env;
                DocumentPath = configuration["appSettings:DocumentPath"];
                StorageConnection = configuration["appSettings:StorageConnection"];
                UploadType = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Support.VersionUpdateLog
                , BaseFrameworkBE.PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Support.VersionUpdateLog
                , BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Support.VersionUpdateLog
                , BaseFrameworkBE.PermissionType.Delete);

        }
        /// <summary>
        /// Id arrives encoded; after Decode it must be numeric, otherwise Convert.ToInt32 throws
        /// and the page renders with empty fields.
        /// </summary>
        public async Task OnGet(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                ddlDocumentType = await _Common.DocumentTypeDropDown();
                await AssignValuesToControls(Convert.ToInt32(Id));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Applies the same setting-to-type-id mapping as the list page (null or "Local Drive" 1,
        /// "Different Drive" 2, "Azure" 3, anything else 1). It then calls the same procedure, this
        /// time by record id together with the session org id.
        /// </summary>
        public async Task<DataSet> GetVersionData(int Id)
        {
            var type = UploadType;
            int typeId = 1;
            if (type == "Local Drive" || type == null)
            {
                typeId = 1;
            }
            else if (type == "Different Drive")
            {
                typeId = 2;
            }
            else if (type == "Azure")
            {
                typeId = 3;
            }
            var ds = await clConnObj.getDataSetAsync("[sSupport].[pVersionUpdateLogGet]",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rtypeId", SqlDbType.Int, typeId.ToString()));
            return ds;

        }
        /// <summary>
        /// Reads only the first row of the first table. The version-type dropdown is loaded right
        /// after DocumentTypeId is set, because its options depend on that value.
        /// </summary>
        private async Task AssignValuesToControls(int Id)
        {
            var ds = await GetVersionData(Id);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                VersionLogId = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"].ToString());
                Title = ds.Tables[0].Rows[0]["Title"].ToString();
                Remark = ds.Tables[0].Rows[0]["Remark"].ToString();
                DocumentTypeId = Convert.ToInt32(ds.Tables[0].Rows[0]["DocumentTypeId"].ToString());
                ddlVersionType = await _Common.VersionTypeDropDown(DocumentTypeId);
                VersionTypeId = Convert.ToInt32(ds.Tables[0].Rows[0]["VersionTypeId"].ToString());
                Filename = ds.Tables[0].Rows[0]["FileName"].ToString();
                IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"].ToString());
                // The date column goes through a string parsed with the current culture and comes
                // out as dd/MM/yyyy, which is the format OnPost parses back.
                VersionLogDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["VersionUpdateDate"].ToString()).ToString("dd/MM/yyyy");
                Username = ds.Tables[0].Rows[0]["Username"].ToString();
            }
            else
            {
                // When no row comes back, the fields are reset so VersionLogId is 0, and a later
                // save posts that 0.
                this.Title = "";
                VersionLogId = 0;
            }
        }
        /// <summary>
        /// Client-side refresh of version types after the document type changes; errors are not
        /// caught here.
        /// </summary>
        public async Task<JsonResult> OnGetVersionType(int doctypeid)
        {
            ddlVersionType = await _Common.VersionTypeDropDown(doctypeid);

            return new JsonResult(ddlVersionType);
        }
        public async Task<ActionResult> OnPost()
        {
            try
            {
                ddlDocumentType = await _Common.DocumentTypeDropDown();
                ddlVersionType = await _Common.VersionTypeDropDown(DocumentTypeId);
                // Re-reads the upload setting for this request, shadowing the UploadType field for
                // the rest of the method.
                var UploadType = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                // When edit permission is missing or validation fails, control falls to the final
                // redirect; ValidateForSave has already put its message in TempData.
                if (AllowEdit && ValidateForSave())
                {


                    string myfilename = "";
                    string Path = "";
                    // A session file name marks a new upload. It is removed so it is used only
                    // once, and the old file named by the posted Filename is deleted. Without it,
                    // the posted Filename is saved unchanged.
                    if (HttpContext.Session.GetString("FileName") != null)
                    {
                        myfilename = HttpContext.Session.GetString("FileName");
                        HttpContext.Session.Remove("FileName");

                        if (!string.IsNullOrEmpty(Filename))
                        {
                            string folder = "";
                            if (UploadType == "Local Drive" || UploadType == null)
                            {
                                // For org 5 and Filename "a.pdf" this gives "{web
                                // root}/Content/5/DocumentManagement/a.pdf".
                                var relative_path = "/Content/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/" + Filename;
                                folder = Environment.WebRootPath + "/Content/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/";
                                Path = Environment.WebRootPath + relative_path;
                            }
                            else if (UploadType == "Different Drive")
                            {
                                folder = DocumentPath + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/";
                                var fullpath = DocumentPath + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/" + Filename;
                                Path = fullpath;
                            }
                            // For a setting that is none of the three known values, Path is still
                            // "", so File.Exists is false and nothing is deleted.
                            if (UploadType != "Azure")
                            {
                                // IsInFolder stops a Filename such as "../x.pdf" from deleting a
                                // file outside the organisation folder.
                                if (System.IO.File.Exists(Path) && IsInFolder(folder, Path))
                                {
                                    System.IO.File.Delete(Path);
                                }
                            }
                            else
                            {
                                CommonController _commonController = new CommonController(strConnectionString, _httpContextAccessor, _config, Environment);
                                folder = "Content/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/";
                                // Both paths are relative and resolve against the same current
                                // directory, so the prefix test still rejects names that climb out
                                // with "..".
                                if (IsInFolder(folder, folder + Filename))
                                {
                                    AzureStorageProvider.DeleteFile("Content/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/" + Filename);
                                }
                            }
                        }

                    }
                    else
                    {
                        myfilename = Filename;
                    }
                    IDictionary<string, string> param = null;
                    param = await _Common.CreateVersionUpdateLog(Title, Remark, VersionLogId, DocumentTypeId,
                                            VersionTypeId, VersionLogDate == null ? null : DateTime.ParseExact(VersionLogDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd"), myfilename, IsObsolete);
                    if (param != null)
                    {
                        // Result "1" means success and moves to the Create page with the returned
                        // message. Result "2" stores the returned text as an error. Any other
                        // result just falls through.
                        if (param["Id"].ToString() == "1")
                        {
                            TempData["Message"] = param["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else if (param["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = param["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Re-encodes VersionLogId so the Update page's OnGet can decode it again.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(VersionLogId.ToString()), hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Rebuilds the stored file's location from the upload setting and the FileName of the
        /// first row of ds, so the caller must pass a data set with at least one row. Local and
        /// different-drive files are removed from disk, and Azure ones through
        /// AzureStorageProvider.
        /// </summary>
        public void DeleteFile(DataSet ds)
        {
            var type = UploadType;
            string Path = "";
            if (type == null)
            {
                Path = Environment.WebRootPath + "/Content/";
            }
            else if (type == "Local Drive")
            {
                Path = Environment.WebRootPath + "/Content/";
            }
            else if (type == "Different Drive")
            {
                // This prefix comes from System.Configuration's AppSettings, not from the
                // IConfiguration value held in DocumentPath.
                Path = System.Configuration.ConfigurationManager.AppSettings["DocumentPath"] + "/";
            }
            else if (type == "Azure")
            {
                Path = "Content/";
            }
            var filename = ds.Tables[0].Rows[0]["FileName"].ToString();
            var destfileName = "";
            var folder = Path + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/";
            destfileName = Path + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/" + filename;
            var Otherpath = string.Empty;
            if (type == "Different Drive")
            {
                Otherpath = destfileName;
            }
            else if (type == "Local Drive")
            {
                Otherpath = destfileName;
            }
            if (type != "Azure")
            {
                if (System.IO.File.Exists(Otherpath) && IsInFolder(folder, Otherpath))
                {
                    System.IO.File.Delete(Otherpath);
                }
            }
            if (type == "Azure")
            {
                CommonController _obj = new CommonController(strConnectionString, _httpContextAccessor, _config, Environment);
                if (IsInFolder(folder, destfileName))
                {
                    AzureStorageProvider.DeleteFile(destfileName);
                }
            }
        }

        /// <summary>
        /// Normalises both paths and appends a separator to the root, so "…/DocumentManagement"
        /// does not match "…/DocumentManagementOld/x". The comparison is ordinal and therefore
        /// case-sensitive.
        /// </summary>
        private static bool IsInFolder(string folder, string filePath)
        {
            var root = System.IO.Path.GetFullPath(folder);
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar))
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }
            return System.IO.Path.GetFullPath(filePath).StartsWith(root, StringComparison.Ordinal);
        }
        /// <summary>
        /// Permission is checked before anything is decoded. encId keeps the original encoded id so
        /// every redirect returns to the same record.
        /// </summary>
        public async Task<ActionResult> OnPostDelete(string Title, string Id)
        {
            var encId = Id;
            if (!AllowDelete)
            {
                return RedirectToPage("./Update", new { Id = encId, hdnNavId = hdnNavId});
            }
            try
            {
                // The decoded Title is used only as the text of the audit entry.
                Title = LordeFen.Core.Common.Common.Decode(Title);
                Id = LordeFen.Core.Common.Common.Decode(Id);
                var result = 0;
                // The log is read (for this organisation) before it is deleted; its file goes only
                // once the delete has succeeded.
                var versionData = await GetVersionData(Convert.ToInt32(Id));
                // When no row comes back, result stays 0 and the error message is set.
                if (versionData.Tables[0].Rows.Count > 0)
                {
                    // The procedure's scalar must be exactly 1 for the file removal and audit
                    // steps to run.
                    result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pVersionUpdateLogDelete]",
                    CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString())));
                }
                //execute proc
                if (result == 1)
                {
                    DeleteFile(versionData);
                    await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                                  LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, 20553, "Delete", 0L, Title,
                                  3, 2023, false, false, null);
                    TempData["Message"] = "Record Deleted";
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId});
                }
                else
                    TempData["ErrorMessage"] = "Error in Deleting Data";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return RedirectToPage("./Update", new { Id = encId, hdnNavId = hdnNavId});
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, which leaves a single message. The
        /// file rule passes if either the session holds a non-empty file name or the posted
        /// Filename is non-empty.
        /// </summary>
        private bool ValidateForSave()
        {
            if (string.IsNullOrEmpty(this.Title))
            {
                TempData["ErrorMessage"] = "Enter Title";
                return false;
            }
            else if (DocumentTypeId == 0)
            {
                TempData["ErrorMessage"] = "Select Document Type";
                return false;
            }
            else if (VersionTypeId == 0)
            {
                TempData["ErrorMessage"] = "Select Version Type";
                return false;
            }
            if (HttpContext.Session.GetString("FileName") == null || HttpContext.Session.GetString("FileName") == "")
            {
                if (string.IsNullOrEmpty(Filename))
                {
                    TempData["ErrorMessage"] = "Select File";
                    return false;
                }

            }
            return true;
        }
    }
}
