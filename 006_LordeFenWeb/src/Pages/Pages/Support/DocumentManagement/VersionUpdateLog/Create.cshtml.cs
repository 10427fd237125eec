/*
 * Backs a create screen for version update log entries and holds a shared helper that fills
 * dropdowns and saves version and data update logs. The page's GET fills the document-type list,
 * and a JSON handler returns the version types for a chosen document type. The POST validates the
 * form, takes the file name from session or the bound field, and passes it to
 * CreateVersionUpdateLog. That helper builds the stored file path from the upload configuration
 * and calls a stored procedure. Helper results come back as a dictionary: "Id" is "1" for success
 * or "2" for failure, and "Tempvalue" holds the message.
 */
#region NameSpace
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Hosting;
using System.IO;
#region Cloud
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Auth;
using Microsoft.Azure.Storage.Blob;
using Microsoft.AspNetCore.Http;//FormFile
#endregion
using Microsoft.Extensions.Configuration;
using Serilog;
#endregion

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.VersionUpdateLog
{
    #region CommonClass
    /// <summary>
    /// Common Class
    /// </summary>
    public class CommonVersionUppdateLog
    {
        /// <summary>
        /// Connection options used to build a fresh clConn on every clConnObj access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Root folder for the "Different Drive" upload mode; it prefixes both stored paths and
        /// physical copy targets.
        /// </summary>
        public readonly String? DocumentPath;
        /// <summary>
        /// Connection string passed to CloudStorageAccount.Parse in the Azure branch of
        /// CreateDataUpdateLog.
        /// </summary>
        public readonly String? StorageConnection;
        public readonly String? UploadConfiguration;
        /// <summary>
        /// Fields are assigned in order inside one try. If reading the upload setting throws, the
        /// error is logged and UploadConfiguration stays null, while the fields assigned before it
        /// keep their values.
        /// </summary>
        public CommonVersionUppdateLog(IWebHostEnvironment? _env, IOptions<ConnectionStrings>? _strConnectionString, IConfiguration configuration)
        {
            try
            {
                strConnectionString = _strConnectionString;
                Environment = _env;
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
                UploadConfiguration = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each access constructs a new clConn. Within one statement, every GetSqlParam call and
        /// the Execute call therefore run on separate instances.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        #region Bind Role for ShareTo Dropdown
        /// <summary>
        /// Returns the roles of the session user's organisation, filtered with the obsolete flag
        /// false. There is no try/catch here, so query errors reach the caller.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListRole()
        {
            bool rIsObsolete = false;
            string? sqlcmd = Zalsalor.Controllers.SqlQueryHelper.GetRoleDropDown;
            IEnumerable<SelectListItem> ddldata = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlcmd, CommandType.Text,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,rIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                });
            return ddldata.ToList();
        }
        #endregion
        #region User list ddl
        public async Task<List<SelectListItem>> BindDropDownListUserList()
        {
            bool rIsObsolete = false;
            string? sqlcmd = Zalsalor.Controllers.SqlQueryHelper.GetJobCommentUserDropDown;
            IEnumerable<SelectListItem> ddldata = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlcmd, CommandType.Text,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,rIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                });
            return ddldata.ToList();
        }
        #endregion
        #region Document Type Dropdown List
        /// <summary>
        /// Errors are logged and an empty list is returned, so the page can still render with an
        /// empty document-type dropdown.
        /// </summary>
        public async Task<List<SelectListItem>> DocumentTypeDropDown()
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            try
            {

                string sqlcmd = Zalsalor.Controllers.SqlQueryHelper.GetDocumentType;
                bool rIsObsolete = false;
                IEnumerable<SelectListItem> ddldata = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlcmd, CommandType.Text,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,rIsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                    });
                Result = ddldata.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        #endregion

        #region Version Type Dropdown List
        /// <summary>
        /// Filters version types by the given document type plus the session organisation and store
        /// location. OnGetVersionType and OnPost both use it, and on any error it returns an empty
        /// list.
        /// </summary>
        public async Task<List<SelectListItem>> VersionTypeDropDown(int DocTypeId)
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            try
            {

                string sqlcmd = Zalsalor.Controllers.SqlQueryHelper.GetVersionType;
                bool rIsObsolete = false;
                IEnumerable<SelectListItem> ddldata = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlcmd, CommandType.Text,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,rIsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rDocTypeId", SqlDbType.Int,DocTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                    });
                Result = ddldata.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        #endregion

        #region Create Version Update Log
        /// <summary>
        /// Builds the stored file path from the upload mode, inserts the log through
        /// pVersionUpdateLogAdd, and maps the scalar result to a result dictionary. Example with
        /// OrgId 5 and "notes.pdf": Local Drive or no setting gives
        /// "~/Content/5/DocumentManagement/notes.pdf" with Type 1. Different Drive gives
        /// DocumentPath + "/5/DocumentManagement/notes.pdf" with Type 2. Azure gives
        /// "Content/5/DocumentManagement/notes.pdf" with Type 3. Any other setting leaves FilePath
        /// empty and Type at 1.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateVersionUpdateLog(string Title, string Remark,
            Int32 Id, int DocumentTypeId, Int32 VersionTypeId, string VersionDate,
            string FileName, bool IsObsolete)
        {
            string FilePath = "";
            int Type = 1;
            try
            {
                // Keeps only the final name segment, so any directory part in the incoming name
                // never reaches the stored path or @rFileName.
                FileName = Path.GetFileName(FileName);
                // The setting is read again here rather than taken from UploadConfiguration. A
                // missing setting is handled the same way as "Local Drive".
                var ConfigurationVal = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                if (ConfigurationVal == "Local Drive" || ConfigurationVal == null)
                {
                    FilePath = "~/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/"  + FileName;
                    Type = 1;
                }
                else if (ConfigurationVal == "Different Drive")
                {
                    FilePath = DocumentPath + "/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/"  + FileName;
                    Type = 2;
                }
                else if (ConfigurationVal == "Azure")
                {
                    FilePath = "Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/"  + FileName;
                    Type = 3;
                }
                Int32 Result = 0;

                string sqlcmd = "[sSupport].[pVersionUpdateLogAdd]";
                // A null VersionDate is sent as null. Otherwise it is parsed with
                // Convert.ToDateTime under the current culture and sent as year-month-day text. An
                // unparsable date throws and ends in the catch block with "Error in Saving".
                string queryResult = await clConnObj.ExecuteSQLScalarAsync(sqlcmd, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUsername", SqlDbType.NVarChar, SessionHelper.SecuritySession.UserProfile.LoginTitle),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title),
                    clConnObj.GetSqlParam("@rVersionDate", SqlDbType.NVarChar, (VersionDate!=null)?Convert.ToDateTime(VersionDate).ToString("yyyy-MM-dd"):(null)),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                    clConnObj.GetSqlParam("@rType", SqlDbType.Int, Type.ToString()),
                    clConnObj.GetSqlParam("@rDocumentTypeId", SqlDbType.Int, DocumentTypeId),
                    clConnObj.GetSqlParam("@rVersionTypeId", SqlDbType.Int, VersionTypeId),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Remark),
                    clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, FileName),
                    clConnObj.GetSqlParam("@rFilePath", SqlDbType.NVarChar, FilePath),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                    );

                // A non-numeric scalar throws FormatException, which the catch block reports as a
                // save error.
                Result = Convert.ToInt32(queryResult);
                // Non-negative results mean the procedure succeeded. Negative results are compared
                // against the error-code enums below.
                if (Result >= 0)
                {
                    // A positive Id marks an edit and is audited as "Update"; otherwise the audit
                    // action is "Save". The create page always passes 0.
                    if (Id > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId,
    SessionHelper.SecuritySession.UserProfile.SessionId, (Int32)SupportScreenId.DocumentManagement.VersionUpdateLog, "Update", 0, Title, (Int32)TaskId.Support.VersionUpdateLog, SupportScreen.VersionLog);
                    }
                    else
                    {
                        await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId,
    SessionHelper.SecuritySession.UserProfile.SessionId, (Int32)SupportScreenId.DocumentManagement.VersionUpdateLog, "Save", 0, Title, (Int32)TaskId.Support.VersionUpdateLog, SupportScreen.VersionLog);
                    }
                    
                    // Id "1" is the value OnPost checks before showing the message and
                    // redirecting.
                    IDictionary<string, string> dictret = new Dictionary<string, string>();
                    dictret.Add("Id", "1");
                    dictret.Add("Tempvalue", "Saved Successfully");

                    return dictret;
                }
                else if (Result == Convert.ToInt32(VersionUpdateLogErrorCode.DocumentAlreadyExists))
                {
                    IDictionary<string, string> dictret = new Dictionary<string, string>();
                    dictret.Add("Id", "2");
                    dictret.Add("Tempvalue", "Document is Already Active in selected Version Type ");
                    return dictret;
                }
                else if (Result == Convert.ToInt32(VersionUpdateLogErrorCode.TitleAlreadyExists))
                {
                    IDictionary<string, string> dictret = new Dictionary<string, string>();
                    dictret.Add("Id", "2");
                    dictret.Add("Tempvalue", "Title Already Exists ");
                    return dictret;
                }
                else
                {
                    IDictionary<string, string> dictret = new Dictionary<string, string>();
                    dictret.Add("Id", "2");
                    dictret.Add("Tempvalue", "Error in Saving");
                    return dictret;
                }

            }
            catch (Exception ex)
            {
                // Catches parse, SQL and audit errors alike. An audit failure therefore also
                // returns "Error in Saving", even though the stored procedure call had already
                // returned.
                Log.Error(ex, ex.Message);
                IDictionary<string, string> dictret = new Dictionary<string, string>();
                dictret.Add("Id", "2");
                dictret.Add("Tempvalue", "Error in Saving");
                return dictret;
            }
           
        }
        #endregion

        #region CreateDataUpdateLog
        /// <summary>
        /// Inserts a data log through pDataUpdateLogAdd and audits it. When FilePath is not empty,
        /// it copies or uploads every file in that folder, registers each one with
        /// pDataLogDocumentAdd, and then deletes the folder. DocumentWise 1 files under RoleId,
        /// DocumentWise 2 under Userid, and any other value under 0.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateDataUpdateLog(string Title, string Remark,
           Int32 Id, int DocumentTypeId, Int32 VersionTypeId, string DataDate, string? FilePath,
           bool IsObsolete, int DocumentWise, int RoleId, Int64 Userid)
        {
            try
            {
                Int32 Result = 0;

                string sqlcmd = "[sSupport].[pDataUpdateLogAdd]";
                // Unlike CreateVersionUpdateLog, DataDate has no null check before
                // Convert.ToDateTime; it is reformatted to year-month-day text.
                string queryResult = await clConnObj.ExecuteSQLScalarAsync(sqlcmd, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUsername", SqlDbType.NVarChar, SessionHelper.SecuritySession.UserProfile.LoginTitle),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title),
                    clConnObj.GetSqlParam("@rLogDate", SqlDbType.NVarChar, Convert.ToDateTime(DataDate).ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                    clConnObj.GetSqlParam("@rDocumentTypeId", SqlDbType.Int, DocumentTypeId),
                    clConnObj.GetSqlParam("@rVersionTypeId", SqlDbType.Int, VersionTypeId),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Remark),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                    );

                Result = Convert.ToInt32(queryResult);
                if (Result >= 0)
                {
                    // The non-negative scalar is reused as the data log id, which names a folder
                    // level and goes into every document row.
                    int DataLogId = Result;
                    if (Id > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId,
    SessionHelper.SecuritySession.UserProfile.SessionId, (Int32)SupportScreenId.DocumentManagement.DataUpdateLog, "Update", 0, Title, (Int32)TaskId.Support.VersionUpdateLog, SupportScreen.DataLog);
                    }
                    else
                    {
                        await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId,
    SessionHelper.SecuritySession.UserProfile.SessionId, (Int32)SupportScreenId.DocumentManagement.DataUpdateLog, "Save", 0, Title, (Int32)TaskId.Support.VersionUpdateLog, SupportScreen.DataLog);
                    }
                    
                    // An empty string skips file handling entirely. Otherwise Directory.GetFiles
                    // lists only the files directly inside FilePath. It sits outside the inner
                    // try, so a missing folder goes to the outer catch after the log row and audit
                    // are already done.
                    if (FilePath != "")
                    {
                        string[] fileArray = Directory.GetFiles(FilePath);

                        var ConfigurationVal = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                        try
                        {
                            string destFile = "";
                            string filePath = "";
                            long user_roleid = 0;
                            // Picks the id that becomes both the last folder level and
                            // @rDocumentUploadId for each file.
                            if (DocumentWise == 1)
                            {
                                user_roleid = RoleId;
                            }
                            else if (DocumentWise == 2)
                                user_roleid = Userid;


                            // Local Drive, Different Drive and a missing setting share this copy
                            // loop; only the roots differ.
                            if (ConfigurationVal == null || ConfigurationVal == "Local Drive" || ConfigurationVal == "Different Drive")
                            {
                                foreach (var fileItem in fileArray)
                                {
                                    var tempfilePath = fileItem.ToString();
                                    var fileName = Path.GetFileName(tempfilePath);

                                    // Both variables are reset on every iteration. destFile is the
                                    // physical target and filePath is the stored path, so without
                                    // the reset paths would pile up across files.
                                    if (ConfigurationVal == null || ConfigurationVal == "Local Drive")
                                    {
                                        // Local mode copies under the web root but stores the
                                        // app-relative "~/Content/" form.
                                        destFile = Environment.WebRootPath + "/Content/";
                                        filePath = "~/Content/";
                                    }
                                    else
                                    {
                                        // Different Drive uses DocumentPath for both the physical
                                        // and the stored path.
                                        destFile = DocumentPath + "/";
                                        filePath = DocumentPath + "/";
                                    }

                                    destFile = destFile + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString();

                                    // Both branches append "/"; the Exists check only decides
                                    // whether to create the level first.
                                    if (!Directory.Exists(destFile))
                                    {
                                        Directory.CreateDirectory(destFile);
                                        destFile = destFile + "/";
                                    }
                                    else
                                    {
                                        destFile = destFile + "/";
                                    }
                                    // Trace with web root W, org 5, log 12, id 3: the levels build
                                    // "W/Content/5/", then "W/Content/5//DocumentManagement//",
                                    // then "W/Content/5//DocumentManagement//12/3/".
                                    destFile = destFile + "/DocumentManagement/";

                                    if (!Directory.Exists(destFile))
                                    {
                                        Directory.CreateDirectory(destFile);
                                        destFile = destFile + "/";
                                    }
                                    else
                                    {
                                        destFile = destFile + "/";
                                    }
                                    // One folder per data log, so files from different logs with
                                    // the same name never collide at this level.
                                    destFile = destFile + DataLogId.ToString();
                                    if (!Directory.Exists(destFile))
                                    {
                                        Directory.CreateDirectory(destFile);
                                        destFile = destFile + "/";
                                    }
                                    else
                                    {
                                        destFile = destFile + "/";
                                    }
                                    // The folder for the role or user chosen by DocumentWise.
                                    destFile = destFile + user_roleid.ToString();
                                    if (!Directory.Exists(destFile))
                                    {
                                        Directory.CreateDirectory(destFile);
                                        destFile = destFile + "/";
                                    }
                                    else
                                    {
                                        destFile = destFile + "/";
                                    }

                                    // An existing file with the same name is not overwritten: the
                                    // new file is copied under that name with a unique suffix, and
                                    // the document row below points at the copy.
                                    if (System.IO.File.Exists(destFile + fileName))
                                    {
                                        // For example, "notes.pdf" becomes "notes_" plus 32 hex
                                        // digits (the Guid in "N" format, no hyphens) plus ".pdf".
                                        fileName = Path.GetFileNameWithoutExtension(fileName) + "_" + Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);
                                    }
                                    // File.Copy without overwrite throws if the target exists. The
                                    // rename above avoids that, and a throw would land in the
                                    // inner catch.
                                    System.IO.File.Copy(tempfilePath, destFile + fileName);
                                    // The stored path uses single slashes, e.g.
                                    // "~/Content/5/DocumentManagement/12/3/notes.pdf", so it
                                    // differs in form from the physical destFile.
                                    filePath = filePath + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/" + DataLogId.ToString() + "/" + user_roleid.ToString() + "/" + fileName;

                                    // One document row per file. @rType is 2 only for Different
                                    // Drive and 1 for Local Drive or no setting.
                                    await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pDataLogDocumentAdd]", CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rFilePath", SqlDbType.NVarChar, filePath),
                                        clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fileName),
                                        clConnObj.GetSqlParam("@rDataLogId", SqlDbType.Int, DataLogId.ToString()),
                                        clConnObj.GetSqlParam("@rDocumentType", SqlDbType.Int, DocumentWise.ToString()),
                                        clConnObj.GetSqlParam("@rDocumentUploadId", SqlDbType.Int, user_roleid.ToString()),
                                        clConnObj.GetSqlParam("@rType", SqlDbType.Int, ConfigurationVal=="Different Drive"?2:1),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                                    );

                                }

                            }
                            else if (ConfigurationVal == "Azure")
                            {
                                // The container is created if absent before the loop; each file is
                                // then sent through AzureStorageProvider.UploadFile with a
                                // "Content/..." path.
                                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                                container.CreateIfNotExists();

                                foreach (var fileItem in fileArray)
                                {
                                    var fileName = Path.GetFileName(fileItem);
                                    filePath = "Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/DocumentManagement/" + DataLogId.ToString() + "/" + SessionHelper.SecuritySession.UserProfile.UserId.ToString() + "/" + Path.GetFileName(fileItem);
                                    // The stream stays open only while the upload runs and is
                                    // disposed before the row insert, so the source folder can be
                                    // deleted afterwards.
                                    using (FileStream fs = System.IO.File.Open(fileItem, FileMode.Open))
                                    {
                                        // Wraps the whole file (offset 0, full length) as a
                                        // FormFile named after the file, so the upload helper
                                        // receives the same type as a browser upload.
                                        FormFile file = new FormFile(fs, 0, fs.Length, null, Path.GetFileName(fileItem));
                                        await AzureStorageProvider.UploadFile(file, filePath);
                                    }

                                    await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pDataLogDocumentAdd]", CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rFilePath", SqlDbType.NVarChar, filePath),
                                        clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, fileName),
                                        clConnObj.GetSqlParam("@rDataLogId", SqlDbType.Int, DataLogId.ToString()),
                                        clConnObj.GetSqlParam("@rDocumentType", SqlDbType.Int, DocumentWise.ToString()),
                                        clConnObj.GetSqlParam("@rDocumentUploadId", SqlDbType.Int, user_roleid.ToString()),
                                        clConnObj.GetSqlParam("@rType", SqlDbType.Int, "3"),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                                    );

                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            // Any copy, upload or insert failure ends the loop here. Rows inserted
                            // for earlier files and the log row are not rolled back by this code.
                            Log.Error(ex.ToString());

                            // Directory.Delete with recursive true removes the source folder and
                            // everything left in it.
                            if (Directory.Exists(FilePath))
                            {
                                Directory.Delete(FilePath, true);
                            }
                            // "Error in Uploading file" is distinct from "Error in Saving", so the
                            // caller can tell that the log row exists but the files did not all
                            // land.
                            IDictionary<string, string> dictrety = new Dictionary<string, string>();
                            dictrety.Add("Id", "2");
                            dictrety.Add("Tempvalue", "Error in Uploading file");
                            return dictrety;
                        }
                        // On success the source folder is looked up under the process working
                        // directory and removed with its contents.
                        if (Directory.Exists(Directory.GetCurrentDirectory() + "/" + FilePath))
                            Directory.Delete(Directory.GetCurrentDirectory() + "/" + FilePath, true);
                    };
                    IDictionary<string, string> dictret = new Dictionary<string, string>();
                    dictret.Add("Id", "1");
                    dictret.Add("Tempvalue", "Saved Successfully");


                    return dictret;
                }
                else if (Result == Convert.ToInt32(DataUpdateLogErrorCode.CheckTemplate))
                {
                    IDictionary<string, string> dictret = new Dictionary<string, string>();
                    dictret.Add("Id", "2");
                    dictret.Add("Tempvalue", "No Template Available");
                    return dictret;
                }
                else if (Result == Convert.ToInt32(VersionUpdateLogErrorCode.TitleAlreadyExists))
                {
                    IDictionary<string, string> dictret = new Dictionary<string, string>();
                    dictret.Add("Id", "2");
                    dictret.Add("Tempvalue", "Title Already Exists ");
                    return dictret;
                }
                else
                {
                    IDictionary<string, string> dictret = new Dictionary<string, string>();
                    dictret.Add("Id", "2");
                    dictret.Add("Tempvalue", "Error in Saving");
                    return dictret;
                }

            }
            catch (Exception ex)
            {
                // Outer failures, including an unreadable source folder or bad date, are all
                // reported as "Error in Saving".
                Log.Error(ex, ex.Message);
                IDictionary<string, string> dictret = new Dictionary<string, string>();
                dictret.Add("Id", "2");
                dictret.Add("Tempvalue", "Error in Saving");
                return dictret;
            }
        }
        #endregion
    }
    #endregion


    #region Page Model
    /// <summary>
    /// Page model for the create screen. The constructor reads the nav id from the query string,
    /// sets the screen title and evaluates create, update and delete permissions for the version
    /// log task before any handler runs.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        #region Variable Declarations

        /// <summary>
        /// Built from configuration in the constructor, not from the injected options passed to the
        /// base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _config;
        /// <summary>
        /// Passed with the connection and configuration into every CommonVersionUppdateLog the page
        /// builds.
        /// </summary>
        public readonly IWebHostEnvironment Environment;
        public readonly String? DocumentPath;
        public readonly String? StorageConnection;
        #endregion


        #region Properties

        /// <summary>
        /// Screen Name
        /// </summary>
        public string? ScreenName { get; set; }

        /// <summary>
        /// Page Permission
        /// </summary>
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Page Permission
        /// </summary>
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Page Permission
        /// </summary>
        public bool AllowCreate { get; set; }

        #endregion

        #region BindingProperty
        /// <summary>
        /// Set from the query string in the constructor and also bound on post; it is carried
        /// through the redirect so the navigation context survives a save.
        /// </summary>
        [BindProperty]

        public int? hdnNavId { get; set; }
        [BindProperty]
        public string? Title { get; set; }
        [BindProperty]
        public int DocumentTypeId { get; set; }
        [BindProperty]
        public int VersionTypeId { get; set; }
        [BindProperty]
        public string? Username { get; set; }
        [BindProperty]
        public string? Remark { get; set; }
        /// <summary>
        /// Rebuilt from the database in OnPost, so posted values for the lists are replaced before
        /// the page renders.
        /// </summary>
        [BindProperty]
        public List<SelectListItem>? ddlDocumentType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlVersionType { get; set; }
        [BindProperty]
        public string? VersionLogDate { get; set; }
        /// <summary>
        /// Fallback file name, used only when the session holds no "FileName" value.
        /// </summary>
        [BindProperty]
        public string? Filename { get; set; }
        #endregion

        #region Objects creation
        /// <summary>
        /// Each access constructs a new helper, which re-reads configuration. OnPost touches it
        /// three times, creating three instances.
        /// </summary>
        public CommonVersionUppdateLog _Common
        {
            get { return new CommonVersionUppdateLog(Environment, strConnectionString, _config); }
        }

        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Steps run in order inside one try. A throw logs the error and skips every later step;
        /// permissions and the screen title then stay at their defaults, so AllowCreate stays false
        /// and saving is refused.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings>? _strConnectionString, IWebHostEnvironment? _env, IHttpContextAccessor? httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(SupportScreenId.DocumentManagement.VersionUpdateLog, strConnectionString);
                Environment = _env;
                _config = configuration;
                DocumentPath = configuration["appSettings:DocumentPath"];
                StorageConnection = configuration["appSettings:StorageConnection"];
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Page permission
        /// <summary>
        /// Permission method
        /// </summary>
        private void GetPermission()
        {
            // The three flags all check the version log task. Only AllowCreate is consulted in
            // this file, by OnPost.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VersionUpdateLog, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VersionUpdateLog, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VersionUpdateLog, PermissionType.Delete);
        }
        #endregion

        #region OnGet
        /// <summary>
        /// Only document types load on first render; version types stay empty until a document type
        /// is chosen and fetched through OnGetVersionType.
        /// </summary>
        public async Task OnGet()
        {
            Username = SessionHelper.SecuritySession.UserProfile.LoginTitle;
            ddlDocumentType = await _Common.DocumentTypeDropDown();
        }
        #endregion


        #region OnGetVersionType
        /// <summary>
        /// On Get version type
        /// </summary>
        /// <returns></returns>
        public async Task<JsonResult> OnGetVersionType(int doctypeid)
        {
            ddlVersionType = await _Common.VersionTypeDropDown(doctypeid);
            return new JsonResult(ddlVersionType);
        }
        #endregion


        #region On Post save
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // Both lists are rebuilt before saving so that a failed post can re-render the
                // form with populated dropdowns.
                ddlDocumentType = await _Common.DocumentTypeDropDown();
                ddlVersionType = await _Common.VersionTypeDropDown(DocumentTypeId);
                var ConfigurationVal = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                // The && short-circuits, so without the create right ValidateForSave never runs
                // and no validation message is set.
                if (AllowCreate && ValidateForSave())
                {
                    string? filename = "";
                    // The session name takes precedence and is removed once read, so a later post
                    // cannot reuse a stale upload name.
                    if (HttpContext.Session.GetString("FileName") != null)
                    {
                        filename = HttpContext.Session.GetString("FileName");
                        HttpContext.Session.Remove("FileName");
                    }
                    else
                    {
                        filename = Filename;
                    }

                    IDictionary<string, string> dictretval = null;
                    // Id 0 and IsObsolete false, so every call from this page is a new, active
                    // record audited as "Save".
                    IDictionary<string, string> dictret = await _Common.CreateVersionUpdateLog(Title, Remark,
    0, DocumentTypeId, VersionTypeId, VersionLogDate, filename, false);
                    dictretval = dictret;
                    if (dictretval != null)
                    {
                        // Success puts the message in TempData and redirects to a fresh GET, which
                        // keeps a browser refresh from re-posting the form.
                        if (dictretval["Id"].ToString() == "1")
                        {
                            TempData["Message"] = dictretval["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else if (dictretval["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = dictretval["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Without the create right nothing is saved; that, validation and save failures fall
            // through to here and re-render with the ErrorMessage set in TempData.
            return Page();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so only one message reaches TempData.
        /// The file check passes if either the session "FileName" or the bound Filename is
        /// non-empty.
        /// </summary>
        private bool ValidateForSave()
        {
            if (string.IsNullOrEmpty(Title))
            {
                TempData["ErrorMessage"] = "Enter Title";
                return false;
            }
            if (DocumentTypeId == 0)
            {
                TempData["ErrorMessage"] = "Select Document Type";
                return false;
            }
            if (VersionTypeId == 0)
            {
                TempData["ErrorMessage"] = "Select Version Type";
                return false;
            }
            if(HttpContext.Session.GetString("FileName") == null || HttpContext.Session.GetString("FileName") == "")
            {
                if (string.IsNullOrEmpty(Filename))
                {
                    TempData["ErrorMessage"] = "Select File";
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
    #endregion
}
