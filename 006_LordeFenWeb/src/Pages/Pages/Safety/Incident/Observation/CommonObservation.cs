/*
 * Saves safety observations and supplies the dropdown data for the observation screens. A save
 * goes through one stored procedure that takes the master and action XML. It then writes an audit
 * entry and moves any files staged in a temporary folder to local disk, another drive or Azure
 * Blob storage, recording each file in the database. Finally it can raise an alert. Each database
 * call builds a fresh connection helper, and every public method logs failures and returns null or
 * an error dictionary instead of throwing.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.Observation
{
    /// <summary>
    /// Short-lived helper built per request by the page models; it holds no state besides
    /// configuration read once in the constructor.
    /// </summary>
    public class CommonObservation
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment Environment;
        public readonly string DocumentPath;
        public readonly string StorageConnection;
        public readonly string UploadConfiguration;
        public readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> appSettings;
        public CommonObservation(Microsoft.AspNetCore.Hosting.IWebHostEnvironment _env, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration
            , Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> _appSettings
            )
        {
            // Failures here are only logged, so a throw from the configuration helper leaves
            // UploadConfiguration unset while the earlier fields are already assigned.
            try
            {
                strConnectionString = _strConnectionString;
                Environment = _env;
                _configuration = configuration;
                appSettings = _appSettings;
                // StorageConnection is only used by the Azure branch, and DocumentPath only by the
                // "Different Drive" branch of CreateObservation.
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }

        }

        /// <summary>
        /// Each read constructs a new clConn, so every call below that touches clConnObj works with
        /// its own instance.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }
        /// <summary>
        /// Built on demand and used only when an alert is sent after a save.
        /// </summary>
        private LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationClient
        {
            get
            {
                return new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, _configuration, appSettings);
            }
        }
        /// <summary>
        /// Returns the observation types for one main type as SelectListItems, or null if the query
        /// fails, so callers must cope with a null list.
        /// </summary>
        public async Task<List<SelectListItem>> LoadObservationType(int ObservationMainTypeId)
        {
            try
            {
                // The main type id is appended to the end of the stored query text, so that text
                // must end where an integer can follow.
                string query = querymanager.ObservationTypeQuery.Value + ObservationMainTypeId.ToString();
                var observationTypes = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text);
                return observationTypes.ToList();
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }

        }
        /// <summary>
        /// Runs the type query and the department query as one batch, so the DataSet holds types in
        /// Tables[0] and departments in Tables[1]. Returns null on any failure.
        /// </summary>
        public async Task<DataSet> loaddropdowns(int ObservationMainTypeId)
        {
            try
            {
                string query = querymanager.ObservationTypeQuery.Value + ObservationMainTypeId.ToString();
                query = query + querymanager.DepartmentQuery.Value;
                // Organisation and store location come from the current session profile, and the
                // obsolete flag is passed as false.
                DataSet Dataset = await clConnObj.getDataSetAsync(query, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
                return Dataset;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }

        }
        /// <summary>
        /// Converts a table with "Value" and "Text" columns into dropdown items. A null or empty
        /// table, or a failure partway through, yields null rather than an empty list.
        /// </summary>
        public List<SelectListItem> DatasetTolist(DataTable dt)
        {
            List<SelectListItem> ddl = null;
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    ddl = dt.AsEnumerable().Select(r => new SelectListItem()
                    {
                        Value = r["Value"].ToString(),
                        Text = r["Text"].ToString()
                    }).ToList();
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return ddl;

        }
        /// <summary>
        /// Saves or updates one observation and its actions, then handles attachments and an
        /// optional alert. The returned dictionary always has "Id" and "Tempvalue". On success "Id"
        /// is the observation id. Every failure uses "Id" = "2" with a message.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateObservation(ObservationDetailsXml xmlstr, string FilePath, bool isUpdate)
        {
            try
            {
                string Result1 = await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pObservationActionDetailsSaveOrUpdate]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rstrObservationMasterXML", SqlDbType.NVarChar, xmlstr.StrXmlObservationMaster),
                    clConnObj.GetSqlParam("@rstrActionDetailsXML", SqlDbType.NVarChar, xmlstr.StrXmlActionDetails));
                // A positive scalar is taken as the observation id. The negative codes -105 and
                // -102 map to the specific messages below, and any other value maps to "Error in
                // Saving".
                int Result = Convert.ToInt32(Result1);
                if (Result > 0)
                {
                    int DataLogId = Result;
                    // The audit action text is "Update" when the caller passes isUpdate and "Save"
                    // otherwise. The other audit arguments are the same for both.
                    if (isUpdate == true)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Incident.Observation, "Update", 0, Result.ToString(), 3, 2023, false, false, null);
                    }
                    else
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Incident.Observation, "Save", 0, Result.ToString(), 3, 2023, false, false, null);
                    }
                    // An empty FilePath means nothing was staged for upload. Otherwise every file
                    // directly inside that folder is moved to permanent storage under the
                    // observation id.
                    if (FilePath != "")
                    {
                        string[] Files = Directory.GetFiles(FilePath);
                        // The upload mode is read again here, not taken from the
                        // UploadConfiguration field. Modes other than null, "Local Drive",
                        // "Different Drive" or "Azure" process no files, but the staging folder is
                        // still removed afterwards.
                        string ConfigurationVal= ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                        try
                        {
                            string webRootPath = "";
                            string filePath = "";
                            if (ConfigurationVal == null || ConfigurationVal == "Local Drive" || ConfigurationVal == "Different Drive")
                            {
                                foreach (string file in Files)
                                {
                                    string srcPath = file.ToString();

                                    string FileName = Path.GetFileName(srcPath);
                                    if (ConfigurationVal == null || ConfigurationVal == "Local Drive")
                                    {
                                        // Local mode writes under the web root's Content folder
                                        // and records an app-relative "~/Content/" path.
                                        // "Different Drive" writes under DocumentPath and records
                                        // that absolute root instead.
                                        webRootPath = Environment.WebRootPath + "/Content/"; ;
                                        filePath = "~/Content/";
                                    }
                                    else
                                    {
                                        webRootPath = DocumentPath + "/";
                                        filePath = DocumentPath + "/";
                                    }
                                    // Builds the folder chain
                                    // {root}{OrgId}/ObservationFiles/{observationId}, creating
                                    // each level only when it is missing.
                                    webRootPath = webRootPath + SecuritySession.UserProfile.OrgId.ToString();
                                    if (!Directory.Exists(webRootPath))
                                    {
                                        Directory.CreateDirectory(webRootPath);
                                        webRootPath = webRootPath + "/";
                                    }
                                    else
                                        webRootPath = webRootPath + "/";

                                    webRootPath += "/ObservationFiles";
                                    if (!Directory.Exists(webRootPath))
                                    {
                                        Directory.CreateDirectory(webRootPath);
                                        webRootPath = webRootPath + "/";
                                    }
                                    else
                                        webRootPath = webRootPath + "/";

                                    webRootPath += DataLogId.ToString();
                                    if (!Directory.Exists(webRootPath))
                                    {
                                        Directory.CreateDirectory(webRootPath);
                                        webRootPath = webRootPath + "/";
                                    }
                                    else
                                        webRootPath = webRootPath + "/";


                                    // A file whose name already exists in the target folder is not
                                    // overwritten. Its document row is still added below.
                                    if (!System.IO.File.Exists(webRootPath + FileName))
                                    {
                                        File.Copy(srcPath, webRootPath + FileName);

                                    }
                                    // Example: org 5, observation 42, file a.pdf in local mode
                                    // stores "~/Content/5/ObservationFiles/42/a.pdf". filePath is
                                    // rebuilt from the root for each file, because it is
                                    // reassigned in every loop pass.
                                    filePath = filePath + SecuritySession.UserProfile.OrgId.ToString() + "/ObservationFiles/" + DataLogId.ToString() + "/" + FileName;
                                    await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pObservationDocumentAdd]", CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rFilePath", SqlDbType.NVarChar, filePath),
                                    clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, FileName),
                                   clConnObj.GetSqlParam("@rObservationId", SqlDbType.Int, DataLogId.ToString()),
                                   clConnObj.GetSqlParam("@rType", SqlDbType.Int, ConfigurationVal == "Different Drive" ? 2 : 1),
                                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));


                                }
                            }
                            else if(ConfigurationVal == "Azure")
                            {
                                // The account is parsed from StorageConnection, and the container
                                // is created if absent before any upload. The uploads themselves
                                // go through AzureStorageProvider.
                                Microsoft.Azure.Storage.CloudStorageAccount mycloudStorageAccount =
                                     Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);
                                CloudBlobClient blobClient = mycloudStorageAccount.CreateCloudBlobClient();
                                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                                container.CreateIfNotExists();

                                foreach (string file in Files)
                                {
                                    var FileName = Path.GetFileName(file);
                                    // The blob name mirrors the local layout, e.g.
                                    // "Content/5/ObservationFiles/42/a.pdf", without the "~/"
                                    // prefix.
                                    filePath = "Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ObservationFiles/" + DataLogId.ToString() + "/" + Path.GetFileName(file);
                                    // The stream stays open only while the upload runs. The
                                    // document row is written after the stream is closed.
                                    using (FileStream stream = System.IO.File.Open(file, FileMode.Open))
                                    {
                                        IFormFile formFiles = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(file));
                                        await AzureStorageProvider.UploadFile(formFiles, filePath);
                                    }
                                    await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pObservationDocumentAdd]", CommandType.StoredProcedure,
                                  clConnObj.GetSqlParam("@rFilePath", SqlDbType.NVarChar, filePath),
                                   clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, FileName),
                                  clConnObj.GetSqlParam("@rObservationId", SqlDbType.Int, DataLogId.ToString()),
                                  clConnObj.GetSqlParam("@rType", SqlDbType.Int, "3"),
                                  clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                                }
                            }
                           
                        }
                        catch (Exception e)
                        {
                            // A failure during file handling comes after the observation row is
                            // already saved. This path deletes the staging folder and returns the
                            // upload error, which also skips the alert.
                            Serilog.Log.Error(e.ToString());

                            if (Directory.Exists(FilePath))
                            {
                                Directory.Delete(FilePath, true);
                            }
                            return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Uploading file" } };

                        }
                        // On the normal path the staging folder is removed, resolved against the
                        // process working directory.
                        if (Directory.Exists(Directory.GetCurrentDirectory() + "/" + FilePath))
                        {
                            Directory.Delete(Directory.GetCurrentDirectory() + "/" + FilePath, true);
                        }
                    }
                    // When mail is requested, alert 118 is raised with the observation id as its
                    // source and the current user and organisation as sender context.
                    if (xmlstr.IsSendMail == true)
                    {
                        Core.Components.AlertBE.SMSPredefine objPredefine = new Core.Components.AlertBE.SMSPredefine();
                        objPredefine.SourceId = Convert.ToInt64(Result);
                        objPredefine.ScriptType = "StoredProcedure";
                        objPredefine.UserId = SecuritySession.UserProfile.UserId;
                        objPredefine.OrgId = SecuritySession.UserProfile.OrgId;
                        objPredefine.SourceEvent = "Custom";
                        await AlertNotificationClient.SendAlert((short)118, objPredefine, objPredefine.OrgId, objPredefine.UserId);
                    }
                    return new Dictionary<string, string> { { "Id", DataLogId.ToString() }, { "Tempvalue", "Saved Successfully" } };

                }
                else if (Result == -105)
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "No Template Available" } };
                }
                else if (Result == -102)
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Title Already Exists " } };
                }
                else
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Saving" } };
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Saving" } };
            }
        }




    }
    /// <summary>
    /// Fields for one observation action; the shown save path does not read them.
    /// </summary>
    public class GetActionList
    {
        public int ObservationId { get; set; }
        public long Responsibility { get; set; }
        public string ActionDescription { get; set; }
        public string ActionDueDate { get; set; }
        public string Controls { get; set; }

    }
    /// <summary>
    /// Request model for a save. It carries the two XML strings passed straight to the stored
    /// procedure and the flag that decides whether an alert is sent.
    /// </summary>
    public class ObservationDetailsXml : GetActionList
    {
        public string StrXmlObservationMaster { get; set; }
        public string StrXmlActionDetails { get; set; }
        public bool IsSendMail { get; set; }
    }
}
