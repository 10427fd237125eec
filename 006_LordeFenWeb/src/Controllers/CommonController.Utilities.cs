/*
 * Moves stored documents between folders or blob paths, answers a few small client posts, and
 * builds option lists and screen-validation flags from stored-procedure data.
 * CommonTransferEmployeeRoundFiles turns each dataset row into an old and a new path and passes
 * them to TransferDocuments. Depending on the upload configuration, TransferDocuments either
 * copies a local folder tree and then deletes the source, or copies one blob and removes the
 * original through DeleteBlobFile. HasParentSegment and IsInsideFolder check paths before any file
 * or blob work. Errors in these helpers are logged through Serilog and not rethrown, so callers
 * get empty or default results instead of exceptions.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.CodeAnalysis;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.Common;
using RestSharp;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    public partial class CommonController : CommonBaseController
    {
        [HttpPost]
        public JsonResult GetEncryptedString([FromBody] object str)
        {
            // An empty string is returned when the body is null, so the client always receives a
            // JSON string.
            var EncryptString = "";
            if (str != null)
            {
                EncryptString = Core.Common.Common.EncryptAPIData_unicode(str.ToString());
            }
            return new JsonResult(EncryptString);
        }

        [HttpPost]
        public void SaveSessionBgColor([FromBody] object str)
        {
            // The body is expected to be a JSON object with a bgcolor string. Its value is stored
            // on the security session so later requests can read the user's background colour.
            dynamic data = JObject.Parse(str.ToString());
            var bgcolor = "";
            if (data != null)
            {
                bgcolor = data.bgcolor.Value;
                SessionHelper.SecuritySession.UserBgColor = bgcolor;
            }
        }

        /// <summary>
        /// NonAction keeps this public helper from being routed as an endpoint. TransferDocuments
        /// also calls it after a blob copy.
        /// </summary>
        [NonAction]
        public void DeleteBlobFile(string where)
        {
            try
            {
                // Any ".." segment in the blob name, checked after backslashes become slashes,
                // ends the method without deleting anything.
                if (HasParentSegment(where))
                {
                    return;
                }
                CloudStorageAccount storageAccount_Source = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);
                // Adds TLS 1.2 to the process-wide allowed protocols before the storage call; the
                // |= keeps any protocols already enabled.
                System.Net.ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

                CloudBlobClient blobClient = storageAccount_Source.CreateCloudBlobClient();
                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                // Creates the container on first use so the blob reference below points into an
                // existing container.
                container.CreateIfNotExists();
                CloudBlockBlob cloudBlockBlob = container.GetBlockBlobReference(where);
                // Deleting only after Exists returns true makes a missing blob a no-op rather than
                // a storage error.
                if (cloudBlockBlob.Exists())
                {
                    cloudBlockBlob.Delete();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the caller cannot tell whether the delete happened.
                Log.Error(ex.Message, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> DependencydescriptionDetail()
        {
            string Result = "";
            try
            {
                // The procedure is keyed by the session's current screen id and a fixed context
                // key. The scalar it returns goes to the client unchanged, and Result stays empty
                // if the call fails.
                Result = await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pCommonControllerGet]", CommandType.StoredProcedure,
                        new SqlParameter[] { clConnObj.GetSqlParam("@rScreenId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.CurrentScreenId.ToString())
                                            , clConnObj.GetSqlParam("@contextKey", SqlDbType.NVarChar, "DependencyDescription") });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }

        /// <summary>
        /// Each row of the first table supplies MainType, setupid and name. The folder
        /// OrgId/HistoryData/MainType/setupid/OldCode is moved to the same path ending in NewCode.
        /// For example, OrgId 5, MainType "A", setupid "9", OldCode "X1" and NewCode "X2" move
        /// 5/HistoryData/A/9/X1 to 5/HistoryData/A/9/X2.
        /// </summary>
        public void CommonTransferEmployeeRoundFiles(DataSet ds, int OrgId, string OldCode, string NewCode, string UploadConfiguration)
        {
            try
            {
                if (Core.Common.Common.CheckDsIsNull(ds))
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // This parse sits outside the inner try. A non-numeric DocumentId is
                        // therefore caught by the outer handler, and the loop stops for all
                        // remaining rows.
                        int DocumentId = Convert.ToInt32(ds.Tables[0].Rows[i]["DocumentId"].ToString());
                        string MainType = ds.Tables[0].Rows[i]["MainType"].ToString();
                        string setupid = ds.Tables[0].Rows[i]["setupid"].ToString();
                        string name = ds.Tables[0].Rows[i]["name"].ToString();
                        string sPath = OrgId.ToString() + "/HistoryData/" + MainType + "/" + setupid + "/" + OldCode;
                        string dPath = OrgId.ToString() + "/HistoryData/" + MainType + "/" + setupid + "/" + NewCode;
                        // The inner try logs a failed transfer and lets the loop continue with the
                        // next row.
                        try
                        {
                            TransferDocuments(sPath, dPath, UploadConfiguration, name);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, ex.Message);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Backslashes are normalised to slashes before splitting, so "a\..\b" and "a/../b" both
        /// match. Segments are trimmed, so " .. " also counts. A null path returns false.
        /// </summary>
        private static bool HasParentSegment(string path)
        {
            return path != null && path.Replace('\\', '/').Split('/').Any(s => s.Trim() == "..");
        }

        /// <summary>
        /// Both paths are resolved to absolute form, which also collapses ".." segments, and path
        /// must lie strictly below baseFolder. Adding a trailing separator to the base stops
        /// "/Content2/x" from matching base "/Content". The length check rejects the base folder
        /// itself. The comparison is ordinal, so it is case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(baseFolder);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()) && !fullBase.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal) && fullPath.Length > fullBase.Length;
        }

        /// <summary>
        /// Copies every file and subfolder recursively, overwriting files that already exist at the
        /// destination. CreateDirectory does nothing when the folder exists, so a repeated run
        /// merges into an existing tree.
        /// </summary>
        private void CopyDirectory(string sourceDir, string destDir)
        {
            Directory.CreateDirectory(destDir);

            // Copy files
            foreach (string file in Directory.GetFiles(sourceDir))
            {
                string fileName = Path.GetFileName(file);
                string destFile = Path.Combine(destDir, fileName);
                System.IO.File.Copy(file, destFile, overwrite: true);
            }

            // Copy subdirectories (recursive)
            foreach (string subDir in Directory.GetDirectories(sourceDir))
            {
                string dirName = Path.GetFileName(subDir);
                string destSubDir = Path.Combine(destDir, dirName);
                CopyDirectory(subDir, destSubDir);
            }
        }

        [NonAction]
        public void TransferDocuments(string sourcePath, string desPath, string UploadConfiguration, string fileName)
        {
            string sPath = sourcePath + "/";

            try
            {
                // "Local Drive" works under the web root's Content folder, "Different Drive" under
                // DocumentPath, and any other value uses blob storage. The two disk branches move
                // whole folders and ignore fileName. The blob branch moves only the single named
                // file.
                if (UploadConfiguration == "Local Drive")
                {
                    string baseFolder = _env.WebRootPath + "/Content/";
                    sourcePath = baseFolder + sourcePath;
                    desPath = baseFolder + desPath;

                    // The move happens only when both resolved paths stay strictly inside the base
                    // folder and the source folder exists. Otherwise nothing is done and nothing
                    // is logged.
                    if (IsInsideFolder(baseFolder, sourcePath) && IsInsideFolder(baseFolder, desPath) && Directory.Exists(sourcePath))
                    {
                        CopyDirectory(sourcePath, desPath);
                        // The source is deleted only after CopyDirectory returns, so an exception
                        // while copying leaves the source in place.
                        Directory.Delete(sourcePath, recursive: true);
                    }
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    string baseFolder = DocumentPath + "/";
                    sourcePath = baseFolder + sourcePath;
                    desPath = baseFolder + desPath;
                    if (IsInsideFolder(baseFolder, sourcePath) && IsInsideFolder(baseFolder, desPath) && Directory.Exists(sourcePath))
                    {
                        CopyDirectory(sourcePath, desPath);
                        Directory.Delete(sourcePath, recursive: true);
                    }
                }
                else
                {
                    // Blob names are not resolved the way file paths are, so a ".." segment in any
                    // of the three parts ends the method before any name is built.
                    if (HasParentSegment(sourcePath) || HasParentSegment(desPath) || HasParentSegment(fileName))
                    {
                        return;
                    }
                    CloudStorageAccount storageAccount_Source = CloudStorageAccount.Parse(StorageConnection);
                    CloudBlobClient blobClient = storageAccount_Source.CreateCloudBlobClient();
                    CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                    container.CreateIfNotExists();

                    // Blob names follow Content/<path>/<fileName>, matching the disk layout under
                    // the Content folder.
                    CloudBlockBlob File_Source = container.GetBlockBlobReference("Content" + "/" + sourcePath + "/" + fileName);
                    CloudBlockBlob File_Destination = container.GetBlockBlobReference("Content" + "/" + desPath + "/" + fileName);

                    MemoryStream memoryStream = new MemoryStream();
                    File_Source.DownloadToStream(memoryStream);
                    // A zero-length download counts as nothing to move, so neither the upload nor
                    // the delete happens.
                    if (memoryStream.Length > 0)
                    {
                        memoryStream.Position = 0;
                        using (var memoryStreamNew = memoryStream)
                        {
                            File_Destination.UploadFromStream(memoryStreamNew);
                            // The source blob is removed only after the upload returns.
                            // DeleteBlobFile logs its own failures.
                            DeleteBlobFile("Content" + "/" + sourcePath + "/" + fileName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }

        public async Task<List<SelectListItem>> ExaminationMainTypeMasterGet(bool IsObsolete, string Item)
        {
            // The cache key combines the session's org id with the obsolete flag. For example, org
            // 12 with IsObsolete false gives "12_ExaminationMainTypeMaster_False", so each
            // organisation and flag value gets its own list.
            IAppCache cache = new CachingService();
            List<SelectListItem> Result = new List<SelectListItem>();
            List<MainTypeList> mainTypeList = new List<MainTypeList>();
            string _ExaminationMainTypeMasterGet = "sCommon.pExaminationMainTypeMasterGet";
            try
            {
                mainTypeList = await cache.GetOrAddAsync(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_" + "ExaminationMainTypeMaster" + "_" + IsObsolete.ToString(), async () =>
                {
                    var dbData = await clConnObj.ExecuteSQLAsync<MainTypeList>(_ExaminationMainTypeMasterGet, CommandType.StoredProcedure,
                            new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()) });
                    return dbData.ToList();
                });
                // Item is a comma-separated list of ids to exclude; "3,7" drops the types with Id
                // 3 and 7. Matching is exact string comparison, so "3, 7" would keep Id 7. A null
                // Item throws, is logged, and an empty list is returned.
                List<string> Arryitem = new List<string>(Item.Split(','));
                mainTypeList = mainTypeList.Where(o => !Arryitem.Contains(o.Id.ToString())).ToList();
                Result = mainTypeList.Select(m => new SelectListItem { Text = m.Title, Value = m.Id.ToString() }).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Adds one column per public property of T, named after the property, with
        /// Nullable&lt;T&gt; unwrapped to its underlying type. It then adds one row per item,
        /// turning null property values into DBNull. A null or empty list returns a table with no
        /// columns at all.
        /// </summary>
        public static DataTable ConvertListToDataTable<T>(List<T> list)
        {
            DataTable dataTable = new DataTable();
            if (list == null || list.Count == 0)
            {
                return dataTable;
            }
            // Get the properties of the object
            PropertyInfo[] properties = typeof(T).GetProperties();
            // Create columns for each property
            foreach (PropertyInfo property in properties)
            {
                Type columnType = property.PropertyType;
                // Handle nullable types
                if (columnType.IsGenericType && columnType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    columnType = Nullable.GetUnderlyingType(columnType);
                }
                dataTable.Columns.Add(property.Name, columnType);
            }
            // Add rows to the DataTable
            foreach (T item in list)
            {
                DataRow row = dataTable.NewRow();
                foreach (PropertyInfo property in properties)
                {
                    row[property.Name] = property.GetValue(item) ?? DBNull.Value;
                }
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }
        public async Task<JsonResult> AssignScreenValidation()
        {
            bool IsButtonVisibilityMobileNumber = false;
            bool IsMandatoryMobileNumber = false;
            try
            {
                DataSet ds = await GetScreenValidationList();
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = ds.Tables[0];

                    // Rows missing ScreenId or FieldName are skipped, and the rest are grouped by
                    // trimmed FieldName. Only the first row of each group sets the flags, and
                    // DBNull reads as false.
                    var lookup = dt.AsEnumerable()
                                    .Where(row => row["ScreenId"] != DBNull.Value && row["FieldName"] != DBNull.Value)
                                    .GroupBy(row => row["FieldName"].ToString().Trim())
                                    .ToDictionary(
                                        g => g.Key,
                                        g => (
                                            IsShow: (g.First()["IsShow"] != DBNull.Value && Convert.ToBoolean(g.First()["IsShow"])),
                                            IsMandatory: (g.First()["IsMandatory"] != DBNull.Value && Convert.ToBoolean(g.First()["IsMandatory"]))
                                        )
                                    );

                    // Only the "Mobile Number" entry is read. If it is absent, or the query or
                    // conversion fails, both flags stay false.
                    IsButtonVisibilityMobileNumber = lookup.ContainsKey("Mobile Number") ? lookup["Mobile Number"].IsShow : false;
                    IsMandatoryMobileNumber = lookup.ContainsKey("Mobile Number") ? lookup["Mobile Number"].IsMandatory : false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new { IsButtonVisibilityMobileNumber, IsMandatoryMobileNumber });
        }
        public async Task<DataSet> GetScreenValidationList()
        {
            // The screen id comes from a framework constant converted through object to int. The
            // validation rules are therefore always those of the user-creation screen, for the
            // session's organisation.
            object obj = BaseframeworkScreenId.Security.CreateUser;
            int ScreenId = Convert.ToInt32(obj);
            DataSet ds = await new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.ScreenValidationDB(_strConnectionString).GetScreenValidationList(ScreenId, SessionHelper.SecuritySession.UserProfile.OrgId);
            return ds;
        }
    }
}
