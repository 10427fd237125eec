/*
 * Provides the dropdown data and document handling behind the asset master pages. Each query goes
 * through a new clConn, and most of them are limited to the signed-in user's organisation, which
 * is read from SecuritySession. UploadFile takes every file in a staging folder and stores it
 * either under a per-organisation directory or in Azure blob storage, depending on the user's
 * upload configuration. It records each stored file through AssetMasterDB and then removes the
 * staging folder. The loaders handle failure differently: some log and return an empty list or
 * null, one logs and rethrows, and some let the exception reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.Data.SqlClient;
using Serilog;
using System.Data;
using LordeFen.SessionHelper;
using Microsoft.Azure.Storage.Blob;
using System.IO;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaster
{
    public class CommonAssetMaster
    {
        /// <summary>
        /// Options passed to every clConn and CommonFunction built by the properties below, so each
        /// one connects with the same settings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public readonly string StorageConnection;
        public readonly string UploadConfiguration;
        public readonly IWebHostEnvironment Environment;
        public CommonAssetMaster(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment _env, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.configuration = configuration;
            StorageConnection = configuration["appSettings:StorageConnection"];
            // Read once when the object is built; UploadFile reads the same setting again on every
            // call and uses that fresh value.
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            Environment = _env;
        }
        /// <summary>
        /// Each access creates a new clConn, so no connection state is shared between queries or
        /// between this class's methods.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        private CommonFunction _CommonFunction { get { return new CommonFunction(strConnectionString, configuration); } }
        [BindProperty]
        public string Code { get; set; }
        /// <summary>
        /// Row shape mapped from query results; incharge-user queries fill the user fields, and
        /// document lookups fill FileName and related fields.
        /// </summary>
        public class AssetMasterLst
        {
            [BindProperty]
            public string AssetName { get; set; }
            [BindProperty]
            public string AssetCode { get; set; }
            [BindProperty]
            public int SourceTypeId { get; set; }
            [BindProperty]
            public long InchargeUserId { get; set; }
            [BindProperty]
            public string InchargeUser { get; set; }
            [BindProperty]
            public int AssetId { get; set; }
            public string FileName { get; set; }
            public string CreatedUserId { get; set; }
            public int AssetMasterId { get; set; }
        }
        public async Task<List<SelectListItem>> LoadLocation()
        {
            var Location = await _CommonFunction.LoadAssetLocationDropDown();
            return Location;
        }
        /// <summary>
        /// Any failure, including the cast below, is logged and an empty list is returned, so the
        /// dropdown shows nothing instead of the page failing.
        /// </summary>
        public async Task<List<SelectListItem>> LoadAssetCategory()
        {
            List<SelectListItem> Category = new List<SelectListItem>();
            try
            {
                string Query = @"" + mr.auxc.s + @"";
                var Location = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), });
                // The cast only succeeds when ExecuteSQLAsync actually returns a
                // List<SelectListItem>; any other enumerable type throws and falls into the catch.
                Category = (List<SelectListItem>)Location;
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); };
            return Category;
        }
        //All category dropdown
        public async Task<List<SelectListItem>> LoadCategory()
        {
            Boolean IsObsolete = false;
            string Query = @"" + mr.auxd.s + @"";
            var Category = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
            return Category.ToList();
        }
        /// <summary>
        /// LoadStatus and LoadCheckList run the same query text and differ only in the status type
        /// id they pass.
        /// </summary>
        public async Task<List<SelectListItem>> LoadStatus()
        {
            Boolean IsObsolete = false;
            string Query = @"" + mr.auwc.s + @"";
            var Asset = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()), clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "38") });
            return Asset.ToList();
        }
        /// <summary>
        /// Filtered only by the obsolete flag, with no organisation parameter, so the list does not
        /// depend on the signed-in user.
        /// </summary>
        public async Task<List<SelectListItem>> LoadFrequency()
        {
            Boolean IsObsolete = false;
            string Query = @"" + mr.auug.s + @"";
            var Frequency = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()) });
            return Frequency.ToList();
        }
        public async Task<List<SelectListItem>> LoadCheckList()
        {
            Boolean IsObsolete = false;
            string Query = @"" + mr.auwc.s + @"";
            var CheckList = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()), clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, (109).ToString()) });
            return CheckList.ToList();
        }
        /// <summary>
        /// Rows are limited by the asset and by the session user's organisation and store location;
        /// errors are logged and rethrown to the caller.
        /// </summary>
        public async Task<List<AssetMasterLst>> AssetInchargeDataGet(int AssetId)
        {
            List<AssetMasterLst> Incharge = new List<AssetMasterLst>();
            try
            {
                    var Query = await clConnObj.ExecuteSQLAsync<AssetMasterLst>(@"[sAssetManagement].[pAssetInchargeUserGet]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rAssetId", SqlDbType.Int, AssetId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()) });
                    Incharge = Query.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Incharge;
        }
        /// <summary>
        /// Returns the first matching row, or null when nothing matches; a failed query also
        /// returns null, so the caller cannot tell the two cases apart.
        /// </summary>
        public async Task<AssetMasterLst> GetAssetDetailsDocument(int docId, int confId)
        {
            try
            {
                // Both ids are ints, so only digits are appended to the query text.
                string Query = @"" + mr.aulg.s + docId.ToString() + " and ConfigurationTypeId = " + confId.ToString();
                var Getfile = await clConnObj.ExecuteSQLAsync<AssetMasterLst>(Query, CommandType.Text, null);
                return Getfile.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// filePath is a staging directory, and only its top-level files are processed. An empty
        /// string returns Id "2" with "File Not Found". A null or missing directory makes GetFiles
        /// throw before the try block, so that exception reaches the caller.
        /// </summary>
        public async Task<Dictionary<string, string>> UploadFile(string filePath, int AssetmasterId)
        {
            if (filePath != "")
            {
                string pathName;
                string[] files = Directory.GetFiles(filePath);
                var ConfigurationVal = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                try
                {
                    AssetMasterDB DataAccessObject = new AssetMasterDB(strConnectionString);
                    // The two drive options share this branch. For "Local Drive" or a null value
                    // the target is rooted at WebRootPath/Content, while for "Different Drive" it
                    // starts at the bare OrgId and so is relative to the process working
                    // directory. For example, with OrgId 7 the target is
                    // WebRootPath/Content/7/AssetMasterFiles/ or 7/AssetMasterFiles/.
                    if (ConfigurationVal == null || ConfigurationVal == "Local Drive" || ConfigurationVal == "Different Drive")
                    {
                        foreach (string PathName in files)
                        {
                            pathName = PathName.ToString();
                            string FileName = Path.GetFileName(pathName);
                            string FileExt = Path.GetExtension(pathName).Replace(".", "");
                            string destDirParent = "";
                            if (ConfigurationVal == null || ConfigurationVal == "Local Drive")
                            { destDirParent = Environment.WebRootPath + "/Content/"; }
                            destDirParent = destDirParent + SecuritySession.UserProfile.OrgId.ToString();
                            // Both branches append the separator; the check only makes sure the
                            // folder exists before the next path segment is added.
                            if (!Directory.Exists(destDirParent))
                            {
                                Directory.CreateDirectory(destDirParent);
                                destDirParent += "/";
                            }
                            else { destDirParent += "/"; }

                            destDirParent += "AssetMasterFiles";
                            if (!Directory.Exists(destDirParent))
                            {
                                Directory.CreateDirectory(destDirParent);
                                destDirParent += "/";
                            }
                            else { destDirParent += "/"; }

                            // If a file of the same name is already in the folder it is not
                            // overwritten; the new file is stored and recorded under a unique name.
                            if (System.IO.File.Exists(destDirParent + FileName))
                                FileName = Path.GetFileNameWithoutExtension(FileName) + "_" + Guid.NewGuid().ToString("N") + Path.GetExtension(FileName);
                            System.IO.File.Copy(pathName, destDirParent + FileName);
                            // The id saved with each document record is 2 for "Different Drive"
                            // and 1 otherwise; the Azure branch saves 3.
                            int ConfigurationId = ConfigurationVal == "Different Drive" ? 2 : 1;
                            int Id = await DataAccessObject.AssetMasterDocumentDetailsSave(FileName, AssetmasterId, ConfigurationId, FileExt);
                        }
                    }
                    else if (ConfigurationVal == "Azure")
                    {
                        // Uses Startup.StorageConnection and creates the container on first use.
                        // Blob paths follow the local layout
                        // Content/{OrgId}/AssetMasterFiles/{name}, but no unique renaming is done
                        // here.
                        var account = CloudStorageAccount.Parse(Startup.StorageConnection);
                        var blobClient = account.CreateCloudBlobClient();
                        var container = blobClient.GetContainerReference("lordefencontainer");
                        container.CreateIfNotExists();
                        foreach (string PathName in files)
                        {
                            var FileName = Path.GetFileName(PathName);
                            // The extension keeps its leading dot here and has it stripped only
                            // when the record is saved.
                            var FileExt = Path.GetExtension(PathName);
                            var FilePath = "Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/AssetMasterFiles/" + FileName;
                            // The stream is wrapped as a FormFile for AzureStorageProvider and is
                            // closed once the upload finishes, before the database record is
                            // written.
                            using (var stream = System.IO.File.Open(PathName, FileMode.Open))
                            {
                                var asFormFile = new Microsoft.AspNetCore.Http.FormFile(stream, 0, stream.Length, null, Path.GetFileName(PathName));
                                await AzureStorageProvider.UploadFile(asFormFile, FilePath);
                            }
                            int Id = await DataAccessObject.AssetMasterDocumentDetailsSave(FileName, AssetmasterId, 3, FileExt.Replace(".", ""));
                        }
                    }
                    // Removes the staging folder by resolving filePath against the current
                    // directory. If the configuration matches neither branch, nothing is stored,
                    // yet this cleanup still runs and the success result is returned.
                    if (Directory.Exists(System.IO.Directory.GetCurrentDirectory() + "/" + filePath))
                    { Directory.Delete(System.IO.Directory.GetCurrentDirectory() + "/" + filePath, true); }
                    return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "File Uploaded Successfully" } };
                }
                catch (Exception ex)
                {
                    // Files copied or records saved before the failure are kept. The staging
                    // folder is deleted using filePath exactly as given, and Id "2" signals the
                    // error.
                    Log.Error(ex.ToString());

                    if (Directory.Exists(filePath))
                    Directory.Delete(filePath, true);
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Uploading file" } };
                }
            }
            else { return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "File Not Found" } }; }
        }
    }
}
