/*
 * Copies every file in a staging directory into document storage for a Hira hazard and records
 * each one in the database, and reads back a stored document record. The constructor reads storage
 * and path settings, and each use of HiraDB, ClConn or helperObj builds a fresh object over the
 * same connection strings. UploadFile picks the destination from the upload configuration value:
 * the web root, a separate document path, or an Azure blob container. It then deletes the staging
 * directory and reports the outcome as a dictionary whose "Id" is "1" on success and "2" on
 * failure, with a message under "Tempvalue".
 */
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Safety.HiraBE;
using LordeFen.Infrastructure.Business.Safety.HiraDA;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.Azure.Storage.Blob;
using System;
using Microsoft.Azure.Storage;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Safety.Hira
{
    public class CommonHira
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment Environment; public readonly string DocumentPath; public readonly string StorageConnection; public readonly string UploadConfiguration;
        public CommonHira(Microsoft.AspNetCore.Hosting.IWebHostEnvironment _env, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            // Any exception while reading settings is logged and swallowed, so the object is still
            // built, with the fields not yet assigned left null.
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
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// No instance is cached, so every document save in the upload loops constructs its own
        /// HiraDB.
        /// </summary>
        public HiraDB HiraDB
        {
            get { return new HiraDB(strConnectionString); }
        }
        public clConn ClConn { get { return new clConn(strConnectionString); } }
        private Helper helperObj { get { return new Helper(strConnectionString); } }
        /// <summary>
        /// filePath is a directory whose top-level files are all uploaded; hiraHazardId both keys
        /// the saved rows and names the per-hazard folder. IsSendByAPI switches the configuration
        /// lookup to one made for OrgId.
        /// </summary>
        public async Task<Dictionary<string, string>> UploadFile(string filePath, int hiraHazardId, int OrgId, long UserId, bool IsSendByAPI)
        {
            string ConfigurationVal = string.Empty;

            int DataLogId = hiraHazardId;
            // Only the empty string is caught here; GetFiles below runs before the try, so a null
            // or missing directory throws to the caller instead of returning the error dictionary.
            if (filePath != "")
            {
                string[] drillfiles;
                drillfiles = Directory.GetFiles(filePath);
                if (IsSendByAPI)
                {
                    ConfigurationVal = helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Utility.UploadConfiguration", 0);
                }
                else
                {
                    ConfigurationVal = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                }
                try
                {

                    string destpath = "";
                    // A null configuration is handled as "Local Drive". A value that matches none
                    // of the three branches copies and saves nothing, yet still clears the staging
                    // directory and returns success.
                    if (ConfigurationVal == null || ConfigurationVal == "Local Drive" || ConfigurationVal == "Different Drive")
                    {
                        foreach (string file in drillfiles)
                        {
                            string fileLocation = file.ToString();
                            string fileName = System.IO.Path.GetFileName(fileLocation);
                            // Each missing folder level is created in turn. For OrgId 12 and
                            // hazard 45, a local-drive file ends up under the web root in
                            // Content/12/HiraDocuments/45.
                            if (ConfigurationVal == null || ConfigurationVal == "Local Drive") { destpath = Environment.WebRootPath + "/Content/"; }
                            else { destpath = DocumentPath + "/"; }
                            destpath = destpath + OrgId.ToString();
                            if (!System.IO.Directory.Exists(destpath)) { System.IO.Directory.CreateDirectory(destpath); destpath = destpath + "/"; }
                            else { destpath = destpath + "/"; }

                            destpath = destpath + "/HiraDocuments";
                            if (!System.IO.Directory.Exists(destpath)) { System.IO.Directory.CreateDirectory(destpath); destpath = destpath + "/"; }
                            else { destpath = destpath + "/"; }

                            destpath = destpath + DataLogId.ToString();
                            if (!System.IO.Directory.Exists(destpath)) { System.IO.Directory.CreateDirectory(destpath); destpath = destpath + "/"; }
                            else { destpath = destpath + "/"; }

                            // An existing file of the same name is left as it is, but a document
                            // row is still saved for it on every call.
                            if (!System.IO.File.Exists(destpath + fileName))
                            {
                                System.IO.File.Copy(fileLocation, destpath + fileName);
                            }
                            // The access type records where the file lives: 1 for the web root, 2
                            // for the separate drive. The Azure branch below saves 3, and
                            // GetHiraDocument filters on this value.
                            int accesstypeid = ConfigurationVal == "Different Drive" ? 2 : 1;
                            var j = await HiraDB.HiraDocumentSave(fileName, hiraHazardId, accesstypeid, UserId);
                        }
                    }
                    else if (ConfigurationVal == "Azure")
                    {
                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                        CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                        // The container is created on first use; later calls find it already
                        // present.
                        container.CreateIfNotExists();
                        foreach (string file in drillfiles)
                        {
                            var fileNames = Path.GetFileName(file);


                            // The blob name mirrors the local folder layout, e.g.
                            // "Content/12/HiraDocuments/45/report.pdf".
                            string blobstoreLocation = "Content/" + OrgId.ToString() + "/HiraDocuments/" + DataLogId.ToString() + "/" + fileNames;
                            using (var stream = System.IO.File.Open(file, System.IO.FileMode.Open))
                            {
                                // The disk stream is wrapped as a FormFile so it can be passed to
                                // AzureStorageProvider.UploadFile; the using block closes the file
                                // once that upload finishes.
                                var thefile = new FormFile(
                                      baseStream: stream,
                                      baseStreamOffset: 0,
                                      length: stream.Length,
                                      name: null,
                                       fileName: Path.GetFileName(file)
                                   );
                                await AzureStorageProvider.UploadFile(thefile, blobstoreLocation);
                            }

                            var j = await HiraDB.HiraDocumentSave(fileNames, hiraHazardId, 3, UserId);
                        }
                    }
                    // Cleanup runs only after every file has been stored and saved, and here it
                    // resolves filePath against the process's current directory.
                    if (System.IO.Directory.Exists(System.IO.Directory.GetCurrentDirectory() + "/" + filePath))
                    {
                        System.IO.Directory.Delete(System.IO.Directory.GetCurrentDirectory() + "/" + filePath, true);
                    }
                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "File Uploaded Successfully" } };

                }
                catch (Exception errormessage)
                {
                    // Files copied and rows saved before the failure are kept; only the staging
                    // directory, taken as given, is removed.
                    Serilog.Log.Error(errormessage.ToString());
                    if (System.IO.Directory.Exists(filePath))
                    {
                        System.IO.Directory.Delete(filePath, true);
                    }

                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Uploading file" } };
                }
            }
            else
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "File Not Found" } };
            }
        }

        /// <summary>
        /// Looks up one document by row id and configuration type, returning the first match, or
        /// null when none matches or the query fails.
        /// </summary>
        public async Task<HiraDocuments> GetHiraDocument(int Id, int confId)
        {
            try
            {
                // Both values are passed as SQL parameters rather than concatenated into the query
                // text.
                string strSSQL = "select HiraHazardId,FileName,CreatedUserId from [sSafety].[tHiraHazardDocuments] where id = @Id and ConfigurationTypeId = @ConfId";
                SqlParameter[] sqlParams = { new SqlParameter("@Id", Id), new SqlParameter("@ConfId", confId) };
                IEnumerable<HiraDocuments> _tempEmployees = await ClConn.ExecuteSQLAsync<HiraDocuments>(strSSQL, CommandType.Text, sqlParams);
                return _tempEmployees.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
    }
}
