/*
 * Reads and writes a forms library of folders and files through SQL Server stored procedures,
 * scoped to the organisation and user held in the current security session. The tree and
 * folder-content reads feed the browsing views, while folder and file saves both go through one
 * add procedure, told apart by the @rIsFolder flag. Each save's scalar return code is mapped by
 * GetResultMessage into a two-key dictionary that carries a status and a display message, and an
 * audit entry is written on success. Errors are logged and turned into null, 0 or a failure
 * dictionary instead of being rethrown, so callers must check results rather than catch
 * exceptions.
 */
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Communication.FormsMaster
{
    /// <summary>
    /// Holds only the injected connection settings, so apart from the session state it reads, it
    /// keeps no data between calls.
    /// </summary>
    public class CommonFormsMaster
    {
        /// <summary>
        /// Passed unchanged into every clConn built by the clConn property.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonFormsMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// One node of the folder/file tree; Parent refers to the parent node, and the synthetic
        /// root built in GetFormsTrees uses "#" there.
        /// </summary>
        public class FormsTree
        {
            public int Id { get; set; }
            public string? Parent { get; set; }
            public string Text { get; set; }
            public string Type { get; set; }
            public string FolderPath { get; set; }
        }

        /// <summary>
        /// Serves both as the row shape read back from the database and as the input to the save
        /// methods. Each Accessible/View/Upload/Edit/Delete level is an int sent as SmallInt, and
        /// its matching role string is sent alongside as NVarChar.
        /// </summary>
        public class FormDetails
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public int ParentFolderId { get; set; }
            public string ParentFolder { get; set; }
            public string Description { get; set; }
            public string Type { get; set; }
            public int TypeId { get; set; }
            public string Size { get; set; }
            public string CreatedUser { get; set; }
            public string CreateDate { get; set; }
            public bool IsAccess { get; set; }
            public int Accessible { get; set; }
            public string AccessibleRole { get; set; }
            public bool IsView { get; set; }
            public int ViewAccess { get; set; }
            public string ViewRole { get; set; }
            public bool IsUpload { get; set; }
            public int UploadAccess { get; set; }
            public string UploadRole { get; set; }
            public bool IsEdit { get; set; }
            public int EditAccess { get; set; }
            public string EditRole { get; set; }
            public bool IsDelete { get; set; }
            public int DeleteAccess { get; set; }
            public string DeleteRole { get; set; }
            public string FolderPath { get; set; }
            public bool FormChecked { get; set; }
            public string ContentType { get; set; }
            public long ContentLength { get; set; }

        }

        /// <summary>
        /// Each get constructs a new clConn, so one method call creates several instances, one for
        /// the query call and one for each GetSqlParam.
        /// </summary>
        public clConn clConn
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Returns the stored rows with a synthetic root node in front, or null after any error
        /// even though the return type is not marked nullable.
        /// </summary>
        public async Task<List<FormsTree>> GetFormsTrees()
        {
            try
            {
                // The organisation and user come from SecuritySession, and the upload
                // configuration value is read again on every call, so a failure in either surfaces
                // here and is caught below.
                var result = await clConn.ExecuteSQLAsync<FormsTree>("[sCommon].[pFolderFileTreeViewGet]", System.Data.CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConn.GetSqlParam("@rCreatedUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                     clConn.GetSqlParam("@rIsForms", SqlDbType.Bit, true.ToString()),
                    clConn.GetSqlParam("@ConfValue", SqlDbType.VarChar,ConfigurationHelper.GetUserConfigurationValue(key:"Utility.UploadConfiguration").ToString()),
                });
                // Materialised into a List so the root node can be inserted.
                var formTrees = result.ToList();
                FormsTree formTree = new FormsTree();
                formTree.Id = 0;
                formTree.Text = "Root";
                formTree.Parent = "#";
                formTree.Type = "root";
                // Put at index 0 so the root comes before every stored row; for example, three
                // stored rows give a four-item list whose first item has Id 0 and Text "Root".
                formTrees.Insert(0, formTree);
                return formTrees;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only when the try block threw.
            return null;
        }

        /// <summary>
        /// Lists the entries directly under parentFolderId for the session's organisation and user;
        /// null means an error was logged.
        /// </summary>
        public async Task<List<FormDetails>?> GetFormsDetails(int parentFolderId)
        {
            try
            {

                var result = await clConn.ExecuteSQLAsync<FormDetails>("[sCommon].[pFolderFileGet]", System.Data.CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConn.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConn.GetSqlParam("@rPerentFolderId", SqlDbType.Int, parentFolderId.ToString()),
                    clConn.GetSqlParam("@rIsForms", SqlDbType.Bit, true.ToString()),
                    clConn.GetSqlParam("@ConfValue", SqlDbType.VarChar,ConfigurationHelper.GetUserConfigurationValue(key:"Utility.UploadConfiguration").ToString()),
                });
                // An empty result gives an empty list, not null, so null always means failure
                // here.
                return result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Looks up a single folder or file by its id alone, without the session's organisation or
        /// user.
        /// </summary>
        public async Task<FormDetails> GetFormsDetailsById(int id)
        {
            try
            {

                var result = await clConn.ExecuteSQLAsync<FormDetails>("[sCommon].[pFolderFileGetByID]", System.Data.CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConn.GetSqlParam("@rFileFolderId", SqlDbType.Int, id.ToString()),
                });
                // FirstOrDefault gives null when no row matches, the same value the catch path
                // returns, so callers cannot tell "not found" from "failed".
                return result.FirstOrDefault();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }

        public async Task<List<SelectListItem>?> GetRoleList()
        {
            try
            {
                var query = Scripts.spCommonRoleDdlGetAll;
                // Result columns are mapped directly onto SelectListItem, so the query has to
                // return columns that match its properties.
                var result = await clConn.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[]
                {
                    clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),

                });
                return result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Saves a folder. Both new folders and updates go through this method, and the procedure's
        /// return code decides which success message is shown.
        /// </summary>
        public async Task<Dictionary<string, string>> CreateOrUpdateFolder(FormDetails formDetails)
        {
            // Declared outside the try so the mapped message can be built after the database call
            // finishes.
            int returnCode = 0;
            try
            {
                // Folders send all five access levels and role strings, including upload, and no
                // content type or size.
                var resultFromDb = await clConn.ExecuteSQLScalarAsync("[sCommon].[pFolderFileAdd]", System.Data.CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConn.GetSqlParam("@rId", SqlDbType.Int, formDetails.Id.ToString()),
                        clConn.GetSqlParam("@rIsForms", SqlDbType.Bit, true.ToString()),
                        clConn.GetSqlParam("@rIsFolder", SqlDbType.Bit, true.ToString()),
                        clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, formDetails.Title.ToString()), //Title is user entered value
                        clConn.GetSqlParam("@rRemark", SqlDbType.NVarChar, formDetails.Description.ToString()),
                        clConn.GetSqlParam("@rPerentFolderId", SqlDbType.Int, formDetails.ParentFolderId.ToString()),
                        clConn.GetSqlParam("@rAccessible", SqlDbType.SmallInt, formDetails.Accessible.ToString()),
                        clConn.GetSqlParam("@rViewAccess", SqlDbType.SmallInt, formDetails.ViewAccess.ToString()),
                        clConn.GetSqlParam("@rUploadAccess", SqlDbType.SmallInt, formDetails.UploadAccess.ToString()),
                        clConn.GetSqlParam("@rEditAccess", SqlDbType.SmallInt, formDetails.EditAccess.ToString()),
                        clConn.GetSqlParam("@rDeleteAccess", SqlDbType.SmallInt, formDetails.DeleteAccess.ToString()),
                        clConn.GetSqlParam("@Access", SqlDbType.NVarChar, formDetails.AccessibleRole.ToString()),
                        clConn.GetSqlParam("@View", SqlDbType.NVarChar, formDetails.ViewRole.ToString()),
                        clConn.GetSqlParam("@Upload", SqlDbType.NVarChar,formDetails.UploadRole.ToString()),
                        clConn.GetSqlParam("@Edit", SqlDbType.NVarChar, formDetails.EditRole.ToString()),
                        clConn.GetSqlParam("@Delete", SqlDbType.NVarChar, formDetails.DeleteRole.ToString()),
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConn.GetSqlParam("@rCreatedUserId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                        clConn.GetSqlParam("@ConfValue", SqlDbType.VarChar,ConfigurationHelper.GetUserConfigurationValue(key:"Utility.UploadConfiguration").ToString()),
                    });


                // If the scalar comes back null, Convert.ToInt32 yields 0, which GetResultMessage
                // treats as a create.
                returnCode = Convert.ToInt32(resultFromDb);
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Returns early, so neither GetResultMessage nor the audit log runs when the save
                // throws.
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Folder could not be saved" } };
            }
            // Runs outside the try, so an exception from the audit write inside it reaches the
            // caller instead of being logged here.
            var folderObject = await GetResultMessage(returnCode, isFolder: true);

            return folderObject;
        }
        public async Task<Dictionary<string, string>> CreateOrUpdateFile(FormDetails formDetails)
        {
            int returnCode = 0;
            try
            {
                // Upload access is fixed at -1 and the upload role at an empty string for files,
                // whatever formDetails holds; ContentLength goes in as its decimal text for a
                // Float parameter.
                var resultFromDb = await clConn.ExecuteSQLScalarAsync("[sCommon].[pFolderFileAdd]", System.Data.CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConn.GetSqlParam("@rId", SqlDbType.Int, formDetails.Id.ToString()),
                        clConn.GetSqlParam("@rIsForms", SqlDbType.Bit, true.ToString()),
                        clConn.GetSqlParam("@rIsFolder", SqlDbType.Bit, false.ToString()),
                        clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, formDetails.Title.ToString()), //Title is user entered value
                        clConn.GetSqlParam("@rRemark", SqlDbType.NVarChar, formDetails.Description.ToString()),
                        clConn.GetSqlParam("@rPerentFolderId", SqlDbType.Int, formDetails.ParentFolderId.ToString()),
                        clConn.GetSqlParam("@rContentType", SqlDbType.Int, formDetails.ContentType.ToString()),
                        clConn.GetSqlParam("@rSize", SqlDbType.Float, formDetails.ContentLength.ToString()),
                        clConn.GetSqlParam("@rAccessible", SqlDbType.SmallInt, formDetails.Accessible.ToString()),
                        clConn.GetSqlParam("@rViewAccess", SqlDbType.SmallInt, formDetails.ViewAccess.ToString()),
                        clConn.GetSqlParam("@rUploadAccess", SqlDbType.SmallInt, (-1).ToString()),
                        clConn.GetSqlParam("@rEditAccess", SqlDbType.SmallInt, formDetails.EditAccess.ToString()),
                        clConn.GetSqlParam("@rDeleteAccess", SqlDbType.SmallInt, formDetails.DeleteAccess.ToString()),
                        clConn.GetSqlParam("@Access", SqlDbType.NVarChar, formDetails.AccessibleRole.ToString()),
                        clConn.GetSqlParam("@View", SqlDbType.NVarChar, formDetails.ViewRole.ToString()),
                        clConn.GetSqlParam("@Upload", SqlDbType.NVarChar, string.Empty),
                        clConn.GetSqlParam("@Edit", SqlDbType.NVarChar, formDetails.EditRole.ToString()),
                        clConn.GetSqlParam("@Delete", SqlDbType.NVarChar, formDetails.DeleteRole.ToString()),
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConn.GetSqlParam("@rCreatedUserId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                        clConn.GetSqlParam("@ConfValue", SqlDbType.VarChar,ConfigurationHelper.GetUserConfigurationValue(key:"Utility.UploadConfiguration").ToString()),
                    });


                // Same conversion as the folder path, so a null scalar again counts as a create.
                returnCode = Convert.ToInt32(resultFromDb);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "File could not be saved" } };
            }

            // The isFolder flag only chooses between the "Folder" and "File" wording.
            var fileObject = await GetResultMessage(returnCode, isFolder: false);
            return fileObject;
        }

        /// <summary>
        /// Turns a procedure return code into {"Id", "TempData"}, where Id "1" accompanies success
        /// messages and "2" failure messages. Only -101 and 11 are special-cased, and every other
        /// value, 0 included, is taken as a successful create. For example, a file save returning
        /// 11 logs an "Update" audit and yields Id "1" with "File Updated Successfully".
        /// </summary>
        private async Task<Dictionary<string, string>> GetResultMessage(int resultNumber, bool isFolder)
        {
            // A duplicate name returns before any audit entry is written.
            if (resultNumber == -101)
            {
                if (isFolder)
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Folder Name already exist" } };
                }
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "File Name already exist" } };

            }
            if (resultNumber == 11)
            {
                // The audit entry is awaited before the message is returned, and RecordSourceId is
                // always 0, so the saved record's id is not recorded.
                await AuditHelper.CreateAuditActivityLog(OrgId: SecuritySession.UserProfile.OrgId, UserId: LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, SessionId: LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, ScreenId: 20492, Activity: "Update", RecordSourceId: 0, RecordDetail: "");
                if (isFolder)
                {
                    return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Folder Updated Successfully" } };
                }
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "File Updated Successfully" } };
            }

            // Fallthrough for every code other than -101 and 11, audited as "Save" under the same
            // screen id as updates.
            await AuditHelper.CreateAuditActivityLog(OrgId: SecuritySession.UserProfile.OrgId, UserId: LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, SessionId: LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, ScreenId: 20492, Activity: "Save", RecordSourceId: 0, RecordDetail: "");
            if (isFolder)
            {
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Folder Created Successfully" } };
            }
            return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "File Uploaded Successfully" } };
        }

        /// <summary>
        /// Deletes a folder or file by id and passes the procedure's scalar back as an int.
        /// </summary>
        public async Task<int> DeleteFileOrFolder(int fileFolerId)
        {
            try
            {
                var resultFromDb = await clConn.ExecuteSQLScalarAsync("[sCommon].[pDeleteFolderFileByID]", System.Data.CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConn.GetSqlParam("@rFileFolderId", SqlDbType.Int, fileFolerId.ToString()),
                });


                // A null scalar would also convert to 0 here.
                return Convert.ToInt32(resultFromDb);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // 0 is returned after a logged error, the same value a procedure returning 0 gives, so
            // callers cannot tell the two apart.
            return 0;
        }
    }
}
