/*
 * Copies the files in a temporary folder into per-organisation, per-incident document storage and
 * records each one through IncidentDocumentSave. It also reads an incident's document list and
 * single document rows. The upload configuration value picks the storage target: a folder under
 * the web root, the configured DocumentPath, or an Azure blob container. The database helper
 * properties build a new object on every access from the stored connection strings, so callers
 * share no connection state. UploadFile reports its outcome as an "Id"/"Tempvalue" dictionary
 * instead of throwing.
 */
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentLogBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using Microsoft.Extensions.Options;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using static LordeFen.Infrastructure.Helper.ConfigurationHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentLog
{
    public class CommonInitialIncidentReport
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IWebHostEnvironment Environment;
        public readonly string DocumentPath;
        public readonly string StorageConnection;
        public readonly string UploadConfiguration;
        /// <summary>
        /// Any failure while reading configuration is logged and swallowed, so later fields can be
        /// left null. UploadFile does not use UploadConfiguration and reads the setting again on
        /// each call.
        /// </summary>
        public CommonInitialIncidentReport(IWebHostEnvironment _env, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            try
            {
                strConnectionString = _strConnectionString;
                Environment = _env;
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
                UploadConfiguration = GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each get returns a fresh InitialIncidentLogDB, so UploadFile's loop builds one per file
        /// it saves.
        /// </summary>
        public InitialIncidentLogDB InitialIncidentLogDB
        {
            get { return new InitialIncidentLogDB(strConnectionString); }
        }
        public clConn ClConn
        {
            get { return new clConn(strConnectionString); }
        }
        private Helper helperObj
        {
            get { return new Helper(strConnectionString); }
        }

        /// <summary>
        /// Returns Id "1" after all files are handled, Id "2" with "Error in Uploading file" when
        /// an exception is caught, and Id "2" with "File Not Found" for an empty path.
        /// </summary>
        public async Task<Dictionary<string, string>> UploadFile(string filePath, int IncidentId, int OrgId, long UserId, bool IsSendByAPI)
        {
            string ConfigurationVal = string.Empty;

            int DataLogId = IncidentId;
            // Only the empty string takes the "File Not Found" branch. The directory listing and
            // configuration reads sit outside the try, so their exceptions reach the caller.
            if (filePath != "")
            {
                // Only files directly in the folder are taken; subfolders are ignored.
                string[] files = Directory.GetFiles(filePath);
                // API calls read the setting directly by OrgId rather than through the current
                // user's configuration.
                if (IsSendByAPI)
                {
                    ConfigurationVal = helperObj.GetUserConfigurationValueDirect(OrgId, 0, "Utility.UploadConfiguration", 0);
                }
                else
                {
                    ConfigurationVal = GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                }
                try
                {
                    string destinationFilePath = "";
                    // A null value is treated like "Local Drive". A value matching none of the
                    // three options copies nothing, yet still deletes the temp folder and returns
                    // success.
                    if (ConfigurationVal == null || ConfigurationVal == "Local Drive" || ConfigurationVal == "Different Drive")
                    {
                        foreach (string file in files)
                        {
                            var fileName = file.ToString();
                            var name = Path.GetFileName(fileName);
                            if (ConfigurationVal == null || ConfigurationVal == "Local Drive")
                            {
                                destinationFilePath = Environment.WebRootPath + "/Content/";
                            }
                            else
                            {
                                destinationFilePath = DocumentPath + "/";
                            }
                            // Trace with WebRootPath "/w", OrgId 5 and IncidentId 42:
                            // "/w/Content/5", then "/w/Content/5/", then
                            // "/w/Content/5//InitialIncidentReport/", then
                            // "/w/Content/5//InitialIncidentReport/42/".
                            destinationFilePath = destinationFilePath + OrgId;
                            // Both branches append "/"; the existence check only decides whether
                            // the folder is created first.
                            if (!Directory.Exists(destinationFilePath))
                            {
                                Directory.CreateDirectory(destinationFilePath);
                                destinationFilePath = destinationFilePath + "/";
                            }
                            else
                            {
                                destinationFilePath = destinationFilePath + "/";
                            }
                            destinationFilePath = destinationFilePath + "/" + "InitialIncidentReport";

                            if (!Directory.Exists(destinationFilePath))
                            {
                                Directory.CreateDirectory(destinationFilePath);
                                destinationFilePath = destinationFilePath + "/";
                            }
                            else
                            {
                                destinationFilePath = destinationFilePath + "/";
                            }
                            destinationFilePath = destinationFilePath + DataLogId;
                            if (!Directory.Exists(destinationFilePath))
                            {
                                Directory.CreateDirectory(destinationFilePath);
                                destinationFilePath = destinationFilePath + "/";
                            }
                            else
                            {
                                destinationFilePath = destinationFilePath + "/";
                            }
                            // A file with the same name is not overwritten, but the document
                            // record below is still saved for it.
                            if (!File.Exists(destinationFilePath + name))
                                File.Copy(fileName, destinationFilePath + name);
                            // The location code is 1 for a null value or "Local Drive" and 2 for
                            // "Different Drive"; the Azure branch passes 3. GetIncidentDocuments
                            // maps the setting to the same codes.
                            int documentLocation = ConfigurationVal == "Different Drive" ? 2 : 1;
                            int fileExist = await InitialIncidentLogDB.IncidentDocumentSave(name, IncidentId, documentLocation, UserId);

                        }
                    }
                    else if (ConfigurationVal == "Azure")
                    {
                        CloudStorageAccount cloudStorageAccount = CloudStorageAccount.Parse(StorageConnection);
                        CloudBlobClient cloudBlobClient = cloudStorageAccount.CreateCloudBlobClient();
                        // This container reference is only used to create the container if it is
                        // missing; the upload itself goes through AzureStorageProvider.
                        CloudBlobContainer cloudBlobContainer = cloudBlobClient.GetContainerReference("lordefencontainer");
                        cloudBlobContainer.CreateIfNotExists();
                        foreach (string file in files)
                        {
                            var fileName = Path.GetFileName(file);
                            // The blob name mirrors the local layout, for example
                            // "Content/5/InitialIncidentReport/42/report.pdf".
                            var SourceFilePath = "Content" + "/" + OrgId + "/" + "InitialIncidentReport" + "/" + DataLogId + "/" + fileName;
                            // The stream is closed after the upload and before the record is
                            // saved, so a failed save leaves the blob in place.
                            using (var stream = System.IO.File.Open(file, FileMode.Open))
                            {
                                var formFile = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(file));
                                await AzureStorageProvider.UploadFile(formFile, SourceFilePath);
                            }

                            int fileExist = await InitialIncidentLogDB.IncidentDocumentSave(fileName, IncidentId, 3, UserId);
                        }
                    }
                    // This check resolves filePath against the current directory, while the catch
                    // block below uses filePath as given.
                    if (Directory.Exists(Directory.GetCurrentDirectory() + "/" + filePath))
                    {
                        Directory.Delete(Directory.GetCurrentDirectory() + "/" + filePath, true);
                    }
                    Dictionary<string, string> response = new Dictionary<string, string>()
                {
                    { "Id", "1" },
                    { "Tempvalue", "File Uploaded Successfully" }
                };
                    return response;
                }
                catch (Exception ex)
                {
                    // Files copied and records saved before the failure are kept; only the
                    // temporary folder is removed.
                    Serilog.Log.Error(ex.ToString());
                    if (Directory.Exists(filePath))
                    {
                        Directory.Delete(filePath, true);
                    }
                    Dictionary<string, string> response = new Dictionary<string, string>()
                {
                    { "Id", "2" },
                    { "Tempvalue", "Error in Uploading file" }
                };
                    return response;
                }
            }
            else
            {
                Dictionary<string, string> response = new Dictionary<string, string>()
            {
                { "Id", "2" },
                { "Tempvalue", "File Not Found" }
            };
                return response;
            }
        }

        /// <summary>
        /// Returns the scalar result of sSafety.pIncidentDocumentsGet, or null if anything throws.
        /// </summary>
        public async Task<string> GetIncidentDocuments(int IncidentId, int? cOrgId)
        {
            try
            {
                // A logged-in user's organisation wins over cOrgId; cOrgId is only used when there
                // is no session profile.
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                string UploadConfigurationVal = GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                bool DeletePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentLog,
                                            PermissionType.Delete);
                bool ReadPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentLog,
                                            PermissionType.Read);
                // "Local Drive" becomes "1" and "Different Drive" becomes "2"; any other value,
                // including "Azure" or null, becomes "3".
                string ConfVal = UploadConfigurationVal == "Local Drive" ? "1" : UploadConfigurationVal == "Different Drive" ? "2" : "3";

                // The delete and read permissions are passed to the procedure rather than applied
                // to its result here.
                string getresult = await ClConn.ExecuteSQLScalarAsync("sSafety.pIncidentDocumentsGet", CommandType.StoredProcedure, ClConn.GetSqlParam("@rIncidentId", SqlDbType.Int, IncidentId.ToString()),
                                                                    ClConn.GetSqlParam("@rReadPermission", SqlDbType.Bit, ReadPermission.ToString()),
                                                                    ClConn.GetSqlParam("@rDeletePermission", SqlDbType.Bit, DeletePermission.ToString()),
                                                                    ClConn.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), ClConn.GetSqlParam("@rConfVal", SqlDbType.Bit, ConfVal.ToString()));
                return getresult;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Returns the first matching row, or null when there is no match or an error is logged.
        /// </summary>
        public async Task<InitialIncidentLog> GetIncidentDocument(int Id, int confId, short type)
        {
            try
            {
                string where;
                // A type of 1 selects the first prefix and any other value selects the second;
                // with Id 7 and confId 3 the text ends in "7 and ConfigurationTypeId = 3".
                if (type == 1)
                {
                    where = mr.avdo.s + Id.ToString() + " and ConfigurationTypeId = " + confId.ToString();
                }
                else
                {
                    where = mr.avdn.s + Id.ToString() + " and ConfigurationTypeId = " + confId.ToString();
                }
                // The built string runs as a text command with no parameters.
                IEnumerable<InitialIncidentLog> dr = await ClConn.ExecuteSQLAsync<InitialIncidentLog>(where, CommandType.Text, null);
                return dr.FirstOrDefault();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
    }
}
